using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;

namespace Vallavan.Prism;

/// <summary>
/// Represents the different stages that occur when querying for text.
/// </summary>
[RequireQualifiedAccess]
public sealed class TextQueryStage : IEquatable<TextQueryStage>, IStructuralEquatable, IComparable<TextQueryStage>, IComparable, IStructuralComparable {
  /// <summary>
  /// Identity of a stage is this tag alone: equality, hashing and ordering all read it, so two
  /// instances with the same tag are interchangeable.
  /// </summary>
  internal readonly int tag;

  /// <summary>
  /// Internal so that outside code only sees the four static instances. Only tags 0 to 3 have a
  /// named case.
  /// </summary>
  internal TextQueryStage(int tag) {
    this.tag = tag;
  }

  /// <summary>
  /// Nothing is running.
  /// </summary>
  public static TextQueryStage Idle { get; } = new TextQueryStage(0);
  /// <summary>
  /// The system is gathering the object globs to be queried over.
  /// </summary>
  public static TextQueryStage CandidateSelection { get; } = new TextQueryStage(1);
  /// <summary>
  /// The system is ordering the object globs to make sure that results are reported in a reasonable
  /// order.
  /// </summary>
  public static TextQueryStage CandidateSorting { get; } = new TextQueryStage(2);
  /// <summary>
  /// The system is actively running the text query on objects.
  /// </summary>
  public static TextQueryStage Search { get; } = new TextQueryStage(3);

  public bool IsIdle => Tag == 0;
  public bool IsCandidateSelection => Tag == 1;
  public bool IsCandidateSorting => Tag == 2;
  public bool IsSearch => Tag == 3;

  public int Tag => tag;

  /// <summary>
  /// Any tag outside 1 to 3 prints as "Idle", so a stage with an unknown tag is indistinguishable
  /// from Idle here.
  /// </summary>
  public override string ToString() => Tag switch {
    1 => "CandidateSelection",
    2 => "CandidateSorting",
    3 => "Search",
    _ => "Idle"
  };

  public int CompareTo(TextQueryStage obj) {
    if (obj is null) {
      return 1;
    }
    // Order follows the tag values, so stages sort Idle < CandidateSelection < CandidateSorting <
    // Search. Tags are small, so the subtraction cannot overflow.
    return tag - obj.tag;
  }

  /// <summary>
  /// A null argument compares as less than this stage. An argument of any other type throws
  /// InvalidCastException instead of returning a result.
  /// </summary>
  public int CompareTo(object obj) => CompareTo((TextQueryStage)obj);

  /// <summary>
  /// The comparer is ignored; structural and plain comparison give the same order.
  /// </summary>
  public int CompareTo(object obj, IComparer comp) => CompareTo((TextQueryStage)obj);

  /// <summary>
  /// The hash is the tag itself, matching Equals, which also compares only the tag.
  /// </summary>
  public int GetHashCode(IEqualityComparer comp) => tag;

  public override int GetHashCode() => tag;

  public bool Equals(TextQueryStage obj, IEqualityComparer comp) => Equals(obj);

  public bool Equals(object obj, IEqualityComparer comp) => obj is TextQueryStage other && Equals(other);

  public bool Equals(TextQueryStage obj) => obj is not null && tag == obj.tag;

  public override bool Equals(object obj) => obj is TextQueryStage other && Equals(other);
}

/// <summary>
/// Signature for callbacks that can be used to report text query progress.
/// </summary>
public sealed class TextQueryProgressSink {
  /// <param name="setStage">
  /// Callback for setting the current stage of the query.
  /// </param>
  /// <param name="setTotal">
  /// Callback for setting the total amount of work that is expected to be done for the current
  /// stage.
  /// </param>
  /// <param name="incrementProgress">
  /// Callback for incrementing the internal progress count associated with the active text query.
  /// Presumably, the corresponding total has been set in a previous call.
  /// </param>
  public TextQueryProgressSink(
    FSharpFunc<TextQueryStage, Unit> setStage,
    FSharpFunc<uint, Unit> setTotal,
    FSharpFunc<Unit, Unit> incrementProgress) {
    // The three callbacks are stored as given. A null callback is only noticed when it is invoked.
    SetStage = setStage;
    SetTotal = setTotal;
    IncrementProgress = incrementProgress;
  }

  public FSharpFunc<TextQueryStage, Unit> SetStage { get; }
  public FSharpFunc<uint, Unit> SetTotal { get; }
  public FSharpFunc<Unit, Unit> IncrementProgress { get; }
}

/// <summary>
/// Options that configure a text query.
/// </summary>
public sealed class TextQueryOptions {
  /// <param name="store">
  /// The object store to query.
  /// </param>
  /// <param name="index">
  /// The index to query.
  /// </param>
  /// <param name="objectScope">
  /// Scope of which objects to query over.
  /// </param>
  /// <param name="findInObject">
  /// Used to query for text in a specific object. Notably selects the text that will be searched
  /// for when evaluating links in the found results.
  /// </param>
  /// <param name="onLink">
  /// Callback that is supplied with each link that is found via the text query.
  /// </param>
  /// <param name="progress">
  /// Callback to report query progress.
  /// </param>
  /// <param name="logger">
  /// Callback to emit messages to during the query.
  /// </param>
  /// <param name="cancellationToken"></param>
  public TextQueryOptions(
    ObjectIndexStore store,
    WorkspaceSymbolIndex index,
    FSharpFunc<ObjectReference, bool> objectScope,
    FSharpFunc<ObjectReference, FSharpList<Tuple<Link, string>>> findInObject,
    FSharpFunc<Tuple<Link, string>, Unit> onLink,
    IProgress<ProgressInfo> progress,
    Serilog.ILogger logger,
    CancellationToken cancellationToken) {
    // All options are stored without checks. The token is captured here, so cancellation applies
    // to the whole query this options object configures.
    Store = store;
    Index = index;
    ObjectScope = objectScope;
    FindInObject = findInObject;
    OnLink = onLink;
    Progress = progress;
    Logger = logger;
    CancellationToken = cancellationToken;
  }

  public ObjectIndexStore Store { get; }
  public WorkspaceSymbolIndex Index { get; }
  public FSharpFunc<ObjectReference, bool> ObjectScope { get; }
  public FSharpFunc<ObjectReference, FSharpList<Tuple<Link, string>>> FindInObject { get; }
  public FSharpFunc<Tuple<Link, string>, Unit> OnLink { get; }
  public IProgress<ProgressInfo> Progress { get; }
  public Serilog.ILogger Logger { get; }
  public CancellationToken CancellationToken { get; }
}

/// <summary>
/// Represents the state of a text query at the current moment in time.
/// </summary>
[Sealed]
public sealed partial class TextQueryDataflow {
  /// <summary>
  /// Options that configure the text query operation.
  /// </summary>
  internal TextQueryOptions options;
  /// <summary>
  /// Reports how far along the current stage is to completion.
  /// </summary>
  internal ProgressIndex progress;
  /// <summary>
  /// Reports which stage the text query system is in currently.
  /// </summary>
  internal TextQueryStage stage;
  /// <summary>
  /// Task that runs the query.
  /// </summary>
  internal Lazy<Task<Unit>> completion;
  /// <summary>
  /// Task that mimics <see cref="completion"/> but doesn't actually run it.
  /// </summary>
  internal Lazy<Task<Unit>> observed;
  
  /// <summary>
  /// Runs the query if hasn't yet been run.
  /// </summary>
  public void Start() {
    // Forcing the Lazy creates the query task the first time only. Later calls return the same
    // task and never start a second run.
    var _ = completion.Value;
  }
  
  /// <summary>
  /// Tracks the progress of the current stage.
  /// </summary>
  public ProgressIndex Progress => progress;
  /// <summary>
  /// The dataflow stage of the current query operation.
  /// </summary>
  public TextQueryStage Stage => stage;
  /// <summary>
  /// Task that completes when the query completes in a non-blocking way.
  /// </summary>
  public Task Completion => observed.Value;
  
  /// <summary>
  /// Titles are for display. Like ToString, anything that is not one of the three active stages
  /// falls back to "Idle".
  /// </summary>
  internal string stageTitle(TextQueryStage s) => s switch {
    _ when s.IsCandidateSelection
      => "Selecting objects",
    _ when s.IsCandidateSorting
      => "Sorting objects",
    _ when s.IsSearch
      => "Searching objects for text",
    _ => "Idle"
  };
  
  /// <summary>
  /// Sends the stage title together with the current progress index in one report. Both fields are
  /// read at call time, so report after updating stage or progress, not before.
  /// </summary>
  internal void report() {
    var self = this;
    // The reporter from the options is called directly on the calling thread. It is assumed
    // non-null.
    options.Progress.Report(new ProgressInfo(self.stageTitle(stage), progress));
  }
}
