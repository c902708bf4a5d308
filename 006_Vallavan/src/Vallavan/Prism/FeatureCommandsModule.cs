/*
 * Defines commands gated by product features and licensing, plus a WPF dialog service.
 * FeatureCommandDef bundles a feature, an execute function, a condition, an optional name and a
 * dialog flag. FeatureCommand wraps one def as an ICommand. Its availability is decided in two
 * steps: the license manager must enable the feature, and then the condition must return Enabled.
 * Its Title joins a per-feature default name with that status. The started/stopped execution
 * events and the last-event field are static, so all commands share them. DialogService implements
 * IDialogService by running message boxes, sounds, toasts and file or folder pickers through
 * UIThread.Safe.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System.Windows.Input;
using Vallavan.License;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.UI;
using Vallavan.Services.FeatureTelemetry;
using Serilog;

namespace Vallavan.Prism {
  /// <summary>
  /// Plain data holder: fields are only assigned in the constructor and exposed through getters, so
  /// WithHandler builds a new def instead of changing one in place.
  /// </summary>
  [Serializable]
  [NoEquality]
  [NoComparison]
  public sealed class FeatureCommandDef {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal PrismFeature feature;
    public PrismFeature Feature => this.feature;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<object,Unit> execute;
    public FSharpFunc<object,Unit> Execute => this.execute;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<object,CommandArgumentStatus> condition;
    public FSharpFunc<object,CommandArgumentStatus> Condition => this.condition;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpOption<string> name;
    public FSharpOption<string> Name => this.name;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal bool opensDialog;
    public bool OpensDialog => this.opensDialog;

    [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.FeatureCommandDef))]
    public FeatureCommandDef(PrismFeature feature,FSharpFunc<object,Unit> execute,FSharpFunc<object,CommandArgumentStatus> condition,FSharpOption<string> name,bool opensDialog)
    {
      this.feature = feature;
      this.execute = execute;
      this.condition = condition;
      this.name = name;
      this.opensDialog = opensDialog;
    }

    /// <summary>
    /// Function-valued properties are concatenated through their own ToString, so they show type
    /// text rather than behaviour.
    /// </summary>
    public override string ToString() => "FeatureCommandDef { Feature = " + Feature
        + "; Execute = " + Execute
        + "; Condition = " + Condition
        + "; Name = " + Name
        + "; OpensDialog = " + OpensDialog + " }";
  }

  [Serializable]
  [Sealed]
  public sealed partial class FeatureCommand : Mvvm.ViewModels.ViewModel, ICommand {
    /// <summary>
    /// Every property of the command reads through this def; a command with a different handler
    /// comes from WithHandler as a new instance.
    /// </summary>
    internal FeatureCommandDef def;

    internal static Trace<FeatureCommand> trace;

    /// <summary>
    /// Static, so subscribers registered through StartedExecuting hear from every FeatureCommand,
    /// not one instance.
    /// </summary>
    internal static FSharpEvent<StartedFeatureExecutionEvent> startedExecuting = new FSharpEvent<StartedFeatureExecutionEvent>();

    internal static FSharpEvent<StoppedFeatureExecutionEvent> stoppedExecuting = new FSharpEvent<StoppedFeatureExecutionEvent>();

    /// <summary>
    /// Set to zero by the static constructor.
    /// </summary>
    internal static int lastShortCorrelationId;

    /// <summary>
    /// A static reference field starts as null, which F# reads as None, so LastEvent is None until
    /// something assigns it.
    /// </summary>
    internal static FSharpOption<StoppedFeatureExecutionEvent> lastEvent;

    /// <summary>
    /// Backs the explicit ICommand.CanExecuteChanged event and is fired by RaiseCanExecuteChanged.
    /// </summary>
    internal FSharpDelegateEvent<EventHandler> canExecuteChanged;

    // Asynchronously informs on feature execution starting
    static public event FSharpHandler<StartedFeatureExecutionEvent> StartedExecuting {
      add => global::Vallavan.Prism.FeatureCommand.startedExecuting.Publish.AddHandler(value);

      remove => global::Vallavan.Prism.FeatureCommand.startedExecuting.Publish.RemoveHandler(value);
    }

    // Asynchronously informs on feature execution stopping
    static public event FSharpHandler<StoppedFeatureExecutionEvent> StoppedExecuting {
      add => global::Vallavan.Prism.FeatureCommand.stoppedExecuting.Publish.AddHandler(value);

      remove => global::Vallavan.Prism.FeatureCommand.stoppedExecuting.Publish.RemoveHandler(value);
    }

    // Returns the last feature execution event (if any)
    static public FSharpOption<StoppedFeatureExecutionEvent> LastEvent => global::Vallavan.Prism.FeatureCommand.lastEvent;

    // Creates a new disabled command
    public static FeatureCommand Disabled(PrismFeature feature,[OptionalArgument] FSharpOption<string> reason) {
      // A missing reason becomes "Unsupported". For a licensed feature with tag 5, the resulting
      // command is never executable and its Title reads "Find Usages (Unsupported)". If the
      // feature is unlicensed, "Unlicensed" wins, because the license check runs before the
      // condition.
      var actualReason = reason == null ? "Unsupported" : reason.Value;
      // The execute function is a no-op, and the condition ignores its argument and always fails
      // with the chosen reason.
      return FeatureCommand.New(feature,FuncConvert.FromAction<object>((object _) => {}),FSharpOption<FSharpFunc<object,CommandArgumentStatus>>.Some(FuncConvert.FromFunc<object,CommandArgumentStatus>((object _) => CommandArgumentStatus.NewConditionFailure(actualReason))),null,null);
    }

    // Creates a new feature command with a specified execute function
    public static FeatureCommand New(PrismFeature feature,FSharpFunc<object,Unit> execute,[OptionalArgument] FSharpOption<FSharpFunc<object,CommandArgumentStatus>> condition,[OptionalArgument] FSharpOption<string> name,[OptionalArgument] FSharpOption<bool> opensDialog) {
      var commandFeature = feature;
      var commandExecute = execute;
      // Used when no condition is given: the command is then limited only by licensing.
      FSharpFunc<object,CommandArgumentStatus> defaultCondition = FuncConvert.FromFunc<object,CommandArgumentStatus>((object _) => CommandArgumentStatus.Enabled);
      var condition1 = condition == null ? defaultCondition : condition.Value;
      var commandName = name;
      bool opensDialog1;
      // An omitted opensDialog means no ellipsis in the title.
      if (opensDialog == null) {
        opensDialog1 = false;
      }
      else {
        opensDialog1 = opensDialog.Value;
      }
      return new FeatureCommand(new FeatureCommandDef(commandFeature, commandExecute, condition1, commandName, opensDialog1));
    }

    // Creates a new feature command with a specified, asynchronous execute function
    public static FeatureCommand NewAsync(PrismFeature feature,FSharpFunc<object,FSharpAsync<Unit>> execute,[OptionalArgument] FSharpOption<FSharpFunc<object,CommandArgumentStatus>> condition,[OptionalArgument] FSharpOption<string> name,[OptionalArgument] FSharpOption<bool> opensDialog) => FeatureCommand.New(feature,FuncConvert.FromAction<object>((object arg) => Async.queue(execute.Invoke(arg))),condition,name,opensDialog);

    // Constructs a new instance copying the def from this instance
    // and using the given handler as the new handler.
    public FeatureCommand WithHandler(FSharpFunc<FSharpFunc<object,Unit>,FSharpFunc<object,Unit>> createNewHandler) {
      var oldDef = this.def;
      // The current execute function is passed to createNewHandler, so the new handler can wrap
      // it, for example adding work before or after the call. Feature, condition, name and dialog
      // flag are copied unchanged, and this instance keeps its old handler.
      var newDef = new FeatureCommandDef(oldDef.Feature, createNewHandler.Invoke(this.def.Execute), oldDef.Condition, oldDef.Name, oldDef.OpensDialog);
      return new FeatureCommand(newDef);
    }

    // The feature associated with this command
    public PrismFeature Feature => this.def.Feature;

    // True if the command opens a dialog (the command name will thus include "…")
    public bool OpensDialog => this.def.OpensDialog;

    // Name of the command or the default name, if none specified
    public string NameOrDefault {
      get
      {
        var name = this.def.Name;
        // Example: a name of Some "   " is blank, so the result is DefaultFeatureName, e.g. "Code
        // Graph" for tag 2.
        if (name != null && !string.IsNullOrWhiteSpace(name.Value)) {
          return name.Value;
        }

        return this.DefaultFeatureName;
      }
    }

    // Determines whether args can be logged for telemetry/debugging purposes or not
    public bool AllowLogArgument {
      get
      {
        // Logging is allowed when the active application profile enables either this command's
        // feature or the Developer feature. This uses the profile, not the
        // LicenseManager.IsEnabled check used by GetCommandArgumentStatus.
        var profile = LicenseManager.Instance.CurrentLicenseStatus.ActiveApplicationProfile;
        if (profile.IsEnabled(this.def.Feature)) {
          return true;
        }
        else {
          return profile.IsEnabled(PrismFeature.Developer);
        }
      }
    }

    // Returns the computed execution status of a command with a specified argument
    public CommandArgumentStatus GetCommandArgumentStatus([OptionalArgument] FSharpOption<object> arg) {
      // The license check comes first, so an unlicensed feature returns Unlicensed without ever
      // calling the condition.
      if (LicenseManager.Instance.IsEnabled(this.def.Feature)) {
        object value;
        // Both None and Some(null) reach the condition as null.
        if (arg == null) {
          value = null;
        }
        else {
          value = arg.Value;
        }
        return this.def.Condition.Invoke(value);
      }
      else {
        return CommandArgumentStatus.Unlicensed;
      }
    }

    // Determines whether a command can be executed or not (while also supplying an argument)
    public bool CanExecute([OptionalArgument] FSharpOption<object> arg) {
      var status = this.GetCommandArgumentStatus(arg);
      if (this.AllowLogArgument) {
        // Logs the computed status for the feature at Verbose level, only when the
        // argument-logging check above allows it.
        Log.Verbose<PrismFeature,CommandArgumentStatus>("Execution for feature" + " " + "{PrismFeature}" + ": " + "{Reason}", this.def.Feature, status);
      }

      var enabled = CommandArgumentStatus.Enabled;
      // Only Enabled counts. Any ConditionFailure, whatever its reason, and Unlicensed both give
      // false.
      return status.Equals(enabled);
    }

    // Name of the feature (if no custom name has been specified)
    public string DefaultFeatureName {
      get
      {
        // Maps the feature union's Tag to display text. Some ranges share a label: tags 7 to 32
        // all give "Find Usages", 33 to 42 "Find Inbound Flow", 43 to 46 "Find Outbound Flow".
        // Example: tag 40 gives "Find Inbound Flow". Tag 0 and any tag above 69 fall to
        // "Developer".
        switch (this.def.Feature.Tag) {
          case 1:
            return "OfflineUsage";
          case 2:
            return "Code Graph";
          case 3:
            return "Find Shortest Path";
          case 4:
            return "Find Usings";
          case 5:
            return "Find Usages";
          case 6:
            return "Find Built-in Function Usages";
          case >= 7 and <= 32:
            return "Find Usages";
          case >= 33 and <= 42:
            return "Find Inbound Flow";
          case >= 43 and <= 46:
            return "Find Outbound Flow";
          case 47:
            return "Show Inbound Procedural Flow-Graph";
          case 48:
            return "Show Outbound Procedural Flow-Graph";
          case 49:
            return "Explore Table Relations";
          case 50:
            return "Explore TransferFields";
          case 51:
            return "Module Dependency Graph";
          case 52:
            return "Explore Workspace Details";
          case 53:
            return "Copy Object Source Code to Clipboard";
          case 54:
            return "Open Object Source in Text Editor";
          case 55:
            return "Show Page Layout";
          case 56:
            return "Show Page Layout (Visualizer)";
          case 57:
            return "Go to Line in Visual Studio Code";
          case 58:
            return "Solution metrics report";
          case 59:
            return "Parse errors report";
          case 60:
            return "Object dependencies report";
          case 61:
            return "Unreferenced objects report";
          case 62:
            return "OnPrem usages report";
          case 63:
            return "Module scopes report";
          case 64:
            return "Categorized usages report";
          case 65:
            return "Declaration usages report";
          case 66:
            return "Name resolution report";
          case 67:
            return "Show inline translations";
          case 68:
            return "MCP Server";
          case 69:
            return "MCP Find References";
          default:
            return "Developer";
        }
      }
    }

    // Gets the computed status descriptor to be shown
    public string StatusDescriptor {
      get
      {
        // Evaluated without an argument, so the condition sees null. A condition that depends on
        // the argument may report a different status here than CanExecute does for a real
        // argument.
        var status = this.GetCommandArgumentStatus(null);
        if (status.IsUnlicensed) {
          return "Unlicensed";
        }
        else {
          // A failed condition contributes its own reason text. Enabled contributes the empty
          // string, which Title treats as no status.
          if (status is CommandArgumentStatus.ConditionFailure) {
            return ((CommandArgumentStatus.ConditionFailure)status).reason;
          }
          else {
            return "";
          }
        }
      }
    }

    // Gets the title of the feature with an optional ellipsis
    public string Title {
      get
      {
        var d = this;
        var status = d.StatusDescriptor;
        var ellip = this.def.OpensDialog ? "…" : "";
        // Example: tag 49, OpensDialog true and Unlicensed gives "Explore Table Relations…
        // (Unlicensed)". With an Enabled status it gives "Explore Table Relations…", and a
        // whitespace-only failure reason also drops the parentheses.
        if (string.IsNullOrWhiteSpace(status)) {
          return d.DefaultFeatureName + ellip;
        }
        else {
          return d.DefaultFeatureName + ellip + " (" + status + ")";
        }
      }
    }

    static FeatureCommand() {
      // Runs once before first use of the type.
      global::Vallavan.Prism.FeatureCommand.lastShortCorrelationId = 0;
    }

    // Raises a notification indicating that the command can be executed or not
    public void RaiseCanExecuteChanged() {
      // Title and StatusDescriptor are both derived from the current status, so bindings to them
      // are refreshed together with the command's enabled state.
      this.OnPropertyChanged("Title");
      this.OnPropertyChanged("StatusDescriptor");
      // Fires the ICommand event with this command as sender, so bound controls query CanExecute
      // again.
      this.canExecuteChanged.Trigger(new object[] { this, EventArgs.Empty });
    }

    event EventHandler ICommand.CanExecuteChanged {
      add
      {
        this.canExecuteChanged.Publish.AddHandler(value);
      }
      remove
      {
        this.canExecuteChanged.Publish.RemoveHandler(value);
      }
    }

    /// <summary>
    /// WPF passes the raw parameter, possibly null. It is wrapped in Some, and
    /// GetCommandArgumentStatus unwraps it back to the same value.
    /// </summary>
    bool ICommand.CanExecute(object arg) {
      return this.CanExecute(FSharpOption<object>.Some(arg));
    }

    void ICommand.Execute(object arg) {
      // The availability check is repeated before executing. If it fails, a plain Exception is
      // thrown whose message is the Title, status suffix included, e.g. "Find Usages
      // (Unlicensed)".
      if (!this.CanExecute(FSharpOption<object>.Some(arg))) {
        var title = this.Title;
        throw new Exception(title);
      }
      this.Execute(arg);
    }
  }

  [Serializable]
  [NoEquality]
  [NoComparison]
  public sealed class WindowHelpCommandParameter {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string windowName;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<Unit,FSharpOption<string>> getCurrentPageName;

    public string WindowName => this.windowName;

    public FSharpFunc<Unit,FSharpOption<string>> GetCurrentPageName => this.getCurrentPageName;

    [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.WindowHelpCommandParameter))]
    public WindowHelpCommandParameter(string windowName,FSharpFunc<Unit,FSharpOption<string>> getCurrentPageName)
    {
      this.windowName = windowName;
      this.getCurrentPageName = getCurrentPageName;
    }

    public override string ToString() => "WindowHelpCommandParameter { WindowName = " + WindowName
        + "; GetCurrentPageName = " + GetCurrentPageName + " }";

    public string NavigationPath {
      get
      {
        var windowPath = "Window/" + this.WindowName;
        // Null is passed as F#'s unit value. Example: window "Main" with current page Some
        // "Settings" gives "Window/Main/Settings", and None gives "Window/Main".
        var currentPageName = this.GetCurrentPageName.Invoke(null);
        if (currentPageName == null) {
          return windowPath;
        }
        else {
          return windowPath + "/" + currentPageName.Value;
        }
      }
    }
  }

  [Serializable]
  [Sealed]
  public sealed partial class DialogService : Mvvm.ViewModels.Windows.IDialogService {
    /// <summary>
    /// Supplies the active window used as owner for every picker dialog, and is passed to the toast
    /// window when it is created.
    /// </summary>
    internal IWindowService windowService;

    /// <summary>
    /// Receives warnings when a status bar toast fails.
    /// </summary>
    internal ILogger logger;

    internal static Trace<DialogService> trace;

    /// <summary>
    /// Set to zero by the static constructor.
    /// </summary>
    internal static int instanceCount;

    internal static int toastShowing;

    internal static long suppressedToastCount;

    internal string descriptor;

    void Mvvm.ViewModels.Windows.IDialogService.PlaySound(PrismSound sound) {
      // Every dialog member here except BrowseDocumentation runs its body through UIThread.Safe.
      // Bodies with nothing to return give back null as Unit.
      UIThread.Safe<Unit>(FuncConvert.FromFunc<Unit,Unit>(_ => {
        sound.GetResource().Play();
        return null;
      }), null);
    }

    void Mvvm.ViewModels.Windows.IDialogService.ExceptionToast(string message,Exception ex) {
      UIThread.Safe<Unit>(FuncConvert.FromFunc<Unit,Unit>(_ => {
        // The toast runs as an async lambda that is started at the end but not awaited, so
        // ExceptionToast returns before the toast closes. Its failures stay inside the lambda
        // instead of reaching the caller.
        Func<Task> showToast = async () => {
          try {
            // The using block disposes the toast window only after showAsync completes or throws.
            using (var window = StatusBarToastWindowModule.createOwnedWithoutExit(message, null, this.windowService)) {
              await Task.Delay(5);

              // The toast closes itself after its display time or on cancellation
              await FSharpAsync.StartAsTask(StatusBarToastWindowModule.showAsync(window, ""), null, null);
            }
          }
          catch (TaskCanceledException) {
          }
          catch (Exception toastEx) {
            this.logger.Warning(toastEx, "Status bar toast threw during display");
          }
        };
        showToast();
        return null;
      }), null);
    }

    bool Mvvm.ViewModels.Windows.IDialogService.ConfirmDialog(string caption,string question) {
      // The default button is No. Only an explicit Yes yields true; any other result yields false.
      return UIThread.Safe<bool>(FuncConvert.FromFunc<Unit,bool>(_ => MessageBox.Show(question,caption,MessageBoxButton.YesNo,MessageBoxImage.Question,MessageBoxResult.No,MessageBoxOptions.None) == MessageBoxResult.Yes), null);
    }

    void Mvvm.ViewModels.Windows.IDialogService.InformationDialog(string caption,string message,string detail) {
      UIThread.Safe<Unit>(FuncConvert.FromFunc<Unit,Unit>(_ => {
        // The detail is added on its own line only when it is non-empty. Example: "Saved" with
        // detail "3 files" shows "Saved\n3 files", and a null detail shows just "Saved".
        var text = string.IsNullOrEmpty(detail) ? message : message + "\n" + detail;
        MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        return null;
      }), null);
    }

    ContentDialogResult Mvvm.ViewModels.Windows.IDialogService.ContentDialog(string caption,string message,string detail,string primaryText,string secondaryText,string closeText,ContentDialogButton defaultButton) {
      return UIThread.Safe<ContentDialogResult>(FuncConvert.FromFunc<Unit,ContentDialogResult>(_ => {
        // A standard OK/Cancel box is shown. OK maps to Primary and any other result to None, so
        // Secondary is never returned.
        var result = MessageBox.Show(message,caption,MessageBoxButton.OKCancel,MessageBoxImage.Question);
        if (result == System.Windows.MessageBoxResult.OK) {
          return ContentDialogResult.Primary;
        }
        else {
          return ContentDialogResult.None;
        }
      }), null);
    }

    string Mvvm.ViewModels.Windows.IDialogService.OpenDirectoryDialog(string caption,string dirName,string initialDirectory) {
      return UIThread.Safe<string>(FuncConvert.FromFunc<Unit,string>(_ => {
        string defaultOrProgDataDir;
        // A null or empty dirName falls back to the machine-wide common application data folder.
        if (dirName == null || dirName == "") {
          defaultOrProgDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }
        else {
          defaultOrProgDataDir = dirName;
        }

        string actualInitialDir;
        // An initial directory that is null or does not exist on disk is replaced by the fallback
        // above.
        if ((initialDirectory == null) || !System.IO.Directory.Exists(initialDirectory)) {
          actualInitialDir = defaultOrProgDataDir;
        }
        else {
          actualInitialDir = initialDirectory;
        }

        string actualInitialDir1;
        // On Windows NT the path is read as a file and its parent is taken. Example:
        // "C:\Data\Reports" becomes "C:\Data". A root path has no parent, so its own full name is
        // used.
        if (Environment.OSVersion.Platform == PlatformID.Win32NT) {
          var fileInfo = new System.IO.FileInfo(actualInitialDir);
          actualInitialDir1 = (fileInfo.Directory == null ? (FileSystemInfo)fileInfo : fileInfo.Directory).FullName;
        }
        else {
          actualInitialDir1 = actualInitialDir;
        }

        // A folder dialog: a file dialog that must find a file cannot choose a folder.
        var dialog = new Microsoft.Win32.OpenFolderDialog();
        dialog.Title = caption;
        dialog.DereferenceLinks = false;
        dialog.ValidateNames = false;
        // The folder name field carries the directory
        dialog.FolderName = defaultOrProgDataDir;
        dialog.InitialDirectory = actualInitialDir1;
        // The active window owns the modal dialog. ShowDialog returns a nullable bool, and only
        // true counts, so a cancel or close returns null.
        if (dialog.ShowDialog(this.windowService.GetActiveWindow()) == true) {
          return dialog.FolderName;
        }
        else {
          return null;
        }
      }), null);
    }

    System.IO.FileInfo Mvvm.ViewModels.Windows.IDialogService.OpenFileDialog(string caption,string defaultExtension,string filter,string initialDirectory) {
      return UIThread.Safe<System.IO.FileInfo>(FuncConvert.FromFunc<Unit,System.IO.FileInfo>(_ => {
        var dialog = new Microsoft.Win32.OpenFileDialog();
        dialog.Title = caption;
        dialog.DefaultExt = defaultExtension;
        dialog.Filter = filter;
        dialog.InitialDirectory = initialDirectory;
        var openFileDialog = dialog;
        // A cancelled or closed dialog returns null. Callers must handle that before using the
        // FileInfo.
        if (openFileDialog.ShowDialog(this.windowService.GetActiveWindow()) == true) {
          return new System.IO.FileInfo(openFileDialog.FileName);
        }
        else {
          return null;
        }
      }), null);
    }

    System.IO.FileInfo Mvvm.ViewModels.Windows.IDialogService.SaveFileDialog(string caption,string defaultExtension,string filter,bool? overwritePrompt,bool? checkFileExists) {
      return UIThread.Safe<System.IO.FileInfo>(FuncConvert.FromFunc<Unit,System.IO.FileInfo>(_ => {
        var dialog = new Microsoft.Win32.SaveFileDialog();
        dialog.Title = caption;
        dialog.DefaultExt = defaultExtension;
        dialog.Filter = filter;
        // A null argument leaves the dialog's own default for that option unchanged.
        if (overwritePrompt.HasValue) {
          dialog.OverwritePrompt = overwritePrompt.Value;
        }
        if (checkFileExists.HasValue) {
          dialog.CheckFileExists = checkFileExists.Value;
        }
        var openFileDialog = dialog;
        // Returns the chosen path as a FileInfo; the file itself may not exist yet.
        if (openFileDialog.ShowDialog(this.windowService.GetActiveWindow()) == true) {
          return new System.IO.FileInfo(openFileDialog.FileName);
        }
        else {
          return null;
        }
      }), null);
    }

    void Mvvm.ViewModels.Windows.IDialogService.BrowseDocumentation(Uri resource) {
      // Telemetry is recorded before browsing. Browse is then reached through a cast, because
      // explicitly implemented interface members can only be called via the interface type.
      FeatureTelemetry.Trigger(global::Vallavan.Services.FeatureTelemetry.TelemetryEventKind.OpenDocumentationDialog, null, null, null);
      ((Mvvm.ViewModels.Windows.IDialogService)this).Browse(resource);
    }

    static DialogService() {
      // Runs once before first use of the type.
      global::Vallavan.Prism.DialogService.instanceCount = 0;
    }
  }
}
