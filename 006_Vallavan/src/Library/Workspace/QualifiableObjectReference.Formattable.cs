using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    /// <summary>An object reference as the index knows its object: the object's id and qualified name.</summary>
    public static class QualifiableObjectReferenceFormattable
    {
        extension(WorkspaceSymbolIndex symbols)
        {
            /// <summary>
            /// The object a reference means, looked up in the module it is qualified with (anywhere when
            /// that is unknown), with its id and its qualified name; the reference as written when the
            /// index does not hold the object. showId = Some(false) leaves the id out; by default it shows.
            /// </summary>
            public IFormattableObjectReference Formattable(QualifiableObjectReference qoref, FSharpOption<bool> showId)
            {
                FSharpValueOption<int> symbol = qoref.TryQualifiedObjectReference() is { } q
                    ? symbols.TryContextFreeObjectSymbol(q.Value)
                    : symbols.Lookup(qoref.Object).Select(FSharpValueOption<int>.Some).FirstOrDefault();
                bool withId = showId is null || showId.Value;
                if (!symbol.IsSome)
                    return withId ? qoref.Object : new IndexedObject(qoref.Object.Format, FSharpValueOption<int>.None, qoref.Object.QualifiedName);
                var node = symbols.Object(symbol.Item);
                return new IndexedObject(symbols.Format(symbol.Item, ObjectReferenceFormat.Full), withId ? node.Id : FSharpValueOption<int>.None,
                    FSharpValueOption<QualifiedName>.Some(node.Object.QualifiedName));
            }
        }

        sealed record IndexedObject(string Format, FSharpValueOption<int> Id, FSharpValueOption<QualifiedName> QualifiedName) : IFormattableObjectReference;
    }
}
