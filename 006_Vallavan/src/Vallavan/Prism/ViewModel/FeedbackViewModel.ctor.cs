/*
 * Builds the feedback dialog's starting state. The live services are made from the application and
 * an optional origin label, and each form field is then set either from one service call or from a
 * fixed default. diagnosticsJson turns the workspaces, the last error, a failed load and the
 * changed settings into indented UTF-8 JSON, and failureJson shapes each failure for it.
 */
namespace Vallavan.Prism.ViewModel {
  using System;
  using System.Linq;
  using System.Text.Json;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;

  // The feedback dialog's constructor: the live services for the application, and the form's
  // starting state read from them (reply address, log tail, last error, workspaces, diagnostics).
  public sealed partial class FeedbackViewModel {
    internal static int initStage;

    public FeedbackViewModel(IPrismService application, FSharpOption<Vallavan.Services.FeatureTelemetry.FeedbackContext> context) {
      // The reference stays empty until the last line of the constructor sets its contents, so
      // anything reading it during construction gets null.
      this.@this = new FSharpRef<FeedbackViewModel>(null);
      // With a context, items "A" and "B" give the origin "B (A)"; without one the origin is None.
      FSharpOption<string> origin = context == null ? null : FSharpOption<string>.Some(context.Value.Item2 + " (" + context.Value.Item1 + ")");
      this.services = Live(application, origin);
      this.noClipboardImage = "The clipboard holds no image. Copy a screenshot first, then paste it here.";
      this.selectedKind = null;
      this.description = "";
      this.licensedEmail = FeedbackDialog.licensedEmailAddress(this.services.LicenseStatus);
      Tuple<string, bool> reply = this.services.ReplyAddress.Invoke(null);
      // A null address becomes the empty string; the second item decides whether the address is
      // remembered.
      this.fromEmail = reply.Item1 ?? "";
      this.rememberEmail = reply.Item2;
      this.includeLogFile = true;
      this.logTail = this.services.ReadLogTail.Invoke(null) ?? Array.Empty<byte>();
      this.attachmentFilePath = "";
      this.attachmentFileBytes = 0L;
      this.screenshot = null;
      this.screenshotThumbnail = null;
      this.screenshotDescription = "";
      this.clipboardNote = "";
      this.shareTelemetry = false;
      this.isSending = false;
      this.sendError = "";
      // The telemetry checkbox appears only when telemetry is not already allowed.
      this.showTelemetryOption = !this.services.TelemetryAllowed.Invoke(null);
      this.lastError = this.services.LastError.Invoke(null);
      this.workspaces = this.services.Workspaces.Invoke(null);
      this.includeDiagnostics = true;
      // The diagnostics bytes are built once here, from the workspaces and last error just read
      // plus the last load failure and changed settings.
      this.diagnostics = diagnosticsJson(this.workspaces, this.lastError, this.services.LastLoadFailure.Invoke(null), this.services.ChangedSettings.Invoke(null));
      this.sizeProperties = ListModule.OfArray(new[] { "LogSizeText", "AttachmentSizeText", "DiagnosticsDescription", "SizeText", "PayloadFraction", "IsOverSizeLimit", "CanSend" });
      this.@this.contents = this;
    }

    /// <summary>
    /// A null failure gives null. A Stage of None gives a null stage, and a null exception gives
    /// null type, message and stack trace.
    /// </summary>
    internal static object failureJson(RecordedFailure failure) =>
      failure == null ? null : new {
        time = failure.Time,
        stage = failure.Stage == null ? null : failure.Stage.Value,
        type = failure.Exception?.GetType().FullName,
        message = failure.Exception?.Message,
        stackTrace = failure.Exception?.ToString()
      };

    /// <summary>diagnostics.json: the workspaces, the last error with its stack trace, a failed workspace load and the changed settings.</summary>
    internal static byte[] diagnosticsJson(FSharpList<WorkspaceSummary> workspaces, FSharpOption<RecordedFailure> lastError, FSharpOption<RecordedFailure> lastLoadFailure, FSharpList<Tuple<string, string>> changedSettings) {
      // ToDictionary throws if two changed settings share a name.
      var document = new {
        workspaces = workspaces.Select(w => new {
          sourceType = w.SourceType, objects = w.Objects, apps = w.Apps, packages = w.Packages,
          runtimes = w.Runtimes.ToArray(), platforms = w.Platforms.ToArray(), applications = w.Applications.ToArray(), filesWithErrors = w.FilesWithErrors
        }).ToArray(),
        lastError = failureJson(lastError == null ? null : lastError.Value),
        lastLoadFailure = failureJson(lastLoadFailure == null ? null : lastLoadFailure.Value),
        changedSettings = changedSettings.ToDictionary(s => s.Item1, s => s.Item2)
      };
      // The anonymous object becomes indented JSON written straight to UTF-8 bytes.
      return JsonSerializer.SerializeToUtf8Bytes(document, new JsonSerializerOptions { WriteIndented = true });
    }
  }
}
