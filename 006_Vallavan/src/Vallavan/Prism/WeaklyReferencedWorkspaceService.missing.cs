using System;
using System.Threading.Tasks;

namespace Vallavan.Prism
{
  public sealed partial class WeaklyReferencedWorkspaceService
  {
    /// <summary>Disposes the wrapped service while it is there; one that has gone or was cleared has nothing left to dispose.</summary>
    ValueTask IAsyncDisposable.DisposeAsync()
    {
      if (this.impl.TryGetTarget(out IMemoryUnsafeWorkspaceService target) && target != null)
      {
        return target.DisposeAsync();
      }
      return ValueTask.CompletedTask;
    }
  }
}
