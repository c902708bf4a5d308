/*
 * Reads the resolution order of the module behind a workspace agent through its Resolution value.
 */
using Vallavan.Workspace;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Modules;

static class WorkspaceDiagnostics {
	internal static uint resolutionOrder(IWorkspaceModuleAgent agent) {
		var s = agent.Module.Resolution;
		return s.Value.ResolutionOrder;
	}
}
