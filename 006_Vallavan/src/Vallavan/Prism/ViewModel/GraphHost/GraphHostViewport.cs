/*
 * Runs a caller-supplied action while keeping the graph control's viewport in place across the
 * relayout it triggers. When a live control has a viewer and a graph with at least one node, the
 * current viewport is captured first. A one-shot LayoutComplete handler is then attached and
 * restores that snapshot, optionally centred on an anchor worked out from it. Failures during the
 * restore go to the error callback. Otherwise the action simply runs.
 */
namespace Vallavan.Prism.ViewModel.GraphHost {
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  [Microsoft.FSharp.Core.RequireQualifiedAccess()]
  public static class GraphHostViewport {
    public static void withPreservedViewport(System.WeakReference<Vallavan.Prism.Mvvm.PrismGraphControl> controlRef, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.PrismGraphControl.ViewportSnapshot, Microsoft.FSharp.Core.FSharpOption<System.Tuple<double, double>>> tryResolveAnchorFocus, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> action, Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.Unit> onError) {
      // A null onError means restore failures are silently dropped.
      System.Action<System.Exception> reportError = ex => {
        if (onError != null) {
          onError.Invoke(ex);
        }
      };
      // A null resolver yields no anchor, so the restore runs without focus coordinates.
      System.Func<Vallavan.Prism.Mvvm.PrismGraphControl.ViewportSnapshot, Microsoft.FSharp.Core.FSharpOption<System.Tuple<double, double>>> resolveAnchor = snapshot =>
        tryResolveAnchorFocus == null ? null : tryResolveAnchorFocus.Invoke(snapshot);
      System.Action runAction = () => {
        if (action != null) {
          action.Invoke((Microsoft.FSharp.Core.Unit)null);
        }
      };

      Vallavan.Prism.Mvvm.PrismGraphControl control = null;
      // The control is held weakly and may already be collected; the action then runs with no
      // viewport handling.
      bool hasControl = controlRef != null && controlRef.TryGetTarget(out control);
      if (!hasControl || control == null) {
        runAction();
        return;
      }

      Microsoft.Msagl.WpfGraphControl.GraphViewer viewer = control.GraphViewer;
      if (viewer == null) {
        runAction();
        return;
      }

      Microsoft.Msagl.Drawing.Graph graph = viewer.Graph;
      bool hasNodes;
      if (graph == null) {
        hasNodes = false;
      }
      else {
        // Only tests for a first node, avoiding a full count.
        hasNodes = graph.Nodes.GetEnumerator().MoveNext();
      }
      if (!hasNodes) {
        runAction();
        return;
      }

      // Captured before the action so it records the viewport prior to the change.
      Vallavan.Prism.Mvvm.PrismGraphControl.ViewportSnapshot snap = control.CaptureViewport();
      System.EventHandler handler = null;
      handler = (sender, args) => {
        // Detaching first makes the handler run once, even if the restore throws.
        viewer.LayoutComplete -= handler;
        try {
          Microsoft.FSharp.Core.FSharpOption<System.Tuple<double, double>> anchor = resolveAnchor(snap);
          if (anchor != null) {
            control.RestoreViewport(snap, new System.Nullable<double>(anchor.Value.Item1), new System.Nullable<double>(anchor.Value.Item2));
          }
          else {
            control.RestoreViewport(snap, default(System.Nullable<double>), default(System.Nullable<double>));
          }
        }
        catch (System.Exception ex) {
          reportError(ex);
        }
      };
      // Attached before the action runs so a layout completed during the action is still caught.
      viewer.LayoutComplete += handler;
      runAction();
    }
  }
}
