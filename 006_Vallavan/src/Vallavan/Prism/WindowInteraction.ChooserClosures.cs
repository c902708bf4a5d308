/*
 * Function objects and a lazy tree walk that the rest of WindowInteraction passes to F# collection
 * functions to find things in a WPF window. They cover graph controls, visible node labels, menus
 * and menu items by header, edges between two nodes, tooltip and context-menu owners, and the
 * screen positions of found elements. Choosers return Some for a match and null, which F# reads as
 * None, otherwise, so a choose step drops the misses. Classes with no state share one cached
 * Instance. Classes that carry state take it in the constructor and keep it fixed, so each call
 * sees the same captured values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.Msagl.Drawing;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Msagl;

namespace Vallavan.Prism
{
    public static partial class WindowInteraction
    {
        /// <summary>
        /// Chooser that keeps only visuals that are PrismGraphControl instances; for any other
        /// DependencyObject, including null, the as-cast fails and the result is None.
        /// </summary>
        [Serializable]
        internal sealed class ChooseGraphControl : FSharpFunc<DependencyObject, FSharpOption<PrismGraphControl>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ChooseGraphControl()
            {
            }
            public override FSharpOption<PrismGraphControl> Invoke(DependencyObject visual)
            {
                PrismGraphControl prismGraphControl = visual as PrismGraphControl;
                if (prismGraphControl != null)
                {
                    return FSharpOption<PrismGraphControl>.Some(prismGraphControl);
                }

                return null;
            }

            internal static readonly ChooseGraphControl Instance = new ChooseGraphControl();
        }

        /// <summary>
        /// Chooser over a graph control's viewer objects that keeps those with a visible label
        /// element, pairing each with its control so later steps still know which control the
        /// entity came from.
        /// </summary>
        [Serializable]
        internal sealed class ChooseVisibleLabel : FSharpFunc<IViewerObject, FSharpOption<Tuple<PrismGraphControl, IViewerObject, FrameworkElement>>>
        {
            /// <summary>
            /// The control placed first in every tuple this chooser produces.
            /// </summary>
            public PrismGraphControl control;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ChooseVisibleLabel(PrismGraphControl control)
            {
                this.control = control;
            }

            public override FSharpOption<Tuple<PrismGraphControl, IViewerObject, FrameworkElement>> Invoke(IViewerObject entity)
            {
                // The label is looked up under this fixed key. Entities without such a label, or
                // whose label is not currently visible, are dropped.
                FSharpValueOption<FrameworkElement> label = MsaglExtensions.Label(entity, "FrameworkElementOfNodeForLabel");
                if (label.IsSome && label.Value.IsVisible)
                {
                    FrameworkElement element = label.Value;
                    return FSharpOption<Tuple<PrismGraphControl, IViewerObject, FrameworkElement>>.Some(new Tuple<PrismGraphControl, IViewerObject, FrameworkElement>(control, entity, element));
                }

                return null;
            }
        }

        /// <summary>
        /// Predicate over label tuples from ChooseVisibleLabel; it ignores the control and entity
        /// and tests only the label element.
        /// </summary>
        [Serializable]
        internal sealed class LabelContainsTarget : FSharpFunc<Tuple<PrismGraphControl, IViewerObject, FrameworkElement>, bool>
        {
            /// <summary>
            /// Text passed unchanged to WindowCapture.tryFindElement for every tuple tested.
            /// </summary>
            public string target;

            [System.Diagnostics.DebuggerNonUserCode]
            internal LabelContainsTarget(string target)
            {
                this.target = target;
            }

            public override bool Invoke(Tuple<PrismGraphControl, IViewerObject, FrameworkElement> tupledArg)
            {
                FrameworkElement label = tupledArg.Item3;
                // The label is wrapped in a one-element F# list so the shared search helper can be
                // reused. A non-null result (Some) means a match.
                return WindowCapture.tryFindElement(FSharpList<FrameworkElement>.Cons(label, FSharpList<FrameworkElement>.Empty), target) != null;
            }
        }

        /// <summary>
        /// Lazy depth-first, pre-order enumeration of a node and everything below it in the logical
        /// tree. pc holds the position: 0 not started, 1 node yielded, 2 walking children, 3 or 4
        /// draining a child's subtree, 5 finished.
        /// </summary>
        [Serializable]
        internal sealed class ElementSequence : GeneratedSequenceBase<object>
        {
            /// <summary>
            /// Root of this sequence, yielded first. It may be any object, because logical children
            /// need not be DependencyObjects.
            /// </summary>
            public object node;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public IEnumerator<object> childEnumerator;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public IEnumerator<object> subtreeEnumerator;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public object current;

            public ElementSequence(object node, IEnumerator<object> childEnumerator, IEnumerator<object> subtreeEnumerator, int pc, object current)
            {
                this.node = node;
                this.childEnumerator = childEnumerator;
                this.subtreeEnumerator = subtreeEnumerator;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Each call returns 1 after placing the next item in current, or 0 once the walk is
            /// done. For a root with children A and B, where A has child C, the order is root, A,
            /// C, B.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<object> next)
            {
                // First call: yield the root itself before looking at any children.
                if (pc == 0)
                {
                    pc = 1;
                    current = node;
                    return 1;
                }

                if (pc == 1)
                {
                    // Only DependencyObjects have logical children. Any other root, such as a
                    // string, ends the walk after yielding just itself.
                    if (node is DependencyObject dependencyObject)
                    {
                        // LogicalTreeHelper.GetChildren gives a non-generic IEnumerable. The three
                        // function objects adapt it into an IEnumerator<object>.
                        childEnumerator = RuntimeHelpers.EnumerateFromFunctions(
                                new GetEnumeratorFunc(LogicalTreeHelper.GetChildren(dependencyObject)),
                                MoveNextFunc.Instance,
                                CurrentFunc.Instance).GetEnumerator();
                        pc = 2;
                    }
                    else
                    {
                        pc = 5;
                    }
                }

                while (pc != 5)
                {
                    // While a child's subtree is open, keep returning its items. When it runs out,
                    // dispose it and go back to state 2 to fetch the next child.
                    if (pc == 3 || pc == 4)
                    {
                        if (subtreeEnumerator.MoveNext())
                        {
                            object item = subtreeEnumerator.Current;
                            pc = 4;
                            current = item;
                            return 1;
                        }

                        pc = 2;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(subtreeEnumerator);
                        subtreeEnumerator = null;
                    }
                    else if (childEnumerator.MoveNext())
                    {
                        // Each child is expanded through OfElement, and the child's items are
                        // returned before its next sibling is reached.
                        subtreeEnumerator = OfElement(childEnumerator.Current).GetEnumerator();
                        pc = 3;
                    }
                    else
                    {
                        // No children remain: set the finished state before disposing, so a
                        // failure during Dispose cannot leave the walk half-open.
                        pc = 5;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(childEnumerator);
                        childEnumerator = null;
                    }
                }

                current = null;
                return 0;
            }

            /// <summary>
            /// Runs when enumeration stops early. It disposes the open enumerators innermost first,
            /// then the child enumerator, and always ends in state 5.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (pc != 5)
                {
                    try
                    {
                        if (pc == 3 || pc == 4)
                        {
                            // pc is moved on before each Dispose. An exception from Dispose then
                            // cannot send the loop back into the same step.
                            pc = 2;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(subtreeEnumerator);
                        }

                        if (pc == 2)
                        {
                            pc = 5;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(childEnumerator);
                        }

                        pc = 5;
                        current = null;
                    }
                    catch (Exception ex)
                    {
                        // Only the last exception is kept, and it is rethrown after cleanup ends,
                        // so a failing subtree Dispose still lets the child enumerator be
                        // disposed.
                        error = ex;
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }

            /// <summary>
            /// Closing is only needed in states 2 to 4, where an enumerator may still be open.
            /// States 0, 1 and 5 hold none.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    return pc switch
                    {
                        0 => false,
                        1 => false,
                        2 => true,
                        3 => true,
                        4 => true,
                        5 => false,
                        _ => true,
                    };
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public override object LastGenerated
            {
                get
                {
                    return current;
                }
            }

            /// <summary>
            /// Each new enumeration starts from state 0 on the same root, so repeated passes rewalk
            /// the tree instead of sharing progress.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override IEnumerator<object> GetFreshEnumerator()
            {
                return new ElementSequence(node, null, null, 0, null);
            }
        }

        /// <summary>
        /// Adapter for RuntimeHelpers.EnumerateFromFunctions: each call opens a new enumerator over
        /// the captured sequence.
        /// </summary>
        [Serializable]
        internal sealed class GetEnumeratorFunc : FSharpFunc<Unit, IEnumerator>
        {
            [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public IEnumerable inputSequence;

            [System.Diagnostics.DebuggerNonUserCode]
            internal GetEnumeratorFunc(IEnumerable inputSequence)
            {
                this.inputSequence = inputSequence;
            }

            public override IEnumerator Invoke(Unit unitVar)
            {
                return inputSequence.GetEnumerator();
            }
        }

        /// <summary>
        /// Adapter that advances the non-generic enumerator. Stateless, so the shared Instance is
        /// used.
        /// </summary>
        [Serializable]
        internal sealed class MoveNextFunc : FSharpFunc<IEnumerator, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal MoveNextFunc()
            {
            }

            public override bool Invoke(IEnumerator enumerator)
            {
                return enumerator.MoveNext();
            }

            internal static readonly MoveNextFunc Instance = new MoveNextFunc();
        }

        /// <summary>
        /// Adapter that reads the enumerator's current element as object, so children of any type
        /// pass through.
        /// </summary>
        [Serializable]
        internal sealed class CurrentFunc : FSharpFunc<IEnumerator, object>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CurrentFunc()
            {
            }

            public override object Invoke(IEnumerator enumerator)
            {
                return enumerator.Current;
            }

            internal static readonly CurrentFunc Instance = new CurrentFunc();
        }

        /// <summary>
        /// Chooser that keeps MenuItems whose header text, as returned by headerText, equals the
        /// captured segment exactly. The comparison is ordinal and case-sensitive.
        /// </summary>
        [Serializable]
        internal sealed class ChooseMenuItemWithHeader : FSharpFunc<object, FSharpOption<MenuItem>>
        {
            /// <summary>
            /// One header to match. A menu path can be resolved one level at a time by building one
            /// chooser per segment.
            /// </summary>
            public string segment;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ChooseMenuItemWithHeader(string segment)
            {
                this.segment = segment;
            }

            public override FSharpOption<MenuItem> Invoke(object item)
            {
                MenuItem menuItem = item as MenuItem;
                if (menuItem != null && string.Equals(headerText(menuItem), this.segment))
                {
                    return FSharpOption<MenuItem>.Some(menuItem);
                }

                return null;
            }
        }

        /// <summary>
        /// Chooser that keeps only Menu objects from a sequence of arbitrary nodes.
        /// </summary>
        [Serializable]
        internal sealed class ChooseMenu : FSharpFunc<object, FSharpOption<Menu>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ChooseMenu()
            {
            }

            public override FSharpOption<Menu> Invoke(object node)
            {
                Menu menu = node as Menu;
                if (menu != null)
                {
                    return FSharpOption<Menu>.Some(menu);
                }

                return null;
            }

            internal static readonly ChooseMenu Instance = new ChooseMenu();
        }

        /// <summary>
        /// Chooser that keeps the edges among a graph's viewer objects and drops nodes and other
        /// entities.
        /// </summary>
        [Serializable]
        internal sealed class ChooseEdge : FSharpFunc<IViewerObject, FSharpOption<IViewerEdge>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ChooseEdge()
            {
            }

            public override FSharpOption<IViewerEdge> Invoke(IViewerObject entity)
            {
                IViewerEdge viewerEdge = entity as IViewerEdge;
                if (viewerEdge != null)
                {
                    return FSharpOption<IViewerEdge>.Some(viewerEdge);
                }

                return null;
            }

            internal static readonly ChooseEdge Instance = new ChooseEdge();
        }

        /// <summary>
        /// Predicate for edges that run from one given viewer object to another.
        /// </summary>
        [Serializable]
        internal sealed class EdgeConnects : FSharpFunc<IViewerEdge, bool>
        {
            public IViewerObject from;

            public IViewerObject to;

            [System.Diagnostics.DebuggerNonUserCode]
            internal EdgeConnects(IViewerObject from, IViewerObject to)
            {
                this.from = from;
                this.to = to;
            }

            /// <summary>
            /// Both ends are compared by reference against the drawing objects, and direction
            /// matters. An edge from `to` back to `from` returns false, and the target is checked
            /// only once the source matches.
            /// </summary>
            public override bool Invoke(IViewerEdge edge)
            {
                if (object.ReferenceEquals(edge.Edge.SourceNode, from.DrawingObject))
                {
                    return object.ReferenceEquals(edge.Edge.TargetNode, to.DrawingObject);
                }

                return false;
            }
        }

        /// <summary>
        /// Maps a point in the element's own coordinates to screen device pixels, then through
        /// fromDevice. For example, if fromDevice scales by 1/1.5, a screen point of (300,150)
        /// becomes (200,100).
        /// </summary>
        [Serializable]
        internal sealed class PointToScreenFunc : FSharpFunc<Point, Point>
        {
            public FrameworkElement element;

            /// <summary>
            /// Transform applied after PointToScreen. It is captured once, so a later change in its
            /// scaling is not seen by this function.
            /// </summary>
            public Matrix fromDevice;

            [System.Diagnostics.DebuggerNonUserCode]
            internal PointToScreenFunc(FrameworkElement element, Matrix fromDevice)
            {
                this.element = element;
                this.fromDevice = fromDevice;
            }

            public override Point Invoke(Point x)
            {
                return fromDevice.Transform(element.PointToScreen(x));
            }
        }

        /// <summary>
        /// Projection of a point's X, used where a function value is needed, for example to take a
        /// minimum or maximum over points.
        /// </summary>
        [Serializable]
        internal sealed class PointX : FSharpFunc<Point, double>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal PointX()
            {
            }

            public override double Invoke(Point point)
            {
                return point.X;
            }

            internal static readonly PointX Instance = new PointX();
        }

        /// <summary>
        /// Projection of a point's Y, used in the same way as PointX.
        /// </summary>
        [Serializable]
        internal sealed class PointY : FSharpFunc<Point, double>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal PointY()
            {
            }

            public override double Invoke(Point point)
            {
                return point.Y;
            }

            internal static readonly PointY Instance = new PointY();
        }

        /// <summary>
        /// Another X projection with the same result as PointX, kept as its own cached instance.
        /// </summary>
        [Serializable]
        internal sealed class OtherPointX : FSharpFunc<Point, double>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal OtherPointX()
            {
            }

            public override double Invoke(Point point)
            {
                return point.X;
            }

            internal static readonly OtherPointX Instance = new OtherPointX();
        }

        /// <summary>
        /// Another Y projection with the same result as PointY, kept as its own cached instance.
        /// </summary>
        [Serializable]
        internal sealed class OtherPointY : FSharpFunc<Point, double>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal OtherPointY()
            {
            }

            public override double Invoke(Point point)
            {
                return point.Y;
            }

            internal static readonly OtherPointY Instance = new OtherPointY();
        }

        /// <summary>
        /// SizeChanged listener that repositions a popup with the same anchor, above value and area
        /// each time its size changes.
        /// </summary>
        [Serializable]
        internal sealed class PopupSizeChangedHandler
        {
            public FrameworkElement popup;

            /// <summary>
            /// Curried setter taking x then y. It receives the offsets that setPosition computes.
            /// </summary>
            public FSharpFunc<double, FSharpFunc<double, Unit>> setOffsets;

            public Point anchor;

            public double above;

            public Rect area;

            public PopupSizeChangedHandler(FrameworkElement popup, FSharpFunc<double, FSharpFunc<double, Unit>> setOffsets, Point anchor, double above, Rect area)
            {
                this.popup = popup;
                this.setOffsets = setOffsets;
                this.anchor = anchor;
                this.above = above;
                this.area = area;
            }

            /// <summary>
            /// The sender and event arguments are ignored. setPosition always gets the stored
            /// values plus a null final argument.
            /// </summary>
            internal void Invoke(object sender, SizeChangedEventArgs e)
            {
                setPosition(popup, setOffsets, anchor, above, area, null);
            }
        }

        /// <summary>
        /// Subscribes a given handler to the captured popup's SizeChanged event. It returns null,
        /// which is the F# unit value.
        /// </summary>
        [Serializable]
        internal sealed class AddSizeChangedHandler : FSharpFunc<SizeChangedEventHandler, Unit>
        {
            public FrameworkElement popup;

            [System.Diagnostics.DebuggerNonUserCode]
            internal AddSizeChangedHandler(FrameworkElement popup)
            {
                this.popup = popup;
            }

            public override Unit Invoke(SizeChangedEventHandler eventDelegate)
            {
                popup.SizeChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Unsubscribes a handler from the popup. Removal only works with the same delegate
        /// instance that was added.
        /// </summary>
        [Serializable]
        internal sealed class RemoveSizeChangedHandler : FSharpFunc<SizeChangedEventHandler, Unit>
        {
            public FrameworkElement popup;

            [System.Diagnostics.DebuggerNonUserCode]
            internal RemoveSizeChangedHandler(FrameworkElement popup)
            {
                this.popup = popup;
            }

            public override Unit Invoke(SizeChangedEventHandler eventDelegate)
            {
                popup.SizeChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Bridges a curried F# callback to the .NET SizeChangedEventHandler signature.
        /// </summary>
        [Serializable]
        internal sealed class SizeChangedCallbackInvoker
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<SizeChangedEventArgs, Unit>> callback;

            public SizeChangedCallbackInvoker(FSharpFunc<object, FSharpFunc<SizeChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, SizeChangedEventArgs e)
            {
                // InvokeFast applies both curried arguments in one call instead of building the
                // partial application step by step.
                FSharpFunc<object, SizeChangedEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }

        /// <summary>
        /// Turns an F# callback into a new event delegate. Two calls with the same callback give
        /// delegates that are not equal, so code that removes a handler must keep the one it added.
        /// </summary>
        [Serializable]
        internal sealed class CreateSizeChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<SizeChangedEventArgs, Unit>>, SizeChangedEventHandler>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CreateSizeChangedHandler()
            {
            }

            public override SizeChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<SizeChangedEventArgs, Unit>> callback)
            {
                return new SizeChangedCallbackInvoker(callback).Invoke;
            }

            internal static readonly CreateSizeChangedHandler Instance = new CreateSizeChangedHandler();
        }

        /// <summary>
        /// Chooser that applies a caller's predicate to FrameworkElements only. The predicate is
        /// never called for other DependencyObjects.
        /// </summary>
        [Serializable]
        internal sealed class ChooseMatchingElement : FSharpFunc<DependencyObject, FSharpOption<FrameworkElement>>
        {
            public FSharpFunc<FrameworkElement, bool> predicate;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ChooseMatchingElement(FSharpFunc<FrameworkElement, bool> predicate)
            {
                this.predicate = predicate;
            }

            public override FSharpOption<FrameworkElement> Invoke(DependencyObject visual)
            {
                FrameworkElement frameworkElement = visual as FrameworkElement;
                if (frameworkElement != null && predicate.Invoke(frameworkElement))
                {
                    return FSharpOption<FrameworkElement>.Some(frameworkElement);
                }

                return null;
            }
        }

        /// <summary>
        /// Chooser that, for a named alternative found in the given scope and window, pairs the
        /// name with the bottom edge of its on-screen bounds.
        /// </summary>
        [Serializable]
        internal sealed class ChooseAlternativeBottom : FSharpFunc<string, FSharpOption<Tuple<string, double>>>
        {
            public FSharpOption<ElementScope> scope;

            public Window window;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ChooseAlternativeBottom(FSharpOption<ElementScope> scope, Window window)
            {
                this.scope = scope;
                this.window = window;
            }

            public override FSharpOption<Tuple<string, double>> Invoke(string alternative)
            {
                // Alternatives that locate cannot find are dropped, so the result may be shorter
                // than the input list.
                FSharpOption<FrameworkElement> found = locate(alternative, scope, window);
                if (found != null)
                {
                    FrameworkElement element = found.Value;
                    Rect rect = boundsOnScreen(element);
                    return FSharpOption<Tuple<string, double>>.Some(new Tuple<string, double>(alternative, rect.Bottom));
                }

                return null;
            }
        }

        /// <summary>
        /// Comparer that orders pairs by Bottom from largest to smallest, so the lowest element on
        /// screen comes first. For example, bottoms 300 and 120 compare as -1, so the pair with 300
        /// sorts first.
        /// </summary>
        [Serializable]
        internal sealed class CompareByBottomDescending : OptimizedClosures.FSharpFunc<Tuple<string, double>, Tuple<string, double>, int>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CompareByBottomDescending()
            {
            }

            public override int Invoke(Tuple<string, double> a, Tuple<string, double> b)
            {
                double second = b.Item2;
                double first = a.Item2;
                if (second < first)
                {
                    return -1;
                }

                if (second > first)
                {
                    return 1;
                }

                if (second == first)
                {
                    return 0;
                }

                // Both plain comparisons failed, so at least one value is NaN. A real value sorts
                // before NaN, and two NaNs compare equal, which puts NaN bottoms last.
                if (first == first)
                {
                    return -1;
                }

                return (second == second) ? 1 : 0;
            }

            internal static readonly CompareByBottomDescending Instance = new CompareByBottomDescending();
        }

        /// <summary>
        /// Predicate over TextBlock and Inline pairs that keeps inlines that already have a
        /// tooltip. The TextBlock is ignored.
        /// </summary>
        [Serializable]
        internal sealed class InlineHasToolTip : FSharpFunc<Tuple<TextBlock, Inline>, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal InlineHasToolTip()
            {
            }

            public override bool Invoke(Tuple<TextBlock, Inline> tupledArg)
            {
                Inline inline = tupledArg.Item2;
                return inline.ToolTip != null;
            }

            internal static readonly InlineHasToolTip Instance = new InlineHasToolTip();
        }

        /// <summary>
        /// Setter that attaches a given ToolTip to the captured inline, replacing any tooltip it
        /// had.
        /// </summary>
        [Serializable]
        internal sealed class SetInlineToolTip : FSharpFunc<ToolTip, Unit>
        {
            public Inline item;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SetInlineToolTip(Inline item)
            {
                this.item = item;
            }

            public override Unit Invoke(ToolTip toolTip)
            {
                item.ToolTip = toolTip;
                return null;
            }
        }

        /// <summary>
        /// Predicate that keeps elements whose ToolTip property is set.
        /// </summary>
        [Serializable]
        internal sealed class ElementHasToolTip : FSharpFunc<FrameworkElement, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ElementHasToolTip()
            {
            }

            public override bool Invoke(FrameworkElement candidate)
            {
                return candidate.ToolTip != null;
            }

            internal static readonly ElementHasToolTip Instance = new ElementHasToolTip();
        }

        /// <summary>
        /// Setter that attaches a given ToolTip to the captured element, replacing any tooltip it
        /// had.
        /// </summary>
        [Serializable]
        internal sealed class SetElementToolTip : FSharpFunc<ToolTip, Unit>
        {
            public FrameworkElement owner;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SetElementToolTip(FrameworkElement owner)
            {
                this.owner = owner;
            }

            public override Unit Invoke(ToolTip toolTip)
            {
                owner.ToolTip = toolTip;
                return null;
            }
        }

        /// <summary>
        /// Curried offset setter with the shape setOffsets expects. It writes x to HorizontalOffset
        /// and y to VerticalOffset of the captured tooltip.
        /// </summary>
        [Serializable]
        internal sealed class SetToolTipOffsets : OptimizedClosures.FSharpFunc<double, double, Unit>
        {
            public ToolTip toolTip;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SetToolTipOffsets(ToolTip toolTip)
            {
                this.toolTip = toolTip;
            }

            public override Unit Invoke(double x, double y)
            {
                toolTip.HorizontalOffset = x;
                toolTip.VerticalOffset = y;
                return null;
            }
        }

        /// <summary>
        /// Predicate over TextBlock and Inline pairs that keeps inlines with a ContextMenu. The
        /// TextBlock is ignored.
        /// </summary>
        [Serializable]
        internal sealed class InlineHasContextMenu : FSharpFunc<Tuple<TextBlock, Inline>, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal InlineHasContextMenu()
            {
            }

            public override bool Invoke(Tuple<TextBlock, Inline> tupledArg)
            {
                Inline inline = tupledArg.Item2;
                return inline.ContextMenu != null;
            }

            internal static readonly InlineHasContextMenu Instance = new InlineHasContextMenu();
        }
    }
}
