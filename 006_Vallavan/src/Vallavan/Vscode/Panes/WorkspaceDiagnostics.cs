/*
 * Supplies a key selector that orders module agents by their module's resolution order.
 */
using System;
using Vallavan.Workspace;

namespace Vallavan.Vscode.Panes;

#pragma warning disable VSEXTPREVIEW_TOOLWINDOWS

static class WorkspaceDiagnostics
{
  internal static readonly Func<IWorkspaceModuleAgent, uint> ResolutionOrder = agent => agent.Module.Resolution.Value.ResolutionOrder;
}
