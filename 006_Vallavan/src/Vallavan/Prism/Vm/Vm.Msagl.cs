/*
 * Holds three fixed option lists for graph layout settings: layout kind, edge routing mode and
 * layer direction. Each item pairs a display label with the value it selects. Each list is an
 * immutable F# list built by nested Cons calls, so the outermost item comes first and the
 * innermost, whose tail is Empty, comes last. The lists are static readonly fields, initialized
 * once before the class is first used and then shared by every reader; nothing here changes them
 * after that.
 */
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.Vm;

/// <summary>
/// Has no methods; its only members are the three list fields, which are internal and so are read
/// from elsewhere in the assembly.
/// </summary>
static class Msagl
{
    /// <summary>
    /// Four layout kinds in display order: Layered, Incremental, MDS, Large Graph. The label
    /// Incremental selects MsaglLayoutKind.FastIncremental, so labels and enum names don't always
    /// match. To add or reorder an option, insert another Cons at the wanted depth and keep Empty
    /// as the innermost tail, or the list won't compile as the same type.
    /// </summary>
    internal static readonly FSharpList<Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>> msaglLayoutKindList_ =
        FSharpList<Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>>.Cons(
            new Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>(
                "Layered",
                ViewModel.Msagl.MsaglLayoutKind.Layered,
                null
            ),
            FSharpList<Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>>.Cons(
                new Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>(
                    "Incremental",
                    ViewModel.Msagl.MsaglLayoutKind.FastIncremental,
                    null
                ),
                FSharpList<Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>>.Cons(
                    new Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>(
                        "MDS",
                        ViewModel.Msagl.MsaglLayoutKind.Mds,
                        null
                    ),
                    FSharpList<Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>>.Cons(
                        new Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>(
                            "Large Graph",
                            ViewModel.Msagl.MsaglLayoutKind.LargeGraph,
                            null
                        ),
                        FSharpList<Mvvm.ViewModels.ListItemViewModel<ViewModel.Msagl.MsaglLayoutKind>>.Empty)))
            );

    /// <summary>
    /// Six EdgeRoutingMode values from the MSAGL routing library, in display order: Straight line,
    /// Spline, Spline bundling, Sugiyama splines, Rectilinear, Rectilinear to center. Only these
    /// six can be picked from this list. As in the other two lists, the third constructor argument
    /// is null for every item.
    /// </summary>
    internal static readonly FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>> msaglAlgorithmList_ =
        FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>>.Cons(
            new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>(
                "Straight line",
                Microsoft.Msagl.Core.Routing.EdgeRoutingMode.StraightLine,
                null
            ),
            FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>>.Cons(
                new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>(
                    "Spline",
                    Microsoft.Msagl.Core.Routing.EdgeRoutingMode.Spline,
                    null
                ),
                FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>>.Cons(
                    new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>(
                        "Spline bundling",
                        Microsoft.Msagl.Core.Routing.EdgeRoutingMode.SplineBundling,
                        null
                    ),
                    FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>>.Cons(
                        new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>(
                            "Sugiyama splines",
                            Microsoft.Msagl.Core.Routing.EdgeRoutingMode.SugiyamaSplines,
                            null
                        ),
                        FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>>.Cons(
                            new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>(
                                "Rectilinear",
                                Microsoft.Msagl.Core.Routing.EdgeRoutingMode.Rectilinear,
                                null
                            ),
                            FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>>.Cons(
                                new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>(
                                    "Rectilinear to center",
                                    Microsoft.Msagl.Core.Routing.EdgeRoutingMode.RectilinearToCenter,
                                    null
                                ),
                                FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Core.Routing.EdgeRoutingMode>>.Empty))))));

    /// <summary>
    /// Four LayerDirection values, with the two-letter enum names spelled out as labels: LR as Left
    /// to right, RL as Right to left, TB as Top to bottom, BT as Bottom to top, in that order.
    /// </summary>
    internal static readonly FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>> msaglLayerDirectionList_ =
        FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>>.Cons(
            new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>(
                "Left to right",
                Microsoft.Msagl.Drawing.LayerDirection.LR,
                null
            ),
            FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>>.Cons(
                new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>(
                    "Right to left",
                    Microsoft.Msagl.Drawing.LayerDirection.RL,
                    null
                ),
                FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>>.Cons(
                    new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>(
                        "Top to bottom",
                        Microsoft.Msagl.Drawing.LayerDirection.TB,
                        null
                    ),
                    FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>>.Cons(
                        new Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>(
                            "Bottom to top",
                            Microsoft.Msagl.Drawing.LayerDirection.BT,
                            null
                        ),
                        FSharpList<Mvvm.ViewModels.ListItemViewModel<Microsoft.Msagl.Drawing.LayerDirection>>.Empty)))
            );
}
