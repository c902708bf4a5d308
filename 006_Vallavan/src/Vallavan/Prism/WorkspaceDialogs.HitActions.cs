/*
 * Decides what happens when a search palette hit is chosen, and builds the secondary action lists,
 * preview text and preview colouring shown next to a hit. activateHit branches on the runtime type
 * of the hit's target to navigate, switch pages, open settings, run commands or carry out palette
 * actions. The action builders put the caller's open action first and add insight, search and
 * copy-path entries after it. previewText and previewColouring share the previewOrigins
 * dictionary, and colouring only proceeds for hits that have an entry there. The static analysis
 * helpers keep view models in a dictionary owned by the caller and keyed by an integer pair.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Vallavan.Semantics;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.ViewModel;
using Application = System.Windows.Application;
using MenuItem = System.Windows.Controls.MenuItem;

namespace Vallavan.Prism
{
public static partial class WorkspaceDialogs
{
    /// <summary>
    /// The type checks run in order and the first match wins, so a target caught by an earlier
    /// branch never reaches the generic ICommand branch at the end. Only the two navigation
    /// branches return a task that tracks real work. Every other branch finishes synchronously, and
    /// an unrecognised target does nothing.
    /// </summary>
    internal static Task activateHit(WorkspaceDialogContext ctx, FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath,FSharpAsync<bool>> goToPrismPath, FSharpFunc<int,bool> goToPosition, SearchPaletteHit hit)
    {
        var item = hit.Target;
        if (item is Vallavan.Workspace.QualifiedObjectReference) {
        var qoRef = (Vallavan.Workspace.QualifiedObjectReference)item;
        // The object definition page is selected before navigation starts, so the navigation
        // result is shown on that page.
        ctx.WorkspaceService.SelectPage(PrismPageKind.ObjectDefinition);

        // The link carries no usage metadata (ValueNone), and both remaining navigation options
        // are left null.
        var navTask =
          ctx.WorkspaceService.Navigator.GoToAsync(new LinkNavigationOptions(Vallavan.Semantics.Link.NewExternalObjectLink(qoRef, FSharpValueOption<ObjectUsageMetadata>.ValueNone), null, null));

        // StartImmediateAsTask runs the async on the calling thread until its first asynchronous
        // wait, then hands back a task for the rest.
        return FSharpAsync.StartImmediateAsTask(navTask, null);
        }
        if (item is Vallavan.Syntax.PrismPath.PrismPath) {
        var path = (Vallavan.Syntax.PrismPath.PrismPath)item;
        ctx.WorkspaceService.SelectPage(PrismPageKind.ObjectDefinition);

        var navTask = goToPrismPath.Invoke(path);

        return FSharpAsync.StartImmediateAsTask(navTask, null);
          }
        if (item is HistoryItemViewModel) {
        var vm = (HistoryItemViewModel)item;
          // History entries navigate themselves, so no page is selected here.
          vm.GoTo();
          return Task.CompletedTask;
          }
        if (item is PrismPageKind) {
        var page = (PrismPageKind)item;
          ctx.WorkspaceService.SelectPage(page); return Task.CompletedTask;
        }
        if (item is SettingEntry) {
        var entry = (SettingEntry)item;

          // The settings window opens once the palette has closed, with the page that holds the
          // setting selected and the setting focused.
          ctx.Window.Dispatcher.InvokeAsync(() => ctx.ViewModel.App.ShowConfigurationWindow(entry));
          return Task.CompletedTask;
        }
        if (item is MenuItem) {
        var menuItem = (MenuItem)item;
          // A command that refuses its parameter is skipped silently; the palette shows no
          // feedback.
          if (menuItem.Command.CanExecute(menuItem.CommandParameter)) {
            menuItem.Command.Execute(menuItem.CommandParameter);
          }
          return Task.CompletedTask;
        }
        if (item is FeatureCommand) {
        var command = (FeatureCommand)item;
          if (command.CanExecute(FSharpOption<Object>.Some(null))) {
            command.Execute(null);
          }
          return Task.CompletedTask;
        }
        if (item is SearchPaletteCodeSearch) {
        var search = (SearchPaletteCodeSearch)item;
          // The text is trimmed before the emptiness check, so "  foo " searches for "foo" and "
          // " opens the search with no text (None). The scope is always the enum's default value.
          var text = search.Text.Trim();
          var scope = default(SearchScopeEnum);
          openFreeTextSearch(ctx, scope, (text == null) || (text.Length == 0) ? FSharpOption<String>.None : FSharpOption<String>.Some(text));
          return Task.CompletedTask;
        }
        if (item is PaletteAction) {
        var action = (PaletteAction)item;

          // Only CopyPath is tested by type; every other palette action is handled as GoToLine.
          if (action is PaletteAction.CopyPath) {
         var copyPath = (PaletteAction.CopyPath)action;
            var path = copyPath._path;
            // The clipboard receives the same UriString that pathActions shows as the subtitle of
            // its copy entry.
            System.Windows.Clipboard.SetText(path.UriString);

          }
          else {
            var goToLine = (PaletteAction.GoToLine)action;
            var lineNo = goToLine._line;
            var objectSource = ctx.WorkspaceService.Source;
            if (lineNo >=1 && lineNo <= Vallavan.Services.WorkspaceQuery.LineWindow.count(objectSource)) {
              var p = Vallavan.Services.WorkspaceQuery.LineWindow.offsetOfLine(objectSource, lineNo - 1);
              var ignore = goToPosition.Invoke(p);
            }
          }
          return Task.CompletedTask;
        }
        if (item is ICommand) {
        var command = (ICommand)item;
          if (command.CanExecute(null)) {
            command.Execute(null);
          }
          return Task.CompletedTask;
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Produces a member-search command only when the node path resolves to a declaration reference
    /// of one of the handled kinds and its qualified object also has a context-free object symbol;
    /// otherwise it returns None (null). The localised reference only chooses the node label, while
    /// the unlocalised reference is what tryCreate receives.
    /// </summary>
    internal static FSharpOption<FeatureCommand> tryMemberSearch(WorkspaceDialogContext ctx, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, NodePath nodePath, Vallavan.License.SearchKind kind)
    {
        FSharpOption<DeclarationReference> maybeDeclRef = nodePath.TryDeclarationReference(symbols);

        FSharpOption<DeclarationReference> optDeclRef = maybeDeclRef == null
          ? null
          : FSharpOption<DeclarationReference>.Some(maybeDeclRef.Value.Localize);
        FSharpOption<Vallavan.Graph.NodeLabel> optDocumentLabel;
        if (optDeclRef != null) {
          var declarationRef = optDeclRef;
          // The union case tag selects the graph label, e.g. tag 7 maps to FunctionDeclaration.
          // Any tag not listed leaves no label, and so no command is created.
          switch (declarationRef.Value.Tag) {
            case 0:
              optDocumentLabel = FSharpOption<Vallavan.Graph.NodeLabel>.Some(Vallavan.Graph.NodeLabel.FieldDeclaration);
              break;
            case 5:
              optDocumentLabel = FSharpOption<Vallavan.Graph.NodeLabel>.Some(Vallavan.Graph.NodeLabel.EnumvalueDeclaration);
              break;
            case 7:
              optDocumentLabel = FSharpOption<Vallavan.Graph.NodeLabel>.Some(Vallavan.Graph.NodeLabel.FunctionDeclaration);
              break;
            case 10:
              optDocumentLabel = FSharpOption<Vallavan.Graph.NodeLabel>.Some(Vallavan.Graph.NodeLabel.KeyDeclaration);
              break;
            case 18:
              optDocumentLabel = FSharpOption<Vallavan.Graph.NodeLabel>.Some(Vallavan.Graph.NodeLabel.TriggerDeclaration);
              break;
            case 47:
              optDocumentLabel = FSharpOption<Vallavan.Graph.NodeLabel>.Some(Vallavan.Graph.NodeLabel.VariableDeclaration);
              break;
            default:
              optDocumentLabel = null;
              break;
          }
        }
        else {
          optDocumentLabel = null;
        }

        FSharpValueOption<int> optObjectSymbol =
          symbols.TryContextFreeObjectSymbol(nodePath.QualifiedObjectRef);

        // Both lookups must succeed. A symbol without a label, or a label without a symbol,
        // returns None.
        if (optObjectSymbol.IsSome && optDocumentLabel != null) {
          var documentLabel = optDocumentLabel;
          var objectSymbol = optObjectSymbol;
          return Vallavan.Prism.ViewModel.DeclarationSearchCommands
            .tryCreate(ctx.WorkspaceService,objectSymbol.Item,documentLabel.Value,kind,maybeDeclRef,maybeDeclRef,null,null);
        }
        else {
          return null;
        }
    }


    internal static Task<IReadOnlyList<SearchPaletteHit>> objectReferenceActions(WorkspaceDialogContext ctx, SearchPaletteHit openAction, Vallavan.Workspace.QualifiedObjectReference qoref)
    {
        // Falls back to a list holding only the open action when the application resources contain
        // no ContextMenu under this key.
        var resource = Application.Current.TryFindResource("ObjectReferenceContextMenu");
        var ctxMenu = resource as ContextMenu;

        if (ctxMenu != null) {
            var semList = ctxMenu;
            // The shared menu's DataContext is replaced with the view model for this reference, so
            // its items reflect the current hit.
            semList.DataContext = ctx.ViewModel.FindOrCreateObjectReference(qoref);

            // The item list is read at Loaded priority, which runs after DataBind, so the menu's
            // bindings against the new DataContext are processed first.
            return semList.Dispatcher.InvokeAsync(new Func<IReadOnlyList<SearchPaletteHit>>(new WorkspaceDialogs.PaletteActionsClosure(openAction, semList).Invoke), System.Windows.Threading.DispatcherPriority.Loaded).Task;
        }
        else {
           FSharpList<SearchPaletteHit> models = FSharpList<SearchPaletteHit>.Cons(openAction, FSharpList<SearchPaletteHit>.Empty);
           return Task.FromResult<IReadOnlyList<SearchPaletteHit>>(new List<SearchPaletteHit>(models));
        }
   }

    internal static FSharpAsync<FSharpList<SearchPaletteHit>> pathActionsAsync(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, FSharpFunc<NodePath, FSharpFunc<Vallavan.License.SearchKind, FSharpOption<FeatureCommand>>> tryMemberSearch, Vallavan.Syntax.PrismPath.PrismPath path)
    {
        // Delay only wraps the work; nothing resolves until the caller starts the returned async.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpList<SearchPaletteHit>>(new WorkspaceDialogs.ResolvePathHits(symbols, tryMemberSearch, path));
    }


    /// <summary>
    /// Keeps a fixed order: the open action, then the insight actions, then the searches, with Copy
    /// Prism Path always last. With 2 insights and 1 search the list holds 5 hits.
    /// </summary>
    internal static IReadOnlyList<SearchPaletteHit> pathActions(SearchPaletteHit openAction, FSharpList<SearchPaletteHit> insightActions, FSharpList<SearchPaletteHit> searches, Vallavan.Syntax.PrismPath.PrismPath path)
    {
        var allHits = ListModule.Append(FSharpList<SearchPaletteHit>.Cons(openAction, insightActions),
            ListModule.Append(searches,
                FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Copy Prism Path", path.UriString,
                    "Actions", Array.Empty<int>(),
                    PaletteAction.NewCopyPath(path), null), FSharpList<SearchPaletteHit>.Empty)));
        return new List<SearchPaletteHit>(allHits);
    }

    internal static Task<IReadOnlyList<SearchPaletteHit>> linkActions(WorkspaceDialogContext ctx, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, FSharpFunc<NodePath, FSharpFunc<Vallavan.License.SearchKind, FSharpOption<FeatureCommand>>> tryMemberSearch, CancellationToken ct, SearchPaletteHit openAction, FSharpList<SearchPaletteHit> insightActions, Vallavan.Semantics.Link link)
    {
        // The async starts immediately on the calling thread, and ct is passed in so cancellation
        // can stop it.
        FSharpAsync<IReadOnlyList<SearchPaletteHit>> ActionsAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<IReadOnlyList<SearchPaletteHit>>(new WorkspaceDialogs.LinkHits(ctx, symbols, tryMemberSearch, openAction, insightActions, link));
        return FSharpAsync.StartImmediateAsTask(ActionsAsync, FSharpOption<CancellationToken>.Some(ct));
    }

    internal static Task<FSharpResult<Tuple<Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject, Vallavan.Services.WorkspaceQuery.CodeSpan[]>, string>> loadColouredObject(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, int objectSymbol)
    {
        FSharpAsync<FSharpResult<Tuple<Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject, Vallavan.Services.WorkspaceQuery.CodeSpan[]>, string>> loadAsync =
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpResult<Tuple<Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject, Vallavan.Services.WorkspaceQuery.CodeSpan[]>, string>>(new WorkspaceDialogs.ColoringBody(symbols, objectSymbol));
        // StartAsTask runs the load on the thread pool with no cancellation token, so a load
        // already started always runs to completion.
        return FSharpAsync.StartAsTask(loadAsync, null, null);
    }

    internal static Task<string> previewText(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, ConcurrentDictionary<SearchPaletteHit, (int, int, int, int[])> previewOrigins, SearchPaletteHit hit, CancellationToken ct)
    {
        // A PrismPath target is previewed as given, and an object reference is previewed at its
        // object's header path. Any other target returns an empty string without starting any
        // work.
        FSharpOption<Vallavan.Syntax.PrismPath.PrismPath> path = hit.Target switch
        {
            Vallavan.Syntax.PrismPath.PrismPath p => FSharpOption<Vallavan.Syntax.PrismPath.PrismPath>.Some(p),
            Vallavan.Workspace.QualifiedObjectReference qor => FSharpOption<Vallavan.Syntax.PrismPath.PrismPath>.Some(Vallavan.Services.WorkspaceQuery.SymbolsQuery.objectHeaderPath(symbols.Object(symbols.ContextFreeObjectSymbol(qor)))),
            _ => null
        };
        if (path != null) {
            FSharpAsync<string> async = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<string>(new WorkspaceDialogs.PreviewSourceDelay(symbols, previewOrigins, hit, path.Value));
            // The preview work runs on the thread pool and observes ct.
            return FSharpAsync.StartAsTask(async, null, FSharpOption<CancellationToken>.Some(ct));
        }
        return Task.FromResult<string>("");
    }

    internal static Task<IReadOnlyList<Vallavan.Prism.Mvvm.AttachedProperties.SnippetStyleSpan>> previewColouring(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, ConcurrentDictionary<SearchPaletteHit, (int, int, int, int[])> previewOrigins, ConcurrentDictionary<int,Task<FSharpResult<Tuple<Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject, Vallavan.Services.WorkspaceQuery.CodeSpan[]>, string>>> loadedObjects, SemaphoreSlim colouring, FSharpRef<SearchPaletteHit> latestColouring, SearchPaletteHit hit, CancellationToken ct)
    {
        (int, int, int, int[]) info;
        info = default((int, int, int, int[]));
        if (previewOrigins.TryGetValue(hit, out info)) {
            // The tuple holds, in order, the selection start, selection end, object symbol and
            // selection path; the fields are renamed here before being captured.
            var symbol = info.Item3;
            var selectionEnd = info.Item2;
            var selectionPath = info.Item4;
            var selectionStart = info.Item1;
            // latestColouring is set to this hit before the work is queued, so the queued work can
            // compare its own hit against the newest request.
            latestColouring.contents = hit;
            // The work runs on the thread pool and shares the loadedObjects cache, the colouring
            // semaphore and ct with every other preview request.
            return Task.Run<IReadOnlyList<Vallavan.Prism.Mvvm.AttachedProperties.SnippetStyleSpan>>(new Func<Task<IReadOnlyList<Vallavan.Prism.Mvvm.AttachedProperties.SnippetStyleSpan>>>(new WorkspaceDialogs.ColouringTask(symbols, loadedObjects, colouring, latestColouring, hit, ct, symbol, selectionEnd, selectionPath, selectionStart).Invoke), ct);
        }
        else {
          return Task.FromResult<IReadOnlyList<Vallavan.Prism.Mvvm.AttachedProperties.SnippetStyleSpan>>(null);
        }
    }

    /// <summary>
    /// Returns the cached view model for key when one exists, even if no code graph service is
    /// active. Without a cached entry, one is built and stored only when results is non-empty and
    /// an active service exists; otherwise it returns None and caches nothing.
    /// </summary>
    internal static FSharpOption<DeclarationStaticAnalysisViewModel> tryStaticAnalysis(WorkspaceDialogContext ctx, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Dictionary<(int, int),DeclarationStaticAnalysisViewModel> analyses, (int, int) key, FSharpList<Vallavan.Services.WorkspaceQuery.StaticAnalysisResult> results)
    {

        DeclarationStaticAnalysisViewModel analysis = null;
        var matchValue = analyses.TryGetValue(key, out analysis);

        {
          var codegraph = ctx.ViewModel.WorkspaceCodeGraph.ActiveService;

          // TailOrNull is non-null exactly when the F# list has at least one element, which makes
          // HeadOrDefault below safe.
          if (!matchValue && results.TailOrNull != null && codegraph != null) {
            var activeService = codegraph;

            var next = results.HeadOrDefault;

            // key.Item1 is passed as the object identifier; the final false argument is passed as
            // given.
            var objmodel = new ObjectStaticAnalysisViewModel(ctx.WorkspaceService,activeService, key.Item1, false);

            // Only the first result supplies the navigation key, while CompleteWith below receives
            // the whole list.
            analysis = objmodel.PrepareDeclaration(next.NavigationKey(symbols), WorkspaceDialogs.PropertyPath.Instance);

            objmodel.CompleteWith(results);

            // Storing the entry means later calls with the same key reuse this view model instead
            // of rebuilding it.
            analyses[key] = analysis;

            return FSharpOption<DeclarationStaticAnalysisViewModel>.Some(analysis);
          }
          else if (matchValue) {
           return FSharpOption<DeclarationStaticAnalysisViewModel>.Some(analysis);
          }
          else {
           return null;
          }
        }
    }
   /// <summary>
   /// Captures these arguments in a curried function object that the palette applies later to build
   /// commands for a key.
   /// </summary>
   internal static FSharpFunc<FSharpFunc<DeclarationStaticAnalysisViewModel, ICommand>, FSharpFunc<Object, ICommand>> staticAnalysisCommand(WorkspaceDialogContext ctx, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Dictionary<(int, int), DeclarationStaticAnalysisViewModel> analyses, (int, int) key, FSharpList<Vallavan.Services.WorkspaceQuery.StaticAnalysisResult> results)
    {
        return new WorkspaceDialogs.AnalysisCommandFactory(ctx, symbols, analyses, key, results);
    }

    internal static FSharpList<string> operationNames(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, FSharpList<Vallavan.Services.WorkspaceQuery.StaticAnalysisResult> results, Vallavan.Graph.RimdPlus operation)
    {
        // Choose drops every result the describer maps to None, and Distinct then removes repeated
        // names while keeping the first occurrence of each in order.
        return ListModule.Distinct<string>(ListModule.Choose<Vallavan.Services.WorkspaceQuery.StaticAnalysisResult, string>(new WorkspaceDialogs.DescribeAnalysisResult(symbols, operation), results));
    }

    internal static string joinNames(FSharpList<string> names)
    {
        // At most ten names are listed, followed by a count of the rest. With 13 names the text
        // lists ten and ends in " and 3 more". With ten or fewer, all names are joined, and an
        // empty list gives an empty string.
        var overflow = names.Length - 10;
        if (overflow > 0) {
          return String.Join(", ", ListModule.Take(10, names)) + " and " + overflow.ToString(CultureInfo.InvariantCulture) + " more";
        }
        else {
          return String.Join(", ", names);
        }
    }
}
}
