using Vallavan.Index.Snapshot;

namespace Vallavan.Semantics
{
    public static class ObjectSnapshotIndexNodeModuleId
    {
        extension(ObjectSnapshotIndexNode<NodePath> node)
        {
            /// <summary>The module of the object, as its node path (its top step) names it.</summary>
            public System.Guid ModuleId => node.Context.Metadata.ModuleId;
        }
    }
}
