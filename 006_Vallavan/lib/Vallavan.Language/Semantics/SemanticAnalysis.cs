using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Semantics
{
    public abstract partial class DeclarationReference
    {
        /// <summary>The declaration within its object: the local part of an external reference.</summary>
        public DeclarationReference Localize => this is ExternalReference e ? e.Item2 : this;
        /// <summary>The object an object or external reference is in.</summary>
        public QualifiedObjectReference ObjectRef => this switch
        {
            ExternalReference e => e.Item1,
            ObjectReference o => o.Item,
            _ => null,
        };
        public bool IsObjectRef => IsObjectReference;
        public bool IsUnresolved => IsUnresolvableReference;
        public bool IsResolvable => !IsUnresolvableReference && !IsBuiltInFunctionDeclarationReference && !IsDataTypeDeclarationReference;
        public bool SupportsReferenceSearch => IsResolvable && !IsNamespaceReference;
        public bool HasNamespace => this is NamespaceReference n && n.Item2.Length > 0;

        /// <summary>Makes a local reference external: the same declaration in the given object.</summary>
        public DeclarationReference Globalize(QualifiedObjectReference obj) =>
            IsExternalReference || IsObjectReference || IsNamespaceReference || IsUnresolvableReference ? this : NewExternalReference(obj, this);

        public FSharpOption<Identifier> TryGetIdentifier => Localize switch
        {
            FieldDeclarationReference f => FSharpOption<Identifier>.Some(f.Item.Identifier),
            ParameterDeclarationReference p => FSharpOption<Identifier>.Some(p.Item1.Identifier),
            VariableDeclarationReference v => FSharpOption<Identifier>.Some(v.Item1.Identifier),
            ReturnDeclarationReference r => FSharpOption<Identifier>.Some(r.Item1.Identifier),
            ProcedureDeclarationReference p => FSharpOption<Identifier>.Some(p.Item.Item3),
            ReportDataItemDeclarationReference r => FSharpOption<Identifier>.Some(r.typedIdentifier.Identifier),
            QueryDataItemDeclarationReference q => FSharpOption<Identifier>.Some(q.typedIdentifier.Identifier),
            XmlPortTableElementDeclarationReference x => FSharpOption<Identifier>.Some(x.typedIdentifier.Identifier),
            QueryColumnDeclarationReference q => FSharpOption<Identifier>.Some(q.identifier),
            DotNetTypeDeclarationReference d => FSharpOption<Identifier>.Some(d.Item1),
            var l when l.GetType().GetProperty("Item")?.GetValue(l) is Identifier id => FSharpOption<Identifier>.Some(id),
            _ => null,
        };

        public FSharpOption<TypeDefinition> TryGetTypeDefinition => Localize switch
        {
            FieldDeclarationReference f => FSharpOption<TypeDefinition>.Some(f.Item.Type),
            ParameterDeclarationReference p => FSharpOption<TypeDefinition>.Some(p.Item1.Type),
            VariableDeclarationReference v => FSharpOption<TypeDefinition>.Some(v.Item1.Type),
            ReturnDeclarationReference r => FSharpOption<TypeDefinition>.Some(r.Item1.Type),
            ReportDataItemDeclarationReference r => FSharpOption<TypeDefinition>.Some(r.typedIdentifier.Type),
            QueryDataItemDeclarationReference q => FSharpOption<TypeDefinition>.Some(q.typedIdentifier.Type),
            XmlPortTableElementDeclarationReference x => FSharpOption<TypeDefinition>.Some(x.typedIdentifier.Type),
            DataTypeDeclarationReference d => FSharpOption<TypeDefinition>.Some(d.Item),
            _ => null,
        };

        public bool IsTemporaryRecordType => TryGetTypeDefinition is { } t && t.Value.IsTypeTemporaryRecord;
        public FSharpValueOption<Guid> TryGetModuleId => ObjectRef is { } o ? FSharpValueOption<Guid>.NewValueSome(o.Module) : FSharpValueOption<Guid>.ValueNone;
        /// <summary>The start index of the declaration's identifier in its object's text.</summary>
        public FSharpValueOption<int> TryLocalKey => TryGetIdentifier is { } id ? FSharpValueOption<int>.NewValueSome(id.Value.Position.StartIndex) : FSharpValueOption<int>.ValueNone;
        public FSharpValueOption<int> TryObjectSymbol(WorkspaceSymbolIndex symbols) =>
            ObjectRef is { } o ? symbols.TryContextFreeObjectSymbol(o) : FSharpValueOption<int>.ValueNone;

        /// <summary>The kind of declaration ("Field", "Procedure"...).</summary>
        public string SyntaxType
        {
            get
            {
                var name = Localize.GetType().Name.TrimStart('_');
                foreach (var suffix in new[] { "DeclarationReference", "Reference" })
                    if (name.EndsWith(suffix) && name.Length > suffix.Length) return name.Substring(0, name.Length - suffix.Length);
                return name;
            }
        }
        public string DocumentationLink => SyntaxType;

        /// <summary>The declaration's name, or the object's when it is an object reference.</summary>
        public string DisplayName(WorkspaceSymbolIndex symbols) =>
            TryGetIdentifier is { } id ? id.Value.Name
            : ObjectRef is { } o ? WorkspaceSymbolIndex.FormatObjectReference(symbols, o, ObjectReferenceFormat.SimpleNameOrId)
            : this is NamespaceReference n ? n.Item2.ToString()
            : this is UnresolvableReference u ? u.Item
            : SyntaxType;

        /// <summary>True when both name the same declaration of the same object.</summary>
        public bool IsEquivalentTo(DeclarationReference other, WorkspaceSymbolIndex symbols)
        {
            if (other is null) return false;
            if (Equals(other)) return true;
            if (ObjectRef is { } a && other.ObjectRef is { } b)
            {
                var sa = symbols.TryContextFreeObjectSymbol(a);
                var sb = symbols.TryContextFreeObjectSymbol(b);
                if (!(sa.IsSome && sb.IsSome && sa.Item == sb.Item)) return false;
                return Localize.Equals(other.Localize) || (IsObjectReference && other.IsObjectReference);
            }
            return false;
        }
    }

    /// <summary>Scopes: where names are looked up from (the F# module beside Scope).</summary>
    public static partial class ScopeModule
    {
        /// <summary>A scope: the object a name is read in, and the procedure or trigger around it.</summary>
        [Serializable]
        public sealed record Scope(int ObjectSymbol, FSharpOption<NodePath> Member)
        {
            /// <summary>The type of the value a member is called on (a Record, a Codeunit...), when
            /// the scope is that value's.</summary>
            public FSharpOption<TypeDefinition> TypeDefinition { get; init; }
            public FSharpOption<TypeDefinition> TryGetTypeDefinition => TypeDefinition;

            /// <summary>The table of the scope: the table its record type names (as seen from the
            /// scope's object), else the scope's object when it is a table, the table a table
            /// extension extends, or the source table of a page (of the extended page, for a page
            /// extension): the table of the object's own Rec.</summary>
            public FSharpValueOption<int> TryTableSymbol(WorkspaceSymbolIndex index)
            {
                if (TypeDefinition?.Value.TryObjectRef is { } oref && oref.Value.Type == ObjectType.Table)
                    return ObjectSymbol >= 0 ? index.TryObjectSymbol(ObjectSymbol, oref.Value)
                        : index.Lookup(oref.Value).Select(FSharpValueOption<int>.NewValueSome).FirstOrDefault();
                if (ObjectSymbol < 0 || ObjectSymbol >= index.ObjectCount) return FSharpValueOption<int>.ValueNone;
                return index.ObjectType(ObjectSymbol) switch
                {
                    ObjectType.Table => FSharpValueOption<int>.NewValueSome(ObjectSymbol),
                    ObjectType.TableExtension => index.TryBaseObjectSymbol(ObjectSymbol),
                    ObjectType.Page or ObjectType.PageExtension => SemanticAnalysis.TablesOf(index.Object(ObjectSymbol), index).Select(FSharpValueOption<int>.NewValueSome).FirstOrDefault(),
                    _ => FSharpValueOption<int>.ValueNone,
                };
            }
        }
    }

    /// <summary>Resolving names read in a node path to the declarations they mean.</summary>
    public static partial class SemanticAnalysis
    {
        static DeclarationReference Unresolved(string text) => DeclarationReference.NewUnresolvableReference(text);

        /// <summary>The object a reference names, as seen from the path's object.</summary>
        public static DeclarationReference ResolveObjectReference(NodePath ctx, ObjectReference oref, WorkspaceSymbolIndex symbols)
        {
            var symbol = ctx.ObjectSymbol >= 0 ? symbols.TryObjectSymbol(ctx.ObjectSymbol, oref) : symbols.Lookup(oref).Select(s => FSharpValueOption<int>.NewValueSome(s)).FirstOrDefault();
            return symbol.IsSome ? DeclarationReference.NewObjectReference(symbols.Object(symbol.Item).QualifiedNameReference) : Unresolved(oref.Format);
        }

        /// <summary>A field of a table (or one of its extensions).</summary>
        public static DeclarationReference ResolveTableField(NodePath ctx, Identifier field, Identifier table, WorkspaceSymbolIndex symbols)
        {
            var tableRef = ObjectReference.NewTableRef(Reference.NewNameReference(new QualifiedName(table)));
            if (ResolveObjectReference(ctx, tableRef, symbols) is not DeclarationReference.ObjectReference o) return Unresolved(table.Name + "." + field.Name);
            return FieldIn(symbols, symbols.ContextFreeObjectSymbol(o.Item), field) ?? Unresolved(table.Name + "." + field.Name);
        }

        /// <summary>A field of the table an object reference names (a data item's table).</summary>
        public static DeclarationReference ResolveTableField(NodePath ctx, Identifier field, ObjectReference table, WorkspaceSymbolIndex symbols)
        {
            if (ResolveObjectReference(ctx, table, symbols) is not DeclarationReference.ObjectReference o) return Unresolved(table.Format + "." + field.Name);
            return FieldIn(symbols, symbols.ContextFreeObjectSymbol(o.Item), field) ?? Unresolved(table.Format + "." + field.Name);
        }

        /// <summary>A field of the path's own table, or of the table its object is based on; in a path
        /// through a report's data items, of their tables first, the nearest first.</summary>
        public static DeclarationReference ResolveFieldIdentifier(NodePath ctx, Identifier field, WorkspaceSymbolIndex symbols)
        {
            if (ctx.ObjectSymbol < 0) return Unresolved(field.Name);
            var obj = symbols.Object(ctx.ObjectSymbol);
            foreach (var step in ctx.Descend.OfType<NodePath.ReportDataItemStep>().Reverse())
                if (obj.Object.DataItems().FirstOrDefault(d => ReferenceEquals(d.Item1, step.Item.Node)) is { } item
                    && ResolveTableField(ctx, field, item.Item2, symbols) is { IsResolvable: true } found)
                    return found;
            foreach (var table in TablesOf(obj, symbols))
                if (FieldIn(symbols, table, field) is { } found) return found;
            return Unresolved(field.Name);
        }

        internal static IEnumerable<int> TablesOf(ObjectSymbolIndexNode obj, WorkspaceSymbolIndex symbols)
        {
            if (obj.ObjectType == ObjectType.Table) yield return obj.Symbol;
            if (symbols.TryBaseObjectSymbol(obj.Symbol) is { IsSome: true } b)
            {
                if (symbols.Object(b.Item).ObjectType == ObjectType.Table) yield return b.Item;
                else foreach (var t in TablesOf(symbols.Object(b.Item), symbols)) yield return t;
            }
            if (obj.TryGetProperty("SourceTable") is { } st && st.Value.Node is Property.ObjectReferenceProperty p
                && symbols.TryObjectSymbol(obj.Symbol, p.Item2) is { IsSome: true } s)
                yield return s.Item;
        }

        static DeclarationReference FieldIn(WorkspaceSymbolIndex symbols, int table, Identifier field)
        {
            foreach (var t in new[] { table }.Concat(symbols.Extensions(table)))
                if (symbols.Object(t).TryGetField(field.Name) is { } f)
                    return DeclarationReference.NewExternalReference(symbols.Object(t).QualifiedNameReference,
                        DeclarationReference.NewFieldDeclarationReference(f.Value.TypedIdentifier));
            return null;
        }

        /// <summary>
        /// What a name read in a path means: a local variable or parameter of the procedure or
        /// trigger around it, a global variable, a procedure or a field of the object (in a path
        /// through its request page, the request page's variables and procedures first), or nothing.
        /// </summary>
        public static DeclarationReference resolveIdentifier(NodePath ctx, Identifier id, WorkspaceSymbolIndex symbols)
        {
            if (ctx.ObjectSymbol < 0) return Unresolved(id.Name);
            var obj = symbols.Object(ctx.ObjectSymbol);
            bool Named(Identifier other) => string.Equals(other.Name, id.Name, StringComparison.OrdinalIgnoreCase);
            var qoref = obj.QualifiedNameReference;
            var requestPage = ctx.Descend.Any(p => p is NodePath.RequestPageStep) ? obj.Object.RequestPageParts?.Item2 : null;
            var procedures = requestPage == null ? obj.Procedures
                : requestPage.Item2.Flatten().Select(p => new ProcedureSymbolNode<SymbolContext>(obj.Context, p)).Concat(obj.Procedures);
            var variables = requestPage == null ? obj.Variables
                : requestPage.Item1.SelectMany(v => v.Flatten()).Select(v => new VariableSymbolNode<SymbolContext>(obj.Context, v, VariableScope.NewGlobal(null))).Concat(obj.Variables);
            var procedureName = ctx.Descend.OfType<NodePath.ProcedureStep>().Select(p => p.TryDeclarationIdentifier).LastOrDefault(i => i != null);
            if (procedureName != null && procedures.FirstOrDefault(p => p.Identifier.Position.Equals(procedureName.Value.Position)) is { } proc)
            {
                if (proc.Parameters.FirstOrDefault(p => Named(p.Identifier)) is { } param)
                    return DeclarationReference.NewParameterDeclarationReference(new TypedIdentifier(param.Identifier, param.TypeDefinition), param.Evaluation);
                if (proc.Variables.FirstOrDefault(v => Named(v.Identifier)) is { } local)
                    return DeclarationReference.NewVariableDeclarationReference(new TypedIdentifier(local.Identifier, local.TypeDefinition), VariableScope.Local);
            }
            if (variables.FirstOrDefault(v => Named(v.Identifier)) is { } global)
                return DeclarationReference.NewVariableDeclarationReference(new TypedIdentifier(global.Identifier, global.TypeDefinition), global.VariableScope);
            if (procedures.FirstOrDefault(p => Named(p.Identifier)) is { } procedure)
                return DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewProcedureDeclarationReference(procedure.Node.Item1));
            return ResolveFieldIdentifier(ctx, id, symbols);
        }

        /// <summary>A name read in a path, resolved; the same as <see cref="resolveIdentifier"/>.</summary>
        public static DeclarationReference Combine(NodePath ctx, Identifier id, WorkspaceSymbolIndex symbols) => resolveIdentifier(ctx, id, symbols);

        /// <summary>A reference resolved against the index: object references to the object found.</summary>
        public static DeclarationReference ResolveDeclarationReference(NodePath ctx, DeclarationReference reference, WorkspaceSymbolIndex symbols) =>
            reference is DeclarationReference.ObjectReference o && symbols.TryContextFreeObjectSymbol(o.Item) is { IsSome: false }
                ? Unresolved(o.Item.Format)
                : reference;
    }
}
