using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Graph.Server;

namespace Vallavan.Prism
{
    /// <summary>
    /// The two code graph services of a workspace, each made for a service id: the runtime service
    /// (the full graph on the graph server) and the provisioning service (the procedural graph built
    /// in process). The code graph view model hands both to an adaptive service, which runs the one
    /// the requested detail needs.
    /// </summary>
    public static class WorkspaceCodeGraphServices
    {
        public static ICodeGraphService CreateCodeGraphService(this IMemorySafeWorkspaceService workspace, CodeGraphServiceId serviceId)
        {
            Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols = workspace.Symbols;
            // A workspace without a folder gives the server FilePath.Empty, not an absent value.
            FSharpOption<Vallavan.FileSystem.FilePath> workspacePath = workspace.WorkspaceSource?.WorkspacePath;
            Vallavan.FileSystem.FilePath path = workspacePath != null ? workspacePath.Value : Vallavan.FileSystem.FilePath.Empty;
            // The heap limits of the graph loader and of the graph server are read from the
            // settings each time a service is made, so changed limits apply to the next service.
            PrismSettings settings = PrismSettings.Instance;
            GraphServerServiceOptions options = new GraphServerServiceOptions(
                symbols.FileProvider,
                path,
                symbols,
                FSharpOption<JavaRuntimeSettings>.Some(new JavaRuntimeSettings(FSharpOption<uint>.Some(settings.GraphLoaderMinHeapSize), FSharpOption<uint>.Some(settings.GraphLoaderMaxHeapSize), false)),
                FSharpOption<JavaRuntimeSettings>.Some(new JavaRuntimeSettings(FSharpOption<uint>.Some(settings.GraphServerMinHeapSize), FSharpOption<uint>.Some(settings.GraphServerMaxHeapSize), false)),
                workspace.Application.Logger);
            return GraphServerService.New(options, FSharpOption<CodeGraphServiceId>.Some(serviceId));
        }

        public static ICodeGraphService CreateProvisioningCodeGraphService(this IMemorySafeWorkspaceService workspace, CodeGraphServiceId serviceId)
        {
            ProceduralGraphServerOptions options = new ProceduralGraphServerOptions(workspace.Symbols, workspace.Application.Logger);
            return ProceduralGraphServer.New(options, FSharpOption<CodeGraphServiceId>.Some(serviceId));
        }
    }
}
