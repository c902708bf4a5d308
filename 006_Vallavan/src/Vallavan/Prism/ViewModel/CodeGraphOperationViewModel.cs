/*
 * View models for the operations that start and stop a code graph service. They share a base that
 * holds the workspace, an optional cancellation source and the owning WorkspaceCodeGraphViewModel.
 * The start operation tracks progress for two stages, syntax translation and name-resolution
 * translation, along with whether each stage has begun and the node and edge counts. Its two
 * progress setters raise the change a second time through UIThread.Safe, so values set from a
 * worker thread still reach bindings on the UI thread.
 */
using System;
using System.Threading;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Operation;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public abstract partial class CodeGraphOperationViewModel : OperationViewModel
{
  internal IMemorySafeWorkspaceService workspace;

  /// <summary>
  /// An F# option: None means no source is held.
  /// </summary>
  internal FSharpOption<CancellationTokenSource> cancellationTokenSource;

  internal WorkspaceCodeGraphViewModel parent;

  public FSharpOption<CancellationTokenSource> CancellationTokenSource => cancellationTokenSource;

  public bool HasDeveloperFeature => workspace.Application.HasDeveloperFeature;

  public WorkspaceCodeGraphViewModel Parent => parent;
}

[Serializable]
public sealed class StartCodeGraphServiceOperationViewModel : CodeGraphOperationViewModel
{
  internal ProgressIndex syntaxProgress;

  internal ProgressIndex nameResolutionProgress;

  internal bool hasSyntaxTranslationStarted;

  internal bool hasNameResolutionTranslationStarted;

  internal int nodeCount;

  internal int edgeCount;

  public ProgressIndex SyntaxProgress
  {
    get => syntaxProgress;
    set
    {
      // SetAndThen has already raised the change on the calling thread. The extra notification
      // goes through UIThread.Safe, so a progress value set off the UI thread still reaches
      // bindings.
      if (this.SetAndThen(ref syntaxProgress, value, "SyntaxProgress"))
      {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() =>
          this.NotifyProperty("SyntaxProgress")), null);
      }
    }
  }

  public ProgressIndex NameResolutionProgress
  {
    get => nameResolutionProgress;
    set
    {
      if (this.SetAndThen(ref nameResolutionProgress, value, "NameResolutionProgress"))
      {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() =>
          this.NotifyProperty("NameResolutionProgress")), null);
      }
    }
  }

  /// <summary>
  /// Unlike the progress setters, the counts and the started flags use plain Set and notify only on
  /// the calling thread.
  /// </summary>
  public int NodeCount
  {
    get => nodeCount;
    set => this.Set(ref nodeCount, value, "NodeCount");
  }

  public int EdgeCount
  {
    get => edgeCount;
    set => this.Set(ref edgeCount, value, "EdgeCount");
  }

  public bool HasSyntaxTranslationStarted
  {
    get => hasSyntaxTranslationStarted;
    set => this.Set(ref hasSyntaxTranslationStarted, value, "HasSyntaxTranslationStarted");
  }

  public bool HasNameResolutionTranslationStarted
  {
    get => hasNameResolutionTranslationStarted;
    set => this.Set(ref hasNameResolutionTranslationStarted, value, "HasNameResolutionTranslationStarted");
  }
}

[Serializable]
public sealed class StopCodeGraphServiceOperationViewModel : CodeGraphOperationViewModel
{
  /// <summary>
  /// A new progress object is created on each read of the property.
  /// </summary>
  public IProgress<ProgressInfo> Handler =>
    UIThread.Progress<ProgressInfo>(FuncConvert.FromAction<ProgressInfo>(progressInfo =>
    {
    }));
}
