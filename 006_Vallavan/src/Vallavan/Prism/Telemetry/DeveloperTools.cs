using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Telemetry
{
#if OTHER_VERSION // another version of Telemetry.Private; the built copy is in OpenTelemetry.cs
  /// <summary>
  /// Counts nested suspensions shared among callers.
  /// </summary>
  internal static class Private
  {
    [System.Serializable]
    [Microsoft.FSharp.Core.SealedAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    internal sealed class SharedSuspendable
    {
      internal int counter;

      /// <summary>
      /// Every call raises the counter by one, and only disposing the returned scope lowers it
      /// again, so the count is zero only when all scopes are gone.
      /// </summary>
      internal IDisposable Use()
      {
        Interlocked.Increment(ref counter);
        return new SuspendScope(this);
      }
    }

    [System.Serializable]
    internal sealed class SuspendScope : IDisposable
    {
      public SharedSuspendable owner;

      public SuspendScope(SharedSuspendable owner)
      {
        this.owner = owner;
      }

      void IDisposable.Dispose()
      {
        // Disposing one scope twice lowers the count twice and can take it below zero.
        Interlocked.Decrement(ref owner.counter);
      }
    }
  }
#endif
}

namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
  /// <summary>
  /// Holds the developer reports and operations view models.
  /// </summary>
  [System.Serializable]
  [Microsoft.FSharp.Core.AllowNullLiteralAttribute()]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class DeveloperToolsViewModel : ViewModel
  {
    internal DeveloperReportsViewModel reporting;

    internal DeveloperOperationsViewModel operations;

    internal int initState;
  }
}
