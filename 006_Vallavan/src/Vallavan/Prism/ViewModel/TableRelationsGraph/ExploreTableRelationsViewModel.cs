/*
 * Grows a graph of object relations outward from one origin symbol and shows it in an MSAGL viewer
 * inside a window. Exploring a node asks the workspace symbol index for its connections of the
 * active relation kinds, hands them to ConnectObjects, records the node in history, redraws the
 * graph and moves the selection to that node. Explored objects are kept in two pools, included
 * (drawn) and excluded, and each pool has a node set, a selected-node set and an observable list
 * of row view models. Include and exclude move an object's entries between the pools together, and
 * the Invariant checks compare this bookkeeping with the viewer's drag marking. The viewer is
 * reached only through the weak control reference that UseGraphControl sets, and UseGraphControl
 * also wires the cursor, double-click, context-menu and visual-update events before it explores
 * the origin.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Msagl;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Holographic;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel.GraphControl;
using Vallavan.Prism.ViewModel.GraphHost;
using Vallavan.Prism.ViewModel.Msagl;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph
{
    [Serializable]
    public sealed partial class ExploreTableRelationsViewModel
        : WindowViewModel, IPrismGraphControlDataContext
    {
        internal FSharpFunc<Unit, Unit> shiftIntoForeground;
        
        /// <summary>
        /// Symbol of the object the exploration starts from. UseGraphControl highlights and
        /// explores it first, IsOriginObject compares nodes against it, and turning
        /// IncludeReadingObjects on explores it again in both directions.
        /// </summary>
        internal int origin;
        
        internal IMemorySafeWorkspaceService context;
        
        internal FSharpRef<ExploreTableRelationsViewModel> @this;
        
        internal ILogger logger;
        
        internal IWindowService xamlResources;
        
        /// <summary>
        /// When false, Invariant returns at once and none of the Rule checks run.
        /// </summary>
        internal bool enforceInvariant;
        
        /// <summary>
        /// Comparer used by the highlight set, by the invariant indexes and by viewer-entity
        /// lookup. View-model lookups call ObjectGraphNode.Equals instead, so the two kinds of
        /// lookup match only as far as this comparer and Equals agree.
        /// </summary>
        internal IEqualityComparer<ObjectGraphNode> nodeEqualityComparer;
        
        internal ObjectDependencyGraphBuilder exploredDependencyGraphBuilder;
        
        /// <summary>
        /// Connections already added to the graph. ConnectionCountWhere subtracts this graph's
        /// per-node edge counts from the symbol index totals to get the number of unexplored
        /// connections.
        /// </summary>
        internal ObjectDependencyGraph exploredDependencyGraph;
        
        /// <summary>
        /// Nodes in the order they were explored. ExploreObject appends without checking, so a node
        /// explored twice is listed twice, and FormatNode gives any node found here the history
        /// fill colour.
        /// </summary>
        internal List<ObjectGraphNode> history;
        
        /// <summary>
        /// Held weakly, so the view model does not keep the control alive. Every viewer access
        /// resolves through this reference, and nothing reaches the viewer until UseGraphControl
        /// sets the target.
        /// </summary>
        internal WeakReference<PrismGraphControl> graphControlRef;
        
        /// <summary>
        /// Events keyed by table name. When the animated pan to a table ends, PanToTableNode
        /// triggers that table's event, if one is registered, with the source table name and the
        /// related field.
        /// </summary>
        internal Dictionary<string, FSharpEvent<Tuple<string, FSharpOption<string>>>> backEdgeHighlighters;
        
        /// <summary>
        /// Table names for back and forward panning, used the way a browser uses its history. A new
        /// navigation pushes the current table onto the back stack and clears the forward stack,
        /// and each step back or forward pushes the current table onto the other stack.
        /// </summary>
        internal Stack<string> navBackStack;
        
        internal Stack<string> navForwardStack;
        
        /// <summary>
        /// Name of the table centred by the last pan that started. It stays None until the first
        /// pan, and it is the table pushed onto a stack when the view moves elsewhere.
        /// </summary>
        internal FSharpOption<string> currentCenteredTable;
        
        /// <summary>
        /// Fired whenever either navigation stack changes, so the cached back and forward commands
        /// query CanExecute again.
        /// </summary>
        internal FSharpEvent<Unit> navHistoryChanged;
        
        /// <summary>
        /// Each navigation command is built once and kept here, so each command subscribes to
        /// navHistoryChanged only once.
        /// </summary>
        internal FSharpOption<IRelayCommand<Microsoft.FSharp.Core.Unit>> navBackCmdCache;
        
        internal FSharpOption<IRelayCommand<Microsoft.FSharp.Core.Unit>> navForwardCmdCache;
        
        /// <summary>
        /// Hover state. After UpdateObjectUnderCursor runs, at most one of this field and
        /// edgeUnderCursor is non-null.
        /// </summary>
        internal Microsoft.Msagl.Drawing.Node nodeUnderCursor;
        
        internal Microsoft.Msagl.Drawing.Edge edgeUnderCursor;
        
        /// <summary>
        /// Progress flags shown in StatusText. CancelLayoutCommand is enabled while either flag is
        /// set.
        /// </summary>
        internal bool layoutInProgress;
        
        internal bool renderingInProgress;
        
        /// <summary>
        /// Holds the layout, edge-routing and layer-direction choices. The Selected… setters write
        /// its fields by reference and redraw when a value changes.
        /// </summary>
        internal MsaglGraphLayoutConfig layoutConfig;
        
        internal Microsoft.Msagl.Drawing.DrawingObject selectedObject;
        
        /// <summary>
        /// Explored objects are split into a drawn pool (included) and a hidden pool (excluded).
        /// The invariants require the two pools to be disjoint, and each must be a set under
        /// nodeEqualityComparer.
        /// </summary>
        internal HashSet<ObjectGraphNode> includedObjects;
        
        internal HashSet<ObjectGraphNode> excludedObjects;
        
        /// <summary>
        /// Row view models for the included pool. IncludeObject and ExcludeObject move the same
        /// instance between this list and excludedObjectViewModels; they do not create a new one.
        /// </summary>
        internal ObservableCollection<GraphObjectReferenceViewModel> includedObjectViewModels;
        
        internal ListCollectionView<GraphObjectReferenceViewModel, ObservableCollection<GraphObjectReferenceViewModel>> includedObjectsView;
        
        internal ObservableCollection<GraphObjectReferenceViewModel> excludedObjectViewModels;
        
        internal ListCollectionView<GraphObjectReferenceViewModel, ObservableCollection<GraphObjectReferenceViewModel>> excludedObjectsView;
        
        /// <summary>
        /// Selected nodes for each pool. The invariants require each set to be a subset of its own
        /// pool. An included node must be in this set exactly when its viewer entity is marked for
        /// dragging and its view model is selected.
        /// </summary>
        internal HashSet<ObjectGraphNode> includedSelectedObjects;
        
        internal HashSet<ObjectGraphNode> excludedSelectedObjects;

        internal FSharpOption<Microsoft.Msagl.Drawing.AttributeBase> selectedObjectAttr;

        internal bool nodeFormattingEnabled;

        internal bool detailedLabels;

        /// <summary>
        /// Nodes drawn with the highlight stroke and text colours. HighlightObjects replaces the
        /// whole set and does not add to it.
        /// </summary>
        internal HashSet<ObjectGraphNode> highlightedObjects;

        internal bool showUnrelatedObjects;

        internal bool includeReadingObjects;

        internal bool showSubtitle;

        /// <summary>
        /// Unqualified table names whose field cards are expanded. ToggleCardCollapsed and the
        /// expand-all and collapse-all commands change this set and then redraw.
        /// </summary>
        internal HashSet<string> expandedCards;

        internal bool includeExtensionFields;

        internal bool showSelfReferentialFields;

        /// <summary>
        /// While this is zero and no update, layout or render is running, StatusText reports Idle.
        /// </summary>
        internal int graphUpdateCount;

        internal bool graphUpdateInProgress;

        internal TimeSpan graphUpdateTimeSpan;

        internal TimeSpan layoutElapsed;

        internal TimeSpan renderElapsed;

        /// <summary>
        /// Chooses the finished StatusText form. The asynchronous form lists only the update,
        /// layout and render timings that are non-zero; the other form always lists the update
        /// time.
        /// </summary>
        internal bool lastGraphUpdateWasAsync;

        internal int counter;

        /// <summary>
        /// Relation kinds that are scanned when connections are found and counted.
        /// IsActiveRelationKind narrows them further according to IncludeReadingObjects.
        /// </summary>
        internal static ObjectDependencyKind[] coreRelationKinds;
        
        internal static ObjectDependencyKind[] readingRelationKinds;

        /// <summary>
        /// Copies the viewer's hover target into NodeUnderCursor or EdgeUnderCursor. The viewer's
        /// cursor-change subscription in UseGraphControl calls this method.
        /// </summary>
        public void UpdateObjectUnderCursor()
        {
            ExploreTableRelationsViewModel tmp = this;
            CursorObject cursor = MsaglGraphControlOps.resolveCursor(tmp.GetViewer());
            if (cursor is CursorObject.Node nodeCursor)
            {
                Microsoft.Msagl.Drawing.Node item = nodeCursor.Item;
                // The other slot is cleared before this one is filled, so property listeners never
                // see a node and an edge under the cursor at once. When the cursor is over
                // neither, both slots are cleared.
                tmp.EdgeUnderCursor = null;
                tmp.NodeUnderCursor = item;
            }
            else if (cursor is CursorObject.Edge edgeCursor)
            {
                Microsoft.Msagl.Drawing.Edge item2 = edgeCursor.Item;
                tmp.NodeUnderCursor = null;
                tmp.EdgeUnderCursor = item2;
            }
            else
            {
                tmp.NodeUnderCursor = null;
                tmp.EdgeUnderCursor = null;
            }
        }

        internal Microsoft.Msagl.Drawing.Node CreateNode(ObjectGraphNode objectGraphNode)
        {
            ExploreTableRelationsViewModel tmp = this;
            Microsoft.Msagl.Drawing.Node node = new Microsoft.Msagl.Drawing.Node(tmp.createObjectReferenceNodeId(objectGraphNode));
            // UserData must be set before FormatNode runs, because FormatNode reads it back as an
            // ObjectGraphNode to count connections and pick colours. ObjectUnderCursor,
            // ConnectionUnderCursor and the viewer lookups cast it in the same way.
            node.UserData = objectGraphNode;
            tmp.FormatNode(node);
            return node;
        }

        /// <summary>
        /// Both short forms pass true as the second argument of the two-argument UpdateGraph. The
        /// parameterless form also chooses UpdateChoice.Update.
        /// </summary>
        public void UpdateGraph()
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.UpdateGraph(UpdateChoice.Update, true);
        }

        public void UpdateGraph(UpdateChoice update)
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.UpdateGraph(update, true);
        }

        internal static ObjectDependencyKind[] CoreRelationKinds
        {
            [DebuggerNonUserCode]
            get
            {
                return coreRelationKinds;
            }
        }

        internal static ObjectDependencyKind[] ReadingRelationKinds
        {
            [DebuggerNonUserCode]
            get
            {
                return readingRelationKinds;
            }
        }

        /// <summary>
        /// Reads the symbol index directly. It ignores the explored graph and the active-kind
        /// filter, so the caller chooses which kinds are tested.
        /// </summary>
        public static bool HasRelationsOfAnyKind(WorkspaceSymbolIndex symbols, int origin, IEnumerable<ObjectDependencyKind> kinds)
        {
            ObjectGraphNode originNode = ObjectGraphNode.NewSymbolic(origin);
            // True when some kind links origin to a target. A target equal to origin is
            // skipped, so a self-reference alone never counts. Kinds are tried in order and the
            // scan stops at the first match.
            return kinds.Any(kind => symbols.GetObjectDependencyTargetsSeq(origin, kind).Any(target => !(target == origin)));
        }

        /// <summary>
        /// Core kinds filtered by IsActiveRelationKind. The filter runs each time the sequence is
        /// enumerated, so it follows the current value of IncludeReadingObjects.
        /// </summary>
        internal IEnumerable<ObjectDependencyKind> ActiveRelationKinds
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return CoreRelationKinds.Where(kind => tmp.IsActiveRelationKind(kind));
            }
        }

        /// <summary>
        /// StructuralApplicationObjectReference is always active. With reading objects on,
        /// StructuralAction, LogicalInvocation, LogicalRecordAccess and
        /// NoneApplicationObjectReference are active too; with reading objects off, every other
        /// kind is inactive. The callers in this class ask only about kinds taken from
        /// CoreRelationKinds.
        /// </summary>
        internal bool IsActiveRelationKind(ObjectDependencyKind kind)
        {
            if (kind == ObjectDependencyKind.StructuralApplicationObjectReference)
            {
                return true;
            }
            if (includeReadingObjects)
            {
                if (!((kind == ObjectDependencyKind.StructuralAction) | (kind == ObjectDependencyKind.LogicalInvocation) | (kind == ObjectDependencyKind.LogicalRecordAccess)))
                {
                    return kind == ObjectDependencyKind.NoneApplicationObjectReference;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Yields (source, target, kind) triples. Outbound triples have node as their source,
        /// inbound triples have node as their target, and Criteria.All gives both. Only symbolic
        /// nodes have connections; any other node yields nothing. Distinct drops repeated triples,
        /// but a pair linked by two kinds stays as two entries. The result is lazy, so the index is
        /// queried only when it is enumerated.
        /// </summary>
        public IEnumerable<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>> FindObjectConnectionsWhere(ObjectGraphNode node, Criteria<DirectionChoice> direction)
        {
            ExploreTableRelationsViewModel tmp = this;
            WorkspaceSymbolIndex symbols = context.Symbols;
            // Any criteria other than All is cast to Find, and the direction is read from it.
            bool inbound = direction is Criteria<DirectionChoice>._All || ((Criteria<DirectionChoice>.Find)direction).Item.Equals(DirectionChoice.In);
            bool outbound = direction is Criteria<DirectionChoice>._All || ((Criteria<DirectionChoice>.Find)direction).Item.Equals(DirectionChoice.Out);
            if (!(node is ObjectGraphNode.Symbolic symbolic))
            {
                return Enumerable.Empty<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>>();
            }
            int symbol = symbolic.Item;
            // Example: under kind K, with targets {A} and sources {B}, Out gives (node, A, K), In
            // gives (B, node, K), and All gives both triples.
            return (from kind in tmp.ActiveRelationKinds
                    from connection in
                        (outbound
                            ? symbols.GetObjectDependencyTargetsSeq(symbol, kind).Select(target => Tuple.Create(node, ObjectGraphNode.NewSymbolic(target), kind))
                            : Enumerable.Empty<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>>())
                        .Concat(inbound
                            ? symbols.GetObjectDependencySourcesSeq(symbol, kind).Select(source => Tuple.Create(ObjectGraphNode.NewSymbolic(source), node, kind))
                            : Enumerable.Empty<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>>())
                    select connection)
                    .Distinct();
        }

        /// <summary>
        /// Adds each active connection of node in the chosen direction without redrawing, records
        /// node in history, then redraws once. With UpdateChoice.Update the redraw runs inside
        /// WithViewportPreserved so the view does not jump; any other choice goes straight to
        /// UpdateGraph(update). The selection is then reset to node alone, and a telemetry event is
        /// raised.
        /// </summary>
        public void ExploreObject(ObjectGraphNode node, Criteria<DirectionChoice> direction, UpdateChoice update)
        {
            ExploreTableRelationsViewModel tmp = this;
            // ToList turns the lazy query into the F# list that ConnectObjects takes, so the index
            // is read once.
            FSharpList<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>> connections = SeqModule.ToList(tmp.FindObjectConnectionsWhere(node, direction));
            tmp.ConnectObjects(connections, UpdateChoice.DontUpdate);
            history.Add(node);
            if (update.Equals(UpdateChoice.Update))
            {
                tmp.WithViewportPreserved(FuncConvert.FromAction<Unit>(_ => tmp.UpdateGraph()));
            }
            else
            {
                tmp.UpdateGraph(update);
            }
            // Unselecting first and then selecting leaves node as the only selected included
            // object. If node has no view model, the select step does nothing.
            tmp.UnselectObjects();
            tmp.SelectObject(node);
            FeatureTelemetry.Trigger(TelemetryEventKind.ExploreTableRelationsNode, FSharpOption<WorkspaceId>.Some(context.Id), null, null);
        }

        /// <summary>
        /// The selected nodes are copied to a list first, because each ExploreObject call resets
        /// the selection to its own node. Example: with A and B selected, exploring A leaves only A
        /// selected, and exploring B leaves only B selected. The highlight set then becomes {A, B},
        /// and one final UpdateGraph(update) follows the per-node passes made with DontUpdate.
        /// </summary>
        public void ExploreSelectedObjects(Criteria<DirectionChoice> direction, UpdateChoice update)
        {
            highlightedObjects.Clear();
            FSharpList<ObjectGraphNode> selectedNodes = SeqModule.ToList(FindSelectedObjectsWhere(InclusionChoice.Included));
            for (FSharpList<ObjectGraphNode> remaining = selectedNodes; !remaining.IsEmpty; remaining = remaining.Tail)
            {
                ObjectGraphNode selectedNode = remaining.Head;
                ExploreObject(selectedNode, direction, UpdateChoice.DontUpdate);
            }
            HighlightObjects(selectedNodes);
            UpdateGraph(update);
        }

        /// <summary>
        /// Shows a picker dialog listing the objects on the far side of exploringNode's
        /// connections: targets for Out and sources for In. Only the connections to objects the
        /// user checks are added. A node linked by several kinds appears once per kind, because the
        /// list comes from the per-kind triples. Cancelling leaves the graph, history, highlights
        /// and selection untouched.
        /// </summary>
        internal void ExploreDetailsObject(ObjectGraphNode exploringNode, DirectionChoice direction, UpdateChoice update)
        {
            ExploreTableRelationsViewModel tmp = this;
            Window window = xamlResources.GetWindow(PrismWindowKind.SelectObjects);
            // The main window owns the dialog, so the dialog stays above it.
            window.Owner = Application.Current.MainWindow;
            TableNodePickerViewModel tableNodePickerViewModel = new TableNodePickerViewModel(context, "Select related objects to include in graph", window);
            FSharpList<ObjectGraphNode> relatedNodes = SeqModule.ToList(tmp.FindObjectConnectionsWhere(exploringNode, Criteria<DirectionChoice>.NewFind(direction)).Select(connection => direction.Equals(DirectionChoice.Out) ? connection.Item2 : connection.Item1));
            tableNodePickerViewModel.Initialize(relatedNodes);
            ListView element = (ListView)window.FindName("ObjectsListView");
            element.SelectionChanged += (sender, args) => tableNodePickerViewModel.OnSelectionChanged(args);
            window.DataContext = tableNodePickerViewModel;
            if (window.ShowPrismDialog().Equals(PrismDialogResult.Ok))
            {
                IEnumerable<ObjectGraphNode> includedNodes = tableNodePickerViewModel.CheckedObjects;
                // The checked objects replace the highlight set, so they stand out after the
                // redraw.
                tmp.HighlightObjects(includedNodes);
                // The connection query runs again and keeps only triples whose far end is among
                // the checked objects. The far end is chosen the same way as for the picker list.
                IEnumerable<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>> connections = tmp.FindObjectConnectionsWhere(exploringNode, Criteria<DirectionChoice>.NewFind(direction)).Where(connection => includedNodes.Contains(direction.Equals(DirectionChoice.Out) ? connection.Item2 : connection.Item1));
                tmp.ConnectObjects(connections, UpdateChoice.DontUpdate);
                history.Add(exploringNode);
                tmp.UpdateGraph(update);
                tmp.UnselectObjects();
                tmp.SelectObject(exploringNode);
            }
        }

        /// <summary>
        /// Opens the workspace usages window for references from the source object to the target
        /// object. The search targets the target's qualified name, is limited to the source object,
        /// and uses a link predicate that accepts every link. The lax invariant is checked before
        /// and after.
        /// </summary>
        public void ExploreTableRelation(int source, int target)
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.Invariant(InvariantLevel.Lax);
            WorkspaceSymbolIndex symbols = context.Symbols;
            DeclarationReferenceSearchOptions options = new DeclarationReferenceSearchOptions(
                DeclarationTarget.NewSingle(DeclarationReference.NewObjectReference(symbols.Object(target).QualifiedNameReference)),
                FSharpValueOption<int>.NewValueSome(target),
                SearchObjectFilter.NewSingle(source),
                FSharpValueOption<bool>.ValueNone,
                FuncConvert.FromFunc<Link, bool>(_ => true));
            context.WorkspaceDialogService.UsagesWindow(options, null);
            Invariant(InvariantLevel.Lax);
        }

        public bool HasNodeUnderCursor
        {
            get
            {
                Microsoft.Msagl.Drawing.Node node = nodeUnderCursor;
                return node != null;
            }
        }

        public bool HasEdgeUnderCursor
        {
            get
            {
                Microsoft.Msagl.Drawing.Edge edge = edgeUnderCursor;
                return edge != null;
            }
        }

        public Microsoft.Msagl.Drawing.Node NodeUnderCursor
        {
            get
            {
                return nodeUnderCursor;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                Microsoft.Msagl.Drawing.Node previous = nodeUnderCursor;
                // On a change, both the node leaving the cursor and the node entering it are
                // passed through FormatNode. Then the four cursor-derived properties are announced
                // so that bindings read them again.
                if (!Equals(previous, value))
                {
                    previous = nodeUnderCursor;
                    nodeUnderCursor = value;
                    if (previous != null)
                    {
                        tmp.FormatNode(previous);
                    }
                    if (value != null)
                    {
                        tmp.FormatNode(value);
                    }
                    OnPropertyChanged("ObjectUnderCursor");
                    OnPropertyChanged("ConnectionUnderCursor");
                    OnPropertyChanged("HasNodeUnderCursor");
                    OnPropertyChanged("HasEdgeUnderCursor");
                }
            }
        }

        /// <summary>
        /// F# None is represented here as null. Otherwise the node's UserData, set by CreateNode,
        /// is returned.
        /// </summary>
        public FSharpOption<ObjectGraphNode> ObjectUnderCursor
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                Microsoft.Msagl.Drawing.Node node = tmp.NodeUnderCursor;
                if (node == null)
                {
                    return null;
                }
                return FSharpOption<ObjectGraphNode>.Some((ObjectGraphNode)tmp.NodeUnderCursor.UserData);
            }
        }

        public Microsoft.Msagl.Drawing.Edge EdgeUnderCursor
        {
            get
            {
                return edgeUnderCursor;
            }
            set
            {
                // The derived cursor properties are announced only when SetAndThen returns true.
                // Unlike the node setter, this setter does not reformat anything.
                if (SetAndThen(ref edgeUnderCursor, value, "EdgeUnderCursor"))
                {
                    OnPropertyChanged("ObjectUnderCursor");
                    OnPropertyChanged("ConnectionUnderCursor");
                    OnPropertyChanged("HasNodeUnderCursor");
                    OnPropertyChanged("HasEdgeUnderCursor");
                }
            }
        }

        /// <summary>
        /// Pairs the graph nodes held in the UserData of the hovered edge's source and target
        /// drawing nodes. The result is None (null) when no edge is hovered.
        /// </summary>
        public FSharpOption<Tuple<ObjectGraphNode, ObjectGraphNode>> ConnectionUnderCursor
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                if (!tmp.HasEdgeUnderCursor)
                {
                    return null;
                }
                return FSharpOption<Tuple<ObjectGraphNode, ObjectGraphNode>>.Some(new Tuple<ObjectGraphNode, ObjectGraphNode>((ObjectGraphNode)tmp.EdgeUnderCursor.SourceNode.UserData, (ObjectGraphNode)tmp.EdgeUnderCursor.TargetNode.UserData));
            }
        }

        /// <summary>
        /// Both ends of the hovered edge must resolve to symbols through the index. If either end
        /// does not resolve, the result is ValueNone and ShowTableRelationsDetailsCommand stays
        /// disabled.
        /// </summary>
        public FSharpValueOption<Tuple<int, int>> ObjectSymbolsUnderCursor
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                FSharpOption<Tuple<ObjectGraphNode, ObjectGraphNode>> connection = tmp.ConnectionUnderCursor;
                if (connection == null)
                {
                    return FSharpValueOption<Tuple<int, int>>.ValueNone;
                }
                ObjectGraphNode targetNode = connection.Value.Item2;
                ObjectGraphNode sourceNode = connection.Value.Item1;
                WorkspaceSymbolIndex symbols = context.Symbols;
                FSharpValueOption<int> source = symbols.TryGetObjectSymbol(sourceNode);
                FSharpValueOption<int> target = symbols.TryGetObjectSymbol(targetNode);
                if (source.IsSome && target.IsSome)
                {
                    int targetSymbol = target.Value;
                    return FSharpValueOption<Tuple<int, int>>.NewValueSome(new Tuple<int, int>(source.Value, targetSymbol));
                }
                return FSharpValueOption<Tuple<int, int>>.ValueNone;
            }
        }

        public bool DetailedLabels
        {
            get
            {
                return detailedLabels;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                // A change redraws the graph, so FormatNode can switch between the plain label and
                // the label that carries unexplored in and out counts.
                if (SetAndThen(ref detailedLabels, value, "DetailedLabels"))
                {
                    tmp.UpdateGraph();
                }
            }
        }

        public bool IncludeReadingObjects
        {
            get
            {
                return includeReadingObjects;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                // Turning this on widens the active kinds, so the origin is explored again in both
                // directions to pull in the new connections. Turning it off only redraws; no
                // connection is removed here.
                if (SetAndThen(ref includeReadingObjects, value, "IncludeReadingObjects"))
                {
                    OnPropertyChanged("IncludeReadingObjects");
                    if (value)
                    {
                        tmp.ExploreObject(ObjectGraphNode.NewSymbolic(origin), Criteria<DirectionChoice>.All, UpdateChoice.Update);
                    }
                    else
                    {
                        tmp.UpdateGraph();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag and raises the notification without exploring or redrawing, unlike the
        /// property setter. The next explore or UpdateGraph uses the wider set of kinds.
        /// </summary>
        public void EnableReadingObjects()
        {
            if (!includeReadingObjects)
            {
                includeReadingObjects = true;
                OnPropertyChanged("IncludeReadingObjects");
            }
        }

        public bool ShowSubtitle
        {
            get
            {
                return showSubtitle;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                if (SetAndThen(ref showSubtitle, value, "ShowSubtitle"))
                {
                    OnPropertyChanged("ShowSubtitle");
                    tmp.UpdateGraph();
                }
            }
        }

        /// <summary>
        /// Flips one table's card between expanded and collapsed and redraws while keeping the
        /// current viewport. Null or empty names are ignored. Example: a name "Customer" that is
        /// not in expandedCards is added, so the card expands; a second call removes it again.
        /// </summary>
        public void ToggleCardCollapsed(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                WithViewportPreserved(FuncConvert.FromAction<Unit>(_ =>
                {
                    if (expandedCards.Contains(name))
                    {
                        expandedCards.Remove(name);
                    }
                    else
                    {
                        expandedCards.Add(name);
                    }
                    UpdateGraph();
                }));
            }
        }

        /// <summary>
        /// Adds the unqualified name of each symbolic included object to expandedCards, which is
        /// the same key ToggleCardCollapsed uses. It then redraws with the viewport kept.
        /// Non-symbolic objects are skipped, and each read of this property builds a new command
        /// object.
        /// </summary>
        public IRelayCommand<object> ExpandAllFieldsCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(FuncConvert.FromAction<object>(_ => tmp.WithViewportPreserved(FuncConvert.FromAction<Unit>(__ =>
                {
                    WorkspaceSymbolIndex symbols = tmp.context.Symbols;
                    foreach (ObjectGraphNode node in tmp.includedObjects)
                    {
                        if (node is ObjectGraphNode.Symbolic symbolic)
                        {
                            tmp.expandedCards.Add(symbols.UnqualifiedNameString(symbolic.Item));
                        }
                    }
                    tmp.UpdateGraph();
                }))), null);
            }
        }

        /// <summary>
        /// Clears all expanded cards and redraws with the viewport kept.
        /// </summary>
        public IRelayCommand<object> CollapseAllFieldsCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(FuncConvert.FromAction<object>(_ => tmp.WithViewportPreserved(FuncConvert.FromAction<Unit>(__ =>
                {
                    tmp.expandedCards.Clear();
                    tmp.UpdateGraph();
                }))), null);
            }
        }

        public bool IncludeExtensionFields
        {
            get
            {
                return includeExtensionFields;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                // This flag is also passed to the schema provider by BuildHolographicSchemaModel.
                // A change redraws the graph.
                if (SetAndThen(ref includeExtensionFields, value, "IncludeExtensionFields"))
                {
                    OnPropertyChanged("IncludeExtensionFields");
                    tmp.UpdateGraph();
                }
            }
        }

        public bool ShowSelfReferentialFields
        {
            get
            {
                return showSelfReferentialFields;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                if (SetAndThen(ref showSelfReferentialFields, value, "ShowSelfReferentialFields"))
                {
                    OnPropertyChanged("ShowSelfReferentialFields");
                    tmp.UpdateGraph();
                }
            }
        }

        /// <summary>
        /// Replaces the set rather than merging into it. Nodes that are equal under
        /// nodeEqualityComparer collapse to a single entry.
        /// </summary>
        public void HighlightObjects(IEnumerable<ObjectGraphNode> nodes)
        {
            highlightedObjects = new HashSet<ObjectGraphNode>(nodes, nodeEqualityComparer);
        }

        public HashSet<ObjectGraphNode> HighlightedObjects
        {
            get
            {
                return highlightedObjects;
            }
        }

        /// <summary>
        /// Builds the schema model from the symbolic included objects. Each table whose name
        /// identifies exactly one of those objects gets unexplored in and out counts and callbacks
        /// that explore inward or outward. Tables whose name is shared by two or more included
        /// objects, or matches none of them, are copied unchanged, and so are all relations.
        /// </summary>
        public HolographicSchemaModel BuildHolographicSchemaModel()
        {
            ExploreTableRelationsViewModel tmp = this;
            WorkspaceSymbolIndex symbols = context.Symbols;
            int[] tableSymbols = SeqModule.ToArray(SeqModule.Choose(FuncConvert.FromFunc<ObjectGraphNode, FSharpOption<int>>(node => node is ObjectGraphNode.Symbolic symbolic ? FSharpOption<int>.Some(symbolic.Item) : null), includedObjects));
            HolographicSchemaModel baseModel = HolographicSchemaProvider.buildModel(symbols, tableSymbols, includeExtensionFields);
            // Maps each unqualified name to its symbol. A second symbol with the same name marks
            // the name as ambiguous, while the first entry stays in the map. Names are compared
            // case-sensitively. Example: two included symbols both named "Customer" put "Customer"
            // in ambiguousTableNames, so the model's Customer table gets no counts and no
            // callbacks.
            Dictionary<string, int> assumedGlobalTableByName = new Dictionary<string, int>();
            HashSet<string> ambiguousTableNames = new HashSet<string>();
            for (int i = 0; i < tableSymbols.Length; i++)
            {
                int tableSymbol = tableSymbols[i];
                string key = symbols.UnqualifiedNameString(tableSymbol);
                if (assumedGlobalTableByName.ContainsKey(key))
                {
                    ambiguousTableNames.Add(key);
                }
                else
                {
                    assumedGlobalTableByName[key] = tableSymbol;
                }
            }
            HolographicSchemaModel dc = new HolographicSchemaModel();
            foreach (HolographicTable item in baseModel.Tables)
            {
                // Matching uses the provider table's Name, so a table is enriched only when that
                // name equals the symbol's unqualified name exactly.
                if (assumedGlobalTableByName.TryGetValue(item.Name, out int tableSymbol2) && !ambiguousTableNames.Contains(item.Name))
                {
                    ObjectGraphNode tableNode = ObjectGraphNode.NewSymbolic(tableSymbol2);
                    int incomingCount = tmp.ConnectionCountWhere(tableNode, Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.In));
                    int outgoingCount = tmp.ConnectionCountWhere(tableNode, Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.Out));
                    // The callbacks capture tableNode, so each table explores its own symbol and
                    // redraws with the viewport preserved.
                    dc.Tables.Add(new HolographicTable(item.Name, item.Schema, item.Columns, incomingCount, outgoingCount,
                        () => tmp.ExploreObject(tableNode, Criteria<DirectionChoice>.NewFind(DirectionChoice.In), UpdateChoice.Update),
                        () => tmp.ExploreObject(tableNode, Criteria<DirectionChoice>.NewFind(DirectionChoice.Out), UpdateChoice.Update)));
                    continue;
                }
                dc.Tables.Add(item);
            }
            foreach (HolographicRelation item2 in baseModel.Relations)
            {
                dc.Relations.Add(item2);
            }
            return dc;
        }

        /// <summary>
        /// Searches the included list first and then the excluded list. Both searches scan linearly
        /// and compare with ObjectGraphNode.Equals.
        /// </summary>
        public FSharpOption<GraphObjectReferenceViewModel> TryFindObjectViewModel(ObjectGraphNode node)
        {
            ExploreTableRelationsViewModel tmp = this;
            FSharpOption<GraphObjectReferenceViewModel> included = tmp.TryFindObjectViewModelWhere(node, InclusionChoice.Included);
            if (included != null)
            {
                return FSharpOption<GraphObjectReferenceViewModel>.Some(included.Value);
            }
            return tmp.TryFindObjectViewModelWhere(node, InclusionChoice.Excluded);
        }

        public FSharpOption<GraphObjectReferenceViewModel> TryFindObjectViewModelWhere(ObjectGraphNode node, InclusionChoice inclusion)
        {
            ObservableCollection<GraphObjectReferenceViewModel> inclusions;
            if (!inclusion.Equals(InclusionChoice.Included))
            {
                inclusions = excludedObjectViewModels;
            }
            else
            {
                inclusions = includedObjectViewModels;
            }
            return SeqModule.TryFind(FuncConvert.FromFunc<GraphObjectReferenceViewModel, bool>(model => model.Node.Equals(node)), inclusions);
        }

        /// <summary>
        /// Lazy filter over the live collection of the chosen pool. Criteria.All keeps every model,
        /// and Find keeps the models whose IsSelected matches. Changing an ObservableCollection
        /// during enumeration throws, so callers that change selection or inclusion while walking
        /// the result copy it to a list first.
        /// </summary>
        public IEnumerable<GraphObjectReferenceViewModel> FindObjectViewModelsWhere(Criteria<SelectionChoice> selection, InclusionChoice inclusion)
        {
            ObservableCollection<GraphObjectReferenceViewModel> inclusions;
            if (!inclusion.Equals(InclusionChoice.Included))
            {
                inclusions = excludedObjectViewModels;
            }
            else
            {
                inclusions = includedObjectViewModels;
            }
            ObservableCollection<GraphObjectReferenceViewModel> observableCollection = inclusions;
            return SeqModule.Filter(FuncConvert.FromFunc<GraphObjectReferenceViewModel, bool>(model =>
            {
                SelectionChoice selectionChoice = model.IsSelected ? SelectionChoice.Selected : SelectionChoice.Unselected;
                return selection is Criteria<SelectionChoice>._All || ((Criteria<SelectionChoice>.Find)selection).Item.Equals(selectionChoice);
            }), observableCollection);
        }

        /// <summary>
        /// Yields included matches before excluded matches. A Find criteria limits the result to
        /// that one pool.
        /// </summary>
        public IEnumerable<GraphObjectReferenceViewModel> FindObjectViewModelsWhere(Criteria<SelectionChoice> selection, Criteria<InclusionChoice> inclusion)
        {
            ExploreTableRelationsViewModel tmp = this;
            InclusionChoice[] choices = { InclusionChoice.Included, InclusionChoice.Excluded };
            return choices
                .Where(choice => inclusion is Criteria<InclusionChoice>._All || ((Criteria<InclusionChoice>.Find)inclusion).Item.Equals(choice))
                .SelectMany(choice => tmp.FindObjectViewModelsWhere(selection, choice));
        }

        public IEnumerable<GraphObjectReferenceViewModel> UnselectedObjectViewModels
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.FindObjectViewModelsWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Unselected), InclusionChoice.Included);
            }
        }

        public IEnumerable<GraphObjectReferenceViewModel> SelectedObjectViewModels
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.FindObjectViewModelsWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included);
            }
        }

        public IEnumerable<ObjectGraphNode> FindObjectsWhere(Criteria<SelectionChoice> selection, InclusionChoice inclusion)
        {
            ExploreTableRelationsViewModel tmp = this;
            return tmp.FindObjectViewModelsWhere(selection, inclusion).Select(model => model.Node);
        }

        public IEnumerable<ObjectGraphNode> FindObjectsWhere(Criteria<SelectionChoice> selection, Criteria<InclusionChoice> inclusion)
        {
            ExploreTableRelationsViewModel tmp = this;
            return tmp.FindObjectViewModelsWhere(selection, inclusion).Select(model => model.Node);
        }

        public IEnumerable<ObjectGraphNode> UnselectedObjects
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.FindObjectsWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Unselected), InclusionChoice.Included);
            }
        }

        public IEnumerable<ObjectGraphNode> SelectedObjects
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.FindObjectsWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included);
            }
        }

        public IEnumerable<ObjectGraphNode> FindSelectedObjectsWhere(InclusionChoice inclusion)
        {
            ExploreTableRelationsViewModel tmp = this;
            return tmp.FindObjectsWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), inclusion);
        }

        /// <summary>
        /// Returns true only when the object actually moved from one pool to the other.
        /// </summary>
        public bool UpdateObjectInclusion(ObjectGraphNode objectRef, InclusionChoice newState, UpdateChoice update)
        {
            ExploreTableRelationsViewModel tmp = this;
            if (!newState.Equals(InclusionChoice.Included))
            {
                return tmp.ExcludeObject(objectRef, update);
            }
            return tmp.IncludeObject(objectRef, update);
        }

        /// <summary>
        /// Moves an object from the excluded pool to the included pool. Its set membership, any
        /// excluded-selection entry and its view model all move. The object then becomes selected,
        /// selections are synchronised with the graph, and UpdateGraph(update) runs. Returns false
        /// if the object is already included. Throws if the object is in neither pool, or if its
        /// view model cannot be found.
        /// </summary>
        public bool IncludeObject(ObjectGraphNode objectRef, UpdateChoice update)
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.Invariant(InvariantLevel.Lax);
            bool result;
            if (includedObjects.Contains(objectRef))
            {
                result = false;
            }
            else if (!excludedObjects.Contains(objectRef))
            {
                throw new Exception($"Cannot include object not found (unexplored) {objectRef}");
            }
            else
            {
                excludedObjects.Remove(objectRef);
                includedObjects.Add(objectRef);
                FSharpOption<GraphObjectReferenceViewModel> found = tmp.TryFindObjectViewModel(objectRef);
                if (found == null)
                {
                    throw new Exception($"Unexpectedly failed to find view model for {objectRef}");
                }
                GraphObjectReferenceViewModel item = found.Value;
                excludedSelectedObjects.Remove(objectRef);
                excludedObjectViewModels.Remove(item);
                includedObjectViewModels.Add(item);
                // includedObjects already holds the object here, so UpdateObjectMarking tries to
                // mark its viewer entity. Before a redraw has created that entity,
                // TryFindViewerEntity finds nothing and the marking is skipped.
                tmp.UpdateObjectSelection(objectRef, SelectionChoice.Selected);
                tmp.SynchronizeSelections(ObjectContext.Graph);
                tmp.UpdateGraph(update);
                result = true;
            }
            tmp.Invariant(InvariantLevel.Lax);
            return result;
        }

        /// <summary>
        /// Works like IncludeObject in the other direction, with one difference: the moved object
        /// is not selected, and its included-selection entry is removed. The false and exception
        /// cases are the same.
        /// </summary>
        public bool ExcludeObject(ObjectGraphNode objectRef, UpdateChoice update)
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.Invariant(InvariantLevel.Lax);
            bool result;
            if (excludedObjects.Contains(objectRef))
            {
                result = false;
            }
            else if (!includedObjects.Contains(objectRef))
            {
                throw new Exception($"Cannot exclude object not found (unexplored) {objectRef}");
            }
            else
            {
                includedObjects.Remove(objectRef);
                excludedObjects.Add(objectRef);
                FSharpOption<GraphObjectReferenceViewModel> found = tmp.TryFindObjectViewModel(objectRef);
                if (found == null)
                {
                    throw new Exception($"Unexpectedly failed to find view model for {objectRef}");
                }
                GraphObjectReferenceViewModel item = found.Value;
                includedSelectedObjects.Remove(objectRef);
                includedObjectViewModels.Remove(item);
                excludedObjectViewModels.Add(item);
                tmp.SynchronizeSelections(ObjectContext.Graph);
                tmp.UpdateGraph(update);
                result = true;
            }
            tmp.Invariant(InvariantLevel.Lax);
            return result;
        }

        /// <summary>
        /// Moves the objects that match selection from the opposite pool into newState, each with
        /// DontUpdate. The target pool's selection is cleared first, so only the moved objects end
        /// up selected there. If anything moved, each moved object is selected and UpdateGraph runs
        /// once; the bindings of both lists are refreshed in every case. Example: ExcludeUnselected
        /// unselects the excluded objects, then moves the unselected included objects and selects
        /// them on the excluded side.
        /// </summary>
        internal void UpdateSelectionInclusion(Criteria<SelectionChoice> selection, InclusionChoice newState)
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.Invariant(InvariantLevel.Lax);
            bool changedSelectedObjectInclusions = false;
            // Copied to a list because moving objects changes the collections that the query
            // reads.
            FSharpList<ObjectGraphNode> selectedNodes = SeqModule.ToList(tmp.FindObjectsWhere(selection, newState.Opposite));
            tmp.UnselectObjects(Criteria<InclusionChoice>.NewFind(newState));
            for (FSharpList<ObjectGraphNode> remaining = selectedNodes; !remaining.IsEmpty; remaining = remaining.Tail)
            {
                ObjectGraphNode selectedNode = remaining.Head;
                if (tmp.UpdateObjectInclusion(selectedNode, newState, UpdateChoice.DontUpdate))
                {
                    changedSelectedObjectInclusions = true;
                }
            }
            if (changedSelectedObjectInclusions)
            {
                // ExcludeObject does not select the object it moves, so this pass selects the
                // moved objects. IncludeObject has already selected its object, so for inclusion
                // this pass repeats that step.
                for (FSharpList<ObjectGraphNode> remaining = selectedNodes; !remaining.IsEmpty; remaining = remaining.Tail)
                {
                    ObjectGraphNode selectedNode2 = remaining.Head;
                    tmp.SelectObject(selectedNode2);
                }
                tmp.UpdateGraph();
            }
            tmp.UpdateIncludedObjectsBindings();
            tmp.UpdateExcludedObjectsBindings();
            tmp.Invariant(InvariantLevel.Lax);
        }

        public void IncludeSelected()
        {
            UpdateSelectionInclusion(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included);
        }

        public void ExcludeSelected()
        {
            UpdateSelectionInclusion(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Excluded);
        }

        public void ExcludeUnselected()
        {
            UpdateSelectionInclusion(Criteria<SelectionChoice>.NewFind(SelectionChoice.Unselected), InclusionChoice.Excluded);
        }

        /// <summary>
        /// Scans the viewer's entities linearly for a drawing node whose UserData equals the graph
        /// node under nodeEqualityComparer. Edges and other entities are skipped. None means the
        /// node is not drawn.
        /// </summary>
        internal FSharpOption<Microsoft.Msagl.Drawing.IViewerObject> TryFindViewerEntity(ObjectGraphNode objectGraphNode)
        {
            ExploreTableRelationsViewModel tmp = this;
            Microsoft.Msagl.WpfGraphControl.GraphViewer graph = tmp.GetViewer();
            return SeqModule.TryPick(FuncConvert.FromFunc<Microsoft.Msagl.Drawing.IViewerObject, FSharpOption<Microsoft.Msagl.Drawing.IViewerObject>>(entity =>
            {
                if (entity.DrawingObject is Microsoft.Msagl.Drawing.Node node && node.UserData is ObjectGraphNode userNode && tmp.nodeEqualityComparer.Equals(userNode, objectGraphNode))
                {
                    return FSharpOption<Microsoft.Msagl.Drawing.IViewerObject>.Some(entity);
                }
                return null;
            }), graph.Entities);
        }

        /// <summary>
        /// Looks only in the included list, so an object whose view model sits only in the excluded
        /// list reports false.
        /// </summary>
        public bool IsSelectedObject(ObjectGraphNode node)
        {
            ExploreTableRelationsViewModel tmp = this;
            FSharpOption<GraphObjectReferenceViewModel> found = tmp.TryFindObjectViewModelWhere(node, InclusionChoice.Included);
            if (found == null)
            {
                return false;
            }
            return found.Value.IsSelected;
        }

        public void UpdateObjectSelection(ObjectGraphNode node, SelectionChoice selection)
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.UpdateObjectSelection(node, selection, SyncChoice.Sync);
        }

        /// <summary>
        /// Unknown nodes are ignored. With Sync, the viewer's drag marking is changed to match the
        /// new selection. DontSync leaves the marking to a later SynchronizeSelections call, as
        /// UnselectObjects does for a batch.
        /// </summary>
        public void UpdateObjectSelection(ObjectGraphNode node, SelectionChoice selection, SyncChoice sync)
        {
            ExploreTableRelationsViewModel tmp = this;
            FSharpOption<GraphObjectReferenceViewModel> found = tmp.TryFindObjectViewModel(node);
            if (found == null)
            {
                return;
            }
            GraphObjectReferenceViewModel model = found.Value;
            model.IsSelected = selection.Equals(SelectionChoice.Selected);
            if (sync.Equals(SyncChoice.Sync))
            {
                tmp.UpdateObjectMarking(node, selection.Equals(SelectionChoice.Selected) ? MarkingChoice.Marked : MarkingChoice.Unmarked);
            }
        }

        public void SelectObject(ObjectGraphNode node)
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.UpdateObjectSelection(node, SelectionChoice.Selected, SyncChoice.Sync);
        }

        public void UnselectObjects()
        {
            UnselectObjects(Criteria<InclusionChoice>.NewFind(InclusionChoice.Included));
        }

        /// <summary>
        /// The selected nodes are listed first, because clearing IsSelected changes what the lazy
        /// filter yields. The per-node calls skip viewer marking, and one
        /// SynchronizeSelections(ObjectContext.Graph) call follows. The parameterless overload acts
        /// on the included pool only.
        /// </summary>
        public void UnselectObjects(Criteria<InclusionChoice> inclusion)
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.Invariant(InvariantLevel.Lax);
            FSharpList<ObjectGraphNode> selectedNodes = SeqModule.ToList(tmp.FindObjectsWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), inclusion));
            for (FSharpList<ObjectGraphNode> remaining = selectedNodes; !remaining.IsEmpty; remaining = remaining.Tail)
            {
                ObjectGraphNode selectedNode = remaining.Head;
                tmp.UpdateObjectSelection(selectedNode, SelectionChoice.Unselected, SyncChoice.DontSync);
            }
            tmp.SynchronizeSelections(ObjectContext.Graph);
            Invariant(InvariantLevel.Lax);
        }

        /// <summary>
        /// Changes the viewer only for an included object that has an entity, and only when the
        /// entity's MarkedForDragging differs from the requested marking. Marking asks the layout
        /// editor to start dragging the entity, and unmarking tells it not to drag the entity.
        /// </summary>
        public void UpdateObjectMarking(ObjectGraphNode node, MarkingChoice marking)
        {
            ExploreTableRelationsViewModel tmp = this;
            if (tmp.IsIncludedObject(node))
            {
                FSharpOption<Microsoft.Msagl.Drawing.IViewerObject> found = tmp.TryFindViewerEntity(node);
                if (found == null)
                {
                    return;
                }
                Microsoft.Msagl.Drawing.IViewerObject entity = found.Value;
                bool marked = marking.Equals(MarkingChoice.Marked);
                if (entity.MarkedForDragging != marked)
                {
                    if (marked)
                    {
                        tmp.GetViewer().LayoutEditor.TryToStartDraggingForOurDragObject(entity);
                    }
                    else
                    {
                        tmp.GetViewer().LayoutEditor.DoNotDragThisObject(entity);
                    }
                }
            }
        }

        public bool IsOriginObject(ObjectGraphNode node)
        {
            return node.Is(origin);
        }

        public bool IsHistoricObject(ObjectGraphNode node)
        {
            return history.Contains(node);
        }

        public bool IsHighlightedObject(ObjectGraphNode node)
        {
            return highlightedObjects.Contains(node);
        }

        public bool IsIncludedObject(ObjectGraphNode node)
        {
            return includedObjects.Contains(node);
        }

        public bool IsExcludedObject(ObjectGraphNode node)
        {
            return excludedObjects.Contains(node);
        }

        public ListCollectionView<GraphObjectReferenceViewModel, ObservableCollection<GraphObjectReferenceViewModel>> IncludedObjectsView
        {
            get
            {
                return includedObjectsView;
            }
        }

        public ListCollectionView<GraphObjectReferenceViewModel, ObservableCollection<GraphObjectReferenceViewModel>> ExcludedObjectsView
        {
            get
            {
                return excludedObjectsView;
            }
        }

        /// <summary>
        /// True as soon as the filter yields one model. The include and exclude commands use this
        /// as their can-execute test.
        /// </summary>
        public bool ObjectsExistWhere(Criteria<SelectionChoice> selection, InclusionChoice inclusion)
        {
            ExploreTableRelationsViewModel tmp = this;
            return !SeqModule.IsEmpty(tmp.FindObjectViewModelsWhere(selection, inclusion));
        }

        /// <summary>
        /// Counts connections of the active core kinds in three ways: all connections from the
        /// symbol index, explored connections from exploredDependencyGraph, and unexplored
        /// connections as the difference. Each count is Lazy, so only the counts the criteria needs
        /// are computed. Example: an outbound query where the index lists 5 targets and the
        /// explored graph holds 2 gives 5 for All, 2 for Explored and 3 for Unexplored. A
        /// non-symbolic node has an index count of 0.
        /// </summary>
        public int ConnectionCountWhere(ObjectGraphNode node, Criteria<ExplorationChoice> exploration, Criteria<DirectionChoice> direction)
        {
            ExploreTableRelationsViewModel tmp = this;
            WorkspaceSymbolIndex symbols = context.Symbols;
            Func<ObjectDependencyKind, bool> kinds = tmp.IsActiveRelationKind;
            bool inbound = direction is Criteria<DirectionChoice>._All || ((Criteria<DirectionChoice>.Find)direction).Item.Equals(DirectionChoice.In);
            bool outbound = direction is Criteria<DirectionChoice>._All || ((Criteria<DirectionChoice>.Find)direction).Item.Equals(DirectionChoice.Out);
            Lazy<int> allCount = new Lazy<int>(() =>
            {
                if (!(node is ObjectGraphNode.Symbolic symbolic))
                {
                    return 0;
                }
                return CoreRelationKinds.Where(kinds).Sum(kind =>
                    (inbound ? symbols.GetObjectDependencySourcesSeq(symbolic.Item, kind).Count() : 0)
                    + (outbound ? symbols.GetObjectDependencyTargetsSeq(symbolic.Item, kind).Count() : 0));
            });
            Lazy<int> exploredCount = new Lazy<int>(() => CoreRelationKinds.Where(kinds).Sum(kind =>
                (inbound ? tmp.exploredDependencyGraph.GetSourcesSeq(node, kind).Count() : 0)
                + (outbound ? tmp.exploredDependencyGraph.GetTargetsSeq(node, kind).Count() : 0)));
            // Reading the unexplored count forces both of the other counts.
            Lazy<int> unexploredCount = new Lazy<int>(() => allCount.Value - exploredCount.Value);
            if (!(exploration is Criteria<ExplorationChoice>._All))
            {
                Criteria<ExplorationChoice>.Find find = (Criteria<ExplorationChoice>.Find)exploration;
                if (find.Item.Equals(ExplorationChoice.Unexplored))
                {
                    return unexploredCount.Value;
                }
                return exploredCount.Value;
            }
            return allCount.Value;
        }

        /// <summary>
        /// Sums ConnectionCountWhere over the selected included objects, so a connection between
        /// two selected objects is counted once for each of them. TailOrNull is null only for an
        /// empty list, which returns 0. The checked addition throws OverflowException rather than
        /// wrapping around.
        /// </summary>
        public int SelectedObjectsConnnectionCountWhere(Criteria<ExplorationChoice> exploration, Criteria<DirectionChoice> direction)
        {
            ExploreTableRelationsViewModel tmp = this;
            FSharpList<ObjectGraphNode> selectedNodes = SeqModule.ToList(tmp.SelectedObjects);
            if (!(selectedNodes.TailOrNull == null))
            {
                int count = 0;
                for (FSharpList<ObjectGraphNode> remaining = selectedNodes; !remaining.IsEmpty; remaining = remaining.Tail)
                {
                    ObjectGraphNode selectedNode = remaining.Head;
                    count = checked(count + tmp.ConnectionCountWhere(selectedNode, exploration, direction));
                }
                return count;
            }
            return 0;
        }

        /// <summary>
        /// Stops at the first selected object whose count is above zero. The explore commands use
        /// this as their can-execute test.
        /// </summary>
        public bool SelectedObjectConnectionExistsWhere(Criteria<ExplorationChoice> exploration, Criteria<DirectionChoice> direction)
        {
            ExploreTableRelationsViewModel tmp = this;
            return tmp.SelectedObjects.Any(selectedNode => tmp.ConnectionCountWhere(selectedNode, exploration, direction) > 0);
        }

        public ReadOnlyObservableCollection<ListItemViewModel<MsaglLayoutKind>> Layouts
        {
            get
            {
                return layoutConfig.layouts;
            }
        }

        public ListItemViewModel<MsaglLayoutKind> SelectedLayout
        {
            get
            {
                return layoutConfig.selectedLayout;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                // Writes straight into layoutConfig by reference and redraws only when SetAndThen
                // returns true. The edge-routing and layer-direction setters below follow the same
                // pattern.
                if (SetAndThen(ref layoutConfig.selectedLayout, value, "SelectedLayout"))
                {
                    tmp.UpdateGraph();
                }
            }
        }

        public ReadOnlyObservableCollection<ListItemViewModel<EdgeRoutingChoice>> EdgeRoutings
        {
            get
            {
                return layoutConfig.edgeRoutings;
            }
        }

        public ListItemViewModel<EdgeRoutingChoice> SelectedEdgeRouting
        {
            get
            {
                return layoutConfig.selectedEdgeRouting;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                if (SetAndThen(ref layoutConfig.selectedEdgeRouting, value, "SelectedEdgeRouting"))
                {
                    tmp.UpdateGraph();
                }
            }
        }

        public ReadOnlyObservableCollection<ListItemViewModel<LayerDirectionChoice>> LayerDirections
        {
            get
            {
                return layoutConfig.layerDirections;
            }
        }

        public ListItemViewModel<LayerDirectionChoice> SelectedLayerDirection
        {
            get
            {
                return layoutConfig.selectedLayerDirection;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                if (SetAndThen(ref layoutConfig.selectedLayerDirection, value, "SelectedLayerDirection"))
                {
                    tmp.UpdateGraph();
                }
            }
        }

        public bool GraphUpdateInProgress
        {
            get
            {
                return graphUpdateInProgress;
            }
            set
            {
                // Each progress or timing change also announces StatusText, whose text is built
                // from these values.
                if (SetAndThen(ref graphUpdateInProgress, value, "GraphUpdateInProgress"))
                {
                    OnPropertyChanged("StatusText");
                }
            }
        }

        public TimeSpan GraphUpdateTimeSpan
        {
            get
            {
                return graphUpdateTimeSpan;
            }
            set
            {
                if (SetAndThen(ref graphUpdateTimeSpan, value, "GraphUpdateTimeSpan"))
                {
                    OnPropertyChanged("StatusText");
                }
            }
        }

        public TimeSpan LayoutElapsed
        {
            get
            {
                return layoutElapsed;
            }
            set
            {
                if (SetAndThen(ref layoutElapsed, value, "LayoutElapsed"))
                {
                    OnPropertyChanged("StatusText");
                }
            }
        }

        public TimeSpan RenderElapsed
        {
            get
            {
                return renderElapsed;
            }
            set
            {
                if (SetAndThen(ref renderElapsed, value, "RenderElapsed"))
                {
                    OnPropertyChanged("StatusText");
                }
            }
        }

        /// <summary>
        /// Checks states in this order: update in progress, rendering, layout, a finished summary
        /// once graphUpdateCount is above zero, and otherwise Idle. Rendering is tested before
        /// layout, so the render text wins when both flags are set. Numbers use the invariant
        /// culture and two decimals. Example: an async update with a 0.42 s layout and zero update
        /// and render times gives "Done (12 nodes; 15 edges; layout 0.42 seconds)".
        /// </summary>
        public string StatusText
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                Microsoft.Msagl.WpfGraphControl.GraphViewer graph = tmp.GetViewer();
                if (tmp.GraphUpdateInProgress)
                {
                    return "Updating graph… (1/3)";
                }
                if (tmp.RenderingInProgress)
                {
                    return "Graph render (" + graph.Graph.NodeCount.ToString(CultureInfo.InvariantCulture) + " nodes; " + graph.Graph.EdgeCount.ToString(CultureInfo.InvariantCulture) + " edges)… (3/3)";
                }
                if (tmp.LayoutInProgress)
                {
                    return "Graph layout (" + graph.Graph.NodeCount.ToString(CultureInfo.InvariantCulture) + " nodes; " + graph.Graph.EdgeCount.ToString(CultureInfo.InvariantCulture) + " edges)… (2/3)";
                }
                if (graphUpdateCount > 0)
                {
                    if (lastGraphUpdateWasAsync)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("Done (" + graph.Graph.NodeCount.ToString(CultureInfo.InvariantCulture) + " nodes; " + graph.Graph.EdgeCount.ToString(CultureInfo.InvariantCulture) + " edges");
                        if (graphUpdateTimeSpan.TotalSeconds > 0.0)
                        {
                            sb.Append("; update " + graphUpdateTimeSpan.TotalSeconds.ToString("F2", CultureInfo.InvariantCulture) + " seconds");
                        }
                        if (layoutElapsed.TotalSeconds > 0.0)
                        {
                            sb.Append("; layout " + layoutElapsed.TotalSeconds.ToString("F2", CultureInfo.InvariantCulture) + " seconds");
                        }
                        if (renderElapsed.TotalSeconds > 0.0)
                        {
                            sb.Append("; render " + renderElapsed.TotalSeconds.ToString("F2", CultureInfo.InvariantCulture) + " seconds");
                        }
                        sb.Append(")");
                        return sb.ToString();
                    }
                    // The non-async form always shows the update time, even when it is zero.
                    Microsoft.Msagl.WpfGraphControl.GraphViewer viewer = tmp.GetViewer();
                    return "Done (" + viewer.Graph.NodeCount.ToString(CultureInfo.InvariantCulture) + " nodes; " + viewer.Graph.EdgeCount.ToString(CultureInfo.InvariantCulture) + " edges; update " + graphUpdateTimeSpan.TotalSeconds.ToString("F2", CultureInfo.InvariantCulture) + " seconds)";
                }
                return "Idle";
            }
        }

        /// <summary>
        /// Uses the drawn graph's node count when one is available, and otherwise falls back to the
        /// size of the included set.
        /// </summary>
        public int IncludedCount
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                Microsoft.Msagl.WpfGraphControl.GraphViewer graph = tmp.GetViewer();
                if (graph != null && graph.Graph != null)
                {
                    return graph.Graph.NodeCount;
                }
                return includedObjects.Count;
            }
        }

        /// <summary>
        /// Zero when there is no viewer graph.
        /// </summary>
        public int EdgeCount
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                Microsoft.Msagl.WpfGraphControl.GraphViewer graph = tmp.GetViewer();
                if (graph != null && graph.Graph != null)
                {
                    return graph.Graph.EdgeCount;
                }
                return 0;
            }
        }

        public int ExcludedCount
        {
            get
            {
                return excludedObjects.Count;
            }
        }

        /// <summary>
        /// Returns "tables" only when the included set is non-empty and every member is a symbolic
        /// object that the index calls a table. An empty set, or any other object in the set, gives
        /// "objects".
        /// </summary>
        public string IncludedNounPlural
        {
            get
            {
                WorkspaceSymbolIndex symbols = context.Symbols;
                Func<ObjectGraphNode, bool> isTableNode = node => node is ObjectGraphNode.Symbolic symbolic && symbols.IsTable(symbolic.Item);
                if (includedObjects.Count > 0 && includedObjects.All(isTableNode))
                {
                    return "tables";
                }
                return "objects";
            }
        }

        /// <summary>
        /// Builds the explore caption from the number of selected included objects and the sum of
        /// their unexplored connections in the given direction. Examples with Out: no selection
        /// gives "Explore All"; one selection with 3 unexplored connections gives "Explore All
        /// Outbound (+3)"; two selections with 7 in total give "Explore All Outbound (+7 over 2
        /// Selected Objects)". Filtered replaces "All" with "Selected" and adds an ellipsis.
        /// </summary>
        public string GetExploreText(Criteria<DirectionChoice> direction, FilterChoice filter)
        {
            ExploreTableRelationsViewModel tmp = this;
            int selectedCount = tmp.ObjectsCountWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included);
            int connectionCount = tmp.SelectedObjectsConnnectionCountWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), direction);
            string directionText;
            if (direction is Criteria<DirectionChoice>._All)
            {
                directionText = "In/Outbound";
            }
            else if (((Criteria<DirectionChoice>.Find)direction).Item.Equals(DirectionChoice.Out))
            {
                directionText = "Outbound";
            }
            else
            {
                directionText = "Inbound";
            }
            switch (selectedCount)
            {
                case 0:
                    if (!filter.Equals(FilterChoice.Filtered))
                    {
                        return "Explore All";
                    }
                    return "Explore Selected…";
                case 1:
                    if (!filter.Equals(FilterChoice.Filtered))
                    {
                        return "Explore All " + directionText + " (+" + connectionCount.ToString(CultureInfo.InvariantCulture) + ")";
                    }
                    return "Explore Selected " + directionText + "… (+" + connectionCount.ToString(CultureInfo.InvariantCulture) + ")";
            }
            if (!filter.Equals(FilterChoice.Filtered))
            {
                return "Explore All " + directionText + " (+" + connectionCount.ToString(CultureInfo.InvariantCulture) + " over " + selectedCount.ToString(CultureInfo.InvariantCulture) + " Selected Objects)";
            }
            return "Explore Selected " + directionText + "… (+" + connectionCount.ToString(CultureInfo.InvariantCulture) + " over " + selectedCount.ToString(CultureInfo.InvariantCulture) + " Selected Objects)";
        }

        /// <summary>
        /// The count is taken from the opposite pool, the same pool UpdateSelectionInclusion moves
        /// objects from. Example: two selected excluded objects give "Include 2 Selected", and
        /// three unselected included objects give "Exclude 3 Unselected".
        /// </summary>
        public string GetInclusionText(InclusionChoice inclusion, SelectionChoice selection)
        {
            ExploreTableRelationsViewModel tmp = this;
            if (inclusion.Equals(InclusionChoice.Included))
            {
                if (selection.Equals(SelectionChoice.Selected))
                {
                    return "Include " + tmp.ObjectsCountWhere(Criteria<SelectionChoice>.NewFind(selection), inclusion.Opposite).ToString(CultureInfo.InvariantCulture) + " Selected";
                }
                return "Include " + tmp.ObjectsCountWhere(Criteria<SelectionChoice>.NewFind(selection), inclusion.Opposite).ToString(CultureInfo.InvariantCulture) + " Unselected";
            }
            if (selection.Equals(SelectionChoice.Selected))
            {
                return "Exclude " + tmp.ObjectsCountWhere(Criteria<SelectionChoice>.NewFind(selection), inclusion.Opposite).ToString(CultureInfo.InvariantCulture) + " Selected";
            }
            return "Exclude " + tmp.ObjectsCountWhere(Criteria<SelectionChoice>.NewFind(selection), inclusion.Opposite).ToString(CultureInfo.InvariantCulture) + " Unselected";
        }

        public string ExploreInObjectsText
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.GetExploreText(Criteria<DirectionChoice>.NewFind(DirectionChoice.In), FilterChoice.Unfiltered);
            }
        }

        public string ExploreOutObjectsText
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.GetExploreText(Criteria<DirectionChoice>.NewFind(DirectionChoice.Out), FilterChoice.Unfiltered);
            }
        }

        public string ExploreInObjectsTextFiltered
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.GetExploreText(Criteria<DirectionChoice>.NewFind(DirectionChoice.In), FilterChoice.Filtered);
            }
        }

        public string ExploreInOutObjectsText
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.GetExploreText(Criteria<DirectionChoice>.All, FilterChoice.Unfiltered);
            }
        }

        public string ExploreOutObjectsTextFiltered
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.GetExploreText(Criteria<DirectionChoice>.NewFind(DirectionChoice.Out), FilterChoice.Filtered);
            }
        }

        public string IncludeObjectsText
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.GetInclusionText(InclusionChoice.Included, SelectionChoice.Selected);
            }
        }

        public string ExcludeObjectsText
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.GetInclusionText(InclusionChoice.Excluded, SelectionChoice.Selected);
            }
        }

        public string ExcludeUnselectedObjectsText
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return tmp.GetInclusionText(InclusionChoice.Excluded, SelectionChoice.Unselected);
            }
        }

        /// <summary>
        /// If the node under the cursor is not selected, it becomes the only selected included
        /// object, so the menu's commands act on it. A node that is already part of a
        /// multi-selection keeps that selection.
        /// </summary>
        public void BeforeOpenContextMenu()
        {
            ExploreTableRelationsViewModel tmp = this;
            FSharpOption<ObjectGraphNode> objectUnderCursor = tmp.ObjectUnderCursor;
            if (objectUnderCursor != null)
            {
                ObjectGraphNode node = objectUnderCursor.Value;
                if (!tmp.IsSelectedObject(node))
                {
                    tmp.UnselectObjects();
                    tmp.SelectObject(node);
                }
            }
            Invariant(InvariantLevel.Lax);
        }

        /// <summary>
        /// Asks the viewer to repaint only the entity for node, and does nothing if node is not
        /// drawn.
        /// </summary>
        internal void InvalidateObject(ObjectGraphNode node)
        {
            ExploreTableRelationsViewModel tmp = this;
            FSharpOption<Microsoft.Msagl.Drawing.IViewerObject> found = tmp.TryFindViewerEntity(node);
            if (found == null)
            {
                return;
            }
            Microsoft.Msagl.Drawing.IViewerObject entity = found.Value;
            tmp.GetViewer().Invalidate(entity);
        }

        internal void RestoreSelectedObjAttr()
        {
            MsaglGraphControlOps.restoreSavedAttr(selectedObject, selectedObjectAttr);
        }

        /// <summary>
        /// Applies skin colours to the edge stroke and, when the edge has a label, to the label
        /// text.
        /// </summary>
        internal void FormatEdge(Microsoft.Msagl.Drawing.Edge edge)
        {
            edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Color.DefaultEdgeStrokeColor.ResourceKey);
            if (!(edge.Label == null))
            {
                edge.Label.FontColor = SkinColors.lookupMsaglColor(Skin.Graph.Color.DefaultEdgeTextFillColor.ResourceKey);
            }
        }

        /// <summary>
        /// Starts from the default skin colours. A highlighted node gets the highlight stroke and
        /// text colours, and a node in history gets the history fill; one node can get both. With
        /// DetailedLabels on, a node with any unexplored inbound or outbound connection gets a
        /// label carrying those counts from GraphStyler.formatDegreeLabel; every other node gets
        /// the plain label.
        /// </summary>
        internal void FormatNode(Microsoft.Msagl.Drawing.Node node)
        {
            ExploreTableRelationsViewModel tmp = this;
            ObjectGraphNode name = (ObjectGraphNode)node.UserData;
            int incomingCount = tmp.ConnectionCountWhere(name, Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.In));
            int outgoingCount = tmp.ConnectionCountWhere(name, Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.Out));
            Microsoft.Msagl.Drawing.Color strokeColor = SkinColors.lookupMsaglColor(Skin.Graph.Color.DefaultNodeStrokeColor.ResourceKey);
            Microsoft.Msagl.Drawing.Color fillColor = SkinColors.lookupMsaglColor(Skin.Graph.Color.DefaultNodeBackgroundColor.ResourceKey);
            Microsoft.Msagl.Drawing.Color textColor = SkinColors.lookupMsaglColor(Skin.Graph.Color.DefaultNodeTextFillColor.ResourceKey);
            if (tmp.IsHighlightedObject(name))
            {
                strokeColor = SkinColors.lookupMsaglColor(Skin.Graph.Table.Color.HighlightedNodeStrokeColor.ResourceKey);
                textColor = SkinColors.lookupMsaglColor(Skin.Graph.Table.Color.HighlightedNodeTextFillColor.ResourceKey);
            }
            if (history.Contains(name))
            {
                fillColor = SkinColors.lookupMsaglColor(Skin.Graph.Table.Color.HistoryNodeBackgroundColor.ResourceKey);
            }
            string nodeLabel = tmp.createObjectReferenceNodeLabel(name);
            if (detailedLabels && (incomingCount > 0 || outgoingCount > 0))
            {
                node.LabelText = GraphStyler.formatDegreeLabel(nodeLabel, incomingCount, outgoingCount, true);
            }
            else
            {
                node.LabelText = nodeLabel;
            }
            node.Attr.Color = strokeColor;
            node.Attr.FillColor = fillColor;
            node.Label.FontColor = textColor;
            node.Attr.LabelMargin = 3;
        }

        internal bool OverrideNodeRendering(Microsoft.Msagl.Drawing.Node node, object graphics)
        {
            return false;
        }

        /// <summary>
        /// Records a history step and then pans. The step's source is the currently centred table,
        /// or sourceTableName if no table is centred. The source is pushed onto the back stack, and
        /// the forward stack cleared, only when it is non-empty and differs from the target
        /// ignoring case. Example: centred on "Customer" with target "Order", Customer is pushed;
        /// with target "customer", nothing is pushed but the view still pans.
        /// </summary>
        internal void NavigateToTableNode(Microsoft.Msagl.Drawing.Graph graph, string targetTableName, string sourceTableName, FSharpOption<string> relatedFieldOnTarget)
        {
            ExploreTableRelationsViewModel tmp = this;
            FSharpOption<string> source;
            if (currentCenteredTable != null)
            {
                source = currentCenteredTable;
            }
            else if (!string.IsNullOrEmpty(sourceTableName))
            {
                source = FSharpOption<string>.Some(sourceTableName);
            }
            else
            {
                source = null;
            }
            if (source != null && !string.IsNullOrEmpty(source.Value) && !StringComparer.OrdinalIgnoreCase.Equals(source.Value, targetTableName))
            {
                navBackStack.Push(source.Value);
                navForwardStack.Clear();
                navHistoryChanged.Trigger(null);
            }
            tmp.PanToTableNode(graph, targetTableName, sourceTableName, relatedFieldOnTarget);
        }

        /// <summary>
        /// Centres the view on the first node whose symbol's unqualified name matches
        /// targetTableName ignoring case. Nothing happens if the control is gone, no node matches,
        /// or the node has no geometry yet. currentCenteredTable changes only when a pan starts,
        /// and the target table's back-edge highlighter fires once the animation ends. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        internal void PanToTableNode(Microsoft.Msagl.Drawing.Graph graph, string targetTableName, string sourceTableName, FSharpOption<string> relatedFieldOnTarget)
        {
            try
            {
                FSharpOption<PrismGraphControl> controlOption = MsaglGraphControlOps.tryResolveControl(graphControlRef);
                if (controlOption == null)
                {
                    return;
                }
                PrismGraphControl control = controlOption.Value;
                WorkspaceSymbolIndex symbols = context.Symbols;
                FSharpOption<Microsoft.Msagl.Drawing.Node> targetNodeOption = SeqModule.TryFind(FuncConvert.FromFunc<Microsoft.Msagl.Drawing.Node, bool>(candidate =>
                    candidate.UserData is ObjectGraphNode.Symbolic symbolic
                    && StringComparer.OrdinalIgnoreCase.Equals(symbols.UnqualifiedNameString(symbolic.Item), targetTableName)), graph.Nodes);
                if (targetNodeOption != null)
                {
                    Microsoft.Msagl.Drawing.Node targetNode = targetNodeOption.Value;
                    if (targetNode.GeometryNode != null)
                    {
                        Microsoft.Msagl.Core.Geometry.Point newCenter = targetNode.GeometryNode.Center;
                        currentCenteredTable = FSharpOption<string>.Some(targetTableName);
                        // The animation setting is read again on each pan, so a settings change
                        // takes effect on the next pan.
                        control.EnableAnimations = PrismSettings.Instance.GraphAnimations;
                        control.AnimatePanToGraphPoint(newCenter.X, newCenter.Y, () =>
                        {
                            if (backEdgeHighlighters.TryGetValue(targetTableName, out FSharpEvent<Tuple<string, FSharpOption<string>>> highlighter))
                            {
                                highlighter.Trigger(Tuple.Create(sourceTableName, relatedFieldOnTarget));
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ExploreTableRelations: PanToTableNode failed.");
            }
        }

        /// <summary>
        /// Runs action through GraphHostViewport.withPreservedViewport using the weak control
        /// reference. The snapshot function returns None for every snapshot, and the exception
        /// handler does nothing with the error.
        /// </summary>
        internal void WithViewportPreserved(FSharpFunc<Unit, Unit> action)
        {
            GraphHostViewport.withPreservedViewport(
                graphControlRef,
                FuncConvert.FromFunc<PrismGraphControl.ViewportSnapshot, FSharpOption<Tuple<double, double>>>(snapshot => null),
                action,
                FuncConvert.FromAction<Exception>(_ => { }));
        }

        /// <summary>
        /// Returns None when the control has been collected or the viewer holds no graph. Back and
        /// forward navigation return at that point without touching the stacks.
        /// </summary>
        internal FSharpOption<Microsoft.Msagl.Drawing.Graph> TryGetActiveGraph()
        {
            FSharpOption<Microsoft.Msagl.WpfGraphControl.GraphViewer> viewerOption = MsaglGraphControlOps.tryResolveViewer(graphControlRef);
            if (viewerOption == null)
            {
                return null;
            }
            Microsoft.Msagl.WpfGraphControl.GraphViewer viewer = viewerOption.Value;
            Microsoft.Msagl.Drawing.Graph graph = viewer.Graph;
            if (graph == null)
            {
                return null;
            }
            return FSharpOption<Microsoft.Msagl.Drawing.Graph>.Some(graph);
        }

        /// <summary>
        /// Refreshes the bindings of every view model in the included list, whether selected or
        /// not.
        /// </summary>
        public void UpdateIncludedObjectsBindings()
        {
            ExploreTableRelationsViewModel tmp = this;
            SeqModule.Iterate(FuncConvert.FromAction<GraphObjectReferenceViewModel>(model => model.UpdateBindings()), tmp.FindObjectViewModelsWhere(Criteria<SelectionChoice>.All, InclusionChoice.Included));
        }

        public void UpdateExcludedObjectsBindings()
        {
            ExploreTableRelationsViewModel tmp = this;
            SeqModule.Iterate(FuncConvert.FromAction<GraphObjectReferenceViewModel>(model => model.UpdateBindings()), tmp.FindObjectViewModelsWhere(Criteria<SelectionChoice>.All, InclusionChoice.Excluded));
        }

        public bool LayoutInProgress
        {
            get
            {
                return layoutInProgress;
            }
            set
            {
                // A change also announces LayoutNotInProgress, StatusText and CancelLayoutCommand,
                // so the bound status text and command properties are read again.
                if (SetAndThen(ref layoutInProgress, value, "LayoutInProgress"))
                {
                    OnPropertyChanged("LayoutNotInProgress");
                    OnPropertyChanged("StatusText");
                    OnPropertyChanged("CancelLayoutCommand");
                }
            }
        }

        public bool RenderingInProgress
        {
            get
            {
                return renderingInProgress;
            }
            set
            {
                if (SetAndThen(ref renderingInProgress, value, "RenderingInProgress"))
                {
                    OnPropertyChanged("StatusText");
                    OnPropertyChanged("CancelLayoutCommand");
                }
            }
        }

        /// <summary>
        /// Inverse view of LayoutInProgress. Setting it sets LayoutInProgress to the opposite
        /// value.
        /// </summary>
        public bool LayoutNotInProgress
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return !tmp.LayoutInProgress;
            }
            set
            {
                ExploreTableRelationsViewModel tmp = this;
                tmp.LayoutInProgress = !value;
            }
        }

        public bool HasDeveloperFeature
        {
            get
            {
                return context.Application.HasDeveloperFeature;
            }
        }

        /// <summary>
        /// Developer-only command that runs the Superstrict invariant level, which adds the checks
        /// against viewer entities.
        /// </summary>
        public IRelayCommand<object> DebugCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Developer<object>(FuncConvert.FromAction<object>(_ => tmp.Invariant(InvariantLevel.Superstrict)), null);
            }
        }

        /// <summary>
        /// Enabled only while the hovered edge resolves to two symbols. It then opens the usages
        /// window for that source and target pair.
        /// </summary>
        public IRelayCommand<object> ShowTableRelationsDetailsCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ =>
                    {
                        FSharpValueOption<Tuple<int, int>> symbols = tmp.ObjectSymbolsUnderCursor;
                        if (symbols.IsSome)
                        {
                            tmp.ExploreTableRelation(symbols.Value.Item1, symbols.Value.Item2);
                        }
                    }),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.ObjectSymbolsUnderCursor.IsSome)));
            }
        }

        /// <summary>
        /// Each include or exclude command is enabled when the pool it moves objects from holds
        /// objects in the matching selection state.
        /// </summary>
        public IRelayCommand<object> IncludeObjectsCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ => tmp.IncludeSelected()),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.ObjectsExistWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Excluded))));
            }
        }

        public IRelayCommand<object> ExcludeObjectsCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ => tmp.ExcludeSelected()),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.ObjectsExistWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included))));
            }
        }

        public IRelayCommand<object> ExcludeUnselectedObjectsCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ => tmp.ExcludeUnselected()),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.ObjectsExistWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Unselected), InclusionChoice.Included))));
            }
        }

        /// <summary>
        /// Enabled while some selected included object still has unexplored connections in the
        /// command's direction.
        /// </summary>
        public IRelayCommand<object> ExploreInObjectsCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ => tmp.ExploreSelectedObjects(Criteria<DirectionChoice>.NewFind(DirectionChoice.In), UpdateChoice.Update)),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.SelectedObjectConnectionExistsWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.In)))));
            }
        }

        public IRelayCommand<object> ExploreOutObjectsCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ => tmp.ExploreSelectedObjects(Criteria<DirectionChoice>.NewFind(DirectionChoice.Out), UpdateChoice.Update)),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.SelectedObjectConnectionExistsWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.Out)))));
            }
        }

        public IRelayCommand<object> ExploreInOutObjectsCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ => tmp.ExploreSelectedObjects(Criteria<DirectionChoice>.All, UpdateChoice.Update)),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.SelectedObjectConnectionExistsWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.All))));
            }
        }

        /// <summary>
        /// Only the first selected object is explored through the picker, even when several objects
        /// are selected.
        /// </summary>
        public IRelayCommand<object> ExploreInObjectsFilterCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ =>
                    {
                        FSharpOption<ObjectGraphNode> selected = SeqModule.TryHead(tmp.SelectedObjects);
                        if (selected != null)
                        {
                            tmp.ExploreDetailsObject(selected.Value, DirectionChoice.In, UpdateChoice.Update);
                        }
                    }),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.SelectedObjectConnectionExistsWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.In)))));
            }
        }

        public IRelayCommand<object> ExploreOutObjectsFilterCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ =>
                    {
                        FSharpOption<ObjectGraphNode> selected = SeqModule.TryHead(tmp.SelectedObjects);
                        if (selected != null)
                        {
                            tmp.ExploreDetailsObject(selected.Value, DirectionChoice.Out, UpdateChoice.Update);
                        }
                    }),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.SelectedObjectConnectionExistsWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.Out)))));
            }
        }

        /// <summary>
        /// Enabled only while a node is under the cursor. The work itself runs in NavigateAsync.
        /// </summary>
        public IAsyncRelayCommand<object> NavigateCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Async<object>(
                    FuncConvert.FromFunc<object, Task>(parameter => tmp.NavigateAsync(parameter)),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.HasNodeUnderCursor)));
            }
        }

        public IRelayCommand<object> SaveToPngFileCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(FuncConvert.FromAction<object>(_ => tmp.SaveToPngFile()), null);
            }
        }

        /// <summary>
        /// Pops the target from the back stack, pushes the currently centred table onto the forward
        /// stack, and pans with no source and no field. Example: with back stack [Customer] while
        /// centred on Order, the forward stack becomes [Order] and the view pans to Customer.
        /// PanToTableNode is called directly, so no new history step is recorded. Without an active
        /// graph nothing changes.
        /// </summary>
        public void NavigateBack()
        {
            ExploreTableRelationsViewModel tmp = this;
            if (navBackStack.Count > 0)
            {
                FSharpOption<Microsoft.Msagl.Drawing.Graph> graphOption = tmp.TryGetActiveGraph();
                if (graphOption == null)
                {
                    return;
                }
                Microsoft.Msagl.Drawing.Graph item = graphOption.Value;
                string targetTable = navBackStack.Pop();
                FSharpOption<string> centered = currentCenteredTable;
                if (centered != null)
                {
                    if (!string.IsNullOrEmpty(centered.Value))
                    {
                        navForwardStack.Push(centered.Value);
                    }
                }
                navHistoryChanged.Trigger(null);
                tmp.PanToTableNode(item, targetTable, "", null);
            }
        }

        /// <summary>
        /// Works like NavigateBack with the two stacks swapped.
        /// </summary>
        public void NavigateForward()
        {
            ExploreTableRelationsViewModel tmp = this;
            if (navForwardStack.Count > 0)
            {
                FSharpOption<Microsoft.Msagl.Drawing.Graph> graphOption = tmp.TryGetActiveGraph();
                if (graphOption == null)
                {
                    return;
                }
                Microsoft.Msagl.Drawing.Graph item = graphOption.Value;
                string targetTable = navForwardStack.Pop();
                FSharpOption<string> centered = currentCenteredTable;
                if (centered != null)
                {
                    if (!string.IsNullOrEmpty(centered.Value))
                    {
                        navBackStack.Push(centered.Value);
                    }
                }
                navHistoryChanged.Trigger(null);
                tmp.PanToTableNode(item, targetTable, "", null);
            }
        }

        public bool CanNavigateBack
        {
            get
            {
                return navBackStack.Count > 0;
            }
        }

        public bool CanNavigateForward
        {
            get
            {
                return navForwardStack.Count > 0;
            }
        }

        /// <summary>
        /// Built on the first read and cached. Its single subscription to navHistoryChanged calls
        /// NotifyCanExecuteChanged, so the command's enabled state follows CanNavigateBack. Caching
        /// keeps this to one subscription; NavigateForwardCommand works the same way.
        /// </summary>
        public IRelayCommand<Microsoft.FSharp.Core.Unit> NavigateBackCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                FSharpOption<IRelayCommand<Microsoft.FSharp.Core.Unit>> cached = navBackCmdCache;
                if (cached != null)
                {
                    return cached.Value;
                }
                IRelayCommand<Microsoft.FSharp.Core.Unit> command = Command.Sync<Microsoft.FSharp.Core.Unit>(
                    FuncConvert.FromAction<Microsoft.FSharp.Core.Unit>(_ => tmp.NavigateBack()),
                    FSharpOption<FSharpFunc<Microsoft.FSharp.Core.Unit, bool>>.Some(FuncConvert.FromFunc<Microsoft.FSharp.Core.Unit, bool>(_ => tmp.CanNavigateBack)));
                CommonExtensions.AddToObservable(navHistoryChanged.Publish, FuncConvert.FromAction<Microsoft.FSharp.Core.Unit>(_ => command.NotifyCanExecuteChanged()));
                navBackCmdCache = FSharpOption<IRelayCommand<Microsoft.FSharp.Core.Unit>>.Some(command);
                return command;
            }
        }

        public IRelayCommand<Microsoft.FSharp.Core.Unit> NavigateForwardCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                FSharpOption<IRelayCommand<Microsoft.FSharp.Core.Unit>> cached = navForwardCmdCache;
                if (cached != null)
                {
                    return cached.Value;
                }
                IRelayCommand<Microsoft.FSharp.Core.Unit> command = Command.Sync<Microsoft.FSharp.Core.Unit>(
                    FuncConvert.FromAction<Microsoft.FSharp.Core.Unit>(_ => tmp.NavigateForward()),
                    FSharpOption<FSharpFunc<Microsoft.FSharp.Core.Unit, bool>>.Some(FuncConvert.FromFunc<Microsoft.FSharp.Core.Unit, bool>(_ => tmp.CanNavigateForward)));
                CommonExtensions.AddToObservable(navHistoryChanged.Publish, FuncConvert.FromAction<Microsoft.FSharp.Core.Unit>(_ => command.NotifyCanExecuteChanged()));
                navForwardCmdCache = FSharpOption<IRelayCommand<Microsoft.FSharp.Core.Unit>>.Some(command);
                return command;
            }
        }

        /// <summary>
        /// Disabled while a layout is running.
        /// </summary>
        public IRelayCommand<object> UpdateCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ => tmp.UpdateGraph()),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.LayoutNotInProgress)));
            }
        }

        /// <summary>
        /// Enabled while a layout or a render is in progress.
        /// </summary>
        public IRelayCommand<object> CancelLayoutCommand
        {
            get
            {
                ExploreTableRelationsViewModel tmp = this;
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(_ => tmp.CancelLayout()),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => tmp.LayoutInProgress || tmp.RenderingInProgress)));
            }
        }

        /// <summary>
        /// Rebuilds each pool as an immutable set under nodeEqualityComparer. A smaller set means
        /// some members are equal under that comparer, and the count difference is the number of
        /// duplicates. Example: four included nodes, two of which compare equal, give an index of 3
        /// and a report of 1 duplicate. The two pools must then have no common member.
        /// </summary>
        internal void MutualExclusionInvariant1()
        {
            ImmutableHashSet<ObjectGraphNode> includedObjectsIndex = ImmutableHashSet.CreateRange(nodeEqualityComparer, includedObjects);
            if (includedObjectsIndex.Count != includedObjects.Count)
            {
                throw new Exception($"Rule5: included objectd do not form a set ({includedObjects.Count - includedObjectsIndex.Count} duplicates)");
            }
            ImmutableHashSet<ObjectGraphNode> excludedObjectsIndex = ImmutableHashSet.CreateRange(nodeEqualityComparer, excludedObjects);
            if (excludedObjectsIndex.Count != excludedObjects.Count)
            {
                throw new Exception($"Rule6: excluded objects do not form a set ({excludedObjects.Count - excludedObjectsIndex.Count} duplicates)");
            }
            ImmutableHashSet<ObjectGraphNode> intersection = includedObjectsIndex.Intersect(excludedObjectsIndex);
            if (intersection.Count > 0)
            {
                throw new Exception($"Rule7: {intersection.Count} objects are both in the include set and in the exclude set");
            }
        }

        /// <summary>
        /// Applies the same set check to the two selection sets. They must be disjoint, and each
        /// must be contained in its own pool.
        /// </summary>
        internal void MutualExclusionInvariant2()
        {
            ImmutableHashSet<ObjectGraphNode> includedObjectsIndex = ImmutableHashSet.CreateRange(nodeEqualityComparer, includedObjects);
            ImmutableHashSet<ObjectGraphNode> excludedObjectsIndex = ImmutableHashSet.CreateRange(nodeEqualityComparer, excludedObjects);
            ImmutableHashSet<ObjectGraphNode> includedSelectedObjectsIndex = ImmutableHashSet.CreateRange(nodeEqualityComparer, includedSelectedObjects);
            if (includedSelectedObjectsIndex.Count != includedSelectedObjects.Count)
            {
                throw new Exception("Rule8: the included selected objects do not form a set");
            }
            ImmutableHashSet<ObjectGraphNode> excludedSelectedObjectsIndex = ImmutableHashSet.CreateRange(nodeEqualityComparer, excludedSelectedObjects);
            if (excludedSelectedObjectsIndex.Count != excludedSelectedObjects.Count)
            {
                throw new Exception("Rule9: the excluded selected objects do not form a set");
            }
            ImmutableHashSet<ObjectGraphNode> intersection = includedSelectedObjectsIndex.Intersect(excludedSelectedObjectsIndex);
            if (intersection.Count > 0)
            {
                throw new Exception($"Rule10: {intersection.Count} objects are both in the selection set for included objects as well as excluded objects");
            }
            if (!includedSelectedObjectsIndex.IsSubsetOf(includedObjectsIndex))
            {
                throw new Exception("Rule11: selected included objects do not form a subset of included objects");
            }
            if (!excludedSelectedObjectsIndex.IsSubsetOf(excludedObjectsIndex))
            {
                throw new Exception("Rule12: selected excluded objects do not form a subset of excluded objects");
            }
        }

        internal void LayoutInvariant()
        {
            ExploreTableRelationsViewModel tmp = this;
            if (tmp.LayoutInProgress && tmp.LayoutNotInProgress)
            {
                throw new Exception("Rule13: layout both in progress and not in progress");
            }
        }

        /// <summary>
        /// For each included object, the viewer must have a drawing node whose UserData names the
        /// same object: syntactic nodes are compared with ObjectReferenceEqualityComparer and
        /// symbolic nodes by symbol id. Drag marking, membership in includedSelectedObjects and the
        /// view model's IsSelected must all agree, and the object must be absent from every
        /// excluded structure. Each lookup scans the viewer's entities, so the cost grows with the
        /// square of the graph size.
        /// </summary>
        internal void IncludedObjectsInvariant()
        {
            ExploreTableRelationsViewModel tmp = this;
            foreach (ObjectGraphNode includedObjectGraphNode in includedObjects)
            {
                FSharpOption<Microsoft.Msagl.Drawing.IViewerObject> entityOption = tmp.TryFindViewerEntity(includedObjectGraphNode);
                if (entityOption == null)
                {
                    throw new Exception($"Rule14: viewer has no corresponding entity for included object {includedObjectGraphNode}");
                }
                Microsoft.Msagl.Drawing.IViewerObject entity = entityOption.Value;
                Microsoft.Msagl.Drawing.Node node = TypeOperations.castAs<Microsoft.Msagl.Drawing.Node>(entity.DrawingObject);
                ObjectGraphNode userData = (ObjectGraphNode)node.UserData;
                bool pointsToObject;
                if (userData is ObjectGraphNode.Syntactic syntactic)
                {
                    pointsToObject = includedObjectGraphNode is ObjectGraphNode.Syntactic includedSyntactic
                        && ObjectReferenceEqualityComparer.Instance.Equals(syntactic.Item, includedSyntactic.Item);
                }
                else
                {
                    ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic)userData;
                    pointsToObject = includedObjectGraphNode is ObjectGraphNode.Symbolic includedSymbolic
                        && symbolic.Item == includedSymbolic.Item;
                }
                if (!pointsToObject)
                {
                    throw new Exception($"Rule15: viewer entity does not point to expected object {includedObjectGraphNode} but instead {userData}");
                }
                if (!entity.MarkedForDragging)
                {
                    if (includedSelectedObjects.Contains(includedObjectGraphNode))
                    {
                        throw new Exception($"Rule16: viewer entity for object {includedObjectGraphNode} is unmarked and member of selected included objects");
                    }
                    FSharpOption<GraphObjectReferenceViewModel> modelOption = SeqModule.TryFind(FuncConvert.FromFunc<GraphObjectReferenceViewModel, bool>(model => model.Node.Equals(includedObjectGraphNode)), includedObjectViewModels);
                    if (modelOption == null)
                    {
                        throw new Exception($"Rule17: viewer entity for object {includedObjectGraphNode} has no corresponding included view model");
                    }
                    if (modelOption.Value.IsSelected)
                    {
                        throw new Exception($"Rule18: viewer entity for object {includedObjectGraphNode} is unmarked but corresponding view model is selected");
                    }
                }
                else
                {
                    if (!includedSelectedObjects.Contains(includedObjectGraphNode))
                    {
                        throw new Exception($"Rule19: viewer entity for object {includedObjectGraphNode} is marked but not member of selected included objects");
                    }
                    FSharpOption<GraphObjectReferenceViewModel> modelOption = SeqModule.TryFind(FuncConvert.FromFunc<GraphObjectReferenceViewModel, bool>(model => model.Node.Equals(includedObjectGraphNode)), includedObjectViewModels);
                    if (modelOption == null)
                    {
                        throw new Exception($"Rule20: viewer entity for object {includedObjectGraphNode} has no corresponding included view model");
                    }
                    if (!modelOption.Value.IsSelected)
                    {
                        throw new Exception($"Rule21: viewer entity for object {includedObjectGraphNode} is marked but corresponding view model is not selected");
                    }
                }
                if (excludedObjects.Contains(includedObjectGraphNode))
                {
                    throw new Exception($"Rule22: object {includedObjectGraphNode} of viewer entity unexpectedly member of excluded objects");
                }
                if (excludedSelectedObjects.Contains(includedObjectGraphNode))
                {
                    throw new Exception($"Rule23: object {includedObjectGraphNode} of viewer entity unexpectedly member of excluded selected objects");
                }
                if (SeqModule.Exists(FuncConvert.FromFunc<GraphObjectReferenceViewModel, bool>(model => model.Node.Equals(includedObjectGraphNode)), excludedObjectViewModels))
                {
                    throw new Exception($"Rule24: object {includedObjectGraphNode} of viewer entity has corresponding excluded view model");
                }
            }
        }

        /// <summary>
        /// Uses the view models' own equality to find any instance that is in both lists.
        /// </summary>
        internal void ViewModelInvariant()
        {
            HashSet<GraphObjectReferenceViewModel> excludedViewModels = new HashSet<GraphObjectReferenceViewModel>(excludedObjectViewModels);
            HashSet<GraphObjectReferenceViewModel> includedViewModels = new HashSet<GraphObjectReferenceViewModel>(includedObjectViewModels);
            GraphObjectReferenceViewModel[] array = ArrayModule.OfSeq(excludedViewModels.Intersect(includedViewModels));
            if (array.Length > 0)
            {
                throw new Exception($"Rule32: {array.Length} object view models are both member of the included and excluded object view model sets");
            }
        }

        /// <summary>
        /// Runs the cursor, pool and layout checks. Level2Invariant adds the checks against viewer
        /// entities and the view-model lists.
        /// </summary>
        internal void Level1Invariant()
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.CursorInvariant();
            tmp.MutualExclusionInvariant1();
            tmp.MutualExclusionInvariant2();
            tmp.LayoutInvariant();
        }

        internal void Level2Invariant()
        {
            ExploreTableRelationsViewModel tmp = this;
            tmp.Level1Invariant();
            tmp.IncludedObjectsInvariant();
            tmp.EntitiesInvariant();
            ViewModelInvariant();
        }

        /// <summary>
        /// Does nothing unless enforceInvariant is set. Every level other than Superstrict runs
        /// Level1 only. Superstrict runs Level1 and then Level2, which runs Level1 again before its
        /// own checks.
        /// </summary>
        public void Invariant(InvariantLevel level)
        {
            ExploreTableRelationsViewModel tmp = this;
            if (enforceInvariant)
            {
                if (!level.Equals(InvariantLevel.Superstrict))
                {
                    tmp.Level1Invariant();
                    return;
                }
                tmp.Level1Invariant();
                Level2Invariant();
            }
        }

        /// <summary>
        /// Binds this view model to its control. It stores the control weakly, turns on
        /// asynchronous layout and the animation setting, and subscribes to double-click,
        /// cursor-change, right-click and visual-update events until cancellationToken is
        /// cancelled. It then highlights the origin and explores it in every direction, which
        /// builds the first graph. That step comes last because exploring reaches the viewer
        /// through the reference set here.
        /// </summary>
        void IPrismGraphControlDataContext.UseGraphControl(PrismGraphControl control, CancellationToken cancellationToken)
        {
            ExploreTableRelationsViewModel tmp = this;
            graphControlRef.SetTarget(control);
            control.GraphViewer.RunLayoutAsync = true;
            control.EnableAnimations = PrismSettings.Instance.GraphAnimations;
            Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                    handler => control.MouseDoubleClick += handler,
                    handler => control.MouseDoubleClick -= handler)
                .Select(pattern => pattern.EventArgs)
                .Subscribe(args =>
                {
                    // A double-click on a node explores it in both directions; a double-click on
                    // empty space does nothing.
                    FSharpOption<ObjectGraphNode> objectUnderCursor = tmp.ObjectUnderCursor;
                    if (objectUnderCursor != null)
                    {
                        tmp.ExploreObject(objectUnderCursor.Value, Criteria<DirectionChoice>.All, UpdateChoice.Update);
                    }
                }, cancellationToken);
            Microsoft.Msagl.WpfGraphControl.GraphViewer viewer = control.GraphViewer;
            Observable.FromEventPattern<EventHandler<Microsoft.Msagl.Drawing.ObjectUnderMouseCursorChangedEventArgs>, Microsoft.Msagl.Drawing.ObjectUnderMouseCursorChangedEventArgs>(
                    handler => viewer.ObjectUnderMouseCursorChanged += handler,
                    handler => viewer.ObjectUnderMouseCursorChanged -= handler)
                .Select(pattern => pattern.EventArgs)
                .Subscribe(args => tmp.UpdateObjectUnderCursor(), cancellationToken);
            // A right-click on a node or an edge opens the graph's menu.
            Observable.FromEventPattern<EventHandler, EventArgs>(
                    handler => control.RightMouseUp += handler,
                    handler => control.RightMouseUp -= handler)
                .Subscribe(args => tmp.OpenContextMenu(control), cancellationToken);
            Observable.FromEventPattern<EventHandler, EventArgs>(
                    handler => control.UpdatingVisual += handler,
                    handler => control.UpdatingVisual -= handler)
                .Select(pattern => pattern.EventArgs)
                .Subscribe(args =>
                {
                    // The pre-render visual pass runs on every visual update.
                    tmp.UpdateVisualsBeforeFirstRender(control.GraphViewer);
                }, cancellationToken);
            // The origin is highlighted before it is explored, so its first drawing already uses
            // the highlight colours.
            tmp.HighlightObjects(SeqModule.Singleton(ObjectGraphNode.NewSymbolic(origin)));
            tmp.ExploreObject(ObjectGraphNode.NewSymbolic(origin), Criteria<DirectionChoice>.All, UpdateChoice.Update);
        }

        /// <summary>
        /// Resolves the viewer through the weak control reference on every call, so it follows the
        /// control set by UseGraphControl.
        /// </summary>
        internal Microsoft.Msagl.WpfGraphControl.GraphViewer GetViewer()
        {
            return MsaglGraphControlOps.resolveViewer(graphControlRef);
        }
    }
}
