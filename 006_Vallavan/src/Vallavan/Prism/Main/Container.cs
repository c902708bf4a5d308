using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Developer;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;

namespace Vallavan.Prism.Main;

internal static partial class Container
{
    /// <summary>
    /// Opens the workspace explorer window, the default page in the workspace.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void OpenWorkspaceExplorer(WorkspaceViewModel workspace, object _)
    {
        workspace.workspaceService.WorkspaceDialogService.WorkspaceExplorerDialog();
    }

    /// <summary>
    /// Filters whether or not the outline explorer can be opened.
    /// </summary>
    /// <remarks>
    /// The outline explorer needs an open object page.
    /// </remarks>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static bool CanExploreOutline(WorkspaceViewModel workspace, object _)
    {
        return workspace.currentObjectView != null;
    }

    /// <summary>
    /// Opens the outline explorer window for the current object.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void ExploreOutline(WorkspaceViewModel workspace, object _)
    {
        workspace.workspaceService.WorkspaceDialogService.ExploreOutline();
    }

    /// <summary>
    /// Focuses the product window.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void FocusProductWindow(WorkspaceViewModel workspace, object _)
    {
        var productWindow = workspace.workspaceService.Application.WindowService.GetWindow(PrismWindowKind.Product);
        // The window state is reset to Normal first, so a minimised window is restored before
        // focus is requested.
        productWindow.WindowState = System.Windows.WindowState.Normal;
        productWindow.Focus();
    }

    /// <summary>
    /// Focuses the workspace window.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void FocusWorkspaceWindow(WorkspaceViewModel workspace, object _)
    {
        var workspaceWindow = workspace.workspaceService.Window;
        // The window is restored first, as in FocusProductWindow, so that Focus acts on a visible
        // window.
        workspaceWindow.WindowState = System.Windows.WindowState.Normal;
        workspaceWindow.Focus();
    }

    /// <summary>
    /// Closes the workspace.
    /// </summary>
    /// <remarks>
    /// Use <see cref="CloseForce"/> to close the workspace forcibly instead.
    /// </remarks>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static FSharpAsync<Unit> Close(WorkspaceViewModel workspace, object _)
    {
        return workspace.workspaceService.CloseAsync();
    }

    /// <summary>
    /// Closes the workspace forcibly.
    /// </summary>
    /// <remarks>
    /// It is preferable to use <see cref="Close"/> instead.
    /// </remarks>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static FSharpAsync<Unit> CloseForce(WorkspaceViewModel workspace, object _)
    {
        return workspace.workspaceService.ForceCloseAsync();
    }

    /// <summary>
    /// Opens the full module symbol graph.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void OpenModuleGraph<T>(WorkspaceViewModel workspace, T _)
    {
        // A null option is F# None here, which asks for the graph of all modules rather than one.
        workspace.workspaceService.WorkspaceDialogService.ModuleDependencyGraph(null);
    }

    /// <summary>
    /// Gets the name of a symbol.
    /// </summary>
    /// <param name="symbols">The symbol index to look the name up in.</param>
    /// <param name="symbol">The symbol to name.</param>
    internal static string SymbolName(WorkspaceSymbolIndex symbols, int symbol)
    {
        return symbols.Name(symbol);
    }

    /// <summary>
    /// Checks whether a module has the given id.
    /// </summary>
    /// <param name="id">The module id to compare with.</param>
    /// <param name="md">The module to check.</param>
    internal static bool HasModuleId(Guid id, ModuleViewModel md)
    {
        return md.Id == id;
    }

    /// <summary>
    /// Checks whether a workspace module is the module of the current object.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="vm">The workspace module to check.</param>
    internal static bool IsCurrentObjectModule(WorkspaceViewModel workspace, WorkspaceModuleViewModel vm)
    {
        // This assumes currentObjectReference is set. It is only meaningful while an object is
        // open.
        return vm.Module.Id == workspace.currentObjectReference.Module.Id;
    }

    /// <summary>
    /// Checks whether a symbol is a table, for testing the object picker.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="os">The object symbol to check.</param>
    internal static bool IsTable(WorkspaceViewModel workspace, int os)
    {
        var symbols = workspace.workspaceService.Symbols;
        // Only ObjectType.Table passes. Every other object type, including extensions, is
        // rejected.
        switch (symbols.Object(os).ObjectType)
        {
            case ObjectType.Table:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Opens an object picker dialog, for testing.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void OpenTestObjectPicker(WorkspaceViewModel workspace, object _)
    {
        // The filter is wrapped as an F# function because the picker takes FSharpFunc. It is
        // evaluated per candidate symbol, so only tables can be picked in this test dialog.
        var filter = FuncConvert.FromFunc<int, bool>(os => IsTable(workspace, os));
        var picked =
            workspace.workspaceService.WorkspaceDialogService.OpenObjectPicker(
                "Test object picker",
                FSharpOption<FSharpFunc<int, bool>>.Some(filter),
                FSharpOption<string>.Some("Sales Line"));

        // An empty option means the dialog was dismissed without a pick. We return before reading
        // picked.Item, which is only valid on Some.
        if (picked.IsNone)
        {
            NotificationViewModelMapExtensions.Notify(workspace.Notifications, "You did not pick an object", null, null, null, null, null, null, null);
            return;
        }

        // The picked symbol id is formatted with the invariant culture, so the message is the same
        // regardless of the user's locale.
        NotificationViewModelMapExtensions.Notify(workspace.Notifications, "You picked " + picked.Item.ToString(CultureInfo.InvariantCulture), null, null, null, null, null, null, null);
    }

    /// <summary>
    /// Saves the object dependencies report as a background operation.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void SaveObjectDependencies(WorkspaceViewModel workspace, object _)
    {
        var work = FuncConvert.FromFunc<OperationViewModel, FSharpAsync<Unit>>(op =>
            Reports.saveObjectDependenciesAsync(workspace.workspaceService, Reports.DeveloperSqlOutput, FSharpOption<OperationViewModel>.Some(op)));
        // The operation view model is passed into the report so that its progress is shown in the
        // workspace operations list. Failures are reported through workspace.logger.
        OperationsViewModelMapExtensions.StartOperation(workspace.operations, work, workspace.logger, null, null, null);
    }

    /// <summary>
    /// Saves the name resolution report as a background operation.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void SaveNameResolution(WorkspaceViewModel workspace, object _)
    {
        // The suspendable operation hands the work both the operation and a second async, passed
        // on as the report's fourth argument. The tuple must be unpacked in that order: Item1 is
        // the operation and Item2 is the async.
        var work = FuncConvert.FromFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>(args =>
            Reports.saveNameResolutionAsync(workspace.workspaceService, null, Reports.DeveloperSqlOutput, args.Item2, FSharpOption<OperationViewModel>.Some(args.Item1)));
        OperationsViewModelMapExtensions.StartSuspendableOperation(workspace.operations, work, workspace.logger, null, null);
    }

    /// <summary>
    /// Filters whether or not there is a current module.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static bool CanOpenCurrentModuleGraph(WorkspaceViewModel workspace, object _)
    {
        return workspace.CurrentModule != null;
    }

    /// <summary>
    /// Selects the diagnostics tools page.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="arg">The parent object that triggered the event, from WPF.</param>
    internal static void SelectDiagnostics(WorkspaceViewModel workspace, object arg)
    {
        // The diagnostics kind is only applied when a diagnostics page exists. Any argument that
        // is not a DiagnosticsKind is ignored, so the selection never changes to an unrelated
        // value.
        if (workspace.Pages.HasPageLike(PrismPageKind.Diagnostics))
        {
            if (arg is DiagnosticsKind kind)
            {
                // The page is selected before the kind is set, so the kind is assigned on the page
                // that is shown.
                workspace.SelectPageByKind(PrismPageKind.Diagnostics, null);
                workspace.SelectedDiagnosticsKind = kind;
            }
        }
    }

    /// <summary>
    /// Opens the current module's dependency graph.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void OpenCurrentModuleGraph(WorkspaceViewModel workspace, object _)
    {
        // This handler assumes CurrentModule is non-null, which CanOpenCurrentModuleGraph guards.
        // Passing Some(id) restricts the graph to that module, whereas OpenModuleGraph passes None
        // for the full graph.
        workspace.workspaceService.WorkspaceDialogService.ModuleDependencyGraph(FSharpOption<Guid>.Some(workspace.CurrentModule.Id));
    }

    /// <summary>
    /// Opens the dialog that saves the object dependencies.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void SaveObjectDependenciesDialog(WorkspaceViewModel workspace, object _)
    {
        workspace.Context.WorkspaceDialogService.SaveObjectDependenciesDialog();
    }

    /// <summary>
    /// Opens the dialog that saves the unreferenced objects.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void SaveUnreferencedObjectsDialog(WorkspaceViewModel workspace, object _)
    {
        workspace.Context.WorkspaceDialogService.SaveUnreferencedObjectsDialog();
    }

    /// <summary>
    /// Filters whether or not the list view has a selected module.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static bool HasSelectedModule<T>(WorkspaceViewModel workspace, T _)
    {
        // This reads the backing field, while UnselectModule clears the property, which may raise
        // change notifications.
        return workspace.selectedModule != null;
    }

    /// <summary>
    /// Unselects the currently selected module.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void UnselectModule<T>(WorkspaceViewModel workspace, T _)
    {
        workspace.SelectedModule = null;
    }

    /// <summary>
    /// Opens the dialog that saves the dependencies.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void SaveDependenciesDialog(WorkspaceViewModel workspace, object _)
    {
        workspace.Context.WorkspaceDialogService.SaveDependenciesDialog();
    }

    /// <summary>
    /// Saves the current name resolution.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void SaveNameResolutionDialog(WorkspaceViewModel workspace, object _)
    {
        workspace.Context.WorkspaceDialogService.SaveNameResolutionDialog();
    }

    /// <summary>
    /// Saves the unresolved names.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void SaveUnresolvedNamesDialog(WorkspaceViewModel workspace, object _)
    {
        workspace.Context.WorkspaceDialogService.SaveUnresolvedNamesDialog();
    }

    /// <summary>
    /// Saves an object source file as a parser AST.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void SaveObjectAstDialog(WorkspaceViewModel workspace, object _)
    {
        // A null option is F# None, so no object is preselected in the dialog.
        workspace.Context.WorkspaceDialogService.SaveObjectAstDialog(null);
    }

    /// <summary>
    /// Saves the current name resolution usages.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static void SaveUsagesDialog(WorkspaceViewModel workspace, object _)
    {
        workspace.Context.WorkspaceDialogService.SaveUsagesDialog();
    }

    /// <summary>
    /// Always allows the command.
    /// </summary>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static bool AlwaysEnabled<T>(T _)
    {
        return true;
    }

    /// <summary>
    /// Renders the layout of the current page object and opens it as a temporary text file.
    /// </summary>
    /// <param name="workspace">The workspace the command belongs to.</param>
    /// <param name="_">The parent object that triggered the event, from WPF.</param>
    internal static FSharpAsync<Unit> ShowPageLayout<T>(WorkspaceViewModel workspace, T _)
    {
        // Wrapping the task in Delay means ShowPageLayoutAsync only starts when the returned async
        // is run, not when the command handler is called. Each run starts a fresh task, so the
        // returned value can be started more than once.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
            FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unit => FSharpAsync.AwaitTask(ShowPageLayoutAsync(workspace))));
    }

    private static async Task ShowPageLayoutAsync(WorkspaceViewModel workspace)
    {
        var current = workspace.workspaceService.CurrentObjectSymbol;
        // There is no current object when no object is open. We notify and return before anything
        // reads current.Item, which is only valid on Some.
        if (current.IsNone)
        {
            NotificationViewModelMapExtensions.Notify(workspace.Notifications, "Go to object", FSharpOption<string>.Some("Please navigate to a page first."), null, null, null, null, null, null);
            return;
        }

        var sym = current.Item;
        switch (workspace.workspaceService.Symbols.Object(sym).ObjectType)
        {
            case ObjectType.Page:
            case ObjectType.PageExtension:
            case ObjectType.PageCustomization:
                // An extension or customization is drawn as the page it extends, with what the
                // page's extensions add (the outline below merges them).
                sym = PageLayoutQuery.pageOf(workspace.workspaceService.Symbols, sym);
                // The object's syntax, which the symbol index holds, decides the layout kind below.
                var alObject = workspace.workspaceService.Symbols.Object(sym).Object;

                var objectName = workspace.workspaceService.Symbols.Name(sym);
                // The outline is built with CancellationToken.None, so once started it runs to
                // completion even if the workspace closes in the meantime.
                var outline = await OutlineQuery.run(new OutlineQueryOptions(workspace.workspaceService.Symbols, sym, true, true, CancellationToken.None));

                var trees = outline.Trees;
                // A null kind means the object's syntax yields no page layout kind. We stop
                // here with a notice, because computeFromOutline needs a kind value.
                var kind = PageLayoutQuery.kindOf(alObject);
                if (kind == null)
                {
                    NotificationViewModelMapExtensions.Notify(workspace.Notifications, "No layout", FSharpOption<string>.Some("This page object has no layout section."), null, null, null, null, null, null);
                    return;
                }

                // Even with a known kind, the outline trees may hold no layout section. Both null
                // results show the same "No layout" notice, so the user sees one message either
                // way.
                var layout = PageLayoutQuery.computeFromOutline(trees, kind.Value);
                if (layout == null)
                {
                    NotificationViewModelMapExtensions.Notify(workspace.Notifications, "No layout", FSharpOption<string>.Some("This page object has no layout section."), null, null, null, null, null, null);
                    return;
                }

                var rendered =
                    PageLayoutRenderer.render(objectName, layout.Value);
                // The rendered text is handed to the shell as a temporary file. The task is
                // awaited so that failures to open it surface through this async rather than being
                // lost.
                await FSharpAsync.StartAsTask(Shell.openTemporaryTextFileAsync(rendered), null, null);
                // Only the three page object types reach this return. Every other object type
                // falls through to the "Not a page" notice below.
                return;
        }

        NotificationViewModelMapExtensions.Notify(workspace.Notifications, "Not a page", FSharpOption<string>.Some("Please navigate to a page, page extension, or page customization."), null, null, null, null, null, null);
    }
}
