/*
 * Exposes application-wide state to WPF bindings: open workspaces, a searchable list of recent
 * items, mirror synchronization status, license presentation, the About page and a large set of
 * commands. Most license and visibility properties are computed from the IApp context each time
 * they are read and have no backing field. Bindings therefore only see new values when
 * UpdateRecentItems, SynchronizationStatusUpdated, UpdateLicenseDependentProperties or
 * NotifyProductUpdateInformation raises the matching change notifications. Messenger messages for
 * license and code-font changes arrive through the two IRecipient implementations. Each command
 * property builds a new FuncCommand on every read by wrapping lambdas that call into the view
 * model.
 */
namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

using CommunityToolkit.Mvvm.Messaging;
using IcedTasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Automation;
using Vallavan.Basis;
using Vallavan.Controls.IO;
using Vallavan.Domain;
using Vallavan.Licensing;
using Vallavan.License;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.Presentation.Skin;
using Vallavan.Prism.Mvvm.Utils;
using Vallavan.Prism.Mvvm.ViewModels.FileBrowsing;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Notification;
using Vallavan.Prism.Publishing;
using Vallavan.RecentItem;
using Vallavan.SiteNotice;
using Vallavan.SourceLocation;
using Vallavan.Workspace;
using Vallavan.Xform.DesktopCompile;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using static Vallavan.Async;

[Serializable]
public sealed partial class AppViewModel : ViewModel, IRecipient<CodeFontSettingChangedMessage>, IRecipient<LicenseChangedMessage>
{
    /// <summary>
    /// Source of license status, product version status, recent items and mirror status; nearly
    /// every computed property reads through it.
    /// </summary>
    private IApp context;
    private Serilog.ILogger logger;
    private OperationsViewModel operations;
    private NotificationCollectionViewModel notifications;
    private SiteNoticeAnnouncer siteNotices;
    private string installedVersion;
    private ProductUpdateViewModel productUpdate;
    private ObservableCollection<AppWorkspaceViewModel> openItems;
    private ObservableCollection<RecentItemViewModel> recentItems;
    /// <summary>
    /// Starts as the empty string, and the RecentSearchExpression setter turns null into empty, so
    /// this field is never null.
    /// </summary>
    private string recentSearch = "";
    /// <summary>
    /// Collection view over the recent items; it is refreshed whenever the search expression
    /// actually changes.
    /// </summary>
    private ListCollectionView recentItemsView;
    private ObservableCollection<MirrorItemViewModel> mirrorItems;
    private string synchStatus;
    private bool isSynchronizing;
    private bool unstructruedDirectoryStoreFiltered;
    private ObservableCollection<PageNavigationItemViewModel> pages;
    /// <summary>
    /// Read only when the About view model is built.
    /// </summary>
    private string buildSha;

    public IApp Application => context;
    public ObservableCollection<PageNavigationItemViewModel> Pages => pages;
    public OperationsViewModel Operations => operations;
    public NotificationCollectionViewModel Notifications => notifications;
    public ProductUpdateViewModel ProductUpdate => productUpdate;

    /// Window title that surfaces the preview release channel. Stable builds retain the
    /// default product branding without a suffix.
    public string WindowTitle
    {
        get
        {
            // Both titles are literals, so the suffix depends solely on the release channel flag.
            if (PrismEnv.ReleaseChannel.IsPreview)
                return "Vallavan Prism for C/AL — Preview";
            else
                return "Vallavan Prism for C/AL";
        }
    }

    /// Visibility of the in-window Preview channel banner. Shown only on preview builds.
    public Visibility PreviewVisibility
    {
        get
        {
            if (PrismEnv.ReleaseChannel.IsPreview)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }
    }

    /// <summary>
    /// A new AboutPageViewModel is built on every read, so version, license and update data reflect
    /// the context at that moment. The new-version link stays null unless the version check has
    /// completed and the stable release notes link parses as an absolute URI.
    /// </summary>
    public AboutPageViewModel About
    {
        get
        {
            Uri newVersionUrl = null;
            // A relative or malformed release notes link fails TryCreate and leaves the link null
            // rather than throwing.
            if (context.ProductVersionStatus is ProductVersionStatus.Checked checkedStatus
                && Uri.TryCreate(checkedStatus.product.Stable.ReleaseNotesLink, UriKind.Absolute, out var releaseNotesUrl))
            {
                newVersionUrl = releaseNotesUrl;
            }
            var vm = new AboutPageViewModel(
                        url => WindowsShell.openInDefaultBrowser(url),
                        newVersionUrl,
                        () => this.showLegalDocument(LegalDocument.PrivacyStatement, "Privacy Statement"),
                        () => this.showLegalDocument(LegalDocument.TermsOfUse, "Terms of Use"));
            vm.VersionText = $"Vallavan Prism for C/AL {installedVersion}";
            // Checks are ordered: no package gives the "not installed from MSIX" text, a developer
            // package gives "Developer", and any other package gives "MSIX".
            var package = PrismPackageModule.current.Value;
            vm.PackageText =
                package.IsNone ? "None (not installed from MSIX)"
                : package.IsDeveloperPackage ? "Developer"
                : "MSIX";
            // Reuses the LicenseStatus property, which evaluates the license label against the
            // current time.
            vm.LicenseText = this.LicenseStatus;
            vm.BuildYear = BuildMetadata.BuildDateTime.Year;
            vm.BuildSha = buildSha;
            // Formats as year-month-day and 24-hour time, for example 2000-01-31 13:05:09.
            vm.BuildTimestamp = BuildMetadata.BuildDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            // Only the date part of the hard expiration is shown.
            vm.BuildExpirationTimestamp = BuildMetadata.HardBuildExpirationDateTime.ToString("yyyy-MM-dd");
            return vm;
        }
    }

    public ObservableCollection<AppWorkspaceViewModel> OpenItems => openItems;
    public ObservableCollection<RecentItemViewModel> RecentItems => recentItems;
    public ICollectionView RecentItemsView => recentItemsView;

    /// <summary>
    /// The setter treats null as empty and compares ordinally, so setting the same text twice, or
    /// null while the text is empty, raises no notification and skips the view refresh.
    /// </summary>
    public string RecentSearchExpression
    {
        get => recentSearch;
        set
        {
            value ??= "";
            if (!string.Equals(value, recentSearch, StringComparison.Ordinal))
            {
                recentSearch = value;

                this.OnPropertyChanged("RecentSearchExpression");
                // Refresh runs after the property notification so the view re-evaluates its items
                // against the new text.
                recentItemsView.Refresh();
            }
        }
    }

    /// <summary>
    /// Reads the count live, but bindings only see a change because UpdateRecentItems raises this
    /// name after rebuilding the collection.
    /// </summary>
    public Visibility RecentItemsVisibility =>
        recentItems.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

    /// <summary>
    /// Rebuilds the recent list from scratch: it clears the collection, pairs each visible item
    /// with its folder line, and adds one view model per item numbered from 1.
    /// </summary>
    public void UpdateRecentItems()
    {
        recentItems.Clear();
        // This local shadows the openItems field; it holds the recent manager's visible items, not
        // the open workspaces.
        var openItems = context.RecentItemManager.VisibleItems;
        // F# List.zip requires both lists to have the same length, so folderLines must return
        // exactly one entry per visible item.
        var orderedLines =
            ListModule.Zip(
                openItems,
                RecentItemLocation.folderLines(openItems));

        // The index passed to the view model is one-based, so the first recent item gets 1 and the
        // third gets 3.
        var index = 0;
        foreach (var (recentItem, (pathParts, folderLine)) in orderedLines)
        {
            recentItems.Add(new RecentItemViewModel(context, recentItem, index + 1, pathParts, folderLine));
            index++;
        }

        // The collection object itself does not change, so these names are raised explicitly; the
        // visibility depends on the new count.
        this.OnPropertyChanged("RecentItems");
        this.OnPropertyChanged("RecentItemsVisibility");
    }

    public bool UnstructruedDirectoryStoreFiltered
    {
        get => unstructruedDirectoryStoreFiltered;
        set
        {
            // Notifications are raised only on a real change, and the filter color is raised too
            // because it is derived from this flag.
            if (value != unstructruedDirectoryStoreFiltered)
            {
                unstructruedDirectoryStoreFiltered = value;
                this.OnPropertyChanged("UnstructruedDirectoryStoreFiltered");
                this.OnPropertyChanged("UnstructruedDirectoryStoreFilterColor");
            }
        }
    }

    public SolidColorBrush UnstructruedDirectoryStoreFilterColor
    {
        get
        {
            // When the filter is on, the error foreground brush is used; otherwise the default
            // status brush.
            if (unstructruedDirectoryStoreFiltered)
                return SkinResources.lookupAs<SolidColorBrush>("VmErrorForeground");
            else
                return SkinResources.lookupAs<SolidColorBrush>("VmDefaultStatusForeground");
        }
    }

    public ObservableCollection<MirrorItemViewModel> MirrorItems => mirrorItems;
    public Visibility MirrorItemsVisibility =>
        mirrorItems.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

    /// <summary>
    /// Must be called whenever the mirror synchronizer status changes. IsSynchronizing is true only
    /// for the processing status, and the status text comes from ToShortString.
    /// </summary>
    public void SynchronizationStatusUpdated()
    {
        var syncStatus = context.MirrorSynchronizerStatus;
        this.IsSynchronizing = syncStatus is MirrorSyncStatus.MirrorSyncStatusProcessing;
        this.SynchronizationStatus = syncStatus.ToShortString(null);
    }

    public bool IsSynchronizing
    {
        get => isSynchronizing;
        set
        {
            if (value != isSynchronizing)
            {
                // Changing this flag also changes SynchronizationProgressVisibility, so both names
                // are raised.
                isSynchronizing = value;
                this.OnPropertyChanged("IsSynchronizing");
                this.OnPropertyChanged("SynchronizationProgressVisibility");
            }
        }
    }

    public Visibility SynchronizationProgressVisibility =>
            isSynchronizing ? Visibility.Visible : Visibility.Collapsed;

    public string SynchronizationStatus
    {
        get => synchStatus;
        set => base.Set(ref synchStatus, value, "SynchronizationStatus");
    }

    /// <summary>
    /// Null unless the status is the Licensed case; LicensedToCompany follows the same rule.
    /// </summary>
    public string LicensedToUser =>
        context.LicenseStatus is PrismLicenseStatus.Licensed info ? info.Item.LicensedToUser : null;

    public string LicensedToCompany =>
        context.LicenseStatus is PrismLicenseStatus.Licensed info ? info.Item.LicensedToCompany : null;

    public bool Licensed => context.LicenseStatus.HasValidLicense;

    public string LicenseStatus
    {
        get
        {
            // labelAndTooltip is evaluated at the current time and only the label is kept; the
            // tooltip property calls it again and keeps the second element.
            var (line, _) = LicenseStatusLine.labelAndTooltip(DateTime.Now, context.LicenseStatus);
            return line;
        }
    }

    public string LicenseStatusTooltipText
    {
        get
        {
            var (_, tooltip) = LicenseStatusLine.labelAndTooltip(DateTime.Now, context.LicenseStatus);
            return tooltip;
        }
    }

    /// <summary>
    /// Severity at the current time is mapped to a skin brush key and then looked up in the skin
    /// resources.
    /// </summary>
    public SolidColorBrush LicenseStatusColor =>
        SkinResources.lookupAs<SolidColorBrush>(
            LicenseStatusLine.brushKey(
                LicenseStatusLine.severity(DateTime.Now, context.LicenseStatus)));

    public string LicenseStatusIcon =>
        LicenseStatusLine.glyph(
            LicenseStatusLine.severity(DateTime.Now, context.LicenseStatus));

    /// <summary>
    /// True only when the current severity is Success; any other severity gives false.
    /// </summary>
    public bool LicenseStatusIsOk =>
        LicenseStatusLine.severity(DateTime.Now, context.LicenseStatus).Equals(LicenseSeverity.Success);

    public string LicenseKindText => LicenseStatusLine.kindTitle(context.LicenseStatus);

    public Visibility LicensedToUserVisibility =>
        string.IsNullOrWhiteSpace(this.LicensedToUser) ? Visibility.Collapsed : Visibility.Visible;

    public Visibility LicensedToCompanyVisibility =>
        string.IsNullOrWhiteSpace(this.LicensedToCompany) ? Visibility.Collapsed : Visibility.Visible;

    public Visibility LicensedToVisibility
    {
        get
        {
            // Collapsed only when both user and company are null or whitespace; one non-empty
            // value is enough to show the block.
            if (string.IsNullOrWhiteSpace(this.LicensedToUser) && string.IsNullOrWhiteSpace(this.LicensedToCompany))
                return Visibility.Collapsed;
            else
                return Visibility.Visible;
        }
    }

    /// <summary>
    /// License-related properties are computed on demand, so bindings would keep stale values after
    /// a license change without these notifications. The command names are included so bound
    /// controls fetch new command objects with updated CanExecute logic.
    /// </summary>
    public void UpdateLicenseDependentProperties()
    {
        this.OnPropertyChanged("HasDeveloperFeature");

        this.OnPropertyChanged("LicensedToUser");
        this.OnPropertyChanged("LicensedToCompany");

        // Update bound properties
        this.OnPropertyChanged("Licensed");
        this.OnPropertyChanged("LicenseStatus");
        this.OnPropertyChanged("LicenseStatusTooltipText");
        this.OnPropertyChanged("LicenseStatusColor");
        this.OnPropertyChanged("LicenseStatusIcon");
        this.OnPropertyChanged("LicenseStatusIsOk");
        this.OnPropertyChanged("LicenseKindText");
        this.OnPropertyChanged("LicensedToUserVisibility");
        this.OnPropertyChanged("LicensedToCompanyVisibility");
        this.OnPropertyChanged("LicensedToVisibility");
        this.OnPropertyChanged("RequestTrialLicenseCommand");
        this.OnPropertyChanged("RequestTrialLicenseCommandVisibility");
        this.OnPropertyChanged("CopyLicenseHashToClipboardCommand");
        this.OnPropertyChanged("CopyLicenseHashToClipboardVisibility");
    }

    /// <summary>
    /// Passes the current product version status to both the update view model and the site notice
    /// announcer; call it after the context's version status changes.
    /// </summary>
    public void NotifyProductUpdateInformation()
    {
        productUpdate.Update(context.ProductVersionStatus);
        siteNotices.Announce(context.ProductVersionStatus);
    }

    /// <summary>
    /// A license change message only re-raises the license-dependent properties; the message
    /// content is ignored.
    /// </summary>
    void IRecipient<LicenseChangedMessage>.Receive(LicenseChangedMessage _) =>
        this.UpdateLicenseDependentProperties();

    /// <summary>
    /// The font message carries nothing that is used here; the current code font settings are
    /// reapplied.
    /// </summary>
    void IRecipient<CodeFontSettingChangedMessage>.Receive(CodeFontSettingChangedMessage _) =>
        CodeFontResources.applySettings();

    public ICommand ActivateLicenseCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayLicensingUi(this)));

    /// <summary>
    /// Enabled only when there is no license or the trial has expired;
    /// RequestTrialLicenseCommandVisibility uses the same condition to show the button.
    /// </summary>
    public ICommand RequestTrialLicenseCommand =>
        new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => context.LicenseStatus.IsUnlicensed || (context.LicenseStatus.IsTrial && context.LicenseStatus.IsExpired)),
                        FuncConvert.FromAction<object>(_ => this.DisplayTrialRequestUi(this)));

    public Visibility RequestTrialLicenseCommandVisibility
    {
        get
        {
            if (context.LicenseStatus.IsUnlicensed || (context.LicenseStatus.IsTrial && context.LicenseStatus.IsExpired))
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }
    }

    /// <summary>
    /// The license hash option is captured when the getter runs, so the command is enabled only if
    /// a hash existed then. UpdateLicenseDependentProperties raises this name so the binding picks
    /// up a command built from the new status.
    /// </summary>
    public ICommand CopyLicenseHashToClipboardCommand
    {
        get
        {
            var hashOpt = context.LicenseStatus.TryGetLicenseHash;
            // hashOpt.Value is read only on execution, which CanExecute allows only when the
            // option is Some.
            return new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => OptionModule.IsSome(hashOpt)),
                                   FuncConvert.FromAction<object>(_ => this.DisplayCopyLicenseHashUi(this, ListModule.Singleton(hashOpt.Value))));
        }
    }

    /// <summary>
    /// Hidden only for trial licenses; an unlicensed state still shows the copy button, although
    /// its command is disabled when there is no hash.
    /// </summary>
    public Visibility CopyLicenseHashToClipboardVisibility =>
        context.LicenseStatus.IsTrial ? Visibility.Collapsed : Visibility.Visible;

    public ICommand CloseApplicationCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.RequestShutdown(this)));

    /// <summary>
    /// Always executable; the drag move itself is delegated to DragWindowMove.
    /// </summary>
    public FuncCommand DragMoveCommand =>
        new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => true),
                        FuncConvert.FromAction<object>(_ => this.DragWindowMove(this)));

    public FuncCommand MinimizeWindowCommand =>
        new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => true),
                        FuncConvert.FromAction<object>(_ => this.MinimizeWindow(this)));

    /// <summary>
    /// Executable state is delegated to IsTestMethodReady and re-evaluated by the command, not
    /// cached here.
    /// </summary>
    public ICommand TestCommand =>
        new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => this.IsTestMethodReady(this)),
                        FuncConvert.FromAction<object>(_ => this.RunTest(this)));

    public ICommand HelpDialogCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayHelpUi(this)));

    public ICommand HomePageCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayHomePageUi(this)));

    /// <summary>
    /// The title only affects the text of the error notification; the same document is opened by
    /// the About page link.
    /// </summary>
    public ICommand PrivacyPolicyCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.showLegalDocument(LegalDocument.PrivacyStatement, "Privacy Policy")));

    public ICommand FeedbackDialogCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayFeedbackUi(this)));

    public ICommand SettingsDialogCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplaySettingsUi(this)));

    public ICommand MirrorManagerCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayMirrorManagerUi(this)));

    public ICommand SettingsCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplaySettingsUi(this)));

    public ICommand SynchronizeMirrorsCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DoSynchronizeMirrors(this)));

    public ICommand OpenObjectFileDialogCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayOpenObjectFileDialogUi(this)));

    public ICommand OpenObjectDirectoryDefaultDialogCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayOpenObjectDirectoryDefaultDialogUi(this)));

    public ICommand OpenObjectDirectoryReVisionDialogCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayOpenObjectDirectoryReVisionDialogUi(this)));

    public ICommand OpenObjectDirectoryStarDialogCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayOpenObjectDirectoryStarDialogUi(this)));

    public ICommand OpenMirrorCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayOpenTemporaryEditableMirror(this)));

    public ICommand OpenLogCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayOpenLogFileUi(this)));

    public ICommand OpenInMemoryLogCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayOpenInMemoryLogUi(this)));

    public ICommand WipeLogFileCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.WipeLog(this)));

    public ICommand ShowLogDirectoryCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayOpenLogDirectoryUi(this)));

    /// <summary>
    /// These read the logger's live minimum level. Serilog enables a level when it is at or above
    /// the minimum, so with minimum Debug, Information and Debug are true and Verbose is false.
    /// </summary>
    public bool IsLogLevelInformation =>
        logger.IsEnabled(Serilog.Events.LogEventLevel.Information);

    public bool IsLogLevelVerbose =>
        logger.IsEnabled(Serilog.Events.LogEventLevel.Verbose);

    public bool IsLogLevelDebug =>
        logger.IsEnabled(Serilog.Events.LogEventLevel.Debug);

    /// <summary>
    /// The command parameter is passed unchanged as the selected level to
    /// ExecuteLoggingLevelSelector.
    /// </summary>
    public ICommand SetLogLevelCommand =>
        new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => this.IsLoggingLevelSelectorReady(this)),
                        FuncConvert.FromAction<object>(selection => this.ExecuteLoggingLevelSelector(this, selection)));

    public ICommand VersionCheckCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => this.DisplayVersionCheckUi(this)));

    public ICommand CloseOpenStoresCommand =>
        new FuncCommand(
            FuncConvert.FromFunc<object, bool>(_ => this.IsCloseOpenStoresUiReady(this)),
            FuncConvert.FromAction<object>(_ => this.DisplayCloseOpenStoresUi(this))
        );

    /// <summary>
    /// Disabled for a null parameter; a non-null parameter is cast to RecentItemViewModel, which
    /// throws for any other type. The async open is started through startAsVoidTask, so Execute
    /// returns without waiting for it.
    /// </summary>
    public FuncCommand OpenRecentItemCommand =>
        new FuncCommand(FuncConvert.FromFunc<object, bool>(vm => vm != null),
                        FuncConvert.FromAction<object>(vm => startAsVoidTask(this.LogicalTreeRecentItemAsync((RecentItemViewModel)vm))));

    public bool HasDeveloperFeature => context.HasDeveloperFeature;

    /// <summary>
    /// Available only when the environment allows managed garbage collection; the synchronous
    /// collection is wrapped with Async.ofSync so it runs as the command's async body.
    /// </summary>
    public ICommand GarbageCollectCommand =>
        FuncCommand.New(FuncConvert.FromFunc<object, bool>(_ => PrismEnv.AllowManagedMemoryGarbageCollection),
                        FuncConvert.FromFunc<object, Microsoft.FSharp.Control.FSharpAsync<Unit>>(_ => Async.ofSync(Garbage.program.collectNow())));

    /// Copies a legal document to the user's Desktop and reveals it. Reports an
    /// error notification when the document is not installed or cannot be copied.
    private void showLegalDocument(LegalDocument document, string title)
    {
        // tryFind gives an option; the missing case logs a warning and notifies the user instead
        // of throwing.
        var found = LegalDocuments.tryFind(document);
        if (OptionModule.IsNone(found))
        {
            logger.Warning("No {LegalDocument} found in the installation", document);
            notifications.NotifyError($"The {title} is not installed");
        }
        else
        {
            var path = found.Value;
            // Copy failures are caught so that no exception escapes a command handler; the path is
            // logged and the exception message is shown to the user.
            try
            {
                LegalDocuments.copyToDesktopAndReveal(path);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Could not copy {Path} to the desktop", path);
                notifications.NotifyError($"Could not open the {title}", ex.Message);
            }
        }
    }
}
