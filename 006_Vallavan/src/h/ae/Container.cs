/*
 * Holds the main window's command bodies as F# function objects. Each class keeps the
 * MainWindowViewModel (or one service) in a field and, when invoked, passes the call to one
 * dialog, browser, log or workspace action on that view model's context, dialogService or
 * LogService. Predicate classes such as CanSetLogLevel, HasOpenWorkspaces and CanOpenRecentItem
 * return bool for a command's can-execute check and read the same state as their matching action
 * class. The async classes return FSharpAsync values built with Delay, so no work runs until the
 * async is started. Garbage collection chains CollectGarbageBody, CollectThenReap and
 * ReapAfterCollect so that reaping always follows the collection.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog.Events;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.License;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Services;
using gs = Microsoft.FSharp.Core;

namespace h.ae
{
  internal static partial class Container
  {
    internal sealed partial class BrowseReleaseNotes : FSharpFunc<object, Unit>
    {
      /// <summary>
      /// The view model passed in is what Invoke later reads dialogService from; keeping it rather
      /// than the service means the current service on that view model is used at call time.
      /// </summary>
      [DebuggerNonUserCode]
      internal BrowseReleaseNotes(MainWindowViewModel _)
      {
        this._ = _;
      }

      /// <summary>
      /// The command parameter is ignored, and null is the runtime form of F# unit, which is why
      /// every Unit-returning Invoke here ends with return null.
      /// </summary>
      public override Unit Invoke(object _arg9)
      {
        this._.dialogService.Browse(VallavanSite.Current.ReleaseNotes);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class BrowsePrivacyPolicy : FSharpFunc<object, Unit>
    {
      /// <summary>
      /// The captured view model; each Invoke in the classes of this kind goes through this
      /// reference, so it must be set before the function is invoked.
      /// </summary>
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal BrowsePrivacyPolicy(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg10)
      {
        this._.dialogService.Browse(VallavanSite.Current.PrivacyPolicy);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenFeedbackDialog : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal OpenFeedbackDialog(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg11)
      {
        // Passing null supplies F# None for the dialog's optional argument, so the feedback dialog
        // opens with no preset content.
        this._.context.FeedbackDialog(null);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenWorkspaceFile : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal OpenWorkspaceFile(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg12)
      {
        this._.context.OpenWorkspaceFileDialog();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenWorkspace : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal OpenWorkspace(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg13)
      {
        this._.context.OpenWorkspaceDialog();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenPackageFile : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal OpenPackageFile(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg14)
      {
        this._.context.OpenPackageFileDialog();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenFromBcAsync : FSharpFunc<object, FSharpAsync<Unit>>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal OpenFromBcAsync(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override FSharpAsync<Unit> Invoke(object _arg15)
      {
        // The async comes straight from the context without Delay, so whatever
        // OpenFromBcDialogAsync does while it builds its async happens on invoke, not on start.
        return this._.context.OpenFromBcDialogAsync();
      }
    }

    [global::System.Serializable]
    internal sealed class CopyDefenderScript : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// Keeps the service itself rather than a view model, and this class takes Unit instead of a
      /// command parameter, so it can be called as a plain action with no UI parameter.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IPrismService objectArg;
      [DebuggerNonUserCode]
      internal CopyDefenderScript(IPrismService objectArg)
      {
        this.objectArg = objectArg;
      }

      public override Unit Invoke(Unit unitVar)
      {
        this.objectArg.CopyWindowsDefenderScriptToClipboard();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenEnvironmentExplorer : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal OpenEnvironmentExplorer(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg16)
      {
        this._.context.OpenEnvironmentExplorerDialog();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenLogFile : FSharpFunc<object, Unit>
    {
      /// <summary>
      /// Has no constructor, so this field is assigned after the object is created; Invoke
      /// dereferences it without a check, and a null reference would throw before reaching the try
      /// block's handler output.
      /// </summary>
      public MainWindowViewModel @this;
      public override Unit Invoke(object _arg17)
      {
        // Any failure to open the log is caught here and turned into an error notification, so the
        // exception never leaves the command and the UI keeps running.
        try
        {
          this.@this.context.LogService.OpenLog();
        }
        catch (Exception ex1)
        {
          // Objects thrown that do not derive from Exception arrive wrapped in
          // RuntimeWrappedException; unwrapping gives the exception that was actually raised.
          object obj3 = ex1 is RuntimeWrappedException ?
            ((RuntimeWrappedException) ex1).WrappedException :
            ex1;

          var ex = (Exception) obj3;
          // The notification uses a fixed message, so the user sees the same text whatever the
          // cause was.
          var notificationViewModel2 = NotificationViewModelMapExtensions.ErrorTrace(this.@this.Notifications, "Error", FSharpOption<string>.Some("Could not open log file"), null, null, null, null, null);
        }
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenInMemoryLog : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel @this;
      public override Unit Invoke(object _arg18)
      {
        try
        {
          // null is F# None here, so the whole in-memory log is opened rather than one execution's
          // entries; a failure, such as having no entries, shows the notification below.
          this.@this.context.LogService.OpenInMemoryLog(null);
        }
        catch (Exception ex1)
        {
          object obj3 = ex1 is RuntimeWrappedException ?
            ((RuntimeWrappedException) ex1).WrappedException :
            ex1;

          var ex = (Exception) obj3;
          var notificationViewModel2 = NotificationViewModelMapExtensions.ErrorTrace(this.@this.Notifications, "Error", FSharpOption<string>.Some("No in-memory log entries."), null, null, null, null, null);
        }
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenLastExecutionLog : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel @this;
      public override Unit Invoke(object _arg19)
      {
        try
        {
          FSharpOption<StoppedFeatureExecutionEvent> obj1 = FeatureCommand.LastEvent;
          // An F# option's None is null at runtime, so this null test is the Some/None match: with
          // a last event the log is filtered to its correlation id, without one it opens
          // unfiltered.
          if (obj1 != null)
          {
            FSharpOption<StoppedFeatureExecutionEvent> option = (FSharpOption<StoppedFeatureExecutionEvent>) obj1;
            StoppedFeatureExecutionEvent execution = option.Value;
            // The CorrelationId ties the log view to the entries of the most recent stopped
            // feature execution, e.g. only that run's lines rather than the full buffer.
            this.@this.context.LogService.OpenInMemoryLog(FSharpOption<Ulid>.Some(execution.CorrelationId));
          }
          else
            this.@this.context.LogService.OpenInMemoryLog(null);
        }
        catch (Exception ex1)
        {
          object obj3 = ex1 is RuntimeWrappedException ?
            ((RuntimeWrappedException) ex1).WrappedException :
            ex1;

          var ex = (Exception) obj3;
          var notificationViewModel2 = NotificationViewModelMapExtensions.ErrorTrace(this.@this.Notifications, "Error", FSharpOption<string>.Some("No in-memory log entries."), null, null, null, null, null);
        }
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class CheckVersion : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal CheckVersion(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg20)
      {
        this._.context.VersionCheck();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class WipeLogFile : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal WipeLogFile(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg21)
      {
        // Returns before wiping when the user declines the confirmation, so the log file is only
        // cleared after an explicit yes.
        if (gs.Operators.Not(this._.dialogService.ConfirmDialog("Wipe clean log file?", "Are you sure you wish to wipe clean the current log file?")))
          return null;
        this._.context.LogService.WipeLogFile();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class RevealLogDirectory : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal RevealLogDirectory(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg22)
      {
        Shell.revealInFileExplorer(this._.context.LogService.LogDirectory);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class CopyDefenderScriptWithNotice : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel @this;
      public override Unit Invoke(object _arg23)
      {
        this.@this.context.CopyWindowsDefenderScriptToClipboard();
        // The notification is raised after the copy call returns, so if the copy throws no success
        // notice appears.
        var notificationViewModel = NotificationViewModelMapExtensions.CopiedToClipboard(this.@this.Notifications, FSharpOption<string>.Some("The script has been copied to the clipboard."), null);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class ShowTermsAndConditions : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal ShowTermsAndConditions(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg24)
      {
        this._.context.ShowTermsAndConditions();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class ShowThirdPartyLicenses : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal ShowThirdPartyLicenses(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg25)
      {
        this._.context.ShowThirdPartyLicensesDialog();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class ShowOpenJdkLicenses : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal ShowOpenJdkLicenses(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg26)
      {
        this._.context.ShowOpenJDKLicensesDialog();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class ShowOpenJdkSourceOffer : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal ShowOpenJdkSourceOffer(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg27)
      {
        this._.context.ShowOpenJdkSourceDistributionOffer();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class CanSetLogLevel : FSharpFunc<object, bool>
    {
      public MainWindowViewModel @this;
      public override bool Invoke(object levelName)
      {
        // The command parameter is converted to a Serilog level through the shared ParseLogLevel helper, so
        // this check and SetLogLevel map the same names to the same levels.
        LogEventLevel obj1 = global::af.ae.Container.ParseLogLevel<object>(levelName);
        // Negated so the command is disabled for the level LogService already reports as its
        // minimum, e.g. the current level's menu item cannot be chosen again while the other
        // levels can.
        return !this.@this.context.LogService.IsMinimumLevel(obj1);
      }
    }

    [global::System.Serializable]
    internal sealed class SetLogLevel : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel @this;
      public override Unit Invoke(object levelName)
      {
        LogEventLevel obj1 = global::af.ae.Container.ParseLogLevel<object>(levelName);
        // Parses the same parameter as CanSetLogLevel, so a level enabled there is the level
        // applied here.
        this.@this.context.LogService.UpdateEventLevel(obj1);
        // Raising these change notifications makes bindings re-read the command and the three
        // IsLogLevel flags; without them the menu checkmarks and enabled state would keep showing
        // the old level.
        this.@this.OnPropertyChanged("SetLogLevelCommand");
        this.@this.OnPropertyChanged("IsLogLevelInformation");
        this.@this.OnPropertyChanged("IsLogLevelVerbose");
        this.@this.OnPropertyChanged("IsLogLevelDebug");
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class HasOpenWorkspaces : FSharpFunc<object, bool>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal HasOpenWorkspaces(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override bool Invoke(object _arg28)
      {
        // Any returns false on an empty collection, so close-all style commands bound to this
        // predicate are disabled when no workspace is open.
        return this._.openWorkspaces.Any<WorkspaceViewModel>();
      }
    }

    [global::System.Serializable]
    internal sealed class CloseAllWorkspacesAsync : FSharpFunc<object, FSharpAsync<Unit>>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal CloseAllWorkspacesAsync(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override FSharpAsync<Unit> Invoke(object _arg29)
      {
        // Returns the dialog's async unchanged; the caller decides when it starts and awaits it.
        return this._.context.CloseAllWorkspacesDialogAsync();
      }
    }

    [global::System.Serializable]
    internal sealed class CanBrowseLatestReleaseNotes<e> : FSharpFunc<e, bool>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal CanBrowseLatestReleaseNotes(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override bool Invoke(e _arg9)
      {
        ProductVersionStatus licenseStatus = this._.context.ProductVersionStatus;
        // Only a Checked status has the product data that BrowseLatestReleaseNotes reads;
        // CheckError and every other status disable the command.
        if (licenseStatus is ProductVersionStatus.CheckError)
          return false;
        if (!(licenseStatus is ProductVersionStatus.Checked))
          return false;
        return true;
      }
    }

    [global::System.Serializable]
    internal sealed class BrowseLatestReleaseNotes<e> : FSharpFunc<e, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal BrowseLatestReleaseNotes(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(e _arg10)
      {
        ProductVersionStatus licenseStatus = this._.context.ProductVersionStatus;
        ProductVersionStatus productVersionStatus = licenseStatus;
        // Repeats the guard from CanBrowseLatestReleaseNotes so that invoking without a prior
        // can-execute check returns quietly instead of casting a non-Checked status.
        if (productVersionStatus is ProductVersionStatus.CheckError || !(productVersionStatus is ProductVersionStatus.Checked))
          return null;
        ProductVersionStatus.Checked checked_ = (ProductVersionStatus.Checked) licenseStatus;
        ProductStatus product = checked_.product;
        // The link of the stable release is wrapped in a Uri, and the Uri constructor throws if
        // the string is not an absolute URI.
        this._.dialogService.Browse(new Uri(product.Stable.ReleaseNotesLink));
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class CanOpenRecentItem<e> : FSharpFunc<e, bool>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal CanOpenRecentItem(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override bool Invoke(e arg)
      {
        // The parameter is a one-based position in text form, e.g. "3" becomes index 2; the count
        // test returns false when the list is shorter than that position.
        int num = int.Parse(ObjectExtensions.ToStringOrEmpty((object) (e) arg)) - 1;
        if (this._.recentItems.Items.Count > num)
          return this._.recentItems.Items[num].OpenWorkspaceCommand.CanExecute((object) (e) arg);
        return false;
      }
    }

    [global::System.Serializable]
    internal sealed class OpenRecentItem<e> : FSharpFunc<e, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal OpenRecentItem(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(e arg)
      {
        int num = int.Parse(ObjectExtensions.ToStringOrEmpty((object) (e) arg)) - 1;
        // Uses the same one-based to zero-based mapping as CanOpenRecentItem, so a parameter
        // approved there selects the same item here.
        this._.recentItems.Items[num].OpenWorkspaceCommand.Execute((object) null);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class BrowseUpgrade : FSharpFunc<object, Unit>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal BrowseUpgrade(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override Unit Invoke(object _arg30)
      {
        this._.dialogService.Browse(VallavanSite.Current.UpgradeToStandardEdition);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class CollectGarbageAsync : FSharpFunc<object, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal CollectGarbageAsync()
      {
      }

      public override FSharpAsync<Unit> Invoke(object _arg31)
      {
        // Delay means that invoking the command only builds the async; the collection and reap
        // start when the caller runs it, and each run starts a new one.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>) Container.CollectGarbageBody.Instance);
      }

      /// <summary>
      /// Holds no state, so one shared instance serves every invocation.
      /// </summary>
      internal static readonly Container.CollectGarbageAsync Instance = new Container.CollectGarbageAsync();
    }

    [global::System.Serializable]
    internal sealed class ReapAfterCollect : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal ReapAfterCollect()
      {
      }

      public override FSharpAsync<Unit> Invoke(Unit _arg11)
      {
        // Runs only after the bound collection computation has completed, so the tracker reaps
        // after the garbage collection rather than alongside it.
        GlobalResourceTracker.ForceReap();
        // Zero ends the async with unit and no further work.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      internal static readonly Container.ReapAfterCollect Instance = new Container.ReapAfterCollect();
    }

    [global::System.Serializable]
    internal sealed class CollectThenReap : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerNonUserCode]
      internal CollectThenReap(FSharpAsync<Unit> computation)
      {
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Bind runs the collection with the given activation context and then continues with
        // ReapAfterCollect, which fixes the collect-then-reap order.
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, (FSharpFunc<Unit, FSharpAsync<Unit>>) Container.ReapAfterCollect.Instance);
      }
    }

    [global::System.Serializable]
    internal sealed class CollectGarbageBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal CollectGarbageBody()
      {
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Created inside the delayed body, so a new collection async is built on each start rather
        // than once when the command is created.
        FSharpAsync<Unit> computation = Vallavan.Basis.GarbageCollection.collect1sAsync();
        // MakeAsync turns the CollectThenReap function into an async, so the bind in
        // CollectThenReap happens only when this async runs.
        return AsyncPrimitives.MakeAsync<Unit>(new Container.CollectThenReap(computation));
      }

      internal static readonly Container.CollectGarbageBody Instance = new Container.CollectGarbageBody();
    }

    [global::System.Serializable]
    internal sealed class LogLeakMetricsAsync : FSharpFunc<object, FSharpAsync<Unit>>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal LogLeakMetricsAsync(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override FSharpAsync<Unit> Invoke(object _arg32)
      {
        // Delay keeps the reap and the metrics read out of command invocation; they run each time
        // the returned async is started, with the captured view model's logger.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>) new Container.LogLeakMetricsBody(this._));
      }
    }

    [global::System.Serializable]
    internal sealed class LogLeakMetricsBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public MainWindowViewModel _;
      [DebuggerNonUserCode]
      internal LogLeakMetricsBody(MainWindowViewModel _)
      {
        this._ = _;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Reaping first means the leak metrics read next reflect the tracker's state after the
        // reap rather than an earlier snapshot.
        GlobalResourceTracker.ForceReap();
        FSharpList<ResourceMetrics.TypeMetrics> fsharpList;
        FSharpList<IGlobalResourceMetrics> source = GlobalResourceTracker.LeakyMetrics;
        // Groups the tracker's metrics by type before logging, so the log gets one entry per type
        // instead of one per tracked resource.
        fsharpList = ResourceMetrics.toTypeMetrics(source);
        // The label marks these log entries as leak metrics, and they go to the view model's
        // logger.
        ResourceMetrics.logMetrics(fsharpList, "leak metrics", this._.logger);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    [global::System.Serializable]
    internal sealed class RunDeferredAsync : FSharpFunc<object, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal RunDeferredAsync()
      {
      }

      public override FSharpAsync<Unit> Invoke(object _arg33)
      {
        // Deferred to start time like the other async commands; DeferredAction.Instance is the body.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>) Container.DeferredAction.Instance);
      }

      /// <summary>
      /// Holds no state, so one shared instance is reused for every invocation, as with the other
      /// parameterless async commands.
      /// </summary>
      internal static readonly Container.RunDeferredAsync Instance = new Container.RunDeferredAsync();
    }

    [global::System.Serializable]
    internal sealed partial class DeferredAction : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal DeferredAction()
      {
      }
    }
  }
}
