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
        /// kind and name of the declaration in it, with a procedure's or trigger's place in the
        /// object (as a declaration's key has it). None for a link that names no object.
        /// </summary>
        public FSharpValueOption<NavigationKey> NavigationKey(WorkspaceSymbolIndex symbols)
        {
            var obj = this.ObjectReference;
            if (obj is null)
            {
                return FSharpValueOption<NavigationKey>.ValueNone;
            }

            if (this.IsExternalObjectLink)
            {
                return FSharpValueOption<NavigationKey>.NewValueSome(new NavigationKey(obj, "Object"));
            }

            string kind = this.Kind;
            string name = this.TryKeyIdentifier is { } id ? id.Value.Name : "";
            int local = -1;
            if (kind is "Procedure" or "Trigger" && symbols.TryContextFreeObjectSymbol(obj) is { IsSome: true } s)
            {
                var o = symbols.Object(s.Item);
                var places = o.Procedures.Select(p => ("Procedure", p.Name)).Concat(o.Triggers.Select(t => ("Trigger", t.Name))).ToList();
                local = places.FindIndex(x => x.Item1 == kind && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            }

            return FSharpValueOption<NavigationKey>.NewValueSome(new NavigationKey(obj, kind) { LocalKey = local, Label = name });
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
               && string.Equals(x.Label, y.Label, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode(NavigationKey key) =>
            key is null ? 0 : HashCode.Combine(key.ObjectReference, key.Kind, key.LocalKey, StringComparer.OrdinalIgnoreCase.GetHashCode(key.Label ?? ""));
    }
}
