/*
 * View models that present package-cache and module-resolution data to a WPF UI.
 * PackageCacheModuleAgentViewModel wraps a cache module agent and exposes its work state, delete
 * state, pin counts and commit details. Its setters raise change notifications for every derived
 * property that reads the changed field, so bindings refresh together. Its size comes from a
 * lazily cached task that reading Size starts and RecomputeSize replaces. TaskViewModel exposes a
 * task's outcome as bindable properties, and PackageResolutionDepthViewModel offers a fixed set of
 * depth options whose static fields are filled when its static constructor runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Workspace;
using WorkspaceModule = Vallavan.Workspace.Module;

namespace Vallavan.Prism.ViewModel {
  [Serializable()]
  public sealed partial class PackageCacheModuleAgentViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel, IClipboardTextFormattable {
    /// <summary>
    /// The owning cache view model; RefreshPinState asks it for this package's own pin count by
    /// local path.
    /// </summary>
    internal PackageCacheAgentViewModel cache;

    internal IPackageCacheModuleAgent agent;

    internal CancellationTokenSource cts;

    /// <summary>
    /// Size returns this field after only making sure the size task exists, so a binding can see an
    /// earlier value while the task is still running.
    /// </summary>
    internal DataLengthViewModel cachedSize;

    internal int cacheVersion;

    /// <summary>
    /// Pins on this package's local path as reported by the cache; only RefreshPinState changes it.
    /// </summary>
    internal int pinCount;

    /// <summary>
    /// Pins taken from a snapshot keyed by the last segment of the local path; only RefreshPinState
    /// changes it.
    /// </summary>
    internal int foreignPinCount;

    /// <summary>
    /// Written together with deleteDetail by SetDeleteState, and read by IsDeleting and the
    /// work-state glyph, brush and tooltip.
    /// </summary>
    internal PackageDeleteState deleteState;

    internal String deleteDetail;

    /// <summary>
    /// Shared by Size, Completion and RecomputeSize, so all three see the same task until
    /// RecomputeSize invalidates it.
    /// </summary>
    internal LazyCache<Task> sizeTaskCache;

    public PackageCacheAgentViewModel Cache {
      get {
        return this.cache;
      }
    }

    public String Descriptor {
      get {
        return this.agent.Descriptor;
      }
    }

    /// <summary>The module's id, which the cache agent wipes a package by.</summary>
    public Guid Id => this.agent.Module.Id;

    /// <summary>The module as the user knows it: publisher, name and version.</summary>
    public String DisplayName => $"{this.agent.Module.Publisher} {this.agent.Module.Name} {this.agent.Module.Version}";

    public String WorkState {
      get {
        return this.agent.WorkState.Descriptor;
      }
    }

    public String FileName {
      get {
        return this.agent.FileName.Name;
      }
    }

    public String DirectoryOrNullSymbolString {
      get {
        // A nonzero tag on the file name yields the symbol; otherwise null, which gives a binding
        // nothing to show.
        return this.agent.FileName.Tag != 0 ? "🗁" : null;
      }
    }

    public String LocalPath {
      get {
        return this.agent.LocalPath.Name;
      }
    }

    public WorkspaceModule Module {
      get {
        return this.agent.Module;
      }
    }

    public DataLengthViewModel Size {
      get {
        // The Value read is only for its side effect: it makes sure the size task exists, and the
        // getter returns without waiting for it.
        Task _ = this.sizeTaskCache.Value;
        return this.cachedSize;
      }
    }

    public void RecomputeSize() {
      // Invalidate first so the Value read below builds a new task now, instead of leaving it to
      // the next binding read.
      this.sizeTaskCache.Invalidate();
      Task _ = this.sizeTaskCache.Value;
    }

    public Task Completion {
      get {
        // Lets callers await the current size task, and starts it if nothing has read it yet.
        return this.sizeTaskCache.Value;
      }
    }

    public int PinCount {
      get {
        return this.pinCount;
      }
    }

    public Boolean IsPinned {
      get { return this.PinCount > 0; }
    }

    public int ForeignPinCount {
      get {
        return this.foreignPinCount;
      }
    }

    public Boolean IsForeignPinned {
      get { return this.ForeignPinCount > 0; }
    }

    public Boolean IsAnyPinned {
      get {
        return this.IsPinned ? true : this.IsForeignPinned;
      }
    }

    public Boolean IsDeleting {
      get {
        PackageDeleteState state = this.deleteState;
        PackageDeleteState deleting = PackageDeleteState.Deleting;
        // Uses F# generic equality against the Deleting case, not a plain tag comparison.
        return state.Equals(deleting, LanguagePrimitives.GenericEqualityComparer);
      }
    }

    public String DeleteDetail {
      get {
        return this.deleteDetail;
      }
    }

    public void SetDeleteState(
      PackageDeleteState state,
      [OptionalArgument] FSharpOption<String> detail
    ) {
      this.deleteState = state;
      String deleteDetail;
      // Delete-state tags 0 and 1 always clear the detail, even when one is passed; any other tag
      // keeps the passed detail, or an empty string when none is given.
      switch (state.Tag) {
        case 0:
        case 1:
          deleteDetail = "";
          break;
        default:
          if (detail != null) {
            deleteDetail = detail.Value;
          }
          else {
            deleteDetail = "";
          }
          break;
      }
      this.deleteDetail = deleteDetail;
      // The glyph, brush and tooltip all branch on deleteState, so they are announced together
      // with the delete properties.
      this.OnPropertiesChanged(
        "IsDeleting",
        "DeleteDetail",
        "WorkStateGlyph",
        "WorkStateBrush",
        "WorkStateTooltip"
      );
    }

    public Boolean IsReady {
      get {
        return this.agent.WorkState.IsReady;
      }
    }

    public Boolean IsProcessing {
      get {
        return this.agent.WorkState.IsProcessing;
      }
    }

    public Boolean IsFailed {
      get {
        return this.agent.WorkState.IsFailed;
      }
    }

    public String WorkStateGlyph {
      get {
        PackageDeleteState ds = this.deleteState;
        // The delete state wins first: tags 1 and 3 pick a glyph directly. Any other delete state
        // falls through to the work state, where tag 0 gives no glyph and unlisted tags the
        // default one. For example, delete tag 2 with work tag 4 takes the work-state tag 4 glyph.
        switch (ds.Tag) {
          case 1:
            return "\ue9f5";
          case 3:
            return "\ue783";
          default:
            switch (this.agent.WorkState.Tag) {
              case 1:
                return "\ue9f5";
              case 3:
                return "\ue783";
              case 4:
                return "\ue711";
              case 0:
                return null;
              default:
                return "\ue73e";
            }
        }
      }
    }

    public Brush WorkStateBrush {
      get {
        PackageDeleteState ds = this.deleteState;
        // Follows the same order as the glyph. Delete tag 1 gives the secondary text brush and tag
        // 3 the critical one. Otherwise a failed work state wins over a ready one, and neither
        // gives the secondary brush.
        switch (ds.Tag) {
          case 1:
            return SkinResources.lookupAs<SolidColorBrush>(
              "TextFillColorSecondaryBrush"
            );
          case 3:
            return SkinResources.lookupAs<SolidColorBrush>(
              "SystemFillColorCriticalBrush"
            );
          default:
            return this.IsFailed
              ? SkinResources.lookupAs<SolidColorBrush>(
                "SystemFillColorCriticalBrush"
              )
              : this.IsReady
                ? SkinResources.lookupAs<SolidColorBrush>(
                  "SystemFillColorSuccessBrush"
                )
                : SkinResources.lookupAs<SolidColorBrush>(
                  "TextFillColorSecondaryBrush"
                );
        }
      }
    }

    public String WorkStateTooltip {
      get {
        PackageDeleteState ds = this.deleteState;
        // Delete tags 2 and 3 show the delete detail only when it is non-empty. Otherwise, as for
        // every tag other than 1, the work state's descriptor is shown.
        switch (ds.Tag) {
          case 1:
            return "Deleting...";
          case 2:
          case 3:
            if (!String.IsNullOrEmpty(this.deleteDetail)) {
              return this.deleteDetail;
            }
            break;
        }
        return this.agent.WorkState.Descriptor;
      }
    }

    /// <summary>
    /// Each count is compared and announced on its own, so a call that changes nothing raises no
    /// notifications.
    /// </summary>
    public void RefreshPinState(IReadOnlyDictionary<String, int> foreignSnapshot) {
      Boolean changed = false;
      int newPinCount =
        this.cache.TryGetPinCount(
          this.agent.LocalPath
        );
      if (newPinCount != this.pinCount) {
        this.pinCount = newPinCount;
        changed = true;
        this.OnPropertiesChanged("PinCount", "IsPinned");
      }

      String lastName = this.agent.LocalPath.LastNameAsPath.Name;
      int newForeignPinCount = 0;
      // A name missing from the snapshot leaves newForeignPinCount at 0, so it reads as not
      // foreign-pinned.
      foreignSnapshot.TryGetValue(
        lastName,
        out newForeignPinCount
      );
      if (newForeignPinCount != this.foreignPinCount) {
        this.foreignPinCount = newForeignPinCount;
        changed = true;
        this.OnPropertiesChanged(
          "ForeignPinCount",
          "IsForeignPinned"
        );
      }

      // IsAnyPinned depends on both counts, so it is announced once if either of them changed.
      if (changed) {
        this.OnPropertyChanged("IsAnyPinned");
      }
    }

    public Boolean HasCommit {
      get {
        return this.agent.Commit != null;
      }
    }

    public String CommitPrismVersion {
      get {
        // Returns an empty string, never null, both when there is no commit and when the commit
        // has no Prism version.
        FSharpOption<PackageCommit> option = this.agent.Commit;
        if (option != null) {
          PackageCommit commit = option.Value;
          Version prismVersion = commit.PrismVersion;
          if (prismVersion != null) {
            return commit.PrismVersion.ToString();
          }
          else {
            return "";
          }
        }
        else {
          return "";
        }
      }
    }

    public Nullable<DateTimeOffset> CommitTimestamp {
      get {
        FSharpOption<PackageCommit> option = this.agent.Commit;
        return option != null
          ? new Nullable<DateTimeOffset>(option.Value.Timestamp)
          : new Nullable<DateTimeOffset>();
      }
    }

    public Nullable<DateTimeOffset> CommitPackageFileLastWrite {
      get {
        FSharpOption<PackageCommit> option = this.agent.Commit;
        if (option != null) {
          PackageCommit commit = option.Value;
          DateTimeOffset value = commit.PackageFileLastWrite;
          // A last-write time equal to this fixed sentinel value is reported as no value (null),
          // the same as having no commit.
          return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(
            value,
            new DateTimeOffset(new DateTime(2000, 1, 1))
          )
            ? new Nullable<DateTimeOffset>()
            : new Nullable<DateTimeOffset>(
              option.Value.PackageFileLastWrite
            );
        }
        else {
          return new Nullable<DateTimeOffset>();
        }
      }
    }

    public long CommitPackageFileLength {
      get {
        FSharpOption<PackageCommit> option = this.agent.Commit;
        // Reports 0 when there is no commit.
        return option != null
          ? option.Value.PackageFileLength
          : 0L;
      }
    }

    public String CommitSignature {
      get {
        FSharpOption<PackageCommit> option = this.agent.Commit;
        if (option != null) {
          PackageCommit commit = option.Value;
          // Item unwraps the single value held by the signature.
          return commit.PackageFileSignature.Item;
        }
        else {
          return "";
        }
      }
    }

    public int CommitEntryCount {
      get {
        FSharpOption<PackageCommit> option = this.agent.Commit;
        return option != null ? option.Value.EntryCount : 0;
      }
    }
  }

  [Serializable()]
  public sealed partial class ResolvedModuleViewModel : IUnchanging {
    /// <summary>
    /// Every data property of this view reads straight from this resolution.
    /// </summary>
    internal ResolvedModule resolution;

    internal Boolean isError;

    internal IFileProvider fileProvider;

    public Version Version {
      get { return this.resolution.Version; }
    }

    public uint ResolutionOrder {
      get { return this.resolution.ResolutionOrder; }
    }

    public SolidColorBrush VersionForeground {
      get {
        // An erroneous resolution shows its version in the critical brush, and any other in the
        // primary text brush.
        return this.isError
          ? SkinResources.lookupAs<SolidColorBrush>(
            "SystemFillColorCriticalBrush"
          )
          : SkinResources.lookupAs<SolidColorBrush>(
            "TextFillColorPrimaryBrush"
          );
      }
    }

    public Boolean IsError {
      get { return this.isError; }
    }

    public WorkspaceModule Module {
      get { return this.resolution.Module; }
    }

    public String Path {
      get { return this.resolution.Path.Name; }
    }

    public FSharpOption<PackageCommit> PackageCommit {
      get { return this.resolution.PackageCommit; }
    }

    public ModuleSource Source {
      get { return this.resolution.Source; }
    }

    public IRelayCommand<Object> OpenPathCommand {
      // Each read builds a new command object around OpenPath.
      get { return Command.Sync<Object>(this.OpenPath, null); }
    }

    /// <summary>Shows the module's file in the file explorer (or through its file provider).</summary>
    internal FSharpFunc<Object, Unit> OpenPath => new global::Prism.Core.PackageCache.RevealResolvedModule(this);
  }

  [Serializable()]
  public sealed class DuplicateModuleIdViewModel : IUnchanging {
    internal Guid originModuleId;

    internal FSharpList<WorkspaceDiscovery> discoveries;

    public Guid OriginModuleId {
      get { return this.originModuleId; }
    }
  }

  [Serializable()]
  public sealed class TaskViewModel<TResult> : Vallavan.Prism.Mvvm.ViewModels.ViewModel {
    internal Task<TResult> task;

    /// <summary>Wraps the task; once it ends, every member that reads it is announced as changed.</summary>
    public TaskViewModel(Task<TResult> task) {
      this.task = task;
      // Only an unfinished task gets a continuation. A task that is already complete reports final
      // values from the first read, so there is nothing to announce.
      if (!task.IsCompleted) {
        // The continuation runs on TaskScheduler.Default and so raises the notifications on a
        // thread-pool thread. It runs on success, fault and cancel alike.
        task.ContinueWith(_ => this.OnPropertiesChanged(
          nameof(this.Result), nameof(this.Status), nameof(this.IsCompleted), nameof(this.IsNotCompleted),
          nameof(this.IsSuccessfullyCompleted), nameof(this.IsCanceled), nameof(this.IsFaulted),
          nameof(this.Exception), nameof(this.InnerException), nameof(this.ErrorMessage)), TaskScheduler.Default);
      }
    }

    public Task<TResult> Task {
      get {
        return this.task;
      }
    }

    public Task Completion {
      get {
        return this.task;
      }
    }

    public TResult Result {
      get {
        // Result is read only after RanToCompletion, so faulted or canceled tasks never throw or
        // block here. They give default(TResult), as does a task still running.
        return this.task.Status == TaskStatus.RanToCompletion
          ? this.task.Result
          : default(TResult);
      }
    }

    public TaskStatus Status {
      get {
        return this.task.Status;
      }
    }

    public Boolean IsCompleted {
      get {
        return this.task.IsCompleted;
      }
    }

    public Boolean IsNotCompleted {
      get {
        return !this.task.IsCompleted;
      }
    }

    public Boolean IsSuccessfullyCompleted {
      get {
        return this.task.Status == TaskStatus.RanToCompletion;
      }
    }

    public Boolean IsCanceled {
      get {
        return this.task.IsCanceled;
      }
    }

    public Boolean IsFaulted {
      get {
        return this.task.IsFaulted;
      }
    }

    public AggregateException Exception {
      get {
        return this.task.Exception;
      }
    }

    public Exception InnerException {
      get {
        // Exception is null unless the task faulted. In that case this is the first inner
        // exception of the AggregateException.
        return this.task.Exception != null
          ? this.task.Exception.InnerException
          : null;
      }
    }

    public String ErrorMessage {
      get {
        return this.InnerException != null
          ? this.InnerException.Message
          : null;
      }
    }
  }

  [Serializable()]
  public sealed class PackageResolutionDepthViewModel {
    internal PackageResolutionDepth depth;

    /// <summary>
    /// These static fields and items are not set in this class; the static constructor below
    /// triggers the code that fills them.
    /// </summary>
    internal static PackageResolutionDepthViewModel workspace;

    internal static PackageResolutionDepthViewModel workspaceToPackage;

    internal static PackageResolutionDepthViewModel
      workspaceToPackageAndPropagated;

    internal static PackageResolutionDepthViewModel transitive;

    internal static FSharpList<PackageResolutionDepthViewModel> items;

    /// <summary>How far the start-up code (Prism.Core.PackageCache) has come in setting the depths above.</summary>
    internal static int initStage;

    /// <summary>The depths are set by the package cache's start-up code, which reading them first runs.</summary>
    static PackageResolutionDepthViewModel() {
      // Reading this field runs the package cache's type initializer, and the value itself is
      // discarded.
      _ = global::Prism.Core.PackageCache.workspaceSymbolGuids;
    }

    internal PackageResolutionDepthViewModel(PackageResolutionDepth depth) {
      this.depth = depth;
    }

    public static PackageResolutionDepthViewModel Workspace {
      get {
        return workspace;
      }
    }

    public static PackageResolutionDepthViewModel WorkspaceToPackage {
      get {
        return workspaceToPackage;
      }
    }

    public static PackageResolutionDepthViewModel
      WorkspaceToPackageAndPropagated {
      get {
        return workspaceToPackageAndPropagated;
      }
    }

    public static PackageResolutionDepthViewModel Transitive {
      get {
        return transitive;
      }
    }

    public static FSharpList<PackageResolutionDepthViewModel> Items {
      get {
        return items;
      }
    }

    public static PackageResolutionDepthViewModel Lookup(
      PackageResolutionDepth depth
    ) {
      // Searches Items in order, comparing by depth equality. SeqModule.Find throws
      // KeyNotFoundException when no item matches, for example before Items holds that depth.
      FSharpList<PackageResolutionDepthViewModel> source = items;
      return SeqModule.Find<PackageResolutionDepthViewModel>(
        FuncConvert.FromFunc<PackageResolutionDepthViewModel, bool>(
          item => item.depth.Equals(depth)
        ),
        source
      );
    }

    public PackageResolutionDepth GetDepth() {
      return this.depth;
    }

    public String Name {
      get {
        // Tag 0 and any unlisted tag fall through to the plain workspace text, and Description,
        // Stop and StopLabel use the same fallback.
        switch (this.depth.Tag) {
          case 1:
            return "Workspace & Direct Dependencies";
          case 2:
            return "Workspace & Direct/Propagated Dependencies";
          case 3:
            return "Workspace & Transitive Dependencies";
          default:
            return "Workspace";
        }
      }
    }

    public String Description {
      get {
        switch (this.depth.Tag) {
          case 1:
            return "Workspace modules (app.json) as well as direct package dependencies (*.app).";
          case 2:
            return "Workspace modules (app.json) as well as direct package dependencies (*.app) and their propagated dependencies.";
          case 3:
            return "Workspace modules (app.json) and all dependencies transitively (recursively).";
          default:
            return "Workspace modules (app.json).";
        }
      }
    }

    public int Stop {
      get {
        // Stop equals the tag for tags 1 to 3 and is 0 otherwise; for example, a depth with tag 2
        // gives 2, labelled "Propagated".
        switch (this.depth.Tag) {
          case 1:
            return 1;
          case 2:
            return 2;
          case 3:
            return 3;
          default:
            return 0;
        }
      }
    }

    public String StopLabel {
      get {
        switch (this.depth.Tag) {
          case 1:
            return "Direct";
          case 2:
            return "Propagated";
          case 3:
            return "All";
          default:
            return "None";
        }
      }
    }

    public String Caution {
      get {
        switch (this.depth.Tag) {
          // Tag 3 is the only case with caution text.
          case 3:
            return "Caution: \"AL: Download symbols\" in Visual Studio Code only downloads direct dependencies, the application and platform dependencies in app.json, and propagated dependencies. The further modules this stop adds come from .app files that nothing updates, so they may be outdated.";
          default:
            return "";
        }
      }
    }

    public Boolean HasCaution {
      get {
        // True only for tag 3, since every other case returns an empty caution.
        return this.Caution.Length > 0;
      }
    }

    public Boolean IsVisualStudioCodeBehavior {
      get { return this.depth.IsVisualStudioCodeDefault; }
    }
  }
}
