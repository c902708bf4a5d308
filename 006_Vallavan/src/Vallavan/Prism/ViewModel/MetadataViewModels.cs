using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.ALParser.Common;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Workspace;
using Vallavan.FileSystem;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel {

    using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

    using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Index.Symbol;
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    [Serializable]
    [Sealed]
    public sealed partial class CompilationUnitViewModel : ViewModel {
        public CompilationUnitViewModel(IWorkspaceService workspaceService, WeakReference<WorkspaceViewModel> workspace, CompilationUnitFile cuf) {
            this.workspaceService = workspaceService;
            this.workspace = workspace;
            this.cuf = cuf;
        }

        internal IWorkspaceService workspaceService;
        internal WeakReference<WorkspaceViewModel> workspace;
        internal CompilationUnitFile cuf;
        internal Lazy<string> sourceCode;

        /// <summary>
        /// Null when the unit failed to parse or declares no namespace; otherwise the name is
        /// wrapped for display.
        /// </summary>
        public NamespaceNameViewModel Namespace => cuf.CompilationUnit.IsOk ? cuf.CompilationUnit.ResultValue.Namespace is not null ? NamespaceNameViewModel.Of(workspaceService, cuf.CompilationUnit.ResultValue.Namespace.Value) : null : null;
        /// <summary>
        /// A unit that failed to parse shows an empty list of usings, not an error.
        /// </summary>
        public ImmutableArray<NamespaceNameViewModel> Usings => cuf.CompilationUnit.IsOk ? cuf.CompilationUnit.ResultValue.Usings.Select(@using => NamespaceNameViewModel.Of(workspaceService, @using)).ToImmutableArray() : [];
        public string GroupName => cuf.Filestamp.Path.LastName.ToString();
        public string Path => cuf.Filestamp.Path.Name;
        public FilePath FilePath => cuf.Filestamp.Path;
        public Uri FileUri => ((IWorkspaceFileScope)workspaceService.Workspace).FileProvider.GetFileUri(cuf.Filestamp.Path);
        public bool IsSymbolSource => cuf.Type.Equals(CompilationUnitType.SymbolReference) || cuf.Type.Equals(CompilationUnitType.SymbolReferenceObject);
        /// <summary>
        /// A parse failure lists every parse error's message joined by "; ". No exception gives an
        /// empty string, and any other exception gives its own message.
        /// </summary>
        public string ShortMessage => this.Exception switch
        {
            AlParseException alparseexception => string.Join("; ", alparseexception.ParseErrors.Select(err => err.Message())),
            null => "",
            var ex => ex.Message
        };

        /// <summary>
        /// A parse error on the unit itself wins over an index error for the same file. "Ok" is
        /// shown only when neither exists.
        /// </summary>
        public string Message => this.cuf.CompilationUnit switch
        {
            { IsError: true, ErrorValue: var err } => err switch
            {
                AlParseException alparseexception => string.Join("; ", alparseexception.ParseErrors.Select(parseError => parseError.Message())),
                var ex => ex.Message
            },
            _ => this.Exception switch { null => "Ok", var ex => ex.Message }
        };
        /// <summary>
        /// Error source, in order: the unit's own parse error, then any error the symbol index
        /// recorded for this file path, else null.
        /// </summary>
        public Exception Exception => this.cuf.CompilationUnit switch
        {
            { IsError: true, ErrorValue: var err } => err,
            { ResultValue: var info } => this.workspaceService.Symbols.TryGetIndexFileError(info.Filestamp.Path) is { } error ? error.Value : null
        };
        /// <summary>
        /// Follows the same rule as Exception but only tests for presence, so the index error value
        /// is never unwrapped.
        /// </summary>
        public bool HasException => this.cuf.CompilationUnit switch
        {
            { IsError: true, ErrorValue: _ } => true,
            { ResultValue: var info } => this.workspaceService.Symbols.TryGetIndexFileError(info.Filestamp.Path) is not null
        };
        public bool HasConversionException => this.Exception is AlParseException;
        public ModuleDefinitionViewModel Module
        {
            get
            {
                var moduleId = this.workspaceService.Symbols.TryGetCompilationUnitModule(this.cuf.Filestamp.Path);
                // Null when the symbol index has no module for this file path.
                return moduleId == null ? null : this.workspace.Value.GetModuleDefinitionOrDefault(moduleId.Value);
            }
        }
        public ModuleSourceType ModuleSourceType => this.Module.sourceType;
        public string ModulePublisher => this.Module == null ? "Not associated with a module" : this.Module.moduleDefinition.Publisher;
        public string ModuleName => this.Module == null ? "Not associated with a module" : this.Module.moduleDefinition.Name;
        public string DiagnosticMessage => this.Exception is { } err ? err.Message : null!;
        /// <summary>
        /// The message is checked first and the diagnostic text only when it does not match. Both
        /// checks ignore case.
        /// </summary>
        public bool Matches(string filterText) => this.Message.Contains(filterText, StringComparison.OrdinalIgnoreCase)
                                               ? true 
                                               : this.DiagnosticMessage?.Contains(filterText, StringComparison.OrdinalIgnoreCase) == true;
        /// <summary>
        /// Only the unit's own parse result sets the colour, so a file with only an index error
        /// still uses the primary text brush.
        /// </summary>
        public SolidColorBrush DiagnosticColor => (this.cuf.CompilationUnit.IsOk
                                                       ? SkinResources.LookupAs<SolidColorBrush>("TextFillColorPrimaryBrush")
                                                       : SkinResources.LookupAs<SolidColorBrush>("SystemFillColorCriticalBrush"));
        public string SourceCode => this.sourceCode.Value;
        public TextBlock SourceCodeUI
        {
            get
            {
                // The source is read through the lazy field, so the first call here or to
                // SourceCode loads it once.
                var source = this.sourceCode.Value; var code = new TextBlock();
                switch (this.Exception)
                {
                    // Only the first parse error splits the text. Other parse errors and non-parse
                    // exceptions show the source unstyled.
                    case AlParseException alparseexception:
                        var err = alparseexception.ParseErrors.Head;
                        int pos = err.Position();
                        // Positions 0 and 1 show the whole source as plain text. For example, with
                        // position 10, characters 0 to 9 are dimmed and the text from index 10
                        // onward keeps the normal colour.
                        if (pos > 1)
                        {
                            // The text before the error position uses the tertiary brush so the
                            // failing point stands out.
                            var (prefix, postfix) = (source[..pos], source[pos..]);
                            var prefrun = new Run();
                            prefrun.Foreground = SkinResources.LookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                            prefrun.Text = prefix;
                            var postrun = new Run();
                            postrun.Text = postfix;
                            code.Inlines.Add(prefrun);
                            code.Inlines.Add(postrun);
                        }
                        else code.Text = source;
                        break;
                    default:
                        code.Text = source;
                        break;
                }
                return code;
            }
        }
        /// <summary>
        /// Always enabled. It copies the diagnostic message of the current exception at the moment
        /// of the call.
        /// </summary>
        public ICommand CopyDiagnosticErrorToClipboardCommand => new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => true), 
                                                                                 FuncConvert.FromAction<object>(_ => 
                                                                                 { Clipboard.SetText(this.DiagnosticMessage); }));
    }
    /// <summary>
    /// Base for nodes in the object index tree: modules, object types and objects. It holds the
    /// pin, search and acceptance flags that decide whether a node stays visible.
    /// </summary>
    [Serializable]
    [AbstractClass]
    public abstract class ObjectIndexNodeViewModel : TreeNodeViewModel {
        /// <summary>
        /// A missing children level descriptor marks a leaf. ApplyExpansion only populates children
        /// when a descriptor is present.
        /// </summary>
        public ObjectIndexNodeViewModel(IObjectIndexViewModelContext context, FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor)  {
            this.context = context;
            this.childrenLevelDescriptor = childrenLevelDescriptor;
        }
        /// <summary>
        /// A node created under an object shares that object's context and keeps the object as its
        /// owner.
        /// </summary>
        public ObjectIndexNodeViewModel(ObjectViewModel parent, FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor) :
            this(parent.context, childrenLevelDescriptor) {
            this.@object = parent;
        }

        internal IObjectIndexViewModelContext context;
        internal FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor;
        internal ObjectViewModel @object;
        internal bool isPinned;
        public abstract string Name { get; }
        internal bool isIncludedStep;
        internal bool hasSearchText;
        internal bool isAccepted;
        public abstract bool NodeMatches(string searchText, StringComparison stringComparison);

        public bool IsObject => this is ObjectNodeObjectIndexViewModel;

        public IEnumerable<ObjectIndexNodeViewModel> NodeChildren =>
            this.readOnlyChildren.Cast<ObjectIndexNodeViewModel>();

        /// <summary>
        /// Type (classification) and module levels sort on the node's own properties. The object
        /// level sorts through the "ObjectReference." prefix, so its sort paths resolve on the
        /// referenced object.
        /// </summary>
        public static void SetupChilrenView(ICollectionView view, IndexLevelDescriptor viewLevelDescriptor)
        {
            IndexSortDescriptor sortDescriptor = viewLevelDescriptor.Sort;
            IndexLevel level = viewLevelDescriptor.Level;
            FSharpList<SortDescription> sortDescriptions =
                level.IsType || level.IsModule
                    ? sortDescriptor.ToSortDescriptions(level, null)
                    : sortDescriptor.ToSortDescriptions(level, FSharpOption<string>.Some("ObjectReference."));
            foreach (var description in sortDescriptions)
            {
                view.SortDescriptions.Add(description);
            }
        }

        internal ICollectionView childrenView;
        public ICollectionView ChildrenView {
            set => this.Set(ref this.childrenView, value, "ChildrenView"); 
        }
        public bool IsPinned {
            set {
                // When exactly one node is pinned, unpinned nodes are switched back on before this
                // change applies, so the view does not go empty.
                if (this.context.Pinned.Count == 1 && !this.context.IncludeUnpinned) this.context.IncludeUnpinned = true;
                // The path acceptance is read before the flag changes, so the code afterwards can
                // tell whether pinning changed what is shown.
                var prevIsPathAccepted = !this.IsPathAccepted;
                if (this.SetAndThen(ref this.isPinned, value, "IsPinned")) {
                    // IsPathAccepted depends on isPinned, so bindings on it are told to refresh
                    // after a real change.
                    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsPathAccepted"));
                    // The context's Pinned set is updated only when the value actually changed,
                    // which keeps a node from being added twice.
                    if (this.isPinned)
                        this.context.Pinned.Add(this);
                    else 
                        this.context.Pinned.Remove(this);
                    // Only pinning triggers a view rebuild. Unpinning relies on the property
                    // notifications alone.
                    if (!prevIsPathAccepted && this.isPinned)
                        this.context.InvalidateView();
                }
            }
        }
        public bool HasSearchText {
            set => this.Set(ref this.hasSearchText, value, "HasSearchText");
        }
        public bool IsAccepted {
            set {
                if (this.SetAndThen(ref this.isAccepted, value, "IsAccepted")) {
                    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsPathAccepted"));
                }
            }
        }

        internal bool hasPinnedDescendantOrAcceptedObjectDescendant;
        public bool HasPinnedDescendantOrAcceptedObjectDescendant {
            set {
                if (this.SetAndThen(ref this.hasPinnedDescendantOrAcceptedObjectDescendant, value, "HasPinnedDescendantOrAcceptedObjectDescendant")) {
                    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsPathAccepted"));
                }
            }
        }
        /// <summary>
        /// A pinned node is always accepted. Otherwise an object node needs its own match, and any
        /// other node needs a pinned descendant or an accepted object descendant.
        /// </summary>
        public bool IsPathAccepted =>
            (this.isPinned ? 
                true : (this is ObjectNodeObjectIndexViewModel ? 
                            this.isAccepted : this.hasPinnedDescendantOrAcceptedObjectDescendant));
        public bool IsIncludedStep {
            set => this.Set(ref this.isIncludedStep, value, "IsIncludedStep"); 
        }

        /// <summary>
        /// Walks down the path from this node by child names, then expands or collapses at the end
        /// of the path. The command is decremented once for each node it expands or collapses.
        /// </summary>
        public void ApplyExpansion(ExpansionCommand command)
        {
            void explore(ObjectIndexNodeViewModel node, ExpansionPath path)
            {
                if (path.IsTerminal) {
                    // Pinned nodes are neither expanded nor descended into when the command
                    // expands.
                    if (command.IsExpand && !node.isPinned) {
                        var levels = command.levels;
                        if (!node.isExpanded)
                            node.isExpanded = true;
                        // Expansion recurses into every existing child with a terminal path, so
                        // the whole loaded subtree opens. Children are not populated here.
                        foreach (var child in node.children) {
                            explore((ObjectIndexNodeViewModel)child, ExpansionPath.Terminal);
                        }
                        if (levels > 5)
                            Console.WriteLine($"[INTERNAL] Increment search limit for number of expansion levels from {levels} to {levels + 5}");
                        command.Decrement();
                    } else if (command.IsCollapse) {
                        // Collapse affects only the node at the end of the path. Its descendants
                        // keep their expanded state.
                        node.isExpanded = false;
                        command.Decrement();
                    }
                } else if (path.IsExpand) {
                    var head = path.HeadOrDefault;
                    var tail = path.TailOrNull;

                    // Children are built on demand only when none exist yet and the node has a
                    // level descriptor. Leaf nodes are never populated.
                    if (node.children.Count == 0 && node.childrenLevelDescriptor != null)
                        node.populate();

                    // Every child whose name equals the path head is followed, so children with
                    // the same name are all explored.
                    foreach (var child in node.children) {
                        var childNode = (ObjectIndexNodeViewModel)child;
                        if (childNode.Name == head) {
                            explore(childNode, tail);
                        }
                    }
                }
            }
            // When the command yields no path for this node, nothing changes.
            FSharpOption<ExpansionPath> expansionPath = command.WithPath(this);
            if (expansionPath != null) {
                explore(this, expansionPath.Value);
            }
        }
        public ICommand ToggleIsPinnedCommand =>
            FuncCommand.New(FuncConvert.FromAction<object>(_ => { this.IsPinned = !this.isPinned; }));
    }
    [Serializable]
    [Sealed]
    public sealed partial class ModuleNodeObjectIndexViewModel : ObjectIndexNodeViewModel {
        public ModuleNodeObjectIndexViewModel (
            ModuleDefinitionViewModel moduleDef,
            IObjectIndexViewModelContext context,
            FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor
            ) : base (context, childrenLevelDescriptor) {
            this.moduleDef = moduleDef;
            // This class declares its own context field, hiding the base one, so both are assigned
            // here.
            this.context = context;
        }

        internal ModuleDefinitionViewModel moduleDef;
        internal new IObjectIndexViewModelContext context;
        public override string Name => this.moduleDef.moduleDefinition.Name;
        /// <summary>
        /// The module's position in a bottom-up topological ordering of modules from the symbol
        /// index.
        /// </summary>
        public int ModuleSortOrder =>
            this.context.WorkspaceService.Symbols.TopologicalSortOrder(this.moduleDef.moduleDefinition.Id, TopologicalDirection.BottomUp);
        public string ModulePublisherName => this.moduleDef.moduleDefinition.Publisher;
        public string ModuleName => this.moduleDef.moduleDefinition.Name;

        public override void OnSelect() { 
            this.context.WorkspaceService.SelectModule(this.moduleDef.moduleDefinition.Id);
        }


    }
    [Serializable]
    [Sealed]
    public sealed class ObjectTypeNodeObjectIndexViewModel : ObjectIndexNodeViewModel {
        public ObjectTypeNodeObjectIndexViewModel(
            ObjectType objectType,
            string name,
            IObjectIndexViewModelContext context,
            FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor
        ) : base(context, childrenLevelDescriptor) {
            this.objectType = objectType;
            this.name = name;
        }

        internal ObjectType objectType;
        public ObjectType ObjectType => this.objectType;
        internal string name;
        public int TypeSortOrder => this.objectType.SortOrder();
        public override string Name => this.name;
        /// <summary>
        /// Matches on any substring of the type name, using the comparison the caller passes in.
        /// </summary>
        public override bool NodeMatches(string searchText, StringComparison stringComparison) 
            => this.name.AsSpan().Contains(searchText.AsSpan(), stringComparison);
    }
    [Serializable]
    [Sealed]
    public sealed partial class ObjectNodeObjectIndexViewModel : ObjectIndexNodeViewModel {
        public ObjectNodeObjectIndexViewModel (
            ObjectReferenceViewModel objectRef,
            IObjectIndexViewModelContext context
            ) : base (context, null) {
            this.objectRef = objectRef;
        }

        internal ObjectReferenceViewModel objectRef;

        /// <summary>
        /// Reading the lazy symbol may resolve it here. An unresolved symbol never matches.
        /// </summary>
        public bool HasSymbol(int objectSymbol) {
            switch (this.objectRef.lazySymbol.Value) {
                case { IsSome: true } sym:
                    return sym.Value == objectSymbol;
                default:
                    return false;
            }
        }
        public override string Name => this.objectRef.name;
    }
    [Serializable]
    [Sealed]
    public sealed class ViewPropertyFilterViewModel : PropertyViewModel {
        public ViewPropertyFilterViewModel(string propertyId, string name, string description, Type valueType, Func<object, object> applyValue, Func<UIElement> getField, Func<UIElement> getValue)
            : base(propertyId, name, description, valueType, applyValue) {
        }

        internal bool cached;

        internal Lazy<UIElement> fieldUI;
        public UIElement FieldUI {
            get => this.fieldUI.Value;
        }

        internal Lazy<UIElement> valueUI;
        public UIElement ValueUI {
            get => this.valueUI.Value;
        }
        /// <summary>
        /// Clears the children and marks the filter cached. Snapshot repeats this only while
        /// nothing is cached.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            this.cached = true;
        }
        public void Snapshot()
        {
            if (!this.cached) {
                this.Update();
            }
        }
    }
    [Serializable]
    [Sealed]
    public sealed partial class NamespaceUsingViewModel : ViewModel, INamespaceElementViewModel {
        public NamespaceUsingViewModel(
            NamespaceViewModel @using,
            IWorkspaceService workspaceService
        ) {
            this.workspaceService = workspaceService;
            this.@using = @using;
        }

        internal IWorkspaceService workspaceService;
        internal NamespaceViewModel @using;
        internal NamespaceCollectionViewModel context;
        public NamespaceViewModel Namespace => this.@using;
        /// <summary>
        /// Selects the target namespace in the collection held as context. The target must be
        /// present in that collection's map.
        /// </summary>
        public ICommand DetailsCommand =>
            FuncCommand.New(FuncConvert.FromAction<object>(_ => {
                this.context.Select(this.@using.name.nsName);
            }));
    }
    [Serializable]
    [Sealed]
    public sealed partial class NamespaceUsageViewModel : ViewModel, INamespaceElementViewModel {
        public NamespaceUsageViewModel(
            NamespaceViewModel usage,
            IWorkspaceService workspaceService
        ) {
            this.workspaceService = workspaceService;
            this.usage = usage;
        }

        internal IWorkspaceService workspaceService;
        internal NamespaceViewModel usage;
        internal NamespaceCollectionViewModel context;
        public NamespaceViewModel Namespace => this.usage;
        public ICommand DetailsCommand =>
            FuncCommand.New(FuncConvert.FromAction<object>(_ => {
                this.context.Select(this.usage.name.nsName);
            }));
    }
    [Serializable]
    [Sealed]
    public sealed partial class NamespaceViewModel : ViewModel, INamespaceElementViewModel {
        public NamespaceViewModel(
            NamespaceNameViewModel name,
            FSharpOption<ModuleDefinitionViewModel> moduleScope,
            IWorkspaceService workspaceService
        ) {
            this.name = name;
            this.moduleScope = moduleScope;
            this.workspaceService = workspaceService;
        }
        public NamespaceName NamespaceName => this.name.nsName;
        public NamespaceViewModel Namespace => this;

        internal IWorkspaceService workspaceService;
        internal NamespaceNameViewModel name;
        internal FSharpOption<ModuleDefinitionViewModel> moduleScope;
        internal NamespaceCollectionViewModel subnamespaces;
        internal NamespaceCollectionViewModel usings;
        internal NamespaceCollectionViewModel usages;
        internal NamespaceObjectCollectionViewModel objects;

        public ICommand NavigateCommand =>
            FuncCommand.New(FuncConvert.FromAction<object>(_ => {
            })
            );
    }
    [Serializable]
    [Sealed]
    public sealed class NamespaceCollectionViewModel : ViewModel {
        /// <summary>
        /// The map and the list hold the same items, keyed by full namespace name. A duplicate name
        /// in the list throws from Dictionary.Add.
        /// </summary>
        public NamespaceCollectionViewModel(List<INamespaceElementViewModel> list) {
            this.items = new ObservableCollection<INamespaceElementViewModel>(list);
            this.itemsView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.items);
            // The filter matches on the local name only and ignores case. With no search
            // expression every item passes.
            this.itemsView.Filter = (item => { var item2 = (INamespaceElementViewModel)item;

                            return this.hasSearchExpression ?
                                   item2.Namespace.name.nsName.LocalName.Contains(this.searchExpression, StringComparison.OrdinalIgnoreCase)
                                  : true;
                        });
            this.map = new Dictionary<NamespaceName, INamespaceElementViewModel>();
            foreach (var item in list) {
                this.map.Add(item.Namespace.name.nsName, item);
            }
        }

        internal string searchExpression;
        internal bool hasSearchExpression = false;
        public bool HasSearchExpression {
            get => this.hasSearchExpression;
            internal set => this.hasSearchExpression = value;
        }
        public string SearchExpression => this.searchExpression;

        internal INamespaceElementViewModel selectedItem;
        internal ObservableCollection<INamespaceElementViewModel> items = null!;
        internal ListCollectionView itemsView = null!;
        internal Dictionary<NamespaceName, INamespaceElementViewModel> map = null!;

        public ListCollectionView ItemsView => this.itemsView;
        public int UnfilteredCount => this.items.Count;
        /// <summary>
        /// Compares the source count with the count the filter lets through.
        /// </summary>
        public bool IsFiltered => !(this.items.Count == this.itemsView.Count);
        public INamespaceElementViewModel SelectedItem {
            get => this.selectedItem;
            set => this.Set(ref this.selectedItem, value, "SelectedItem"); 
        }
        /// <summary>
        /// The name must be in the map, or the indexer throws KeyNotFoundException. Selection is
        /// set through Set, so a change is notified.
        /// </summary>
        public void Select(NamespaceName name) {
            var value = this[name];
            this.Set(ref this.selectedItem, value, "SelectedItem");
        }
        public void Add(INamespaceElementViewModel item) {
            // The map is updated first, so a duplicate name throws before the item reaches the
            // visible list.
            this.map.Add(item.Namespace.name.nsName, item);
            this.items.Add(item);
        }
        /// <summary>
        /// Ordering uses the NamespaceName comparison. The collection is cleared and refilled, so
        /// bound views see a reset followed by one add per item.
        /// </summary>
        public void Sort() {
            var items = this.items.OrderBy(item => item.Namespace.name.nsName).ToList();
            this.items.Clear();
            foreach (var item in items) { this.items.Add(item); }
        }

        public INamespaceElementViewModel this[NamespaceName name] => this.map[name];
        /// <summary>
        /// Returns null, which is None, for a name that is not in the map.
        /// </summary>
        public FSharpOption<INamespaceElementViewModel> TryGet(NamespaceName name) {
            if (this.map.TryGetValue(name, out var item))
                return FSharpOption<INamespaceElementViewModel>.Some(item);
            else
                return null;
        }

        public ICommand UnselectCommand =>
            FuncCommand.New(FuncConvert.FromAction<object>(_ => { 
                // The field is cleared directly and the change is raised by hand, so bindings
                // always see the event even when nothing was selected.
                this.selectedItem = null;
                this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("SelectedItem"));
            }));
    }
    [Serializable]
    [Sealed]
    public sealed class NamespaceObjectCollectionViewModel : ViewModel {
        public NamespaceObjectCollectionViewModel(List<ObjectReferenceInNamespaceViewModel> list) { 
            this.items = new ObservableCollection<ObjectReferenceInNamespaceViewModel>(list);
            this.itemsView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.items);
        }

        internal string searchExpression = null!;
        internal ObjectFilterEvaluator searchFilter = null!;
        public string SearchExpression => this.searchExpression;

        internal ObjectReferenceInNamespaceViewModel selectedItem;
        internal ObservableCollection<ObjectReferenceInNamespaceViewModel> items = null!;
        internal ListCollectionView itemsView = null!;
        public ListCollectionView ItemsView => this.itemsView;
        public int UnfilteredCount => this.items.Count;
        public bool IsFiltered => this.items.Count != this.itemsView.Count;
        public ObjectReferenceInNamespaceViewModel SelectedItem {
            get => this.selectedItem;
            set => this.Set(ref this.selectedItem, value, "SelectedItem"); 
        }

        /// <summary>
        /// Counts the distinct modules among all items, ignoring the current filter.
        /// </summary>
        public int ModuleCount => this.items.Select(item => item.module_).Distinct().Count();
        public void Add(ObjectReferenceInNamespaceViewModel item) => this.items.Add(item);
    }
}
