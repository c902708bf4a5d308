using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Vallavan.Basis;

namespace Vallavan.Prism;

/// <summary>
/// Specifies copy direction between "production" local files and mirrored local files.
/// </summary>
[System.Serializable]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
public sealed class MirrorCopy : IEquatable<MirrorCopy>, System.Collections.IStructuralEquatable, IComparable<MirrorCopy>, IComparable, System.Collections.IStructuralComparable
{
    internal MirrorCopy(int _tag)
    {
        this._tag = _tag;
    }

    internal readonly int _tag;
    internal static readonly MirrorCopy _unique_Backup = new MirrorCopy(0);
    public static MirrorCopy Backup
    {
        get
        { return MirrorCopy._unique_Backup; }
    }
    public bool IsBackup
    {
        get
        { return this.Tag == 0; }
    }
    internal static readonly MirrorCopy _unique_Restore = new MirrorCopy(1);
    public static MirrorCopy Restore
    {
        get
        { return MirrorCopy._unique_Restore; }
    }
    public bool IsRestore
    {
        get
        { return this.Tag == 1; }
    }
    public int Tag
    {
        get
        { return this._tag; }
    }
    internal object __DebugDisplay()
    { return this.ToString(); }
    public override string ToString()
    {
        return this.IsBackup ? "Backup" : "Restore";
    }

    /// <summary>
    /// Comparison follows the tag, so Backup (0) sorts before Restore (1). Null sorts first.
    /// </summary>
    public int CompareTo(MirrorCopy obj)
    { return (this is null) ? ((obj is null) ? 0 : -1) : ((obj is null) ? 1 : this._tag - obj._tag); }

    public int CompareTo(System.Object obj)
    { return this.CompareTo((MirrorCopy)obj); }

    public int CompareTo(System.Object obj, System.Collections.IComparer comp)
    {
        MirrorCopy y = (MirrorCopy)obj;
        return (this is null) ? ((y is null) ? 0 : -1) : ((y is null) ? 1 : this._tag - y._tag);
    }

    public int GetHashCode(System.Collections.IEqualityComparer comp)
    { return (this is null) ? 0 : this._tag; }

    public sealed override int GetHashCode()
    { return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }

    public bool Equals(MirrorCopy obj, System.Collections.IEqualityComparer comp)
    { return !ReferenceEquals(this, null) && (!ReferenceEquals(obj, null) && this._tag == obj._tag); }

    public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
    { return this.Equals(obj as MirrorCopy, comp); }

    public bool Equals(MirrorCopy obj)
    { return !ReferenceEquals(this, null) && (!ReferenceEquals(obj, null) && this._tag == obj._tag); }

    public sealed override bool Equals(System.Object obj)
    { return this.Equals(obj as MirrorCopy); }
}

/// <summary>
/// Handles consistent mirroring of local application data.
/// </summary>
[Serializable]
public sealed partial class LocalApplicationDataMirror
{
    Serilog.ILogger logger;
    string localDataPath;
    string backupPath;
    bool licenseSeen;
    static string? localConfigPath;
    static string configFileName;
    static string? legacyConfigPath;
    string configDirectory;

    /// <summary>
    /// Any tag other than the two listed maps to the licence file.
    /// </summary>
    public string GetFileName(LocalApplicationDataFile file)
    {
        switch (file.Tag)
        {
            case LocalApplicationDataFile.Tags.Workspaces: return Path.Join(this.localDataPath, "workspaces.xml");
            case LocalApplicationDataFile.Tags.FeatureMetrics: return Path.Join(this.localDataPath, "feature-metrics.json");
            default: return Path.Join(this.localDataPath, "prism.lic");
        }
    }

    /// <summary>
    /// A missing overwrite option counts as false.
    /// </summary>
    internal void Copy(string filePath, string fileName, MirrorCopy copy, [OptionalArgument] FSharpOption<bool> overwrite)
    {
        var source = Path.Join(filePath, fileName);
        var target = Path.Join(this.backupPath, fileName);

        var action = default(string);
        var effectivePath = default(string);
        var mirrorPath = default(string);

        // Backup copies from the local file into the mirror folder and Restore copies from the
        // mirror back to the local file. Only the roles of source and target swap, and the file
        // name is the same on both sides.
        if (copy == MirrorCopy.Backup)
        {
            action = "Mirrored";
            effectivePath = source;
            mirrorPath = target;
        }
        else
        {
            action = "Restored";
            effectivePath = target;
            mirrorPath = source;
        }

        // Nothing happens unless the side being copied from passes isUsableFile, so a missing or
        // unusable source never replaces or deletes what is already on the other side.
        if (this.isUsableFile(effectivePath))
        {
            var doOverwrite = (overwrite == null) ? false : overwrite.Value;

            var mirrorPathUsable = this.isUsableFile(mirrorPath);
            try
            {
                // Without overwrite an existing target is left alone, so restoring at startup only
                // fills in files that are missing and never replaces newer local data with the
                // mirror copy.
                if (!File.Exists(mirrorPath) || doOverwrite)
                {
                    // The same flag goes to File.Copy, so a file created between the Exists check
                    // and the copy makes File.Copy throw instead of being replaced when overwrite
                    // is off.
                    File.Copy(effectivePath, mirrorPath, doOverwrite);
                    logger.Debug("{Action} file {Source} into {Target} ({Overwrite})", action, effectivePath, mirrorPath, doOverwrite);
                }
            } catch (Exception exception)
            {
                LoggerErrorExtensions.Error(logger, exception, "Failed mirroring file ({Source} into {Target}) ({Overwrite})", new object[] { effectivePath, mirrorPath, doOverwrite });
                // The failure is logged here and then rethrown; SafeCopy relies on this and
                // swallows the exception without logging it again.
                throw;
            }
        }
    }

    /// <summary>
    /// Backup and restore are best effort. A failed copy is logged in Copy and never reaches the
    /// caller, so one bad file does not stop the other steps.
    /// </summary>
    internal void SafeCopy(string filePath, string fileName, MirrorCopy target, [OptionalArgument] FSharpOption<bool> overwrite)
    {
        var self = this;

        try
        {
            self.Copy(filePath, fileName, target, overwrite);
        } catch (Exception)
        {
            // Ignore, already logged in Copy.
        }
    }

    /// <summary>
    /// Restores the licence, workspace list and metrics from the mirror without overwriting, then
    /// subscribes so that later licence changes are mirrored.
    /// </summary>
    public void HandleStartup(Vallavan.License.LicenseManager licenseManager)
    {
        var self = this;

        try
        {
            // A failure here is only logged. The restores below then find no usable mirror files
            // and leave the local files as they are.
            _ = Directory.CreateDirectory(PrismEnv.LocalApplicationDataMirrorPath);
        }
        catch (Exception exception)
        {
            logger.Warning(exception, "Failed to create local application data mirror directory at {Path}", PrismEnv.LocalApplicationDataMirrorPath);
        }

        self.SafeCopy(this.localDataPath, "prism.lic", MirrorCopy.Restore, FSharpOption<bool>.Some(false));
        self.SafeCopy(this.localDataPath, "workspaces.xml", MirrorCopy.Restore, FSharpOption<bool>.Some(false));
        self.SafeCopy(this.localDataPath, "feature-metrics.json", MirrorCopy.Restore, FSharpOption<bool>.Some(false));

        // The handler captures this instance, so the instance stays alive as long as the licence
        // manager does. Calling this method twice subscribes twice.
        licenseManager.licenseUpdated += (sender, args) => self.HandleLicenseUpdated();
    }

    public void HandleConfigUpdated()
    {
        SafeCopy(this.configDirectory, configFileName, MirrorCopy.Backup, FSharpOption<bool>.Some(true));
    }

    /// <summary>
    /// A present licence file is mirrored with overwrite. A missing one deletes the mirror copy
    /// only if a licence was seen since the last deletion, so a licence removed while the app runs
    /// is not restored at the next startup.
    /// </summary>
    public void HandleLicenseUpdated()
    {
        var self = this;

        if (File.Exists(Path.Join(this.localDataPath, "prism.lic")))
        {
            self.licenseSeen = true;
            self.SafeCopy(this.localDataPath, "prism.lic", MirrorCopy.Backup, FSharpOption<bool>.Some(true));
        } else
        {
            // The flag starts false, so a licence that is missing at the first update after
            // startup leaves any mirrored licence in place.
            if (self.licenseSeen)
            {
                self.licenseSeen = false;
                var target = Path.Join(this.backupPath, "prism.lic");

                try
                {
                    if (File.Exists(target))
                    {
                        File.Delete(target);
                        logger.Debug("Deleted mirrored license {Target}", target);
                    }
                } catch (Exception exception)
                {
                    logger.Warning(exception, "Failed deleting mirrored license {Target}", target);
                }
            }
        }
    }

    public void HandleSessionsUpdated()
    {
        SafeCopy(this.localDataPath, "workspaces.xml", MirrorCopy.Backup, FSharpOption<bool>.Some(true));
    }

    public void HandleFeatureMetricsUpdated()
    {
        SafeCopy(this.localDataPath, "feature-metrics.json", MirrorCopy.Backup, FSharpOption<bool>.Some(true));
    }

    /// <summary>
    /// Prefers the mirrored config file if it opens as a configuration. Otherwise it takes the
    /// legacy file: it first copies it into the mirror, then copies the mirror into the config
    /// directory.
    /// </summary>
    public void TryRestoreConfig()
    {
        var self = this;

        var configMirrorPath = Path.Join(this.backupPath, configFileName);
        var configProductionPath = Path.Join(legacyConfigPath, configFileName);

        var mirrorParsed = false;
        if (self.isUsableFile(configMirrorPath))
        {
            var fileMap = new System.Configuration.ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = configMirrorPath;
            try
            {
                // The file is opened only to prove that it parses. The section group that is read
                // is not used, and reaching the next line is what counts as success.
                var configuration = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, System.Configuration.ConfigurationUserLevel.None, true);
                var sectionGroup = configuration.GetSectionGroup("userSettings");
                mirrorParsed = true;
            } catch (Exception exception)
            {
                logger.Warning("Mirror user config could not be parsed", exception);
            }
        }

        if (mirrorParsed)
        {
            // Restoring with overwrite replaces the current config file with the mirrored one.
            self.SafeCopy(this.configDirectory, LocalApplicationDataMirror.configFileName, MirrorCopy.Restore, FSharpOption<bool>.Some(true));
        } else
        {
            // If there's no app config in the mirror, we should try to extract
            // it from the legacy file configuration.

            if (self.isUsableFile(configProductionPath))
            {

                logger.Debug("No mirror config found, restoring legacy config");
                // A Backup with legacyConfigPath as the source directory puts the legacy file into
                // the mirror, so the Restore on the next line has a source to copy from.
                self.SafeCopy(LocalApplicationDataMirror.legacyConfigPath, LocalApplicationDataMirror.configFileName, MirrorCopy.Backup, FSharpOption<bool>.Some(true));
                // If the backup step failed or was skipped, this Restore finds no usable mirror
                // file and does nothing.
                self.SafeCopy(this.configDirectory, LocalApplicationDataMirror.configFileName, MirrorCopy.Restore, FSharpOption<bool>.Some(true));
            }
        }
    }
}

/// <summary>
/// Coordinates the practice of sending tasks from the WPF main thread back up to itself.
/// </summary>

[Serializable]
public sealed class UIThread
{
    static Trace<UIThread> trace;

    public static System.Windows.Threading.Dispatcher Dispatcher
    {
        get
        {
            // With no WPF Application, this falls back to the dispatcher of the calling thread.
            // That dispatcher may not belong to the UI thread, so "UI thread" here means whichever
            // dispatcher this property returns.
            return ((System.Windows.Application.Current is null)
                ? System.Windows.Threading.Dispatcher.CurrentDispatcher
                : System.Windows.Application.Current.Dispatcher);
        }
    }

    /// <summary>Boolean value indicating whether the calling thread is the UI thread.</summary>
    /// <returns>true if the calling thread has access to the UI dispatcher; otherwise, false.</returns>
    public static bool IsCurrentThread
    {
        get { return UIThread.Dispatcher.CheckAccess(); }
    }

    /// <summary>Runs the action on the UI thread, as Safe does with a function.</summary>
    public static void Safe(Action action, FSharpOption<System.Windows.Threading.DispatcherPriority> priority = null) =>
        Safe(FuncConvert.FromAction(action), priority);

    /// <summary>Executes the specified delegate synchronously on the thread the Dispatcher is associated with.</summary>
    /// <param name="action">Delegate to execute.</param>
    /// <param name="priority">The priority, relative to the other pending operations in the Dispatcher event queue, the specified method is invoked.</param>
    /// <returns>The value that is returned by the specified delegate</returns>
    /// <remarks>
    /// When called on the UI thread, the delegate is executed directly.
    /// </remarks>
    /// <exception cref="ObjectDisposedException">The Dispatcher is currently shutting down (see BeginInvokeShutdown(DispatcherPriority), HasShutdownStarted, and ShutdownFinishedException).</exception>
    public static T Safe<T>(
        FSharpFunc<Unit, T> action,
        [OptionalArgument] FSharpOption<System.Windows.Threading.DispatcherPriority> priority)
    {
        var action_ = action;
        // A missing priority defaults to Normal.
        var priority_ = priority == null ? System.Windows.Threading.DispatcherPriority.Normal : priority.Value;
        var uiDispatcher = Dispatcher;

        // Running directly when the caller already has access avoids a queued round trip, so the
        // priority is ignored in that case.
        if (uiDispatcher.CheckAccess())
        {
            return action_.Invoke(null);
        } else
        {

            return uiDispatcher.Invoke(new Func<T>(() => action_.Invoke(null)), priority_);
        }
    }

    /// <summary>Executes the specified delegate synchronously on the thread the Dispatcher is associated with.</summary>
    /// <param name="action">Delegate to execute.</param>
    /// <param name="priority">The priority, relative to the other pending operations in the Dispatcher event queue, the specified method is invoked.</param>
    /// <returns>The value that is returned by the specified delegate</returns>
    /// <remarks>
    /// In WPF 4 and later, exceptions that are thrown in the specified delegate are propagated as usual.
    /// </remarks>
    /// <exception cref="ObjectDisposedException">The Dispatcher is currently shutting down (see BeginInvokeShutdown(DispatcherPriority), HasShutdownStarted, and ShutdownFinishedException).</exception>
    public static T Invoke<T>(
        FSharpFunc<Unit, T> action,
        [OptionalArgument] FSharpOption<System.Windows.Threading.DispatcherPriority> priority)
    {
        var uiDispatcher = Dispatcher;

        var action_ = new Func<T>(() => action.Invoke(null));
        var priority_ = priority == null ? System.Windows.Threading.DispatcherPriority.Normal : priority.Value;

        // Unlike Safe, this always goes through Dispatcher.Invoke. When the caller is already on
        // the dispatcher thread, Invoke runs the delegate inline at Send priority and otherwise
        // pushes a nested frame to wait for it.
        return uiDispatcher.Invoke(action_, priority_);
    }

    /// <summary>
    /// Executes the specified delegate asynchronously with the specified priority on the thread the Dispatcher is associated with.
    /// </summary>
    /// <param name="callback">A delegate representing a method to be invoked when the Dispatcher processes the operation.</param>
    /// <param name="priority">
    /// The priority, relative to the other pending operations in the Dispatcher queue,
    /// the specified method is invoked.
    /// </param>
    /// <returns>
    /// An object, which is returned immediately after InvokeAsync is called,
    /// that can be used to interact with the delegate as it is pending execution
    /// in the event queue.
    /// </returns>
    public static System.Windows.Threading.DispatcherOperation InvokeAsync<T>(
        FSharpFunc<Unit, T> callback,
        [OptionalArgument] FSharpOption<System.Windows.Threading.DispatcherPriority> priority)
    {
        var uiDispatcher = Dispatcher;

        var callback_ = new Func<T>(() => callback.Invoke(null));
        var priority_ = priority == null ? System.Windows.Threading.DispatcherPriority.Normal : priority.Value;

        return uiDispatcher.InvokeAsync(callback_, priority_);
    }

    /// <summary>
    /// Creates a helper object, whose <see cref="System.IProgress{T}.Report(T)"/>
    /// implementation will invoke UI-relevant callbacks while safely signifying
    /// an end of UI access.
    /// </summary>
    /// <param name="torvalio">Differentiated invocation torvalio.</param>
    public static System.IProgress<T> Progress<T>(FSharpFunc<T, Unit> torvalio) =>
        UIThread.Invoke(FSharpFunc<Unit, System.Progress<T>>.FromConverter(_ => new System.Progress<T>(p => torvalio.Invoke(p))), null);

    /// <summary>
    /// Creates a helper object, implementation as in <see cref="Progress{T}(FSharpFunc{T, Unit})"/>.
    /// </summary>
    public static System.IProgress<T> Progress<T>() =>
        UIThread.Invoke(FSharpFunc<Unit, System.Progress<T>>.FromConverter(_ => new System.Progress<T>(((p) => noop()))), null);

    /// <summary>
    /// Returns a tuple where .Item1 is irrelevant (a Unit) corresponding to a potential
    /// function result, and .Item2 is the priority at which dispatched [dispatcher] operations
    /// previously enqueued before this invocation are set to the be processed.
    /// </summary>
    public static System.Tuple<Unit, System.Windows.Threading.DispatcherPriority> Cycle(
        [OptionalArgument] FSharpOption<System.Windows.Threading.DispatcherPriority> priority)
    {
        // The no-op is only queued and nothing waits for it. The call returns the chosen priority,
        // which defaults to Background.
        return UIThread.Dispatcher.Invoke(() =>
        {
            var priority_ = priority == null ? System.Windows.Threading.DispatcherPriority.Background : priority.Value;
            var task_ = UIThread.InvokeAsync(FSharpFunc<Unit, Unit>.FromConverter(_ => { noop(); return null; }), FSharpOption<System.Windows.Threading.DispatcherPriority>.Some(priority_));

            return System.Tuple.Create<Unit, System.Windows.Threading.DispatcherPriority>(null, priority_);
        });
    }

    /// <summary>
    /// Returns an asynchronous computation that sets a continuation at a UI-enqueued
    /// dispatch priority of <paramref name="priority"/>, thereby allowing subsequent work to only commence
    /// after the previously enqueued tasks to have completed at their respective priorities.
    /// </summary>
    /// <param name="priority">Priority of foremost UI work.</param>
    public static FSharpAsync<Unit> CycleAsync(
        System.Windows.Threading.DispatcherPriority priority) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
            FSharpAsync.AwaitTask(UIThread.InvokeAsync(FSharpFunc<Unit, Unit>.FromConverter(u => { noop(); return null; }), FSharpOption<System.Windows.Threading.DispatcherPriority>.Some(priority)).Task)));

    /// <summary>
    /// Creates an asynchronous computation that enqueues a UI continuation at a given
    /// <see cref="System.Windows.Threading.DispatcherPriority"/>.
    /// </summary>
    /// <param name="action">Continuation to execute on the UI thread.</param>
    /// <param name="priority">Priority of continuation.</param>
    /// <returns>A computation whose result is that of <paramref name="action"/>.</returns>
    public static FSharpAsync<T> Async<T>(
        FSharpFunc<Unit, T> action,
        System.Windows.Threading.DispatcherPriority priority)
    {
        // Delay defers queuing until the computation is started, so each run of the returned async
        // queues the action again.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ =>
            FSharpAsync.AwaitTask(UIThread.Dispatcher.InvokeAsync(new Func<T>(() => action.Invoke(null)), priority).Task)));
    }

    /// <summary>
    /// Invokes <paramref name="handle"/> with the time elapsed between this invocation
    /// and the dispatch of an operation at a given priority level, as measured by
    /// <see cref="System.Diagnostics.Stopwatch"/>.
    /// </summary>
    /// <param name="handle">Torvalio to invoke with elapsed time.</param>
    /// <param name="priority">Invocation priority level.</param>
    public static void ElapsedUntilDispatch(
        FSharpFunc<System.TimeSpan, Unit> handle,
        System.Windows.Threading.DispatcherPriority priority)
    {
        // The Stopwatch timestamp is taken on the calling thread before queuing. Elapsed is the
        // queue wait plus dispatch time; for example, 30000 ticks at a frequency of 10000000 gives
        // 3 ms.
        var ticksBegin = System.Diagnostics.Stopwatch.GetTimestamp();
        var operation = UIThread
            .InvokeAsync(FSharpFunc<Unit, Unit>.FromConverter(_ => {
                var ticksEnd = System.Diagnostics.Stopwatch.GetTimestamp();
                var elapsed = System.TimeSpan.FromSeconds((double)(ticksEnd - ticksBegin) / (double)System.Diagnostics.Stopwatch.Frequency);

                handle.Invoke(elapsed);
                return null;
            }), FSharpOption<System.Windows.Threading.DispatcherPriority>.Some(priority));
    }

    /// <summary>
    /// Invokes <see cref="ElapsedUntilDispatch(FSharpFunc{TimeSpan, Unit}, DispatcherPriority)"/>
    /// at the <seealso cref="System.Windows.Threading.DispatcherPriority.Render"/>
    /// priority.
    /// </summary>
    public static void ElapsedUntilRender(FSharpFunc<TimeSpan, Unit> handle) =>
        ElapsedUntilDispatch(handle, DispatcherPriority.Render);

    public static void TraceDispatch(System.Windows.Threading.DispatcherPriority priority)
    {
        // The activity is disposed when the queued operation runs, so its duration covers the wait
        // in the dispatcher queue at the given priority. If tracing gives no activity, the null
        // checks skip both the tag and the dispose.
        var activity = trace.Info("Dispatch");
        OTelExtensions.AddTag(activity, "priority", (object)priority);
        var operation = UIThread.InvokeAsync(FSharpFunc<Unit, Unit>.FromConverter(_ =>
        {
            activity?.Dispose();
            return null;
        }), FSharpOption<System.Windows.Threading.DispatcherPriority>.Some(priority));
    }

    internal static void noop() { }
}

[Serializable]
public static class UIThreadSynchronizationContext
{
    static Lazy<System.Windows.Threading.DispatcherSynchronizationContext> context =
        new Lazy<System.Windows.Threading.DispatcherSynchronizationContext>(() => new System.Windows.Threading.DispatcherSynchronizationContext(UIThread.Dispatcher));

    /// <summary>
    /// Gets a lazy-initialized <see cref="System.Windows.Threading.DispatcherSynchronizationContext"/> view of the UI thread.
    /// </summary>
    public static System.Threading.SynchronizationContext Current => context.Value;
}

/// <summary>
/// File watcher with debounce on UI thread.
/// </summary>
[Serializable]
public sealed class LicenseFileWatcher : IDisposable
{
    internal System.Windows.Threading.DispatcherTimer timer;
    System.IO.FileSystemWatcher watcher;

    /// <summary>
    /// Watches the licence file; when it is created or changed, onChange runs on the UI thread once
    /// the file has been quiet for half a second.
    /// </summary>
    public LicenseFileWatcher(string licenseFilePath, FSharpFunc<Unit, Unit> onChange, Serilog.ILogger logger)
    {
        timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background) { Interval = TimeSpan.FromMilliseconds(500) };
        timer.Tick += (_, _) =>
        {
            timer.Stop();
            logger.Information("License file {Path} changed", licenseFilePath);
            onChange.Invoke(null);
        };
        string directory = Path.GetDirectoryName(Path.GetFullPath(licenseFilePath));
        Directory.CreateDirectory(directory);
        watcher = new System.IO.FileSystemWatcher(directory, Path.GetFileName(licenseFilePath));
        FileSystemEventHandler changed = (_, _) => timer.Dispatcher.BeginInvoke(new Action(() => { timer.Stop(); timer.Start(); }));
        watcher.Created += changed;
        watcher.Changed += changed;
        watcher.Renamed += (_, e) => changed(null, e);
        watcher.EnableRaisingEvents = true;
    }

    void IDisposable.Dispose()
    {
        // The timer is stopped before the watcher is released, so the debounce tick does not fire
        // again after disposal.
        timer.Stop();

        var watcher_ = watcher;

        // The field is cleared after disposal, so a second Dispose only stops the timer again.
        if (watcher_ == null)
            return;

        watcher_.EnableRaisingEvents = false;
        watcher_.Dispose();
        watcher = null;
    }

    internal void settle()
    {
        // The returned operation is discarded and the callback does nothing; only the queuing on
        // the dispatcher takes place.
        var operation = UIThread.InvokeAsync(FSharpFunc<Unit, Unit>.FromConverter(_ => null), null);
    }
}
