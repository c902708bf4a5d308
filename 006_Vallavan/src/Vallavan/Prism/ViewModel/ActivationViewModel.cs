/*
 * Backs the license activation window: a typed key is stripped of whitespace, checked by the
 * license service and turned into a KeyPreview, which the Preview* properties, Message,
 * CanActivate, ActivateText and the OK command read. SetPreview replaces the preview and error
 * together and raises change notifications for every property derived from them, so bindings stay
 * in step. The installed status in _installed and the replaced license kept in _previous drive the
 * Installed*, Previous* and restore properties, and removing or restoring goes through a
 * confirmation dialog first. VersionStatusLine is a separate holder of a label, glyph, brush key,
 * headline and optional facts and link.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Input;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.FeatureTelemetry;
namespace Vallavan.Prism.ViewModel;

public sealed partial class ActivationViewModel: WindowViewModel
{
    
    /// <summary>
    /// RemoveLicense closes notifications using these same literal strings, so changing a value
    /// here means changing it there as well.
    /// </summary>
    public static string LicenseExpiresSoonNotificationTag { get; } = @"licenseExpiresSoonNotificationTag";
    public static string TryActivateNotificationTag { get; } = @"tryActivateNotificationTag";
    
    internal NotificationCollectionViewModel _notifications;
    internal ILogger _logger;
    internal ILicenseService _licenseService;
    internal IDialogService _dialogService;
    internal static Trace<ActivationViewModel> trace;

    /// <summary>
    /// _installed is the status that previews are computed against and that the Installed*
    /// properties branch on; _installedLicense supplies their display texts, icon and brush key.
    /// </summary>
    internal PrismLicenseStatus _installed;
    internal LicenseStatusViewModel _installedLicense;
    /// <summary>
    /// Kept apart from _installed; it decides whether restoring asks for confirmation first and
    /// whether the previous license is offered as a card or in the menu.
    /// </summary>
    internal bool _installedIsValid;
    internal string _licenseCode; // raw text in the license field
    internal KeyPreview _preview; // what the current code would do
    internal string _activationError; // shown when the current key couldn't be activated
    /// <summary>
    /// Item1 is the code, Item2 the license and Item3 the step-downs; null means there is nothing
    /// to restore, which HasPrevious and each Previous* property test first.
    /// </summary>
    internal Tuple<string, PrismLicense, FSharpList<string>> _previous; // the code, license and step-downs replaced, so it can be restored
    internal IRelayCommand<object> _okCommand;
    internal IRelayCommand<object> _removeCommand;
    internal IRelayCommand<object> _restoreCommand;
    /// <summary>
    /// Passing null as the error clears an earlier one; the LicenseCode setter does this on every
    /// change, so an old activation error disappears once the code is edited.
    /// </summary>
    internal void SetPreview(KeyPreview newPreview, string newActivationError)
    {
        _preview = newPreview;
        this._activationError = newActivationError;
        // Lists the properties computed from _preview or _activationError; a new property derived
        // from either has to be added here, or its binding keeps showing a stale value.
        this.OnPropertiesChanged(new string[] { "PreviewKind", "PreviewTitle", "PreviewHolder", "PreviewExpiry", "StepDownText", "Message", "HasMessage", "ActivateText", "CanActivate" });
        // the OK button's CanExecute depends on the preview
        this._okCommand.NotifyCanExecuteChanged();
    }
    /// <summary>
    /// Does nothing unless the preview is Accepted; the code is normalized again here so that
    /// whitespace typed into the field does not reach Activate, which receives the license and
    /// step-downs taken from the preview.
    /// </summary>
    internal void TryActivate()
    {
        ActivationViewModel self = this;
        if (_preview is KeyPreview.Accepted accepted)
        {
            FSharpList<string> stepDowns = accepted._stepDowns;
            PrismLicense license = accepted._license;
            self.Activate(self.normalizedCode(), license, stepDowns);
        }
    }
    // Restores the license a key has replaced; asks first while the installed license is still valid.
    internal void RestorePreviousLicense()
    {
        ActivationViewModel self = this;
        if (this._previous is null) { return; }
        Tuple<string, PrismLicense, FSharpList<string>> previous = _previous;
        FSharpList<string> stepDowns = previous.Item3;
        string code = previous.Item1;
        PrismLicense license = previous.Item2;
        // The || short-circuits: with no valid installed license the restore goes ahead without a
        // dialog; otherwise only the Primary (Restore) result goes ahead, and Cancel leaves
        // everything unchanged.
        if (!this._installedIsValid || this._dialogService.ContentDialog("Restore the previous license?", this.PreviousTitle + Environment.NewLine + this.PreviousDetails, this.PreviousStepDownText, "Restore", null, "Cancel", Vallavan.Prism.Mvvm.ContentDialogButton.Primary) is Vallavan.Prism.Mvvm.ContentDialogResult.Primary)
        {
            self.Activate(code, license, stepDowns);
        }
    }
    // Asks for confirmation, then removes the installed license and closes the window.
    internal void RemoveLicense()
    {
        ActivationViewModel self = this;
        Vallavan.Prism.Mvvm.ContentDialogResult result = this._dialogService.ContentDialog("Remove the license?", "Prism runs with limited features until you activate a license key. You can restore this license from this window afterwards.", null, "Remove", null, "Cancel", Vallavan.Prism.Mvvm.ContentDialogButton.Primary);
        if (result is Vallavan.Prism.Mvvm.ContentDialogResult.Primary)
        {
            _logger.Information("Removing license");
            // The notifications are closed and the window is shut only after RemoveLicense and
            // LoadLicense return; an exception from either skips those steps and leaves the window
            // open.
            try
            {
                _licenseService.RemoveLicense();
                FeatureTelemetry.Trigger(TelemetryEventKind.UpdateLicenseStatus, null, null, null);
                PrismLicenseStatus licenseStatus = this._licenseService.LoadLicense();
                this._notifications.CloseWithTag("tryActivateNotificationTag");
                this._notifications.CloseWithTag("licenseExpiresSoonNotificationTag");
                base.CloseWindow();
                return;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error removing license");
                // The current preview is passed back unchanged so that only the message changes;
                // Message shows _activationError ahead of any reason from the preview.
                self.SetPreview(this._preview, string.Concat(new string[]
                {
                    "Couldn't remove the license: ",
                    ex.Message
                }));
                return;
            }
        }
    }
    // The code as text, as it was typed or pasted.
    // Setting it checks `normalizedCode` again and updates the preview.
    public string LicenseCode
    {
        get
        {
            return _licenseCode;
        }
        set
        {
            ActivationViewModel self = this;
            // An identical value returns early, so assigning the same text again neither raises
            // change events nor calls the license service.
            if (!string.Equals(value, this._licenseCode))
            {
                _licenseCode = value;
                this.OnPropertyChanged("LicenseCode");
                // check runs synchronously inside the setter, so each edit that changes the text
                // and does not normalize to empty triggers a service check.
                self.SetPreview(self.check(), null);
            }
        }
    }
    public KeyPreview Preview
    {
        get
        {
            return this._preview;
        }
    }
    // Which card the preview shows.
    public string PreviewKind
    {
        get
        {
            if (_preview is KeyPreview.Accepted accepted)
            {
                // An F# list's TailOrNull is null only for the empty list, so this tests for at
                // least one step-down: an empty list gives "Accepted" and a one-item list gives
                // "StepDown".
                if (accepted._stepDowns.TailOrNull is not null)
                {
                    return "StepDown";
                }
                return "Accepted";
            }

            if (_preview is KeyPreview.Rejected)
            {
                return "Rejected";
            }

            // Reached only when the preview is neither Accepted nor Rejected; anything other than
            // AlreadyInstalled is reported as "Empty".
            if (_preview.IsAlreadyInstalled)
            {
                return "AlreadyInstalled";
            }

            return "Empty";
        }
    }
    // "Activates ..." or "Replaces it with ..." for an accepted key; null otherwise.
    public string PreviewTitle
    {
        get
        {
            ActivationViewModel self = this;
            if (_preview is KeyPreview.Accepted accepted)
            {
                PrismLicense newLicense = accepted._license;
                // Uses _installed rather than _installedIsValid: only a Licensed status whose
                // license is valid counts as being replaced.
                if (self._installed is PrismLicenseStatus.Licensed licensed && licensed.Item.IsValid)
                {
                    return "Replaces it with " + KeyPreviewModule.inSentence(newLicense);
                }
                return "Activates " + KeyPreviewModule.inSentence(newLicense);
            }
            return null;
        }
    }
    // The holder of the previewed license; null unless a key is accepted.
    public string PreviewHolder
    {
        get
        {
            if (_preview is KeyPreview.Accepted accepted)
            {
                PrismLicense license = accepted._license;
                return KeyPreviewModule.holder(license);
            }
            return null;
        }
    }
    // "Valid until 15 Jun 2027".
    public string PreviewExpiry
    {
        get
        {
            if (_preview is KeyPreview.Accepted accepted)
            {
                PrismLicense license = accepted._license;
                // Invariant culture with "d MMM yyyy" gives an unpadded day, an English month
                // abbreviation and a four-digit year, whatever the user's locale.
                return "Valid until " + license.ExpirationDate.ToString("d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            return null;
        }
    }
    // The step-downs of an accepted key, one per line; null when there are none.
    public string StepDownText
    {
        get
        {
            if(_preview is KeyPreview.Accepted accepted) {
                // The same non-empty test as in PreviewKind; the step-downs are then joined with
                // the platform newline.
                if(accepted._stepDowns.TailOrNull is not null) {
                    FSharpList<string> value = accepted._stepDowns;
                    return string.Join(Environment.NewLine, value);
                }
            }
            return null;
        }
    }
    // The activation error if there is one, otherwise what the preview says is wrong with the key.
    public string Message
    {
        get
        {
            // Order matters: an activation or removal error hides the preview's own reason until
            // SetPreview is called with a null error.
            if (_activationError is not null)
            {
                return _activationError;
            }

            if (_preview is KeyPreview.Rejected rejected)
            {
                return rejected._reason;
            }

            if (_preview.IsAlreadyInstalled)
            {
                return "This key is already installed.";
            }

            return null;
        }
    }
    public bool HasMessage
    {
        get
        {
            ActivationViewModel self = this;
            // An empty string counts as no message, just like null.
            return !string.IsNullOrEmpty(self.Message);
        }
    }
    public bool CanActivate
    {
        get
        {
            // Empty, Rejected and AlreadyInstalled block activation; any other preview case, such
            // as Accepted, allows it.
            if (_preview.IsEmpty || _preview is KeyPreview.Rejected || _preview.IsAlreadyInstalled)
            {
                return false;
            }
            return true;
        }
    }
    // "Activate anyway" when the key comes with step-downs
    public string ActivateText
    {
        get
        {
            if (this._preview is KeyPreview.Accepted accepted)
            {
                if (accepted._stepDowns.TailOrNull is not null)
                {
                    return "Activate anyway";
                }
            }

            return "Activate";
        }
    }
    public LicenseStatusViewModel InstalledLicense
    {
        get
        {
            return _installedLicense;
        }
    }
    /// <summary>
    /// Missing user, company or tooltip texts are dropped before joining, so no blank lines appear;
    /// when all three are missing the tooltip is an empty string.
    /// </summary>
    public string InstalledToolTip => string.Join(Environment.NewLine, new List<string>()
    {
        _installedLicense.LicensedToUser,
        _installedLicense.LicensedToCompany,
        _installedLicense.LicenseStatusTooltipText
    }.Where((string str) =>
        {
            return !string.IsNullOrEmpty(str);
        }));
    public string InstalledTitle
    {
        get
        {
            // The community license is titled "No license" here, while InstalledStatus still shows
            // its LicenseText.
            if (this._installed is PrismLicenseStatus.Unlicensed || this._installed.IsCommunity)
            {
                return "No license";
            }
            else
            {
                // A licensed but invalid status falls through to the generic "License key" title.
                if (this._installed is PrismLicenseStatus.Licensed licensed && licensed.Item.IsValid)
                {
                    return this._installedLicense.LicenseTitle;
                }
            }
            return "License key";
        }
    }
    // The installed license's status, or "Feature limited" without a license
    public string InstalledStatus
    {
        get
        {
            if (this._installed is PrismLicenseStatus.Unlicensed)
            {
                return "Feature limited";
            }
            else
            {
                // An expired license still shows its own status text; any other status reaching
                // this point gets "Not valid".
                if (this._installed.IsCommunity || (this._installed is PrismLicenseStatus.Licensed licensed && (licensed.Item.IsValid || licensed.Item.IsExpired)))
                {
                    return this._installedLicense.LicenseText;
                }
            }
            return "Not valid";
        }
    }
    public string InstalledGlyph
    {
        get
        {
            if (this._installed is PrismLicenseStatus.Unlicensed)
            {
                // Without a license a fixed glyph is used, because the status icon of the view
                // model is not consulted in that case.
                return "\uE946";
            }
            else
            {
                return this._installedLicense.StatusIcon;
            }
        }
    }
    public bool InstalledGlyphIsFilled
    {
        get
        {
            return this._installedLicense.StatusIsOk;
        }
    }
    public SolidColorBrush InstalledBrush
    {
        get
        {
            if (this._installed is PrismLicenseStatus.Unlicensed)
            {
                // Unlicensed uses the secondary text brush; every other status looks up the brush
                // key from the status view model in the skin resources.
                return SkinResources.lookupAs<SolidColorBrush>("TextFillColorSecondaryBrush");
            }
            return SkinResources.lookupAs<SolidColorBrush>(this._installedLicense.StatusBrushKey);
        }
    }
    // Only a license key can be removed; no license and the community license stay as they are.
    public bool CanRemove
    {
        get
        {
            if (_installed is PrismLicenseStatus.Unlicensed || _installed.IsCommunity) { return false; }
            return true;
        }
    }
    // Whether a replaced license is kept so it can be restored.
    public bool HasPrevious
    {
        get
        {
            return _previous is not null;
        }
    }
    // Whether the replaced license is offered on a card: only while the installed license is not valid.
    public bool ShowPreviousCard
    {
        get
        {
            // ShowPreviousCard and ShowRestoreInMenu exclude each other: with a previous license
            // exactly one of them is true, chosen by _installedIsValid, and with none both are
            // false.
            bool hasPrevious = _previous is not null;
            bool installedIsValid = this._installedIsValid;
            if (!hasPrevious) { return false; }
            return !installedIsValid;
        }
    }
    // The same offer in the menu while the installed license is valid.
    public bool ShowRestoreInMenu
    {
        get
        {
            bool hasPrevious = _previous is not null;
            bool installedIsValid = this._installedIsValid;
            if (!hasPrevious) { return false; }
            return installedIsValid;
        }
    }
    public bool HasMoreOptions
    {
        get
        {
            ActivationViewModel self = this;
            // The more-options button is shown when there is a license to remove or when the
            // restore entry would appear in its menu.
            if (self.CanRemove) { return true; }
            return self.ShowRestoreInMenu;
        }
    }
    public string RestoreMenuText
    {
        get
        {
            FSharpOption<string> str;
            // A null FSharpOption is None in F#, so the property returns null when there is no
            // previous license.
            if (!(_previous is not null)) { str = null; }
            else
            {
                Tuple<string, PrismLicense, FSharpList<string>> previous = _previous;
                PrismLicense license = previous.Item2;
                string expiry = license.ExpirationDate.ToString("d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
                // The license title is lower-cased to read mid-sentence, and the expiry uses the
                // same invariant "d MMM yyyy" format as the preview.
                str = FSharpOption<string>.Some($"Restore the previous {KeyPreviewModule.title(license).ToLowerInvariant()} (until {expiry})…");
            }
            FSharpOption<string> optionValue = str;
            return optionValue is not null ? optionValue.Value : null;
        }
    }
    public string PreviousTitle
    {
        get
        {
            if (_previous is null) { return null; }
            PrismLicense license = _previous.Item2;
            return KeyPreviewModule.title(license);
        }
    }
    public string PreviousDetails
    {
        get
        {
            FSharpOption<string> str;
            if (!(_previous is not null)) { str = null; }
            else
            {
                Tuple<string, PrismLicense, FSharpList<string>> previous = _previous;
                PrismLicense license = previous.Item2;
                string expiry = license.ExpirationDate.ToString("d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
                string holder = KeyPreviewModule.holder(license);
                // An empty holder drops the holder and separator and capitalizes "Valid until";
                // otherwise the holder comes first, followed by " · valid until " and the date.
                str = (holder is not null && holder.Length == 0) ? string.Concat(new string[]
                {
                    "Valid until ",
                    expiry
                }) :
                   string.Concat(new string[]
                {
                    holder,
                    " · valid until ",
                    expiry
                });
            }
            FSharpOption<string> optionValue = str;
            return optionValue is not null ? optionValue.Value : null;
        }
    }
    public string PreviousStepDownText
    {
        get
        {
            if (this._previous is not null)
            {
                FSharpList<string> stepDowns = this._previous.Item3;
                // Non-empty test as in PreviewKind, so an empty step-down list yields null and the
                // confirmation dialog gets no step-down text.
                if (stepDowns.TailOrNull is not null)
                {
                    return string.Join(Environment.NewLine, stepDowns);
                }
            }
            return null;
        }
    }
    // Relay commands, so the buttons follow their `CanExecute`.
    public IRelayCommand<object> OkCommand
    {
        get
        {
            return _okCommand;
        }
    }
    public IRelayCommand<object> RemoveCommand
    {
        get
        {
            return _removeCommand;
        }
    }
    public IRelayCommand<object> RestoreCommand
    {
        get
        {
            return _restoreCommand;
        }
    }
    // The code as typed, reduced to the characters that make up the key.
    internal string normalizedCode()
    {
        // Removes every whitespace character, including line breaks and tabs from a pasted key;
        // "AB CD\n12" becomes "ABCD12", while other characters and their case are kept.
        string str = this._licenseCode;
        return new string((from c in str
         where !char.IsWhiteSpace(c)
         select c).ToArray<char>());
    }
    // Checks the code with the license service; a failure becomes a Rejected preview.
    internal KeyPreview checkCode(string code)
    {
        KeyPreview result;
        try
        {
            // The service result is combined with _installed, so the same code can give a
            // different preview depending on what is currently installed.
            result = KeyPreviewModule.create(this._installed, this._licenseService.CheckLicense(code));
        }
        catch (Exception ex)
        {
            this._logger.Warning(ex, "Checking a license key failed");
            result = KeyPreview.NewRejected("Couldn't check this key: " + ex.Message);
        }
        return result;
    }
    internal  KeyPreview check()
    {
        ActivationViewModel self = this;
        string str = self.normalizedCode();
        // A code that is empty or only whitespace becomes Empty without calling the license
        // service.
        if (str is not null && str.Length == 0)
        {
            return KeyPreview.Empty;
        }
        return self.checkCode(str);
    }
}
/// <summary>
/// Holds a label, glyph, brush key and headline, plus optional facts and an optional link of two
/// strings, all set in the constructor and read through getters. The F# NoEquality and NoComparison
/// attributes mark the type as having no structural equality or comparison in F#.
/// </summary>
[Serializable]
[Microsoft.FSharp.Core.NoEqualityAttribute]
[Microsoft.FSharp.Core.NoComparisonAttribute]
internal sealed class VersionStatusLine
{
    internal VersionStatusLine(string label, string glyph, string brushKey, string headline, FSharpOption<string> facts, FSharpOption<Tuple<string, string>> link)
    {
        this.label = label;
        this.glyph = glyph;
        this.brushKey = brushKey;
        this.headline = headline;
        this.facts = facts;
        this.link = link;
    }
    internal string Label
    {
        [DebuggerNonUserCode]
        get
        {
            return this.label;
        }
    }
    
    internal string Glyph
    {
        [DebuggerNonUserCode]
        get
        {
            return this.glyph;
        }
    }
    internal string BrushKey
    {
        [DebuggerNonUserCode]
        get
        {
            return this.brushKey;
        }
    }
    internal string Headline
    {
        [DebuggerNonUserCode]
        get
        {
            return this.headline;
        }
    }
    internal FSharpOption<string> Facts
    {
        [DebuggerNonUserCode]
        get
        {
            return this.facts;
        }
    }
    internal FSharpOption<Tuple<string, string>> Link
    {
        [DebuggerNonUserCode]
        get
        {
            return this.link;
        }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string label;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string glyph;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string brushKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string headline;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpOption<string> facts;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpOption<Tuple<string, string>> link;
    /// <summary>
    /// The option fields are concatenated as objects, so a None value, being null, adds nothing
    /// after its "=".
    /// </summary>
    public override string ToString()
    {
        // Lists every field by name.
        return "VersionStatusLine { label = " + label
            + "; glyph = " + glyph
            + "; brushKey = " + brushKey
            + "; headline = " + headline
            + "; facts = " + facts
            + "; link = " + link + " }";
    }
}
