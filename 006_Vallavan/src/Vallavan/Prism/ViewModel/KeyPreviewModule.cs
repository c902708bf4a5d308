namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.License;

[RequireQualifiedAccess]
public static partial class KeyPreviewModule {
    /// <summary>
    ///   Date format of the formatted preview for the user
    /// </summary>
    internal static string formatDate(DateTime date) =>
        date.ToString("d MMM yyyy", CultureInfo.InvariantCulture);

    /// <summary>
    ///   The holder of the license: personal and company, blank ones left out
    /// </summary>
    public static string holder(PrismLicense license) =>
        string.Join(
            " · ",
            new[] { license.LicensedToUser, license.LicensedToCompany }
                .Where(value => !string.IsNullOrWhiteSpace(value))
                .Select(value => value.Trim()));

    /// <summary>
    ///   "a trial license" / "a developer license" over the title, for use inside sentences
    ///   (the initial letter of the title is lowered)
    /// </summary>
    public static string inSentence(PrismLicense license) {
        // The title must be non-empty, because name[0] throws on an empty string.
        var name = title(license);
        return "a " + char.ToLowerInvariant(name[0]) + name.Substring(1);
    }

    /// <summary>
    ///   Why the license of the string is not a valid one: a sentence in plain words, or none
    ///   when the key parses
    /// </summary>
    public static FSharpOption<string> rejectionReason(PrismLicenseStatus status) {
        if (status is PrismLicenseStatus.Unlicensed unlicensed) {
            return FSharpOption<string>.Some(unlicensed.Item);
        }
        // Community needs no key, so pasting one is rejected.
        if (status.IsCommunity) {
            return FSharpOption<string>.Some("This edition of Prism runs without a license key.");
        }
        // Any status that is neither Unlicensed nor Community is cast to Licensed. Any other case
        // throws InvalidCastException.
        var license = ((PrismLicenseStatus.Licensed)status).Item;
        // A key that is valid but expired is still rejected. Only a valid, unexpired key yields
        // none.
        if (license.IsValid) {
            return license.IsExpired
                ? FSharpOption<string>.Some($"This key expired on {formatDate(license.ExpirationDate)}.")
                : null;
        }
        if (license.IsExpired) {
            return FSharpOption<string>.Some($"This key expired on {formatDate(license.ExpirationDate)}.");
        }
        if (license.FallbackReason is null) {
            return FSharpOption<string>.Some("This key isn't valid.");
        }
        var sentence = license.FallbackReason.Value;
        // The known fallback sentences are rewritten in the user's terms. The comparisons are
        // ordinal and exact, so any change in wording falls through to the last line.
        if (string.Equals(sentence, LicenseFallbackReason.SignatureInvalid)) {
            return FSharpOption<string>.Some("This key isn't valid. Check that you copied all of it.");
        }
        if (string.Equals(sentence, "This license key is not valid for Prism for AL; the license key is for Prism for C/AL")) {
            return FSharpOption<string>.Some("This key is for Prism for C/AL, not Prism for AL.");
        }
        if (string.Equals(sentence, "The license key is not for Prism for AL") || string.Equals(sentence, "This license key is not valid for Prism for AL")) {
            return FSharpOption<string>.Some("This key isn't for Prism for AL.");
        }
        if (string.Equals(sentence, "Not valid on this machine")) {
            return FSharpOption<string>.Some("This key isn't valid on this computer.");
        }
        if (string.Equals(sentence, "Unknown license type")) {
            return FSharpOption<string>.Some("This key has no license type. Contact Vallavan.");
        }
        // Unknown reasons are shown as they are only when they end with a full stop, that is, when
        // they read as sentences. Anything else gets the generic message.
        return sentence.EndsWith(".") ? FSharpOption<string>.Some(sentence) : FSharpOption<string>.Some("This key isn't valid.");
    }

    /// <summary>
    ///   Edition rank for comparison (Developer highest)
    /// </summary>
    internal static int editionRank(PrismLicense license) =>
        license.ApplicationProfile.Edition switch {
            { IsDeveloper: true } => 2
          , { IsTrial: true } => 1
          , _ /* Viewer */ => 0
        };

    /// <summary>
    ///   The ways a candidate license is a step down from a valid, unexpired installed license:
    ///   trial against paid, an edition below the installed one, an earlier expiry date, and another holder.
    ///   Holder passes only when the shown people read alike
    /// </summary>
    public static FSharpList<string> stepDowns(PrismLicenseStatus installed, PrismLicense candidate) {
        // With no valid, unexpired installed license there is nothing to step down from, so the
        // result is empty.
        if (installed is PrismLicenseStatus.Licensed { Item: { IsValid: true, IsExpired: false } installedLicense }) {
            var reasons = new List<string>();
            if (candidate.IsTrial && !installedLicense.IsTrial) {
                reasons.Add("It's a trial license.");
            }
            // Ranks are Developer 2, Trial 1, anything else 0. So a trial against a developer
            // license adds both this reason and the trial reason above.
            if (editionRank(candidate) < editionRank(installedLicense)) {
                reasons.Add("It has no developer features.");
            }
            // Only the dates are compared. An expiry earlier on the same day is not counted as
            // earlier.
            if (candidate.ExpirationDate.Date < installedLicense.ExpirationDate.Date) {
                reasons.Add($"It expires on {formatDate(candidate.ExpirationDate)}, earlier than your current license.");
            }
            var newWho = holder(candidate);
            var oldWho = holder(installedLicense);
            // The holders are compared after trimming and dropping blanks, ignoring case. For
            // example, "Ann · Acme" and "ann · ACME " read alike.
            if (!string.Equals(newWho, oldWho, StringComparison.OrdinalIgnoreCase)) {
                reasons.Add($"It's licensed to {newWho}, not {oldWho}.");
            }
            return ListModule.OfSeq(reasons);
        }
        return FSharpList<string>.Empty;
    }

    /// <summary>
    ///   Classify candidate against installed
    /// </summary>
    public static KeyPreview create(PrismLicenseStatus installed, PrismLicenseStatus candidate) {
        // Rejection is checked first, so an expired or invalid key is rejected even when it
        // matches the installed one.
        var rejection = rejectionReason(candidate);
        if (rejection is not null) {
            return KeyPreview.NewRejected(rejection.Value);
        }
        if (candidate is PrismLicenseStatus.Licensed licensed) {
            var license = licensed.Item;
            // Equal hashes mean the same key, and no step-downs are listed for it.
            if (installed is PrismLicenseStatus.Licensed installedLicensed && string.Equals(license.LicenseHash, installedLicensed.Item.LicenseHash)) {
                return KeyPreview.AlreadyInstalled;
            }
            return KeyPreview.NewAccepted(license, stepDowns(installed, license));
        }
        // A status that passed rejectionReason without being Licensed still gets the generic
        // rejection.
        return KeyPreview.NewRejected("This key isn't valid.");
    }
}
