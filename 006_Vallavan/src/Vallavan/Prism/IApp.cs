/*
 * Declares the application-wide services that views and view models call: logging and code style,
 * message and file dialogs, license state, lifecycle and restart, recent items, mirror management
 * and synchronization, opening and disposing object stores, and workspace exploration. It extends
 * INotifyPropertyChanged, so an implementation can notify bindings when properties change.
 * Optional results come back as FSharpOption, whose None is null when seen from C#, so callers
 * must test for it before reading Value.
 */
namespace Vallavan.Prism
{
    using Microsoft.FSharp.Core;
    using Serilog;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using System.Windows;

    using Vallavan;
    using Vallavan.Basis;
    using Vallavan.License;
    using Vallavan.Prism.Mvvm;
    using Vallavan.Prism.Mvvm.ViewModels;
    using Vallavan.Prism.Mvvm.ViewModels.Operation;
    using Vallavan.Prism.ViewModel;
    using Vallavan.Workspace;

    /// <summary>
    /// Interface for the Prism application.
    /// Provides access to all properties and methods needed by views and view models.
    /// </summary>
    public interface IApp : INotifyPropertyChanged
    {
        // Core services
        ILogger Logger { get; }
        LogService LogService { get; }
        CodeStyle CodeStyle { get; }
        Window Window { get; }
        IWindowService WindowService { get; }
        OperationsViewModel Operations { get; }

        // Dialog operations
        void Toast(string caption, string message, MessageBoxImage icon);
        /// <summary>
        /// Takes the exception itself along with a message, whereas Toast takes a caption and a
        /// MessageBoxImage icon.
        /// </summary>
        void ExceptionToast(string message, Exception error);
        bool ConfirmDialog(string caption, string message);
        void InformationDialog(string caption, string message, string detail);
        /// <summary>
        /// Returns a ContentDialogResult rather than a bool, because the caller supplies three
        /// button labels: primary, secondary and close.
        /// </summary>
        ContentDialogResult ContentDialog(string caption, string message, string detail, string primaryText, string secondaryText, string closeText);
        FSharpOption<DirectoryInfo> DirectoryDialog(string caption);
        FSharpOption<FileInfo> OpenFileDialog(string caption, string defaultExtension, string filter);
        FSharpOption<FileInfo> SaveFileDialog(string caption, string defaultExtension, string filter);

        // License management
        PrismLicenseStatus LicenseStatus { get; }
        void UpdateLicenseStatus();
        PrismApplicationProfile ActiveProfile { get; }
        Uri FeedbackService { get; }
        ProductVersionStatus ProductVersionStatus { get; }
        bool HasDeveloperFeature { get; }

        // Application lifecycle
        void Exit();
        bool Restart();
        AppExitState ExitState { get; }
        /// <summary>
        /// Takes an F# function from unit to unit, so C# callers must build an FSharpFunc, for
        /// example with FuncConvert.
        /// </summary>
        void ExecuteOnOpen(FSharpFunc<Unit, Unit> f);

        // Recent items management
        RecentObjectStoreManager.RecentItemManager RecentItemManager { get; }

        // ObjectStore mirror management
        MirrorManager MirrorManager { get; }

        /// <summary>Whether the backend server the mirror synchronizes with is running.</summary>
        bool BackendServerRunning();

        /// <summary>How many application windows are open; a window that closes counts itself out.</summary>
        int ApplicationCount { get; set; }

        // Mirror Synchronizer
        MirrorSynchronizer MirrorSynchronizer { get; }
        /// <summary>
        /// Qualified with the Workspace namespace to select that MirrorSyncStatus type explicitly.
        /// </summary>
        Vallavan.Workspace.MirrorSyncStatus MirrorSynchronizerStatus { get; }

        // ObjectStore lifecycle
        Encoding DefaultObjectEncoding();
        /// <summary>
        /// DefaultObjectEncoding returns an Encoding that a caller can pass here when opening a
        /// store.
        /// </summary>
        void OpenStore(ObjectStorePath store, Encoding encoding);
        bool IsStoreOpen(ObjectStorePath store);
        /// <summary>
        /// Takes a plain object, so an implementation has to check the argument's type itself.
        /// </summary>
        void DisposeStore(object workspaceArg);

        // Version and checks
        void VersionCheck();
        void SegoeFluentIconsCheck();
        void Test();

        // IBusyable
        [System.Obsolete("Use BusyCursor.Start() or BusyCursor.Cycle()")]
        void SetBusy();

        // Busy-cursor lifetime helpers
        BusyCursorHandler BusyCursor { get; }

        // Dialog operations
        void OpenObjectFileDialog();
        void OpenMirrorDialog();
        void OpenObjectDirectoryDefaultDialog();
        void OpenObjectDirectoryReVisionDialog();
        void OpenObjectDirectoryStarDialog();
        void OpenActivationDialog();
        void OpenTrialLicenseRequestDialog();
        void MirrorManagerDialog();
        void SettingsDialog();
        void BrowseTo(Uri uri);
        void FeedbackDialog();
        void CloseAllStoresDialog();

        // Workspace operations
        void Explore(ObjectStorePath path);
        /// <summary>
        /// The overloads accept the target as an ObjectStorePath, a FileInfo, a DirectoryInfo or a
        /// raw string.
        /// </summary>
        void Explore(FileInfo path);
        void Explore(DirectoryInfo path);
        void Explore(string path);

        // Settings
        void ApplySettings();
    }
}
