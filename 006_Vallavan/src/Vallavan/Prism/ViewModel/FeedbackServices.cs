/*
 * A feedback view model gets everything it needs from this single immutable bundle: product name
 * and version, license status, an optional origin, a clock, and function values. Through those
 * functions it reads diagnostic context (last errors, workspaces, changed settings, log tail,
 * clipboard image), picks files, saves or sends feedback, and manages the reply address and
 * telemetry consent. The constructor stores each argument unchanged in a get-only property.
 * Nothing recomputes the stored data afterwards. The functions that take Unit run only when the
 * consumer invokes them, so each call reflects state at that moment rather than at construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.License;
using Vallavan.Services.Feedback;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Prism.ViewModel
{

[Serializable]
public sealed class FeedbackServices
{
    public string ProductName { get; }
    public string ProductVersion { get; }
    public PrismLicenseStatus LicenseStatus { get; }
    /// <summary>
    /// F# represents None as null at runtime, so a missing origin is a null reference here; test it
    /// with the option helpers rather than by calling members on it.
    /// </summary>
    public FSharpOption<string> Origin { get; }
    /// <summary>
    /// Time is taken from this TimeProvider, so a substitute provider can control timestamps.
    /// </summary>
    public TimeProvider Clock { get; }
    /// <summary>
    /// F# unit is null at runtime, so C# callers invoke these Unit-taking functions with a null
    /// argument. Each call re-runs the supplied function.
    /// </summary>
    public FSharpFunc<Unit, FSharpOption<RecordedFailure>> LastError { get; }
    public FSharpFunc<Unit, FSharpOption<RecordedFailure>> LastLoadFailure { get; }
    public FSharpFunc<Unit, FSharpList<WorkspaceSummary>> Workspaces { get; }
    public FSharpFunc<Unit, FSharpList<Tuple<string, string>>> ChangedSettings { get; }
    public FSharpFunc<byte[], Unit> OpenDiagnostics { get; }
    /// <summary>
    /// Absence is signalled with a null array here, unlike ClipboardPng, which returns an F#
    /// option; the two need different emptiness checks.
    /// </summary>
    public FSharpFunc<Unit, byte[]?> ReadLogTail { get; }
    public FSharpFunc<Unit, Unit> OpenLog { get; }
    public FSharpFunc<Unit, FSharpOption<byte[]>> ClipboardPng { get; }
    public FSharpFunc<Unit, FSharpOption<string>> ChooseFile { get; }
    /// <summary>
    /// The F# async is cold: no file is written until the returned computation is started. Its
    /// optional string result is None when nothing was saved.
    /// </summary>
    public FSharpFunc<Feedback, FSharpAsync<FSharpOption<string>>> SaveEml { get; }
    public FSharpFunc<Unit, Unit> EmailUs { get; }
    /// <summary>
    /// Like SaveEml, this returns a cold async, so feedback is sent only when the computation is
    /// run.
    /// </summary>
    public FSharpFunc<Feedback, FSharpAsync<Unit>> Send { get; }
    /// <summary>
    /// The pair returned here has the same shape SaveReplyAddress accepts, so a value read here can
    /// be stored back unchanged.
    /// </summary>
    public FSharpFunc<Unit, Tuple<string, bool>> ReplyAddress { get; }
    public FSharpFunc<Tuple<string, bool>, Unit> SaveReplyAddress { get; }
    public FSharpFunc<Unit, bool> TelemetryAllowed { get; }
    public FSharpFunc<Unit, Unit> AllowTelemetry { get; }
    public FSharpFunc<Unit, Unit> Thank { get; }
    public FSharpFunc<string, Unit> Saved { get; }
    /// <summary>
    /// The function is curried: apply it to the exception first, then apply the returned function
    /// to the message.
    /// </summary>
    public FSharpFunc<Exception, FSharpFunc<string, Unit>> LogError { get; }

    /// <summary>
    /// The attribute tells the trimmer to keep this type's fields and properties whenever the
    /// constructor is kept, so reflection over them keeps working in trimmed builds.
    /// </summary>
    [DynamicDependency(
        DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
        DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
        typeof(FeedbackServices))]
    public FeedbackServices(
        string productName,
        string productVersion,
        PrismLicenseStatus licenseStatus,
        FSharpOption<string> origin,
        TimeProvider clock,
        FSharpFunc<Unit, FSharpOption<RecordedFailure>> lastError,
        FSharpFunc<Unit, FSharpOption<RecordedFailure>> lastLoadFailure,
        FSharpFunc<Unit, FSharpList<WorkspaceSummary>> workspaces,
        FSharpFunc<Unit, FSharpList<Tuple<string, string>>> changedSettings,
        FSharpFunc<byte[], Unit> openDiagnostics,
        FSharpFunc<Unit, byte[]?> readLogTail,
        FSharpFunc<Unit, Unit> openLog,
        FSharpFunc<Unit, FSharpOption<byte[]>> clipboardPng,
        FSharpFunc<Unit, FSharpOption<string>> chooseFile,
        FSharpFunc<Feedback, FSharpAsync<FSharpOption<string>>> saveEml,
        FSharpFunc<Unit, Unit> emailUs,
        FSharpFunc<Feedback, FSharpAsync<Unit>> send,
        FSharpFunc<Unit, Tuple<string, bool>> replyAddress,
        FSharpFunc<Tuple<string, bool>, Unit> saveReplyAddress,
        FSharpFunc<Unit, bool> telemetryAllowed,
        FSharpFunc<Unit, Unit> allowTelemetry,
        FSharpFunc<Unit, Unit> thank,
        FSharpFunc<string, Unit> saved,
        FSharpFunc<Exception, FSharpFunc<string, Unit>> logError)
    {
        // No argument is checked for null; a null callback only fails when the consumer first
        // invokes it.
        ProductName = productName;
        ProductVersion = productVersion;
        LicenseStatus = licenseStatus;
        Origin = origin;
        Clock = clock;
        LastError = lastError;
        LastLoadFailure = lastLoadFailure;
        Workspaces = workspaces;
        ChangedSettings = changedSettings;
        OpenDiagnostics = openDiagnostics;
        ReadLogTail = readLogTail;
        OpenLog = openLog;
        ClipboardPng = clipboardPng;
        ChooseFile = chooseFile;
        SaveEml = saveEml;
        EmailUs = emailUs;
        Send = send;
        ReplyAddress = replyAddress;
        SaveReplyAddress = saveReplyAddress;
        TelemetryAllowed = telemetryAllowed;
        AllowTelemetry = allowTelemetry;
        Thank = thank;
        Saved = saved;
        LogError = logError;
    }

    /// <summary>
    /// Lists every property by name, so the output shows each callback
    /// object as well as the product fields.
    /// </summary>
    public override string ToString() =>
        "FeedbackServices { ProductName = " + ProductName
            + "; ProductVersion = " + ProductVersion
            + "; LicenseStatus = " + LicenseStatus
            + "; Origin = " + Origin
            + "; Clock = " + Clock
            + "; LastError = " + LastError
            + "; LastLoadFailure = " + LastLoadFailure
            + "; Workspaces = " + Workspaces
            + "; ChangedSettings = " + ChangedSettings
            + "; OpenDiagnostics = " + OpenDiagnostics
            + "; ReadLogTail = " + ReadLogTail
            + "; OpenLog = " + OpenLog
            + "; ClipboardPng = " + ClipboardPng
            + "; ChooseFile = " + ChooseFile
            + "; SaveEml = " + SaveEml
            + "; EmailUs = " + EmailUs
            + "; Send = " + Send
            + "; ReplyAddress = " + ReplyAddress
            + "; SaveReplyAddress = " + SaveReplyAddress
            + "; TelemetryAllowed = " + TelemetryAllowed
            + "; AllowTelemetry = " + AllowTelemetry
            + "; Thank = " + Thank
            + "; Saved = " + Saved
            + "; LogError = " + LogError + " }";
}

} // namespace Vallavan.Prism.ViewModel
