using System;
using Microsoft.FSharp.Core;

// The requests of the UI automation channel (AutomationChannelServer).
namespace Vallavan.Prism.Automation;

/// <summary>Go to a prism path (a URI string) in the workspace given by its (escaped) URI.</summary>
[Serializable]
public sealed record GotoRequest(string Workspace, string Path);

/// <summary>
/// An element of the window whose title contains WindowTitle: the target, looked up within the
/// element named Within, or in the row ScopeOffset rows from the selected row of the list ScopeList.
/// </summary>
[Serializable]
public sealed record ElementRequest(
    string WindowTitle,
    string Target,
    FSharpOption<string> Within,
    FSharpOption<string> ScopeList,
    int ScopeOffset);
