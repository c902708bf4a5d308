using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    public sealed partial class ObjectSymbolIndexNode
    {
        /// <summary>The object a property names (SourceTable = Customer); None when it is not written.</summary>
        public FSharpOption<ObjectReference> TryGetObjectReferenceProperty(string name) =>
            TryGetProperty(name) is { } p && p.Value.Node is Property.ObjectReferenceProperty o ? FSharpOption<ObjectReference>.Some(o.Item2) : null;
    }
}
