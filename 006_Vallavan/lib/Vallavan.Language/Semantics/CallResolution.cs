using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;

namespace Vallavan.Semantics
{
    /// <summary>A table trigger that a record method runs (Insert runs OnInsert...).</summary>
    [Serializable]
    public sealed class TableTrigger
    {
        TableTrigger(string name) { Name = name; }

        /// <summary>The trigger's name (OnInsert, OnModify, OnDelete, OnRename).</summary>
        public string Name { get; }

        static readonly Dictionary<string, TableTrigger> byFunction = new(StringComparer.OrdinalIgnoreCase)
        {
            ["INSERT"] = new TableTrigger("OnInsert"),
            ["MODIFY"] = new TableTrigger("OnModify"),
            ["DELETE"] = new TableTrigger("OnDelete"),
            ["RENAME"] = new TableTrigger("OnRename"),
        };

        /// <summary>The trigger a record method of that name runs; None for other methods.</summary>
        public static FSharpOption<TableTrigger> TryOfFunctionName(string functionName) =>
            functionName != null && byFunction.TryGetValue(functionName, out var t) ? FSharpOption<TableTrigger>.Some(t) : null;

        public override string ToString() => Name;
    }

    /// <summary>The data type a built-in function is called on (Page, Report, Codeunit...).</summary>
    [Serializable]
    public sealed record DataType(TypeDefinition Type)
    {
        /// <summary>The object that an integer argument names, for the types that run objects by id
        /// (Page.Run(21), Report.Run(...), Codeunit.Run(...), XmlPort and Query).</summary>
        public FSharpValueOption<ObjectReference> TryGetObjectIdReference(int n)
        {
            if (!Type.IsObject || Type.TryObjectRef is not { } oref) return FSharpValueOption<ObjectReference>.ValueNone;
            var kind = oref.Value.Type;
            return kind is ObjectType.Page or ObjectType.Report or ObjectType.Codeunit or ObjectType.XmlPort or ObjectType.Query
                ? FSharpValueOption<ObjectReference>.NewValueSome(new ObjectReference(kind, Reference.NewIdReference(n)))
                : FSharpValueOption<ObjectReference>.ValueNone;
        }
    }

    public static partial class ScopeModule
    {
        /// <summary>The data type of a scope's value, with the object name its type is written with.</summary>
        public static FSharpValueOption<Tuple<DataType, FSharpValueOption<QualifiedName>>> TryDataType(Scope scope)
        {
            if (scope?.TypeDefinition is not { } td) return FSharpValueOption<Tuple<DataType, FSharpValueOption<QualifiedName>>>.ValueNone;
            var name = td.Value.TryObjectReference?.Value.qname is { } q ? FSharpValueOption<QualifiedName>.NewValueSome(q) : FSharpValueOption<QualifiedName>.ValueNone;
            return FSharpValueOption<Tuple<DataType, FSharpValueOption<QualifiedName>>>.NewValueSome(Tuple.Create(new DataType(td.Value), name));
        }
    }

    public static partial class SemanticAnalysis
    {
        /// <summary>A table's trigger (OnInsert...), in the table with that symbol.</summary>
        public static DeclarationReference ResolveTableTrigger(NodePath ctx, int tableSymbol, TableTrigger trigger, WorkspaceSymbolIndex symbols)
        {
            var table = symbols.Object(tableSymbol);
            var found = table.Triggers.FirstOrDefault(t => string.Equals(t.Name, trigger.Name, StringComparison.OrdinalIgnoreCase));
            return found != null
                ? DeclarationReference.NewExternalReference(table.QualifiedNameReference, DeclarationReference.NewTriggerDeclarationReference(found.Identifier))
                : Unresolved(trigger.Name);
        }

        /// <summary>The scope of the value an expression names (a record variable...): its type,
        /// read in the path's object; None when the expression is not a name with a type.</summary>
        public static FSharpOption<ScopeModule.Scope> TryExpressionScope(NodePath ctx, Expression expression, WorkspaceSymbolIndex symbols)
        {
            if (expression is not Expression.Identifier id) return null;
            var type = resolveIdentifier(ctx, id.Item, symbols).TryGetTypeDefinition;
            return type == null ? null : FSharpOption<ScopeModule.Scope>.Some(new ScopeModule.Scope(ctx.ObjectSymbol, null) { TypeDefinition = type });
        }

        /// <summary>The key of a table (or one of its extensions) whose fields start with the given
        /// fields, in key order.</summary>
        public static DeclarationReference ResolveKey(NodePath ctx, int tableSymbol, FSharpList<Identifier> fields, WorkspaceSymbolIndex symbols)
        {
            foreach (var t in new[] { tableSymbol }.Concat(symbols.Extensions(tableSymbol)))
            {
                var obj = symbols.Object(t);
                foreach (var key in obj.Keys)
                    if (key.Fields.Length >= fields.Length && key.Fields.Zip(fields, (a, b) => string.Equals(a.Name, b.Name, StringComparison.OrdinalIgnoreCase)).All(x => x))
                        return DeclarationReference.NewExternalReference(obj.QualifiedNameReference, DeclarationReference.NewKeyDeclarationReference(key.Identifier));
            }
            return Unresolved(string.Join(",", fields.Select(f => f.Name)));
        }
    }
}

namespace Vallavan.Semantics
{
    public abstract partial class DeclarationReference
    {
        public sealed partial class DataTypeDeclarationReference
        {
            /// <summary>The namespace the type's object name is written with (the parts before its
            /// last), when it has one.</summary>
            public FSharpValueOption<QualifiedName> Item2 =>
                Item?.TryObjectReference?.Value.qname is { Length: > 1 } q
                    ? FSharpValueOption<QualifiedName>.NewValueSome(new QualifiedName(q.Identifiers.RemoveAt(q.Length - 1)))
                    : FSharpValueOption<QualifiedName>.ValueNone;
        }
    }
}
