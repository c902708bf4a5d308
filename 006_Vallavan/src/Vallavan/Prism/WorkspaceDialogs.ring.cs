using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Workspace;

namespace Vallavan.Prism;

// The dialogs the workspace's dialog service opens through WorkspaceDialogClosures: the object
// picker, the built-in function search, the transfer-fields mapping, the search palette (all or
// pinned hits) and the code fragment window.
public static partial class WorkspaceDialogs
{
    /// <summary>
    /// Lets the user pick one object of the workspace (those the filter accepts); the picked object's
    /// symbol, or none when the dialog is cancelled or nothing is selected.
    /// </summary>
    public static FSharpValueOption<int> openObjectPicker(WorkspaceDialogContext ctx, string title, FSharpOption<FSharpFunc<int, bool>> filter, FSharpOption<string> searchExpression)
    {
        var window = ctx.Windows.GetWindow(PrismWindowKind.SelectObjects);
        window.Owner = ctx.MainWindow;
        var picker = ObjectPickerViewModel.New(ctx.Workspace, ctx.ViewModel.ModuleDefinitions, filter);
        picker.WindowTitle = title;
        if (searchExpression != null)
        {
            picker.ObjectIndex.Filter.SearchExpression = searchExpression.Value;
        }
        picker.AddDefaultPages();
        window.DataContext = picker;
        try
        {
            return window.ShowDialog() == true ? picker.Result : FSharpValueOption<int>.ValueNone;
        }
        finally
        {
            ((IDisposable)picker).Dispose();
        }
    }

    /// <summary>
    /// The built-in function search of the target object: the user picks built-in functions from
    /// the catalogue and finds where the object calls them.
    /// </summary>
    public static void builtInFunctionSearchWindow(WorkspaceDialogContext ctx, QualifiedObjectReference target)
    {
        var symbol = ctx.Workspace.Symbols.TryContextFreeObjectSymbol(target);
        if (!symbol.IsSome)
        {
            return;
        }
        var window = ctx.Windows.GetWindow(PrismWindowKind.NavigationWindow);
        window.Owner = ctx.MainWindow;
        var search = new BuiltInFunctionSearchViewModel(ctx.Workspace, symbol.Item);
        search.AddDefaultPages();
        window.DataContext = search;
        window.Show();
    }

    /// <summary>Opens the field mapping between two tables (TransferFields from the source to the target).</summary>
    public static void openTransferFieldsDialog(WorkspaceDialogContext ctx, int sourceTable, int targetTable, FSharpOption<Guid> searchFromModuleId)
    {
        var window = ctx.Windows.GetWindow(PrismWindowKind.TransferFieldsWindow);
        window.Owner = ctx.MainWindow;
        window.DataContext = new TransferFieldsViewModel(ctx.Workspace, sourceTable, targetTable, searchFromModuleId);
        window.Show();
    }

    public static void searchPaletteDialog(WorkspaceDialogContext ctx, FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>> goToPrismPath, FSharpFunc<int, bool> goToPosition, FSharpList<string> initialTokens) =>
        showSearchPalette(ctx, goToPrismPath, goToPosition, initialTokens, false);

    /// <summary>The search palette showing only the pinned hits (shortcuts and recent items).</summary>
    public static void pinnedSearchDialog(WorkspaceDialogContext ctx, FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>> goToPrismPath, FSharpFunc<int, bool> goToPosition, FSharpList<string> initialTokens) =>
        showSearchPalette(ctx, goToPrismPath, goToPosition, initialTokens, true);

    /// <summary>
    /// The search palette over the workspace: its objects and members (the member index is built
    /// once per symbol index, paletteMembers), the recent items, the workspace window's pages, the
    /// main menu's commands, the settings and the open object's lines; each query runs
    /// searchPaletteResults and asks for its member hits' insights, the palette searches again once
    /// the members or the settings are ready, and a chosen hit is opened through OpenHitAsync.
    /// </summary>
    internal static void showSearchPalette(WorkspaceDialogContext ctx, FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>> goToPrismPath, FSharpFunc<int, bool> goToPosition, FSharpList<string> initialTokens, bool pinned)
    {
        var symbols = ctx.Workspace.Symbols;
        var members = paletteMembers.GetValue(symbols, buildPaletteMembers);
        if (paletteSettings == null)
        {
            paletteSettings = FSharpOption<Task<FSharpList<SettingEntry>>>.Some(Task.Run(Settings));
        }
        var settings = paletteSettings.Value;
        var recents = ListModule.OfSeq(ctx.ViewModel.NavigateBackHistory);
        var visited = new HashSet<int>(recents.Select(item => historyObjectSymbol(symbols, item)).Where(s => s != null).Select(s => s.Value));
        var bookmarked = new HashSet<int>(symbols.ObjectSymbols.Where(symbol => ctx.ViewModel.GetObjectReference(symbol).IsBookmarked));
        var menu = tryFindMainMenu(ctx.MainWindow);
        var commands = menu == null ? FSharpList<Tuple<string, string, MenuItem>>.Empty : commandsOf(" > ", menu.Value.Items);
        var pages = ListModule.OfSeq(ctx.ViewModel.Pages.Select(page => Tuple.Create(page.PageKind, page.Title)));
        var current = ctx.CurrentObject.symbol;
        var currentName = current == null ? null : FSharpOption<string>.Some(symbols.Name(current.Value));
        var knownInsights = new ConcurrentDictionary<ValueTuple<int, int>, FSharpList<SearchPaletteInsight>>();
        var knownCycleNames = new ConcurrentDictionary<ValueTuple<int, int>, string>();
        var knownUsages = new ConcurrentDictionary<string, ValueTuple<SearchPaletteUsage, string>>();
        var lastMatches = new FSharpRef<FSharpOption<PaletteMatches>>(null);
        // The member hits' insights and usage counts (counted after a pause of 1 s, for at most 5 s)
        // are asked for once a search has its hits; the next search, or closing the palette, cancels them.
        var analyses = new Dictionary<ValueTuple<int, int>, DeclarationStaticAnalysisViewModel>();
        var palette = new SearchPaletteViewModel(
            (request, ct) =>
            {
                var found = searchPaletteResults(ctx, symbols, members, recents, bookmarked, visited, PaletteUsage.None, pages, commands, settings,
                    current, currentName, knownInsights, knownCycleNames, knownUsages, lastMatches, request, ct);
                _ = RequestInsightsAndUsagesAsync(ctx, symbols, knownInsights, knownCycleNames, knownUsages, analyses,
                    TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5), found.Groups.SelectMany(group => group.Hits).ToList(), ct);
                return found;
            },
            initialTokens);
        palette.Pinned = pinned;
        palette.Open = hit => OpenHitAsync(ctx, goToPrismPath, goToPosition, new FSharpRef<bool>(false), hit);
        var window = ctx.Windows.GetWindow(PrismWindowKind.UniversalSearchWindow);
        window.Owner = ctx.MainWindow;
        window.DataContext = palette;
        // Closing the palette cancels its last search (each search cancels the one before) with what
        // it asked for, and the searches still waiting for the members or the settings.
        var closed = new CancellationTokenSource();
        window.Closed += (_, _) =>
        {
            closed.Cancel();
            palette.running?.Cancel();
        };
        window.Show();
        bool membersReady = members.IsCompleted, settingsReady = settings.IsCompleted;
        palette.Refresh();
        // Once the members or the settings the first search lacked are ready, the palette searches
        // again on this (the UI) thread, unless it has closed by then.
        var ui = TaskScheduler.FromCurrentSynchronizationContext();
        if (!membersReady)
            members.ContinueWith(_ => palette.Refresh(), closed.Token, TaskContinuationOptions.None, ui);
        if (!settingsReady)
            settings.ContinueWith(_ => palette.Refresh(), closed.Token, TaskContinuationOptions.None, ui);
    }

    /// <summary>Shows a piece of code (the nodes of one declaration) in its own window.</summary>
    public static void codeFragmentWindow(WorkspaceDialogContext ctx, FSharpList<ITreeNode> nodes, ITreeNode declNode, string source)
    {
        var window = ctx.Windows.GetWindow(PrismWindowKind.CodeFragmentWindow);
        window.Owner = ctx.MainWindow;
        window.DataContext = new CodeFragmentViewModel(ListModule.ToArray(nodes), declNode, source);
        window.Show();
    }
}
