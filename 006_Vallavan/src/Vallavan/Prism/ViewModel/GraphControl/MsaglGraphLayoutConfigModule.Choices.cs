/*
 * Builds two fixed option lists of titled LayerDirectionChoice items when the type initializes.
 * layerDirections offers Auto plus four directions. edgeRoutingChoices offers only the four
 * directions, made from separate item instances with matching titles and values. Each item is also
 * kept in its own static field so callers can refer to one choice directly. C# allows only one
 * static constructor per type across all partial parts, so any other static setup for this class
 * must share it.
 */
using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels;

namespace Vallavan.Prism.ViewModel.GraphControl
{
    static partial class MsaglGraphLayoutConfigModule
    {
        internal static readonly FSharpList<ListItemViewModel<LayerDirectionChoice>> layerDirections;

        /// <summary>
        /// The item fields are not readonly, but reassigning one later leaves the lists unchanged,
        /// because the lists hold the original references.
        /// </summary>
        internal static ListItemViewModel<LayerDirectionChoice> auto;

        internal static ListItemViewModel<LayerDirectionChoice> lr;

        internal static ListItemViewModel<LayerDirectionChoice> rl;

        internal static ListItemViewModel<LayerDirectionChoice> tb;

        internal static ListItemViewModel<LayerDirectionChoice> bt;

        internal static readonly FSharpList<ListItemViewModel<LayerDirectionChoice>> edgeRoutingChoices;

        internal static ListItemViewModel<LayerDirectionChoice> edgeLr;

        internal static ListItemViewModel<LayerDirectionChoice> edgeRl;

        internal static ListItemViewModel<LayerDirectionChoice> edgeTb;

        internal static ListItemViewModel<LayerDirectionChoice> edgeBt;

        static MsaglGraphLayoutConfigModule()
        {
            auto = new ListItemViewModel<LayerDirectionChoice> { Title = "Auto", Value = LayerDirectionChoice.Auto };
            lr = new ListItemViewModel<LayerDirectionChoice> { Title = "Left to right", Value = LayerDirectionChoice.LR };
            rl = new ListItemViewModel<LayerDirectionChoice> { Title = "Right to left", Value = LayerDirectionChoice.RL };
            tb = new ListItemViewModel<LayerDirectionChoice> { Title = "Top to bottom", Value = LayerDirectionChoice.TB };
            bt = new ListItemViewModel<LayerDirectionChoice> { Title = "Bottom to top", Value = LayerDirectionChoice.BT };
            // OfArray takes the array's references at call time, so every item must be assigned
            // first. A field still unset here would enter the list as null.
            layerDirections = ListModule.OfArray(new[] { auto, lr, rl, tb, bt });

            // These are new objects rather than lr, rl, tb and bt, so the two lists share no item
            // instances.
            edgeLr = new ListItemViewModel<LayerDirectionChoice> { Title = "Left to right", Value = LayerDirectionChoice.LR };
            edgeRl = new ListItemViewModel<LayerDirectionChoice> { Title = "Right to left", Value = LayerDirectionChoice.RL };
            edgeTb = new ListItemViewModel<LayerDirectionChoice> { Title = "Top to bottom", Value = LayerDirectionChoice.TB };
            edgeBt = new ListItemViewModel<LayerDirectionChoice> { Title = "Bottom to top", Value = LayerDirectionChoice.BT };
            edgeRoutingChoices = ListModule.OfArray(new[] { edgeLr, edgeRl, edgeTb, edgeBt });
        }
    }
}
