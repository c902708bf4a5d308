/*
 * Wraps one parsed AL object for the symbol index. Header values are read straight from the syntax
 * object, while its properties, fields, keys, procedures, triggers, variables and enum values are
 * turned into lists of symbol nodes on first access. Every node shares the SymbolContext built
 * from the index and this object's symbol number. The TryGet helpers search those lists by name
 * ignoring case and return null for None. The typed property readers build on TryGetProperty, so a
 * property written with another kind of value reads as None instead of failing.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    /// <summary>
    /// One object in the symbol index: its header (type, id, name, namespace, module, what it
    /// extends and implements) and its declarations as symbol nodes.
    /// </summary>
    [Serializable]
    public sealed partial class ObjectSymbolIndexNode
    {
        /// <summary>
        /// Each list sits in a Lazy, so a declaration section is converted into symbol nodes once,
        /// on the first read of its property, and then reused. Lazy's default thread-safety mode
        /// lets only one thread run the factory.
        /// </summary>
        readonly Lazy<FSharpList<PropertySymbolNode<SymbolContext>>> properties;
        readonly Lazy<FSharpList<FieldSymbolNode<SymbolContext>>> fields;
        readonly Lazy<FSharpList<KeySymbolNode<SymbolContext>>> keys;
        readonly Lazy<FSharpList<ProcedureSymbolNode<SymbolContext>>> procedures;
        readonly Lazy<FSharpList<TriggerSymbolNode<SymbolContext>>> triggers;
        readonly Lazy<FSharpList<VariableSymbolNode<SymbolContext>>> variables;
        readonly Lazy<FSharpList<EnumValueSymbolNode<SymbolContext>>> enumValues;

        internal ObjectSymbolIndexNode(WorkspaceSymbolIndex index, int symbol, Guid moduleId, AlObject obj, CompilationUnitInfo unit)
        {
            Symbol = symbol;
            ModuleId = moduleId;
            Object = obj;
            CompilationUnit = unit;
            // The context is created once here and handed to every child node, so each child
            // refers back to this object's symbol number.
            Context = new SymbolContext(index, symbol);
            // The factories below capture this local and the obj parameter, not instance members,
            // when they run later.
            var ctx = Context;
            properties = new(() => ListModule.OfSeq(obj.Properties.SimpleProperties().Select(p => new PropertySymbolNode<SymbolContext>(ctx, p)).ToList()));
            fields = new(() => ListModule.OfSeq(obj.Fields.Flatten().Select(f => new FieldSymbolNode<SymbolContext>(ctx, f)).ToList()));
            keys = new(() =>
            {
                var list = obj.Keys.Flatten().Select(k => new KeySymbolNode<SymbolContext>(ctx, k)).ToList();
                // The first key written is flagged as the primary key, and only in tables. For
                // example, keys PK and Search in a table flag PK, while the keys of any other
                // object type stay unflagged. An empty key list flags nothing.
                if (list.Count > 0 && obj.ObjectType == ObjectType.Table) list[0].IsPrimaryKey = true;
                return ListModule.OfSeq(list);
            });
            procedures = new(() => ListModule.OfSeq(obj.Procedures.Flatten().Select(p => new ProcedureSymbolNode<SymbolContext>(ctx, p)).ToList()));
            // Triggers are taken from the trigger section's simple properties, keeping only the
            // TriggerProperty entries.
            triggers = new(() => ListModule.OfSeq(obj.Triggers.SimpleProperties().OfType<Property.TriggerProperty>().Select(t => new TriggerSymbolNode<SymbolContext>(ctx, t)).ToList()));
            // Every object-level variable node is given the global scope, as opposed to the Local
            // default of variable index nodes.
            variables = new(() => ListModule.OfSeq(obj.Variables.Flatten().Select(v => new VariableSymbolNode<SymbolContext>(ctx, v, VariableScope.NewGlobal(null))).ToList()));
            enumValues = new(() => ListModule.OfSeq(obj.EnumValues.Flatten().Select(v => new EnumValueSymbolNode<SymbolContext>(ctx, v)).ToList()));
        }

        public int Symbol { get; }
        public Guid ModuleId { get; }
        public AlObject Object { get; }
        public CompilationUnitInfo CompilationUnit { get; }
        public SymbolContext Context { get; }

        public ObjectType ObjectType => Object.ObjectType;
        public Identifier Identifier => Object.Identifier;
        public string Name => Object.Identifier.Name;
        /// <summary>
        /// The id is a value option, because an object may be declared without a number.
        /// </summary>
        public FSharpValueOption<int> Id => Object.Id;
        /// <summary>The object's namespace; None for objects in the global namespace.</summary>
        public FSharpOption<NamespaceName> Namespace => Object.Namespace.IsGlobal ? null : FSharpOption<NamespaceName>.Some(Object.Namespace);
        public Position Position => Object.Position;
        public ObjectReference NameReference => Object.NameReference;
        public ObjectReference IdReference => Object.IdReference;
        /// <summary>
        /// Pairs ModuleId with the name reference; a new value is built on each read, and the same
        /// holds for the id form below.
        /// </summary>
        public QualifiedObjectReference QualifiedNameReference => new QualifiedObjectReference(ModuleId, NameReference);
        public QualifiedObjectReference QualifiedIdReference => new QualifiedObjectReference(ModuleId, IdReference);
        public FSharpOption<ObjectReference> Extends => Object.Extends;
        public FSharpList<ObjectReference> Implements => Object.Implements;

        public FSharpList<PropertySymbolNode<SymbolContext>> Properties => properties.Value;
        public FSharpList<FieldSymbolNode<SymbolContext>> Fields => fields.Value;
        public FSharpList<KeySymbolNode<SymbolContext>> Keys => keys.Value;
        public FSharpList<ProcedureSymbolNode<SymbolContext>> Procedures => procedures.Value;
        public FSharpList<TriggerSymbolNode<SymbolContext>> Triggers => triggers.Value;
        public FSharpList<VariableSymbolNode<SymbolContext>> Variables => variables.Value;
        public FSharpList<EnumValueSymbolNode<SymbolContext>> EnumValues => enumValues.Value;

        /// <summary>
        /// Returns the earliest property in the list whose name matches ignoring case, so with
        /// duplicates the first one listed wins; returns null (None) when nothing matches.
        /// </summary>
        public FSharpOption<PropertySymbolNode<SymbolContext>> TryGetProperty(string name) =>
            Properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) is { } p
                ? FSharpOption<PropertySymbolNode<SymbolContext>>.Some(p) : null;

        /// <summary>The value of a boolean property written in the source; None when it is not written.</summary>
        public FSharpOption<bool> TryBoolProperty(string name) =>
            TryGetProperty(name) is { } p && p.Value.Node is Property.BooleanProperty b ? FSharpOption<bool>.Some(b.Item2) : null;

        /// <summary>The value of a property that takes a name (PageType = Card); None when it is not written.</summary>
        public FSharpOption<string> TryEnumLiteralProperty(string name) =>
            TryGetProperty(name) is { } p && p.Value.Node is Property.EnumLiteralProperty e ? FSharpOption<string>.Some(e.Item2) : null;

        /// <summary>
        /// Reads ObsoleteState as a literal and parses it ignoring case, so "pending" and "Pending"
        /// give the same state. A literal that no ObsoleteState member matches also yields None.
        /// </summary>
        public FSharpOption<ObsoleteState> TryObsoleteState() =>
            TryEnumLiteralProperty("ObsoleteState") is { } s && Enum.TryParse<ObsoleteState>(s.Value, true, out var state)
                ? FSharpOption<ObsoleteState>.Some(state) : null;

        /// <summary>
        /// Yields None for any object that is not a codeunit, even one that has a Subtype property.
        /// It is also None when CodeunitSubtype.TryParse returns null.
        /// </summary>
        public FSharpOption<CodeunitSubtype> TryCodeunitSubtype() =>
            ObjectType == ObjectType.Codeunit && TryEnumLiteralProperty("Subtype") is { } s && CodeunitSubtype.TryParse(s.Value) is { } subtype
                ? FSharpOption<CodeunitSubtype>.Some(subtype) : null;

        /// <summary>
        /// Uses the same first-match, case-ignoring search as TryGetProperty, but over the fields
        /// list; calling it forces that list to be built.
        /// </summary>
        public FSharpOption<FieldSymbolNode<SymbolContext>> TryGetField(string name) =>
            Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) is { } f
                ? FSharpOption<FieldSymbolNode<SymbolContext>>.Some(f) : null;

        public override string ToString() => Object.ToString();
    }
}
