using System.Collections.Generic;
using System.Linq;
using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>The syntax of every object whose file parsed.</summary>
        public IEnumerable<AlObject> ParsedObjects => Objects.Where(node => !node.ParseError && node.Object != null).Select(node => node.Object);
    }
}
