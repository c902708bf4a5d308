using Vallavan.Index.Symbol;

namespace Vallavan.Semantics
{
    public abstract partial class Link
    {
        /// <summary>
        /// True when both links go to the same place: equal links, or links whose objects are the
        /// same object of the workspace (however each names it) and whose places in it are equal.
        /// </summary>
        public bool IsEquivalentTo(Link other, WorkspaceSymbolIndex symbols)
        {
            if (other is null) return false;
            if (Equals(other)) return true;
            if (ObjectReference is { } a && other.ObjectReference is { } b)
            {
                var sa = symbols.TryContextFreeObjectSymbol(a);
                var sb = symbols.TryContextFreeObjectSymbol(b);
                if (!(sa.IsSome && sb.IsSome && sa.Item == sb.Item)) return false;
                return (IsExternalObjectLink && other.IsExternalObjectLink) || Localize.Equals(other.Localize);
            }
            return false;
        }
    }
}
