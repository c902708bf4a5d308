using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;

namespace Vallavan.Semantics
{
    public abstract partial class NodePath
    {
        /// <summary>
        /// The symbol of the object a reference names, as seen from this path's object (any module's
        /// object of that name when the path has no object); none when no object has it.
        /// </summary>
        public FSharpValueOption<int> TryFindSymbol(ObjectReference reference, WorkspaceSymbolIndex symbols) =>
            this.ObjectSymbol >= 0
                ? symbols.TryObjectSymbol(this.ObjectSymbol, reference)
                : symbols.Lookup(reference).Select(s => FSharpValueOption<int>.NewValueSome(s)).DefaultIfEmpty(FSharpValueOption<int>.ValueNone).First();
    }
}
