/*
 * Backs the feedback window: it holds the user's message, reply address and optional attachments
 * (log tail, one file, a clipboard screenshot, diagnostics) and turns them into a Feedback record
 * for sending. Setters store a value and then raise change notices for the properties that read it
 * through NotifyAll, appending sizeProperties wherever the change alters the payload size. The
 * size bar, the over-limit check and CanSend all derive from EstimatedPayloadLength, which
 * composes the whole message text on each read. GetFeedback refreshes the log tail and copies the
 * included parts, and Remember stores the reply address and telemetry choice through the injected
 * FeedbackServices, which Live builds for the running application.
 */
namespace Vallavan.Prism.ViewModel {
  using CommunityToolkit.Mvvm.Input;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Core.CompilerServices;
  using Vallavan.Basis;
  using Vallavan.Prism;
  using Vallavan.Prism.Automation;
  using Vallavan.Prism.Mvvm.ViewModels.Windows;
  using Vallavan.Services.Feedback;
  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using System.IO;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  
  [Serializable]
  public sealed partial class FeedbackViewModel : WindowViewModel {
    /// <summary>
    /// Injected product details, clock and callbacks; every read of the log, clipboard, files,
    /// settings and mail goes through these functions.
    /// </summary>
    internal FeedbackServices services;
    
    /// <summary>
    /// Reference to this same instance; NotifyAll raises its notices through it, so it has to be
    /// filled before any setter that notifies runs.
    /// </summary>
    internal FSharpRef<FeedbackViewModel> @this;
    
    internal static Trace<FeedbackViewModel> trace;
    
    internal string noClipboardImage;
    
    /// <summary>
    /// None while no kind is chosen; the label, placeholder and the first message line fall back or
    /// drop out in that case.
    /// </summary>
    internal FSharpOption<FeedbackKindOption> selectedKind;
    
    internal string description;
    
    /// <summary>
    /// Address taken from the licence; ReplyAddress uses it when nothing is typed, and
    /// EmailPlaceholder and EmailNote show it.
    /// </summary>
    internal string licensedEmail;
    
    /// <summary>
    /// Must not be null, because ReplyAddress, IsEmailInvalid, EmailNote and Remember call Trim on
    /// it.
    /// </summary>
    internal string fromEmail;
    
    internal bool rememberEmail;
    
    internal bool includeLogFile;
    
    /// <summary>
    /// Tail of the log; its length feeds the size figures, and GetFeedback reads it again before
    /// sending, so LogSizeText can be older than what is sent.
    /// </summary>
    internal byte[] logTail;
    
    internal string attachmentFilePath;
    
    /// <summary>
    /// Size taken when the path was set, or 0 if the file did not exist then; later changes to the
    /// file on disk are not picked up.
    /// </summary>
    internal long attachmentFileBytes;
    
    /// <summary>
    /// PNG bytes of the pasted screenshot; None means no screenshot is attached.
    /// </summary>
    internal FSharpOption<byte[]> screenshot;
    
    internal ImageSource screenshotThumbnail;
    
    internal string screenshotDescription;
    
    internal string clipboardNote;
    
    internal bool shareTelemetry;
    
    internal bool isSending;
    
    internal string sendError;
    
    internal bool showTelemetryOption;
    
    /// <summary>
    /// When present, DiagnosticsDescription says so, and ContextLines adds an error line only while
    /// diagnostics are included.
    /// </summary>
    internal FSharpOption<RecordedFailure> lastError;
    
    /// <summary>
    /// Each summary becomes one line of the context block through the WorkspaceLine closure.
    /// </summary>
    internal FSharpList<WorkspaceSummary> workspaces;
    
    internal bool includeDiagnostics;
    
    /// <summary>
    /// Diagnostics payload; it counts towards the size and is copied into the Feedback only while
    /// includeDiagnostics is true.
    /// </summary>
    internal byte[] diagnostics;
    
    /// <summary>
    /// Names of the properties that show the payload size; they are appended to the notices of each
    /// change that can alter that size.
    /// </summary>
    internal FSharpList<string> sizeProperties;
    /// <summary>
    /// Walks the F# list node by node: the loop stops when the tail is null, which is the terminal
    /// empty node, so each real name is raised once in list order and an empty list raises nothing.
    /// </summary>
    internal void NotifyAll(FSharpList<string> names) {
      FSharpList<string> current = names;
      FSharpList<string> tail = current.TailOrNull;
      for (; (tail != null);) {
        string name = current.HeadOrDefault;
        // CheckThis rejects the self reference while it is still unset, so calling this during
        // construction fails instead of notifying.
        LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents).OnPropertyChanged(name);
        current = tail;
        tail = current.TailOrNull;
      }
    }
    
    public FSharpList<FeedbackKindOption> Kinds {
      get {
        return FeedbackDialog.Kinds;
      }
    }
    
    public object SelectedKind {
      get {
        FSharpOption<FeedbackKindOption> kind = this.selectedKind;
        if ((kind != null)) {
          return kind.Value;
        }
        else {
          return null;
        }
      }
      set {
        FSharpOption<FeedbackKindOption> kind;
        // Any value that is not a FeedbackKindOption, null included, clears the choice rather than
        // failing.
        FeedbackKindOption k = (value as Vallavan.Prism.ViewModel.FeedbackKindOption);
        if ((k != null)) {
          kind = FSharpOption<FeedbackKindOption>.Some(k);
        }
        else {
          kind = null;
        }
        FSharpOption<FeedbackKindOption> previous = this.selectedKind;
        // Structural equality on the options, so setting the same kind again raises no notices.
        if ((LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<FeedbackKindOption>>(kind, previous) == false)) {
          this.selectedKind = kind;
          // The label and placeholder are derived from the kind, so they are raised together with
          // it.
          this.NotifyAll(FSharpList<string>.Cons("SelectedKind", FSharpList<string>.Cons("DescriptionLabel", FSharpList<string>.Cons("DescriptionPlaceholder", FSharpList<string>.Empty))));
          return;
        }
      }
    }
    
    public string DescriptionLabel {
      get {
        FSharpOption<FeedbackKindOption> kind = this.selectedKind;
        if ((kind != null)) {
          return kind.Value.label;
        }
        else {
          return "What\'s on your mind?";
        }
      }
    }
    
    public string DescriptionPlaceholder {
      get {
        FSharpOption<FeedbackKindOption> kind = this.selectedKind;
        if ((kind != null)) {
          return kind.Value.placeholder;
        }
        else {
          return "A problem, an idea, a question, or something you like. For a problem, say what you did and what you expected.";
        }
      }
    }
    
    public string Description {
      get {
        return this.description;
      }
      // The hint and the send check read the text, and the message counts towards the size.
      set {
        if (this.SetAndThen<string>(ref this.description, value, "Description")) {
          this.NotifyAll(Operators.op_Append<string>(FSharpList<string>.Cons("HasDescriptionHint", FSharpList<string>.Cons("DescriptionHint", FSharpList<string>.Cons("SendCommand", FSharpList<string>.Empty))), this.sizeProperties));
        }
      }
    }
    
    /// <summary>
    /// Blank or whitespace-only text counts as missing, and CanSend then refuses to send.
    /// </summary>
    internal bool IsDescriptionComplete {
      get {
        return (string.IsNullOrWhiteSpace(this.description) == false);
      }
    }
    
    public bool HasDescriptionHint {
      get {
        if (this.IsDescriptionComplete) {
          // Hint shows for short text only: "it crashed" trims to 10 characters, 10 < 30, so the
          // hint is shown; blank text shows none, since the check above fails first.
          return (this.description.Trim().Length < 30);
        }
        else {
          return false;
        }
      }
    }
    
    public string DescriptionHint {
      get {
        if (this.HasDescriptionHint) {
          return "A sentence or two of context helps us act on it.";
        }
        else {
          return "";
        }
      }
    }
    
    public string FromEmail {
      get {
        return this.fromEmail;
      }
      // The reply address, its note and the send check read the typed address.
      set {
        if (this.SetAndThen<string>(ref this.fromEmail, value, "FromEmail")) {
          this.NotifyAll(FSharpList<string>.Cons("ReplyAddress", FSharpList<string>.Cons("IsEmailInvalid", FSharpList<string>.Cons("EmailNote", FSharpList<string>.Cons("CanSend", FSharpList<string>.Cons("SendCommand", FSharpList<string>.Empty))))));
        }
      }
    }
    
    public string EmailPlaceholder {
      get {
        // An empty licence address shows the sample address; any other value is shown as it is.
        string s = this.licensedEmail;
        bool isEmpty;
        if ((s != null)) {
          isEmpty = (s.Length == 0);
        }
        else {
          isEmpty = false;
        }
        if (isEmpty) {
          return "name@company.com";
        }
        else {
          return this.licensedEmail;
        }
      }
    }
    
    public string ReplyAddress {
      get {
        // Typed text wins; an empty or whitespace-only entry falls back to the licence address, so
        // "  " gives licensedEmail.
        string typed = this.fromEmail.Trim();
        if ((typed == "")) {
          return this.licensedEmail;
        }
        else {
          return typed;
        }
      }
    }
    
    public bool RememberEmail {
      get {
        return this.rememberEmail;
      }
      set {
        this.Set<bool>(ref this.rememberEmail, value, "RememberEmail");
      }
    }
    
    public bool IsEmailInvalid {
      get {
        // The address is optional, so an empty entry counts as valid; otherwise only the presence
        // of '@' is checked, so "bob" is invalid and "bob@" passes.
        string typed = this.fromEmail.Trim();
        bool isEmpty;
        if ((typed != null)) {
          isEmpty = (typed.Length == 0);
        }
        else {
          isEmpty = false;
        }
        if (isEmpty == false) {
          return (typed.Contains('@') == false);
        }
        else {
          return false;
        }
      }
    }
    
    /// <summary>
    /// Picks one note in order: empty with a licence address, empty without one, invalid, and then
    /// valid.
    /// </summary>
    public string EmailNote {
      get {
        string typed = this.fromEmail.Trim();
        bool typedEmpty;
        if ((typed != null)) {
          typedEmpty = (typed.Length == 0);
        }
        else {
          typedEmpty = false;
        }
        if (typedEmpty) {
          string s = this.licensedEmail;
          bool licensedEmpty;
          if ((s != null)) {
            licensedEmpty = (s.Length == 0);
          }
          else {
            licensedEmpty = false;
          }
          if (licensedEmpty == false) {
            return "We reply to your licence\'s address unless you enter another.";
          }
        }
        string retyped = this.fromEmail.Trim();
        bool retypedEmpty;
        if ((retyped != null)) {
          retypedEmpty = (retyped.Length == 0);
        }
        else {
          retypedEmpty = false;
        }
        if (retypedEmpty) {
          return "Optional. Leave it empty and we can\'t reply.";
        }
        else if (this.IsEmailInvalid) {
          return "Enter a full e-mail address, such as name@company.com.";
        }
        else {
          return "We only use it to reply to you.";
        }
      }
    }
    
    public bool IncludeLogFile {
      get {
        return this.includeLogFile;
      }
      set {
        // Only a real change notifies; the log size leaves or joins the totals, so the size
        // properties are raised too.
        if (this.SetAndThen<bool>(ref this.includeLogFile, value, "IncludeLogFile")) {
          this.NotifyAll(FSharpList<string>.Cons("IsLogExcluded", this.sizeProperties));
          return;
        }
      }
    }
    
    public bool IsLogExcluded {
      get {
        return (this.includeLogFile == false);
      }
    }
    
    public string LogSizeText {
      get {
        // Size of the tail read earlier, whether or not the log is included.
        return FeedbackDialog.formatBytes(this.logTail.Length);
      }
    }
    
    public IRelayCommand<object> RemoveLogCommand {
      get {
        // Each read builds a new command object around a closure that holds this view model; the
        // same pattern is used by the other command properties.
        return Command.Sync<object>(new Closures.Feedback.ExcludeLogFile { @this = this }, null);
      }
    }
    
    public IRelayCommand<object> IncludeLogCommand {
      get {
        return Command.Sync<object>(new Closures.Feedback.IncludeLogFile { @this = this }, null);
      }
    }
    
    public IRelayCommand<object> OpenLogCommand {
      get {
        return Command.Sync<object>(new Closures.Feedback.OpenLog(this), null);
      }
    }
    
    public string AttachmentFilePath {
      get {
        return this.attachmentFilePath;
      }
      set {
        string path;
        // Null is stored as "", so HasAttachmentFile and the Trim-free readers never see null.
        if ((value == null)) {
          path = "";
        }
        else {
          path = value;
        }
        // A path that does not exist gives 0 bytes, so a wrong path adds nothing to the size but
        // IsAttachmentMissing then reports it.
        long length;
        if (File.Exists(path)) {
          length = new System.IO.FileInfo(path).Length;
        }
        else {
          length = 0L;
        }
        // The byte count is stored before the change check, so setting the same path again still
        // updates the size, though no notices are raised for it.
        this.attachmentFileBytes = length;
        if (this.SetAndThen<string>(ref this.attachmentFilePath, path, "AttachmentFilePath")) {
          this.NotifyAll(Operators.op_Append<string>(FSharpList<string>.Cons("HasAttachmentFile", FSharpList<string>.Cons("AttachmentFileName", FSharpList<string>.Cons("AttachmentSizeText", FSharpList<string>.Cons("IsAttachmentMissing", FSharpList<string>.Empty)))), this.sizeProperties));
          return;
        }
      }
    }
    
    public bool HasAttachmentFile {
      get {
        string s = this.attachmentFilePath;
        bool isEmpty;
        if ((s != null)) {
          isEmpty = (s.Length == 0);
        }
        else {
          isEmpty = false;
        }
        return (isEmpty == false);
      }
    }
    
    /// <summary>
    /// Looks at the disk on every read, so a file deleted after it was chosen shows as missing and
    /// blocks CanSend.
    /// </summary>
    public bool IsAttachmentMissing {
      get {
        if (this.HasAttachmentFile) {
          return (File.Exists(this.attachmentFilePath) == false);
        }
        else {
          return false;
        }
      }
    }
    
    public string AttachmentFileName {
      get {
        return System.IO.Path.GetFileName(this.attachmentFilePath);
      }
    }
    
    public string AttachmentSizeText {
      get {
        // A missing file shows a note instead of the size cached when the path was set.
        if (this.IsAttachmentMissing) {
          return "File not found";
        }
        else {
          return FeedbackDialog.formatBytes(this.attachmentFileBytes);
        }
      }
    }
    
    public IRelayCommand<object> AttachCommand {
      get {
        return Command.Sync<object>(new Closures.Feedback.PickAttachment { @this = this }, null);
      }
    }
    
    /// <summary>
    /// Only one file is attached: the first path the FileExists closure accepts replaces the
    /// current attachment, the rest are ignored, and if none match the attachment stays as it was.
    /// </summary>
    public void AttachDroppedFiles(IEnumerable<string> paths) {
      FSharpOption<string> found = SeqModule.TryFind<string>(new Closures.Feedback.FileExists(), paths);
      if ((found != null)) {
        this.AttachmentFilePath = found.Value;
        return;
      }
    }
    
    public IRelayCommand<object> RemoveAttachmentCommand {
      get {
        return Command.Sync<object>(new Closures.Feedback.ClearAttachment { @this = this }, null);
      }
    }
    
    public ImageSource ScreenshotThumbnail {
      get {
        return this.screenshotThumbnail;
      }
    }
    
    public string ScreenshotDescription {
      get {
        return this.screenshotDescription;
      }
    }
    
    public bool HasScreenshot {
      get {
        return (this.screenshot != null);
      }
    }
    
    public string ClipboardNote {
      get {
        return this.clipboardNote;
      }
    }
    
    public bool HasClipboardNote {
      get {
        string s = this.clipboardNote;
        bool isEmpty;
        if ((s != null)) {
          isEmpty = (s.Length == 0);
        }
        else {
          isEmpty = false;
        }
        return (isEmpty == false);
      }
    }
    
    internal void SetClipboardNote(string note) {
      this.clipboardNote = note;
      this.NotifyAll(FSharpList<string>.Cons("ClipboardNote", FSharpList<string>.Cons("HasClipboardNote", FSharpList<string>.Empty)));
    }
    
    /// <summary>
    /// The screenshot counts towards the payload, so the size properties follow the three
    /// screenshot properties.
    /// </summary>
    internal void NotifyScreenshot() {
      this.NotifyAll(Operators.op_Append<string>(FSharpList<string>.Cons("ScreenshotThumbnail", FSharpList<string>.Cons("ScreenshotDescription", FSharpList<string>.Cons("HasScreenshot", FSharpList<string>.Empty))), this.sizeProperties));
    }
    
    public IRelayCommand<object> PasteScreenshotCommand {
      get {
        return Command.Sync<object>(new FeedbackModule.PasteScreenshot(this), null);
      }
    }
    
    /// <summary>
    /// Decodes the PNG before any field changes, so an exception from bad image data leaves the
    /// earlier screenshot in place.
    /// </summary>
    public void SetScreenshot(byte[] png) {
      BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
      image.BeginInit();
      image.StreamSource = ((Stream)(new System.IO.MemoryStream(png)));
      // OnLoad makes the image read the whole stream during EndInit, so the MemoryStream is not
      // needed afterwards.
      image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
      image.EndInit();
      // Freezing makes the image read-only and usable from threads other than the one that created
      // it.
      image.Freeze();
      this.screenshot = FSharpOption<byte[]>.Some(png);
      this.screenshotThumbnail = image;
      // Builds text like "1920×1080 · " followed by the formatted byte size; the invariant culture
      // keeps the pixel counts free of local digit grouping.
      string[] parts = new string[]{image.PixelWidth.ToString(((string)(null)), ((IFormatProvider)(System.Globalization.CultureInfo.InvariantCulture))), "×", image.PixelHeight.ToString(((string)(null)), ((IFormatProvider)(System.Globalization.CultureInfo.InvariantCulture))), " · ", FeedbackDialog.formatBytes(((long)(png.Length)))};
      this.screenshotDescription = string.Concat(parts);
      // A successful paste clears any earlier clipboard message before the screenshot notices are
      // raised.
      this.SetClipboardNote("");
      this.NotifyScreenshot();
    }
    
    public IRelayCommand<object> RemoveScreenshotCommand {
      get {
        return Command.Sync<object>(new Closures.Feedback.ClearScreenshot { @this = this }, null);
      }
    }
    
    public bool HasLastError {
      get {
        return (this.lastError != null);
      }
    }
    
    public bool IncludeDiagnostics {
      get {
        return this.includeDiagnostics;
      }
      set {
        // Including diagnostics changes the preview of what is sent and the size, so both are
        // raised.
        if (this.SetAndThen<bool>(ref this.includeDiagnostics, value, "IncludeDiagnostics")) {
          this.NotifyAll(FSharpList<string>.Cons("WhatGetsSent", FSharpList<string>.Cons("IsDiagnosticsExcluded", this.sizeProperties)));
          return;
        }
      }
    }
    
    public bool IsDiagnosticsExcluded {
      get {
        return (this.includeDiagnostics == false);
      }
    }
    
    public string DiagnosticsDescription {
      get {
        // Shows the size of the diagnostics even while they are excluded, so the user sees what
        // including them would add.
        string size = FeedbackDialog.formatBytes(((long)(this.diagnostics.Length)));
        if ((this.lastError != null)) {
          return (size + " · includes the last error");
        }
        else {
          return size;
        }
      }
    }
    
    public IRelayCommand<object> OpenDiagnosticsCommand {
      get {
        return Command.Sync<object>(new Closures.Feedback.ViewDiagnostics(this), null);
      }
    }
    
    public IRelayCommand<object> RemoveDiagnosticsCommand {
      get {
        return Command.Sync<object>(new Closures.Feedback.ExcludeDiagnostics { @this = this }, null);
      }
    }
    
    public IRelayCommand<object> IncludeDiagnosticsCommand {
      get {
        return Command.Sync<object>(new Closures.Feedback.IncludeDiagnostics { @this = this }, null);
      }
    }
    
    internal long ScreenshotBytes {
      get {
        FSharpOption<byte[]> shot = this.screenshot;
        if ((shot != null)) {
          return ((long)(shot.Value.Length));
        }
        else {
          return ((long)(0));
        }
      }
    }
    
    internal long DiagnosticsBytes {
      get {
        if (this.includeDiagnostics) {
          return ((long)(this.diagnostics.Length));
        }
        else {
          return ((long)(0));
        }
      }
    }
    
    /// <summary>
    /// Sums only what is included: a 40,000-byte log, a 1,000,000-byte file, a 200,000-byte
    /// screenshot and excluded diagnostics give 1,240,000.
    /// </summary>
    internal long AttachedBytes {
      get {
        long log = (this.includeLogFile ? ((long)(this.logTail.Length)) : ((long)(0)));
        return ((((log + this.attachmentFileBytes) + this.ScreenshotBytes) + this.DiagnosticsBytes));
      }
    }
    
    /// <summary>
    /// Composes the full message on each read, so its length follows the description, the kind and
    /// the context lines.
    /// </summary>
    internal long EstimatedPayloadLength {
      get {
        int textLength = this.ComposeMessage().Length;
        long logSize = (this.includeLogFile ? ((long)(this.logTail.Length)) : ((long)(0)));
        return FeedbackClient.estimatePayloadLength(textLength, logSize, this.attachmentFileBytes, this.ScreenshotBytes, this.DiagnosticsBytes);
      }
    }
    
    public double PayloadFraction {
      get {
        // Fraction of the 2,500,000 limit, capped at 1: an estimate of 1,250,000 gives 0.5, and
        // 3,000,000 gives 1.
        return Math.Min(1d, (((double)(this.EstimatedPayloadLength)) / ((double)(2500000))));
      }
    }
    
    public bool IsOverSizeLimit {
      get {
        // Strictly greater, so an estimate of exactly 2,500,000 is still allowed.
        return (this.EstimatedPayloadLength > 2500000L);
      }
    }
    
    public string SizeText {
      get {
        // Uses the attached bytes alone, not the estimate, so this text can differ from
        // PayloadFraction, which also counts the message.
        return ((FeedbackDialog.formatBytes(this.AttachedBytes) + " of ") + FeedbackDialog.formatBytes(((long)(FeedbackDialog.AttachmentCapacityBytes))));
      }
    }
    
    /// <summary>
    /// The same lines go into the message and into the WhatGetsSent preview, so the preview matches
    /// the context block that is sent.
    /// </summary>
    public FSharpList<string> ContextLines {
      get {
        ListCollector<string> lines = new Microsoft.FSharp.Core.CompilerServices.ListCollector<string>();
        lines.Add((this.services.ProductName + (" " + this.services.ProductVersion)));
        lines.Add((("OS: " + RuntimeInformation.OSDescription) + (" (" + System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString() + ")")));
        lines.Add((".NET: " + RuntimeInformation.FrameworkDescription));
        lines.Add(("Licence: " + FeedbackDialog.licenceDescription(this.services.LicenseStatus)));
        FSharpOption<string> origin = this.services.Origin;
        if ((origin != null)) {
          string source = origin.Value;
          // A blank origin adds no line.
          if (string.IsNullOrWhiteSpace(source) == false) {
            lines.Add(("Opened from: " + source));
          }
        }
        lines.AddMany(ListModule.Map<WorkspaceSummary, string>(new Closures.Feedback.WorkspaceLine(), this.workspaces));
        FSharpOption<RecordedFailure> error = this.lastError;
        if ((error != null)) {
          // The error line follows the diagnostics switch, so excluding diagnostics also drops the
          // error from the message.
          if (this.includeDiagnostics) {
            RecordedFailure failure = error.Value;
            lines.Add(ReportedFailures.errorLine(this.services.Clock, failure));
          }
        }
        return lines.Close();
      }
    }
    
    public string WhatGetsSent {
      get {
        string nl = Environment.NewLine;
        FSharpList<string> context = this.ContextLines;
        ListCollector<string> sent = new Microsoft.FSharp.Core.CompilerServices.ListCollector<string>();
        if (this.includeDiagnostics) {
          sent.Add("diagnostics.json: workspace detail, the last error and its stack trace, a failed workspace load and changed settings");
        }
        sent.Add("Machine ID, which identifies this installation");
        sent.Add("Your message, reply address and the attachments listed above");
        // Context lines come first, then the list of extra items, one per line with the platform's
        // newline.
        return string.Join(nl, Operators.op_Append<string>(context, sent.Close()));
      }
    }
    
    public bool ShowTelemetryOption {
      get {
        return this.showTelemetryOption;
      }
    }
    
    public bool ShareTelemetry {
      get {
        return this.shareTelemetry;
      }
      set {
        this.Set<bool>(ref this.shareTelemetry, value, "ShareTelemetry");
      }
    }
    
    /// <summary>
    /// Layout: an optional "Feedback type: &lt;title&gt;" line and a blank line, the trimmed
    /// description, a blank line, "--", then each context line.
    /// </summary>
    public string ComposeMessage() {
      StringBuilder message = new System.Text.StringBuilder();
      FSharpOption<FeedbackKindOption> kind = this.selectedKind;
      if ((kind != null)) {
        message.Append("Feedback type: ").AppendLine(kind.Value.Title).AppendLine();
      }
      message.AppendLine(this.description.Trim()).AppendLine().AppendLine("--");
      FSharpList<string> current = this.ContextLines;
      FSharpList<string> tail = current.TailOrNull;
      // Same node walk as NotifyAll: the terminal empty node ends the loop.
      for (; (tail != null);) {
        string line = current.HeadOrDefault;
        message.AppendLine(line);
        current = tail;
        tail = current.TailOrNull;
      }
      return message.ToString();
    }
    
    public bool IsSending {
      get {
        return this.isSending;
      }
    }
    
    internal void SetSending(bool value) {
      this.isSending = value;
      // SendCommand is raised too, so bindings read it again when sending starts or stops.
      this.NotifyAll(FSharpList<string>.Cons("IsSending", FSharpList<string>.Cons("SendCommand", FSharpList<string>.Empty)));
    }
    
    public string SendError {
      get {
        return this.sendError;
      }
    }
    
    public bool HasSendError {
      get {
        string s = this.sendError;
        bool isEmpty;
        if ((s != null)) {
          isEmpty = (s.Length == 0);
        }
        else {
          isEmpty = false;
        }
        return (isEmpty == false);
      }
    }
    
    internal void SetSendError(string error) {
      // An empty string hides the error, since HasSendError reports only a non-empty, non-null
      // text.
      this.sendError = error;
      this.NotifyAll(FSharpList<string>.Cons("SendError", FSharpList<string>.Cons("HasSendError", FSharpList<string>.Empty)));
    }
    
    public bool CanSend {
      get {
        // Sending needs all of these: no send already running, a non-blank description, an empty
        // or valid address, an attachment still on disk and an estimate within the limit.
        if (((this.isSending == false) && this.IsDescriptionComplete) && (this.IsEmailInvalid == false)) {
          if (this.IsAttachmentMissing == false) {
            return (this.IsOverSizeLimit == false);
          }
          else {
            return false;
          }
        }
        else {
          return false;
        }
      }
    }
    
    public IRelayCommand<object> EmailUsCommand {
      get {
        return Command.Sync<object>(new Closures.Feedback.OpenMailClient(this), null);
      }
    }
    
    internal Feedback GetFeedback() {
      if (this.includeLogFile) {
        // Reads the log again just before sending so the newest entries go out; logTail is
        // replaced, but no size notices are raised here.
        this.logTail = this.services.ReadLogTail.Invoke(null);
      }
      string appName = this.services.ProductName;
      string appVersion = this.services.ProductVersion;
      string message = this.ComposeMessage();
      string replyAddress = this.ReplyAddress;
      ImmutableArray<byte> log;
      if (this.includeLogFile) {
        // CreateRange copies the bytes, so the Feedback does not share a buffer with fields that
        // can change later.
        log = ImmutableArray.CreateRange<byte>(((IEnumerable<byte>)(this.logTail)));
      }
      else {
        log = ImmutableArray<byte>.Empty;
      }
      // The attachment is passed as a path; its contents are not read here.
      string attachmentPath = this.attachmentFilePath;
      ImmutableArray<byte> screenshotBytes;
      FSharpOption<byte[]> shot = this.screenshot;
      if ((shot != null)) {
        screenshotBytes = ImmutableArray.CreateRange<byte>(((IEnumerable<byte>)(shot.Value)));
      }
      else {
        screenshotBytes = ImmutableArray<byte>.Empty;
      }
      ImmutableArray<byte> diagnosticsBytes;
      if (this.includeDiagnostics) {
        diagnosticsBytes = ImmutableArray.CreateRange<byte>(((IEnumerable<byte>)(this.diagnostics)));
      }
      else {
        diagnosticsBytes = ImmutableArray<byte>.Empty;
      }
      return new Feedback(appName, appVersion, message, log, attachmentPath, screenshotBytes, diagnosticsBytes, replyAddress, "");
    }
    
    /// <summary>
    /// Saves the trimmed address only when remembering; otherwise it saves "" with false, so an
    /// earlier saved address is replaced by the empty one.
    /// </summary>
    internal void Remember() {
      FSharpFunc<System.Tuple<string, bool>, Unit> remember = this.services.SaveReplyAddress;
      string typed;
      if (this.rememberEmail) {
        typed = this.fromEmail.Trim();
      }
      else {
        typed = "";
      }
      remember.Invoke(new System.Tuple<string, bool>(typed, this.rememberEmail));
      // Telemetry is only switched on here; leaving the box unticked does not switch it off.
      if (this.shareTelemetry) {
        this.services.AllowTelemetry.Invoke(null);
        return;
      }
    }
    
    public FSharpAsync<Unit> SendAsync() {
      // Delay defers the body, so nothing runs until the async workflow is started.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Closures.Feedback.SendAsyncBody { @this = this });
    }
    
    public IAsyncRelayCommand<object> SendCommand {
      get {
        // The second closure gives the command its can-execute check, which is separate from the
        // command body.
        return Command.Async<object>(new Closures.Feedback.SendCommand { @this = this }, FSharpOption<FSharpFunc<object, bool>>.Some(new Closures.Feedback.CanSendCommand { @this = this }));
      }
    }
    
    public IAsyncRelayCommand<object> SaveEmlCommand {
      get {
        return Command.Async<object>(new Closures.Feedback.SaveAsEmailCommand { @this = this }, null);
      }
    }
    
    public static FeedbackServices Live(IPrismService context, FSharpOption<string> origin) {
      // Arguments are positional and must stay in the order of the FeedbackServices constructor;
      // the version keeps three parts of the assembly version, such as 2.4.1, and
      // TimeProvider.System is the clock used when formatting the last error.
      return new Vallavan.Prism.ViewModel.FeedbackServices("Prism for AL", typeof(Vallavan.Basis.PrismEnv).Assembly.GetName().Version.ToString(3), context.LicenseStatus, origin, TimeProvider.System, new Closures.Feedback.LastError(), new Closures.Feedback.LastLoadFailure(), new Closures.Feedback.WorkspaceSummaries(context), new Closures.Feedback.ChangedSettings(), new Closures.Feedback.OpenDiagnosticsFile(), new Closures.Feedback.LogTail(context), new Closures.Feedback.OpenLogFile(context), new Closures.Feedback.ClipboardPng(), new Closures.Feedback.ChooseAttachmentFile(context), new Closures.Feedback.SaveEml(context), new Closures.Feedback.OpenMailto(), new Closures.Feedback.SendWithBusyCursor(context), new Closures.Feedback.ReadReplyEmail(), new Closures.Feedback.SaveReplyEmail(), new Closures.Feedback.TelemetryAllowed(), new Closures.Feedback.AllowTelemetry(), new Closures.Feedback.NotifySent(context), new Closures.Feedback.NotifySaved(context), new Closures.Feedback.LogError(context));
    }
  }
}
