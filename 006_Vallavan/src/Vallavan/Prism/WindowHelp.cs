/*
 * Adds an F1 help key binding to each window the window service reports as loaded, and resolves a
 * key press to a documentation link. setup subscribes to the service's WindowLoaded event and
 * calls handleF1 for each loaded window. handleF1 attaches a KeyBinding whose parameter holds the
 * window name and a callback that reads the window's current root page. When the command runs,
 * handleCommandExecution parses both names into enum values and maps them through toPageLink to a
 * PageResource. VallavanSite.Current then turns that resource into a Uri, and any failure comes
 * back as an Error result instead of an exception.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Serilog;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.Helpers;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services;
using Vallavan.Site.SharedNavigation;
using LearnPages = Vallavan.Site.SharedNavigation.LearnPages;
namespace Vallavan.Prism;
public static partial class WindowHelp
{
    /// <summary>
    /// Prefix for every log message here; the ":l" format in the templates makes Serilog write it
    /// without quotes.
    /// </summary>
    public const string descriptor = "WindowHelp";

    /// <summary>
    /// Returns ValueNone when no window kind is given, or when the window kind is a defined enum
    /// value with no arm below. Tool, main and workspace windows choose by page and fall back to a
    /// window-level link when the page is missing or not listed.
    /// </summary>
    public static FSharpValueOption<PageResource> toPageLink(FSharpValueOption<PrismWindowKind> windowKind, FSharpValueOption<PrismPageKind> pageKind)
    {
        static FSharpValueOption<PageResource> link(PageResource resource) =>
            FSharpValueOption<PageResource>.NewValueSome(resource);

        if (windowKind.IsNone)
        {
            return FSharpValueOption<PageResource>.ValueNone;
        }

        // A missing page becomes null, so in the three nested switches it reaches the "_" arm. For
        // example, MainWindow with no page gives LearnPages.MainWindow.Link.
        PrismPageKind? page = pageKind.IsSome ? pageKind.Item : null;

        return windowKind.Item switch
        {
            PrismWindowKind.ToolWindow => page switch
            {
                PrismPageKind.NamespaceUsageDetails => link(LearnPages.NamespaceUsageDetailsWindow.Link),
                PrismPageKind.Usages => link(LearnPages.UsagesWindow.Link),
                PrismPageKind.Flows => link(LearnPages.FlowsWindow.Link),
                PrismPageKind.FreeTextSearch => link(LearnPages.FreeTextSearchWindow.Link),
                PrismPageKind.BuiltInFunctionUsages => link(LearnPages.BuiltInFunctionUsagesWindow.Link),
                _ => link(LearnPages.ReferenceManual.Link),
            },
            PrismWindowKind.MainWindow => page switch
            {
                PrismPageKind.Home => link(LearnPages.HomePage.Link),
                PrismPageKind.About => link(LearnPages.AboutPage.Link),
                PrismPageKind.PackageCache => link(LearnPages.PackageCachePage.Link),
                PrismPageKind.Features => link(LearnPages.FeaturesPage.Link),
                PrismPageKind.Settings => link(LearnPages.SettingsPage.Link),
                _ => link(LearnPages.MainWindow.Link),
            },
            PrismWindowKind.WorkspaceWindow => page switch
            {
                PrismPageKind.Diagnostics => link(LearnPages.DiagnosticsPage.Link),
                PrismPageKind.Solution => link(LearnPages.SolutionPage.Link),
                PrismPageKind.Namespaces => link(LearnPages.NamespacesPage.Link),
                PrismPageKind.Objects => link(LearnPages.ObjectsPage.Link),
                PrismPageKind.Discovery => link(LearnPages.DiscoveryPage.Link),
                PrismPageKind.ModuleGraph => link(LearnPages.ModuleGraphPage.Link),
                PrismPageKind.CodeGraph => link(LearnPages.CodeGraphPage.Link),
                PrismPageKind.Reports => link(LearnPages.ReportsPage.Link),
                _ => link(LearnPages.WorkspaceWindow.Link),
            },
            PrismWindowKind.LoadingWindow => link(LearnPages.LoadingWindow.Link),
            PrismWindowKind.UniversalSearchWindow => link(LearnPages.UniversalSearch.Anchors.GoToAPrismPath),
            PrismWindowKind.FeedbackWindow => link(LearnPages.FeedbackWindow.Link),
            PrismWindowKind.TrialLicenseWindow => link(LearnPages.TrialLicenseWindow.Link),
            PrismWindowKind.ProceduralFlowGraphWindow => link(LearnPages.ProceduralFlowGraphWindow.Link),
            PrismWindowKind.TransferFieldsWindow => link(LearnPages.TransferFieldsWindow.Link),
            PrismWindowKind.ExploreTableRelationsWindow => link(LearnPages.ExploreTableRelationsWindow.Link),
            PrismWindowKind.FileExplorerPanel => link(LearnPages.FileExplorerWindow.Link),
            PrismWindowKind.OutlinePanel => link(LearnPages.OutlinePanel.Link),
            PrismWindowKind.LicenseKeyWindow => link(LearnPages.LicenseKeyWindow.Link),
            PrismWindowKind.CodeFragmentWindow => link(LearnPages.CodeFragmentWindow.Link),
            PrismWindowKind.ObjectDependencyWindow => link(LearnPages.ObjectDependencyWindow.Link),
            PrismWindowKind.OpenFromBcWindow => link(LearnPages.OpenFromBcWindow.Link),
            PrismWindowKind.OpenFromBcPanel => link(LearnPages.OpenFromBcWindow.Link),
            PrismWindowKind.WindowCodeGeneratorPanel => link(LearnPages.OpenFromBcWindow.Link),
            PrismWindowKind.EventSubscriberPanel => link(LearnPages.EventSubscriberSourceGenerator.Link),
            PrismWindowKind.PackageCacheWindow => link(LearnPages.PackageCachePage.Link),
            PrismWindowKind.SettingsWindow => link(LearnPages.SettingsPage.Link),
            var kind when Enum.IsDefined(kind) => FSharpValueOption<PageResource>.ValueNone,
            _ => throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\WindowHelp.fs", 35, 14),
        };
    }


    /// <summary>
    /// Does nothing if the window already has an F1 gesture, so calling it again for the same
    /// window adds no second binding. Errors are logged and swallowed, so a failure here never
    /// stops window loading.
    /// </summary>
    public static void handleF1(WeakReference<Window> windowRef,
        string windowName,
        ILogger logger)
    {
        try
        {
            if (!hasKeyGestureF1(MemoryManagement.Deref(windowRef)))
            {
                var command = createCommand(logger);
                var keyF1 = new KeyGesture(Key.F1);
                var binding = new KeyBinding(command, keyF1);
                // The page name is read through this callback when the command parameter is
                // evaluated, not at registration. The link therefore follows whatever page the
                // window shows at that moment. It returns null when there is no root content page.
                var commandParameter = new WindowHelpCommandParameter(windowName,
                    FSharpFunc<Unit, FSharpOption<string>>.FromConverter(_unit =>
                    {
                        // Only the weak reference is captured, so the binding does not keep the
                        // window alive through this closure.
                        var window = MemoryManagement.Deref(windowRef);
                        var wind = WindowExtensions.RootContentPage(window);

                        return wind is null ? null : FSharpOption<string>.Some(wind.GetType().Name);
                    }));
                binding.CommandParameter = commandParameter;
                // The window is dereferenced again here instead of reusing a local, so each use
                // goes through the weak reference.
                MemoryManagement.Deref(windowRef).InputBindings.Add(binding);
                if (!(logger is null))
                {
                    logger.Debug("{descriptor:l} registered F1 help key binding for window with parameter {commandParameter}",
                        descriptor, commandParameter);
                }
            }
        }
        catch (Exception ex)
        {
            if (!(logger is null))
            {
                LoggerErrorExtensions.LogError(logger, ex,
                    "{descriptor:l} failed to register F1 help key binding on window with resource path {resourcePath}",
                    new object?[] { descriptor, windowName });
            }
        }
    }

    /// <summary>
    /// Adapts the service's WindowLoaded event into an F# event: the first two functions add and
    /// remove the handler on the service, and the third wraps a curried callback as an
    /// FSharpHandler. Casting to IObservable lets a plain lambda subscribe. The subscription handle
    /// is not kept, so the handler stays attached for the service's lifetime.
    /// </summary>
    public static void setup(IWindowService windowService, ILogger logger)
    {
        var windowLoaded = RuntimeHelpers.CreateEvent<FSharpHandler<WindowLoadedEventArgs>, WindowLoadedEventArgs>(
            FSharpFunc<FSharpHandler<WindowLoadedEventArgs>, Unit>.FromConverter(eventDelegate =>
            {
                windowService.WindowLoaded += eventDelegate;
                return null;
            }),
            FSharpFunc<FSharpHandler<WindowLoadedEventArgs>, Unit>.FromConverter(eventDelegate =>
            {
                windowService.WindowLoaded -= eventDelegate;
                return null;
            }),
            FSharpFunc<FSharpFunc<object, FSharpFunc<WindowLoadedEventArgs, Unit>>, FSharpHandler<WindowLoadedEventArgs>>.FromConverter(
                callback => new FSharpHandler<WindowLoadedEventArgs>((sender, args) =>
                    FSharpFunc<object, WindowLoadedEventArgs>.InvokeFast<Unit>(callback, sender, args))));

        ((IObservable<WindowLoadedEventArgs>)windowLoaded).Subscribe(
            (WindowLoadedEventArgs ev) => WindowHelp.handleF1(ev.window, ev.name, logger));
    }

    /// <summary>
    /// Expects a WindowHelpCommandParameter and throws InvalidCastException on anything else; the
    /// object? overload checks the type first. The Unit argument is unused. For example, window
    /// "MainWindow" with page type "SettingsPage" strips to "Settings" and yields the settings page
    /// link.
    /// </summary>
    internal static FSharpResult<Uri, Exception> handleCommandExecution(object arg0, Unit unitVar)
    {
        var windowHelpCommandParameter = (WindowHelpCommandParameter)arg0;
        try
        {
            // A window name that is not a PrismWindowKind name gives ValueNone. toPageLink then
            // returns ValueNone, and the result is the "No documentation" error.
            var windowOption = Enum.TryParse<PrismWindowKind>(windowHelpCommandParameter.windowName, out var windowKind)
                ? FSharpValueOption<PrismWindowKind>.NewValueSome(windowKind)
                : FSharpValueOption<PrismWindowKind>.ValueNone;

            var pageOption = FSharpValueOption<PrismPageKind>.ValueNone;
            // Invokes the callback with null, which is the Unit value; a null result means no page
            // is known.
            var windType = windowHelpCommandParameter.getCurrentPageName.Invoke(null);
            if (!(windType is null))
            {
                var typeName = windType.Value;
                // Drops a trailing "Page" of four characters so class names match enum names. A
                // name that is exactly "Page" becomes empty and fails to parse, leaving the page
                // unset.
                var pageTypeName = typeName.EndsWith("Page") ? typeName.Substring(0, typeName.Length - 4) : typeName;
                if (Enum.TryParse<PrismPageKind>(pageTypeName, out var pageKind))
                {
                    pageOption = FSharpValueOption<PrismPageKind>.NewValueSome(pageKind);
                }
            }

            FSharpValueOption<PageResource> linkOption = toPageLink(windowOption, pageOption);
            if (linkOption.IsSome)
            {
                // The PageResource is turned into an absolute Uri by the current site object;
                // exceptions from that call land in the catch below.
                return FSharpResult<Uri, Exception>.NewOk(VallavanSite.Current.LearnResource(linkOption.Item));
            }

            return FSharpResult<Uri, Exception>.NewError(
                new Exception("No documentation available for this window/page."));
        }
        catch (Exception ex)
        {
            return FSharpResult<Uri, Exception>.NewError(ex);
        }
    }

    /// <summary>
    /// Sorts out null and wrong-type parameters as Error results before the cast in the
    /// two-argument overload can throw.
    /// </summary>
    internal static FSharpResult<Uri, Exception> handleCommandExecution(object? parameter)
    {
        if (parameter is null)
        {
            return FSharpResult<Uri, Exception>.NewError(new Exception("CommandParameter is null"));
        }

        if (parameter is WindowHelpCommandParameter)
        {
            return handleCommandExecution(parameter, null);
        }

        return FSharpResult<Uri, Exception>.NewError(new Exception("Invalid command parameter type"));
    }

    /// <summary>
    /// Builds a predicate that runs the full link resolution only to test it. An Error result is
    /// logged and returns false, so a window with no documentation counts as invalid just like a
    /// bad parameter.
    /// </summary>
    internal static FSharpFunc<T, bool> checkWindowHelpCommandParameterValidity<T>(ILogger logger) =>
        FSharpFunc<T, bool>.FromConverter(arg =>
        {
            var item = handleCommandExecution((object?)arg);
            if (item.Tag == FSharpResult<Uri, Exception>.Tags.Error)
            {
                Exception exception = item.ErrorValue;
                if (!(logger is null))
                {
                    LoggerErrorExtensions.LogError(logger, exception,
                        "{descriptor:l} Could not execute WindowHelp due to invalid command parameter",
                        new object?[] { WindowHelp.descriptor });
                }

                return false;
            }

            return true;
        });

    /// <summary>
    /// Hands out one shared VoidExecute instance per type argument instead of allocating a new
    /// function object on each call.
    /// </summary>
    internal static FSharpFunc<T, Unit> voidExecuteClosure<T>() => VoidExecute<T>.Instance;

    internal sealed partial class VoidExecute<T> : FSharpFunc<T, Unit>
    {
        internal VoidExecute()
        {
        }

        /// <summary>
        /// Created once per closed generic type T, so each T has its own singleton.
        /// </summary>
        internal static readonly VoidExecute<T> Instance = new VoidExecute<T>();
    }
}
