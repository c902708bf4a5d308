using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism
{
  [AutoOpen]
  public static class Typex_Application
  {
    /// <summary>
    /// A single trace instance for Application, shared through the trace property.
    /// </summary>
    private static readonly Trace<System.Windows.Application> applicationTrace =
      new Trace<System.Windows.Application>(PrismActivitySources.activitySource);

    internal static Trace<System.Windows.Application> trace
    {
      get
      {
        return Typex_Application.applicationTrace;
      }
    }
  }
}
