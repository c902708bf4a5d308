using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.Services.WorkspaceQuery;
using LoadedObject = Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject;
using SnippetStyleSpan = Vallavan.Prism.Mvvm.AttachedProperties.SnippetStyleSpan;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
  internal partial struct ColouringStateMachine
  {
    /// <summary>
    /// Colours one palette preview: waits for the shared colouring turn, gives up (null) when the
    /// request is cancelled or a newer hit became the latest one, loads the object once for all
    /// requests (loadedObjects), and moves the object's spans onto the dedented snippet.
    /// A failed load also gives null. The turn is released whatever happens.
    /// </summary>
    public void MoveNext()
    {
      bool holdsTurn = ResumptionPoint == 2;
      try
      {
        if (ResumptionPoint == 0)
        {
          awaiter0 = colouring.WaitAsync(ct).GetAwaiter();
          if (!awaiter0.IsCompleted)
          {
            ResumptionPoint = 1;
            Data.MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter0, ref this);
            return;
          }
        }
        if (ResumptionPoint <= 1)
        {
          awaiter0.GetResult();
          holdsTurn = true;
          if (ct.IsCancellationRequested || !ReferenceEquals(latestColouring.contents, hit))
          {
            colouring.Release();
            holdsTurn = false;
            Data.MethodBuilder.SetResult(null);
            return;
          }
          var symbolsOfLoad = symbols;
          Task<FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>> load =
            loadedObjects.GetOrAdd(objectSymbol, symbol => loadColouredObject(symbolsOfLoad, symbol));
          awaiter = load.GetAwaiter();
          if (!awaiter.IsCompleted)
          {
            ResumptionPoint = 2;
            Data.MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
            return;
          }
        }
        FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string> loaded = awaiter.GetResult();
        IReadOnlyList<SnippetStyleSpan> result = null;
        if (loaded.IsOk)
        {
          ct.ThrowIfCancellationRequested();
          LoadedObject loadedObject = loaded.ResultValue.Item1;
          CodeSpan[] spans = CodeColoring.previewSpans(loadedObject.LineStarts, start, removed, loaded.ResultValue.Item2);
          result = Array.ConvertAll(spans, span => new SnippetStyleSpan(span.Line, span.Column, span.Length, CodeStyles.Key(span.Kind)));
        }
        colouring.Release();
        holdsTurn = false;
        ResumptionPoint = -1;
        Data.MethodBuilder.SetResult(result);
      }
      catch (Exception e)
      {
        if (holdsTurn)
          colouring.Release();
        ResumptionPoint = -1;
        Data.MethodBuilder.SetException(e);
      }
    }
  }
}
