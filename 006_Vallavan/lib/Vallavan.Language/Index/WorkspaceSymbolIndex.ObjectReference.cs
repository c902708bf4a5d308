using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    // What the code line and usage searches read of an object they know by its reference alone (in
    // any module): its id and name, and its label.
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>The id and name of the object a reference means, when it is in the index (-1 for
        /// an object that has no id).</summary>
        public FSharpOption<IdAndName> IdAndName(ObjectReference reference)
        {
            foreach (var symbol in Lookup(reference))
            {
                var id = Id(symbol);
                return FSharpOption<IdAndName>.Some(new IdAndName(id.IsSome ? id.Item : -1, Name(symbol)));
            }
            return null;
        }

        /// <summary>The id (-1 when it has none) and name of the one object a qualified reference
        /// means; none when it means no object or more than one.</summary>
        public FSharpOption<IdAndName> TryExactlyOneIdAndName(QualifiedObjectReference qoref)
        {
            var symbol = TryExactlyOneObjectSymbol(qoref);
            if (!symbol.IsSome)
                return null;
            var id = Id(symbol.Item);
            return FSharpOption<IdAndName>.Some(new IdAndName(id.IsSome ? id.Item : -1, Name(symbol.Item)));
        }

        /// <summary>The object's full label (type, id and name) when the reference is in the index;
        /// else the reference as written.</summary>
        public string Format(ObjectReference reference)
        {
            foreach (var symbol in Lookup(reference)) return Format(symbol, ObjectReferenceFormat.Full);
            return reference.Format;
        }
    }
}
