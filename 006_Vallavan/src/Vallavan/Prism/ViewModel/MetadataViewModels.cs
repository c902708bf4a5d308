/*
 * Supplies WPF view models for browsing parsed compilation units and the namespaces they declare
 * and import. CompilationUnitViewModel wraps a CompilationUnitFile whose parse result is either a
 * value or an error. From it, the view model derives the namespace, usings, owning module,
 * diagnostic text and colour. When the parse succeeded, it falls back to an index error looked up
 * in the workspace symbols. NamespaceCollectionViewModel keeps an observable list, its filtered
 * default collection view and a dictionary keyed by namespace name, and Add keeps the list and
 * dictionary in step. Using and usage entries select their namespace in a collection they hold
 * through DetailsCommand. NamespaceObjectCollectionViewModel lists object references with an
 * unfiltered view and a module count.
 */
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
        public CompilationUnitViewModel(IMemorySafeWorkspaceService workspaceService, WeakReference<WorkspaceViewModel> workspace, CompilationUnitFile compilationUnitFile) {
            this.workspaceService = workspaceService;
            this.workspace = workspace;
            this.compilationUnitFile = compilationUnitFile;
            // The unit's source, read from its file in the workspace when it is first shown.
            this.sourceCode = new Lazy<string>(() => IFileProvider.ReadAllText(workspaceService.Symbols.FileProvider, compilationUnitFile.Filestamp.Path));
        }

        internal IMemorySafeWorkspaceService workspaceService;
        /// <summary>
        /// Module resolves module definitions through this workspace's Value on every read.
        /// </summary>
        internal WeakReference<WorkspaceViewModel> workspace;
        internal CompilationUnitFile compilationUnitFile;
        internal Lazy<string> sourceCode;

        /// <summary>
        /// Yields null both when the parse failed and when the parsed unit declares no namespace;
        /// otherwise it wraps the declared namespace with NamespaceNameViewModel.Of.
        /// </summary>
        public NamespaceNameViewModel Namespace => compilationUnitFile.CompilationUnit.IsOk ? compilationUnitFile.CompilationUnit.ResultValue.Namespace is not null ? NamespaceNameViewModel.Of(workspaceService, compilationUnitFile.CompilationUnit.ResultValue.Namespace.Value) : null : null;
        /// <summary>
        /// Gives an empty array on a failed parse, otherwise one view model per using in declared
        /// order.
        /// </summary>
        public ImmutableArray<NamespaceNameViewModel> Usings => compilationUnitFile.CompilationUnit.IsOk ? compilationUnitFile.CompilationUnit.ResultValue.Usings.Select(@using => NamespaceNameViewModel.Of(workspaceService, @using)).ToImmutableArray() : [];
        public string GroupName => compilationUnitFile.Filestamp.Path.LastName.ToString();
        public string Path => compilationUnitFile.Filestamp.Path.Name;
        public FilePath FilePath => compilationUnitFile.Filestamp.Path;
        /// <summary>
        /// When the file provider reports a workspace directory, the stored path value is combined
        /// with it before taking the URI; otherwise the stored path's own URI is used.
        /// </summary>
        public Uri FileUri => (workspaceService.Symbols.FileProvider.GetWorkspaceDirectory() is { } directory ? directory.Value.Combine(compilationUnitFile.Filestamp.Path.Value) : compilationUnitFile.Filestamp.Path).FileUri;
        /// <summary>
        /// True for either of the two symbol-reference unit types and for no other type.
        /// </summary>
        public bool IsSymbolSource => compilationUnitFile.Type.Equals(CompilationUnitType.SymbolReference) || compilationUnitFile.Type.Equals(CompilationUnitType.SymbolReferenceObject);
        /// <summary>
        /// Parse exceptions list every parse error joined by "; ", so errors "a" and "b" give "a;
        /// b"; no exception gives the empty string.
        /// </summary>
        public string ShortMessage => this.Exception switch
        {
            AlParseException alparseexception => string.Join("; ", alparseexception.ParseErrors.Select(err => err.Message())),
            null => "",
            var ex => ex.Message
        };

        /// <summary>
        /// Unlike ShortMessage, a successful parse reports "Ok" unless the index holds an error for
        /// the file, in which case that error's message is shown.
        /// </summary>
        public string Message => this.compilationUnitFile.CompilationUnit switch
        {
            { IsError: true, ErrorValue: var err } => err switch
            {
                AlParseException alparseexception => string.Join("; ", alparseexception.ParseErrors.Select(parseError => parseError.Message())),
                var ex => ex.Message
            },
            _ => this.Exception switch { null => "Ok", var ex => ex.Message }
        };
        /// <summary>
        /// A parse error takes precedence; only a successful parse asks the symbols for an index
        /// error for the file's path, giving null when there is none.
        /// </summary>
        public Exception Exception => this.compilationUnitFile.CompilationUnit switch
        {
            { IsError: true, ErrorValue: var err } => err,
            { ResultValue: var info } => this.workspaceService.Symbols.TryGetIndexFileError(info.Filestamp.Path) is { } error ? error.Value : null
        };
        /// <summary>
        /// Mirrors Exception case by case but only tests whether an error exists.
        /// </summary>
        public bool HasException => this.compilationUnitFile.CompilationUnit switch
        {
            { IsError: true, ErrorValue: _ } => true,
            { ResultValue: var info } => this.workspaceService.Symbols.TryGetIndexFileError(info.Filestamp.Path) is not null
        };
        /// <summary>
        /// True whenever Exception, from either the parse or the index, is an AlParseException.
        /// </summary>
        public bool HasConversionException => this.Exception is AlParseException;
        public Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel Module
        {
            get
            {
                // Looked up on every read, so ModuleSourceType, ModulePublisher and ModuleName
                // each repeat this lookup.
                var moduleId = this.workspaceService.Symbols.TryGetCompilationUnitModule(this.compilationUnitFile.Filestamp.Path);
                return moduleId == null ? null : this.workspace.Value.GetModuleDefinitionOrDefault(moduleId.Value);
            }
        }
        public ModuleSourceType? ModuleSourceType => this.Module?.SourceType;
        public string ModulePublisher => this.Module == null ? "Not associated with a module" : this.Module.Publisher;
        public string ModuleName => this.Module == null ? "Not associated with a module" : this.Module.Name;
        /// <summary>
        /// Null when there is no exception, which is why Matches tests it with ?. before comparing.
        /// </summary>
        public string DiagnosticMessage => this.Exception is { } err ? err.Message : null!;
        /// <summary>
        /// Case-insensitive search of Message first, then DiagnosticMessage; for example, filter
        /// text "ok" matches every unit without errors because their Message is "Ok".
        /// </summary>
        public bool Matches(string filterText) => this.Message.Contains(filterText, StringComparison.OrdinalIgnoreCase)
                                               ? true 
                                               : this.DiagnosticMessage?.Contains(filterText, StringComparison.OrdinalIgnoreCase) == true;
        /// <summary>
        /// Chosen only from the parse status, so a unit that parsed but has an index error still
        /// gets the primary text colour.
        /// </summary>
        public SolidColorBrush DiagnosticColor => (this.compilationUnitFile.CompilationUnit.IsOk
                                                       ? SkinResources.LookupAs<SolidColorBrush>("TextFillColorPrimaryBrush")
                                                       : SkinResources.LookupAs<SolidColorBrush>("SystemFillColorCriticalBrush"));
        public string SourceCode => this.sourceCode.Value;
        public TextBlock SourceCodeUI
        {
            get
            {
                // Reading the Lazy here loads the file text on first use.
                var source = this.sourceCode.Value; var code = new TextBlock();
                switch (this.Exception)
                {
                    case AlParseException alparseexception:
                        // Only the first parse error is marked in the view.
                        var err = alparseexception.ParseErrors.Head;
                        int pos = err.Position();
                        // For a position above 1, the text is split there: with position 10,
                        // characters 0 to 9 are drawn in the tertiary brush and the rest in the
                        // default brush; positions of 1 or less show the whole text in a single
                        // run.
                        if (pos > 1)
                        {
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
        /// A new command is built on each read; it is always enabled and copies DiagnosticMessage
        /// to the clipboard.
        /// </summary>
        public ICommand CopyDiagnosticErrorToClipboardCommand => new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => true), 
                                                                                 FuncConvert.FromAction<object>(_ => 
                                                                                 { Clipboard.SetText(this.DiagnosticMessage); }));
    }
    [Serializable]
    [Sealed]
    public sealed class ViewPropertyFilterViewModel : PropertyViewModel {
        public ViewPropertyFilterViewModel(string propertyId, string name, string description, Type valueType, Func<object, object> applyValue, Func<UIElement> getField, Func<UIElement> getValue)
            : base() {
            // The property view model this filter shows takes its name; the field and the value
            // are built on first read.
            this.name = name;
            this.fieldUI = new Lazy<UIElement>(getField);
            this.valueUI = new Lazy<UIElement>(getValue);
        }

        /// <summary>
        /// Set by Update so that Snapshot runs Update only once.
        /// </summary>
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
        /// Clears the child items and marks the filter as cached.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            this.cached = true;
        }
        /// <summary>
        /// Repeated calls after the first do nothing, since Update sets cached.
        /// </summary>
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
        /// <summary>
        /// The constructor leaves context unset; it must be assigned before DetailsCommand runs,
        /// because the command calls Select on it.
        /// </summary>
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
        /// Selects the wrapped namespace by name in context; Select goes through the collection's
        /// indexer, so the name must be present there.
        /// </summary>
        public ICommand DetailsCommand =>
            FuncCommand.New(FuncConvert.FromAction<object>(_ => {
                this.context.Select(this.@using.name.nsName);
            }));
    }
    [Serializable]
    [Sealed]
    public sealed partial class NamespaceUsageViewModel : ViewModel, INamespaceElementViewModel {
        /// <summary>
        /// Same shape as NamespaceUsingViewModel, wrapping a namespace that uses this one instead
        /// of one it imports; context must likewise be set before DetailsCommand runs.
        /// </summary>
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
        /// <summary>
        /// Only the name, the module scope and the service are set here; the four collections stay
        /// null until assigned separately.
        /// </summary>
        public NamespaceViewModel(
            NamespaceNameViewModel name,
            FSharpOption<ModuleDefinitionViewModel> moduleScope,
            IMemorySafeWorkspaceService workspaceService
        ) {
            this.name = name;
            this.moduleScope = moduleScope;
            this.workspaceService = workspaceService;
        }
        public NamespaceName NamespaceName => this.name.nsName;
        /// <summary>
        /// Returning itself lets a namespace sit in a NamespaceCollectionViewModel and be keyed by
        /// its own name.
        /// </summary>
        public NamespaceViewModel Namespace => this;

        internal IMemorySafeWorkspaceService workspaceService;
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
        public NamespaceCollectionViewModel(List<INamespaceElementViewModel> list) {
            this.items = new ObservableCollection<INamespaceElementViewModel>(list);
            this.itemsView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.items);
            // With no search expression every item passes; otherwise an item passes when its local
            // name contains the expression, ignoring case.
            this.itemsView.Filter = (item => { var item2 = (INamespaceElementViewModel)item;

                            return this.hasSearchExpression ?
                                   item2.Namespace.name.nsName.LocalName.Contains(this.searchExpression, StringComparison.OrdinalIgnoreCase)
                                  : true;
                        });
            // Dictionary.Add throws on a repeated key, so the incoming list must hold distinct
            // namespace names.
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
        /// The view's count reflects the filter, so any difference from the list count means items
        /// are hidden.
        /// </summary>
        public bool IsFiltered => !(this.items.Count == this.itemsView.Count);
        public INamespaceElementViewModel SelectedItem {
            get => this.selectedItem;
            set => this.Set(ref this.selectedItem, value, "SelectedItem"); 
        }
        /// <summary>
        /// The indexer throws KeyNotFoundException for a name not in the map; a found item is set
        /// through Set so that the SelectedItem change is raised.
        /// </summary>
        public void Select(NamespaceName name) {
            var value = this[name];
            this.Set(ref this.selectedItem, value, "SelectedItem");
        }
        /// <summary>
        /// The map is updated first, so a duplicate name throws before the list is changed.
        /// </summary>
        public void Add(INamespaceElementViewModel item) {
            this.map.Add(item.Namespace.name.nsName, item);
            this.items.Add(item);
        }
        /// <summary>
        /// Clearing and re-adding keeps the same collection instance that itemsView is bound to;
        /// the map needs no change because keys are unaffected by order.
        /// </summary>
        public void Sort() {
            var items = this.items.OrderBy(item => item.Namespace.name.nsName).ToList();
            this.items.Clear();
            foreach (var item in items) { this.items.Add(item); }
        }

        public INamespaceElementViewModel this[NamespaceName name] => this.map[name];
        /// <summary>
        /// The F# None is returned as null.
        /// </summary>
        public FSharpOption<INamespaceElementViewModel> TryGet(NamespaceName name) {
            if (this.map.TryGetValue(name, out var item))
                return FSharpOption<INamespaceElementViewModel>.Some(item);
            else
                return null;
        }

        /// <summary>
        /// Bypasses Set and raises the SelectedItem change directly, so the event fires even when
        /// nothing was selected.
        /// </summary>
        public ICommand UnselectCommand =>
            FuncCommand.New(FuncConvert.FromAction<object>(_ => { 
                this.selectedItem = null;
                this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("SelectedItem"));
            }));
    }
    [Serializable]
    [Sealed]
    public sealed class NamespaceObjectCollectionViewModel : ViewModel {
        /// <summary>
        /// No filter is installed on this view, so IsFiltered stays false unless a filter is
        /// attached elsewhere.
        /// </summary>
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
        /// Counts distinct module_ values on every read; for example, three objects from two
        /// modules give 2.
        /// </summary>
        public int ModuleCount => this.items.Select(item => item.module_).Distinct().Count();
        /// <summary>
        /// Appends to the list only; this collection keeps no name map.
        /// </summary>
        public void Add(ObjectReferenceInNamespaceViewModel item) => this.items.Add(item);
    }
}
