/*
 * Adds queries over a property tree: flattening it into its single properties in source order,
 * reading a single property's name and its value as text, and finding a property by name. TryFind
 * and WithoutSpecialCharacters both build on name(), and TryFind also on SimpleProperties. So a
 * single kind that name() does not list is never found by TryFind and has an empty unquoted name.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    public abstract partial class Property
    {
        /// <summary>The properties of a list, in source order, without the list structure.</summary>
        public IEnumerable<Property> SimpleProperties()
        {
            // An explicit stack walks a Properties tree of any depth without recursion. The method
            // is a lazy iterator, so the walk runs only as the caller enumerates, and it can stop
            // early, as TryFind does at its first match.
            var stack = new Stack<Property>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                var p = stack.Pop();
                // Item2 is pushed before Item1 so that Item1 pops first and source order is kept:
                // Properties(A, Properties(B, C)) yields A, B, C. Properties nodes and empty lists
                // are never yielded, and a single property on its own yields just itself.
                if (p is Properties list) { stack.Push(list.Item2); stack.Push(list.Item1); }
                else if (!p.IsNoProperties) yield return p;
            }
        }

        /// <summary>
        /// Yields the same sequence as SimpleProperties, under a second name.
        /// </summary>
        public IEnumerable<Property> GetSimpleProperties() => SimpleProperties();

        /// <summary>The property's name (every single property holds its name first; a trigger holds it second).</summary>
        public Identifier name() => this switch
        {
            TriggerProperty t => t.Item2,
            KeyOnlyProperty x => x.Item1,
            StringProperty x => x.Item1,
            EnumLiteralProperty x => x.Item1,
            OptionStringProperty x => x.Item1,
            LabelProperty x => x.Item1,
            OptionValuesProperty x => x.Item1,
            MultiLanguageProperty x => x.Item1,
            LinkProperty x => x.Item1,
            IntProperty x => x.Item1,
            BooleanProperty x => x.Item1,
            ObjectReferenceProperty x => x.Item1,
            ObjectReferenceListProperty x => x.Item1,
            PermissionProperty x => x.Item1,
            ExpressionProperty x => x.Item1,
            TableRelationProperty x => x.Item1,
            ViewProperty x => x.Item1,
            OrderByProperty x => x.Item1,
            ConditionsProperty x => x.Item1,
            CalcFormulaProperty x => x.Item1,
            FieldListProperty x => x.Item1,
            SourceFieldProperty x => x.Item1,
            _ => null,
        };

        /// <summary>
        /// Gives an empty string, not null, when name() has no name to give, as for an empty list
        /// or a Properties node.
        /// </summary>
        public string WithoutSpecialCharacters() => name()?.WithoutSpecialCharacters() ?? "";

        /// <summary>The property of the given name in a list, if there is one.</summary>
        public FSharpOption<Property> TryFind(string propertyName)
        {
            // The first match in source order wins. The name is compared as written, ignoring case
            // but without unquoting it.
            foreach (var p in SimpleProperties())
                if (p.name() is { } n && string.Equals(n.Name, propertyName, StringComparison.OrdinalIgnoreCase))
                    return FSharpOption<Property>.Some(p);
            // A null here is F#'s None; an empty list also ends here.
            return null;
        }

        /// <summary>The property's value as AL writes it (for the simple kinds of value).</summary>
        public string ValueText => this switch
        {
            StringProperty s => s.Item2,
            EnumLiteralProperty e => e.Item2,
            LabelProperty l => l.Item2,
            IntProperty i => i.Item2.ToString(System.Globalization.CultureInfo.InvariantCulture),
            BooleanProperty b => b.Item2 ? "true" : "false",
            ObjectReferenceProperty o => o.Item2.Reference.Format,
            OptionStringProperty o => string.Join(",", o.Item2),
            FieldListProperty f => string.Join(",", f.Item2.Select(i => i.Name)),
            SourceFieldProperty s => s.Item2.Name,
            _ => "",
        };
    }
}
