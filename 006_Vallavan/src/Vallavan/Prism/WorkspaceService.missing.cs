using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

// The code line marks of the workspace service: kept by its view model, per object symbol and
// line start.
public sealed partial class WorkspaceService
{
    void IMemoryUnsafeWorkspaceService.RegisterCodeLineMark(int alObject, int lineNo, bool isBreakPoint)
    {
        viewModel.MarkCodeLine(alObject, lineNo, isBreakPoint);
    }

    /// <summary>None clears the marks of every object.</summary>
    void IMemoryUnsafeWorkspaceService.ClearCodeLineMarkRegistrations(FSharpOption<int> alObject)
    {
        viewModel.ClearCodeLineMarkings(alObject);
    }
}
