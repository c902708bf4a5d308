/*
 * Builds the plain-text preview for a search palette hit as an F# async, and records where that
 * preview came from in the declaration's source. PreviewSourceDelay starts a source lookup for the
 * hit's path. BindSourceQuery then passes the lookup result to PreviewSourceBinder, which cuts a
 * line window, stores an origin tuple in the previewOrigins dictionary, and chains DedentPreview
 * to produce the final text. ColouringTask copies its values into ColouringStateMachine and starts
 * it as a task that yields style spans. The remaining function objects turn static analysis
 * lookups into commands and test which case an analysis result is.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Graph;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;

using Al = Vallavan.Prism.ViewModel.ObjectIndexProperty;
using LoadedObject = Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject;
using PrismPath = Vallavan.Syntax.PrismPath.PrismPath;
using SearchPaletteHit = Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit;
using SnippetStyleSpan = Vallavan.Prism.Mvvm.AttachedProperties.SnippetStyleSpan;


namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{

  internal sealed partial class ReturnLoadedObject : FSharpFunc<AsyncActivation<FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>>, AsyncReturn>
  {
    /// <summary>
    /// Keeps a lookup result that is already computed, so Invoke can complete the activation with
    /// it at once, with no further awaiting.
    /// </summary>
    [DebuggerNonUserCode]
    internal ReturnLoadedObject(FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string> value) { this.value = value; }
    public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>> ctxt) { return AsyncActivation<FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>>.Success(ctxt, value); }
  }

  /// <summary>
  /// Continuation that runs when the source lookup finishes. Its four fields are the values
  /// PreviewSourceDelay passed in, and it writes into the previewOrigins dictionary it was given.
  /// </summary>
  [Serializable]
  internal sealed class PreviewSourceBinder : FSharpFunc<FSharpResult<SourceQueryResult, string>, FSharpAsync<string>>
  {
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    /// <summary>
    /// Maps each hit to (object symbol, start offset, stop offset, dedented columns). A later
    /// preview of the same hit overwrites the earlier tuple through the indexer.
    /// </summary>
    public ConcurrentDictionary<SearchPaletteHit, (int, int, int, int[])> previewOrigins;
    public SearchPaletteHit hit;
    public PrismPath path;
    [DebuggerNonUserCode]
    internal PreviewSourceBinder(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, ConcurrentDictionary<SearchPaletteHit, (int, int, int, int[])> previewOrigins, SearchPaletteHit hit, PrismPath path) { this.symbols = symbols; this.previewOrigins = previewOrigins; this.hit = hit; this.path = path; }
    public override FSharpAsync<string> Invoke(FSharpResult<SourceQueryResult, string> result)
    {
      // A failed lookup completes with the shared empty-string preview and stores no origin, so
      // any earlier origin for this hit is left in place.
      if (result.IsError)
        return AsyncPrimitives.MakeAsync<string>(ReturnEmptyPreview.Instance);
      else
      {
        SourceQueryResult value = result.ResultValue;
        string source = value.Source;
        // The window comes from LineWindow.slice over the source's whole line count, with the
        // fixed arguments 0 and 40. Both the stored origin and the displayed text are derived from
        // this one string.
        string window = LineWindow.slice(source, LineWindow.count(source), 0, 40).Text;
        // The path is resolved again against the symbol index. An origin is stored only for a
        // Declaration result whose reference yields an object symbol; otherwise the preview is
        // still produced but not recorded.
        FSharpResult<PrismPathLookupResult, string> lookup = PrismPathIndexLookup.lookupPrismPath(path, symbols, null);
        if (lookup.IsOk && lookup.ResultValue is PrismPathLookupResult.Declaration declaration)
        {
          DeclarationReference reference = declaration.Item;
          FSharpValueOption<int> objectSymbol = reference.TryObjectSymbol(symbols);
          if (objectSymbol.IsSome)
          {
            // Offsets are anchored at the first item of the declaration range. For example, a
            // range starting at 120 with a 300-character window stores the span 120..420.
            int start = value.DeclarationRange.Item1;
            // The columns are taken from the window before DedentPreview changes it, so they
            // describe the same undedented text that start..stop covers.
            int[] removed = PalettePreview.dedentedColumns(window);
            // The stop offset uses the window's length before dedenting, so start..stop spans
            // the original text of the window rather than its shorter dedented form.
            int stop = start + window.Length;
            previewOrigins[hit] = (objectSymbol.Value, start, stop, removed);
          }
        }
        // The origin has already been written synchronously above. The Zero step and its bind only
        // place the delayed dedent after it, and the dedent runs only when the returned async is
        // started.
        FSharpAsync<Unit> part1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        FSharpAsync<string> part = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<string>(new DedentPreview(window));
        FSharpFunc<Unit, FSharpAsync<string>> part2 = new ContinueWithPreview(part);
        return AsyncPrimitives.MakeAsync<string>(new BindPreviewOrigin(part1, part2));
      }
    }
  }

  /// <summary>
  /// Runs the source lookup computation within the caller's activation and hands its result to the
  /// binder.
  /// </summary>
  [Serializable]
  internal sealed class BindSourceQuery : FSharpFunc<AsyncActivation<string>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<FSharpResult<SourceQueryResult, string>> computation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<FSharpResult<SourceQueryResult, string>, FSharpAsync<string>> binder;
    [DebuggerNonUserCode]
    internal BindSourceQuery(FSharpAsync<FSharpResult<SourceQueryResult, string>> computation, FSharpFunc<FSharpResult<SourceQueryResult, string>, FSharpAsync<string>> binder) { this.computation = computation; this.binder = binder; }
    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) { return AsyncPrimitives.Bind<string, FSharpResult<SourceQueryResult, string>>(ctxt, computation, binder); }
  }

  /// <summary>
  /// Entry point for one hit's preview. Nothing is looked up until the returned async is started,
  /// because the lookup is created inside Invoke.
  /// </summary>
  [Serializable]
  internal sealed class PreviewSourceDelay : FSharpFunc<Unit, FSharpAsync<string>>
  {
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public ConcurrentDictionary<SearchPaletteHit, (int, int, int, int[])> previewOrigins;
    public SearchPaletteHit hit;
    public PrismPath path;
    [DebuggerNonUserCode]
    internal PreviewSourceDelay(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, ConcurrentDictionary<SearchPaletteHit, (int, int, int, int[])> previewOrigins, SearchPaletteHit hit, PrismPath path) { this.symbols = symbols; this.previewOrigins = previewOrigins; this.hit = hit; this.path = path; }
    public override FSharpAsync<string> Invoke(Unit unit)
    {
      FSharpAsync<FSharpResult<SourceQueryResult, string>> computation = SourceQuery.lookUpSourceCode(path, symbols, false);
      // The binder receives the same four values, so the lookup result is matched to this hit and
      // path.
      FSharpFunc<FSharpResult<SourceQueryResult, string>, FSharpAsync<string>> binder = new PreviewSourceBinder(symbols, previewOrigins, hit, path);
      return AsyncPrimitives.MakeAsync<string>(new BindSourceQuery(computation, binder));
    }
  }

  /// <summary>
  /// Ignores its unit argument and returns the async stored at construction, so a prebuilt
  /// computation can serve as the second half of a bind.
  /// </summary>
  [Serializable]
  internal sealed class ContinueWithPreview : FSharpFunc<Unit, FSharpAsync<string>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<string> computation2;
    [DebuggerNonUserCode]
    internal ContinueWithPreview(FSharpAsync<string> computation2) { this.computation2 = computation2; }
    public override FSharpAsync<string> Invoke(Unit unit) { return computation2; }
  }

  /// <summary>
  /// Runs computation1 and then the async that part2 returns. Here computation1 is an empty Zero
  /// step, so the result is whatever part2 yields.
  /// </summary>
  [Serializable]
  internal sealed class BindPreviewOrigin : FSharpFunc<AsyncActivation<string>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<string>> part2;
    [DebuggerNonUserCode]
    internal BindPreviewOrigin(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<string>> part2) { this.computation1 = computation1; this.part2 = part2; }
    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) { return AsyncPrimitives.Bind<string, Unit>(ctxt, computation1, part2); }
  }

  [Serializable]
  internal sealed class DedentPreview : FSharpFunc<Unit, FSharpAsync<string>>
  {
    public string window;
    [DebuggerNonUserCode]
    internal DedentPreview(string window) { this.window = window; }
    /// <summary>
    /// Applies PalettePreview.dedentFollowingLines to the window, then strips trailing whitespace
    /// so that trailing blank lines in the window do not reach the displayed text.
    /// </summary>
    public override FSharpAsync<string> Invoke(Unit unit)
    {
      string part = PalettePreview.dedentFollowingLines(window).TrimEnd();
      return AsyncPrimitives.MakeAsync<string>(new ReturnPreviewText(part));
    }
  }

  [Serializable]
  internal sealed class ReturnPreviewText : FSharpFunc<AsyncActivation<string>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string value;
    [DebuggerNonUserCode]
    internal ReturnPreviewText(string value) { this.value = value; }
    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) { return AsyncActivation<string>.Success(ctxt, value); }
  }

  /// <summary>
  /// One shared instance completes a preview with an empty string. It holds no state, so a single
  /// instance serves every failed lookup.
  /// </summary>
  [Serializable]
  internal sealed class ReturnEmptyPreview : FSharpFunc<AsyncActivation<string>, AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal ReturnEmptyPreview() : base() { }
    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) { return AsyncActivation<string>.Success(ctxt, ""); }
    internal static readonly ReturnEmptyPreview Instance = new ReturnEmptyPreview();
  }

  /// <summary>
  /// Holds the values one colouring run needs. start, stop, removed and objectSymbol correspond to
  /// the tuple PreviewSourceBinder stores in previewOrigins.
  /// </summary>
  [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class ColouringTask
  {
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public ConcurrentDictionary<int, Task<FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>>> loadedObjects;
    public SemaphoreSlim colouring;
    public FSharpRef<SearchPaletteHit> latestColouring;
    public SearchPaletteHit hit;
    public CancellationToken ct;
    public int stop;
    public int start;
    public int[] removed;
    public int objectSymbol;
    /// <summary>
    /// stop comes before start in this parameter list, the reverse of their order in the
    /// previewOrigins tuple, so positional callers must pass them swapped relative to that tuple.
    /// </summary>
    public ColouringTask(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, ConcurrentDictionary<int, Task<FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>>> loadedObjects, SemaphoreSlim colouring, FSharpRef<SearchPaletteHit> latestColouring, SearchPaletteHit hit, CancellationToken ct, int stop, int start, int[] removed, int objectSymbol)
    {
      this.symbols = symbols;
      this.loadedObjects = loadedObjects;
      this.colouring = colouring;
      this.latestColouring = latestColouring;
      this.hit = hit;
      this.ct = ct;
      this.stop = stop;
      this.start = start;
      this.removed = removed;
      this.objectSymbol = objectSymbol;
    }
    internal Task<IReadOnlyList<SnippetStyleSpan>> Invoke()
    {
      // The machine is a struct, so each Invoke fills a fresh copy, and concurrent calls never
      // share awaiter or resumption state.
      ColouringStateMachine machine = default(ColouringStateMachine);
      machine.symbols = symbols;
      machine.loadedObjects = loadedObjects;
      machine.colouring = colouring;
      machine.latestColouring = latestColouring;
      machine.hit = hit;
      machine.ct = ct;
      machine.stop = stop;
      machine.start = start;
      machine.removed = removed;
      machine.objectSymbol = objectSymbol;
      machine.Data.MethodBuilder = AsyncTaskMethodBuilder<IReadOnlyList<SnippetStyleSpan>>.Create();
      // Start runs the machine synchronously on the calling thread until its first incomplete
      // await. The builder's task is returned whether or not the run has finished.
      machine.Data.MethodBuilder.Start(ref machine);
      return machine.Data.MethodBuilder.Task;
    }
  }

  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
  internal partial struct ColouringStateMachine : IAsyncStateMachine, IResumableStateMachine<TaskStateMachineData<IReadOnlyList<SnippetStyleSpan>>>
  {
    /// <summary>
    /// Holds the method builder whose task ColouringTask.Invoke returns.
    /// </summary>
    public TaskStateMachineData<IReadOnlyList<SnippetStyleSpan>> Data;
    /// <summary>
    /// Records where execution resumes after an await suspends the machine.
    /// </summary>
    public int ResumptionPoint;
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public ConcurrentDictionary<int, Task<FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>>> loadedObjects;
    public SemaphoreSlim colouring;
    public FSharpRef<SearchPaletteHit> latestColouring;
    public SearchPaletteHit hit;
    public CancellationToken ct;
    public int stop;
    public int start;
    public int[] removed;
    public int objectSymbol;
    /// <summary>
    /// awaiter holds a pending task that yields a lookup result or an error string, while awaiter0
    /// holds a pending task with no result.
    /// </summary>
    public TaskAwaiter<FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>> awaiter;
    public TaskAwaiter awaiter0;

    public void SetStateMachine(IAsyncStateMachine state)
    {
      // Forwards to the method builder, which keeps the boxed copy of the machine once an await
      // suspends it.
      Data.MethodBuilder.SetStateMachine(state);
    }

    int IResumableStateMachine<TaskStateMachineData<IReadOnlyList<SnippetStyleSpan>>>.ResumptionPoint => ResumptionPoint;

    /// <summary>
    /// Exposes the Data field through the interface, so the builder data can be read and replaced
    /// by code that only knows the interface type.
    /// </summary>
    TaskStateMachineData<IReadOnlyList<SnippetStyleSpan>> IResumableStateMachine<TaskStateMachineData<IReadOnlyList<SnippetStyleSpan>>>.Data
    {
      get => Data;
      set => Data = value;
    }
  }

  /// <summary>
  /// Stateless mapping from an object index property to its path string through
  /// ObjectIndexPathCache.To. The shared Instance avoids allocating one per use.
  /// </summary>
  [Serializable]
  internal sealed class PropertyPath : FSharpFunc<Al, string>
  {
    [DebuggerNonUserCode]
    internal PropertyPath() { }
    public override string Invoke(Al property) { return ObjectIndexPathCache.To(property); }
    internal static readonly PropertyPath Instance = new PropertyPath();
  }

  /// <summary>
  /// Two-argument function that takes a view-model-to-command selector and a command parameter and
  /// returns a synchronous command. The analysis view model is not looked up here but each time the
  /// command executes.
  /// </summary>
  [Serializable]
  internal sealed class AnalysisCommandFactory : OptimizedClosures.FSharpFunc<FSharpFunc<DeclarationStaticAnalysisViewModel, System.Windows.Input.ICommand>, object, System.Windows.Input.ICommand>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public WorkspaceDialogContext ctx;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Dictionary<(int, int), DeclarationStaticAnalysisViewModel> analyses;
    public (int, int) key;
    public FSharpList<StaticAnalysisResult> results;
    [DebuggerNonUserCode]
    internal AnalysisCommandFactory(WorkspaceDialogContext ctx, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Dictionary<(int, int), DeclarationStaticAnalysisViewModel> analyses, (int, int) key, FSharpList<StaticAnalysisResult> results) { this.ctx = ctx; this.symbols = symbols; this.analyses = analyses; this.key = key; this.results = results; }
    public override System.Windows.Input.ICommand Invoke(FSharpFunc<DeclarationStaticAnalysisViewModel, System.Windows.Input.ICommand> commandOf, object parameter)
    {
      return Command.Sync<object>(new ExecuteAnalysisCommand(ctx, symbols, analyses, key, results, commandOf, parameter), null);
    }
  }

  [Serializable]
  internal sealed class ExecuteAnalysisCommand : FSharpFunc<object, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public WorkspaceDialogContext ctx;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Dictionary<(int, int), DeclarationStaticAnalysisViewModel> analyses;
    public (int, int) key;
    public FSharpList<StaticAnalysisResult> results;
    public FSharpFunc<DeclarationStaticAnalysisViewModel, System.Windows.Input.ICommand> commandOf;
    public object parameter;
    [DebuggerNonUserCode]
    internal ExecuteAnalysisCommand(WorkspaceDialogContext ctx, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Dictionary<(int, int), DeclarationStaticAnalysisViewModel> analyses, (int, int) key, FSharpList<StaticAnalysisResult> results, FSharpFunc<DeclarationStaticAnalysisViewModel, System.Windows.Input.ICommand> commandOf, object parameter) { this.ctx = ctx; this.symbols = symbols; this.analyses = analyses; this.key = key; this.results = results; this.commandOf = commandOf; this.parameter = parameter; }
    /// <summary>
    /// The argument this command receives is ignored; CanExecute and Execute both get the parameter
    /// stored when the command was built.
    /// </summary>
    public override Unit Invoke(object argument)
    {
      // Each execution looks the analysis up again. If it yields None, or the selected command
      // rejects the parameter, nothing happens and unit is returned.
      FSharpOption<DeclarationStaticAnalysisViewModel> view = tryStaticAnalysis(ctx, symbols, analyses, key, results);
      if (view != null)
      {
        DeclarationStaticAnalysisViewModel value = view.Value;
        System.Windows.Input.ICommand command = commandOf.Invoke(value);
        if (command.CanExecute(parameter))
        {
          command.Execute(parameter);
          return null;
        }
        return null;
      }
      return null;
    }
  }

  /// <summary>
  /// Tag 0 is the first declared case of the StaticAnalysisResult union, so this predicate is true
  /// for exactly that case.
  /// </summary>
  [Serializable]
  internal sealed class IsFirstResultCase : FSharpFunc<StaticAnalysisResult, bool>
  {
    [DebuggerNonUserCode]
    internal IsFirstResultCase() { }
    public override bool Invoke(StaticAnalysisResult result)
    {
      if (result.Tag == 0)
        return true;
      else
        return false;
    }
    internal static readonly IsFirstResultCase Instance = new IsFirstResultCase();
  }

  /// <summary>
  /// Tag 3 is the fourth declared case of the union, so this predicate is true only for that case.
  /// </summary>
  [Serializable]
  internal sealed class IsFourthResultCase : FSharpFunc<StaticAnalysisResult, bool>
  {
    [DebuggerNonUserCode]
    internal IsFourthResultCase() { }
    public override bool Invoke(StaticAnalysisResult result)
    {
      if (result.Tag == 3)
        return true;
      else
        return false;
    }
    internal static readonly IsFourthResultCase Instance = new IsFourthResultCase();
  }

  /// <summary>
  /// Tag 2 is the third declared case of the union, so this predicate is true only for that case.
  /// </summary>
  [Serializable]
  internal sealed class IsThirdResultCase : FSharpFunc<StaticAnalysisResult, bool>
  {
    [DebuggerNonUserCode]
    internal IsThirdResultCase() { }
    public override bool Invoke(StaticAnalysisResult result)
    {
      if (result.Tag == 2)
        return true;
      else
        return false;
    }
    internal static readonly IsThirdResultCase Instance = new IsThirdResultCase();
  }

  [Serializable]
  internal sealed partial class DescribeAnalysisResult : FSharpFunc<StaticAnalysisResult, FSharpOption<string>>
  {
    /// <summary>
    /// Symbol index and operation value carried by this result-to-optional-string function.
    /// </summary>
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public RimdPlus operation;
  }
}
