/*
 * Reads the licence service once, when the window is built, and keeps what it reports. Fields are
 * set in an order that matters: the installed status comes before the previous key, whose step
 * downs are measured against it, and the preview is computed last.
 */
using System;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel;

// The activation window's constructor: the installed licence as it stands, an empty key, and the
// commands, each enabled as its property says.
public sealed partial class ActivationViewModel
{
    public ActivationViewModel(NotificationCollectionViewModel notifications, ILogger logger, ILicenseService licenseService, IDialogService dialogService)
    {
        this._notifications = notifications;
        this._logger = logger;
        this._licenseService = licenseService;
        this._dialogService = dialogService;
        // Read once here; later licence changes do not refresh this field or the two below it.
        this._installed = licenseService.LicenseStatus;
        this._installedLicense = new LicenseStatusViewModel(TimeProvider.System, this._installed);
        this._installedIsValid = this._installed.HasValidLicense;
        this._licenseCode = "";
        // Must follow the assignment of _installed, because previousLicense compares the replaced
        // key's licence against it to list the step downs.
        this._previous = this.previousLicense();
        // The can-execute predicates read CanActivate, CanRemove and HasPrevious each time the
        // command is queried, not once here.
        this._okCommand = Command.Sync<object>(FuncConvert.FromAction<object>(_ => this.TryActivate()), FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => this.CanActivate)));
        this._removeCommand = Command.Sync<object>(FuncConvert.FromAction<object>(_ => this.RemoveLicense()), FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => this.CanRemove)));
        this._restoreCommand = Command.Sync<object>(FuncConvert.FromAction<object>(_ => this.RestorePreviousLicense()), FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => this.HasPrevious)));
        this._preview = this.check();
        this.WindowTitle = "Licence";
    }
}
