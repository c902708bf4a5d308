using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;

namespace Vallavan.Semantics
{
    public abstract partial class Link
    {
        /// <summary>
        /// The navigation key of the place an absolute link points at: the object itself, or the
        /// kind and name of the declaration in it, with a procedure's or object trigger's place in
        /// the object (as a declaration's key has it), or where a local's, parameter's or other
        /// trigger's name starts. The object is keyed by the reference of the object the symbol
        /// index finds for the link's, so every link to one object keys alike (a name read as
        /// dotted, a link with no module). None for a link that names no object.
        /// </summary>
        public FSharpValueOption<NavigationKey> NavigationKey(WorkspaceSymbolIndex symbols)
        {
            var obj = this.ObjectReference;
            if (obj is null)
            {
                return FSharpValueOption<NavigationKey>.ValueNone;
            }

            if (symbols.TryContextFreeObjectSymbol(obj) is { IsSome: true } found)
            {
                obj = symbols.Dereference(found.Item);
            }

            if (this.IsExternalObjectLink)
            {
                return FSharpValueOption<NavigationKey>.NewValueSome(new NavigationKey(obj, "Object"));
            }

            string kind = this.Kind;
            var id = this.TryKeyIdentifier?.Value;
            int local = kind is "Procedure" or "Trigger" && id != null ? PlaceIndex(symbols, obj, kind, id) : -1;
            // A local, a parameter or a field's or control's trigger shares its name with others in
            // its object: it is told from them by where its name starts in the object's text.
            int place = local < 0 && kind is "Variable" or "Parameter" or "Trigger" && id != null ? id.Position.StartIndex : -1;
            return FSharpValueOption<NavigationKey>.NewValueSome(new NavigationKey(obj, kind) { LocalKey = local, Place = place, Label = id?.Name ?? "" });
        }

        /// <summary>
        /// A procedure's or object trigger's place in its object (procedures first, then triggers):
        /// the declaration whose name starts where the identifier's does (an overload is told from
        /// the others by it), else the first of its name; -1 when the object has none.
        /// </summary>
        internal static int PlaceIndex(WorkspaceSymbolIndex symbols, Vallavan.Workspace.QualifiedObjectReference obj, string kind, Vallavan.Syntax.Identifier id)
        {
            if (symbols.TryContextFreeObjectSymbol(obj) is not { IsSome: true } s)
            {
                return -1;
            }

            var o = symbols.Object(s.Item);
            var places = o.Procedures.Select(p => (Kind: "Procedure", p.Identifier)).Concat(o.Triggers.Select(t => (Kind: "Trigger", t.Identifier))).ToList();
            bool named((string Kind, Vallavan.Syntax.Identifier Identifier) x) => x.Kind == kind && string.Equals(x.Identifier.Name, id.Name, StringComparison.OrdinalIgnoreCase);
            int at = places.FindIndex(x => named(x) && x.Identifier.Position.StartIndex == id.Position.StartIndex);
            return at >= 0 ? at : places.FindIndex(named);
        }
    }

    /// <summary>
    /// Navigation keys compared as AL names are: the same object, kind and place, and the same
    /// name in any case.
    /// </summary>
    public sealed class NavigationKeyEqualityComparer : EqualityComparer<NavigationKey>
    {
        public static NavigationKeyEqualityComparer Instance { get; } = new NavigationKeyEqualityComparer();

        public override bool Equals(NavigationKey x, NavigationKey y) =>
            ReferenceEquals(x, y)
            || x is not null && y is not null
               && Equals(x.ObjectReference, y.ObjectReference)
               && string.Equals(x.Kind, y.Kind, StringComparison.Ordinal)
               && x.LocalKey == y.LocalKey
               && x.Place == y.Place
               && string.Equals(x.Label, y.Label, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode(NavigationKey key) =>
            key is null ? 0 : HashCode.Combine(key.ObjectReference, key.Kind, key.LocalKey, key.Place, StringComparer.OrdinalIgnoreCase.GetHashCode(key.Label ?? ""));
    }
}
