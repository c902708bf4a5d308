using System;
using Vallavan.Basis;

namespace Vallavan.Prism
{
  // The wrapper's constructor and the one way it reaches the service it wraps.
  public sealed partial class WeaklyReferencedWorkspaceService
  {
    /// <summary>
    /// The id is read from the service while it is surely alive, so the wrapper can answer it after
    /// the service has gone.
    /// </summary>
    internal WeaklyReferencedWorkspaceService(WeakReference<IMemoryUnsafeWorkspaceService> impl)
    {
      this.impl = impl;
      this.workspaceId = MemoryManagement.Deref(impl).Id;
      this.logger = Serilog.Log.ForContext<WeaklyReferencedWorkspaceService>();
    }

    /// <summary>The wrapped service; a workspace that has gone is an error its caller should have checked with IsDisposed.</summary>
    internal IMemoryUnsafeWorkspaceService @this()
    {
      if (this.impl.TryGetTarget(out IMemoryUnsafeWorkspaceService target) && target != null)
      {
        return target;
      }
      this.logger.Warning("Workspace {WorkspaceId} was used after it was released", this.workspaceId);
      throw new ObjectDisposedException(nameof(WeaklyReferencedWorkspaceService), "The workspace " + this.workspaceId + " has been closed.");
    }
  }
}
