using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism
{
  [AutoOpen]
  public static class ApplicationWindowExtensions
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
        return ApplicationWindowExtensions.applicationTrace;
      }
    }

    /// <summary>The window a dialog of the application is owned by: the active one, else the main window (None without either).</summary>
    public static FSharpOption<System.Windows.Window> getParentWindow(System.Windows.Application application)
    {
      if (application is null)
      {
        return null;
      }
      foreach (System.Windows.Window window in application.Windows)
      {
        if (window.IsActive)
        {
          return FSharpOption<System.Windows.Window>.Some(window);
        }
      }
      return application.MainWindow is { } main ? FSharpOption<System.Windows.Window>.Some(main) : null;
    }

    /// <summary>The application's main window, which owns the app's modal windows.</summary>
    public static System.Windows.Window getMainWindow(System.Windows.Application application) => application.MainWindow;
  }
}
