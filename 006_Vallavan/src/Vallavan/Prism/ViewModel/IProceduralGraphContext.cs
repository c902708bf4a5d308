namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Context that lets detail nodes reach the workspace and ask the parent to invalidate
/// the live graph view.
/// </summary>
[Microsoft.FSharp.Core.InterfaceAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public interface IProceduralGraphContext
{
    /// <summary>
    /// InvalidateView asks the parent to redraw the live graph after a detail node changes what it
    /// shows.
    /// </summary>
    IMemorySafeWorkspaceService Workspace { get; }
    void InvalidateView();
}
