/*
 * Maps every requested window kind to one canonical kind before it creates or searches, so aliases
 * such as StartWindow or ObjectSweepWindow land on the window their canonical kind names.
 * GetWindow hands each new window to track, which records it with a weak reference in a shared
 * list and hooks its Loaded and DataContextChanged events. TryFindWindows and HasWindow read that
 * list, pruning entries whose windows were collected. The list holds no strong reference, so a
 * closed window that nothing else keeps can be collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Views;

namespace Vallavan.Prism;

/// <summary>
/// Makes the application's windows by kind. The main window is made once (Main, MainWindow and
/// StartWindow all name it); every other kind gets a new window on each GetWindow, which the caller
/// gives its view model and shows. Each window made here raises WindowLoaded when it has loaded, and
/// closes when its window view model raises CloseTrigger.
/// </summary>
public sealed class WindowService : IWindowService
{
    internal readonly Application application;
    internal Window mainWindow;
    /// <summary>
    /// Entries carry the canonical kind, so a lookup by any alias of it finds the window; the main
    /// window is listed here too.
    /// </summary>
    internal readonly List<(PrismWindowKind kind, WeakReference<Window> window)> windows = new();

    public WindowService(Application application)
    {
        this.application = application;
    }

    public event FSharpHandler<WindowLoadedEventArgs> WindowLoaded;

    public Cursor ContextCursor => Cursors.Arrow;

    public Application Application => this.application;

    public Window GetWindow(PrismWindowKind type)
    {
        var kind = canonical(type);
        if (kind == PrismWindowKind.Main)
        {
            // Null until the first request for the main window; from then on the same instance is
            // returned, and it is also the application's MainWindow.
            if (this.mainWindow == null)
            {
                this.mainWindow = this.track(kind, new MainWindow());
                this.application.MainWindow = this.mainWindow;
            }
            return this.mainWindow;
        }
        // Any other kind gets a fresh window and a new entry, so two calls give two windows, and
        // TryFindWindows finds both.
        return this.track(kind, create(kind));
    }

    public IEnumerable<Window> TryFindWindows(PrismWindowKind type)
    {
        var kind = canonical(type);
        // Drops entries whose window was collected before filtering, so the list does not grow
        // with every window ever made.
        this.windows.RemoveAll(entry => !entry.window.TryGetTarget(out _));
        // A closed window that is not yet collected is neither loaded nor visible, so it is
        // skipped; ToList fixes the result, so later pruning does not change it.
        return this.windows
            .Where(entry => entry.kind == kind)
            .Select(entry => entry.window.TryGetTarget(out var window) ? window : null)
            .Where(window => window != null && (window.IsLoaded || window.IsVisible))
            .ToList();
    }

    public bool HasWindow(PrismWindowKind type) => this.TryFindWindows(type).Any();

    /// <summary>The kinds that name the same window.</summary>
    internal static PrismWindowKind canonical(PrismWindowKind kind) => kind switch
    {
        PrismWindowKind.MainWindow or PrismWindowKind.StartWindow => PrismWindowKind.Main,
        PrismWindowKind.OpenFromBc or PrismWindowKind.OpenFromBcPanel => PrismWindowKind.OpenFromBcWindow,
        PrismWindowKind.ProgressDownloadSymbols => PrismWindowKind.ProgressDialog,
        PrismWindowKind.ObjectSweepWindow => PrismWindowKind.ProgressDialog,
        PrismWindowKind.ObjectDependeciesWindow => PrismWindowKind.ObjectDependencyWindow,
        PrismWindowKind.ExploreTableRelations => PrismWindowKind.ExploreTableRelationsWindow,
        _ => kind,
    };

    /// <summary>
    /// GetWindow passes canonical kinds only, so an alias such as ObjectDependeciesWindow arrives
    /// as ObjectDependencyWindow. Main is handled by GetWindow, and any kind not listed throws
    /// NotSupportedException.
    /// </summary>
    internal static Window create(PrismWindowKind kind) => kind switch
    {
        PrismWindowKind.WorkspaceWindow => new WorkspaceWindow(),
        PrismWindowKind.LoadingWindow => new WorkspaceStartupWindow(),
        PrismWindowKind.OpenFromBcWindow => new OpenFromServiceWindow(),
        PrismWindowKind.EnvironmentWindow => new ConnectProgressWindow(),
        PrismWindowKind.ProgressDialog => new ProgressDialogWindow(),
        PrismWindowKind.SettingsWindow => new SettingsWindow(),
        PrismWindowKind.LicenseKeyWindow => new LicenseKeyWindow(),
        PrismWindowKind.Message => new MessageWindow(),
        PrismWindowKind.GoToPosition => new GoToPositionWindow(),
        PrismWindowKind.FeedbackWindow => new FeedbackWindow(),
        PrismWindowKind.General => new UsagesWindow(),
        PrismWindowKind.UniversalSearchWindow => new UniversalSearchWindow(),
        PrismWindowKind.NavigationWindow => new NavigationWindow(),
        PrismWindowKind.GoToPrismPathWindow => new GoToPrismPathWindow(),
        PrismWindowKind.ExploreOutlineWindow => new ExploreOutlineWindow(),
        PrismWindowKind.SelectObjects => new SelectObjectsWindow(),
        PrismWindowKind.Flows => new FlowsWindow(),
        PrismWindowKind.DependencyGraph => new DependencyGraphWindow(),
        PrismWindowKind.ExploreTableRelationsWindow => new ExploreTableRelationsWindow(),
        PrismWindowKind.TransferFieldsWindow => new TransferFieldsWindow(),
        PrismWindowKind.ExploreFileProviderWindow => new ExploreFileProviderWindow(),
        PrismWindowKind.PackageCacheWindow => new PackageCacheWindow(),
        PrismWindowKind.PackagesInUse => new PackagesInUseWindow(),
        PrismWindowKind.RimdOverview => new RimdOverviewWindow(),
        PrismWindowKind.ObjectDependencyWindow => new ObjectDependencyWindow(),
        PrismWindowKind.CodeFragmentWindow => new CodeFragmentWindow(),
        PrismWindowKind.EventSubscriberPanel => new EventSubscriberPanel(),
        _ => throw new NotSupportedException("No window is written for the window kind " + kind),
    };

    internal Window track(PrismWindowKind kind, Window window)
    {
        this.windows.Add((kind, new WeakReference<Window>(window)));
        window.Loaded += (_, _) => this.WindowLoaded?.Invoke(this, new WindowLoadedEventArgs
        {
            window = new WeakReference<Window>(window),
            // The name is the kind F1 help (WindowHelp.toPageLink) knows the window by.
            name = kind switch
            {
                PrismWindowKind.Main => nameof(PrismWindowKind.MainWindow),
                PrismWindowKind.General or PrismWindowKind.Flows or PrismWindowKind.NavigationWindow => nameof(PrismWindowKind.ToolWindow),
                _ => kind.ToString(),
            },
        });
        // A window view model asks for its window to close by raising CloseTrigger (CloseWindow), from
        // any thread; the window is closed on its own thread, before CloseWindow returns.
        window.DataContextChanged += (_, args) =>
        {
            // A handler is added for each view model the window is given; a view model that was
            // replaced keeps its handler.
            if (args.NewValue is WindowViewModel viewModel)
                viewModel.PropertyChanged += (_, changed) =>
                {
                    // Only a change to true closes the window; setting CloseTrigger back to false
                    // does nothing.
                    if (changed.PropertyName == nameof(WindowViewModel.CloseTrigger) && viewModel.CloseTrigger)
                        window.Dispatcher.Invoke(() =>
                        {
                            // An earlier view model can still raise CloseTrigger after it was
                            // replaced; this check closes the window only for its current one.
                            if (ReferenceEquals(window.DataContext, viewModel))
                                window.Close();
                        });
                };
        };
        // Returns the window it was given, so GetWindow can track and return it in one expression.
        return window;
    }
}
