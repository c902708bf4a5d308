/*
 * Replaces the graph shown in a PrismGraphControl's viewer with one from a caller-supplied
 * builder, using default options when none are given. The swap detaches the old graph, may clear
 * registered card creators, builds the new graph, lets an optional callback register cards, then
 * assigns the graph. With the transition overlay on, it begins before detaching and ends on the
 * next LayoutComplete, at once for a null graph, or in the catch block. Exceptions from the swap
 * go to OnError instead of being rethrown.
 */
namespace Vallavan.Prism.ViewModel.GraphHost;

using System;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;
using Vallavan.Prism.Mvvm;

[CompilationMapping(SourceConstructFlags.Module)]
[RequireQualifiedAccess]
public static class GraphHostSwap
{
    /// <summary>
    /// Returns null when the control, the builder or the viewer is missing.
    /// </summary>
    public static Graph apply(PrismGraphControl control, FSharpFunc<Unit, Graph> buildGraph, GraphSwapOptions options)
    {
        Graph graph = null;
        if (control is not null && !object.ReferenceEquals(null, buildGraph))
        {
            GraphViewer graphViewer = control.GraphViewer;
            if (graphViewer is null)
            {
                return null;
            }

            GraphSwapOptions swapOptions = object.ReferenceEquals(null, options) ? GraphSwapOptions.Default : options;
            // A missing OnError becomes a no-op, so the catch block can always call handleError.
            FSharpFunc<Exception, Unit> handleError = object.ReferenceEquals(null, swapOptions.OnError)
                ? FSharpFunc<Exception, Unit>.FromConverter(_ => null)
                : swapOptions.OnError;

            try
            {
                if (swapOptions.UseTransitionOverlay)
                {
                    control.BeginGraphTransition();
                }

                graphViewer.Graph = null;
                if (swapOptions.ClearRegisteredCreators)
                {
                    _ = GraphHostCardRegistry.clearRegisteredCreators(graphViewer, handleError);
                }

                graph = buildGraph.Invoke(null);

                // This runs after creators are cleared and before the graph is assigned, so the
                // cards it registers are in place before the viewer receives the graph.
                FSharpOption<FSharpFunc<GraphViewer, FSharpFunc<Graph, Unit>>> afterClear = swapOptions.RegisterCards;
                if (afterClear is not null && graph is not null)
                {
                    FSharpFunc<GraphViewer, Graph>.InvokeFast(afterClear.Value, graphViewer, graph);
                }

                EventHandler handler = null;
                // The handler removes itself when layout completes, so each swap's subscription
                // fires only once. It is declared as null first so the torvalio can refer to itself.
                handler = (sender, e) =>
                {
                    graphViewer.LayoutComplete -= handler;
                    if (swapOptions.UseTransitionOverlay)
                    {
                        control.EndGraphTransition();
                    }
                };
                // Subscribing before assigning the graph means a LayoutComplete raised by that
                // assignment is not missed.
                graphViewer.LayoutComplete += handler;

                graphViewer.Graph = graph;

                // A null graph starts no layout, so no LayoutComplete comes to end the transition.
                if (swapOptions.UseTransitionOverlay && graph is null)
                {
                    control.EndGraphTransition();
                }

                return graph;
            }
            catch (Exception ex)
            {
                handleError.Invoke(ex);
                if (swapOptions.UseTransitionOverlay)
                {
                    // This is wrapped so that a failure while ending the overlay does not replace
                    // the exception already passed to OnError.
                    try
                    {
                        control.EndGraphTransition();
                    }
                    catch (Exception)
                    {
                    }
                }
                // This is null if buildGraph threw; otherwise it is the built graph, even if a
                // later step failed.
                return graph;
            }
        }
        return null;
    }
}
