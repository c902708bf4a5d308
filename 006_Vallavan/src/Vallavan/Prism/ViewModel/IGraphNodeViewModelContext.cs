namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Gives graph node view models the workspace and the flow search options they query with.
/// </summary>
[Microsoft.FSharp.Core.InterfaceAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public interface IGraphNodeViewModelContext
{
    IMemorySafeWorkspaceService Workspace { get; }
    FlowOptions SearchOptions { get; }
    /// <summary>How the view's nodes open their links (reload, object page, error reporting); None for the defaults.</summary>
    Microsoft.FSharp.Core.FSharpOption<LinkNavigationBehaviorOptions> UxState { get; }
}
