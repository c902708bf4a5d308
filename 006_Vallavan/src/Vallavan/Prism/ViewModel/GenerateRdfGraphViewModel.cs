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

/// <summary>
/// Progress view model for building the code graph; setters raise change notifications so bindings
/// refresh as the build reports.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class GenerateRdfGraphViewModel : WindowViewModel
{
  internal CancellationTokenSource cts;
  internal string phase;
  internal string majorPhase;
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
      // A new command is built on every read, and each one cancels the shared token source, so cts
      // must be set before the command can run.
      return Command.Sync<Object>(delegate(Object parameter)
      {
        // Cancel is cooperative: the build stops only where it checks the token.
        cts.Cancel();
      }, null);
    }
  }

  /// <summary>
  /// The phase properties expose only setters; bindings read the backing fields through change
  /// notifications raised by Set.
  /// </summary>
  public string Phase
  {
    set
    {
      Set<String>(ref phase, value, "Phase");
    }
  }

  public string MajorPhase
  {
    set
    {
      Set<String>(ref majorPhase, value, "MajorPhase");
    }
  }

  public Vallavan.Basis.ProgressIndex SyntaxProgress
  {
    set
    {
      Set<Vallavan.Basis.ProgressIndex>(ref syntaxProgress, value, "SyntaxProgress");
    }
  }

  public Vallavan.Basis.ProgressIndex NameResolutionProgress
  {
    set
    {
      Set<Vallavan.Basis.ProgressIndex>(ref nameResolutionProgress, value, "NameResolutionProgress");
    }
  }

  public bool IsStartingServer
  {
    set
    {
      Set<Boolean>(ref isStartingServer, value, "IsStartingServer");
    }
  }

  public Vallavan.Basis.ProgressIndex TotalProgress
  {
    set
    {
      Set<Vallavan.Basis.ProgressIndex>(ref totalProgress, value, "TotalProgress");
    }
  }

  /// <summary>
  /// Node and edge counts are int here, while the upload view uses long counts.
  /// </summary>
  public int NodeCount
  {
    set
    {
      Set<Int32>(ref nodeCount, value, "NodeCount");
    }
  }

  public int EdgeCount
  {
    set
    {
      Set<Int32>(ref edgeCount, value, "EdgeCount");
    }
  }

  public bool HasSyntaxTranslationStarted
  {
    set
    {
      Set<Boolean>(ref hasSyntaxTranslationStarted, value, "HasSyntaxTranslationStarted");
    }
  }

  public bool HasNameResolutionTranslationStarted
  {
    set
    {
      Set<Boolean>(ref hasNameResolutionTranslationStarted, value, "HasNameResolutionTranslationStarted");
    }
  }
}
