/*
 * Sets up shared static state and a set of F# function objects for the main window view model. The
 * static constructor first wraps six factories in lazies. It then assigns trace instances and
 * filter option arrays on several view model types, and publishes each step with a volatile write
 * of that type's initStage. Next it builds two frozen maps from every ObjectIndexProperty to a
 * built XAML path string. Last, it forces each lazy into its matching readonly field. The nested
 * FSharpFunc subclasses each keep a MainWindowViewModel reference and, when invoked, forward to
 * its context, dialog service, window service or cleanup queue; a Unit result is returned as null,
 * F#'s representation of unit.
 */
namespace h.ae {
    using System;
    using System.Collections.Frozen;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.Basis.Cleanup;
    using Vallavan.Basis.XamlPath;
    using Vallavan.Index;
    using Vallavan.Prism;
    using Vallavan.Prism.Mvvm.ViewModels;
    using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
    using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
    using Vallavan.Prism.Mvvm.ViewModels.Notification;
    using Vallavan.Prism.Mvvm.ViewModels.Windows;
    using Vallavan.Prism.ViewModel;
    using Vallavan.Services;
    using Vallavan.Workspace;

    internal static partial class Container {

        /// <summary>
        /// Created first in the static constructor and forced there before the property path maps
        /// are built; xamlPath holds the value it produces.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Lazy<XamlPath> lazyXamlPath;

        /// <summary>
        /// The remaining lazies are created together at the start of the static constructor and are
        /// only forced at its very end, after all the view model and path-cache setup.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Lazy<ObjectDependencyKind[]> lazyExcludedDependencyKinds;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Lazy<Tuple<ObjectDependencyKind, string, string>[]> lazyDependencyKinds;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Lazy<string> lazyEventSubscriberTitle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Lazy<ObjectDependencyKind[]> lazyModuleRelationKinds;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Lazy<string[]> lazyDependencyKindTitles;

        /// <summary>
        /// Each plain readonly field below is assigned the Value of its matching lazy inside the
        /// static constructor, so the field and the lazy refer to the same instance once the type
        /// is initialized.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly XamlPath xamlPath;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ObjectDependencyKind[] excludedDependencyKinds;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Tuple<ObjectDependencyKind, string, string>[] dependencyKinds;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string eventSubscriberTitle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ObjectDependencyKind[] moduleRelationKinds;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string[] dependencyKindTitles;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int llt;

        /// <summary>
        /// Reading any of these properties from outside runs the static constructor first, and that
        /// constructor reads the Value of every lazy, so callers normally get an already-created
        /// value.
        /// </summary>
        internal static Lazy<XamlPath> LazyXamlPath => lazyXamlPath;

        internal static Lazy<ObjectDependencyKind[]> LazyExcludedDependencyKinds => lazyExcludedDependencyKinds;

        internal static Lazy<Tuple<ObjectDependencyKind, string, string>[]> LazyDependencyKinds => lazyDependencyKinds;

        internal static Lazy<string> LazyEventSubscriberTitle => lazyEventSubscriberTitle;

        internal static Lazy<ObjectDependencyKind[]> LazyModuleRelationKinds => lazyModuleRelationKinds;

        internal static Lazy<string[]> LazyDependencyKindTitles => lazyDependencyKindTitles;

        /// <summary>
        /// Order matters: the lazies must exist before any Value read below, and each initStage
        /// write comes after the field it guards.
        /// </summary>
        static Container() {
            Container.lazyXamlPath = LazyExtensions.Create<XamlPath>(Container.DefaultXamlPath.Instance);
            Container.lazyExcludedDependencyKinds = LazyExtensions.Create<ObjectDependencyKind[]>(Container.EventAndInterfaceDependencyKinds.Instance);
            Container.lazyDependencyKinds = LazyExtensions.Create<Tuple<ObjectDependencyKind, string, string>[]>(Container.CreateDependencyKinds.Instance);
            Container.lazyEventSubscriberTitle = LazyExtensions.Create<string>(Container.EventSubscriberLabel.Instance);
            Container.lazyModuleRelationKinds = LazyExtensions.Create<ObjectDependencyKind[]>(Container.ContainmentDependencyKinds.Instance);
            Container.lazyDependencyKindTitles = LazyExtensions.Create<string[]>(Container.CreateDependencyKindTitles.Instance);
            // Volatile.Write has release semantics, so a thread that reads the new initStage with
            // a volatile read also sees the trace assigned just before it.
            MainWindowViewModel.trace = new Trace<MainWindowViewModel>(PrismActivitySources.activitySource);
            // The stage number differs from type to type; each type's stage is written only after
            // that type's fields for the step are set.
            Volatile.Write(ref MainWindowViewModel.initStage, 3);
            WorkspaceViewModel.trace = new Trace<WorkspaceViewModel>(PrismActivitySources.activitySource);
            Volatile.Write(ref WorkspaceViewModel.initStage, 4);
            // Each option pairs an enum value (the modes the outline filter's Match and defaults
            // read) with a display label and a resource key. The array order is the order the
            // choices are listed in.
            OutlineFilterViewModel.obsoleteModeOptions = new FilterOption<ObsoleteStateFilterMode>[] {
    new FilterOption<ObsoleteStateFilterMode>(ObsoleteStateFilterMode.All, "Any", "OutlineFilterPanel_ObsoleteAny"), new FilterOption<ObsoleteStateFilterMode>(ObsoleteStateFilterMode.Hide, "Hide", "OutlineFilterPanel_ObsoleteHide"), new FilterOption<ObsoleteStateFilterMode>(ObsoleteStateFilterMode.Only, "Only", "OutlineFilterPanel_ObsoleteOnly")
};
            Volatile.Write(ref OutlineFilterViewModel.initStage, 2);
            // Three search syntaxes, listed in this order: substring with wildcards, whole name
            // with wildcards, and a fuzzy character-sequence match, each with its label and
            // resource key.
            OutlineFilterViewModel.searchSyntaxOptions = new FilterOption<TextSearchKind>[] {
    new FilterOption<TextSearchKind>(TextSearchKind.SubstringWithWildcards, "Substring", "OutlineFilterPanel_SearchSyntaxSubstring"), new FilterOption<TextSearchKind>(TextSearchKind.StringWithWildcards, "Whole name", "OutlineFilterPanel_SearchSyntaxWholeName"), new FilterOption<TextSearchKind>(TextSearchKind.CharacterSequence, "Fuzzy", "OutlineFilterPanel_SearchSyntaxFuzzy")
};
            Volatile.Write(ref OutlineFilterViewModel.initStage, 3);
            ExploreOutlineViewModel.trace = new Trace<ExploreOutlineViewModel>(PrismActivitySources.activitySource);
            Volatile.Write(ref ExploreOutlineViewModel.initStage, 5);
            var trace = new Trace<ObjectViewModel>(PrismActivitySources.activitySource);
            // Forces the XamlPath lazy now. Later readers of xamlPath get the same instance as
            // LazyXamlPath.Value without running the factory again.
            Container.xamlPath = LazyXamlPath.Value;
            // Maps every ObjectIndexProperty to the string built from its path resolved against
            // the empty root. Writing through the indexer means a repeated property would
            // overwrite its earlier entry rather than throw.
            Dictionary<ObjectIndexProperty, string> properties = new Dictionary<ObjectIndexProperty, string>();
            ObjectIndexProperty[] values = Container.AllObjectIndexProperties();
            int i = 0;
            while (i < values.Length) {
                var property = values[i];
                Dictionary<ObjectIndexProperty, string> dictionary = properties;
                ObjectIndexProperty key = property;
                // For example, if the values array holds three properties, the loop runs three
                // times and leaves three entries, one per distinct property.
                XamlPath value2 = ObjectIndexXamlPathResolver.resolve(XamlPath.Empty, property);
                dictionary[key] = value2.Build();
                i++;
            }
            // The frozen copy is read-only and tuned for lookups; passing a null comparer selects
            // the default equality comparer for ObjectIndexProperty.
            ObjectIndexPathCache.propertyPaths = FrozenDictionary.ToFrozenDictionary(properties, (IEqualityComparer<ObjectIndexProperty>)null);
            // initStage becomes 0 once propertyPaths is published and 1 once dataPropertyPaths is
            // published.
            Volatile.Write(ref ObjectIndexPathCache.initStage, 0);
            // A fresh dictionary keeps the second map separate. It has the same keys as the first
            // map, but each path is resolved from ObjectIndexXamlPathResolver.data instead of the
            // empty path.
            properties = new Dictionary<ObjectIndexProperty, string>();
            values = Container.AllObjectIndexProperties();
            i = 0;
            while (i < values.Length) {
                var property = values[i];
                Dictionary<ObjectIndexProperty, string> dictionary = properties;
                ObjectIndexProperty key = property;
                XamlPath value3 = ObjectIndexXamlPathResolver.resolve(ObjectIndexXamlPathResolver.data, property);
                dictionary[key] = value3.Build();
                i++;
            }
            ObjectIndexPathCache.dataPropertyPaths = FrozenDictionary.ToFrozenDictionary(properties, (IEqualityComparer<ObjectIndexProperty>)null);
            Volatile.Write(ref ObjectIndexPathCache.initStage, 1);
            // Forces the remaining lazies into their readonly fields; any factory that throws here
            // makes the whole static initialization fail.
            Container.excludedDependencyKinds = LazyExcludedDependencyKinds.Value;
            Container.dependencyKinds = LazyDependencyKinds.Value;
            Container.eventSubscriberTitle = LazyEventSubscriberTitle.Value;
            Container.moduleRelationKinds = LazyModuleRelationKinds.Value;
            Container.dependencyKindTitles = LazyDependencyKindTitles.Value;
        }

        [Serializable]
        internal sealed class GetRecentWorkspaces : FSharpFunc<Unit, FSharpList<WorkspaceInfo>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MainWindowViewModel @this;
            public override FSharpList<WorkspaceInfo> Invoke(Unit unitVar0) {
                return this.@this.context.WorkspaceMetadataManager.GetRecentItems();
            }
        }

        [Serializable]
        internal sealed class IsWorkspaceOpen : FSharpFunc<WorkspaceSourceRef, bool> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MainWindowViewModel @this;
            public WorkspaceSourceRefEqualityComparer sourceRefComparer;
            /// <summary>
            /// True when at least one open workspace has a source ref equal to the argument under
            /// sourceRefComparer; with no open workspaces, Any returns false. Each call allocates a
            /// new matcher holding the comparer and the ref.
            /// </summary>
            public override bool Invoke(WorkspaceSourceRef sourceRef) {
                return ((IEnumerable<WorkspaceViewModel>)this.@this.openWorkspaces).Any<WorkspaceViewModel>(new Func<WorkspaceViewModel, bool>(new Container.OpenWorkspaceMatchesSourceRef(sourceRefComparer, sourceRef).Invoke));
            }
        }

        /// <summary>
        /// Holds the comparer and the source ref being looked for, so that Invoke can serve as a
        /// Func predicate over open workspaces.
        /// </summary>
        [Serializable]
        internal sealed class OpenWorkspaceMatchesSourceRef {
            public WorkspaceSourceRefEqualityComparer sourceRefComparer;
            public WorkspaceSourceRef sourceRef;

            public OpenWorkspaceMatchesSourceRef(WorkspaceSourceRefEqualityComparer sourceRefComparer, WorkspaceSourceRef sourceRef) {
                this.sourceRefComparer = sourceRefComparer;
                this.sourceRef = sourceRef;
            }
            internal bool Invoke(WorkspaceViewModel openWorkspace) {
                // The cast relies on the comparer deriving from
                // EqualityComparer<WorkspaceSourceRef>, whose Equals(x, y) compares the open
                // workspace's ref with the target.
                return ((EqualityComparer<WorkspaceSourceRef>)sourceRefComparer).Equals(openWorkspace.WorkspaceSourceRef, sourceRef);
            }
        }

        [Serializable]
        internal sealed class BrowseProductUpdateUri : FSharpFunc<Uri, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MainWindowViewModel @this;
            /// <summary>
            /// Hands the URI to the view model's dialog service; the update-link and site-notice
            /// objects have the same body.
            /// </summary>
            public override Unit Invoke(Uri uri) {
                this.@this.dialogService.Browse(uri);
                return null;
            }
        }

        [Serializable]
        internal sealed class BrowseSiteNoticeUri : FSharpFunc<Uri, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MainWindowViewModel @this;
            public override Unit Invoke(Uri uri) {
                this.@this.dialogService.Browse(uri);
                return null;
            }
        }

        [Serializable]
        internal sealed class GetTroubleshootingOptions : FSharpFunc<Unit, WorkspaceTroubleshootingOptions> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MainWindowViewModel @this;
            /// <summary>
            /// Builds a new options object on each call, so it reflects the package resolution
            /// depth and module-cache flag current at that moment.
            /// </summary>
            public override WorkspaceTroubleshootingOptions Invoke(Unit unitVar0) {
                return new WorkspaceTroubleshootingOptions(this.@this.packageResolutionDepth.depth, this.@this.isResolvingModulesUsingPackageCache);
            }
        }

        [Serializable]
        internal sealed class DisposeMainWindowCleanup : FSharpFunc<Unit, Task<Unit>> {

            internal DisposeMainWindowCleanup(MainWindowViewModel @_) {
                this.@_ = @_;
            }

            /// <summary>
            /// Both pushes come before DisposeAsync so that the open workspaces and the
            /// operation-started subscription are disposed along with the rest of the queue. Each
            /// push is tagged so its entries are grouped under that tag.
            /// </summary>
            public override async Task<Unit> Invoke(Unit unitVar0) {
                CleanupQueueExtensions.pushDisposables<WorkspaceViewModel>(
                    @_.cleanup.WithTag(MainWindowViewModelTag.Workspace),
                    (IEnumerable<WorkspaceViewModel>)@_.openWorkspaces
                );
                CleanupQueueExtensions.pushDisposable(
                    @_.cleanup.WithTag(MainWindowViewModelTag.OperationStartedSubscription),
                    @_.operationStartedSubscription
                );
                FSharpAsync<Unit> unitAsync = @_.cleanup.DisposeAsync();
                // StartImmediateAsTask runs the F# async on the calling thread up to its first
                // suspension; the null argument is the None case, so no cancellation token is
                // supplied.
                Task<Unit> task = FSharpAsync.StartImmediateAsTask<Unit>(unitAsync, null);
                await task;
                return null;
            }
            public MainWindowViewModel @_;
        }

        [Serializable]
        internal sealed class deu : FSharpFunc<Unit, Unit> {
            public MainWindowViewModel @this;
            /// <summary>
            /// Refreshes the license status from the context, then raises change notifications so
            /// bindings re-read the trial command, its visibility, the developer-feature flag and
            /// About.
            /// </summary>
            public override Unit Invoke(Unit _arg1) {
                this.@this.LicenseStatus.Update(this.@this.context.LicenseStatus);
                ((ViewModel)this.@this).OnPropertyChanged("RequestTrialLicenseCommand");
                ((ViewModel)this.@this).OnPropertyChanged("RequestTrialLicenseCommandVisibility");
                ((ViewModel)this.@this).OnPropertyChanged("HasDeveloperFeature");
                ((ViewModel)this.@this).OnPropertyChanged("About");
                // The expiry check uses the system clock through TimeProvider.System.
                if (this.@this.context.LicenseStatus.IsExpiringSoon(TimeProvider.System)) {
                    NotificationCollectionViewModel value = ((WindowViewModel)this.@this).Notifications;
                    NotificationRequestBuilder notification3 = NotificationRequestBuilderModule.notification;
                    NotificationRequestBuilder notification4 = NotificationRequestBuilderModule.notification;
                    NotificationRequestBuilder notification5 = NotificationRequestBuilderModule.notification;
                    NotificationRequestBuilder notification6 = NotificationRequestBuilderModule.notification;
                    NotificationRequestBuilder notification7 = NotificationRequestBuilderModule.notification;
                    NotificationRequestBuilder notification8 = NotificationRequestBuilderModule.notification;
                    // Read the builder chain from the inside out: a warning with a title and
                    // message, tagged, dismissed by the same tag, and closed after 10 seconds.
                    NotificationRequest request = notification8.closeAfter(
                        notification7.dismissTag(notification6.tag(notification5.message(notification4.title(notification3.warning(null), "License expires soon"), "Contact your license administrator to ensure uninterrupted access to all features."), "licenseExpiresSoonNotificationTag"), "licenseExpiresSoonNotificationTag"), new FSharpOption<TimeSpan>(TimeSpan.FromSeconds(10.0))
                    );
                    NotificationViewModel value2 = NotificationViewModelMapExtensions.Notify(value, request);
                    return null;
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class dev : FSharpFunc<object, Unit> {

            internal dev(MainWindowViewModel @_) {
                this.@_ = @_;
            }

            /// <summary>
            /// The command parameter is ignored; each call asks the context to open the activation
            /// dialog.
            /// </summary>
            public override Unit Invoke(object _arg2) {
                @_.context.OpenActivationDialog();
                return null;
            }
            public MainWindowViewModel @_;
        }

        [Serializable]
        internal sealed class dew : FSharpFunc<object, bool> {
            public MainWindowViewModel @this;
            /// <summary>
            /// Acts as the can-execute test for the trial request command: enabled exactly when its
            /// visibility is Visible.
            /// </summary>
            public override bool Invoke(object _arg3) {
                return this.@this.RequestTrialLicenseCommandVisibility == Visibility.Visible;
            }
        }

        [Serializable]
        internal sealed class dex : FSharpFunc<object, Unit> {
            public MainWindowViewModel @this;
            /// <summary>
            /// Opens the trial license request dialog through the context, ignoring the command
            /// parameter.
            /// </summary>
            public override Unit Invoke(object _arg4) {
                this.@this.context.OpenTrialLicenseRequestDialog();
                return null;
            }
        }

        [Serializable]
        internal sealed class ExitApplication : FSharpFunc<object, Unit> {

            internal ExitApplication(MainWindowViewModel @_) {
                this.@_ = @_;
            }

            /// <summary>
            /// Asks the context to shut down the application, passing null as the argument.
            /// </summary>
            public override Unit Invoke(object _arg5) {
                @_.context.Shutdown(null);
                return null;
            }
            public MainWindowViewModel @_;
        }

        [Serializable]
        internal sealed class CloseMainWindowAction : FSharpFunc<object, Unit> {

            internal CloseMainWindowAction(MainWindowViewModel @_) {
                this.@_ = @_;
            }

            /// <summary>
            /// Looks up the main window through the window service on each call and closes it.
            /// </summary>
            public override Unit Invoke(object _arg6) {
                @_.context.WindowService.GetWindow(PrismWindowKind.Main).Close();
                return null;
            }
            public MainWindowViewModel @_;
        }

        [Serializable]
        internal sealed class MinimizeMainWindowAction : FSharpFunc<object, Unit> {

            internal MinimizeMainWindowAction(MainWindowViewModel @_) {
                this.@_ = @_;
            }

            /// <summary>
            /// Minimizes the main window by setting its WindowState on the window returned by the
            /// window service.
            /// </summary>
            public override Unit Invoke(object _arg7) {
                @_.context.WindowService.GetWindow(PrismWindowKind.Main).WindowState = WindowState.Minimized;
                return null;
            }
            public MainWindowViewModel @_;
        }

        [Serializable]
        internal sealed class BrowseLearnLink : FSharpFunc<object, Unit> {

            internal BrowseLearnLink(MainWindowViewModel @_) {
                this.@_ = @_;
            }

            /// <summary>
            /// Opens the Learn link of the current site through the dialog service.
            /// </summary>
            public override Unit Invoke(object _arg8) {
                @_.dialogService.Browse(VallavanSite.Current.Learn);
                return null;
            }
            public MainWindowViewModel @_;
        }

        [Serializable]
        internal sealed partial class OpenReleaseNotes : FSharpFunc<object, Unit> {
            public MainWindowViewModel @_;
        }
    }
}
