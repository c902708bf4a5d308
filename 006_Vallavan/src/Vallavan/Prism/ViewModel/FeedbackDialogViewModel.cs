/*
 * Pure helpers that turn license, size and workspace data into the text a feedback dialog shows.
 * Each result depends only on its arguments or on constants. workspaceSummary filters the symbol
 * index's modules by source and collects their distinct versions through uniqueLabels. kindOption
 * looks up the option for a kind and throws when the list has none.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

[RequireQualifiedAccess]
public static partial class FeedbackDialog
{
    public static FSharpList<FeedbackKindOption> Kinds => Closures.Feedback.kindOptions;

    public static long AttachmentCapacityBytes => attachmentsMaxBytes;

    /// <summary>The most the feedback service takes in one request (FeedbackViewModel.IsOverSizeLimit checks it).</summary>
    internal const long attachmentsMaxBytes = 2500000L;

    public static string formatBytes(long bytes)
    {
        // Sizes below 1024 are shown exactly; from 1024 up to just under 1 MiB they are rounded to
        // whole KiB.
        if (bytes < 1024)
            return bytes.ToString(CultureInfo.InvariantCulture) + " bytes";
        if (bytes < 1024 * 1024)
            return Math.Round(bytes / 1024.0).ToString(CultureInfo.InvariantCulture) + " KB";
        // The "0.0" format uses the current culture, unlike the two lines above, so the decimal
        // separator can vary; 2500000 bytes gives 2.38…, shown as "2.4 MB".
        return (bytes / (1024.0 * 1024.0)).ToString("0.0") + " MB";
    }

    public static string licenceDescription(PrismLicenseStatus status)
    {
        if (status is PrismLicenseStatus.Unlicensed)
            return "None";
        if (status.IsCommunity)
            return "Community";

        // Any status that is neither Unlicensed nor Community is cast to Licensed here; another
        // case would throw InvalidCastException.
        var userType = ((PrismLicenseStatus.Licensed)status).Item.UserType;
        string type =
            userType.IsMVP ? "MVP" :
            userType.IsCompanyName ? "Company-wide" :
            userType.IsUserName ? "Named user" :
            "Unknown user type";

        var license = ((PrismLicenseStatus.Licensed)status).Item;
        string trial = license.IsTrial ? type + " trial" : type;
        // The trial marker comes before the validity note, so an expired named-user trial reads
        // "Named user trial (expired)", with " · " and the company added when it isn't blank.
        string validity = license.IsValid ? trial :
            license.IsExpired ? trial + " (expired)" : trial + " (not valid)";
        string company = string.IsNullOrWhiteSpace(license.LicensedToCompany)
            ? "" : " · " + license.LicensedToCompany;

        return validity + company;
    }

    public static string licensedEmailAddress(PrismLicenseStatus status) =>
        status is PrismLicenseStatus.Licensed licensed
            && licensed.Item.UserEmailAddress != null
                ? licensed.Item.UserEmailAddress
                : "";

    /// <summary>
    /// The first character is kept as it is, and every later capital becomes a space plus its
    /// lowercase. "TrialLicense" gives "Trial license", and runs of capitals split per letter:
    /// "UIThread" gives "U i thread".
    /// </summary>
    public static string typeNameInWords(string name)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < name.Length; i++)
        {
            char c = name[i];
            if (i > 0 && char.IsUpper(c))
                sb.Append(' ').Append(char.ToLowerInvariant(c));
            else
                sb.Append(c);
        }
        return sb.ToString();
    }

    public static WorkspaceSummary workspaceSummary(WorkspaceSourceType sourceType, WorkspaceSymbolIndex symbols)
    {
        var modules = SeqModule.ToList(symbols.AllModules);
        // A module counts as workspace only when its source is Some(Workspace); modules with no
        // known source fall into the other count.
        var workspaceModules = ListModule.Filter(
            FuncConvert.FromFunc<Module, bool>(m =>
                Equals(symbols.TryGetModuleSource(m.Id), FSharpOption<ModuleSource>.Some(ModuleSource.Workspace))),
            modules);
        return new WorkspaceSummary(
            sourceType.ToString(),
            symbols.ObjectCount,
            workspaceModules.Length,
            modules.Length - workspaceModules.Length,
            uniqueLabels(workspaceModules, FuncConvert.FromFunc<Module, FSharpOption<Version>>(m => m.Runtime)),
            uniqueLabels(workspaceModules, FuncConvert.FromFunc<Module, FSharpOption<Version>>(m => m.Platform)),
            uniqueLabels(workspaceModules, FuncConvert.FromFunc<Module, FSharpOption<Version>>(m => m.Application)),
            symbols.CompilationUnitErrorCount);
    }

    /// <summary>The distinct versions the modules give (those without one left out), lowest first.</summary>
    static FSharpList<string> uniqueLabels(FSharpList<Module> modules, FSharpFunc<Module, FSharpOption<Version>> label) =>
        ListModule.OfSeq(modules.Select(m => label.Invoke(m)).Where(v => v != null).Select(v => v.Value).Distinct().OrderBy(v => v)
            .Select(v => v.ToString()));

    public static string workspaceLine(WorkspaceSummary workspace) =>
        $"Workspace: {workspace.Source} · {workspace.ObjectCount.ToString(CultureInfo.InvariantCulture)} objects";

    /// <summary>
    /// Linear search that returns the first option whose Kind matches; a kind that isn't listed
    /// throws KeyNotFoundException.
    /// </summary>
    static FeedbackKindOption kindOption(FeedbackKind kind, IReadOnlyList<FeedbackKindOption> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            var option = list[i];
            if (option.Kind == kind)
                return option;
        }
        throw new KeyNotFoundException();
    }
}
