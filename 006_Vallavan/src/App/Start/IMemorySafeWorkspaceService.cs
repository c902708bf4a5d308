namespace Vallavan.Prism
{
    /// <summary>
    /// An open workspace as the application lists it (IPrismService.Workspaces): the workspace
    /// service's members, held through a wrapper that keeps no strong reference to the service, so
    /// a closed workspace can be collected (WeaklyReferencedWorkspaceService.Of makes it).
    /// </summary>
    public interface IMemorySafeWorkspaceService : IMemoryUnsafeWorkspaceService
    {
        /// <summary>Lets the service go now; from then on IsDisposed is true.</summary>
        void ClearInternalWeakReference();
    }

    /// <summary>Whether a workspace is loaded before the call that opens it returns, or in the background.</summary>
    public enum Synchronicity
    {
        Synchronous,
        Asynchronous,
    }
}
