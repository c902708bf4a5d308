using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>
        /// The id and name of the object a reference means (as TryContextFreeObjectSymbol finds it); an object
        /// without an id has 0. None when the index holds no such object.
        /// </summary>
        public FSharpValueOption<IdAndName> TryIdAndName(QualifiedObjectReference qoref)
        {
            FSharpValueOption<int> symbol = this.TryContextFreeObjectSymbol(qoref);
            if (symbol.IsNone)
                return FSharpValueOption<IdAndName>.ValueNone;
            FSharpValueOption<int> id = this.Id(symbol.Value);
            return FSharpValueOption<IdAndName>.NewValueSome(new IdAndName(id.IsSome ? id.Value : 0, this.Name(symbol.Value)));
        }
    }
}
