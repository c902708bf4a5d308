/*
 * Returns the ResolutionOrder stored in the Value of an agent module's Resolution.
 */
using Vallavan.Workspace;

namespace Vallavan.Prism.Internal {
  internal static class WorkspaceDiagnostics {
    internal static uint resolutionOrder(IWorkspaceModuleAgent agent) {
      return agent.Module.Resolution.Value.ResolutionOrder;
    }
  }
}
