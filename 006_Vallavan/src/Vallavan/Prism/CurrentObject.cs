namespace Vallavan.Prism;

using Microsoft.FSharp.Core;
using Vallavan.Syntax;

/// <summary>
/// Without a current object the result is false. If only one side resolves to an id reference, the
/// references themselves are compared.
/// </summary>
public static class CurrentObject
{
    // True when the reference denotes the workspace's current object; where both
    // references resolve to id references, those are compared instead.
    public static bool isReferencedBy(IAppWorkspace workspace, ObjectReference oref) =>
        workspace.CurrentObjectReference switch
        {
            { Value: var current } =>
                (workspace.SymbolIndex.IdReference(current), workspace.SymbolIndex.IdReference(oref)) is ({ Value: var id }, { Value: var otherId }) ?
                    id.Equals(otherId) :
                    current.Equals(oref),
            _ =>
                false
        };
}
