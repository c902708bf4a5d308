/*
 * Wraps a single field name as a one-case F# union: a sealed class holding one readonly string,
 * built through NewField. With only one case, Tag is always 0, and equality, hashing and ordering
 * all reduce to ordinal handling of that name. It mirrors the Field case of PageEventElement,
 * without an Action case or subclasses.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The class is sealed and its constructor is internal, so outside the assembly NewField is the
/// only way to make a value.
/// </summary>
[global::System.Serializable]
[global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
public sealed class TableEventElement : global::System.IEquatable<Vallavan.Prism.ViewModel.TableEventElement>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Vallavan.Prism.ViewModel.TableEventElement>, global::System.IComparable, global::System.Collections.IStructuralComparable
{
    /// <summary>
    /// The sole payload, read directly by the comparison, hashing and Name members.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
    internal readonly string _fieldName;

    /// <summary>
    /// Stores the name unchecked, so null or empty names are accepted and flow into Name, Equals
    /// and CompareTo.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    public static Vallavan.Prism.ViewModel.TableEventElement NewField(string _fieldName)
    {
        return new Vallavan.Prism.ViewModel.TableEventElement(_fieldName);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties), typeof(global::Vallavan.Prism.ViewModel.TableEventElement))]
    internal TableEventElement(string _fieldName)
    {
        this._fieldName = _fieldName;
    }

    /// <summary>
    /// Always 0, the number of the union's only case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
    public int Tag
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            return 0;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
    public string fieldName
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            return this._fieldName;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.SpecialName]
    internal object __DebugDisplay()
    {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TableEventElement, string>>(
            new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TableEventElement, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TableEventElement, string>>(
            new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TableEventElement, string>, global::Microsoft.FSharp.Core.Unit, string, string, Vallavan.Prism.ViewModel.TableEventElement>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders purely by name with CompareOrdinal, so "Id" sorts before "id" (73 &lt; 105). A null
    /// name sorts before any non-null name, and a null argument gives 1.
    /// </summary>
    public int CompareTo(Vallavan.Prism.ViewModel.TableEventElement obj)
    {
        if (this is null)
        {
            return obj is null ? 0 : -1;
        }
        else if (obj is null)
        {
            return 1;
        }

        return string.CompareOrdinal(this._fieldName, obj._fieldName);
    }

    /// <summary>
    /// Throws InvalidCastException for an object that is not a TableEventElement; null passes
    /// through to the typed overload and yields 1.
    /// </summary>
    public int CompareTo(object obj)
    {
        return this.CompareTo((Vallavan.Prism.ViewModel.TableEventElement)obj);
    }

    /// <summary>
    /// Gives the same ordering as the typed CompareTo; the comparer is not used.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
        var tmp = (Vallavan.Prism.ViewModel.TableEventElement)obj;
        if (this is null)
        {
            return tmp is null ? 0 : -1;
        }
        else if (tmp is null)
        {
            return 1;
        }

        return string.CompareOrdinal(this._fieldName, tmp._fieldName);
    }

    /// <summary>
    /// With seed 0, (0 &lt;&lt; 6) + (0 &gt;&gt; 2) is 0, so the hash is -1640531527 plus the
    /// name's hash, or exactly -1640531527 for a null name. The comparer is not used. The result
    /// equals the hash of a PageEventElement Field with the same name, though the two types never
    /// compare equal.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
        if (this is not null)
        {
            int hashCode = 0;
            hashCode = -1640531527 + ((this._fieldName is null ? 0 : this._fieldName.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
            return hashCode;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Sealed so equal values keep equal hashes. It passes F#'s generic equality comparer, which
    /// the overload does not use.
    /// </summary>
    public override sealed int GetHashCode()
    {
        return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Values are equal exactly when their names are ordinally equal, two null names included,
    /// which agrees with CompareTo returning 0.
    /// </summary>
    public bool Equals(Vallavan.Prism.ViewModel.TableEventElement obj, global::System.Collections.IEqualityComparer comp)
    {
        if (this is null)
        {
            return obj is null;
        }
        else if (obj is null)
        {
            return false;
        }

        return string.Equals(this._fieldName, obj._fieldName);
    }

    /// <summary>
    /// Any other object type, or null, is unequal rather than an error.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
        return (obj is Vallavan.Prism.ViewModel.TableEventElement _obj) && this.Equals(_obj, comp);
    }

    /// <summary>
    /// Returns the same value as fieldName, under the member name PageEventElement also uses for
    /// its payload.
    /// </summary>
    public string Name
    {
        get
        {
            return this._fieldName;
        }
    }

    /// <summary>
    /// Gives the same result as the comparer overload.
    /// </summary>
    public bool Equals(Vallavan.Prism.ViewModel.TableEventElement obj)
    {
        if (this is null)
        {
            return obj is null;
        }
        else if (obj is null)
        {
            return false;
        }

        return string.Equals(this._fieldName, obj._fieldName);
    }

    /// <summary>
    /// Sealed alongside GetHashCode, so equal values keep equal hashes.
    /// </summary>
    public override sealed bool Equals(object obj)
    {
        return (obj is Vallavan.Prism.ViewModel.TableEventElement _obj) && this.Equals(_obj);
    }
}
