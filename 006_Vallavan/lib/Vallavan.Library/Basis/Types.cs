using System.Reflection;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>Casts that give an option instead of throwing.</summary>
public static class TypeOperations
{
    public static FSharpValueOption<T> tryCastAs<T>(object value) =>
        value is T t ? FSharpValueOption<T>.NewValueSome(t) : FSharpValueOption<T>.ValueNone;

    /// <summary>The value as a T; throws InvalidCastException when it is not one.</summary>
    public static T castAs<T>(object value) => (T)value;

    public static T castAsOrNull<T>(object value) where T : class => value as T;
}

/// <summary>The cast the F# code wrote as castAs.</summary>
public static class TypeCasting
{
    public static T castAs<T>(object value) => (T)value;
}

/// <summary>Attributes of union cases and enum members.</summary>
public static class Reflection
{
    /// <summary>
    /// The attribute of the given type on the case of the union value: on the static member that
    /// stands for the case, found by its Tag (the member itself for an enum). None when the case has none.
    /// </summary>
    public static FSharpOption<TAttribute> tryGetUnionCaseAttribute<TUnion, TAttribute>(TUnion value) where TAttribute : Attribute
    {
        if (value is null)
            return null;
        if (value is Enum)
            return tryGetEnumMemberAttribute<TAttribute>(value);
        var tagProperty = typeof(TUnion).GetProperty("Tag");
        int tag = tagProperty is null ? 0 : (int)tagProperty.GetValue(value);
        foreach (var member in typeof(TUnion).GetMembers(BindingFlags.Public | BindingFlags.Static))
        {
            var mapping = member.GetCustomAttribute<CompilationMappingAttribute>();
            if (mapping is not null && mapping.SourceConstructFlags == SourceConstructFlags.UnionCase && mapping.SequenceNumber == tag)
                return Option(member.GetCustomAttribute<TAttribute>());
        }
        return null;
    }

    /// <summary>The attribute of the given type on the enum member the value is; None when it has none.</summary>
    public static FSharpOption<TAttribute> tryGetEnumMemberAttribute<TAttribute>(object value) where TAttribute : Attribute =>
        value is Enum ? Option(value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static)?.GetCustomAttribute<TAttribute>()) : null;

    internal static FSharpOption<T> Option<T>(T value) where T : class => value is null ? null : FSharpOption<T>.Some(value);
}
