/*
 * Wraps window, list and graph events as F# function values of type FSharpFunc, each keeping the
 * objects it needs in public fields and forwarding the event to them. Two handlers share one
 * FSharpRef<bool>: RightClickGraphHandler records whether the right mouse button is pressed, and
 * GraphMouseHandler reads that flag to decide whether to call HandleGraphContextMenu. The flag
 * therefore reflects whichever mouse event last reached RightClickGraphHandler. The graph control
 * is held only through a WeakReference, which is passed on unchanged to HandleGraphContextMenu
 * along with the view model and context menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
    public static partial class AppWorkspaceDialogs
    {
        /// <summary>
        /// Brings the graph window to the front each time the keyboard-focus event it is attached
        /// to fires.
        /// </summary>
        [Serializable]
        internal sealed class ActivateGraphWindowHandler : FSharpFunc<KeyboardFocusChangedEventArgs, Unit>
        {
            public Window graphWindow;

            internal ActivateGraphWindowHandler(Window graphWindow)
            {
                this.graphWindow = graphWindow;
            }

            public override Unit Invoke(KeyboardFocusChangedEventArgs _arg3)
            {
                _ = graphWindow.Activate();
                // F# represents the unit value as null, so every Invoke here returns null.
                return null;
            }
        }

        /// <summary>
        /// Forwards selection changes from the included-objects list straight to the view model;
        /// the excluded-objects handler below mirrors it with its own view-model method.
        /// </summary>
        [Serializable]
        internal sealed class IncludedObjectsSelectionChangedHandler : FSharpFunc<SelectionChangedEventArgs, Unit>
        {
            public ExploreTableRelationsViewModel graphViewModel;

            internal IncludedObjectsSelectionChangedHandler(ExploreTableRelationsViewModel graphViewModel)
            {
                this.graphViewModel = graphViewModel;
            }

            public override Unit Invoke(SelectionChangedEventArgs e)
            {
                graphViewModel.OnIncludedObjectsSelectionChanged(e);
                return null;
            }
        }

        [Serializable]
        internal sealed class ExcludedObjectsSelectionChangedHandler : FSharpFunc<SelectionChangedEventArgs, Unit>
        {
            public ExploreTableRelationsViewModel graphViewModel;

            internal ExcludedObjectsSelectionChangedHandler(ExploreTableRelationsViewModel graphViewModel)
            {
                this.graphViewModel = graphViewModel;
            }

            public override Unit Invoke(SelectionChangedEventArgs e)
            {
                graphViewModel.OnExcludedObjectsSelectionChanged(e);
                return null;
            }
        }

        [Serializable]
        internal sealed class RightClickGraphHandler : FSharpFunc<MsaglMouseEventArgs, Unit>
        {
            /// <summary>
            /// This is the same ref cell that GraphMouseHandler holds, so a write here is visible
            /// there.
            /// </summary>
            public FSharpRef<bool> rightClickGraph;

            internal RightClickGraphHandler(FSharpRef<bool> rightClickGraph)
            {
                this.rightClickGraph = rightClickGraph;
            }

            public override Unit Invoke(MsaglMouseEventArgs e)
            {
                // The flag is overwritten on every event, so a left-button event clears a flag set
                // by an earlier right click.
                rightClickGraph.contents = e.RightButtonIsPressed;
                return null;
            }
        }

        [Serializable]
        internal sealed class GraphMouseHandler : FSharpFunc<MsaglMouseEventArgs, Unit>
        {
            public Window graphWindow;
            /// <summary>
            /// The control is reached only through this weak reference, so the handler does not
            /// keep it alive.
            /// </summary>
            public WeakReference<PrismGraphControl> graphControlRef;
            public ExploreTableRelationsViewModel graphViewModel;
            public ContextMenu graphContextMenu;
            public FSharpRef<bool> rightClickGraph;

            internal GraphMouseHandler(Window graphWindow, WeakReference<PrismGraphControl> graphControlRef, ExploreTableRelationsViewModel graphViewModel, ContextMenu graphContextMenu, FSharpRef<bool> rightClickGraph)
            {
                this.graphWindow = graphWindow;
                this.graphControlRef = graphControlRef;
                this.graphViewModel = graphViewModel;
                this.graphContextMenu = graphContextMenu;
                this.rightClickGraph = rightClickGraph;
            }

            /// <summary>
            /// Selection synchronization is queued on the window's dispatcher and runs later, not
            /// inside this call. The context-menu step then runs synchronously, and only when the
            /// shared flag is true.
            /// </summary>
            public override Unit Invoke(MsaglMouseEventArgs e)
            {
                // update selections
                _ = graphWindow.Dispatcher.InvokeAsync(new Action(() => graphViewModel.SynchronizeSelections(ObjectContext.List)));

                // process a right click
                if (rightClickGraph.contents)
                {
                    HandleGraphContextMenu(graphControlRef, graphViewModel, graphContextMenu, null);
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Makes the same HandleGraphContextMenu call as a right click on the graph. It does this
        /// for any event it is wired to, without checking the shared right-click flag.
        /// </summary>
        [Serializable]
        internal sealed class ExportGraphHandler : FSharpFunc<EventArgs, Unit>
        {
            public WeakReference<PrismGraphControl> graphControlRef;
            public ExploreTableRelationsViewModel graphViewModel;
            public ContextMenu graphContextMenu;

            internal ExportGraphHandler(WeakReference<PrismGraphControl> graphControlRef, ExploreTableRelationsViewModel graphViewModel, ContextMenu graphContextMenu)
            {
                this.graphControlRef = graphControlRef;
                this.graphViewModel = graphViewModel;
                this.graphContextMenu = graphContextMenu;
            }

            public override Unit Invoke(EventArgs _arg5)
            {
                HandleGraphContextMenu(graphControlRef, graphViewModel, graphContextMenu, null);
                return null;
            }
        }
    }
}
