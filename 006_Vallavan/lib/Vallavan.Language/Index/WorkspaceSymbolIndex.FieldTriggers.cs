using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    // What a page's layout marks on a field: the table field a page field shows, seen from the page's
    // module, and the triggers extensions add to a page field or a table field.
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>
        /// A field of a table, as a page in the module sees it: the table's own field, else one that an
        /// extension of the table adds in that module or a module it depends on (a field an extension only
        /// modifies is no declaration of it).
        /// </summary>
        public FSharpOption<FieldSymbolNode<SymbolContext>> SearchField(Guid moduleId, int tableSymbol, string fieldName)
        {
            if (objects[tableSymbol].TryGetField(fieldName) is { } own) return own;
            var visible = ModuleDependencies(moduleId);
            foreach (var ext in Extensions(tableSymbol))
            {
                if (objects[ext].ModuleId != moduleId && !visible.Contains(objects[ext].ModuleId)) continue;
                var added = objects[ext].Fields.FirstOrDefault(f => f.Index != 0 && string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));
                if (added != null) return FSharpOption<FieldSymbolNode<SymbolContext>>.Some(added);
            }
            return null;
        }

        /// <summary>
        /// The triggers that page extensions add to a control of a page (modify("Name") with a trigger):
        /// one PageExtField for each. The symbol may be the page or one of its extensions.
        /// </summary>
        public IEnumerable<ObjectDependencyKind> PageFieldTriggerEvents(int symbol, string controlName)
        {
            int page = objects[symbol].Extends != null && TryBaseObjectSymbol(symbol) is { IsSome: true } b ? b.Item : symbol;
            foreach (var ext in Extensions(page))
            {
                if (objects[ext].Object.ExtensionLayout is not { } layout) continue;
                foreach (var modify in Modifications(layout.Value.Item1))
                {
                    if (string.Equals(modify.Item1.Name, controlName, StringComparison.OrdinalIgnoreCase)
                        && modify.Item2.SimpleProperties().Any(p => p.IsTriggerProperty))
                        yield return ObjectDependencyKind.PageExtField;
                }
            }
        }

        /// <summary>
        /// The triggers that table extensions add to a field of a table (modify("Name") with a trigger):
        /// one TableExtField for each.
        /// </summary>
        public IEnumerable<ObjectDependencyKind> DatabaseFieldTriggerEvents(int tableSymbol, string fieldName) =>
            Extensions(tableSymbol)
                .SelectMany(ext => objects[ext].Fields)
                .Where(f => f.Index == 0 && !f.Triggers.IsEmpty && string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase))
                .Select(_ => ObjectDependencyKind.TableExtField);

        static IEnumerable<ConcreteControlChange.Modify> Modifications(ControlChange change) => change switch
        {
            ControlChange.ControlChanges pair => Modifications(pair.Item1).Concat(Modifications(pair.Item2)),
            ControlChange.ControlChangeItem { Item1: ConcreteControlChange.Modify modify } => Enumerable.Repeat(modify, 1),
            _ => Enumerable.Empty<ConcreteControlChange.Modify>(),
        };
    }

    /// <summary>The type a declaration is written with, as a node of its own.</summary>
    [Serializable]
    public sealed class TypeSymbolNode<T> : AbstractDeclarationSymbolNode<T>
    {
        public TypeSymbolNode(T context, Identifier identifier, System.Collections.Immutable.ImmutableArray<Position> positions, TypeDefinition typeDefinition)
            : base(context, identifier, positions) => TypeDefinition = typeDefinition;

        public TypeDefinition TypeDefinition { get; }
    }

    public sealed partial class FieldSymbolNode<T>
    {
        /// <summary>The field's type.</summary>
        public TypeSymbolNode<T> TypeNode => new TypeSymbolNode<T>(Context, Identifier, Positions, TypeDefinition);
    }

    public static partial class SymbolNodesExtensions
    {
        /// <summary>A FlowField's formula; None for a field without one.</summary>
        public static FSharpOption<CalcFormula> TryCalcFormula<T>(FieldSymbolNode<T> field) =>
            field.TryGetProperty("CalcFormula") is { Value: Property.CalcFormulaProperty p } ? FSharpOption<CalcFormula>.Some(p.Item2) : null;
    }
}

namespace Vallavan.Index
{
    using Vallavan.Index.Symbol;

    public static partial class TypeDefinitionFormatExtensions
    {
        /// <summary>
        /// A type as AL writes it, with the object a Record, Codeunit, Page... type names written by the
        /// name the index knows it under ("Record Customer" for "Record 18"); as written when the index does
        /// not hold the object.
        /// </summary>
        public static string FormatTypeName(TypeDefinition type, WorkspaceSymbolIndex symbols)
        {
            string text = type.ToString();
            if (type.IsTypeTemporaryRecord || type.TryObjectRef is not { } reference) return text;
            int symbol = symbols.Lookup(reference.Value).Select(s => (int?)s).FirstOrDefault() ?? -1;
            if (symbol < 0) return text;
            string written = reference.Value.Reference.Format;
            return text.EndsWith(written, StringComparison.Ordinal)
                ? text.Substring(0, text.Length - written.Length) + symbols.Format(symbol, ObjectReferenceFormat.SimpleNameOrId)
                : text;
        }
    }
}
