using System.Collections.Generic;
using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>
        /// The interfaces whose procedures an object inherits: those it implements, and those
        /// these extend in turn, each once, nearest first. References that name no interface of
        /// the workspace are left out.
        /// </summary>
        public IEnumerable<int> InterfacesDeclaringInheritedProcedures(int symbol)
        {
            var seen = new HashSet<int>();
            var pending = new Queue<int>();
            pending.Enqueue(symbol);
            while (pending.Count > 0)
            {
                int current = pending.Dequeue();
                foreach (ObjectReference implemented in this.Object(current).Implements)
                {
                    var found = this.TryObjectSymbol(current, implemented);
                    if (found.IsSome && found.Item != symbol && this.ObjectType(found.Item) == Syntax.ObjectType.Interface && seen.Add(found.Item))
                    {
                        pending.Enqueue(found.Item);
                        yield return found.Item;
                    }
                }
            }
        }
    }
}
