/*
 * Builds the settings view model's behaviour from small F# function objects. Each one holds a
 * SettingsViewModel, DataAndPrivacySource or PrismSettings and does one step when invoked.
 * PrismSettings property changes are filtered by name. They either raise the privacy source's
 * changed event or are queued to the UI thread for the view model. Changing the package cache path
 * is an async pipeline of pre-checks, a busy cursor and a location probe, whose steps share a bool
 * ref cell that the last step returns. Other members back folder and file pickers, credential
 * clearing, main-window closing and resets to fixed defaults.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Win32;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;

namespace Vallavan.Prism.ViewModel.Startup;

internal static partial class Settings
{
  /// <summary>
  /// Publishes the trace before setting initStage to 3 with a volatile write. Code that reads
  /// initStage with Volatile.Read and finds 3, as TrySetPackageCachePath does, therefore also sees
  /// the assigned trace. Until this has run, that check fails static initialization instead of
  /// going on to use an unset trace.
  /// </summary>
  static Settings()
  {
    SettingsViewModel.trace = new Trace<SettingsViewModel>(Vallavan.Basis.PrismActivitySources.activitySource);
    Volatile.Write(ref Vallavan.Prism.ViewModel.SettingsViewModel.initStage, 3);
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static int init;

  [Serializable]
  internal sealed class RaiseDataAndPrivacyChanged : FSharpFunc<Unit, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public DataAndPrivacySource @this;
    public override Unit Invoke(Unit unitVar0)
    {
      this.@this.changed.Trigger(LanguagePrimitives.IntrinsicFunctions.CheckThis<DataAndPrivacySource>(this.@this.@this.contents), EventArgs.Empty);
      // These Unit-returning functions return null, which is how F# represents the unit value.
      return null;
    }
  }

  /// <summary>
  /// The recorded flow itself is not inspected. Any recorded flow counts as a change to the
  /// data-and-privacy view and goes to raiseChanged.
  /// </summary>
  [Serializable]
  internal sealed class OnFlowRecorded : FSharpFunc<RecordedFlow, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public DataAndPrivacySource @this;
    public override Unit Invoke(RecordedFlow _arg1)
    {
      this.@this.raiseChanged();
      return null;
    }
  }

  /// <summary>
  /// Attaches the delegate to PrismSettings.PropertyChanged. Together with
  /// RemovePrivacySettingsHandler and CreatePrivacySettingsHandler it forms an add, remove and
  /// create-delegate triple over that one event.
  /// </summary>
  [Serializable]
  internal sealed class AddPrivacySettingsHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PrismSettings eventTarget;

    [DebuggerNonUserCode]
    internal AddPrivacySettingsHandler(PrismSettings eventTarget)
    {
      this.eventTarget = eventTarget;
    }

    public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
    {
      this.eventTarget.PropertyChanged += eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Removal only detaches a delegate equal to one added earlier. CreatePrivacySettingsHandler
  /// wraps each callback in a fresh PrivacySettingsChangedInvoker, so the delegate it returned must
  /// be kept and passed here. A newly created delegate for the same callback has a different target
  /// and would not match.
  /// </summary>
  [Serializable]
  internal sealed class RemovePrivacySettingsHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PrismSettings eventTarget;

    [DebuggerNonUserCode]
    internal RemovePrivacySettingsHandler(PrismSettings eventTarget)
    {
      this.eventTarget = eventTarget;
    }

    public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
    {
      this.eventTarget.PropertyChanged -= eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Adapts a curried F# callback, taking the sender and then the event args, into the two-argument
  /// shape PropertyChangedEventHandler needs. InvokeFast applies both arguments in a single call
  /// when the callback supports that, and otherwise applies them one at a time.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class PrivacySettingsChangedInvoker
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

    public PrivacySettingsChangedInvoker(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
    {
      this.callback = callback;
    }

    internal void Invoke(object sender, PropertyChangedEventArgs e)
    {
      FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }
  }

  /// <summary>
  /// Shared stateless instance. Each Invoke builds a new invoker around the callback and returns a
  /// delegate bound to that invoker's Invoke method.
  /// </summary>
  [Serializable]
  internal sealed class CreatePrivacySettingsHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
  {
    internal static readonly CreatePrivacySettingsHandler Instance = new CreatePrivacySettingsHandler();

    [DebuggerNonUserCode]
    internal CreatePrivacySettingsHandler()
    {
    }

    public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
    {
      return new PropertyChangedEventHandler(new PrivacySettingsChangedInvoker(callback).Invoke);
    }
  }

  /// <summary>
  /// Only the names "AllowTelemetry" and "IsInitialTelemetryPingSent" raise the change, compared
  /// exactly and case-sensitively. Any other name is ignored, including the null or empty name that
  /// PropertyChanged uses for a change to all properties.
  /// </summary>
  [Serializable]
  internal sealed class OnTelemetrySettingChanged : FSharpFunc<PropertyChangedEventArgs, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public DataAndPrivacySource @this;
    public override Unit Invoke(PropertyChangedEventArgs e)
    {
      if (string.Equals(e.PropertyName, "AllowTelemetry") || string.Equals(e.PropertyName, "IsInitialTelemetryPingSent"))
      {
        this.@this.raiseChanged();
        return null;
      }
      return null;
    }
  }

  /// <summary>
  /// Opens the feature usage window without blocking. It asks the window service for the window,
  /// makes the application's main window its owner and gives it a fresh FeatureUsageViewModel. It
  /// then calls Show rather than ShowDialog, so this returns while the window stays open.
  /// </summary>
  [Serializable]
  internal sealed class ShowFeatureUsageWindow : FSharpFunc<Unit, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SettingsViewModel @this;
    public override Unit Invoke(Unit unitVar0)
    {
      System.Windows.Window window = this.@this.context.WindowService.GetWindow(PrismWindowKind.FeatureUsageWindow);
      IDataAndPrivacySource source = this.@this.dataAndPrivacySource;
      window.Owner = ApplicationWindowExtensions.getMainWindow(this.@this.context.WindowService.Application);
      // The view model is built from the privacy source's example data, two callbacks and
      // PrismSettings.Instance. SendFeedback and BrowseLink both keep a reference to this
      // SettingsViewModel, so they act on it whenever the feature usage window calls them later.
      window.DataContext = new FeatureUsageViewModel(source.FeatureUsageExample(), new Action(new SendFeedback(this.@this).Invoke), new Action<Uri>(new BrowseLink(this.@this).Invoke), PrismSettings.Instance);
      window.Show();
      return null;
    }
  }

  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed partial class SendFeedback
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SettingsViewModel @this;
    /// <summary>
    /// Calls OpenAppSettingsPage with this view model and null as the second argument. This is the
    /// action the feature usage window receives for feedback.
    /// </summary>
    internal void Invoke()
    {
      global::af.ae.Settings.OpenAppSettingsPage(this.@this, null);
    }
  }

  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed partial class BrowseLink
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SettingsViewModel @this;
    /// <summary>
    /// Passes the Uri unchanged to the dialog service's Browse.
    /// </summary>
    internal void Invoke(Uri obj)
    {
      this.@this.context.DialogService.Browse(obj);
    }
  }

  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class BrowseUri
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SettingsViewModel @this;
    /// <summary>
    /// Behaves the same as BrowseLink: the Uri goes straight to DialogService.Browse.
    /// </summary>
    internal void Invoke(Uri obj)
    {
      this.@this.context.DialogService.Browse(obj);
    }
  }

  /// <summary>
  /// Predicate that finds the resolution-depth view model whose depth equals the captured one. It
  /// uses the Equals overload taking an IEqualityComparer with F#'s generic comparer, so values are
  /// compared by content rather than by reference.
  /// </summary>
  [Serializable]
  internal sealed class MatchesDepth : FSharpFunc<PackageResolutionDepthViewModel, bool>
  {
    public PackageResolutionDepth depth;

    [DebuggerNonUserCode]
    internal MatchesDepth(PackageResolutionDepth depth)
    {
      this.depth = depth;
    }

    public override bool Invoke(PackageResolutionDepthViewModel vm)
    {
      return vm.depth.Equals(this.depth, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  [Serializable]
  internal sealed class CreateSettingNames : FSharpFunc<Unit, HashSet<string>>
  {
    public FSharpRef<SettingsViewModel> @this;

    /// <summary>
    /// Each call builds a fresh set from the names of the view model's setting-dependent
    /// properties. The HashSet drops duplicate names and compares them case-sensitively. The view
    /// model is read from its ref cell when this runs, not when the function was created, and
    /// CheckThis throws if the cell is still unset.
    /// </summary>
    public override HashSet<string> Invoke(Unit unitVar)
    {
      return new HashSet<string>(SeqModule.Map<PropertyInfo, string>(PropertyNameOf.Instance, LanguagePrimitives.IntrinsicFunctions.CheckThis<SettingsViewModel>(this.@this.contents).GetSettingDependentProperties()));
    }
  }

  [Serializable]
  internal sealed class PropertyNameOf : FSharpFunc<PropertyInfo, string>
  {
    internal static readonly PropertyNameOf Instance = new PropertyNameOf();

    [DebuggerNonUserCode]
    internal PropertyNameOf()
    {
    }

    /// <summary>
    /// Projects a property to its name for CreateSettingNames.
    /// </summary>
    public override string Invoke(PropertyInfo p)
    {
      return p.Name;
    }
  }

  /// <summary>
  /// Attaches the delegate to PrismSettings.PropertyChanged for the model-settings subscription,
  /// mirroring AddPrivacySettingsHandler.
  /// </summary>
  [Serializable]
  internal sealed class AddModelSettingsHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PrismSettings eventTarget;

    [DebuggerNonUserCode]
    internal AddModelSettingsHandler(PrismSettings eventTarget)
    {
      this.eventTarget = eventTarget;
    }

    public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
    {
      this.eventTarget.PropertyChanged += eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Detaches a delegate. As with the privacy pair, it must be the very delegate
  /// CreateModelSettingsHandler returned, because each call there builds a new invoker.
  /// </summary>
  [Serializable]
  internal sealed class RemoveModelSettingsHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PrismSettings eventTarget;

    [DebuggerNonUserCode]
    internal RemoveModelSettingsHandler(PrismSettings eventTarget)
    {
      this.eventTarget = eventTarget;
    }

    public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
    {
      this.eventTarget.PropertyChanged -= eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Same curried-to-delegate adapter as PrivacySettingsChangedInvoker, used for the model-settings
  /// subscription.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class ModelSettingsChangedInvoker
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

    public ModelSettingsChangedInvoker(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
    {
      this.callback = callback;
    }

    internal void Invoke(object sender, PropertyChangedEventArgs e)
    {
      FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }
  }

  [Serializable]
  internal sealed class CreateModelSettingsHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
  {
    internal static readonly CreateModelSettingsHandler Instance = new CreateModelSettingsHandler();

    [DebuggerNonUserCode]
    internal CreateModelSettingsHandler()
    {
    }

    /// <summary>
    /// Wraps each callback in its own ModelSettingsChangedInvoker and returns that invoker's Invoke
    /// as the handler.
    /// </summary>
    public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
    {
      return new PropertyChangedEventHandler(new ModelSettingsChangedInvoker(callback).Invoke);
    }
  }

  /// <summary>
  /// Forwards only changes whose names are in settingNames. Because that set is a Lazy, the
  /// property list is first built when the first change arrives. A matching change is queued
  /// through UIThread.InvokeAsync with the event args captured, rather than applied inline. A name
  /// outside the set, or a null name, is dropped.
  /// </summary>
  [Serializable]
  internal sealed class OnModelSettingChanged : FSharpFunc<PropertyChangedEventArgs, Unit>
  {
    public FSharpRef<SettingsViewModel> @this;
    public Lazy<HashSet<string>> settingNames;
    public override Unit Invoke(PropertyChangedEventArgs e)
    {
      if (this.settingNames.Value.Contains(e.PropertyName))
      {
        Vallavan.Prism.UIThread.InvokeAsync<Unit>(new ApplyModelSettingChange(this.@this, e), null);
        return null;
      }
      return null;
    }
  }

  [Serializable]
  internal sealed partial class ApplyModelSettingChange : FSharpFunc<Unit, Unit>
  {
    public FSharpRef<SettingsViewModel> @this;
    public PropertyChangedEventArgs e;
    /// <summary>
    /// Runs as the queued work item. It reads the view model from its ref cell at run time, which
    /// CheckThis rejects if the cell is still unset. Only the property name is passed to
    /// ModelSettingChanged.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      LanguagePrimitives.IntrinsicFunctions.CheckThis<SettingsViewModel>(this.@this.contents).ModelSettingChanged(this.e.PropertyName);
      return null;
    }
  }

  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class SaveOnUIThread
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Ignores its argument and runs SaveIfChanged through UIThread.Safe with no explicit
    /// dispatcher priority. The unsaved-changes flag is therefore read when SaveIfChanged runs, not
    /// when this was triggered.
    /// </summary>
    internal void Invoke(object _arg2)
    {
      Vallavan.Prism.UIThread.Safe<Unit>(new SaveIfChanged(this.@this), default(FSharpOption<DispatcherPriority>));
    }
  }

  [Serializable]
  internal sealed partial class SaveIfChanged : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Saves only when the view model's hasUnsavedChanges field is set, so repeated triggers with
    /// no edits do no work.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      if (this.@this.hasUnsavedChanges)
      {
        this.@this.Save();
        return null;
      }
      return null;
    }
  }

  [Serializable]
  internal sealed class TrySetPackageCachePath : FSharpFunc<Unit, FSharpAsync<bool>>
  {
    public SettingsViewModel @this;
    public string newPath;
    public FSharpOption<bool> interactive;
    /// <summary>
    /// Entry point of the traced path change. It checks that the static constructor has published
    /// the trace (init stage 3) and starts an Info span named TrySetPackageCachePathAsync as soon
    /// as it is invoked, before the returned async runs. Using then disposes the span when the body
    /// completes, fails or is cancelled.
    /// </summary>
    public override FSharpAsync<bool> Invoke(Unit unitVar)
    {
      if (Volatile.Read(ref Vallavan.Prism.ViewModel.SettingsViewModel.initStage) < 3)
        LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
      Activity span = Vallavan.Prism.ViewModel.SettingsViewModel.trace.Info("TrySetPackageCachePathAsync");
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, bool>(span, new TrySetPackageCachePathTraced(this.@this, this.newPath, this.interactive));
    }
  }

  [Serializable]
  internal sealed partial class TrySetPackageCachePathTraced : FSharpFunc<Activity, FSharpAsync<bool>>
  {
    public SettingsViewModel @this;
    public string newPath;
    public FSharpOption<bool> interactive;
    /// <summary>
    /// Returns true only if the new path was accepted. A path equal to the current one, by exact
    /// case-sensitive match, does nothing. A non-empty cache blocks the change unless the developer
    /// feature is on. Open workspaces always block it. Otherwise the probe runs under a busy
    /// cursor. Example: with three cached packages and no developer feature, only the first message
    /// appears and the result is false.
    /// </summary>
    public override FSharpAsync<bool> Invoke(Activity span)
    {
      // Passes the span to OTelExtensions with the key "file.name" and the new path, then with the
      // key "interactive" and the option. This happens before any branch, so even no-op or refused
      // attempts carry both values.
      OTelExtensions.__nd5598b590e94e0eb360ec94c(span, "file.name", this.newPath);
      OTelExtensions.__nd5598b590e94e0eb360ec94c(span, "interactive", this.interactive);
      // Shared with ApplyPathCheckStatus, which sets it to true only after assigning
      // PackageCachePath. ReturnChanged reads it at the end.
      FSharpRef<bool> changed = new FSharpRef<bool>(false);
      FSharpAsync<Unit> change;
      if (string.Equals(this.newPath, this.@this.PackageCachePath))
      {
        change = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else if (this.@this.context.PackageCache.Packages.Length > 0 && !this.@this.context.HasDeveloperFeature)
      {
        NotificationViewModelMapExtensions.nwq(this.@this.context.Notifications, "Package cache not empty", FSharpOption<string>.Some("Please remove all packages before changing location."), null, null, null, null, null);
        change = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else if (this.@this.context.Workspaces.Length > 0)
      {
        NotificationViewModelMapExtensions.nwq(this.@this.context.Notifications, "Close workspaces", FSharpOption<string>.Some("Please close all open workspaces before changing location."), null, null, null, null, null);
        change = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else
      {
        // The busy cursor starts while the async is being built. Using disposes it when
        // RunPathCheck's async ends, whether the probe succeeds, fails or is cancelled.
        IDisposable busyCursor = BusyCursor.Start(null);
        change = ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IDisposable, Unit>(busyCursor, new RunPathCheck(this.@this, this.newPath, changed));
      }
      // Delay defers ReturnChanged until after change has run. Reading changed directly here would
      // capture false before the probe had any chance to set it.
      FSharpAsync<bool> result = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new ReturnChanged(changed));
      FSharpFunc<Unit, FSharpAsync<bool>> continuation = new ReturnComputation(result);
      // Runs change first and then the delayed result, so the returned async completes with the
      // value changed holds after the probe.
      return AsyncPrimitives.MakeAsync<bool>(new BindThen(change, continuation));
    }
  }

  /// <summary>
  /// Continuation that ignores its unit input and hands back the result computation that was built
  /// beforehand.
  /// </summary>
  [Serializable]
  internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<bool>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<bool> computation2;

    [DebuggerNonUserCode]
    internal ReturnComputation(FSharpAsync<bool> computation2)
    {
      this.computation2 = computation2;
    }

    public override FSharpAsync<bool> Invoke(Unit unitVar0)
    {
      return this.computation2;
    }
  }

  /// <summary>
  /// Runs computation1 inside the caller's async activation, then part2 with its unit result. If
  /// computation1 throws or is cancelled, part2 does not run and the failure reaches the
  /// activation.
  /// </summary>
  [Serializable]
  internal sealed class BindThen : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<bool>> part2;

    [DebuggerNonUserCode]
    internal BindThen(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<bool>> part2)
    {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
    {
      return AsyncPrimitives.Bind<bool, Unit>(ctxt, this.computation1, this.part2);
    }
  }

  [Serializable]
  internal sealed partial class ApplyPathCheckStatus : FSharpFunc<PackageCachePathCheck.Status, FSharpAsync<Unit>>
  {
    public SettingsViewModel @this;
    public string newPath;
    public FSharpRef<bool> changed;
    /// <summary>
    /// Turns the probe status into either a notification or an accepted path. Every branch returns
    /// Zero, so a refused location never fails the async. Only the IOProbe branch with every check
    /// passing sets PackageCachePath and changed.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(PackageCachePathCheck.Status status)
    {
      if (status is PackageCachePathCheck.Status.IOError ioError)
      {
        Exception error = ioError.Item;
        // An IO error shows a notification carrying the link from OpenSessionLogLink.WithMessage.
        // It also sends the exception and the suggested path to the logger, so the details go to
        // the log rather than into the message.
        OpenSessionLogLink link = OpenSessionLogLink.WithMessage(this.@this.context, "There was an issue performing IO operations at the location.\n\n", null);
        NotificationViewModelMapExtensions.ErrorTrace(this.@this.context.Notifications, "IO Error", null, FSharpOption<System.Windows.UIElement>.Some(link), null, null, null, null);
        LoggerErrorExtensions.LogError(this.@this.context.Logger, error, "Error probing user-suggested location for package cache at: {SuggestedPath}.", new object[] { this.newPath });
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      if (status is PackageCachePathCheck.Status.IOProbe ioProbe)
      {
        PackageCachePathCheck.IOProbe probe = ioProbe.Item;
        // The probe checks run in order and stop at the first failure: unknown free space, then
        // free space below 3000000000, then a probe longer than half a second. Example: free space
        // 2999999999 is refused while exactly 3000000000 passes. A duration of exactly 0.5 s
        // passes, while 0.51 s is reported as slow IO.
        if (probe.AvailableFreeSpace == null)
        {
          NotificationViewModelMapExtensions.ErrorTrace(this.@this.context.Notifications, "Unknown available free space", FSharpOption<string>.Some("Could not determine available free space at location."), null, null, null, null, null);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        if (probe.AvailableFreeSpace.Value < 3000000000L)
        {
          NotificationViewModelMapExtensions.ErrorTrace(this.@this.context.Notifications, "Low available free space", FSharpOption<string>.Some("The location appears to be somewhat low on free space, compared to what is recommended."), null, null, null, null, null);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        if (probe.Duration > TimeSpan.FromSeconds(0.5))
        {
          NotificationViewModelMapExtensions.ErrorTrace(this.@this.context.Notifications, "Slow IO", FSharpOption<string>.Some("Test IO operations took longer than expected at the location."), null, null, null, null, null);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        // Reached only when all three checks pass. The setter runs before changed is set, so if
        // the setter throws, changed stays false.
        this.@this.PackageCachePath = this.newPath;
        this.changed.contents = true;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      // Any status that is neither IOError nor IOProbe is handled as InvalidLocation. Its reason
      // tag picks the message, and tag 0 or any unlisted tag falls through to the network path
      // message.
      var invalidLocation = (PackageCachePathCheck.Status.InvalidLocation)status;
      switch (invalidLocation.Item.Tag)
      {
        case 1:
          NotificationViewModelMapExtensions.ErrorTrace(this.@this.context.Notifications, "Temp path", FSharpOption<string>.Some("The temp directory is not a valid location."), null, null, null, null, null);
          break;
        case 2:
          NotificationViewModelMapExtensions.ErrorTrace(this.@this.context.Notifications, "Windows path", FSharpOption<string>.Some("The Windows directory is not a valid location."), null, null, null, null, null);
          break;
        case 3:
          NotificationViewModelMapExtensions.ErrorTrace(this.@this.context.Notifications, "Not empty", FSharpOption<string>.Some("The directory must be empty."), null, null, null, null, null);
          break;
        default:
          NotificationViewModelMapExtensions.ErrorTrace(this.@this.context.Notifications, "Network path", FSharpOption<string>.Some("A network path is not a valid location."), null, null, null, null, null);
          break;
      }
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class BindPathCheck : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public SettingsViewModel @this;
    public string newPath;
    public FSharpRef<bool> changed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<PackageCachePathCheck.Status> computation;
    /// <summary>
    /// Runs the probe within the caller's activation and passes its status to a new
    /// ApplyPathCheckStatus holding the same view model, path and changed cell.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, PackageCachePathCheck.Status>(ctxt, this.computation, new ApplyPathCheckStatus(this.@this, this.newPath, this.changed));
    }
  }

  [Serializable]
  internal sealed partial class RunPathCheck : FSharpFunc<IDisposable, FSharpAsync<Unit>>
  {
    public SettingsViewModel @this;
    public string newPath;
    public FSharpRef<bool> changed;
    /// <summary>
    /// The argument is the busy cursor supplied by Using and is not used here. The probe is started
    /// with the new path and with whether the developer feature is on.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(IDisposable _arg2)
    {
      FSharpAsync<PackageCachePathCheck.Status> check = PackageCachePathCheck.RunAsync(this.newPath, this.@this.context.HasDeveloperFeature);
      return AsyncPrimitives.MakeAsync<Unit>(new BindPathCheck(this.@this, this.newPath, this.changed, check));
    }
  }

  [Serializable]
  internal sealed class ReturnChanged : FSharpFunc<Unit, FSharpAsync<bool>>
  {
    public FSharpRef<bool> changed;

    [DebuggerNonUserCode]
    internal ReturnChanged(FSharpRef<bool> changed)
    {
      this.changed = changed;
    }

    /// <summary>
    /// Reads changed only when the delayed body runs, then returns that value as a completed async
    /// through SucceedWith.
    /// </summary>
    public override FSharpAsync<bool> Invoke(Unit unitVar)
    {
      bool value = this.changed.contents;
      return AsyncPrimitives.MakeAsync<bool>(new SucceedWith(value));
    }
  }

  [Serializable]
  internal sealed class SucceedWith : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool value;

    [DebuggerNonUserCode]
    internal SucceedWith(bool value)
    {
      this.value = value;
    }

    public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
    {
      // Completes the activation with the captured bool, without any further async work.
      return AsyncActivation<bool>.Success(ctxt, this.value);
    }
  }

  /// <summary>
  /// Command body for choosing the cache folder. The argument is ignored, and Delay makes the
  /// checks and the dialog happen each time the async is started, not when the command builds it.
  /// </summary>
  [Serializable]
  internal sealed class BrowsePackageCachePathCommand<TArg> : FSharpFunc<TArg, FSharpAsync<Unit>>
  {
    public SettingsViewModel @this;
    public override FSharpAsync<Unit> Invoke(TArg _arg4)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BrowsePackageCachePath(this.@this));
    }
  }

  [Serializable]
  internal sealed partial class BrowsePackageCachePath : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Repeats the cache-not-empty and open-workspace checks before showing the folder dialog, so
    /// no folder is requested that would be refused. TrySetPackageCachePathAsync checks them again
    /// after the dialog. Cancelling the dialog yields null and nothing changes. A chosen folder
    /// goes through the full traced change with interactive left as None, and its bool result is
    /// discarded.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      if (this.@this.context.PackageCache.Packages.Length > 0 && !this.@this.context.HasDeveloperFeature)
      {
        NotificationViewModelMapExtensions.nwq(this.@this.context.Notifications, "Package cache not empty", FSharpOption<string>.Some("Please remove all packages before changing location."), null, null, null, null, null);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      if (this.@this.context.Workspaces.Length > 0)
      {
        NotificationViewModelMapExtensions.nwq(this.@this.context.Notifications, "Close workspaces", FSharpOption<string>.Some("Please close all open workspaces before changing location."), null, null, null, null, null);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      string directory = this.@this.context.DialogService.OpenDirectoryDialog("Select where Prism should cache packages", null, null);
      if (directory == null)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      FSharpAsync<Unit> setPath = FSharpAsync.Ignore<bool>(this.@this.TrySetPackageCachePathAsync(directory, null));
      return AsyncPrimitives.MakeAsync<Unit>(new BindThenReturnUnit(setPath));
    }
  }

  [Serializable]
  internal sealed class SucceedWithUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    internal static readonly SucceedWithUnit Instance = new SucceedWithUnit();

    [DebuggerNonUserCode]
    internal SucceedWithUnit()
    {
    }

    /// <summary>
    /// Completes an activation with unit. The shared instance holds no state.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }
  }

  [Serializable]
  internal sealed class ReturnUnit : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly ReturnUnit Instance = new ReturnUnit();

    [DebuggerNonUserCode]
    internal ReturnUnit()
    {
    }

    /// <summary>
    /// Continuation that ends a bound computation by succeeding with unit.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg5)
    {
      return AsyncPrimitives.MakeAsync<Unit>(SucceedWithUnit.Instance);
    }
  }

  [Serializable]
  internal sealed class BindThenReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal BindThenReturnUnit(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    /// <summary>
    /// Runs the computation, then ReturnUnit. A failure in the computation skips the continuation
    /// and propagates.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, ReturnUnit.Instance);
    }
  }

  /// <summary>
  /// Same deferred command shape as BrowsePackageCachePathCommand, used for the default download
  /// folder.
  /// </summary>
  [Serializable]
  internal sealed class BrowseDefaultDownloadPathCommand<TArg> : FSharpFunc<TArg, FSharpAsync<Unit>>
  {
    public SettingsViewModel @this;
    public override FSharpAsync<Unit> Invoke(TArg _arg6)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BrowseDefaultDownloadPath(this.@this));
    }
  }

  [Serializable]
  internal sealed partial class BrowseDefaultDownloadPath : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Cancelling the dialog leaves DefaultDownloadPath as it was. A chosen folder is assigned
    /// exactly as the dialog returned it, without the probe that cache paths go through.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      string directory = this.@this.context.DialogService.OpenDirectoryDialog("Select a folder to be used as default parent for downloads", null, null);
      if (directory == null)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      this.@this.DefaultDownloadPath = directory;
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Deferred command for clearing credentials. The argument is ignored, and nothing happens until
  /// the async is started.
  /// </summary>
  [Serializable]
  internal sealed class ClearCredentialsCacheCommand<TArg> : FSharpFunc<TArg, FSharpAsync<Unit>>
  {
    public SettingsViewModel @this;
    public override FSharpAsync<Unit> Invoke(TArg _arg7)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ClearCredentialsCache(this.@this));
    }
  }

  [Serializable]
  internal sealed partial class ClearCredentialsCache : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Asks for confirmation first, and a refusal touches nothing. On confirmation the cached Entra
    /// ID credentials are cleared asynchronously, and only after that completes are the identifiers
    /// pruned. If clearing throws, pruning is skipped and the error propagates.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      if (this.@this.context.DialogService.ConfirmDialog("Clear credentials cache", "This will clear all cached access tokens for BC Online stored in Prism, do you wish to proceed?"))
      {
        FSharpAsync<Unit> clear = this.@this.context.BcService.CredentialManager.ClearEntraIdCredentialsAsync();
        return AsyncPrimitives.MakeAsync<Unit>(new BindPruneEntraIdentifiers(this.@this, clear));
      }
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class PruneEntraIdentifiers : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Runs synchronously as the continuation of the clear step; its unit input is ignored.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg8)
    {
      this.@this.context.BcService.CredentialManager.PruneEntraIdentifiers();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class BindPruneEntraIdentifiers : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public SettingsViewModel @this;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    /// <summary>
    /// Binds the clear computation to PruneEntraIdentifiers, so the two steps always run in that
    /// order.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new PruneEntraIdentifiers(this.@this));
    }
  }

  /// <summary>
  /// Generic only in the ignored command argument. Each closed TArg type gets its own static
  /// Instance.
  /// </summary>
  [Serializable]
  internal sealed class OpenCredentialManagerCommand<TArg> : FSharpFunc<TArg, FSharpAsync<Unit>>
  {
    internal static readonly OpenCredentialManagerCommand<TArg> Instance = new OpenCredentialManagerCommand<TArg>();

    [DebuggerNonUserCode]
    internal OpenCredentialManagerCommand()
    {
    }

    public override FSharpAsync<Unit> Invoke(TArg _arg9)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(OpenCredentialManager.Instance);
    }
  }

  [Serializable]
  internal sealed class OpenCredentialManager : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly OpenCredentialManager Instance = new OpenCredentialManager();

    [DebuggerNonUserCode]
    internal OpenCredentialManager()
    {
    }

    /// <summary>
    /// Launches control.exe with keymgr.dll and disposes the returned Process object at once.
    /// Dispose only releases the object's resources, so the launched program keeps running.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      Process.Start("control.exe", "keymgr.dll").Dispose();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed class IsSettingDependentProperty : FSharpFunc<PropertyInfo, bool>
  {
    internal static readonly IsSettingDependentProperty Instance = new IsSettingDependentProperty();

    [DebuggerNonUserCode]
    internal IsSettingDependentProperty()
    {
    }

    /// <summary>
    /// True when the property carries at least one PrismSettingDependentPropertyAttribute. The call
    /// passes true for the inherit argument.
    /// </summary>
    public override bool Invoke(PropertyInfo p)
    {
      object[] attributes = p.GetCustomAttributes(typeof(PrismSettingDependentPropertyAttribute), true);
      return !SeqModule.IsEmpty<object>(attributes);
    }
  }

  [Serializable]
  internal sealed class SettingPropertyNameOf : FSharpFunc<PropertyInfo, string>
  {
    internal static readonly SettingPropertyNameOf Instance = new SettingPropertyNameOf();

    [DebuggerNonUserCode]
    internal SettingPropertyNameOf()
    {
    }

    /// <summary>
    /// Name projection, identical to PropertyNameOf.
    /// </summary>
    public override string Invoke(PropertyInfo property)
    {
      return property.Name;
    }
  }

  [Serializable]
  internal sealed class BrowseCodeCmdPath : FSharpFunc<object, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Lets the user pick a .cmd file with a WPF OpenFileDialog. ShowDialog returns a nullable
    /// bool, and only true proceeds, so cancelling or closing the dialog does nothing. The chosen
    /// file is checked again with File.Exists before CodeCmdPath is assigned. If it no longer
    /// exists, an error notification is shown and the path stays as it was.
    /// </summary>
    public override Unit Invoke(object _arg3)
    {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.Title = "Select code.cmd";
      dialog.DefaultExt = ".cmd";
      dialog.Filter = "Cmd file (.cmd)|*.cmd";
      bool? result = dialog.ShowDialog();
      if (result.HasValue && result.Value)
      {
        if (File.Exists(dialog.FileName))
        {
          this.@this.CodeCmdPath = dialog.FileName;
          return null;
        }
        NotificationViewModelMapExtensions.ErrorTrace(this.@this.context.Notifications, "Visual Studio Code settings error", FSharpOption<string>.Some("The file does not exist"), null, null, null, null, null);
        return null;
      }
      return null;
    }
  }

  [Serializable]
  internal sealed class CloseMainWindow : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly CloseMainWindow Instance = new CloseMainWindow();

    [DebuggerNonUserCode]
    internal CloseMainWindow()
    {
    }

    /// <summary>
    /// Closes the current application's main window. Application.Current and MainWindow are both
    /// read when this runs, not captured earlier.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg11)
    {
      System.Windows.Application.Current.MainWindow.Close();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed class CloseMainWindowAfter : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal CloseMainWindowAfter(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    /// <summary>
    /// Waits for the given computation, then runs CloseMainWindow.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, CloseMainWindow.Instance);
    }
  }

  [Serializable]
  internal sealed class CloseMainWindowAfterDelay : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly CloseMainWindowAfterDelay Instance = new CloseMainWindowAfterDelay();

    [DebuggerNonUserCode]
    internal CloseMainWindowAfterDelay()
    {
    }

    /// <summary>
    /// Builds a five-second async Sleep followed by the close. Sleep waits without blocking a
    /// thread, and the delay only starts when the returned async is run.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      FSharpAsync<Unit> delay = FSharpAsync.Sleep(TimeSpan.FromSeconds(5d));
      return AsyncPrimitives.MakeAsync<Unit>(new CloseMainWindowAfter(delay));
    }
  }

  [Serializable]
  internal sealed class CanSave : FSharpFunc<object, bool>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Save is enabled exactly when HasUnsavedChanges is true; the command argument is ignored.
    /// </summary>
    public override bool Invoke(object _arg4)
    {
      return this.@this.HasUnsavedChanges;
    }
  }

  [Serializable]
  internal sealed class ExitMainWindow : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly ExitMainWindow Instance = new ExitMainWindow();

    [DebuggerNonUserCode]
    internal ExitMainWindow()
    {
    }

    /// <summary>
    /// Behaves exactly like CloseMainWindow.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg12)
    {
      System.Windows.Application.Current.MainWindow.Close();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed class ExitMainWindowAfter : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal ExitMainWindowAfter(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    /// <summary>
    /// Waits for the given computation, then runs ExitMainWindow.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, ExitMainWindow.Instance);
    }
  }

  [Serializable]
  internal sealed class ExitMainWindowAfterDelay : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly ExitMainWindowAfterDelay Instance = new ExitMainWindowAfterDelay();

    [DebuggerNonUserCode]
    internal ExitMainWindowAfterDelay()
    {
    }

    /// <summary>
    /// Five-second non-blocking delay, then ExitMainWindow, counted from when the async starts.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      FSharpAsync<Unit> delay = FSharpAsync.Sleep(TimeSpan.FromSeconds(5d));
      return AsyncPrimitives.MakeAsync<Unit>(new ExitMainWindowAfter(delay));
    }
  }

  [Serializable]
  internal sealed class CanRevert : FSharpFunc<object, bool>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Uses the same condition as CanSave, so revert and save are enabled and disabled together.
    /// </summary>
    public override bool Invoke(object _arg6)
    {
      return this.@this.HasUnsavedChanges;
    }
  }

  [Serializable]
  internal sealed class RevertChanges : FSharpFunc<object, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Reloads the model before UpdateAll, so the refreshed view shows the reloaded values.
    /// Clearing the unsaved flag makes CanSave and CanRevert return false afterwards.
    /// </summary>
    public override Unit Invoke(object _arg7)
    {
      this.@this.model.Reload();
      this.@this.HasUnsavedChanges = false;
      this.@this.UpdateAll();
      return null;
    }
  }

  [Serializable]
  internal sealed class RestoreDefaultPackageCachePath : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Starts the change to PackageConstants.DefaultPackageCacheDirectory with StartImmediate, so
    /// it begins on the calling thread and this returns without waiting for it. It passes the same
    /// checks as any other path, and its bool result is discarded. If the current path already
    /// equals the default, nothing changes.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      FSharpAsync<Unit> restore = FSharpAsync.Ignore<bool>(this.@this.TrySetPackageCachePathAsync(PackageConstants.DefaultPackageCacheDirectory, null));
      FSharpAsync.StartImmediate(restore, null);
      return null;
    }
  }

  [Serializable]
  internal sealed class ResetFindUsagesWindowWidth : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Assigns 700 through the FindUsagesWindowWidth property rather than a field, so the
    /// property's own setter runs.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      this.@this.FindUsagesWindowWidth = 700d;
      return null;
    }
  }

  [Serializable]
  internal sealed class ResetFindUsagesWindowHeight : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Restores the height to 700 through its property, matching the width reset.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      this.@this.FindUsagesWindowHeight = 700d;
      return null;
    }
  }

  [Serializable]
  internal sealed class ResetMaximumFlowResultSetCount : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Restores the limit to 2000000 through the MaximumFlowResultSetCount property.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      this.@this.MaximumFlowResultSetCount = 2000000;
      return null;
    }
  }

  [Serializable]
  internal sealed class ResetGraphServerMinHeapSize : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Restores the graph server minimum to 200, below the maximum default of 2000.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      this.@this.GraphServerMinHeapSize = 200u;
      return null;
    }
  }

  [Serializable]
  internal sealed class ResetGraphServerMaxHeapSize : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Restores the graph server maximum to 2000.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      this.@this.GraphServerMaxHeapSize = 2000u;
      return null;
    }
  }

  [Serializable]
  internal sealed class ResetGraphLoaderMinHeapSize : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Restores the graph loader minimum to 200, below the maximum default of 4000.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      this.@this.GraphLoaderMinHeapSize = 200u;
      return null;
    }
  }

  [Serializable]
  internal sealed class ResetGraphLoaderMaxHeapSize : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Restores the graph loader maximum to 4000.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      this.@this.GraphLoaderMaxHeapSize = 4000u;
      return null;
    }
  }

  [Serializable]
  internal sealed class ResetCodeFontSize : FSharpFunc<Unit, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Restores the code font size to 13 through its property.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      this.@this.CodeFontSize = 13;
      return null;
    }
  }

  [Serializable]
  internal sealed class CanExecuteSettingCommand : FSharpFunc<object, bool>
  {
    public SettingsViewModel @this;
    public override bool Invoke(object arg)
    {
      // The command is enabled only when ResetActionFor resolves the argument to an action, so Execute and
      // CanExecute stay consistent.
      return global::af.ae.Settings.ResetActionFor(this.@this, arg) != null;
    }
  }

  [Serializable]
  internal sealed class ExecuteSettingCommand : FSharpFunc<object, Unit>
  {
    public SettingsViewModel @this;
    /// <summary>
    /// Resolves the action again on execute rather than trusting an earlier CanExecute. An argument
    /// with no action is a no-op, and otherwise the action is invoked with unit.
    /// </summary>
    public override Unit Invoke(object arg)
    {
      FSharpOption<FSharpFunc<Unit, Unit>> command = global::af.ae.Settings.ResetActionFor(this.@this, arg);
      if (command == null)
      {
        return null;
      }
      return command.Value.Invoke(null);
    }
  }
}
