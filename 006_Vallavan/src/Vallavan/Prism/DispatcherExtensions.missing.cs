using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
  // The closures' captured values, which their Invoke bodies in DispatcherExtensions.cs read.
  public static partial class DispatcherExtensions
  {
    internal sealed partial class GuardedInvoke
    {
      internal GuardedInvoke(Dispatcher @this, FSharpFunc<Unit, Unit> action, DispatcherPriority priority)
      {
        this.@this = @this;
        this.action = action;
        this.priority = priority;
      }
    }

    internal sealed partial class CaptureContext
    {
      /// <summary>The cell the dispatcher thread's context is written to.</summary>
      public FSharpRef<SynchronizationContext> uiContext;
    }

    internal sealed partial class CaptureContextFunc
    {
      /// <summary>The cell the dispatcher thread's context is written to.</summary>
      public FSharpRef<SynchronizationContext> uiContext;
    }
  }
}
