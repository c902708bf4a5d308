/*
 * Holds the state behind a table-relations graph window: which object references have been
 * explored into the graph, which of them are included or excluded, which are selected, and how the
 * node or edge under the mouse is highlighted. Exploration methods gather connections, pass them
 * to ConnectObjects with the update deferred, record the explored object in history, then run a
 * graph update through WithViewportPreserved. Inclusion and selection live in four hash sets and
 * two observable view-model collections. IncludeObject, ExcludeObject and UpdateSelectionInclusion
 * move entries between these, and UpdateObjectMarking copies selection onto the viewer's drag
 * marks. Invariant checks the rules that tie these together, and the remaining properties feed WPF
 * bindings with status text, menu captions, counts and commands.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.CompilationMappingAttribute((global::Microsoft.FSharp.Core.SourceConstructFlags)3)]
[Microsoft.FSharp.Core.SealedAttribute]
public sealed partial class ExploreTableRelationsViewModel : global::Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel
{
	internal string windowTitle;

	/// <summary>
	/// Supplies the ObjectSelectorWindow that ExploreDetailsObject shows as a modal dialog.
	/// </summary>
	internal global::Vallavan.Prism.ViewModel.IWindowService windowService;

	internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> shiftIntoForeground;

	/// <summary>
	/// The object the window was opened for; IsOriginObject compares against it with F# structural
	/// equality.
	/// </summary>
	internal global::Vallavan.Syntax.ObjectReference origin;

	/// <summary>
	/// Handed to GraphHostViewport.withPreservedViewport by WithViewportPreserved on every graph
	/// change routed through that helper.
	/// </summary>
	internal global::Vallavan.Prism.Mvvm.PrismGraphControl graphControlRef;

	/// <summary>
	/// Workspace services used here: the symbol index behind fmtObj and fmtObj2Id, the dialog
	/// service that opens the usages window, and the application logger that receives exceptions
	/// from the mouse-cursor handler.
	/// </summary>
	internal global::Vallavan.Prism.ViewModel.IAppWorkspace context;

	/// <summary>
	/// MSAGL viewer for the drawn graph. Entity lookup, drag marking, invalidation, node and edge
	/// counts and the RunLayoutAsync flag all go through it, so it must be set before those members
	/// are used.
	/// </summary>
	internal global::Microsoft.Msagl.WpfGraphControl.GraphViewer viewer;

	/// <summary>
	/// When false, Invariant returns at once and none of the rule checks run, so the many Invariant
	/// calls around mutations cost nothing.
	/// </summary>
	internal bool enforceInvariant;

	internal global::Vallavan.Collections.MutableDependencyGraph.MutableDependencyGraph<global::Vallavan.Syntax.ObjectReference, global::Vallavan.Index.ObjectDependencyType> exploredDependencyGraph;

	/// <summary>
	/// Explored objects in the order they were explored. ExploreObject and ExploreDetailsObject
	/// append without checking for an existing entry, so exploring the same object twice stores it
	/// twice; IsHistoricObject only asks whether it appears at all.
	/// </summary>
	internal global::System.Collections.Generic.List<global::Vallavan.Syntax.ObjectReference> history;

	/// <summary>
	/// Node currently under the cursor, or null. Set only through NodeUnderCursor so that old and
	/// new nodes are reformatted and the derived cursor properties are re-announced.
	/// </summary>
	internal global::Microsoft.Msagl.Drawing.Node nodeUnderCursor;

	/// <summary>
	/// Edge currently under the cursor, or null; ConnectionUnderCursor reads its source and target
	/// nodes.
	/// </summary>
	internal global::Microsoft.Msagl.Drawing.Edge edgeUnderCursor;

	/// <summary>
	/// Read by StatusText and LayoutNotInProgress; changing it through LayoutInProgress
	/// re-announces all three properties.
	/// </summary>
	internal bool layoutInProgress;

	internal bool renderingInProgress;

	/// <summary>
	/// The layout, edge-routing and layer-direction lists offered to the view, each paired with a
	/// selected item whose setter triggers a full graph update.
	/// </summary>
	internal global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.ListableViewModel> layouts;

	internal global::Vallavan.Prism.ViewModel.ListableViewModel selectedLayout;

	internal global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.ListableViewModel> edgeRoutings;

	internal global::Vallavan.Prism.ViewModel.ListableViewModel selectedEdgeRouting;

	internal global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.ListableViewModel> layerDirections;

	internal global::Vallavan.Prism.ViewModel.ListableViewModel selectedLayerDirection;

	/// <summary>
	/// Drawing object whose attributes were last altered by the cursor highlight;
	/// selectedObjectAttr holds a clone of its attributes from before the change.
	/// </summary>
	internal global::Microsoft.Msagl.Drawing.DrawingObject selectedObject;

	/// <summary>
	/// Objects shown in the graph. Rule7 requires this set and excludedObjects to share no element,
	/// and Rule14 requires each member to have a viewer entity.
	/// </summary>
	internal global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference> includedObjects;

	/// <summary>
	/// Objects explored but hidden from the graph. IncludeObject only accepts objects already in
	/// this set; anything in neither set counts as unexplored and makes IncludeObject throw.
	/// </summary>
	internal global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference> excludedObjects;

	/// <summary>
	/// One view model per included object, in the same order the view shows them. IncludeObject and
	/// ExcludeObject move a view model between this collection and excludedObjectViewModels rather
	/// than creating a new one.
	/// </summary>
	internal global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> includedObjectViewModels;

	/// <summary>
	/// Collection views over the included and excluded view-model collections, exposed to the view
	/// through IncludedObjectsView and ExcludedObjectsView.
	/// </summary>
	internal global::System.Windows.Data.ListCollectionView includedObjectsView;

	internal global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> excludedObjectViewModels;

	internal global::System.Windows.Data.ListCollectionView excludedObjectsView;

	internal string widestIdText;

	/// <summary>
	/// Selected members of includedObjects; Rule11 requires a subset, and Rules 16 and 19 tie
	/// membership to the viewer entity's drag mark.
	/// </summary>
	internal global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference> includedSelectedObjects;

	/// <summary>
	/// Selected members of excludedObjects; Rule12 requires a subset and Rule10 forbids overlap
	/// with includedSelectedObjects.
	/// </summary>
	internal global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference> excludedSelectedObjects;

	/// <summary>
	/// Cloned attributes of selectedObject, restored by RestoreSelectedObjAttr; typed as
	/// AttributeBase because it may hold node or edge attributes.
	/// </summary>
	internal global::Microsoft.Msagl.Drawing.AttributeBase selectedObjectAttr;

	internal bool nodeFormattingEnabled;

	internal bool detailedLabels;

	internal bool showSubtitle;

	/// <summary>
	/// Objects the last exploration pointed at. HighlightObjects replaces the whole set, and
	/// ExploreSelectedObjects clears it before exploring.
	/// </summary>
	internal global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference> highlightedObjects;

	internal bool showUnrelatedObjects;

	/// <summary>
	/// StatusText reports a finished update only once this is above zero; at zero with no work in
	/// progress it shows "Idle".
	/// </summary>
	internal int graphUpdateCount;

	internal bool graphUpdateInProgress;

	internal global::System.TimeSpan graphUpdateTimeSpan;

	internal global::System.TimeSpan layoutElapsed;

	internal global::System.TimeSpan renderElapsed;

	/// <summary>
	/// Chooses the StatusText layout: true gives separate update, layout and render timings, each
	/// shown only when above zero; false gives one line that always shows the update time.
	/// </summary>
	internal bool lastGraphUpdateWasAsync;

	/// <summary>
	/// Builds the drawing node for one object reference, with an id taken from fmtObj2Id and the
	/// look applied by FormatNode.
	/// </summary>
	internal global::Microsoft.Msagl.Drawing.Node CreateNode(global::Vallavan.Syntax.ObjectReference oref)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		// The node id is formatted here and the label is set by FormatNode; FormatNode reads the object
		// reference back from the node, so SetObjectReference must run before it.
		global::Microsoft.Msagl.Drawing.Node node = new global::Microsoft.Msagl.Drawing.Node(explore.fmtObj2Id(oref));
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModels.SetObjectReference(node, oref);
		explore.FormatNode(node);
		return node;
	}

	/// <summary>
	/// Parameterless form that always passes UpdateChoice.Update, the same choice the label,
	/// subtitle and layout-option setters pass.
	/// </summary>
	public void UpdateGraph()
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		tableRelationsViewModel.UpdateGraph(global::Vallavan.Prism.ViewModel.UpdateChoice.Update);
	}

	/// <summary>
	/// Wraps a graph-changing closure. graphControlRef, the fixed value ahf.dzt, the caller's
	/// action and an ahg instance built over this view model are handed to
	/// GraphHostViewport.withPreservedViewport. ExploreObject, ExploreSelectedObjects,
	/// IncludeObject, ExcludeObject and UpdateSelectionInclusion all route their update closures
	/// through here.
	/// </summary>
	internal void WithViewportPreserved(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> action)
	{
		global::Vallavan.Prism.ViewModel.GraphHost.GraphHostViewport.withPreservedViewport(graphControlRef, global::j.ae.ExploreTableRelations.ahf.dzt, action, new global::j.ae.ExploreTableRelations.ahg(this));
	}

	/// <summary>
	/// Returns an ahq object as the sequence of (object, object) pairs, built from this view model,
	/// the object and the direction criteria plus empty starting arguments. Callers in this class
	/// turn it into a list, or map it, before acting on it.
	/// </summary>
	public global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::Vallavan.Syntax.ObjectReference, global::Vallavan.Syntax.ObjectReference>> FindObjectConnectionsWhere(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice> direction)
	{
		return new global::j.ae.ExploreTableRelations.ahq(this, objectRef, direction, null, null, 0, null);
	}

	public void ExploreObject(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice> direction, global::Vallavan.Prism.ViewModel.UpdateChoice update)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		// ToList enumerates every connection before ConnectObjects runs, so the graph is not
		// changed while the sequence is still being read.
		global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Vallavan.Syntax.ObjectReference, global::Vallavan.Syntax.ObjectReference>> newEdges = global::Microsoft.FSharp.Collections.SeqModule.ToList(explore.FindObjectConnectionsWhere(objectRef, direction));
		// DontUpdate defers redrawing; the single update happens in the closure below, so
		// exploring several objects in a row costs one update each instead of two.
		explore.ConnectObjects(newEdges, global::Vallavan.Prism.ViewModel.UpdateChoice.DontUpdate);
		history.Add(objectRef);
		// The closure receives the caller's update choice. ExploreSelectedObjects passes
		// DontUpdate here and asks for its own update once after the loop.
		explore.WithViewportPreserved(new global::j.ae.ExploreTableRelations.ahr(this, update));
		// Clears the selection of every included object and then selects only the explored one, so
		// after exploring, the selection is exactly that object if it has a view model.
		explore.UnselectObjects();
		SelectObject(objectRef);
	}

	/// <summary>
	/// Explores each selected included object in turn, highlights them, then runs one update with
	/// the caller's choice.
	/// </summary>
	public void ExploreSelectedObjects(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice> direction, global::Vallavan.Prism.ViewModel.UpdateChoice update)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		// Clearing first means that if the method throws during the loop, no highlight from an
		// earlier exploration is left behind.
		highlightedObjects.Clear();
		// The selection is copied into a list before the loop because each ExploreObject call
		// unselects everything and selects only its own object. Reading the selection lazily would
		// lose all but the first item. With A, B and C selected, the loop explores all three, but
		// only C is left selected afterwards.
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> selectedObjectRefs = global::Microsoft.FSharp.Collections.SeqModule.ToList(explore.FindSelectedObjectsWhere(global::Vallavan.Prism.ViewModel.InclusionChoice.Included));
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> selected = selectedObjectRefs;
		// An F# list ends in an empty cell whose TailOrNull is null, so this loop visits every
		// element once and does nothing for an empty list; the same walking pattern is used for
		// every list loop below.
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> tmp2 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
		while (tmp2 is not null)
		{
			global::Vallavan.Syntax.ObjectReference objectRef = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).HeadOrDefault;
			explore.ExploreObject(objectRef, direction, global::Vallavan.Prism.ViewModel.UpdateChoice.DontUpdate);
			selected = tmp2;
			tmp2 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
		}
		// Highlights the original selection, not whatever ExploreObject left selected, so all
		// explored objects stay marked even though only the last one is selected.
		explore.HighlightObjects(selectedObjectRefs);
		WithViewportPreserved(new global::j.ae.ExploreTableRelations.ahs(this, update));
	}

	/// <summary>
	/// Opens a modal picker that lists the objects connected to exploringObjectRef in one
	/// direction. Only the objects the user checks are connected, highlighted and recorded in
	/// history.
	/// </summary>
	public void ExploreDetailsObject(global::Vallavan.Syntax.ObjectReference exploringObjectRef, global::Vallavan.Prism.ViewModel.DirectionChoice direction, global::Vallavan.Prism.ViewModel.UpdateChoice update)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		global::System.Windows.Window window = windowService.GetWindow(global::Vallavan.Prism.ViewModel.WindowKind.ObjectSelectorWindow, null);
		global::Vallavan.Prism.ViewModel.ObjectSelectorViewModel objectSelectorViewModel = new global::Vallavan.Prism.ViewModel.ObjectSelectorViewModel(context, "Select related objects to include in graph");
		// The pairs from FindObjectConnectionsWhere are mapped through aht, built from the
		// direction, into a list of single object references; those are the candidates the picker
		// shows.
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> newEdges = global::Microsoft.FSharp.Collections.SeqModule.ToList(global::Microsoft.FSharp.Collections.SeqModule.Map(new global::j.ae.ExploreTableRelations.aht(direction), tableRelationsViewModel.FindObjectConnectionsWhere(exploringObjectRef, global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice>.NewFind(direction))));
		objectSelectorViewModel.Initialize(global::System.Linq.Enumerable.Cast<object>(newEdges));
		// The list view is found by its XAML name "ObjectsListView" in the window and cast with
		// castAs, so the window template must define an element with that name.
		global::System.Windows.Controls.ListView listView = global::Vallavan.Basis.TypeCasting.castAs<global::System.Windows.Controls.ListView>(window.FindName("ObjectsListView"));
		// Its SelectionChanged event is turned into an observable and subscribed to with an ahy
		// instance built over the picker's view model, so list selections reach that view model
		// while the dialog is open.
		global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.Windows.Controls.SelectionChangedEventHandler, global::System.Windows.Controls.SelectionChangedEventArgs>(new global::j.ae.ExploreTableRelations.ahu(listView), new global::j.ae.ExploreTableRelations.ahv(listView), global::j.ae.ExploreTableRelations.ahx.dzw), new global::j.ae.ExploreTableRelations.ahy(objectSelectorViewModel));
		window.DataContext = objectSelectorViewModel;
		// ShowDialog blocks until the window closes and returns a nullable bool.
		bool? dialogResult = window.ShowDialog();
		bool? dialogResult2 = dialogResult;
		// Only an explicit true counts as confirmation; false or null (for example, the window
		// closed without a result) leaves the graph, history and selection untouched.
		if (dialogResult2.HasValue && dialogResult2.Value)
		{
			// CheckedObjects is cast element by element to ObjectReference, so every checked entry
			// must be an object reference, as the candidates passed to Initialize were.
			global::System.Collections.Generic.IEnumerable<global::Vallavan.Syntax.ObjectReference> explorationObjects = global::System.Linq.Enumerable.Cast<global::Vallavan.Syntax.ObjectReference>(objectSelectorViewModel.CheckedObjects);
			tableRelationsViewModel.HighlightObjects(explorationObjects);
			// Builds the edges from exploringObjectRef, the direction and the checked objects
			// through ahz, instead of re-running the connection search.
			global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::Vallavan.Syntax.ObjectReference, global::Vallavan.Syntax.ObjectReference>> newEdges2 = new global::j.ae.ExploreTableRelations.ahz(exploringObjectRef, direction, explorationObjects, null, 0, null);
			tableRelationsViewModel.ConnectObjects(newEdges2, global::Vallavan.Prism.ViewModel.UpdateChoice.DontUpdate);
			history.Add(exploringObjectRef);
			// Unlike ExploreObject, the update here is called directly and not through
			// WithViewportPreserved.
			tableRelationsViewModel.UpdateGraph(update);
			tableRelationsViewModel.UnselectObjects();
			SelectObject(exploringObjectRef);
		}
	}

	/// <summary>
	/// Opens the workspace usages window for target, searched with the closure aia built over
	/// source and the fixed argument aib.dzx. The graph itself is not changed; the Lax invariant
	/// checks around the call only confirm that.
	/// </summary>
	public void ExploreTableRelation(global::Vallavan.Syntax.ObjectReference source, global::Vallavan.Syntax.ObjectReference target)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		explore.Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
		// The declaration list passed to the search holds exactly one entry, target wrapped as a
		// DeclarationReference object reference.
		global::Vallavan.Prism.ViewModel.DeclarationReferenceSearch command = new global::Vallavan.Prism.ViewModel.DeclarationReferenceSearch(global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectReference>.Some(target), new global::j.ae.ExploreTableRelations.aia(source), global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Semantics.DeclarationReference>.Cons(global::Vallavan.Semantics.DeclarationReference.NewObjectReference(target), (global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Semantics.DeclarationReference>)global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Semantics.DeclarationReference>.Empty), global::j.ae.ExploreTableRelations.aib.dzx);
		context.WorkspaceDialogService.UsagesWindow(command);
		Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
	}

	/// <summary>
	/// Both flags are derived from the backing fields, so every setter that changes a cursor field
	/// announces them again.
	/// </summary>
	public bool HasNodeUnderCursor => nodeUnderCursor is not null;
	public bool HasEdgeUnderCursor => edgeUnderCursor is not null;

	public global::Microsoft.Msagl.Drawing.Node NodeUnderCursor
	{
		get
		{
			return nodeUnderCursor;
		}
		// F# generic equality decides whether anything changed; setting the same node again raises
		// no notifications and reformats nothing.
		set
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
			global::Microsoft.Msagl.Drawing.Node original = nodeUnderCursor;
			if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(original, value))
			{
				original = nodeUnderCursor;
				// The field is updated before either node is reformatted; null on either side is
				// skipped, so moving onto or off empty canvas reformats only the one real node.
				nodeUnderCursor = value;
				if (original is not null)
				{
					explore.FormatNode(original);
				}
				if (value is not null)
				{
					explore.FormatNode(value);
				}
				// The other four properties are derived from the cursor fields, so they are
				// re-announced for bindings that read them.
				OnPropertyChanged("NodeUnderCursor");
				OnPropertyChanged("ObjectUnderCursor");
				OnPropertyChanged("ConnectionUnderCursor");
				OnPropertyChanged("HasNodeUnderCursor");
				OnPropertyChanged("HasEdgeUnderCursor");
			}
		}
	}

	/// <summary>
	/// Reads the object reference stored on the node under the cursor, or returns None, which F#
	/// options represent as null, when there is none.
	/// </summary>
	public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectReference> ObjectUnderCursor
	{
		get
		{
			if (nodeUnderCursor is not null)
			{
				return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectReference>.Some(global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModels.GetObjectReference(nodeUnderCursor));
			}
			return null;
		}
	}

	public global::Microsoft.Msagl.Drawing.Edge EdgeUnderCursor
	{
		get
		{
			return edgeUnderCursor;
		}
		set
		{
			// SetAndThen stores the value and raises the notification for EdgeUnderCursor; the
			// four derived properties are announced only when it returns true.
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
	/// Returns the source and target object references of the edge under the cursor, read back from
	/// its two nodes. This relies on both end nodes carrying an object reference, as nodes built by
	/// CreateNode do.
	/// </summary>
	public global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Vallavan.Syntax.ObjectReference, global::Vallavan.Syntax.ObjectReference>> ConnectionUnderCursor
	{
		get
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel viewModel = this;
			if (!viewModel.HasEdgeUnderCursor)
			{
				return null;
			}
			return global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Vallavan.Syntax.ObjectReference, global::Vallavan.Syntax.ObjectReference>>.Some(new global::System.Tuple<global::Vallavan.Syntax.ObjectReference, global::Vallavan.Syntax.ObjectReference>(global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModels.GetObjectReference(edgeUnderCursor.SourceNode), global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModels.GetObjectReference(edgeUnderCursor.TargetNode)));
		}
	}

	/// <summary>
	/// No backing field: the value lives on the viewer, and the setter writes and notifies only
	/// when it differs there.
	/// </summary>
	public bool RunLayoutAsync
	{
		get
		{
			return viewer.RunLayoutAsync;
		}
		set
		{
			if (value != viewer.RunLayoutAsync)
			{
				viewer.RunLayoutAsync = value;
				OnPropertyChanged("RunLayoutAsync");
			}
		}
	}

	public bool DetailedLabels
	{
		get
		{
			return detailedLabels;
		}
		// Notification comes before the redraw so the bound checkbox reflects the new value while
		// the update runs.
		set
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
			if (value != detailedLabels)
			{
				detailedLabels = value;
				OnPropertyChanged("DetailedLabels");
				// A changed setting triggers a full update with UpdateChoice.Update; setting the
				// same value again does nothing.
				explore.UpdateGraph(global::Vallavan.Prism.ViewModel.UpdateChoice.Update);
			}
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
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
			if (value != showSubtitle)
			{
				showSubtitle = value;
				OnPropertyChanged("ShowSubtitle");
				explore.UpdateGraph(global::Vallavan.Prism.ViewModel.UpdateChoice.Update);
			}
		}
	}

	/// <summary>
	/// Replaces the set with a new one built from the input, so duplicates in the input collapse
	/// and earlier highlights are dropped rather than merged.
	/// </summary>
	public void HighlightObjects(global::System.Collections.Generic.IEnumerable<global::Vallavan.Syntax.ObjectReference> objects)
	{
		highlightedObjects = new global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference>(objects);
	}

	/// <summary>
	/// Returns the live set, not a copy, so callers that change it change the view model's
	/// highlights.
	/// </summary>
	public global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference> HighlightedObjects => highlightedObjects;

	/// <summary>
	/// Searches included view models first and excluded ones second; None only when the object is
	/// in neither collection. IncludeObject and ExcludeObject rely on this to find a view model
	/// whichever collection it is in at the moment.
	/// </summary>
	public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> TryFindObjectViewModel(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		{
			global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option = tableRelationsViewModel.TryFindObjectViewModelWhere(objectRef, global::Vallavan.Prism.ViewModel.InclusionChoice.Included);
			if (option is not null)
			{
				global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option2 = option;
				return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel>.Some(option2.Value);
			}
		}
		return tableRelationsViewModel.TryFindObjectViewModelWhere(objectRef, global::Vallavan.Prism.ViewModel.InclusionChoice.Excluded);
	}

	/// <summary>
	/// A tag of 1 selects the excluded collection and any other tag the included one. The search is
	/// linear, using the predicate objects aic or aid built from objectRef, and returns the first
	/// match or None.
	/// </summary>
	public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> TryFindObjectViewModelWhere(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.InclusionChoice inclusion)
	{
		global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> collection;
		if (inclusion.Tag != 1)
		{
			collection = includedObjectViewModels;
			return global::Microsoft.FSharp.Collections.SeqModule.TryFind(new global::j.ae.ExploreTableRelations.aic(objectRef), collection);
		}
		collection = excludedObjectViewModels;
		return global::Microsoft.FSharp.Collections.SeqModule.TryFind(new global::j.ae.ExploreTableRelations.aid(objectRef), collection);
	}

	/// <summary>
	/// Returns a lazy Seq.filter over the live ObservableCollection, using the predicate aie built
	/// from the selection criteria. Enumerating it while the collection gains or loses items fails,
	/// so callers that move view models copy the result into a list first.
	/// </summary>
	public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> FindObjectViewModelsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice> selection, global::Vallavan.Prism.ViewModel.InclusionChoice inclusion)
	{
		global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> collection;
		if (inclusion.Tag == 1)
		{
			collection = excludedObjectViewModels;
		}
		else
		{
			collection = includedObjectViewModels;
		}
		global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> local = collection;
		return global::Microsoft.FSharp.Collections.SeqModule.Filter(new global::j.ae.ExploreTableRelations.aie(selection), local);
	}

	/// <summary>
	/// Overload taking inclusion as criteria; it returns an aif object built from this view model
	/// and both criteria plus empty starting arguments.
	/// </summary>
	public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> FindObjectViewModelsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice> selection, global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.InclusionChoice> inclusion)
	{
		return new global::j.ae.ExploreTableRelations.aif(this, selection, inclusion, null, 0, null);
	}

	/// <summary>
	/// These four properties only look at included objects. Selected excluded objects are reached
	/// through FindObjectsWhere or FindObjectViewModelsWhere with InclusionChoice.Excluded.
	/// </summary>
	public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> UnselectedObjectViewModels
	{
		get
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
			return tableRelationsViewModel.FindObjectViewModelsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Unselected), global::Vallavan.Prism.ViewModel.InclusionChoice.Included);
		}
	}

	public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> SelectedObjectViewModels
	{
		get
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
			return tableRelationsViewModel.FindObjectViewModelsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Selected), global::Vallavan.Prism.ViewModel.InclusionChoice.Included);
		}
	}

	/// <summary>
	/// Projects the matching view models to their object references through the mapping aig.dzy; it
	/// stays lazy in the same way as FindObjectViewModelsWhere.
	/// </summary>
	public global::System.Collections.Generic.IEnumerable<global::Vallavan.Syntax.ObjectReference> FindObjectsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice> selection, global::Vallavan.Prism.ViewModel.InclusionChoice inclusion)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		return global::Microsoft.FSharp.Collections.SeqModule.Map(global::j.ae.ExploreTableRelations.aig.dzy, tableRelationsViewModel.FindObjectViewModelsWhere(selection, inclusion));
	}

	public global::System.Collections.Generic.IEnumerable<global::Vallavan.Syntax.ObjectReference> FindObjectsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice> selection, global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.InclusionChoice> inclusion)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		return global::Microsoft.FSharp.Collections.SeqModule.Map(global::j.ae.ExploreTableRelations.aih.dzz, tableRelationsViewModel.FindObjectViewModelsWhere(selection, inclusion));
	}

	public global::System.Collections.Generic.IEnumerable<global::Vallavan.Syntax.ObjectReference> UnselectedObjects
	{
		get
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
			return tableRelationsViewModel.FindObjectsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Unselected), global::Vallavan.Prism.ViewModel.InclusionChoice.Included);
		}
	}

	public global::System.Collections.Generic.IEnumerable<global::Vallavan.Syntax.ObjectReference> SelectedObjects
	{
		get
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
			return tableRelationsViewModel.FindObjectsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Selected), global::Vallavan.Prism.ViewModel.InclusionChoice.Included);
		}
	}

	/// <summary>
	/// Selected objects on one side only; ExploreSelectedObjects uses the included side.
	/// </summary>
	public global::System.Collections.Generic.IEnumerable<global::Vallavan.Syntax.ObjectReference> FindSelectedObjectsWhere(global::Vallavan.Prism.ViewModel.InclusionChoice inclusion)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		return tableRelationsViewModel.FindObjectsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Selected), inclusion);
	}

	/// <summary>
	/// A tag of 0 routes to IncludeObject and any other tag to ExcludeObject; the boolean result
	/// tells whether the object actually moved.
	/// </summary>
	public bool UpdateObjectInclusion(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.InclusionChoice newState, global::Vallavan.Prism.ViewModel.UpdateChoice update)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		if (newState.Tag != 0)
		{
			return tableRelationsViewModel.ExcludeObject(objectRef, update);
		}
		return tableRelationsViewModel.IncludeObject(objectRef, update);
	}

	/// <summary>
	/// Moves one explored object from excluded to included. Returns false if it is already included
	/// and throws if it was never explored.
	/// </summary>
	public bool IncludeObject(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.UpdateChoice update)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		explore.Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
		bool result;
		if (includedObjects.Contains(objectRef))
		{
			result = false;
		}
		else if (!excludedObjects.Contains(objectRef))
		{
			// PrintFormatToStringThenFail raises an exception with the formatted message, so this
			// assignment never completes and the closing invariant check is skipped.
			result = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, bool>, bool>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, bool>, global::Microsoft.FSharp.Core.Unit, string, bool>("Cannot include object not found (unexplored) %A")).Invoke(objectRef);
		}
		else
		{
			bool removed = excludedObjects.Remove(objectRef);
			bool added = includedObjects.Add(objectRef);
			// At this point the view model still sits in excludedObjectViewModels;
			// TryFindObjectViewModel checks the included collection first, finds nothing, then
			// finds it on the excluded side.
			global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option = explore.TryFindObjectViewModel(objectRef);
			if (option is null)
			{
				result = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, bool>, bool>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, bool>, global::Microsoft.FSharp.Core.Unit, string, bool>("Unexpectedly failed to find view model for %A")).Invoke(objectRef);
			}
			else
			{
				global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel viewModel = option.Value;
				// The object leaves the excluded selection set before its view model moves,
				// keeping Rule12's subset rule intact once the object is no longer excluded.
				removed = excludedSelectedObjects.Remove(objectRef);
				removed = ((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel>)excludedObjectViewModels).Remove(viewModel);
				((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel>)includedObjectViewModels).Add(viewModel);
				// A newly included object comes in selected. The Sync form also sets the viewer
				// entity's drag mark, if the viewer already has an entity for it.
				explore.UpdateObjectSelection(objectRef, global::Vallavan.Prism.ViewModel.SelectionChoice.Selected);
				explore.SynchronizeSelections(global::Vallavan.Prism.ViewModel.ObjectContext.Graph);
				// The closure aii receives the caller's update choice. UpdateSelectionInclusion
				// passes DontUpdate here and runs one closure of its own after all objects have
				// moved.
				explore.WithViewportPreserved(new global::j.ae.ExploreTableRelations.aii(this, update));
				result = true;
			}
		}
		explore.Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
		return result;
	}

	/// <summary>
	/// The mirror of IncludeObject: moves one included object to excluded, returns false if it is
	/// already excluded and throws if it was never explored.
	/// </summary>
	public bool ExcludeObject(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.UpdateChoice update)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		explore.Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
		bool result;
		if (excludedObjects.Contains(objectRef))
		{
			result = false;
		}
		else if (!includedObjects.Contains(objectRef))
		{
			result = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, bool>, bool>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, bool>, global::Microsoft.FSharp.Core.Unit, string, bool>("Cannot exclude object not found (unexplored) %A")).Invoke(objectRef);
		}
		else
		{
			bool removed = includedObjects.Remove(objectRef);
			bool added = excludedObjects.Add(objectRef);
			global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option = explore.TryFindObjectViewModel(objectRef);
			if (option is null)
			{
				result = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, bool>, bool>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, bool>, global::Microsoft.FSharp.Core.Unit, string, bool>("Unexpectedly failed to find view model for %A")).Invoke(objectRef);
			}
			else
			{
				global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel viewModel = option.Value;
				// Removing the object from includedSelectedObjects first keeps Rule11 true, since
				// the object is no longer in includedObjects. Unlike IncludeObject, this branch
				// does not call UpdateObjectSelection, so the view model keeps its IsSelected
				// value as it moves.
				removed = includedSelectedObjects.Remove(objectRef);
				removed = ((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel>)includedObjectViewModels).Remove(viewModel);
				((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel>)excludedObjectViewModels).Add(viewModel);
				explore.SynchronizeSelections(global::Vallavan.Prism.ViewModel.ObjectContext.Graph);
				explore.WithViewportPreserved(new global::j.ae.ExploreTableRelations.aij(this, update));
				result = true;
			}
		}
		explore.Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
		return result;
	}

	/// <summary>
	/// Moves every object that matches the selection criteria from the opposite side into newState,
	/// leaves exactly those objects selected on the target side, and runs at most one graph update
	/// for the whole batch.
	/// </summary>
	internal void UpdateSelectionInclusion(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice> selection, global::Vallavan.Prism.ViewModel.InclusionChoice newState)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		explore.Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
		bool change = false;
		// The list is taken before any moves, because each UpdateObjectInclusion call removes view
		// models from the collection being filtered. For ExcludeSelected this picks the selected
		// included objects.
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> selectedObjectRefs = global::Microsoft.FSharp.Collections.SeqModule.ToList(explore.FindObjectsWhere(selection, newState.Opposite));
		// Clears the target side's current selection so that, at the end, only the objects just
		// moved are selected there.
		explore.UnselectObjects(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.InclusionChoice>.NewFind(newState));
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> selected = selectedObjectRefs;
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> tmp3 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
		global::Vallavan.Syntax.ObjectReference objectRef;
		while (tmp3 is not null)
		{
			objectRef = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).HeadOrDefault;
			// Each move defers its update. change becomes true if at least one object really
			// moved; objects already on the target side return false.
			if (explore.UpdateObjectInclusion(objectRef, newState, global::Vallavan.Prism.ViewModel.UpdateChoice.DontUpdate))
			{
				change = true;
			}
			selected = tmp3;
			tmp3 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
		}
		if (change)
		{
			// The moved objects are selected on the target side. For excluded objects
			// UpdateObjectMarking returns without touching the viewer, because IsIncludedObject is
			// false for them. Example: ExcludeUnselected with A selected and B, C unselected among
			// included objects moves B and C and leaves them selected in the excluded list.
			selected = selectedObjectRefs;
			tmp3 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
			while (tmp3 is not null)
			{
				objectRef = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).HeadOrDefault;
				explore.SelectObject(objectRef);
				selected = tmp3;
				tmp3 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
			}
			// The single graph update for the batch runs only if something moved; with an empty or
			// already-placed selection, only the binding refresh below happens.
			explore.WithViewportPreserved(new global::j.ae.ExploreTableRelations.aik(this));
		}
		// Both lists are refreshed, whether or not anything moved.
		explore.UpdateIncludedObjectsBindings();
		explore.UpdateExcludedObjectsBindings();
		Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
	}

	public void IncludeSelected()
	{
		UpdateSelectionInclusion(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Selected), global::Vallavan.Prism.ViewModel.InclusionChoice.Included);
	}

	public void ExcludeSelected()
	{
		UpdateSelectionInclusion(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Selected), global::Vallavan.Prism.ViewModel.InclusionChoice.Excluded);
	}

	public void ExcludeUnselected()
	{
		UpdateSelectionInclusion(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Unselected), global::Vallavan.Prism.ViewModel.InclusionChoice.Excluded);
	}

	/// <summary>
	/// Linear search over every viewer entity with the picker ail built from objectRef; None when
	/// the object has no entity, for example because it is excluded or not drawn yet.
	/// </summary>
	internal global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.Msagl.Drawing.IViewerObject> TryFindViewerEntity(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		return global::Microsoft.FSharp.Collections.SeqModule.TryPick(new global::j.ae.ExploreTableRelations.ail(objectRef), viewer.Entities);
	}

	/// <summary>
	/// Looks only at included view models, so a selected excluded object reports false.
	/// </summary>
	public bool IsSelectedObject(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option = tableRelationsViewModel.TryFindObjectViewModelWhere(objectRef, global::Vallavan.Prism.ViewModel.InclusionChoice.Included);
		if (option is null)
		{
			return false;
		}
		global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option2 = option;
		return option2.Value.IsSelected;
	}

	public void UpdateObjectSelection(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.SelectionChoice selection)
	{
		UpdateObjectSelection(objectRef, selection, global::Vallavan.Prism.ViewModel.SyncChoice.Sync);
	}

	/// <summary>
	/// Does nothing when the object has no view model on either side. Otherwise IsSelected is set
	/// first, then, with Sync, the viewer's drag mark is brought in line through
	/// UpdateObjectMarking.
	/// </summary>
	public void UpdateObjectSelection(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.SelectionChoice selection, global::Vallavan.Prism.ViewModel.SyncChoice sync)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option = explore.TryFindObjectViewModel(objectRef);
		if (option is null)
		{
			return;
		}
		global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option2 = option;
		global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel viewModel = option2.Value;
		// Any selection other than Selected counts as unselected.
		viewModel.IsSelected = selection.Equals(global::Vallavan.Prism.ViewModel.SelectionChoice.Selected, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
		if (sync.Equals(global::Vallavan.Prism.ViewModel.SyncChoice.Sync, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
			global::Vallavan.Syntax.ObjectReference objectRef2 = objectRef;
			global::Vallavan.Prism.ViewModel.MarkingChoice marking = (selection.Equals(global::Vallavan.Prism.ViewModel.SelectionChoice.Selected, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer) ? global::Vallavan.Prism.ViewModel.MarkingChoice.Marked : global::Vallavan.Prism.ViewModel.MarkingChoice.Unmarked);
			tableRelationsViewModel.UpdateObjectMarking(objectRef2, marking);
		}
	}

	public void SelectObject(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		UpdateObjectSelection(objectRef, global::Vallavan.Prism.ViewModel.SelectionChoice.Selected, global::Vallavan.Prism.ViewModel.SyncChoice.Sync);
	}

	public void UnselectObjects()
	{
		UnselectObjects(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.InclusionChoice>.NewFind(global::Vallavan.Prism.ViewModel.InclusionChoice.Included));
	}

	/// <summary>
	/// Clears IsSelected on every selected object on the chosen side without touching the viewer
	/// per object, then calls SynchronizeSelections once with ObjectContext.Graph.
	/// </summary>
	public void UnselectObjects(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.InclusionChoice> inclusion)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		explore.Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
		// The list fixes which objects to change before IsSelected flips, so the filter on
		// selection state is not re-read while it is being changed.
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> selectedObjectRefs = global::Microsoft.FSharp.Collections.SeqModule.ToList(explore.FindObjectsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Selected), inclusion));
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> selected = selectedObjectRefs;
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> tmp2 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
		while (tmp2 is not null)
		{
			global::Vallavan.Syntax.ObjectReference objectRef = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).HeadOrDefault;
			explore.UpdateObjectSelection(objectRef, global::Vallavan.Prism.ViewModel.SelectionChoice.Unselected, global::Vallavan.Prism.ViewModel.SyncChoice.DontSync);
			selected = tmp2;
			tmp2 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
		}
		explore.SynchronizeSelections(global::Vallavan.Prism.ViewModel.ObjectContext.Graph);
		Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
	}

	/// <summary>
	/// Mirrors selection onto the viewer's drag marks for included objects only; excluded objects
	/// and objects with no viewer entity are left alone. It calls MarkForDragging or
	/// UnmarkForDragging only when the entity's MarkedForDragging differs from the wanted state, so
	/// repeated calls are no-ops. Rules 16 to 21 check the resulting agreement between mark,
	/// selected set and view model.
	/// </summary>
	public void UpdateObjectMarking(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.MarkingChoice marking)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		if (tableRelationsViewModel.IsIncludedObject(objectRef))
		{
			global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.Msagl.Drawing.IViewerObject> option = tableRelationsViewModel.TryFindViewerEntity(objectRef);
			if (option is null)
			{
				return;
			}
			global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.Msagl.Drawing.IViewerObject> option2 = option;
			global::Microsoft.Msagl.Drawing.IViewerObject entity = option2.Value;
			bool b = marking.Equals(global::Vallavan.Prism.ViewModel.MarkingChoice.Marked, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
			if (entity.MarkedForDragging != b)
			{
				if (b)
				{
					global::Vallavan.Prism.ViewModel.MsaglExtensions.MarkForDragging(viewer.LayoutEditor, entity);
				}
				else
				{
					global::Vallavan.Prism.ViewModel.MsaglExtensions.UnmarkForDragging(viewer.LayoutEditor, entity);
				}
			}
		}
	}

	public bool IsOriginObject(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		return objectRef.Equals(origin, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
	}

	/// <summary>
	/// List.Contains is a linear search over the history, which can repeat entries.
	/// </summary>
	public bool IsHistoricObject(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		return history.Contains(objectRef);
	}

	public bool IsHighlightedObject(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		return highlightedObjects.Contains(objectRef);
	}

	public bool IsIncludedObject(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		return includedObjects.Contains(objectRef);
	}

	public bool IsExcludedObject(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		return excludedObjects.Contains(objectRef);
	}

	public global::System.Windows.Data.ListCollectionView IncludedObjectsView => includedObjectsView;
	public global::System.Windows.Data.ListCollectionView ExcludedObjectsView => excludedObjectsView;

	public string WidestIdText => widestIdText;

	/// <summary>
	/// Seq.isEmpty stops at the first matching view model, so this does not count all matches.
	/// </summary>
	public bool ObjectsExistWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice> selection, global::Vallavan.Prism.ViewModel.InclusionChoice inclusion)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		return !global::Microsoft.FSharp.Collections.SeqModule.IsEmpty(tableRelationsViewModel.FindObjectViewModelsWhere(selection, inclusion));
	}

	/// <summary>
	/// With no exploration filter (All) the result is dyp; a filter whose tag is 1 gives dyq; any
	/// other single filter gives dyp minus dyq. For example, dyp = 7 and dyq = 3 give 4.
	/// </summary>
	public int ConnectionCountWhere(global::Vallavan.Syntax.ObjectReference objectRef, global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.ExplorationChoice> exploration, global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice> direction)
	{
		if (!(exploration is global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.ExplorationChoice>._All))
		{
			global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.ExplorationChoice>.Find find = (global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.ExplorationChoice>.Find)(object)exploration;
			if (find.item.Tag != 1)
			{
				return global::j.ae.ExploreTableRelations.dyp(this, objectRef, direction, null) - global::j.ae.ExploreTableRelations.dyq(this, objectRef, direction, null);
			}
			return global::j.ae.ExploreTableRelations.dyq(this, objectRef, direction, null);
		}
		return global::j.ae.ExploreTableRelations.dyp(this, objectRef, direction, null);
	}

	/// <summary>
	/// Sums ConnectionCountWhere over the selected included objects. Example: counts 2 and 5 give
	/// 7.
	/// </summary>
	public int SelectedObjectsConnnectionCountWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.ExplorationChoice> exploration, global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice> direction)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel viewModel = this;
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> objs = global::Microsoft.FSharp.Collections.SeqModule.ToList(viewModel.SelectedObjects);
		// An empty list has a null TailOrNull, so no selection gives 0 without entering the loop.
		if (null == objs.TailOrNull)
		{
			return 0;
		}
		int selectedConnectionCount = 0;
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> selected = objs;
		global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> tmp2 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
		while (tmp2 is not null)
		{
			global::Vallavan.Syntax.ObjectReference objectRef = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).HeadOrDefault;
			// Checked arithmetic throws OverflowException instead of wrapping if the total passes
			// Int32.MaxValue.
			selectedConnectionCount = checked(selectedConnectionCount + viewModel.ConnectionCountWhere(objectRef, exploration, direction));
			selected = tmp2;
			tmp2 = ((global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>)selected).TailOrNull;
		}
		return selectedConnectionCount;
	}

	public bool SelectedObjectConnectionExistsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.ExplorationChoice> exploration, global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice> direction)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel viewModel = this;
		// Seq.exists with the predicate ain, built from this view model and both criteria, stops
		// at the first selected object that satisfies it.
		return global::Microsoft.FSharp.Collections.SeqModule.Exists(new global::j.ae.ExploreTableRelations.ain(this, exploration, direction), viewModel.SelectedObjects);
	}

	public global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.ListableViewModel> Layouts => layouts;

	/// <summary>
	/// Layout, edge routing and layer direction each compare with F# generic equality, then store,
	/// redraw, and only then notify, which is the reverse of the DetailedLabels order.
	/// </summary>
	public global::Vallavan.Prism.ViewModel.ListableViewModel SelectedLayout
	{
		get
		{
			return selectedLayout;
		}
		set
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
			global::Vallavan.Prism.ViewModel.ListableViewModel other = selectedLayout;
			if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, other))
			{
				selectedLayout = value;
				explore.UpdateGraph(global::Vallavan.Prism.ViewModel.UpdateChoice.Update);
				OnPropertyChanged("SelectedLayout");
			}
		}
	}

	public global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.ListableViewModel> EdgeRoutings => edgeRoutings;

	public global::Vallavan.Prism.ViewModel.ListableViewModel SelectedEdgeRouting
	{
		get
		{
			return selectedEdgeRouting;
		}
		set
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
			global::Vallavan.Prism.ViewModel.ListableViewModel other = selectedEdgeRouting;
			if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, other))
			{
				selectedEdgeRouting = value;
				explore.UpdateGraph(global::Vallavan.Prism.ViewModel.UpdateChoice.Update);
				OnPropertyChanged("SelectedEdgeRouting");
			}
		}
	}

	public global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.ListableViewModel> LayerDirections => layerDirections;

	public global::Vallavan.Prism.ViewModel.ListableViewModel SelectedLayerDirection
	{
		get
		{
			return selectedLayerDirection;
		}
		set
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
			global::Vallavan.Prism.ViewModel.ListableViewModel other = selectedLayerDirection;
			if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, other))
			{
				selectedLayerDirection = value;
				explore.UpdateGraph(global::Vallavan.Prism.ViewModel.UpdateChoice.Update);
				OnPropertyChanged("SelectedLayerDirection");
			}
		}
	}

	/// <summary>
	/// This and the three timing properties below also announce StatusText, because StatusText is
	/// computed from them.
	/// </summary>
	public bool GraphUpdateInProgress
	{
		get
		{
			return graphUpdateInProgress;
		}
		set
		{
			if (value != graphUpdateInProgress)
			{
				graphUpdateInProgress = value;
				OnPropertyChanged("GraphUpdateInProgress");
				OnPropertyChanged("StatusText");
			}
		}
	}

	public global::System.TimeSpan GraphUpdateTimeSpan
	{
		get
		{
			return graphUpdateTimeSpan;
		}
		set
		{
			global::System.TimeSpan timeSpan = graphUpdateTimeSpan;
			if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, timeSpan))
			{
				graphUpdateTimeSpan = value;
				OnPropertyChanged("GraphUpdateTimeSpan");
				OnPropertyChanged("StatusText");
			}
		}
	}

	public global::System.TimeSpan LayoutElapsed
	{
		get
		{
			return layoutElapsed;
		}
		set
		{
			global::System.TimeSpan timeSpan = layoutElapsed;
			if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, timeSpan))
			{
				layoutElapsed = value;
				OnPropertyChanged("LayoutElapsed");
				OnPropertyChanged("StatusText");
			}
		}
	}

	public global::System.TimeSpan RenderElapsed
	{
		get
		{
			return renderElapsed;
		}
		set
		{
			global::System.TimeSpan timeSpan = renderElapsed;
			if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, timeSpan))
			{
				renderElapsed = value;
				OnPropertyChanged("RenderElapsed");
				OnPropertyChanged("StatusText");
			}
		}
	}

	/// <summary>
	/// Reports the first state that applies, checked in this order: update in progress, rendering,
	/// layout, finished at least once, idle. If rendering and layout flags are both true, the
	/// rendering text wins.
	/// </summary>
	public string StatusText
	{
		get
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
			if (graphUpdateInProgress)
			{
				return "Updating graph… (1/3)";
			}
			global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>> func;
			if (tableRelationsViewModel.RenderingInProgress)
			{
				func = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<int, int>>("Graph render (%i nodes; %i edges)… (3/3)"));
				// The curried printf function is applied to the node and edge counts through an
				// aip wrapper, giving for example "Graph render (12 nodes; 15 edges)… (3/3)".
				return global::Microsoft.FSharp.Core.FSharpFunc<int, int>.InvokeFast(new global::j.ae.ExploreTableRelations.aip(func), viewer.Graph.NodeCount, viewer.Graph.EdgeCount);
			}
			if (tableRelationsViewModel.LayoutInProgress)
			{
				func = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<int, int>>("Graph layout (%i nodes; %i edges)… (2/3)"));
				return global::Microsoft.FSharp.Core.FSharpFunc<int, int>.InvokeFast(new global::j.ae.ExploreTableRelations.air(func), viewer.Graph.NodeCount, viewer.Graph.EdgeCount);
			}
			if (graphUpdateCount > 0)
			{
				// The async form opens the parenthesis, appends each timing only when it is above
				// zero, then closes it. Example: 12 nodes, 15 edges, update 0.5 s, layout 1.234 s,
				// render 0 s gives "Done (12 nodes; 15 edges; update 0.50 seconds; layout 1.23
				// seconds)".
				if (lastGraphUpdateWasAsync)
				{
					global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder();
					func = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<int, int>>("Done (%i nodes; %i edges"));
					stringBuilder.Append(global::Microsoft.FSharp.Core.FSharpFunc<int, int>.InvokeFast(new global::j.ae.ExploreTableRelations.ait(func), viewer.Graph.NodeCount, viewer.Graph.EdgeCount));
					if (graphUpdateTimeSpan.TotalSeconds > 0.0)
					{
						stringBuilder.Append(global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<double, string>, global::Microsoft.FSharp.Core.Unit, string, string, double>("; update %.2f seconds")).Invoke(graphUpdateTimeSpan.TotalSeconds));
					}
					if (layoutElapsed.TotalSeconds > 0.0)
					{
						stringBuilder.Append(global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<double, string>, global::Microsoft.FSharp.Core.Unit, string, string, double>("; layout %.2f seconds")).Invoke(layoutElapsed.TotalSeconds));
					}
					if (renderElapsed.TotalSeconds > 0.0)
					{
						stringBuilder.Append(global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<double, string>, global::Microsoft.FSharp.Core.Unit, string, string, double>("; render %.2f seconds")).Invoke(renderElapsed.TotalSeconds));
					}
					stringBuilder.Append(")");
					return stringBuilder.ToString();
				}
				// The non-async form always prints the update time, even when it is zero, e.g.
				// "Done (3 nodes; 2 edges; update 0.00 seconds)".
				global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<double, string>>> func2 = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<double, string>>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<int, int, double>>("Done (%i nodes; %i edges; update %.2f seconds)"));
				return global::Microsoft.FSharp.Core.FSharpFunc<int, int>.InvokeFast(new global::j.ae.ExploreTableRelations.aiw(func2), viewer.Graph.NodeCount, viewer.Graph.EdgeCount, graphUpdateTimeSpan.TotalSeconds);
			}
			return "Idle";
		}
	}

	/// <summary>
	/// Prefers the drawn graph's node count and falls back to the size of includedObjects only when
	/// there is no viewer or graph yet.
	/// </summary>
	public int IncludedCount
	{
		get
		{
			if (viewer is not null && viewer.Graph is not null)
			{
				return viewer.Graph.NodeCount;
			}
			return includedObjects.Count;
		}
	}

	public int EdgeCount
	{
		get
		{
			if (viewer is not null && viewer.Graph is not null)
			{
				return viewer.Graph.EdgeCount;
			}
			return 0;
		}
	}

	public int ExcludedCount => excludedObjects.Count;

	/// <summary>
	/// Answers "tables" only when at least one object is included and every included object passes
	/// the predicate aix.eab; an empty set answers "objects".
	/// </summary>
	public string IncludedNounPlural
	{
		get
		{
			if (includedObjects.Count > 0)
			{
				global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference> @this = includedObjects;
				if (global::Microsoft.FSharp.Collections.SeqModule.ForAll(global::j.ae.ExploreTableRelations.aix.eab, @this))
				{
					return "tables";
				}
			}
			return "objects";
		}
	}

	/// <summary>
	/// Builds the caption for an explore menu item from the number of selected included objects and
	/// the sum of their unexplored connections in the given direction.
	/// </summary>
	public string GetExploreText(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice> direction, global::Vallavan.Prism.ViewModel.FilterChoice filter)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		int numSelectedObjects = explore.ObjectsCountWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.SelectionChoice.Selected), global::Vallavan.Prism.ViewModel.InclusionChoice.Included);
		int count = explore.SelectedObjectsConnnectionCountWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.ExplorationChoice>.NewFind(global::Vallavan.Prism.ViewModel.ExplorationChoice.Unexplored), direction);
		string directionText;
		global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice>.Find find;
		// Criteria.All reads "in/outbound"; a single direction with tag 1 reads "outbound" and any
		// other tag "inbound".
		if (direction is global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice>._All)
		{
			directionText = "in/outbound";
		}
		else
		{
			find = (global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice>.Find)(object)direction;
			if (find.item.Tag == 1)
			{
				directionText = "outbound";
			}
			else
			{
				directionText = "inbound";
			}
		}
		global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, string>> func;
		global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>> func2;
		// Zero selected objects gives a caption with no counts; one selected adds the direction
		// and connection count; more adds the number of selected objects as well. Example:
		// Criteria.All, 2 selected objects, 5 unexplored connections and a filter whose tag is not
		// 1 give "Explore all in/outbound (+5 over 2 selected objects)".
		switch (numSelectedObjects)
		{
			case 0:
				// A filter tag of 1 chooses the "Explore selected…" captions, whose trailing
				// ellipsis marks a follow-up dialog; other tags give the "Explore all" captions.
				if (filter.Tag == 1)
				{
					return global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<string, global::Microsoft.FSharp.Core.Unit, string, string, global::Microsoft.FSharp.Core.Unit>("Explore selected…"));
				}
				return "Explore all";
			case 1:
				if (filter.Tag == 1)
				{
					func = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<string, int>>("Explore selected %s… (+%i)"));
					return global::Microsoft.FSharp.Core.FSharpFunc<string, int>.InvokeFast(new global::j.ae.ExploreTableRelations.aje(func), directionText, count);
				}
				func = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<string, int>>("Explore all %s (+%i)"));
				return global::Microsoft.FSharp.Core.FSharpFunc<string, int>.InvokeFast(new global::j.ae.ExploreTableRelations.aiz(func), directionText, count);
			default:
				if (filter.Tag == 1)
				{
					func2 = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<string, int, int>>("Explore selected %s… (+%i over %i selected objects)"));
					return global::Microsoft.FSharp.Core.FSharpFunc<string, int>.InvokeFast(new global::j.ae.ExploreTableRelations.ajh(func2), directionText, count, numSelectedObjects);
				}
				func2 = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<string, int, int>>("Explore all %s (+%i over %i selected objects)"));
				return global::Microsoft.FSharp.Core.FSharpFunc<string, int>.InvokeFast(new global::j.ae.ExploreTableRelations.ajc(func2), directionText, count, numSelectedObjects);
		}
	}

	/// <summary>
	/// The count is of objects that match the selection but sit on inclusion.Opposite, that is, the
	/// side they would move from; ExcludeObjectsText therefore counts selected objects that are
	/// currently included.
	/// </summary>
	public string GetInclusionText(global::Vallavan.Prism.ViewModel.InclusionChoice inclusion, global::Vallavan.Prism.ViewModel.SelectionChoice selection)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		// Tag 0 gives the "Include" captions and any other tag "Exclude"; within each, a selection
		// tag of 1 gives "selected" and any other tag "unselected".
		if (inclusion.Tag == 0)
		{
			if (selection.Tag == 1)
			{
				return global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, string>, global::Microsoft.FSharp.Core.Unit, string, string, int>("Include %i selected")).Invoke(explore.ObjectsCountWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(selection), inclusion.Opposite));
			}
			return global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, string>, global::Microsoft.FSharp.Core.Unit, string, string, int>("Include %i unselected")).Invoke(explore.ObjectsCountWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(selection), inclusion.Opposite));
		}
		if (selection.Tag == 1)
		{
			return global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, string>, global::Microsoft.FSharp.Core.Unit, string, string, int>("Exclude %i selected")).Invoke(explore.ObjectsCountWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(selection), inclusion.Opposite));
		}
		return global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, string>, global::Microsoft.FSharp.Core.Unit, string, string, int>("Exclude %i unselected")).Invoke(explore.ObjectsCountWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.NewFind(selection), inclusion.Opposite));
	}

	public string ExploreInObjectsText => GetExploreText(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.DirectionChoice.In), global::Vallavan.Prism.ViewModel.FilterChoice.Unfiltered);
	public string ExploreOutObjectsText => GetExploreText(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.DirectionChoice.Out), global::Vallavan.Prism.ViewModel.FilterChoice.Unfiltered);
	public string ExploreInObjectsTextFiltered => GetExploreText(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.DirectionChoice.In), global::Vallavan.Prism.ViewModel.FilterChoice.Filtered);
	public string ExploreInOutObjectsText => GetExploreText(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice>.All, global::Vallavan.Prism.ViewModel.FilterChoice.Unfiltered);
	public string ExploreOutObjectsTextFiltered => GetExploreText(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.DirectionChoice>.NewFind(global::Vallavan.Prism.ViewModel.DirectionChoice.Out), global::Vallavan.Prism.ViewModel.FilterChoice.Filtered);
	public string IncludeObjectsText => GetInclusionText(global::Vallavan.Prism.ViewModel.InclusionChoice.Included, global::Vallavan.Prism.ViewModel.SelectionChoice.Selected);
	public string ExcludeObjectsText => GetInclusionText(global::Vallavan.Prism.ViewModel.InclusionChoice.Excluded, global::Vallavan.Prism.ViewModel.SelectionChoice.Selected);
	public string ExcludeUnselectedObjectsText => GetInclusionText(global::Vallavan.Prism.ViewModel.InclusionChoice.Excluded, global::Vallavan.Prism.ViewModel.SelectionChoice.Unselected);

	public string WindowTitle => windowTitle;

	public bool EscapeClosesWindow => global::Vallavan.Prism.ViewModel.PrismSettings.Instance.EscapeClosesWindow;

	/// <summary>
	/// Right-clicking an unselected object makes it the only selected object; right-clicking one
	/// already selected keeps the whole selection, so menu actions apply to all of it. Menu
	/// bindings are refreshed afterwards so captions and counts match the new selection.
	/// </summary>
	public void BeforeOpenContextMenu()
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectReference> option = tableRelationsViewModel.ObjectUnderCursor;
		if (option is not null)
		{
			global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectReference> option2 = option;
			global::Vallavan.Syntax.ObjectReference objectRef = option2.Value;
			if (!tableRelationsViewModel.IsSelectedObject(objectRef))
			{
				tableRelationsViewModel.UnselectObjects(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.InclusionChoice>.NewFind(global::Vallavan.Prism.ViewModel.InclusionChoice.Included));
				tableRelationsViewModel.UpdateObjectSelection(objectRef, global::Vallavan.Prism.ViewModel.SelectionChoice.Selected, global::Vallavan.Prism.ViewModel.SyncChoice.Sync);
			}
		}
		tableRelationsViewModel.UpdateGraphContextMenuBindings();
		Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel.Lax);
	}

	/// <summary>
	/// Asks the viewer to redraw one object's entity; does nothing if the viewer has no entity for
	/// it.
	/// </summary>
	internal void InvalidateObject(global::Vallavan.Syntax.ObjectReference objectRef)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.Msagl.Drawing.IViewerObject> option = tableRelationsViewModel.TryFindViewerEntity(objectRef);
		if (option is null)
		{
			return;
		}
		global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.Msagl.Drawing.IViewerObject> option2 = option;
		viewer.Invalidate(option2.Value);
	}

	/// <summary>
	/// Undoes the highlight on the object the mouse left and highlights the one now under it. Any
	/// exception is logged and not rethrown, so a failure here never reaches the viewer's event
	/// dispatch.
	/// </summary>
	public void GViewerObjectUnderMouseCursorChanged(global::Microsoft.Msagl.Drawing.ObjectUnderMouseCursorChangedEventArgs e)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel viewModel = this;
		try
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel component = this;
			global::Microsoft.Msagl.Drawing.DrawingObject objectOpt;
			// The object being left comes from the event, and null at any level leaves nothing to
			// restore.
			if (e is not null && e.OldObject is not null && e.OldObject.DrawingObject is not null)
			{
				objectOpt = e.OldObject.DrawingObject;
			}
			else
			{
				objectOpt = null;
			}
			component.selectedObject = objectOpt;
			if (selectedObject is not null)
			{
				// Puts back the attributes cloned when this object was highlighted, then forgets
				// it so it cannot be restored twice.
				viewModel.RestoreSelectedObjAttr();
				selectedObject = null;
			}
			if (viewer.ObjectUnderMouseCursor is not null)
			{
				selectedObject = global::Vallavan.Basis.TypeCasting.castAs<global::Microsoft.Msagl.Drawing.DrawingObject>(viewer.ObjectUnderMouseCursor);
				global::Microsoft.Msagl.Drawing.DrawingObject drawingObject = selectedObject;
				if (drawingObject is global::Microsoft.Msagl.Drawing.Node)
				{
					global::Microsoft.Msagl.Drawing.Node node = (global::Microsoft.Msagl.Drawing.Node)drawingObject;
					// The attributes are cloned before they are changed in place, because
					// RestoreSelectedObjAttr needs the untouched values later.
					selectedObjectAttr = node.Attr.Clone();
					node.Attr.Color = global::Vallavan.Prism.ViewModel.GraphPalette.Colors.NodeUnderCursor();
					// Widens the outline by a quarter, e.g. 2.0 becomes 2.5; a node left at
					// FormatNode's 0.0 stays 0.0.
					node.Attr.LineWidth *= 1.25;
					viewer.Invalidate(e.NewObject);
				}
				else if (drawingObject is global::Microsoft.Msagl.Drawing.Edge)
				{
					global::Microsoft.Msagl.Drawing.Edge edge = (global::Microsoft.Msagl.Drawing.Edge)drawingObject;
					selectedObjectAttr = edge.Attr.Clone();
					edge.Attr.Color = global::Vallavan.Prism.ViewModel.GraphPalette.Colors.EdgeUnderCursor();
					viewer.Invalidate(e.NewObject);
				}
			}
		}
		catch (global::System.Exception e_1)
		{
			global::Vallavan.Basis.ILoggerExtensions.LogException(context.Application.Logger, e_1, "GViewerObjectUnderMouseCursorChanged", global::System.Array.Empty<object>());
		}
	}

	/// <summary>
	/// Restores the saved attributes with the helper that matches the object's type; for any other
	/// type of drawing object it does nothing. selectedObjectAttr is cast to NodeAttr or EdgeAttr
	/// to match.
	/// </summary>
	internal void RestoreSelectedObjAttr()
	{
		global::Microsoft.Msagl.Drawing.DrawingObject drawingObject = selectedObject;
		if (drawingObject is global::Microsoft.Msagl.Drawing.Node)
		{
			global::Vallavan.Prism.ViewModel.MsaglExtensions.RestoreNodeAttr((global::Microsoft.Msagl.Drawing.Node)(object)drawingObject, global::Vallavan.Basis.TypeCasting.castAs<global::Microsoft.Msagl.Drawing.NodeAttr>(selectedObjectAttr));
			return;
		}
		if (drawingObject is global::Microsoft.Msagl.Drawing.Edge)
		{
			global::Vallavan.Prism.ViewModel.MsaglExtensions.RestoreEdgeAttr((global::Microsoft.Msagl.Drawing.Edge)(object)drawingObject, global::Vallavan.Basis.TypeCasting.castAs<global::Microsoft.Msagl.Drawing.EdgeAttr>(selectedObjectAttr));
		}
	}

	/// <summary>
	/// Resets the node to the standard look: the label without type name, a radius-6 circle, zero
	/// margin and line width, and transparent stroke and fill. NodeUnderCursor calls this on both
	/// old and new nodes, so any attribute changed elsewhere is overwritten.
	/// </summary>
	internal void FormatNode(global::Microsoft.Msagl.Drawing.Node node)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel viewModel = this;
		global::Vallavan.Syntax.ObjectReference oref = global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModels.GetObjectReference(node);
		node.LabelText = viewModel.fmtObj(oref);
		node.Attr.Shape = global::Microsoft.Msagl.Drawing.Shape.Circle;
		node.Attr.XRadius = 6.0;
		node.Attr.YRadius = 6.0;
		node.Attr.LabelMargin = 0;
		node.Attr.LineWidth = 0.0;
		node.Attr.Color = global::Vallavan.Prism.ViewModel.GraphPalette.Colors.TransparentNode;
		node.Attr.FillColor = global::Vallavan.Prism.ViewModel.GraphPalette.Colors.TransparentNode;
	}

	/// <summary>
	/// Applies the default edge stroke, and the default label font only when the edge has a label,
	/// since an edge without one has a null Label.
	/// </summary>
	internal void FormatEdge(global::Microsoft.Msagl.Drawing.Edge edge)
	{
		edge.Attr.Color = global::Vallavan.Prism.ViewModel.GraphPalette.Colors.DefaultEdgeStroke();
		global::Microsoft.Msagl.Drawing.Label label = edge.Label;
		if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(label, null))
		{
			edge.Label.FontColor = global::Vallavan.Prism.ViewModel.GraphPalette.Colors.DefaultEdgeFont();
		}
	}

	[global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
	internal bool OverrideNodeRendering(global::Microsoft.Msagl.Drawing.Node node, object graphics)
	{
		return false;
	}

	/// <summary>
	/// Re-announces every command and explore caption bound to the graph context menu, so each
	/// binding re-reads its value; the command properties return a new FuncCommand on every read.
	/// </summary>
	public void UpdateGraphContextMenuBindings()
	{
		OnPropertyChanged("ExploreTableRelation");
		OnPropertyChanged("NavigateCommand");
		OnPropertyChanged("ExploreInObjectsCommand");
		OnPropertyChanged("ExploreOutObjectsCommand");
		OnPropertyChanged("ExploreInOutObjectsCommand");
		OnPropertyChanged("ExploreInObjectsText");
		OnPropertyChanged("ExploreOutObjectsText");
		OnPropertyChanged("ExploreInOutObjectsText");
		OnPropertyChanged("IncludeObjectsCommand");
		OnPropertyChanged("ExcludeObjectsCommand");
		OnPropertyChanged("ExcludeUnselectedObjectsCommand");
	}

	/// <summary>
	/// Runs ajo.eac on every included view model, selected or not; the excluded counterpart below
	/// does the same with ajp.ead.
	/// </summary>
	public void UpdateIncludedObjectsBindings()
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		global::Microsoft.FSharp.Collections.SeqModule.Iterate(global::j.ae.ExploreTableRelations.ajo.eac, tableRelationsViewModel.FindObjectViewModelsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.All, global::Vallavan.Prism.ViewModel.InclusionChoice.Included));
	}

	public void UpdateExcludedObjectsBindings()
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
		global::Microsoft.FSharp.Collections.SeqModule.Iterate(global::j.ae.ExploreTableRelations.ajp.ead, tableRelationsViewModel.FindObjectViewModelsWhere(global::Vallavan.Prism.ViewModel.Criteria<global::Vallavan.Prism.ViewModel.SelectionChoice>.All, global::Vallavan.Prism.ViewModel.InclusionChoice.Excluded));
	}

	/// <summary>
	/// Also announces LayoutNotInProgress, which is its negation and has no field of its own.
	/// </summary>
	public bool LayoutInProgress
	{
		get
		{
			return layoutInProgress;
		}
		set
		{
			if (value != layoutInProgress)
			{
				layoutInProgress = value;
				OnPropertyChanged("LayoutInProgress");
				OnPropertyChanged("LayoutNotInProgress");
				OnPropertyChanged("StatusText");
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
			if (value != renderingInProgress)
			{
				renderingInProgress = value;
				OnPropertyChanged("RenderingInProgress");
				OnPropertyChanged("StatusText");
			}
		}
	}

	public bool LayoutNotInProgress
	{
		get
		{
			return !layoutInProgress;
		}
		// Writes through LayoutInProgress so the change check and all three notifications happen
		// in one place.
		set
		{
			global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel tableRelationsViewModel = this;
			tableRelationsViewModel.LayoutInProgress = !value;
		}
	}

	/// <summary>
	/// Each read builds a new FuncCommand from a pair of functions created over this view model, so
	/// state is never cached between reads. SaveToPngFileCommand is built from one function through
	/// FuncCommand.New.
	/// </summary>
	public global::Vallavan.Prism.ViewModel.FuncCommand ShowTableRelationsDetailsCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dyr<object>(this), global::j.ae.ExploreTableRelations.dys<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand IncludeObjectsCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dyt<object>(this), global::j.ae.ExploreTableRelations.dyu<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand ExcludeObjectsCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dyv<object>(this), global::j.ae.ExploreTableRelations.dyw<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand ExcludeUnselectedObjectsCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dyx<object>(this), global::j.ae.ExploreTableRelations.dyy<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand ExploreInObjectsCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dyz<object>(this), global::j.ae.ExploreTableRelations.dza<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand ExploreOutObjectsCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dzb<object>(this), global::j.ae.ExploreTableRelations.dzc<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand ExploreInOutObjectsCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dzd<object>(this), global::j.ae.ExploreTableRelations.dze<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand ExploreInObjectsFilterCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dzf<object>(this), global::j.ae.ExploreTableRelations.dzg<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand ExploreOutObjectsFilterCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dzh<object>(this), global::j.ae.ExploreTableRelations.dzi<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand NavigateCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dzj<object>(this), global::j.ae.ExploreTableRelations.dzk<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand UpdateCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dzl<object>(this), global::j.ae.ExploreTableRelations.dzm<object>(this));
	public global::Vallavan.Prism.ViewModel.FuncCommand CancelLayoutCommand => new global::Vallavan.Prism.ViewModel.FuncCommand(global::j.ae.ExploreTableRelations.dzn<object>(this), global::j.ae.ExploreTableRelations.dzo<object>(this));
	public global::System.Windows.Input.ICommand SaveToPngFileCommand => global::Vallavan.Prism.ViewModel.FuncCommand.New(global::j.ae.ExploreTableRelations.dzp<object>(this));

	/// <summary>
	/// Checks Rules 5 to 7 by copying both sets into F# sets. A HashSet cannot hold two entries
	/// that are Equal, but an F# set merges entries that compare as equal, so the counts differ
	/// only when ObjectReference's equality and comparison disagree; example: 5 entries that make a
	/// 4-element F# set report 1 duplicate. Each failure throws, so checking stops at the first
	/// broken rule.
	/// </summary>
	internal void MutualExclusionInvariant1()
	{
		global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference> includedObjectsSet;
		global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference> included = includedObjects;
		includedObjectsSet = new global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference>(included);
		if (includedObjectsSet.Count != includedObjects.Count)
		{
			global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule5: included objectd do not form a set (%i duplicates)")).Invoke(includedObjects.Count - includedObjectsSet.Count);
		}
		global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference> excludedObjectsSet = new global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference>(excludedObjects);
		if (excludedObjectsSet.Count != excludedObjects.Count)
		{
			global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule6: excluded objects do not form a set (%i duplicates)")).Invoke(excludedObjects.Count - excludedObjectsSet.Count);
		}
		global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference> intersectionSet = global::Microsoft.FSharp.Collections.SetModule.Intersect(includedObjectsSet, excludedObjectsSet);
		if (intersectionSet.Count > 0)
		{
			global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule7: %i objects are both in the include set and in the exclude set")).Invoke(intersectionSet.Count);
		}
	}

	/// <summary>
	/// Checks Rules 8 to 12: both selected sets are free of duplicates under comparison, do not
	/// overlap, and lie inside their own inclusion sets. IncludeObject and ExcludeObject keep the
	/// subset rules by removing from the selected set whenever an object leaves its side.
	/// </summary>
	internal void MutualExclusionInvariant2()
	{
		global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference> includedObjectsSet = new global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference>(includedObjects);
		global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference> excludedObjectsSet = new global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference>(excludedObjects);
		global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference> includedSelectedObjectsSet = new global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference>(includedSelectedObjects);
		if (includedSelectedObjectsSet.Count != includedSelectedObjects.Count)
		{
			throw new global::System.Exception("Rule8: the included selected objects do not form a set");
		}
		global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference> excludedSelectedObjectsSet = new global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference>(excludedSelectedObjects);
		if (excludedSelectedObjectsSet.Count != excludedSelectedObjects.Count)
		{
			throw new global::System.Exception("Rule9: the excluded selected objects do not form a set");
		}
		global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectReference> intersectionSet = global::Microsoft.FSharp.Collections.SetModule.Intersect(includedSelectedObjectsSet, excludedSelectedObjectsSet);
		if (intersectionSet.Count > 0)
		{
			global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule10: %i objects are both in the selection set for included objects as well as excluded objects")).Invoke(intersectionSet.Count);
		}
		if (!global::Microsoft.FSharp.Collections.SetModule.IsSubset(includedSelectedObjectsSet, includedObjectsSet))
		{
			throw new global::System.Exception("Rule11: selected included objects do not form a subset of included objects");
		}
		if (!global::Microsoft.FSharp.Collections.SetModule.IsSubset(excludedSelectedObjectsSet, excludedObjectsSet))
		{
			throw new global::System.Exception("Rule12: selected excluded objects do not form a subset of excluded objects");
		}
	}

	internal void LayoutInvariant()
	{
		if (layoutInProgress && !layoutInProgress)
		{
			throw new global::System.Exception("Rule13: layout both in progress and not in progress");
		}
	}

	/// <summary>
	/// For every included object: the viewer has an entity whose node maps back to that object, and
	/// the entity's drag mark agrees with both includedSelectedObjects and the view model's
	/// IsSelected (marked means selected on both counts, unmarked means neither). The object also
	/// must not appear in any excluded set or collection. The enumerator is disposed in finally
	/// even when a rule throws.
	/// </summary>
	internal void IncludedObjectsInvariant()
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		global::System.Collections.Generic.HashSet<global::Vallavan.Syntax.ObjectReference>.Enumerator tmp = includedObjects.GetEnumerator();
		try
		{
			while (tmp.MoveNext())
			{
				global::Vallavan.Syntax.ObjectReference objectRef = tmp.Current;
				global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.Msagl.Drawing.IViewerObject> option = explore.TryFindViewerEntity(objectRef);
				if (option is null)
				{
					global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule14: viewer has no corresponding entity for included object %A")).Invoke(objectRef);
					continue;
				}
				global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.Msagl.Drawing.IViewerObject> option2 = option;
				global::Microsoft.Msagl.Drawing.IViewerObject entity = option2.Value;
				global::Microsoft.Msagl.Drawing.Node node = global::Vallavan.Basis.TypeCasting.castAs<global::Microsoft.Msagl.Drawing.Node>(entity.DrawingObject);
				global::Vallavan.Syntax.ObjectReference entityObjectRef = global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModels.GetObjectReference(node);
				if (!entityObjectRef.Equals(objectRef, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
				{
					global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit, global::System.Tuple<global::Vallavan.Syntax.ObjectReference, global::Vallavan.Syntax.ObjectReference>> format = new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit, global::System.Tuple<global::Vallavan.Syntax.ObjectReference, global::Vallavan.Syntax.ObjectReference>>("Rule15: viewer entity does not point to expected object %A but instead %A");
					global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail(format).Invoke(objectRef).Invoke(entityObjectRef);
				}
				global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> collection;
				if (!entity.MarkedForDragging)
				{
					if (includedSelectedObjects.Contains(objectRef))
					{
						global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule16: viewer entity for object %A is unmarked and member of selected included objects")).Invoke(objectRef);
					}
					collection = includedObjectViewModels;
					global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option3 = global::Microsoft.FSharp.Collections.SeqModule.TryFind(new global::j.ae.ExploreTableRelations.akr(objectRef), collection);
					if (option3 is null)
					{
						global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule17: viewer entity for object %A has no corresponding included view model")).Invoke(objectRef);
					}
					else
					{
						global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option4 = option3;
						global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel viewModel = option4.Value;
						if (viewModel.IsSelected)
						{
							global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule18: viewer entity for object %A is unmarked but corresponding view model is selected")).Invoke(objectRef);
						}
					}
				}
				else
				{
					if (!includedSelectedObjects.Contains(objectRef))
					{
						global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule19: viewer entity for object %A is marked but not member of selected included objects")).Invoke(objectRef);
					}
					collection = includedObjectViewModels;
					global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option5 = global::Microsoft.FSharp.Collections.SeqModule.TryFind(new global::j.ae.ExploreTableRelations.aks(objectRef), collection);
					if (option5 is null)
					{
						global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule20: viewer entity for object %A has no corresponding included view model")).Invoke(objectRef);
					}
					else
					{
						global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> option6 = option5;
						global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel viewModel1 = option6.Value;
						if (!viewModel1.IsSelected)
						{
							global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectReference, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit>("Rule21: viewer entity for object %A is marked but corresponding view model is not selected")).Invoke(objectRef);
						}
					}
				}
				if (excludedObjects.Contains(objectRef))
				{
					throw new global::System.Exception("Rule22: object %A of viewer entity unexpectedly member of excluded objects");
				}
				if (excludedSelectedObjects.Contains(objectRef))
				{
					throw new global::System.Exception("Rule23: object %A of viewer entity unexpectedly member of excluded selected objects");
				}
				collection = excludedObjectViewModels;
				if (global::Microsoft.FSharp.Collections.SeqModule.Exists(new global::j.ae.ExploreTableRelations.akt(objectRef), collection))
				{
					throw new global::System.Exception("Rule24: object %A of viewer entity has corresponding excluded view model");
				}
			}
		}
		finally
		{
			tmp.Dispose();
		}
	}

	/// <summary>
	/// A view model may live in only one of the two collections; the check uses the view models'
	/// own equality to find any that are in both.
	/// </summary>
	internal void ViewModelInvariant()
	{
		global::System.Collections.Generic.HashSet<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> excludedViewModels = new global::System.Collections.Generic.HashSet<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel>(excludedObjectViewModels);
		global::System.Collections.Generic.HashSet<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel> includedViewModels = new global::System.Collections.Generic.HashSet<global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel>(includedObjectViewModels);
		global::Vallavan.Prism.ViewModel.GraphObjectReferenceViewModel[] crosssection = global::Microsoft.FSharp.Collections.ArrayModule.OfSeq(global::System.Linq.Enumerable.Intersect(excludedViewModels, includedViewModels));
		if (crosssection.Length > 0)
		{
			global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit, string, global::Microsoft.FSharp.Core.Unit, int>("Rule32: %i object view models are both member of the included and excluded object view model sets")).Invoke(crosssection.Length);
		}
	}

	/// <summary>
	/// The cheaper checks, which only read the view model's own sets and flags.
	/// </summary>
	internal void Level1Invariant()
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		explore.CursorInvariant();
		MutualExclusionInvariant1();
		MutualExclusionInvariant2();
		LayoutInvariant();
	}

	/// <summary>
	/// Adds checks that walk the viewer's entities and the view-model collections. Running Level1
	/// inside it means a Strict-level call to Invariant runs the Level1 checks twice.
	/// </summary>
	internal void Level2Invariant()
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		explore.Level1Invariant();
		IncludedObjectsInvariant();
		EntitiesInvariant();
		ViewModelInvariant();
	}

	/// <summary>
	/// With enforcement on, a level tag of 1 runs both levels and any other tag runs Level1 only.
	/// Every call in this file passes InvariantLevel.Lax.
	/// </summary>
	public void Invariant(global::Vallavan.Prism.ViewModel.InvariantLevel level)
	{
		global::Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel explore = this;
		if (enforceInvariant)
		{
			if (level.Tag != 1)
			{
				explore.Level1Invariant();
				return;
			}
			explore.Level1Invariant();
			Level2Invariant();
		}
	}

	/// <summary>
	/// Both formatters cast the workspace symbol index to ContextWorkspaceSymbolIndex&lt;Unit&gt;;
	/// a different index type makes the cast throw InvalidCastException. fmtObj gives node labels
	/// and fmtObj2Id gives node ids.
	/// </summary>
	internal string fmtObj(global::Vallavan.Syntax.ObjectReference oref)
	{
		return ((global::Vallavan.Index.ContextWorkspaceSymbolIndex<global::Microsoft.FSharp.Core.Unit>)context.SymbolIndex).FormatWithoutTypeName(oref);
	}

	internal string fmtObj2Id(global::Vallavan.Syntax.ObjectReference oref)
	{
		return ((global::Vallavan.Index.ContextWorkspaceSymbolIndex<global::Microsoft.FSharp.Core.Unit>)context.SymbolIndex).FormatToId(oref);
	}
}
