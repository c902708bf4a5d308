using System;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Semantics
{
    /// <summary>
    /// What a scope is the scope of, read off its parts: a value of a record type (a record scope),
    /// a value of another type (a variable scope, read in the scope's object), or the object itself
    /// (no value type). The scope keeps no separate field or local-variable cases: a field's or a
    /// local's value is a value of its type like any other, so those never match.
    /// </summary>
    public static partial class ScopeModule
    {
        public static FSharpValueOption<Tuple<TypeDefinition, int>> TryVariableScope(Scope scope) =>
            scope.TypeDefinition is { } td && !td.Value.IsEntityType_TypeDefinition
                ? FSharpValueOption<Tuple<TypeDefinition, int>>.NewValueSome(Tuple.Create(td.Value, scope.ObjectSymbol))
                : FSharpValueOption<Tuple<TypeDefinition, int>>.ValueNone;

        public static FSharpValueOption<TypeDefinition> TryRecordScope(Scope scope) =>
            scope.TypeDefinition is { } td && td.Value.IsEntityType_TypeDefinition
                ? FSharpValueOption<TypeDefinition>.NewValueSome(td.Value)
                : FSharpValueOption<TypeDefinition>.ValueNone;

        public static FSharpValueOption<int> TryObjectScope(Scope scope) =>
            scope.TypeDefinition == null
                ? FSharpValueOption<int>.NewValueSome(scope.ObjectSymbol)
                : FSharpValueOption<int>.ValueNone;

        public static FSharpValueOption<Tuple<TypeDefinition, FSharpOption<QualifiedObjectReference>>> TryVariableLocalScope(Scope scope) =>
            FSharpValueOption<Tuple<TypeDefinition, FSharpOption<QualifiedObjectReference>>>.ValueNone;

        public static FSharpValueOption<QualifiedObjectReference> TryFieldScope(Scope scope) =>
            FSharpValueOption<QualifiedObjectReference>.ValueNone;
    }
}
