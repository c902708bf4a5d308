/*
 * Holds a workspace code graph index alongside node and edge counts and an estimated byte usage,
 * which is kept as a 64-bit long.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute(true)]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class WorkspaceGraphMetricsViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    internal int nodeCount;

    internal Vallavan.Graph.WorkspaceCodeGraphIndex index;

    internal long estimatedBytesUsed;

    internal int edgeCount;
}
