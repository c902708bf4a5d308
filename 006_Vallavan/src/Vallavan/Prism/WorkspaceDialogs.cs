/*
 * Opens the workspace's secondary windows and dialogs, and ranks settings against a fuzzy query
 * for the palette. Each opener takes a WorkspaceDialogContext, fires a feature telemetry event
 * where it has one, and gets a window from the context's window manager. It then sets the main
 * window as owner and gives it a view model as data context. View models that live with a
 * non-modal window are paired with that window's Closed events through AddDisposable. The save
 * dialogs ask for a target file and hand the export to the workspace's operation runner on the
 * context's synchronization context.
 */
using Vallavan.Services;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;
using Vallavan.Prism.ViewModel;
using Vallavan.Workspace;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.FileSystem;
using Vallavan.Prism.ViewModel.FreeTextSearch;
using Vallavan.Prism.ViewModel.ModuleDependencyGraph;
using Vallavan.Semantics;
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.Input;
using SearchScopeEnum = Vallavan.Prism.ViewModel.SearchScopeEnum;
using FeatureTelemetry = Vallavan.Services.FeatureTelemetry;
using WorkspaceQuery = Vallavan.Services.WorkspaceQuery;
using FuzzyQuery = Vallavan.Services.WorkspaceQuery.FuzzyQuery;
using FuzzyScore = Vallavan.Services.WorkspaceQuery.FuzzyScore;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    internal const double ShortcutColumn = 150.0;

    internal const double ValueColumn = 230.0;


    /// <summary>
    /// Returns only the settings whose ComponentName matches the query, each with the matched
    /// character positions, ordered best match first. Each entry is paired with its list index
    /// before scoring. The index is the last sort key, so equal scores and lengths keep their
    /// settings order.
    /// </summary>
    public static FSharpList<Tuple<SettingEntry, int[]>> settingMatches(FSharpList<SettingEntry> settings, string text)
    {
      var parsed = FuzzyQuery.Parse(text);
      // Worked order: scores 10 and 10 with names of 5 and 8 characters give keys (-10,5,i) and
      // (-10,8,j), so the shorter name comes first; a score of 12 gives -12 and beats both.
      return ListModule.Map(FuncConvert.FromFunc<Tuple<ValueTuple<int, int, int>, Tuple<SettingEntry, int[]>>, Tuple<SettingEntry, int[]>>(tuple => tuple.Item2), ListModule.SortBy(FuncConvert.FromFunc<Tuple<ValueTuple<int, int, int>, Tuple<SettingEntry, int[]>>, ValueTuple<int, int, int>>(tuple => tuple.Item1), ListModule.Choose(FuncConvert.FromFunc<Tuple<int, SettingEntry>, FSharpOption<Tuple<ValueTuple<int, int, int>, Tuple<SettingEntry, int[]>>>>(tuple2 =>
      {
        var name = tuple2.Item2.ComponentName;
        var value = FuzzyScore.score(parsed, name);

        // A failed match becomes None, which makes Choose skip the entry. The score is the match
        // (best first), then the shorter name, then the entry's place in the settings list.
        return value.IsSome ? FSharpOption<Tuple<ValueTuple<int, int, int>, Tuple<SettingEntry, int[]>>>.Some(Tuple.Create((-value.Item, name.Length, tuple2.Item1), Tuple.Create(tuple2.Item2, FuzzyScore.positions(parsed, name)))) : null;
      }), ListModule.MapIndexed(FuncConvert.FromFunc<int, SettingEntry, Tuple<int, SettingEntry>>(Tuple.Create), settings))));
    }

    /// <summary>
    /// Shows the go-to-path window modally, starting from an empty path. The view model calls
    /// goToPrismPathInternal with the caller's navigation function for each path the user submits.
    /// Its result is not used.
    /// </summary>
    public static void goToPrismPathDialog(WorkspaceDialogContext ctx, FSharpFunc<PrismPath, FSharpAsync<bool>> goToPrismPath)
    {
      FeatureTelemetry.FeatureTelemetry.Trigger(FeatureTelemetry.TelemetryEventKind.OpenPrismPathDialog, FSharpOption<WorkspaceId>.Some(ctx.workspaceId), null, null);
      var window = ctx.windowManager.GetWindow(PrismWindowKind.GoToPrismPathWindow);
      window.Owner = ctx.mainWindow;
      window.DataContext = new GoToPrismPathViewModel(new PrismPath(FSharpList<PrismPathStep>.Empty), new Func<PrismPath, Task<bool>>(path => goToPrismPathInternal(ctx, goToPrismPath, path)), PrismSettings.Instance, "Go to path");
      var nullable = window.ShowDialog();
    }

    /// <summary>
    /// Opens a non-modal free-text search window. When text is given, it pre-fills the search
    /// expression and runs the search right away.
    /// </summary>
    internal static void openFreeTextSearch(WorkspaceDialogContext ctx, SearchScopeEnum searchScope, FSharpOption<string> text)
    {
      FeatureTelemetry.FeatureTelemetry.Trigger(FeatureTelemetry.TelemetryEventKind.OpenFreeTextSearchDialog, FSharpOption<WorkspaceId>.Some(ctx.workspaceId), ctx.activeObjectRef.symbol, null);
      var freeTextSearchViewModel = new FreeTextSearchViewModel(ctx.workspace, "Free text search");
      // A CurrentObject scope needs an active object symbol. Without one, the search widens to
      // AllObjects instead of searching nothing.
      if (searchScope == SearchScopeEnum.CurrentObject && ctx.activeObjectRef.symbol == null)
      {
        freeTextSearchViewModel.Filter.SearchScope = SearchScopeEnum.AllObjects;
      }
      else
      {
        freeTextSearchViewModel.Filter.SearchScope = searchScope;
      }

      if (text != null) {
        var value = text.Value;
        freeTextSearchViewModel.Filter.SearchExpression = value;
      }
      freeTextSearchViewModel.AddDefaultPages();
      var window = ctx.windowManager.GetWindow(PrismWindowKind.NavigationWindow);
      // Pairs the window's Closed events with the view model through AddDisposable, tying the view
      // model to this window's lifetime.
      Observable.FromEventPattern<EventHandler, EventArgs>(handler => window.Closed += handler, handler => window.Closed -= handler).Select(pattern => pattern.EventArgs).AddDisposable(freeTextSearchViewModel);
      window.Owner = ctx.mainWindow;
      window.DataContext = freeTextSearchViewModel;
      var set = SystemParameters.WorkArea;
      // Sizes the window to 85% of the main window, but at least 1000x700 and never larger than
      // the work area. A 1600-wide main window gives 1360. A 1000-wide one gives 850, raised to
      // 1000.
      window.Width = Math.Min(set.Width, Math.Max(1000.0, ctx.mainWindow.ActualWidth * 0.85));
      window.Height = Math.Min(set.Height, Math.Max(700.0, ctx.mainWindow.ActualHeight * 0.85));
      window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      window.Show();
      // Runs after Show, so the results fill an already visible window. It runs only when a text
      // was passed and the command reports it can execute.
      if (text != null && ((IRelayCommand<object>)freeTextSearchViewModel.SearchCommand).CanExecute(null))
      {
        ((IRelayCommand<object>)freeTextSearchViewModel.SearchCommand).Execute(null);
      }
    }

    /// <summary>
    /// Caches one palette member task per symbol index. ConditionalWeakTable does not keep the
    /// index alive, so an entry goes away once its index is no longer referenced.
    /// </summary>
    internal static ConditionalWeakTable<WorkspaceSymbolIndex, Task<WorkspaceQuery.PaletteMember[]>> paletteMembers { get; } = new ConditionalWeakTable<WorkspaceSymbolIndex, Task<WorkspaceQuery.PaletteMember[]>>();

    /// <summary>
    /// Holds the pending settings load for the palette, or None while none has been stored.
    /// </summary>
    internal static FSharpOption<Task<FSharpList<SettingEntry>>> paletteSettings { get; set; } = FSharpOption<Task<FSharpList<SettingEntry>>>.None;

    /// <summary>
    /// Maps a palette member kind to the icon of the matching outline filter type by union tag. Tag
    /// 0, and any tag outside 1 to 17, falls to Procedures.
    /// </summary>
    internal static string memberIcon(WorkspaceQuery.PaletteMemberKind kind)
    {
      var kind2 = kind.Tag switch {
        1 => OutlineFilterType.EventPublishers, 
        2 => OutlineFilterType.EventSubscribers, 
        3 => OutlineFilterType.Events, 
        4 => OutlineFilterType.Triggers, 
        5 => OutlineFilterType.TriggerEvents, 
        6 => OutlineFilterType.Fields, 
        7 => OutlineFilterType.FieldGroups, 
        8 => OutlineFilterType.Keys, 
        9 => OutlineFilterType.Controls, 
        10 => OutlineFilterType.Actions, 
        11 => OutlineFilterType.Views, 
        12 => OutlineFilterType.DataItems, 
        13 => OutlineFilterType.Columns, 
        14 => OutlineFilterType.Filters, 
        15 => OutlineFilterType.Values, 
        16 => OutlineFilterType.Elements, 
        17 => OutlineFilterType.Variables, 
        _ => OutlineFilterType.Procedures, 
      };
      return OutlineFilterTypes.infoOf(kind2).icon;
    }

    /// <summary>
    /// Matches a go-to-line query: a colon, optional spaces, optional digits, optional spaces and
    /// nothing else. ": 42" captures "42" in the line group. ":" alone matches with an empty group,
    /// and ":4a" does not match.
    /// </summary>
    internal static Regex lineQuery { get; } = new Regex(@"^:\s*(?<line>\d*)\s*$", RegexOptions.CultureInvariant);

    /// <summary>
    /// Opens a non-modal file explorer over the workspace's file provider, starting at the empty
    /// directory. Its view model is paired with the window's Closed events like the other non-modal
    /// windows.
    /// </summary>
    public static void workspaceExplorerDialog(WorkspaceDialogContext ctx)
    {
      FeatureTelemetry.FeatureTelemetry.Trigger(FeatureTelemetry.TelemetryEventKind.OpenWorkspaceExplorerDialog, FSharpOption<WorkspaceId>.Some(ctx.workspaceId), null, null);
      var window = ctx.windowManager.GetWindow(PrismWindowKind.ExploreFileProviderWindow);
      var exploreFileProviderViewModel = new ExploreFileProviderViewModel(ExploreFileProviderContext.NewWorkspace(ctx.workspace), ctx.workspaceFileScope.FileProvider, FileName.EmptyDirectory);
      window.DataContext = exploreFileProviderViewModel;
      window.Owner = ctx.mainWindow;
      Observable.FromEventPattern<EventHandler, EventArgs>(handler => window.Closed += handler, handler => window.Closed -= handler).Select(pattern => pattern.EventArgs).AddDisposable(exploreFileProviderViewModel);
      window.Show();
    }

    /// <summary>
    /// Reveals the workspace location in the system file explorer. A workspace file name wins.
    /// Otherwise a file-provider source shows its workspace directory, and any other source, or a
    /// provider with no directory, does nothing.
    /// </summary>
    public static void exploreWorkspacePath(WorkspaceDialogContext ctx)
    {
      var fsharpOption = ctx.workspaceSourceRef.WorkspaceFileName;
      if (fsharpOption != null)
      {
        Shell.revealInFileExplorer(fsharpOption.Value.Name);
        return;
      }
      var workspaceSourceRef = ctx.workspaceSourceRef;
      if (!workspaceSourceRef.IsFileProvider)
      {
        return;
      }
      var workspaceSourceFileProvider = (WorkspaceSourceRef.FileProvider)workspaceSourceRef;
      var fileProvider = workspaceSourceFileProvider.Item1;
      var fsharpOption2 = fileProvider.GetWorkspaceDirectory();
      if (fsharpOption2 == null)
      {
        return;
      }
      var fsharpOption3 = fsharpOption2;
      var input = fsharpOption3.Value;
      Shell.revealInFileExplorer(input.Name);
      return;
    }

    /// <summary>
    /// Shows the module graph inside the main workspace window rather than in a new window. When a
    /// focus module is given, its definition is selected before the page is switched.
    /// </summary>
    public static void moduleDependencyGraph(WorkspaceDialogContext ctx, FSharpOption<Guid> focusModule)
    {
      FeatureTelemetry.FeatureTelemetry.Trigger(FeatureTelemetry.TelemetryEventKind.OpenModuleGraphWindow, FSharpOption<WorkspaceId>.Some(ctx.workspaceId), ctx.activeObjectRef.symbol, null);
      BusyCursor.Start(FSharpOption<DispatcherPriority>.Some(DispatcherPriority.Background)).Dispose();
      // The workspace's Module relations page shows the graph; it keeps its own data context (the
      // workspace view model, whose ModuleGraph its view binds). A focus module selects its definition there.
      if (focusModule != null)
        ((ModuleDependencyGraphViewModel)ctx.prismWindow.ModuleGraph).ActiveSelectedModule = ctx.prismWindow.GetModuleDefinitionOrDefault(focusModule.Value);
      ctx.prismWindow.SelectPageByKind(PrismPageKind.ModuleRelations, null);
    }

    /// <summary>
    /// Builds a standalone module graph view model for a caller to host. It holds the workspace
    /// view model only through a WeakReference, so it does not keep that view model alive.
    /// </summary>
    public static Vallavan.Prism.Mvvm.ViewModels.ViewModel getModuleDependencyGraph(WorkspaceDialogContext ctx, FSharpOption<Guid> focusModule)
    {
      var moduleDependencyGraphViewModel = new ModuleDependencyGraphViewModel(ctx.workspace, new WeakReference<WorkspaceViewModel>(ctx.prismWindow), "Module dependency graph");
      if (focusModule != null) {
        var value = focusModule.Value;
        moduleDependencyGraphViewModel.ActiveSelectedModule = ctx.prismWindow.GetModuleDefinitionOrDefault(value);
      }
      return moduleDependencyGraphViewModel;
    }

    public static void exploreOutline(WorkspaceDialogContext ctx)
    {
      FeatureTelemetry.FeatureTelemetry.Trigger(FeatureTelemetry.TelemetryEventKind.OpenOutlineWindow, FSharpOption<WorkspaceId>.Some(ctx.workspaceId), ctx.activeObjectRef.symbol, null);
      var window = ctx.windowManager.GetWindow(PrismWindowKind.ExploreOutlineWindow);
      window.Owner = ctx.mainWindow;
      var currentObjectReference = ctx.prismWindow.CurrentObjectReference;
      // Titles the window with the current object's normalized qualified name followed by "
      // outline".
      var str = currentObjectReference.context.Symbols.Qualify(currentObjectReference.qualifiableObjectRef, ObjectReferenceFormat.Normalized) + " outline";
      var settings = ObjectViewSettingsViewModel.CreateOutlineViewDefault();
      var exploreOutlineViewModel = ctx.prismWindow.CurrentObject.CreateExploreOutlineViewModel(str, settings);
      Observable.FromEventPattern<EventHandler, EventArgs>(handler => window.Closed += handler, handler => window.Closed -= handler).Select(pattern => pattern.EventArgs).AddDisposable(exploreOutlineViewModel);
      window.DataContext = exploreOutlineViewModel;
      window.Show();
    }

    /// <summary>
    /// Binds the dependencies window directly to the current object's view model; no new view model
    /// is created here.
    /// </summary>
    public static void openDependencyWindow(WorkspaceDialogContext ctx)
    {
      FeatureTelemetry.FeatureTelemetry.Trigger(FeatureTelemetry.TelemetryEventKind.OpenObjectDependenciesWindow, FSharpOption<WorkspaceId>.Some(ctx.workspaceId), ctx.activeObjectRef.symbol, null);
      var window = ctx.windowManager.GetWindow(PrismWindowKind.ObjectDependeciesWindow);
      window.Owner = ctx.mainWindow;
      window.DataContext = ctx.prismWindow.CurrentObject;
      window.Show();
    }

    /// <summary>
    /// Lists every object pair where an object in the source namespace uses one in the target
    /// namespace. Both namespaces are looked up in the workspace's namespace map and cast to
    /// NamespaceViewModel.
    /// </summary>
    public static void namespaceUsageDetailsDialog(WorkspaceDialogContext ctx, NamespaceName source, NamespaceName target)
    {
      var window = ctx.windowManager.GetWindow(PrismWindowKind.NavigationWindow);
      window.Owner = ctx.mainWindow;
      var navigationWindowViewModel = new NavigationWindowViewModel(PageNavigationItems.Provider, PrismSettings.Instance, "Namespace usage details");
      var collection = new NamespaceUsageDetailsCollectionViewModel();
      collection.source = (NamespaceViewModel)ctx.prismWindow.Namespaces.namespaces.Value[source];
      collection.target = (NamespaceViewModel)ctx.prismWindow.Namespaces.namespaces.Value[target];
      var collection2 = collection;
      var fsharpList = WorkspaceQuery.NamespaceQuery.findObjectPairsByNamespaces(ctx.workspace.Symbols, source, target);
      // Walks the F# list by hand. The empty list's TailOrNull is null, so the loop stops after
      // the last real element. Each tuple holds the source symbol first and the target symbol
      // second.
      for (var fsharpList2 = fsharpList.TailOrNull; fsharpList2 != null; fsharpList2 = fsharpList.TailOrNull)
      {
        var tuple = fsharpList.HeadOrDefault;
        var item = tuple.Item2;
        var item2 = tuple.Item1;
        var objectReference = (ObjectReferenceViewModel)ctx.workspace.GetObjectReference(item2);
        var objectReference2 = (ObjectReferenceViewModel)ctx.workspace.GetObjectReference(item);
        collection2.Items.Add(new NamespaceUsageObjectDetailsViewModel
        {
          workspaceService = ctx.workspace,
          collection = collection2,
          sourceObject = objectReference,
          targetObject = objectReference2,
          sourceObjectSymbol = item2,
          targetObjectSymbol = item
        });
        fsharpList = fsharpList2;
      }
      // The details page carries the collection as its parameter. A page of kind None is added
      // after it.
      navigationWindowViewModel.Pages.Add(PageNavigationItems.Create(PrismPageKind.NamespaceUsage_Details, FSharpOption<bool>.Some(true), FSharpOption<object>.Some(collection2)));
      navigationWindowViewModel.Pages.Add(PageNavigationItems.Create(PrismPageKind.None, null, null));
      window.DataContext = navigationWindowViewModel;
      window.Owner = ctx.mainWindow;
      window.Show();
    }

    /// <summary>
    /// Exports dependencies to CSV or XML, chosen by the extension of the picked file. A cancelled
    /// dialog does nothing. Any other extension only raises an "Unsupported format" notification.
    /// </summary>
    public static void saveDependenciesDialog(WorkspaceDialogContext ctx)
    {
      var fsharpOption = ctx.dialogService.ShowSaveFileDialog("Save Dependencies", ".csv", "CSV files (*.csv)|*.csv|XML files (*.xml)|*.xml", null, null);
      if (fsharpOption == null)
      {
        return;
      }
      var fsharpOption2 = fsharpOption;
      var input = fsharpOption2.Value;
      var extension = input.Extension;
      if (string.Equals(extension, ".csv"))
      {
        var fsharpFunc = FuncConvert.FromFunc<OperationViewModel, FSharpAsync<Unit>>(operation => saveDependenciesCsv(ctx, input, operation));
        // Runs the export through the workspace's operation runner on the context's
        // synchronization context instead of inline. That operation is not the cancellable kind.
        ctx.workspace.Operations.StartOperation(fsharpFunc, ctx.synchronizationContext, null, null, null);
        return;
      }
      if (string.Equals(extension, ".xml"))
      {
        var fsharpFunc2 = FuncConvert.FromFunc<OperationViewModel, FSharpAsync<Unit>>(operation => saveDependenciesXml(ctx, input, operation));
        ctx.workspace.Operations.StartOperation(fsharpFunc2, ctx.synchronizationContext, null, null, null);
        return;
      }
      var notificationViewModel = ctx.workspace.Notifications.AddNotification("Unsupported format", FSharpOption<string>.Some("File format is not supported."), null, null, null, null, null);
    }

    /// <summary>
    /// Shared by the name-resolution exports. accept, when given, chooses which declaration
    /// references are written. The export runs as a cancellable operation whose function gets the
    /// operation view model paired with an async.
    /// </summary>
    internal static void saveNameResolutionImpl(WorkspaceDialogContext ctx, string caption, FSharpOption<FSharpFunc<DeclarationReference, bool>> accept)
    {
      var fsharpOption = ctx.dialogService.ShowSaveFileDialog(caption, ".csv", "CSV files (*.csv)|*.csv|XML files (*.xml)|*.xml", null, null);
      if (fsharpOption == null)
      {
        return;
      }
      var fsharpOption2 = fsharpOption;
      var input = fsharpOption2.Value;
      var extension = input.Extension;
      if (string.Equals(extension, ".csv"))
      {
        var fsharpFunc = FuncConvert.FromFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>(operation => saveNameResolutionCsv(ctx, accept, input, operation));
        ctx.workspace.Operations.StartCancellableOperation(fsharpFunc, ctx.synchronizationContext, null, null);
        return;
      }
      // Every extension other than .csv, not only .xml, takes the XML path here.
      var fsharpFunc2 = FuncConvert.FromFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>(operation => saveNameResolutionXml(ctx, accept, input, operation));
      ctx.workspace.Operations.StartCancellableOperation(fsharpFunc2, ctx.synchronizationContext, null, null);
    }

    /// <summary>
    /// Exports only the declaration references for which isUnresolved returns true.
    /// </summary>
    public static void saveUnresolvedNamesDialog(WorkspaceDialogContext ctx)
    {
      saveNameResolutionImpl(ctx, "Save unresolved names", FSharpOption<FSharpFunc<DeclarationReference, bool>>.Some(FuncConvert.FromFunc<DeclarationReference, bool>(isUnresolved)));
    }
}
