/*
 * View model for one open workspace window. It keeps the object index tree and its type,
 * design-area, search-text and property filters, the object on display with its flattened lines, a
 * debounced explorer search, per-object code-line marks, the view choice and the mirror sync
 * status. Nearly everything reaches the window, application, workspace and dialogs through
 * context, so context must be set before bindings read. Command properties build a fresh
 * FuncCommand on every read, so raising a command's name refreshes its enabled test. Filter
 * changes flow through RefreshObjectIndex, showing an object flows through the CurrentObject
 * setter, and messenger messages drive teardown and re-projection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shell;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Serilog;
using Serilog.Events;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Object;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Services.ModelContextProtocol;
using Vallavan.Services.ModelContextProtocol.Tools;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Notification;

    using Vallavan.Prism.Mvvm.Interfaces;
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Microsoft.FSharp.Core.SealedAttribute]
    public sealed partial class AppWorkspaceViewModel : TreeNodeViewModel, IRecipient<ObjectProjectionSettingChangedMessage>, IRecipient<LicenseChangedMessage>, IRecipient<WorkspaceClosingMessage>
    {
        /// <summary>
        /// Workspace host through which almost every member reaches the window, application,
        /// workspace, dialogs, notifications and symbol index. Members that dereference it throw
        /// while it is still null.
        /// </summary>
        internal IAppWorkspace context = null;
        /// <summary>
        /// Used for warnings when WPF scrolling fails and for the IsLogLevel checks.
        /// </summary>
        internal Serilog.ILogger logger = null;
        internal NotificationCollectionViewModel notifications = null;
        /// <summary>
        /// Object reference view models exposed to bindings as StorageObjects.
        /// </summary>
        internal ObservableCollection<ObjectReferenceViewModel> storage = null;
        /// <summary>
        /// Keyed by ObjectReference. Select looks objects up here, and it silently ignores a
        /// reference that is missing from it.
        /// </summary>
        internal Dictionary<ObjectReference, ObjectReferenceViewModel> storageMap = null;
        /// <summary>
        /// Top-level nodes of the object index tree, exposed as ObjectIndexRootNodes.
        /// </summary>
        internal ObservableCollection<ObservableTreeNode> objectIndexRootNodes = null;
        internal Dictionary<ObjectType, ObservableTreeNode> objectIndexTypeNodes = null;
        /// <summary>
        /// Pairs of an object type and its index node, in a fixed order. The reset, only-this-type
        /// and sort code iterate this list, so none of them touches a type that is absent from it.
        /// </summary>
        internal List<Tuple<ObjectType, ObservableTreeNode>> objectIndexTypeNodeOrder = null;
        /// <summary>
        /// Design areas that occur in the index. Some(area) marks a known area, and null (F# None)
        /// marks objects without one, which is what HasDesignAreaOther tests.
        /// </summary>
        internal HashSet<FSharpOption<DesignArea>> objectIndexDesignAreasPresent = null;
        /// <summary>
        /// One leaf per object reference. Its Count is the unfiltered object total, and
        /// SyncCurrentObjectIndexNode finds the current object's leaf here.
        /// </summary>
        internal Dictionary<ObjectReference, ObservableTreeNode> objectIndexLeafNodes = null;
        // One-off reveal: this leaf stays in the index even though the filters hide it.
        internal ObservableTreeNode objectIndexRevealedNode = null;
        internal ReadOnlyObservableCollection<ObjectTypeFilterRowViewModel> objectTypeFilterRows = null;
        /// <summary>
        /// Number of leaves the filters currently leave attached. IsObjectIndexNarrowed compares it
        /// with the leaf count.
        /// </summary>
        internal int objectIndexShownCount = 0;
        internal bool isObjectIndexExpanded = false;
        internal ReadOnlyObservableCollection<ObjectIndexColumnViewModel> objectIndexColumns = null;
        /// <summary>
        /// Raw search text for the object index. The setter reparses it into storageFilter, which
        /// ObjectIndexHidingFilters consults.
        /// </summary>
        internal string storageFilterExpression = "";
        internal ObjectFilter storageFilter = null;
        /// <summary>
        /// Property filters. Each flag that is true narrows the index in AcceptsPropertyFilters,
        /// and all three false means no property filtering.
        /// </summary>
        internal bool requiresTestCodeunits = false;
        internal bool requiresObsolete = false;
        internal bool requiresSingleInstance = false;
        /// <summary>
        /// Raw explorer search text as bound. explorerFilter holds the parsed form that is applied
        /// to the shown object.
        /// </summary>
        internal string explorerFilterExpression = "";
        internal ObjectFilter explorerFilter = null;

        // Last expression given to the object pipeline as a filter; the text box's 'if' chain fires once per keystroke, so this is what stops unchanged text reaching the object.
        internal string parsedExplorerFilterExpression = "";
        // Coalesces fast keystrokes into one object search - each text change restarts the wait.
        internal SearchDebouncer explorerSearchDebouncer;
        internal NavigatorViewModel navigator = null;
        internal ICollectionView navigatorView = null;

        /// <summary>
        /// Reference of the object on display. It is set through CurrentObjectReference so
        /// dependent notifications and the index sync run, or set directly when CurrentObject is
        /// cleared.
        /// </summary>
        internal ObjectReferenceViewModel currentObjectReference = null;

        /// <summary>
        /// Object on display. Null means no object, which disables the commands that test it.
        /// </summary>
        internal ObjectViewModel currentObjectView = null;
        /// <summary>
        /// Index leaf for the current object. It is null when there is no current object or when
        /// its reference has no leaf.
        /// </summary>
        internal ObservableTreeNode currentObjectIndexNode = null;

        /// <summary>
        /// Selection state of the object index tree. SelectedObjectIndexNode reads its selected
        /// field and writes through Select.
        /// </summary>
        internal ObjectIndexSelection objectIndexSelection = new ObjectIndexSelection();

        internal ITreeNode selectedNode = null;

        /// <summary>
        /// Flattened lines of the shown object, wrapped for binding. It is replaced by an empty
        /// view when the object is cleared.
        /// </summary>
        internal ListCollectionView currentObjectLines = null;
        // Number of tasks in flight across all objects - the ribbon progress indicator runs while it's positive.
        internal int workCount = 0;

        /// <summary>
        /// Released on workspace close. While it is non-null, the apply-filter commands are
        /// enabled.
        /// </summary>
        internal IDisposable operationStartedSubscription = null;
        internal ObservableCollection<UsageViewModel> usages = new ObservableCollection<UsageViewModel>();
        internal ICollectionView usageView = null;
        /// <summary>Code lines marked in the code view, keyed by object reference so the marks survive tab switching - absolute start index is the mark unit, it doesn't move when lines collapse.</summary>
        internal Dictionary<ObjectReference, HashSet<int>> markedCodeLines = new Dictionary<ObjectReference, HashSet<int>>();
        /// <summary>
        /// Starts on the start page. The first object shown moves it to PrismView, and later
        /// objects leave it as it is.
        /// </summary>
        internal PrismViewChoice prismViewChoice = PrismViewChoice.StartView;
        internal bool isStartPageEnabled = true;
        /// <summary>
        /// Closed when the workspace closes.
        /// </summary>
        internal McpWorkspaceProvider mcpWorkspaceProvider;
        /// <summary>The workspace's model-context-protocol host.</summary>
        internal IMcpHostService mcpHostService;
        internal ObservablePageCollection pages = null;
        /// <summary>
        /// Released on workspace close, together with the operation subscription.
        /// </summary>
        internal IDisposable settingsSubscription = null;
        /// <summary>
        /// True while the application's mirror synchronizer is processing this workspace's mirror.
        /// SynchronizationProgressVisibility follows it.
        /// </summary>
        internal bool isSynchronizing = false;
        internal bool isMirror;
        internal string synchronizationStatus = "";
        internal FSharpOption<MirrorUpdateStatus> mirrorUpdateStatus = null;

        [DebuggerHidden]
        public IAppWorkspace Context
        {
            get
            {
                
                return this.context;
            }
        }

        // Re-projects the object on display, restoring its context after a settings change.
        internal void ProjectShownObjectAgain()
        {
            // The context holds an F# option, where null is None. The pattern binds only when an
            // object is shown, so otherwise nothing happens.
            if (this.context.CurrentObjectReference is FSharpOption<ObjectReference> current)
            {
                ObjectReference reference = current.Value;
                // Delay defers the ProjectObjectAsync call until the workflow runs. StartImmediate
                // begins it on the calling thread, and this method does not await the result.
                FSharpAsync<Unit> projection = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => this.ProjectObjectAsync(reference)));
                FSharpAsync.StartImmediate(projection, null);
            }
        }

        public ObservablePageCollection Pages
        {
            [DebuggerHidden]
            get
            {
                
                return this.pages;
            }
        }

        public NotificationCollectionViewModel Notifications
        {
            [DebuggerHidden]
            get
            {
                
                return this.notifications;
            }
        }

        /// <summary>
        /// Read through the application on each access rather than cached here.
        /// </summary>
        public OperationsViewModel Operations
        {
            [DebuggerHidden]
            get
            {
                return context.Application.Operations;
            }
        }

        /// <summary>
        /// Counts one unit of in-flight work and returns a handle that ends it. For two overlapping
        /// tasks the count goes 1, 2, 1, 0, and the taskbar stays indeterminate until the last
        /// handle is disposed. The Rx disposable runs its action only once, so disposing a handle
        /// twice does not lower the count again.
        /// </summary>
        public IDisposable StartWork()
        {
            // Interlocked because work can start and end on different threads.
            int _ = Interlocked.Increment(ref this.workCount);
            // Marshal the ribbon update onto the UI thread - OnPropertyChanged's PropertyChanged handlers touch UI objects.
            System.Windows.Application.Current.Dispatcher.Invoke<Unit>(() =>
            {
                this.OnPropertyChanged("TaskBarProgressState");
                return null;
            });
            // Disposing decrements the same counter and raises the change on the UI thread again,
            // so the getter reads the new count.
            return Disposable.Create(() =>
            {
                int remaining = Interlocked.Decrement(ref this.workCount);
                System.Windows.Application.Current.Dispatcher.Invoke(() => this.OnPropertyChanged("TaskBarProgressState"));
            });
        }

        public TaskbarItemProgressState TaskBarProgressState
        {
            [DebuggerHidden]
            get
            {
                
                TaskbarItemProgressState result;
                // Any positive count shows an indeterminate bar and zero shows none. The bar never
                // reports a percentage.
                result = this.workCount > 0 ? TaskbarItemProgressState.Indeterminate : TaskbarItemProgressState.None;
                return result;
            }
        }

        public string StoragePath
        {
            [DebuggerHidden]
            get
            {
                
                // Casts the workspace to ObjectStore. A workspace of another type throws
                // InvalidCastException.
                return ((ObjectStore)this.context.Workspace).Address.ToString();
            }
        }
        
        public bool IsMirror
        {
            [DebuggerHidden]
            get
            {
                
                // Compares the store path's union tag with 4, the same test that
                // syncStatusIfThisMirrorAndSynching makes before reporting status.
                return this.context.ObjectStorePath.Tag == 4;
            }
        }

        public IMcpHostService McpHostService
        {
            [DebuggerHidden]
            get
            {
                
                return this.mcpHostService;
            }
        }


        public McpWorkspaceProvider McpWorkspaceProvider
        {
            [DebuggerHidden]
            get
            {
                
                return this.mcpWorkspaceProvider;
            }
        }

        public string StorageDescriptor
        {
            [DebuggerHidden]
            get
            {
                // Short label built from the folder or file name only. For a default folder named
                // Objects it yields Folder (Prism) - "Objects". The default branch casts to
                // ObjectTextFilePath, so any case not matched above throws InvalidCastException.
                ObjectStorePath path = this.context.ObjectStorePath;
                switch (path)
                {
                    case ObjectStorePath.DefaultObjectDirectoryPath folder:
                        return string.Concat("Folder (Prism) - \"", folder.Item.Name, "\"");
                    case ObjectStorePath.ReVisionObjectDirectoryPath folder:
                        return string.Concat("Folder (ReV) - \"", folder.Item.Name, "\"");
                    case ObjectStorePath.StarObjectDirectoryPath folder:
                        return string.Concat("Folder (*) - \"", folder.Item.Name, "\"");
                    case ObjectStorePath.MirrorPath mirror:
                        return string.Concat("Mirror - \"", mirror.Item1.DisplayName, "\"");
                    default:
                        return string.Concat("File - \"", ((ObjectStorePath.ObjectTextFilePath)path).Item.Name, "\"");
                }
            }
        }
        // Document title - includes the full path.
        public string FullStorageDescriptor
        {
            [DebuggerHidden]
            get
            {
                // Same cases as StorageDescriptor, but with full paths. A mirror shows its display
                // name in both.
                ObjectStorePath path = this.context.ObjectStorePath;
                switch (path)
                {
                    case ObjectStorePath.DefaultObjectDirectoryPath folder:
                        return string.Concat("Folder (Prism) - \"", folder.Item.FullName, "\"");
                    case ObjectStorePath.ReVisionObjectDirectoryPath folder:
                        return string.Concat("Folder (ReV) - \"", folder.Item.FullName, "\"");
                    case ObjectStorePath.StarObjectDirectoryPath folder:
                        return string.Concat("Folder (*) - \"", folder.Item.FullName, "\"");
                    case ObjectStorePath.MirrorPath mirror:
                        return string.Concat("Mirror - \"", mirror.Item1.DisplayName, "\"");
                    default:
                        return string.Concat("File - \"", ((ObjectStorePath.ObjectTextFilePath)path).Item.FullName, "\"");
                }
            }
        }

        public string WindowTitle {
            [DebuggerHidden]
            get
            {
                
                // The window title is the full descriptor, so two windows on folders with the same
                // name still differ by path.
                return this.FullStorageDescriptor;
            }
        }

        public ObservableCollection<ObjectReferenceViewModel> StorageObjects
        {
            [DebuggerHidden]
            get
            {
                
                return this.storage;
            }
        }

        public ObservableCollection<ObservableTreeNode> ObjectIndexRootNodes
        {
            [DebuggerHidden]
            get
            {
                
                return this.objectIndexRootNodes;
            }
        }

        public bool HasDesignAreaBaseApplication
        {
            [DebuggerHidden]
            get
            {
                
                // The set holds F# options, so each known area is checked as Some(area).
                return this.objectIndexDesignAreasPresent.Contains(FSharpOption<DesignArea>.Some(DesignArea.BaseApplication));
            }
        }

        public bool HasDesignAreaCountryRegion
        {
            [DebuggerHidden]
            get
            {
                
                return this.objectIndexDesignAreasPresent.Contains(FSharpOption<DesignArea>.Some(DesignArea.CountryRegion));
            }
        }

        public bool HasDesignAreaCustomer
        {
            [DebuggerHidden]
            get
            {
                
                return this.objectIndexDesignAreasPresent.Contains(FSharpOption<DesignArea>.Some(DesignArea.Customer));
            }
        }

        public bool HasDesignAreaPartner
        {
            [DebuggerHidden]
            get
            {
                
                return this.objectIndexDesignAreasPresent.Contains(FSharpOption<DesignArea>.Some(DesignArea.Partner));
            }
        }

        public bool HasDesignAreaOther
        {
            [DebuggerHidden]
            get
            {
                
                // Null is F# None, so this is true when some object in the index has no design
                // area.
                return this.objectIndexDesignAreasPresent.Contains(null);
            }
        }

        public string StorageFilterExpression
        {
            [DebuggerHidden]
            get
            {
                
                return this.storageFilterExpression;
            }
            [DebuggerHidden]
            set
            {
                string x = value;
                // Ordinal comparison with no trimming, so adding a trailing space still reparses
                // and refreshes.
                if (!String.Equals(x, this.storageFilterExpression)) {
                    this.storageFilterExpression = x;
                    this.storageFilter = ObjectFilter.Parse(this.storageFilterExpression);
                    // RefreshObjectIndex also drops a one-off revealed node.
                    this.RefreshObjectIndex();
                } 

                // Raised even when the text did not change.
                this.OnPropertyChanged("StorageFilterExpression");
            }
        }

        public ObjectFilter StorageFilter
        {
            [DebuggerHidden]
            get
            {
                
                return this.storageFilter;
            }
        }

        public NavigatorViewModel Navigator
        {
            [DebuggerHidden]
            get
            {
                
                return this.navigator;
            }
        }

        public ICollectionView NavigatorView
        {
            [DebuggerHidden]
            get
            {
                
                return this.navigatorView;
            }
        }

        public ObjectReferenceViewModel CurrentObjectReference
        {
            [DebuggerHidden]
            get
            {
                return this.currentObjectReference;
            }
            [DebuggerHidden]
            set
            {
                // SetAndThen is true only when the value changed. The command names are raised so
                // that bindings fetch new command objects whose enabled test sees the new
                // reference.
                if (this.SetAndThen<ObjectReferenceViewModel>(ref this.currentObjectReference, value, "CurrentObjectReference")) {
                    this.OnPropertyChanged("CurrentObjectPlaceholderLabel");
                    this.OnPropertyChanged("GoToPositionDialogCommand");
                    this.OnPropertyChanged("RevealCurrentNodeInObjectIndexCommand");
                    // Keeps the index leaf and its selection in step with the new reference.
                    this.SyncCurrentObjectIndexNode();
                } 
            }
        }

        public ObjectViewModel CurrentObject
        {
            [DebuggerHidden]
            get
            {
                
                return this.currentObjectView;
            }
            [DebuggerHidden]
            set
            {
                // Stored before the branches so that the code they call already sees the new
                // object.
                this.currentObjectView = value;
                if (value == null) {
                    // Clearing swaps in an empty view and nulls the reference field directly, so
                    // the CurrentObjectReference event is not raised here. The sync at the end
                    // still clears the index node.
                    this.CurrentObjectLines = new ListCollectionView(new List<TreeNodeViewModel>());
                    this.currentObjectView = null;
                    this.currentObjectReference = null;
                }
                else {
                    // Set through the property so that reference notifications and the index sync
                    // run.
                    this.CurrentObjectReference = value.Reference;

                    // Levels are applied before Flatten so that the flat list matches the object's
                    // expansion state.
                    value.ApplyLevels();
                    ImmutableArray<TreeNodeViewModel> lines = value.Flatten();
                    this.CurrentObjectLines = new ListCollectionView(lines);
                    // Scrolling back to the top is cosmetic. A missing frame or list, or any WPF
                    // exception, is logged as a warning and the object still opens.
                    try {
                        ListView objectsList = context.Window.FindInFrame<ListView>("RootContentFrame", "ObjectListView");
                        ScrollViewer scrollViewer = objectsList.FindVisualDescendant<ScrollViewer>();
                        if (scrollViewer != null) {
                            scrollViewer.ScrollToTopLeft();
                        }
                    }
                    catch (Exception exn) {
                        logger.Warning(exn, "WPF failure scrolling ObjectListView");
                    }
                    try {
                        // The null-conditional yields null when the Outline element is not found.
                        // The failure that follows is caught and logged, like the list view's.
                        FlatTreeView explorerTreeView = (FlatTreeView)context.Window.FindInFrame<FrameworkElement>("RootContentFrame", "Outline")?.FindName("ExplorerTreeView");
                        ScrollViewer scrollViewer = explorerTreeView.FindVisualDescendant<ScrollViewer>();
                        if (scrollViewer != null) {
                            scrollViewer.ScrollToVerticalOffset(0.0);
                        }
                    }
                    catch (Exception exn) {
                        logger.Warning(exn, "WPF failure scrolling ExplorerTreeView");
                    }
                    // A new object always opens unfiltered - the explorer search restarts with each text page.
                    this.ExplorerFilterExpression = "";
                    // Applies the cleared filter at once. If the previous text was, say, foo, the
                    // setter above also parsed the empty text and restarted the debouncer, so a
                    // debounced search follows this one.
                    this.currentObjectView.SetExplorerViewFilter(this.explorerFilter);
                    // Only the start page gives way, so a user on the source view stays there.
                    if (this.prismViewChoice.Equals(PrismViewChoice.StartView, LanguagePrimitives.GenericEqualityComparer)) {
                        this.SetViewChoice(PrismViewChoice.PrismView);
                    } 
                } 

                // Raised in both branches. The index sync runs here even when the
                // CurrentObjectReference setter has already done it.
                this.OnPropertyChanged("CurrentObject");
                this.OnPropertyChanged("CurrentObjectPlaceholderLabel");
                this.OnPropertyChanged("HasCurrentObject");
                this.OnPropertyChanged("GoToPositionDialogCommand");
                this.OnPropertyChanged("RevealCurrentNodeInObjectIndexCommand");
                this.SyncCurrentObjectIndexNode();
            }
        }

        /// <summary>
        /// Throws NullReferenceException when no reference is current, so it needs a current
        /// object.
        /// </summary>
        internal Tuple<ObjectReference, string> CurrentObjectInfo() =>
            new Tuple<ObjectReference, string>((ObjectReference)this.currentObjectReference.Reference, this.currentObjectReference.VersionList);

        public ITreeNode SelectedNode
        {
            [DebuggerHidden]
            get
            {
                
                return this.selectedNode;
            }
            [DebuggerHidden]
            set
            {
                this.Set<ITreeNode>(ref this.selectedNode, value, "SelectedNode");
            }
        }

        public void Select(ObjectReference reference)
        {
            // TryFind returns an F# option. A reference that is not in storageMap leaves the
            // selection unchanged.
            if (((IReadOnlyDictionary<ObjectReference, ObjectReferenceViewModel>)this.storageMap).TryFind(reference) is FSharpOption<ObjectReferenceViewModel> refVwmOption && refVwmOption is FSharpOption<ObjectReferenceViewModel> refVwmSome) {
                refVwmSome.Value.MarkSelected();
            } 
        }

        public ObservableTreeNode SelectedObjectIndexNode
        {
            [DebuggerHidden]
            get
            {
                
                return this.objectIndexSelection.selected;
            }
            [DebuggerHidden]
            set
            {
                this.objectIndexSelection.Select(value);
            }
        }

        internal void SyncCurrentObjectIndexNode()
        {
            // Null when there is no current reference or no leaf for it. The result is pushed into
            // the index selection even when it is null.
            this.currentObjectIndexNode = this.currentObjectReference is ObjectReferenceViewModel currentRef && this.objectIndexLeafNodes.TryGetValue(currentRef.ObjectReference, out ObservableTreeNode byRef) ? byRef : null;
            this.objectIndexSelection.Select(this.currentObjectIndexNode);
            this.OnPropertyChanged("CurrentObjectIndexNode");
        }

        public ListCollectionView CurrentObjectLines
        {
            [DebuggerHidden]
            get
            {
                
                return this.currentObjectLines;
            }
            [DebuggerHidden]
            set
            {
                this.Set<ListCollectionView>(ref this.currentObjectLines, value, "CurrentObjectLines");
            }
        }

        public string ExplorerFilterExpression
        {
            [DebuggerHidden]
            get
            {
                
                return this.explorerFilterExpression;
            }
            [DebuggerHidden]
            set
            {
                // Two checks guard the search. SetAndThen skips identical raw text, and the
                // trimmed comparison skips edits that only add or remove surrounding spaces.
                // Example: changing foo to foo plus a space raises the property change but neither
                // reparses nor searches.
                if (this.SetAndThen<string>(ref this.explorerFilterExpression, value, "ExplorerFilterExpression")) {
                    // Null text counts as empty.
                    string query = this.explorerFilterExpression?.Trim() ?? "";
                    if (!string.Equals(query, this.parsedExplorerFilterExpression)) {
                        this.parsedExplorerFilterExpression = query;
                        this.explorerFilter = ObjectFilter.Parse(query);
                        // No object loaded yet - the next CurrentObject setter applies the filter.
                        if (this.currentObjectView != null) {
                            // Stop followed by Start restarts the wait, so a search runs only
                            // after typing pauses for the timer's interval.
                            this.explorerSearchDebouncer.timer.Stop();
                            this.explorerSearchDebouncer.timer.Start();
                        }
                    }
                } 
            }
        }

        /// <summary>
        /// The token from the caller lets it cancel this search. StartImmediate starts the search
        /// on the calling thread and returns without awaiting it. A call while no object is shown
        /// is ignored.
        /// </summary>
        internal void RunExplorerSearch(CancellationTokenSource cts) {
            if (this.currentObjectView == null) {
                return;
            }
            FSharpAsync<Unit> search = this.currentObjectView.SetExplorerViewFilterAsync(this.explorerFilter, cts.Token, null);
            FSharpAsync.StartImmediate(search, null);
        }

        /// <summary>
        /// Returns a snapshot list, which is empty for an object with no marks. Its order follows
        /// the HashSet, not line order.
        /// </summary>
        public FSharpList<int> GetMarkedCodeLines(ObjectReference oref)
        {
            
            if (this.markedCodeLines.ContainsKey(oref)) {
                HashSet<int> marked = this.markedCodeLines[oref];
                return SeqModule.ToList(marked);
            } 

            return FSharpList<int>.Empty;
        }

        /// <summary>
        /// The set is created on first use and kept even after its last mark is removed. Add and
        /// Remove are idempotent, so marking twice is harmless, and CurrentObjectLines is raised
        /// either way so bound lines redraw.
        /// </summary>
        public void MarkCodeLine(ObjectReference oref, int absoluteStartIndex, bool mark) {
            
            HashSet<int> a;
            if (this.markedCodeLines.ContainsKey(oref)) {
                a = this.markedCodeLines[oref];
            }
            else {
                HashSet<int> b = new HashSet<int>();
                this.markedCodeLines[oref] = b;
                a = b;
            }
            // The mark flag picks Add or Remove, and their bool results are discarded.
            bool _ = mark ? a.Add(absoluteStartIndex) : a.Remove(absoluteStartIndex);
            this.OnPropertyChanged("CurrentObjectLines");
        }

        public bool IsCodeLineMarked(ObjectReference oref, int absoluteStartIndex)
        {
            
            // False when the object has no set or when the index is not in it.
            return ((IReadOnlyDictionary<ObjectReference, HashSet<int>>)this.markedCodeLines).TryFind(oref) is FSharpOption<HashSet<int>> marked && marked.Value.Contains(absoluteStartIndex);
        }

        /// <summary>Clear line marks - None removes all marks from all objects.</summary>
        public void ClearCodeLineMarkings(FSharpOption<ObjectReference> oref)
        {
            
            // None is null in F#, so a null argument wipes every object's marks at once.
            if (oref == null) {
                this.markedCodeLines.Clear();
            }
            else
            {
                // Walks the snapshot list by hand, so MarkCodeLine can change the set during the
                // loop. marked holds the current cell and node holds its tail, which is null only
                // past the empty list. For marks [3; 7]: unmark 3 and move to [7], then unmark 7
                // and move to []. The tail of [] is null, so the loop stops. An empty list ends at
                // once.
                ObjectReference sticky = oref.Value;
                FSharpList<int> marked = this.GetMarkedCodeLines(sticky);
                FSharpList<int> node = marked.TailOrNull;
                while (node != null)
                {
                    int head = marked.HeadOrDefault;
                    this.MarkCodeLine(sticky, head, false);
                    marked = node;
                    node = marked.TailOrNull;
                }
            }
        }

        public bool IsSynchronizing
        {
            [DebuggerHidden]
            get
            {
                
                return this.isSynchronizing;
            }
            [DebuggerHidden]
            set
            {
                // SynchronizationProgressVisibility follows this flag, so it is raised only when
                // the flag actually changed.
                if (this.SetAndThen<bool>(ref this.isSynchronizing, value, "IsSynchronizing")) {
                    this.OnPropertyChanged("SynchronizationProgressVisibility");
                } 
            }
        }

        public Visibility SynchronizationProgressVisibility
        {
            [DebuggerHidden]
            get
            {
                return this.isSynchronizing ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string SynchronizationStatus
        {
            [DebuggerHidden]
            get
            {
                
                return this.synchronizationStatus;
            }
            [DebuggerHidden]
            set
            {
                this.Set<string>(ref this.synchronizationStatus, value, "SynchronizationStatus");
            }
        }

        public void SynchronizationStatusUpdated()
        {
            // The synchronizer status is application-wide, and both helpers narrow it to this
            // workspace. Another mirror's sync therefore leaves this one idle with an empty
            // status.
            MirrorSyncStatus status = context.Application.MirrorSynchronizerStatus;
            this.IsSynchronizing = this.isThisMirrorAndSyncing(status);
            this.SynchronizationStatus = this.syncStatusIfThisMirrorAndSynching(status);
        }

        public FSharpOption<MirrorUpdateStatus> MirrorUpdateStatus {
            [DebuggerHidden]
            get
            {
                
                return this.mirrorUpdateStatus;
            }
            [DebuggerHidden]
            set
            {
                // MirrorHasUpdates, ReloadToolTip and ReloadCommand are all derived from this
                // value, so they are raised only on a real change.
                if (this.SetAndThen<FSharpOption<MirrorUpdateStatus>>(ref this.mirrorUpdateStatus, value, "MirrorUpdateStatus")) {
                    this.OnPropertyChanged("MirrorHasUpdates");
                    this.OnPropertyChanged("ReloadToolTip");
                    this.OnPropertyChanged("ReloadCommand");
                } 
            }
        }

        public bool MirrorHasUpdates
        {
            [DebuggerHidden]
            get
            {
                if (this.mirrorUpdateStatus is FSharpOption<MirrorUpdateStatus> updatesWrap) {
                    // None gives false. With a status present, tag 0 gives false and any other tag
                    // gives true.
                    return updatesWrap.Value.Tag != 0;
                }

                return false;
            }
        }

        public string ReloadToolTip
        {
            [DebuggerHidden]
            get
            {
                // Three texts: plain Reload when there is no status, one for tag 0 and one for any
                // other tag, matching MirrorHasUpdates.
                if (this.mirrorUpdateStatus is FSharpOption<MirrorUpdateStatus> statusWrap) {
                    if (statusWrap.Value.Tag != 0) {
                        return "Reload - new or changed objects have been downloaded from NAV";
                    }
                    return "Reload - the mirror has no new or changed objects";
                }
                return "Reload";
            }
        }

        public ICommand SettingsCommand
        {
            [DebuggerHidden]
            get
            {
                
                // Like the other command properties, each read builds a new command. This one is
                // always enabled.
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg274 =>
                            PrismCommands.ShowSettings(this.context.Window)
                        )
                    );
            }
        }

        public bool HasCurrentObject
        {
            [DebuggerHidden]
            get
            {
                
                ObjectViewModel o = this.currentObjectView;
                return o != null;
            }
        }

        public string CurrentObjectPlaceholderLabel
        {
            [DebuggerHidden]
            get
            {
                ObjectReferenceViewModel currentObjectReference = this.currentObjectReference;
                // The placeholder text shows only while no reference is current, and is empty once
                // one is.
                return currentObjectReference == null ? "Object" : "";
            }
        }

        public Visibility TestMenuVisibility
        {
            [DebuggerHidden]
            get
            {
                // Case-sensitive ordinal match on the active profile's short name. Any other name
                // hides the test menu.
                if (String.Equals(context.Application.ActiveProfile.Version.ProfileShortName, "DEV")) {
                    return Visibility.Visible;
                } else {
                    return Visibility.Collapsed;
                } 
            }
        }

        public void SetViewChoice(PrismViewChoice value) {
            // Raises the four derived view properties only on a real change. Example: choosing
            // PrismView while on StartView raises all four, and choosing it again raises none.
            if (this.SetAndThen<PrismViewChoice>(ref this.prismViewChoice, value, "SetViewChoice")) {
                this.OnPropertyChanged("IsPrismViewShown");
                this.OnPropertyChanged("IsSourceViewShown");
                this.OnPropertyChanged("PrismViewVisibility");
                this.OnPropertyChanged("SourceViewVisibility");
            } 
        }

        public bool IsPrismViewShown
        {
            [DebuggerHidden]
            get
            {
                
                // Uses F# structural equality on the union value.
                return this.prismViewChoice.Equals(PrismViewChoice.PrismView, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        public Visibility PrismViewVisibility
        {
            [DebuggerHidden]
            get
            {
                
                return this.IsPrismViewShown ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool IsSourceViewShown
        {
            [DebuggerHidden]
            get
            {
                
                return this.prismViewChoice.Equals(PrismViewChoice.SourceView, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        public Visibility SourceViewVisibility
        {
            [DebuggerHidden]
            get
            {
                
                return this.IsSourceViewShown ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public int TestInteger
        {
            [DebuggerHidden]
            get
            {
                
                return 2;
            }
        }

        public ICommand SelectStartViewCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg275 =>
                            this.SetViewChoice(PrismViewChoice.StartView)
                        )
                    );
            }
        }

        public ICommand SelectPrismViewCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg276 =>
                            this.SetViewChoice(PrismViewChoice.PrismView)
                        )
                    );
            }
        }

        public ICommand SelectSourceViewCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg277 =>
                            this.SetViewChoice(PrismViewChoice.SourceView)
                        )
                    );
            }
        }

        public ICommand GoToPositionDialogCommand
        {
            [DebuggerHidden]
            get
            {
                
                // Enabled only while an object is shown. The dialog gets the reference view model,
                // not the raw ObjectReference.
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg278 =>
                                this.currentObjectView != null
                            ),
                        FuncConvert.FromAction<object>(
                            _arg279 =>
                                this.context.DialogBox(Dialog.GoToPosition).Show(this.currentObjectReference)
                            )
                    );
            }
        }

        public ICommand GoToPrismPathDialogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg280 =>
                        {
                            // Uses the context's optional reference. When there is none, the
                            // command does nothing.
                            if (this.context.CurrentObjectReference is FSharpOption<ObjectReference> currentRef) {
                                this.context.DialogBox(Dialog.GoToPrismPath).Show(currentRef.Value);
                            }
                        }
                        )
                    );
            }
        }

        public ICommand SearchTextConstantsDialogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg281 =>
                            this.context.DialogBox(Dialog.SearchTextConstants).Show(this.context.Workspace)
                        )
                    );
            }
        }

        public ICommand SearchCodeLinesDialogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg281 =>
                            this.context.DialogBox(Dialog.SearchCodeLines).Show(this.context.Workspace)
                        )
                    );
            }
        }

        public ICommand SearchCodeLinesCurrentObjectDialogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    FuncCommand.New(
                        FuncConvert.FromAction<object>(
                            _arg282 =>
                            {
                                // Needs both a shown object and a context reference. The version
                                // list comes from the shown object and is passed as Some.
                                if (this.currentObjectView != null && this.context.CurrentObjectReference is FSharpOption<ObjectReference> currentRef) {
                                    this.context.DialogBox(Dialog.SearchCodeLinesCurrentObject).Show(
                                        Tuple.Create<ObjectReference, FSharpOption<string>>(currentRef.Value, FSharpOption<string>.Some(this.currentObjectView.Reference.VersionList)));
                                }
                            }
                            )
                        );
            }
        }

        public ICommand SearchPaletteCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    FuncCommand.New(
                        FuncConvert.FromAction<object>(
                            _arg283 =>
                                PrismCommands.ToggleSearchPalette(
                                    this.context.Window)
                            )
                        );
            }
        }

        public ICommand SearchPaletteModeCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    FuncCommand.New(
                        FuncConvert.FromAction<object>(
                            _arg284 =>
                                PrismCommands.CycleSearchPalette(this.context.Window)
                            )
                        );
            }
        }

        public ICommand PinnedSearchCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    FuncCommand.New(
                        FuncConvert.FromAction<object>(
                            _arg285 =>
                                PrismCommands.FocusSearchField(this.context.Window)
                            )
                        );
            }
        }

        public ICommand SaveAsDirectoryDefaultDialogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg286 =>
                            this.context.DialogBox(Dialog.SaveAsDirectoryDefault).Show(this.context.ObjectStorePath)
                        )
                    );
            }
        }

        public ICommand SaveAsDirectoryReVisionDialogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg287 =>
                            this.context.DialogBox(Dialog.SaveAsDirectoryReVision).Show(this.context.ObjectStorePath)
                        )
                    );
            }
        }

        public ICommand OpenStoragePathCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg288 =>
                            PrismCommands.OpenStoragePath(this.context.ObjectStorePath)
                        )
                    );
            }
        }

        public ICommand ReloadCommand
        {
            [DebuggerHidden]
            get
            {
                
                // Enabled only while MirrorHasUpdates is true. The dialog is given the whole
                // workspace.
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg289 =>
                                this.MirrorHasUpdates
                            ),
                        FuncConvert.FromAction<object>(
                            _arg290 =>
                                this.context.DialogBox(Dialog.SynchronizeMirror).Show(this.context.Workspace)
                            )
                    );
            }
        }

        public FuncCommand ObjectDiagnosticsCommand
        {
            [DebuggerHidden]
            get
            {
                
                // Enabled when the symbol index, cast to ContextWorkspaceSymbolIndex of Unit,
                // lists any object that failed to parse. A symbol index of another type throws on
                // the cast.
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg =>
                                ((ContextWorkspaceSymbolIndex<Unit>)this.context.SymbolIndex).ParseFailedObjects.Any()
                            ),
                        FuncConvert.FromAction<object>(
                            _arg =>
                                PrismCommands.ShowObjectDiagnostics(
                                    context.Window,
                                    this.context.SymbolIndex,
                                    this.context.CurrentObjectReference
                                )
                            )
                    );
            }
        }

        public bool HasParseErrors
        {
            [DebuggerHidden]
            get
            {
                
                // Same test as the enabled check of ObjectDiagnosticsCommand.
                return ((ContextWorkspaceSymbolIndex<Unit>)this.context.SymbolIndex).ParseFailedObjects.Any();
            }
        }

        public string ObjectDiagnosticsToolTipText
        {
            [DebuggerHidden]
            get
            {
                
                // Builds a command only to run its enabled test, so the text always matches
                // whether diagnostics can open.
                return this.ObjectDiagnosticsCommand.canExec.Invoke(null) ? "Show objects that failed to parse." : "All supported objects parsed OK - no errors to show.";
            }
        }

        public ICommand ShowControlPanelCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg291 =>
                            PrismCommands.ShowControlPanel()
                        )
                    );
            }
        }

        public ICommand ShowCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg292 =>
                            PrismCommands.ShowWindow(this.context.Window)
                        )
                    );
            }
        }

        public ICommand CloseCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg293 => {
                            // The title is read before closing because the window goes away.
                            // CanClose decides: on refusal nothing changes, and on consent the
                            // window closes, the application's count drops by one and the close is
                            // logged.
                            string title = this.context.WindowTitle;
                            bool resultObj = this.context.CanClose(default, true);
                            if (resultObj) {
                                this.context.Window.Close();
                                this.context.Application.ApplicationCount = this.context.Application.ApplicationCount - 1;
                                this.context.Logger.Information("Application closed - {title}.", title);
                            }
                        }
                        )
                    );
            }
        }

        public ICommand ForceCloseCommand
        {
            [DebuggerHidden]
            get
            {
                
                // Calls Close directly, without the CanClose check that CloseCommand makes.
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg294 =>
                            this.Close()
                        )
                    );
            }
        }

        /// <summary>
        /// Toggles a named grid column between narrow and wide. With max 400, a pixel width of 200
        /// is below 390, so the column opens to 400. A width of 395 is not below 390, so it shrinks
        /// to min. Star or auto widths always shrink to min, and a name that is not found or is not
        /// a ColumnDefinition does nothing.
        /// </summary>
        internal void ToggleGridColumn(string columnName, double min, double max) {
            object found = ((FrameworkElement)context.Window).FindName(columnName);
            if (TypeCasting.castAs<ColumnDefinition>(found) is ColumnDefinition column) {
                GridLength current = column.Width;
                // The 10-pixel slack treats a column dragged to almost max as already wide.
                if (current.GridUnitType == GridUnitType.Pixel && current.Value < max - 10.0) {
                    column.Width = new GridLength(max);
                } else {
                    column.Width = new GridLength(min);
                } 
            } 
        }

        public ICommand ToggleIndexGridColumnCommand
        {
            [DebuggerHidden]
            get
            {
                
                // The narrow width comes from settings, and the wide width is fixed at 400.
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg296 =>
                            this.ToggleGridColumn("ObjectSplitColumn", PrismSettings.Instance.ObjectIndexColumnMinWidth, 400.0)
                        )
                    );
            }
        }

        public ICommand ToggleExplorerGridColumnCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg295 =>
                            this.ToggleGridColumn("ExplorerSplitColumn", PrismSettings.Instance.OutlineColumnMinWidth, 400.0)
                        )
                    );
            }
        }

        public ICommand ChangeIndexExpansionStateCommand
        {
            [DebuggerHidden]
            get
            {
                
                // Re-applies expansion levels to the whole shown object. Disabled when no object
                // is shown.
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg308 =>
                                this.currentObjectView != null
                            ),
                        FuncConvert.FromAction<object>(
                            _arg309 =>
                                this.currentObjectView.ApplyLevels(captureAll: true, branchContainer: null, fromShallow: false)
                            )
                    );
            }
        }

        /// <summary>Object-index filters this object fails - empty when the tree shows it.</summary>
        internal FSharpList<ObjectIndexFilter> ObjectIndexHidingFilters(ObjectReferenceViewModel item) {
            PrismSettings settings = PrismSettings.Instance;
            // Filters are collected in a fixed order: search text, object type, design area, then
            // property filters, so describeAll always lists them the same way. Example: a hidden
            // codeunit that also fails the search gives [SearchText; ObjectType]. A hidden design
            // area is reported as IdRange.
            ListCollector<ObjectIndexFilter> hiding = default(ListCollector<ObjectIndexFilter>);
            // Tested against id and name, with null as the third argument.
            if (!this.storageFilter.Accept(item.Id, item.Name, null)) {
                hiding.Add(ObjectIndexFilter.SearchText);
            }
            if (!settings.IsObjectTypeShown(item.ObjectType)) {
                hiding.Add(ObjectIndexFilter.ObjectType);
            }
            if (!settings.IsDesignAreaShown(item.DesignArea)) {
                hiding.Add(ObjectIndexFilter.IdRange);
            }
            if (!this.AcceptsPropertyFilters(item)) {
                hiding.Add(ObjectIndexFilter.ObjectProperty);
            }
            return hiding.Close();
        }


        public ReadOnlyObservableCollection<ObjectTypeFilterRowViewModel> ObjectTypeFilterRows
        {
            [DebuggerHidden]
            get
            {
                
                return this.objectTypeFilterRows;
            }
        }

        /// <summary>The leaf count before the filters narrow the index - what ObjectIndexShownCount reports when nothing is narrowed.</summary>
        public int ObjectIndexObjectCount
        {
            [DebuggerHidden]
            get
            {
                
                return this.objectIndexLeafNodes.Count;
            }
        }

        public int ObjectIndexShownCount
        {
            [DebuggerHidden]
            get
            {
                
                return this.objectIndexShownCount;
            }
        }

        public bool IsObjectIndexNarrowed
        {
            [DebuggerHidden]
            get
            {
                
                // Example: 120 leaves with 80 shown is narrowed, while 120 of 120 is not.
                return this.objectIndexShownCount < this.objectIndexLeafNodes.Count;
            }
        }

        /// <summary>The leaves the tree is showing.</summary>
        public IEnumerable<ObservableTreeNode> ObjectIndexShownNodes
        {
            [DebuggerHidden]
            get
            {
                
                Dictionary<ObjectReference, ObservableTreeNode>.ValueCollection members = this.objectIndexLeafNodes.Values;
                // Lazy filter. Each enumeration re-checks IsAttached, so callers see the tree as
                // it is when they iterate, not as it was when they read the property.
                return SeqModule.Filter(
                    FuncConvert.FromFunc<ObservableTreeNode, bool>(node => node.IsAttached),
                    members);
            }
        }

        public bool IsObjectIndexExpanded
        {
            [DebuggerHidden]
            get
            {
                
                return this.isObjectIndexExpanded;
            }
            [DebuggerHidden]
            set
            {
                // Manual change check, so PropertyChanged is raised only when the value flips.
                if (value != this.isObjectIndexExpanded) {
                    this.isObjectIndexExpanded = value;
                    this.OnPropertyChanged("IsObjectIndexExpanded");
                } 
            }
        }

        public ReadOnlyObservableCollection<ObjectIndexColumnViewModel> ObjectIndexColumns
        {
            [DebuggerHidden]
            get
            {
                
                return this.objectIndexColumns;
            }
        }

        public FuncCommand ToggleObjectsExpandedCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg309 =>
                                true
                            ),
                        FuncConvert.FromAction<object>(
                            _arg310 =>
                                this.IsObjectIndexExpanded = !this.IsObjectIndexExpanded
                            )
                    );
            }
        }

        /// <summary>Whether any object type's or design area's filter is on, or a property filter is set.</summary>
        public bool HasObjectIndexFilter
        {
            [DebuggerHidden]
            get
            {
                PrismSettings settings = PrismSettings.Instance;
                // Short-circuits: true as soon as one type or design-area bucket is hidden. Only
                // otherwise does it fall back to the property flags.
                if (this.objectIndexTypeNodeOrder.Any(entry => !settings.IsObjectTypeShown(entry.Item1)) ||
                    this.ObjectIndexDesignAreaBuckets.Any(bucket => !settings.IsDesignAreaShown(bucket))) {
                    return true;
                }
                return this.HasPropertyFilter;
            }
        }

        public ICommand ResetObjectIndexFiltersCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg311 =>
                                true
                            ),
                        FuncConvert.FromAction<object>(
                            _arg312 =>
                            {
                                PrismSettings settings = PrismSettings.Instance;
                                // Shows every type and design-area bucket the index knows,
                                // persists once, then clears the property flags. Each flag setter
                                // refreshes the index if its flag was set, and the final refresh
                                // covers the case where none was.
                                foreach (Tuple<ObjectType, ObservableTreeNode> entry in this.objectIndexTypeNodeOrder) {
                                    settings.SetObjectTypeShown(entry.Item1, true);
                                }
                                foreach (FSharpOption<DesignArea> bucket in this.ObjectIndexDesignAreaBuckets) {
                                    settings.SetObjectDesignAreaShown(bucket, true);
                                }
                                settings.PersistPreference();
                                this.RequiresTestCodeunits = false;
                                this.RequiresObsolete = false;
                                this.RequiresSingleInstance = false;
                                this.RefreshObjectIndex();
                            }
                            )
                    );
            }
        }

        public ICommand OnlyObjectTypeCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            parameter =>
                                parameter is ObjectReferenceViewModel
                            ),
                        FuncConvert.FromAction<object>(
                            parameter =>
                            {
                                PrismSettings settings = PrismSettings.Instance;
                                ObjectReferenceViewModel item = (ObjectReferenceViewModel)parameter;
                                // Enabled only when the parameter is an ObjectReferenceViewModel.
                                // Each listed type stays shown only if it equals the item's type,
                                // so choosing a codeunit leaves only Codeunit shown.
                                foreach (Tuple<ObjectType, ObservableTreeNode> entry in this.objectIndexTypeNodeOrder) {
                                    settings.SetObjectTypeShown(entry.Item1, entry.Item1 == item.ObjectType);
                                }
                                settings.PersistPreference();
                                this.RefreshObjectIndex();
                            }
                            )
                    );
            }
        }

        internal void RefreshObjectIndex() {
            // Any filter change ends a one-off reveal. The revealed node is forgotten before the
            // filters are reapplied, so it is hidden again if the filters exclude it.
            this.objectIndexRevealedNode = null;
            this.ApplyObjectIndexFilters();
        }

        public void RefreshObjectSortOrder()
        {
            // Direction and key come from settings. Each type node's child view gets exactly one
            // sort description, replacing the old one.
            ListSortDirection sortDirection = PrismSettings.Instance.SortObjectsAscending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            foreach (Tuple<ObjectType, ObservableTreeNode> objectFunc_tuple in this.objectIndexTypeNodeOrder)
            {
                ObservableTreeNode node = objectFunc_tuple.Item2;
                node.ChildrenView.SortDescriptions.Clear();
                if (PrismSettings.Instance.SortObjectsByTopology)
                {
                    // The paths go through each node's Data, so they bind to the object view
                    // model's properties.
                    node.ChildrenView.SortDescriptions.Add(new SortDescription("Data.TopologicalSortOrderBottomUp", sortDirection));
                }
                else
                {
                    node.ChildrenView.SortDescriptions.Add(new SortDescription("Data.Id", sortDirection));
                }
                // Refresh makes the view re-sort with the new description.
                node.Refresh();
            }
        }

        public ICommand ApplyObjectSortCommand
        {
            [DebuggerHidden]
            get
            {
                
                return new FuncCommand(
                    FuncConvert.FromFunc<object, bool>(
                        _arg315 =>
                            true
                        ),
                    FuncConvert.FromAction<object>(
                        _arg316 =>
                            this.RefreshObjectSortOrder()
                        )
                    );
            }
        }

        public string ObjectSortDirectionArrow
        {
            [DebuggerHidden]
            get
            {
                // Ascending shows a downward arrow, and descending an upward one.
                return PrismSettings.Instance.SortObjectsAscending ? "\u2193" : "\u2191";
            }
        }

        public ICommand ApplyObjectTypeFiltersCommand
        {
            [DebuggerHidden]
            get
            {
                
                // Enabled only while the operation subscription exists. Persists the current
                // settings, then refreshes the index.
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg317 =>
                                this.operationStartedSubscription != null
                            ),
                        FuncConvert.FromAction<object>(
                            _arg318 =>
                            {
                                PrismSettings.Instance.PersistPreference();
                                this.RefreshObjectIndex();
                            }
                            )
                    );
            }
        }

        public ICommand ResetObjectTypeFiltersCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg319 =>
                                true
                            ),
                        FuncConvert.FromAction<object>(
                            _arg320 =>
                            {
                                // Shows every listed type, persists once, then refreshes. Design
                                // areas and property flags stay as they are.
                                foreach (Tuple<ObjectType, ObservableTreeNode> entry in this.objectIndexTypeNodeOrder) {
                                    PrismSettings.Instance.SetObjectTypeShown(entry.Item1, true);
                                }
                                PrismSettings.Instance.PersistPreference();
                                this.RefreshObjectIndex();
                            }
                            )
                    );
            }
        }

        public ICommand ApplyDesignAreaFiltersCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg321 =>
                                this.operationStartedSubscription != null
                            ),
                        FuncConvert.FromAction<object>(
                            _arg322 =>
                            {
                                PrismSettings.Instance.PersistPreference();
                                this.RefreshObjectIndex();
                            }
                            )
                    );
            }
        }

        public ICommand ResetDesignAreaFiltersCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg323 =>
                                true
                            ),
                        FuncConvert.FromAction<object>(
                            _arg324 =>
                            {
                                // Shows every design-area bucket, persists, then refreshes. Type
                                // and property filters are untouched.
                                foreach (FSharpOption<DesignArea> bucket in this.ObjectIndexDesignAreaBuckets) {
                                    PrismSettings.Instance.SetObjectDesignAreaShown(bucket, true);
                                }
                                PrismSettings.Instance.PersistPreference();
                                this.RefreshObjectIndex();
                            }
                            )
                    );
            }
        }

        /// <summary>Whether the current property filters keep an object.</summary>
        public bool AcceptsPropertyFilters(ObjectReferenceViewModel item) {
            // The flags combine with AND, and with none set every object passes. The test-codeunit
            // rule wants a codeunit with a non-blank subtype other than Normal, in any case.
            // Subtype Test passes, normal or blank fails, and a non-codeunit never passes.
            bool accepts = true;
            if (this.requiresTestCodeunits) {
                accepts = accepts && item.ObjectType == ObjectType.Codeunit && !String.IsNullOrWhiteSpace(item.SubType) && !String.Equals(item.SubType, "Normal", StringComparison.OrdinalIgnoreCase);
            } 

            if (this.requiresObsolete) {
                accepts = accepts && item.HasObsoleteState;
            } 

            if (this.requiresSingleInstance) {
                accepts = accepts && item.IsSingleInstance;
            } 

            return accepts;
        }

        /// <summary>Whether any property filter is set.</summary>
        public bool HasPropertyFilter
        {
            [DebuggerHidden]
            get
            {
                // True when any of the three flags is set.
                if (!this.requiresTestCodeunits) {
                    return this.requiresObsolete || this.requiresSingleInstance;
                } 

                return true;
            }
        }

        public bool RequiresTestCodeunits
        {
            [DebuggerHidden]
            get
            {
                return this.requiresTestCodeunits;
            }
            [DebuggerHidden]
            set
            {
                // Refreshes only on a real change, so setting the same value twice does no work.
                if (this.SetAndThen<bool>(ref this.requiresTestCodeunits, value, "RequiresTestCodeunits")) {
                    this.RefreshObjectIndex();
                } 
            }
        }

        public bool RequiresObsolete
        {
            [DebuggerHidden]
            get
            {
                return this.requiresObsolete;
            }
            [DebuggerHidden]
            set
            {
                if (this.SetAndThen<bool>(ref this.requiresObsolete, value, "RequiresObsolete")) {
                    this.RefreshObjectIndex();
                } 
            }
        }

        public bool RequiresSingleInstance
        {
            [DebuggerHidden]
            get
            {
                return this.requiresSingleInstance;
            }
            [DebuggerHidden]
            set
            {
                if (this.SetAndThen<bool>(ref this.requiresSingleInstance, value, "RequiresSingleInstance")) {
                    this.RefreshObjectIndex();
                } 
            }
        }

        public ICommand ResetPropertyFiltersCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg325 =>
                                true
                            ),
                        FuncConvert.FromAction<object>(
                            _arg326 =>
                            {
                                // Each setter refreshes only if its flag changed. Resetting with
                                // two flags on refreshes twice, and with none on not at all.
                                this.RequiresTestCodeunits = false;
                                this.RequiresObsolete = false;
                                this.RequiresSingleInstance = false;
                            }
                            )
                    );
            }
        }

        public void RevealCurrentObjectIndexNode() {
            // With no current reference there is nothing to reveal, and no message is shown.
            if (this.currentObjectReference == null) {
                return;
            }
            // Type, id and name joined by spaces, used in the notifications.
            string description = $"{this.currentObjectReference.Type} {this.currentObjectReference.IdText} {this.currentObjectReference.Name}";
            ObservableTreeNode node = this.currentObjectIndexNode;
            if (node is null)
            {
                // The object is current but has no index leaf.
                this.context.Notifications.NotifyInformation(description + " is not in the object index");
                return;
            }
            // Asks which filters hide the leaf. An empty list means it is already visible, and
            // only expand and select are needed.
            FSharpList<ObjectIndexFilter> hidingFilters = this.ObjectIndexHidingFilters((ObjectReferenceViewModel)node.Data);
            bool uncover = !hidingFilters.IsEmpty;
            if (uncover) {
                this.objectIndexRevealedNode = node;
                // Calls ApplyObjectIndexFilters rather than RefreshObjectIndex, because the latter
                // would clear the revealed node just set and the leaf would stay hidden.
                this.ApplyObjectIndexFilters();
                this.context.Notifications.NotifyInformation(
                    $"{description} is hidden by {ObjectIndexFilterModule.describeAll(hidingFilters)}",
                    "It stays in the object index until you change a filter.",
                    TimeSpan.FromSeconds(6.0));
            } 
            // Expands the leaf's ancestors, selects the leaf, then sends
            // RevealSelectedObjectIndexNodeMessage on this workspace's messenger.
            node.ExpandToReveal();
            this.objectIndexSelection.Select(node);
            PrismMessenger.Workspace(context.WorkspaceId).Send(new RevealSelectedObjectIndexNodeMessage());
        }

        public ObservableTreeNode CurrentObjectIndexNode
        {
            [DebuggerHidden]
            get
            {
                
                return this.currentObjectIndexNode;
            }
        }

        public ICommand RevealCurrentNodeInObjectIndexCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg327 =>
                                this.currentObjectIndexNode != null
                            ),
                        FuncConvert.FromAction<object>(
                            _arg328 =>
                                this.RevealCurrentObjectIndexNode()
                            )
                    );
            }
        }

        public ICommand HelpDialogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg329 =>
                            this.context.DialogBox(Dialog.Help).Show(null)
                        )
                    );
            }
        }

        public ICommand FeedbackDialogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg330 =>
                            PrismDialogs.FeedbackDialog(null).Show(null)
                        )
                    );
            }
        }


        public ICommand OpenLogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg335 =>
                            PrismCommands.OpenLogFile(this.context.Window)
                        )
                    );
            }
        }

        public ICommand OpenInMemoryLogCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg336 =>
                            PrismCommands.OpenInMemoryLog()
                        )
                    );
            }
        }

        public ICommand WipeLogFileCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg337 =>
                            PrismCommands.WipeLogFile()
                        )
                    );
            }
        }

        public ICommand ShowLogDirectoryCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg338 =>
                            PrismCommands.ShowLogDirectory(this.context.Window)
                        )
                    );
            }
        }

        public bool IsLogLevelInformation
        {
            [DebuggerHidden]
            get
            {
                
                // Reads the logger's current state on each access.
                return logger.IsEnabled(LogEventLevel.Information);
            }
        }

        public bool IsLogLevelVerbose
        {
            [DebuggerHidden]
            get
            {
                
                return logger.IsEnabled(LogEventLevel.Verbose);
            }
        }

        public bool IsLogLevelDebug
        {
            [DebuggerHidden]
            get
            {
                
                return logger.IsEnabled(LogEventLevel.Debug);
            }
        }

        public ICommand SetLogLevelCommand
        {
            [DebuggerHidden]
            get
            {
                
                // The parameter must be a boolean, and anything else throws on the unboxing cast.
                // The command is enabled only when the parameter differs from the verbose state:
                // with verbose on, true is disabled and false is enabled.
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            parameter =>
                                (bool)parameter != logger.IsEnabled(LogEventLevel.Verbose)
                            ),
                        FuncConvert.FromAction<object>(
                            parameter =>
                            {
                                bool enable = (bool)parameter;
                                // Title and label are read first so the notification and the log
                                // name this window and the chosen level.
                                string title = this.context.WindowTitle;
                                string label = PrismCommands.LogLevelLabel(enable);
                                this.context.ChangeLogLevel(enable);
                                this.context.Notifications.NotifyInformation($"{title} - log level set to {label}");
                                this.context.Logger.Information("Log level changed to {label}", label);
                            }
                            )
                    );
            }
        }

        public ICommand VersionCheckCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg341 =>
                            PrismCommands.VersionCheck()
                        )
                    );
            }
        }

        public ICommand ActivateLicenseCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg342 =>
                            PrismCommands.ActivateLicense(this.context.Window, this.context.DialogBox(Dialog.ActivateLicense))
                        )
                    );
            }
        }

        public ICommand SaveObjectDependenciesCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg343 =>
                            PrismCommands.SaveObjectDependencies(this.context.Window, this.context.Workspace)
                        )
                    );
            }
        }

        public ICommand SaveUnreferencedObjectsCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg344 =>
                            PrismCommands.SaveUnreferencedObjects(this.context.Window, this.context.Workspace)
                        )
                    );
            }
        }

        public ICommand SaveDuplicateIdViolationsCommand
        {
            [DebuggerHidden]
            get
            {
                
                return FuncCommand.New(
                    FuncConvert.FromAction<object>(
                        _arg345 =>
                            PrismCommands.SaveIdValuesViolatingUniqueConstraints(this.context.Workspace, this.context.Window)
                        )
                    );
            }
        }

        public bool IsDeveloperMode
        {
            [DebuggerHidden]
            get
            {
                
                return this.context.Application.HasDeveloperFeature;
            }
        }

        public ICommand SaveDependenciesCommand
        {
            [DebuggerHidden]
            get
            {
                
                // Developer-only. Enabled while the application has the developer feature, like
                // the commands that follow.
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg346 =>
                                this.context.Application.HasDeveloperFeature
                            ),
                        FuncConvert.FromAction<object>(
                            _arg347 =>
                                PrismCommands.SaveDependencies(this.context.Window, this.context.Workspace)
                            )
                    );
            }
        }

        public ICommand SaveNameResolutionCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg348 =>
                                this.context.Application.HasDeveloperFeature
                            ),
                        FuncConvert.FromAction<object>(
                            _arg349 =>
                                Debugging.PrismDebugging.saveNameResolution(this.context.CurrentObjectReference.Value, this.context.Workspace)
                            )
                    );
            }
        }

        public ICommand SaveObjectAstCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg350 =>
                                this.context.Application.HasDeveloperFeature
                            ),
                        FuncConvert.FromAction<object>(
                            _arg351 =>
                                Debugging.PrismDebugging.saveObjectAst(this.context.CurrentObjectReference.Value, this.context.Workspace)
                            )
                    );
            }
        }

        public ICommand SaveUsagesCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg352 =>
                                this.context.Application.HasDeveloperFeature
                            ),
                        FuncConvert.FromAction<object>(
                            _arg353 =>
                                PrismCommands.SaveUsages(this.context.Window)
                            )
                    );
            }
        }

        public ICommand ThrowExceptionCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg354 =>
                                this.context.Application.HasDeveloperFeature
                            ),
                        FuncConvert.FromAction<object>(
                            _arg355 =>
                                PrismCommands.ThrowException()
                            )
                    );
            }
        }

        public ICommand ShowApplicationVersionCommand
        {
            [DebuggerHidden]
            get
            {
                
                return
                    new FuncCommand(
                        FuncConvert.FromFunc<object, bool>(
                            _arg356 =>
                                this.context.Application.HasDeveloperFeature
                            ),
                        FuncConvert.FromAction<object>(
                            _arg357 =>
                                PrismCommands.ShowApplicationVersion()
                            )
                    );
            }
        }

        public ICommand GarbageCollectCommand
        {
            [DebuggerHidden]
            get
            {
                
                // This overload takes an enabled test and an async action.
                return FuncCommand.New(
                    FuncConvert.FromFunc<object, bool>(
                        _arg358 =>
                            this.context.Application.HasDeveloperFeature
                        ),
                    FuncConvert.FromFunc<object, FSharpAsync<Unit>>(
                        _arg359 =>
                            PrismCommands.garbageCollectAll()
                        )
                    );
            }
        }

        public static string PermissionDescription(string permissions)
        {
            // Maps each permission character to its caption and concatenates the captions in
            // order. For two characters, the result is the first one's caption followed by the
            // second's, and an empty string gives empty text. Every character needs a caption,
            // because a missing one makes Value fail.
            FSharpFunc<char, string> caption = FuncConvert.FromFunc<char, string>(ch => PermissionModule.captionForType(ch).Value);
            return SeqModule.Fold(
                FuncConvert.FromFunc<string, string, string>((text, next) => text + next),
                "",
                SeqModule.Map(caption, permissions.AsEnumerable()));
        }

        void IRecipient<WorkspaceClosingMessage>.Receive(WorkspaceClosingMessage message)
        {
            // Unregisters first so that no further messages reach a workspace being torn down. It
            // then releases the subscriptions and the MCP workspace.
            PrismMessenger.Workspace(this.context.WorkspaceId).Unregister(this);
            this.operationStartedSubscription.Dispose();
            this.settingsSubscription.Dispose();
            this.mcpWorkspaceProvider.CloseWorkspace();
            // Stops a running host in the background. FSharpAsync.Start queues it to the thread
            // pool, so this handler returns without waiting for the stop.
            if (this.mcpHostService.IsRunning) {
                FSharpAsync<Unit> stop = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(this.mcpHostService.StopAsync())));
                FSharpAsync.Start(stop, null);
            }
        }

        void IRecipient<LicenseChangedMessage>.Receive(LicenseChangedMessage message)
        {
            // IsDeveloperMode is re-raised, the index refreshed and the shown object projected
            // again, since each may depend on the license.
            this.OnPropertyChanged("IsDeveloperMode");
            this.RefreshObjectIndex();
            this.ProjectShownObjectAgain();
        }

        void IRecipient<ObjectProjectionSettingChangedMessage>.Receive(ObjectProjectionSettingChangedMessage message)
        {
            // Only re-projects; the index and filters are unchanged.
            this.ProjectShownObjectAgain();
        }

        internal int pageVisualOrder(PrismPageKind kind)
        {
            // Sort key for page tabs: Start 0, Prism 1, Source 2, Dependencies 3, Log 4. Any other
            // kind gets 99 and sorts last.
            switch (kind)
            {
                case PrismPageKind.Prism:
                    return 1;
                case PrismPageKind.Start:
                    return 0;
                case PrismPageKind.Source:
                    return 2;
                case PrismPageKind.Dependencies:
                    return 3;
                case PrismPageKind.Log:
                    return 4;
                default:
                    return 99;
            }
        }

        internal bool isThisMirrorAndSyncing(MirrorSyncStatus mss)
        {
            // True only for the processing case whose second item names this workspace's mirror,
            // as checked by IsMirror.
            return mss is MirrorSyncStatus.MirrorSyncStatusProcessing processing && this.context.ObjectStorePath.IsMirror(processing.Item2);
        }

        internal string syncStatusIfThisMirrorAndSynching(MirrorSyncStatus mss)
        {
            // Applies the same tag 4 test as IsMirror, then the same processing-and-this-mirror
            // check, and returns empty text otherwise. ToShortString is given Some(false) as its
            // option.
            if (this.context.ObjectStorePath.Tag == 4) {
                if (mss is MirrorSyncStatus.MirrorSyncStatusProcessing processing && this.context.ObjectStorePath.IsMirror(processing.Item2)) {
                    return mss.ToShortString(FSharpOption<bool>.Some(false));
                }
                return "";
            }
            return "";
        }
    }
}
