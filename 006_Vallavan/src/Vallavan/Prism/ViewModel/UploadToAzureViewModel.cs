/*
 * Holds the progress state of an upload window: a phase text, syntax and name-resolution progress,
 * element counters and a batch counter. Whatever performs the upload writes these properties, each
 * through Set under its own name. CancelCommand cancels the shared cts.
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

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class UploadToAzureViewModel : WindowViewModel
{
  /// <summary>
  /// Must be assigned before CancelCommand runs, because the command reads the field when it
  /// executes and has no null check.
  /// </summary>
  internal CancellationTokenSource cts;
  internal string phase;
  internal Vallavan.Basis.ProgressIndex syntaxProgress;
  internal Vallavan.Basis.ProgressIndex nameResolutionProgress;
  /// <summary>
  /// The element counters use long, so they can go beyond the int range; the batch counter stays an
  /// int.
  /// </summary>
  internal long elementCount;
  internal long elementUploadCount;
  internal int batchUploadCount;
  public IRelayCommand<Object> CancelCommand
  {
    get
    {
      // A new command is created on each read, and each one calls Cancel on whatever cts is
      // current when it runs.
      return Command.Sync<Object>(delegate(Object parameter)
      {
        cts.Cancel();
      }, null);
    }
  }

  public string Phase
  {
    get { return phase; }
    set
    {
      Set<String>(ref phase, value, "Phase");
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

  public long ElementCount
  {
    get { return elementCount; }
    set
    {
      Set<Int64>(ref elementCount, value, "ElementCount");
    }
  }

  public long ElementUploadCount
  {
    get { return elementUploadCount; }
    set
    {
      Set<Int64>(ref elementUploadCount, value, "ElementUploadCount");
    }
  }

  public int BatchUploadCount
  {
    get { return batchUploadCount; }
    set
    {
      Set<Int32>(ref batchUploadCount, value, "BatchUploadCount");
    }
  }
}
