/*
 * Holds the observable state of a long-running generation window: phase texts, progress indices
 * for syntax and name-resolution work, overall progress, node and edge counts, and flags for which
 * stage has begun. Whatever drives the work writes these properties. Each setter passes through
 * Set under the property's own name, so a misspelt name string would notify a property that did
 * not change. Cancellation flows the other way: CancelCommand only calls Cancel on the shared cts,
 * and stopping the work depends on whoever holds that source's token.
 */
using System;
using System.Threading;
using Vallavan.Basis;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class GenerateRdfGraphViewModel : WindowViewModel
{
  /// <summary>
  /// Shared with the running work. It must be assigned before CancelCommand executes, because the
  /// command dereferences it without a null check.
  /// </summary>
  internal CancellationTokenSource cts;
  internal string phase;
  internal string majorPhase;
  /// <summary>
  /// Three separate progress values: syntax and name resolution each have their own. TotalProgress
  /// is a plain field that is set independently, not computed from the other two.
  /// </summary>
  internal Vallavan.Basis.ProgressIndex syntaxProgress;
  internal Vallavan.Basis.ProgressIndex nameResolutionProgress;
  internal Vallavan.Basis.ProgressIndex totalProgress;
  internal bool hasSyntaxTranslationStarted;
  internal bool hasNameResolutionTranslationStarted;
  internal bool isStartingServer;
  internal int nodeCount;
  internal int edgeCount;
  internal FSharpFunc<Unit,bool> hasDeveloperFeature;
  public IRelayCommand<Object> CancelCommand
  {
    get
    {
      // A new command is built on every read of the property. The delegate reads the cts field
      // when it runs, so every copy cancels whichever source is current at that moment.
      return Command.Sync<Object>(delegate(Object parameter)
      {
        cts.Cancel();
      }, null);
    }
  }

  /// <summary>
  /// The phase properties raise change notifications through Set, and bindings read them through
  /// their getters.
  /// </summary>
  public string Phase
  {
    get { return phase; }
    set
    {
      Set<String>(ref phase, value, "Phase");
    }
  }

  public string MajorPhase
  {
    get { return majorPhase; }
    set
    {
      Set<String>(ref majorPhase, value, "MajorPhase");
    }
  }

  public Vallavan.Basis.ProgressIndex SyntaxProgress
  {
    get { return syntaxProgress; }
    set
    {
      Set<Vallavan.Basis.ProgressIndex>(ref syntaxProgress, value, "SyntaxProgress");
    }
  }

  public Vallavan.Basis.ProgressIndex NameResolutionProgress
  {
    get { return nameResolutionProgress; }
    set
    {
      Set<Vallavan.Basis.ProgressIndex>(ref nameResolutionProgress, value, "NameResolutionProgress");
    }
  }

  public bool IsStartingServer
  {
    get { return isStartingServer; }
    set
    {
      Set<Boolean>(ref isStartingServer, value, "IsStartingServer");
    }
  }

  public Vallavan.Basis.ProgressIndex TotalProgress
  {
    get { return totalProgress; }
    set
    {
      Set<Vallavan.Basis.ProgressIndex>(ref totalProgress, value, "TotalProgress");
    }
  }

  public int NodeCount
  {
    get { return nodeCount; }
    set
    {
      Set<Int32>(ref nodeCount, value, "NodeCount");
    }
  }

  public int EdgeCount
  {
    get { return edgeCount; }
    set
    {
      Set<Int32>(ref edgeCount, value, "EdgeCount");
    }
  }

  public bool HasSyntaxTranslationStarted
  {
    get { return hasSyntaxTranslationStarted; }
    set
    {
      Set<Boolean>(ref hasSyntaxTranslationStarted, value, "HasSyntaxTranslationStarted");
    }
  }

  public bool HasNameResolutionTranslationStarted
  {
    get { return hasNameResolutionTranslationStarted; }
    set
    {
      Set<Boolean>(ref hasNameResolutionTranslationStarted, value, "HasNameResolutionTranslationStarted");
    }
  }
}
