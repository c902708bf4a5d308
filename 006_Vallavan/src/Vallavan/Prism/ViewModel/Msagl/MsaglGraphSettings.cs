/*
 * Builds three fixed, ordered lists of titled choice items once, in the static constructor: graph
 * layout kinds, edge routing choices and layer directions. Views can bind to these lists through
 * the public properties. Each item is also kept in its own static field, which internal code reads
 * or replaces through the matching property. The lists are immutable F# lists that hold the
 * objects created at startup, so replacing a field afterwards changes only what that property
 * returns; the public list keeps the original item. The static constructor must set every field
 * before any member is read, and the runtime guarantees this by running it first.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.Msagl.Drawing;
using Vallavan.Prism.Mvvm.ViewModels;
using Microsoft.Msagl.Core.Routing;

namespace Vallavan.Prism.ViewModel.Msagl;

/// <summary>
/// An F# attribute: F# callers must write MsaglGraphSettings.Layouts and cannot open the class to
/// reach its members unqualified. C# callers are not affected.
/// </summary>
[RequireQualifiedAccess]
public static class MsaglGraphSettings
{
    /// <summary>
    /// These four fields and the items in the layouts list start out as the same objects. The
    /// internal properties below can point a field at another object, but the list keeps the object
    /// it was built with.
    /// </summary>
    static ListItemViewModel<MsaglLayoutKind> msaglLayoutFastIncrementalViewModel;
    static ListItemViewModel<MsaglLayoutKind> msaglLayoutLargeGraphViewModel;
    static ListItemViewModel<MsaglLayoutKind> msaglLayoutLayeredViewModel;
    static ListItemViewModel<MsaglLayoutKind> msaglLayoutMDSViewModel;
    /// <summary>
    /// Readonly, so it is assigned only in the static constructor. Being an F# list, it cannot be
    /// changed after that either.
    /// </summary>
    static readonly FSharpList<ListItemViewModel<MsaglLayoutKind>> layouts;
    public static FSharpList<ListItemViewModel<MsaglLayoutKind>> Layouts { get { return layouts; } }
    /// <summary>
    /// The setter replaces only the field. Code that looks the item up in Layouts still finds the
    /// original object, so a replaced item will not be matched by reference against the list.
    /// </summary>
    internal static ListItemViewModel<MsaglLayoutKind> LayeredLayoutItem { get { return msaglLayoutLayeredViewModel; } set { msaglLayoutLayeredViewModel = value; } }
    internal static ListItemViewModel<MsaglLayoutKind> FastIncrementalLayoutItem { get { return msaglLayoutFastIncrementalViewModel; } set { msaglLayoutFastIncrementalViewModel = value; } }
    internal static ListItemViewModel<MsaglLayoutKind> MdsLayoutItem { get { return msaglLayoutMDSViewModel; } set { msaglLayoutMDSViewModel = value; } }
    internal static ListItemViewModel<MsaglLayoutKind> LargeGraphLayoutItem { get { return msaglLayoutLargeGraphViewModel; } set { msaglLayoutLargeGraphViewModel = value; } }

    /// <summary>
    /// Seven routing items. Six wrap an MSAGL EdgeRoutingMode, and the smooth-curves item uses its
    /// own EdgeRoutingChoice case.
    /// </summary>
    static ListItemViewModel<EdgeRoutingChoice> msaglEdgeRoutingStraightLineViewModel;
    static ListItemViewModel<EdgeRoutingChoice> msaglEdgeRoutingSplineViewModel;
    static ListItemViewModel<EdgeRoutingChoice> msaglEdgeRoutingSplineBundlingViewModel;
    static ListItemViewModel<EdgeRoutingChoice> msaglEdgeRoutingSugiyamaSplinesViewModel;
    static ListItemViewModel<EdgeRoutingChoice> msaglEdgeRoutingRectilinearViewModel;
    static ListItemViewModel<EdgeRoutingChoice> msaglEdgeRoutingRectilinearToCenterViewModel;
    static ListItemViewModel<EdgeRoutingChoice> msaglEdgeRoutingSmoothCurvesViewModel;
    /// <summary>
    /// Readonly and immutable like layouts. It holds the seven items in the order they are consed
    /// in the constructor.
    /// </summary>
    static readonly FSharpList<ListItemViewModel<EdgeRoutingChoice>> edgeRoutings;
    public static FSharpList<ListItemViewModel<EdgeRoutingChoice>> EdgeRoutings { get { return edgeRoutings; } }
    internal static ListItemViewModel<EdgeRoutingChoice> StraightLineRoutingItem { get { return msaglEdgeRoutingStraightLineViewModel; } set { msaglEdgeRoutingStraightLineViewModel = value; } }
    internal static ListItemViewModel<EdgeRoutingChoice> SplineRoutingItem { get { return msaglEdgeRoutingSplineViewModel; } set { msaglEdgeRoutingSplineViewModel = value; } }
    internal static ListItemViewModel<EdgeRoutingChoice> SplineBundlingRoutingItem { get { return msaglEdgeRoutingSplineBundlingViewModel; } set { msaglEdgeRoutingSplineBundlingViewModel = value; } }
    internal static ListItemViewModel<EdgeRoutingChoice> SugiyamaSplinesRoutingItem { get { return msaglEdgeRoutingSugiyamaSplinesViewModel; } set { msaglEdgeRoutingSugiyamaSplinesViewModel = value; } }
    internal static ListItemViewModel<EdgeRoutingChoice> RectilinearRoutingItem { get { return msaglEdgeRoutingRectilinearViewModel; } set { msaglEdgeRoutingRectilinearViewModel = value; } }
    internal static ListItemViewModel<EdgeRoutingChoice> RectilinearToCenterRoutingItem { get { return msaglEdgeRoutingRectilinearToCenterViewModel; } set { msaglEdgeRoutingRectilinearToCenterViewModel = value; } }
    internal static ListItemViewModel<EdgeRoutingChoice> SmoothCurvesRoutingItem { get { return msaglEdgeRoutingSmoothCurvesViewModel; } set { msaglEdgeRoutingSmoothCurvesViewModel = value; } }

    /// <summary>
    /// Four direction items whose values come from MSAGL's LayerDirection enum in
    /// Microsoft.Msagl.Drawing.
    /// </summary>
    static ListItemViewModel<LayerDirection> msaglLayerDirectionLeftToRightViewModel;
    static ListItemViewModel<LayerDirection> msaglLayerDirectionRightToLeftViewModel;
    static ListItemViewModel<LayerDirection> msaglLayerDirectionTopToBottomViewModel;
    static ListItemViewModel<LayerDirection> msaglLayerDirectionBottomToTopViewModel;
    static readonly FSharpList<ListItemViewModel<LayerDirection>> layerDirections;
    public static FSharpList<ListItemViewModel<LayerDirection>> LayerDirections { get { return layerDirections; } }
    internal static ListItemViewModel<LayerDirection> LeftToRightDirectionItem { get { return msaglLayerDirectionLeftToRightViewModel; } set { msaglLayerDirectionLeftToRightViewModel = value; } }
    internal static ListItemViewModel<LayerDirection> RightToLeftDirectionItem { get { return msaglLayerDirectionRightToLeftViewModel; } set { msaglLayerDirectionRightToLeftViewModel = value; } }
    internal static ListItemViewModel<LayerDirection> TopToBottomDirectionItem { get { return msaglLayerDirectionTopToBottomViewModel; } set { msaglLayerDirectionTopToBottomViewModel = value; } }
    internal static ListItemViewModel<LayerDirection> BottomToTopDirectionItem { get { return msaglLayerDirectionBottomToTopViewModel; } set { msaglLayerDirectionBottomToTopViewModel = value; } }

    /// <summary>
    /// Fills each group in the same order: create an item, set its Title, set its Value, keep a
    /// local alias, and finally cons the items into the group's list. Each list is built only after
    /// all of its items exist, because Cons needs the finished objects.
    /// </summary>
    static MsaglGraphSettings()
    {
        msaglLayoutLayeredViewModel = new ListItemViewModel<MsaglLayoutKind>();
        msaglLayoutLayeredViewModel.Title = "Layered";
        msaglLayoutLayeredViewModel.Value = MsaglLayoutKind.Layered;
        // The local alias points to the same object as the field. It only shortens the Cons
        // expression below.
        var layered = msaglLayoutLayeredViewModel;
        msaglLayoutFastIncrementalViewModel = new ListItemViewModel<MsaglLayoutKind>();
        msaglLayoutFastIncrementalViewModel.Title = "Incremental";
        msaglLayoutFastIncrementalViewModel.Value = MsaglLayoutKind.FastIncremental;
        var fastIncremental = msaglLayoutFastIncrementalViewModel;
        msaglLayoutMDSViewModel = new ListItemViewModel<MsaglLayoutKind>();
        msaglLayoutMDSViewModel.Title = "MDS";
        msaglLayoutMDSViewModel.Value = MsaglLayoutKind.Mds;
        var mds = msaglLayoutMDSViewModel;
        msaglLayoutLargeGraphViewModel = new ListItemViewModel<MsaglLayoutKind>();
        msaglLayoutLargeGraphViewModel.Title = "Large Graph";
        msaglLayoutLargeGraphViewModel.Value = MsaglLayoutKind.LargeGraph;
        // Cons puts its first argument at the head and Empty ends the list. The resulting order is
        // Layered, Incremental, MDS, Large Graph, which is the order a bound list shows. The last
        // item is passed straight from its field, with no local alias.
        layouts = FSharpList<ListItemViewModel<MsaglLayoutKind>>.Cons(layered, FSharpList<ListItemViewModel<MsaglLayoutKind>>.Cons(fastIncremental, FSharpList<ListItemViewModel<MsaglLayoutKind>>.Cons(mds, FSharpList<ListItemViewModel<MsaglLayoutKind>>.Cons(msaglLayoutLargeGraphViewModel, FSharpList<ListItemViewModel<MsaglLayoutKind>>.Empty))));

        msaglEdgeRoutingStraightLineViewModel = new ListItemViewModel<EdgeRoutingChoice>();
        msaglEdgeRoutingStraightLineViewModel.Title = "Straight line";
        // NewMsagl wraps an MSAGL EdgeRoutingMode in the Msagl case of the EdgeRoutingChoice
        // union. Code that matches on the choice gets this mode back.
        msaglEdgeRoutingStraightLineViewModel.Value = EdgeRoutingChoice.NewMsagl(EdgeRoutingMode.StraightLine);
        var straightLine = msaglEdgeRoutingStraightLineViewModel;
        msaglEdgeRoutingSplineViewModel = new ListItemViewModel<EdgeRoutingChoice>();
        msaglEdgeRoutingSplineViewModel.Title = "Spline";
        msaglEdgeRoutingSplineViewModel.Value = EdgeRoutingChoice.NewMsagl(EdgeRoutingMode.Spline);
        var spline = msaglEdgeRoutingSplineViewModel;
        msaglEdgeRoutingSplineBundlingViewModel = new ListItemViewModel<EdgeRoutingChoice>();
        msaglEdgeRoutingSplineBundlingViewModel.Title = "Spline bundling";
        msaglEdgeRoutingSplineBundlingViewModel.Value = EdgeRoutingChoice.NewMsagl(EdgeRoutingMode.SplineBundling);
        var splineBundling = msaglEdgeRoutingSplineBundlingViewModel;
        msaglEdgeRoutingSugiyamaSplinesViewModel = new ListItemViewModel<EdgeRoutingChoice>();
        msaglEdgeRoutingSugiyamaSplinesViewModel.Title = "Sugiyama splines";
        msaglEdgeRoutingSugiyamaSplinesViewModel.Value = EdgeRoutingChoice.NewMsagl(EdgeRoutingMode.SugiyamaSplines);
        var sugiyamaSplines = msaglEdgeRoutingSugiyamaSplinesViewModel;
        msaglEdgeRoutingRectilinearViewModel = new ListItemViewModel<EdgeRoutingChoice>();
        msaglEdgeRoutingRectilinearViewModel.Title = "Rectilinear";
        msaglEdgeRoutingRectilinearViewModel.Value = EdgeRoutingChoice.NewMsagl(EdgeRoutingMode.Rectilinear);
        var rectilinear = msaglEdgeRoutingRectilinearViewModel;
        msaglEdgeRoutingRectilinearToCenterViewModel = new ListItemViewModel<EdgeRoutingChoice>();
        msaglEdgeRoutingRectilinearToCenterViewModel.Title = "Rectilinear to center";
        msaglEdgeRoutingRectilinearToCenterViewModel.Value = EdgeRoutingChoice.NewMsagl(EdgeRoutingMode.RectilinearToCenter);
        var rectilinearToCenter = msaglEdgeRoutingRectilinearToCenterViewModel;
        msaglEdgeRoutingSmoothCurvesViewModel = new ListItemViewModel<EdgeRoutingChoice>();
        msaglEdgeRoutingSmoothCurvesViewModel.Title = "Smooth curves";
        // SmoothCurves is a separate union case that carries no EdgeRoutingMode. Code that matches
        // on EdgeRoutingChoice must handle it apart from the Msagl case.
        msaglEdgeRoutingSmoothCurvesViewModel.Value = EdgeRoutingChoice.SmoothCurves;
        // Seven nested Cons calls give the order Straight line, Spline, Spline bundling, Sugiyama
        // splines, Rectilinear, Rectilinear to center, Smooth curves. Adding a routing item means
        // creating it above and inserting one more Cons at the chosen position.
        edgeRoutings = FSharpList<ListItemViewModel<EdgeRoutingChoice>>.Cons(straightLine, FSharpList<ListItemViewModel<EdgeRoutingChoice>>.Cons(spline, FSharpList<ListItemViewModel<EdgeRoutingChoice>>.Cons(splineBundling, FSharpList<ListItemViewModel<EdgeRoutingChoice>>.Cons(sugiyamaSplines, FSharpList<ListItemViewModel<EdgeRoutingChoice>>.Cons(rectilinear, FSharpList<ListItemViewModel<EdgeRoutingChoice>>.Cons(rectilinearToCenter, FSharpList<ListItemViewModel<EdgeRoutingChoice>>.Cons(msaglEdgeRoutingSmoothCurvesViewModel, FSharpList<ListItemViewModel<EdgeRoutingChoice>>.Empty)))))));

        msaglLayerDirectionLeftToRightViewModel = new ListItemViewModel<LayerDirection>();
        msaglLayerDirectionLeftToRightViewModel.Title = "Left to right";
        // LR, RL, TB and BT name the direction layers run in. The titles spell these out for
        // display.
        msaglLayerDirectionLeftToRightViewModel.Value = LayerDirection.LR;
        var leftToRight = msaglLayerDirectionLeftToRightViewModel;
        msaglLayerDirectionRightToLeftViewModel = new ListItemViewModel<LayerDirection>();
        msaglLayerDirectionRightToLeftViewModel.Title = "Right to left";
        msaglLayerDirectionRightToLeftViewModel.Value = LayerDirection.RL;
        var rightToLeft = msaglLayerDirectionRightToLeftViewModel;
        msaglLayerDirectionTopToBottomViewModel = new ListItemViewModel<LayerDirection>();
        msaglLayerDirectionTopToBottomViewModel.Title = "Top to bottom";
        msaglLayerDirectionTopToBottomViewModel.Value = LayerDirection.TB;
        var topToBottom = msaglLayerDirectionTopToBottomViewModel;
        msaglLayerDirectionBottomToTopViewModel = new ListItemViewModel<LayerDirection>();
        msaglLayerDirectionBottomToTopViewModel.Title = "Bottom to top";
        msaglLayerDirectionBottomToTopViewModel.Value = LayerDirection.BT;
        // The resulting order is Left to right, Right to left, Top to bottom, Bottom to top. Once
        // this line has run, every static field and all three lists are set.
        layerDirections = FSharpList<ListItemViewModel<LayerDirection>>.Cons(leftToRight, FSharpList<ListItemViewModel<LayerDirection>>.Cons(rightToLeft, FSharpList<ListItemViewModel<LayerDirection>>.Cons(topToBottom, FSharpList<ListItemViewModel<LayerDirection>>.Cons(msaglLayerDirectionBottomToTopViewModel, FSharpList<ListItemViewModel<LayerDirection>>.Empty))));
    }
}
