/*
 * Implements the function objects behind the flow search results view: event subscription adapters
 * for the filter and the forest's selection, tree walkers that count labels, test nodes and write
 * them as text, build and repository metadata text, and an export path to an Excel workbook. The
 * export walks the result forest depth first into FlowRow values, while four shared reference
 * cells track the module, object, data type and path of the current branch. It then resolves the
 * search scenario asynchronously into a report scenario and writes the file. Each async step is
 * split into a Bind object that runs a computation, a continuation object that turns its result
 * into the next step, and a Return object that hands the final value back. Node descriptors are
 * resolved by declaration path when a declaration reference exists, and otherwise by
 * contextualising the node id in the active graph service.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.Reporting;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Workspace;
using FlowContext = Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowContext;
using FlowRow = Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowRow;
using NodeDescriptor = Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor;
using PrismPath = Vallavan.Syntax.PrismPath.PrismPath;
using Unit = Microsoft.FSharp.Core.Unit;

namespace FlowSearchClosures
{
    internal static partial class FlowSearchResults
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int initTrigger;

        /// <summary>
        /// Runs once before the class is first used: creates the shared trace for the results view
        /// model from the Prism activity source, then raises the view model's init stage to 5.
        /// </summary>
        static FlowSearchResults()
        {
            FlowSearchResultsViewModel.trace = new Trace<FlowSearchResultsViewModel>(PrismActivitySources.activitySource);
            // Volatile.Write has release semantics, so the trace assignment above is visible to
            // any thread that observes stage 5 through a volatile read.
            Volatile.Write(ref FlowSearchResultsViewModel.initStage, 5);
        }

/// <summary>
/// Produces the content shown for one node of a shortest-path scenario. With a declaration
/// reference it defers to the workspace service's declaration path UI; without one it returns a
/// plain placeholder text block built on the UI thread.
/// </summary>
[Serializable]
internal sealed class ShortestPathNodeView : FSharpFunc<Unit, FSharpAsync<object>>
{
  /// <summary>
  /// The owning shortest-path scenario view model; only its workspace service is used here.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public ShortestPathScenarioViewModel @this;

  /// <summary>
  /// The node to display; its optional declaration reference decides which branch of Invoke runs.
  /// </summary>
  public Vallavan.Prism.NodeDescriptor nodeDescriptor;

  public override FSharpAsync<object> Invoke(Unit unitVar)
  {
    // An F# None option is a null reference, so the null test below is the Some/None check.
    FSharpOption<DeclarationReference> declRef = this.nodeDescriptor.DeclarationReference;
    
    // Some: the UI comes from the workspace service, reached through its
    // IMemoryUnsafeWorkspaceService interface, with None as the second argument and Some(true) as
    // the third.
    if (declRef != null)
      return ((IMemoryUnsafeWorkspaceService)this.@this.workspaceService).GetDeclarationPathUiAsync(declRef.Value, (FSharpOption<DeclarationReference>)null, FSharpOption<bool>.Some(true));
    
    // None: first hop to the UI thread, because WPF elements such as the placeholder TextBlock
    // belong to the thread that creates them.
    FSharpAsync<Unit> computation = UIThreadExtensions.switchToUI();
    
    // BindSelectedNodePlaceholder runs the switch and then continues with SelectedNodePlaceholder,
    // so the TextBlock is created only after the hop has completed.
    return AsyncPrimitives.MakeAsync<object>(new BindSelectedNodePlaceholder(computation));
  }
}

/// <summary>
/// Continuation that builds the placeholder content once execution is on the UI thread; it holds no
/// state, so one shared Instance serves every call.
/// </summary>
[Serializable]
internal sealed class SelectedNodePlaceholder : FSharpFunc<Unit, FSharpAsync<object>>
{
  [DebuggerNonUserCode]
  internal SelectedNodePlaceholder() { }
  
  public override FSharpAsync<object> Invoke(Unit _arg1)
  {
    // A new TextBlock is made on each call instead of being cached, since a WPF element can have
    // only one parent at a time.
    TextBlock textBlock = new TextBlock();
    // Left and top margins of 5 device-independent units; right and bottom stay 0.
    textBlock.Margin = new Thickness(5, 5, 0, 0);
    textBlock.Inlines.Add(new Run("selected node (see result)"));
    object content = textBlock;
    
    // Wraps the finished element as an async that completes at once with it.
    return AsyncPrimitives.MakeAsync<object>(new ReturnPlaceholder(content));
  }

  internal static readonly SelectedNodePlaceholder Instance = new SelectedNodePlaceholder();
}

/// <summary>
/// Async step that runs the UI-thread switch and then hands control to the shared placeholder
/// builder.
/// </summary>
[Serializable]
internal sealed class BindSelectedNodePlaceholder : FSharpFunc<AsyncActivation<object>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<Unit> computation;

  [DebuggerNonUserCode]
  internal BindSelectedNodePlaceholder(FSharpAsync<Unit> computation)
  {
    this.computation = computation;
  }
  
  /// <summary>
  /// Bind starts the computation on this activation and, when it completes, calls the continuation
  /// with its unit result, which the continuation ignores.
  /// </summary>
  public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
  {
    return AsyncPrimitives.Bind<object, Unit>(
      ctxt,
      this.computation,
      SelectedNodePlaceholder.Instance);
  }
}

/// <summary>
/// Final async step that completes immediately with the value captured at construction.
/// </summary>
[Serializable]
internal sealed class ReturnPlaceholder : FSharpFunc<AsyncActivation<object>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public object value;

  [DebuggerNonUserCode]
  internal ReturnPlaceholder(object value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
  {
    // Success passes the value straight to the activation's continuation; nothing is awaited.
    return AsyncActivation<object>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Subscribes a handler to the filter view model's filterChanged event through its published
/// IDelegateEvent; RemoveFilterChangedHandler undoes it for the same delegate.
/// </summary>
[Serializable]
internal sealed class AddFilterChangedHandler : FSharpFunc<FSharpHandler<Unit>, Unit>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FlowSearchResultsFilterViewModel eventTarget;
  
  [DebuggerNonUserCode]
  internal AddFilterChangedHandler(FlowSearchResultsFilterViewModel eventTarget)
  {
    this.eventTarget = eventTarget;
  }
  
  public override Unit Invoke(FSharpHandler<Unit> eventDelegate)
  {
    ((IDelegateEvent<FSharpHandler<Unit>>)this.eventTarget.filterChanged.Publish).AddHandler(eventDelegate);
    // Returning null is how the F# unit value is represented at run time.
    return null;
  }
}

/// <summary>
/// Counterpart of AddFilterChangedHandler; removal works on the delegate that was added, so that
/// delegate must be kept and passed here.
/// </summary>
[Serializable]
internal sealed class RemoveFilterChangedHandler : FSharpFunc<FSharpHandler<Unit>, Unit>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FlowSearchResultsFilterViewModel eventTarget;
  
  [DebuggerNonUserCode]
  internal RemoveFilterChangedHandler(FlowSearchResultsFilterViewModel eventTarget)
  {
    this.eventTarget = eventTarget;
  }
  
  public override Unit Invoke(FSharpHandler<Unit> eventDelegate)
  {
    ((IDelegateEvent<FSharpHandler<Unit>>)this.eventTarget.filterChanged.Publish).RemoveHandler(eventDelegate);
    return null;
  }
}

/// <summary>
/// Adapts a curried F# callback, taking the sender and then the event argument, to the
/// two-parameter method shape that FSharpHandler delegates need.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.Closure)]
[SpecialName]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal sealed class UnitHandlerInvoker
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<object, FSharpFunc<Unit, Unit>> callback;

  public UnitHandlerInvoker(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback)
  {
    this.callback = callback;
  }

  internal void Invoke(object sender, Unit args)
  {
    // InvokeFast applies both arguments in one call instead of first building the partially
    // applied function.
    FSharpFunc<object, Unit>.InvokeFast<Unit>(this.callback, sender, args);
  }
}

/// <summary>
/// Turns a curried callback into an FSharpHandler&lt;Unit&gt; by wrapping it in a fresh
/// UnitHandlerInvoker; it holds no state, so the single Instance is reused.
/// </summary>
[Serializable]
internal sealed class CreateUnitHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<Unit, Unit>>, FSharpHandler<Unit>>
{
  [DebuggerNonUserCode]
  internal CreateUnitHandler() { }
  
  public override FSharpHandler<Unit> Invoke(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback)
  {
    // Each call yields a new delegate over a new invoker, so two calls with the same callback give
    // delegates that do not compare equal and cannot remove each other.
    return new FSharpHandler<Unit>(new UnitHandlerInvoker(callback).Invoke);
  }

  internal static readonly CreateUnitHandler Instance = new CreateUnitHandler();
}

/// <summary>
/// Reacts to a filter change by asking the results view model to invalidate its view.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.Closure)]
[SpecialName]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal sealed class FilterChangedListener
{
  /// <summary>
  /// The view model is read through this reference cell on every call, so the listener sees
  /// whatever the cell holds at that moment.
  /// </summary>
  public FSharpRef<FlowSearchResultsViewModel> @this;

  internal void Invoke(Unit obj)
  {
    // CheckThis throws InvalidOperationException while the cell still holds null, rather than
    // letting the call go through a null reference.
    LanguagePrimitives.IntrinsicFunctions.CheckThis<FlowSearchResultsViewModel>(this.@this.contents).InvalidateView();
  }
}

/// <summary>
/// Subscribes to the forest's selectedNodeChanged event; same shape as the filter pair, but with
/// the standard EventHandler delegate type.
/// </summary>
[Serializable]
internal sealed class AddSelectedNodeChangedHandler : FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public ObservableForest eventTarget;
  
  [DebuggerNonUserCode]
  internal AddSelectedNodeChangedHandler(ObservableForest eventTarget)
  {
    this.eventTarget = eventTarget;
  }
  
  public override Unit Invoke(EventHandler<SelectedNodeChangedEventArgs> eventDelegate)
  {
    ((IDelegateEvent<EventHandler<SelectedNodeChangedEventArgs>>)this.eventTarget.selectedNodeChanged.Publish).AddHandler(eventDelegate);
    return null;
  }
}

/// <summary>
/// Unsubscribes from selectedNodeChanged; the delegate passed must be the one that was added.
/// </summary>
[Serializable]
internal sealed class RemoveSelectedNodeChangedHandler : FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public ObservableForest eventTarget;
  
  [DebuggerNonUserCode]
  internal RemoveSelectedNodeChangedHandler(ObservableForest eventTarget)
  {
    this.eventTarget = eventTarget;
  }
  
  public override Unit Invoke(EventHandler<SelectedNodeChangedEventArgs> eventDelegate)
  {
    ((IDelegateEvent<EventHandler<SelectedNodeChangedEventArgs>>)this.eventTarget.selectedNodeChanged.Publish).RemoveHandler(eventDelegate);
    return null;
  }
}

/// <summary>
/// Adapts a curried sender-then-arguments callback to
/// EventHandler&lt;SelectedNodeChangedEventArgs&gt;.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.Closure)]
[SpecialName]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal sealed class SelectedNodeChangedInvoker
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback;

  public SelectedNodeChangedInvoker(FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback)
  {
    this.callback = callback;
  }

  internal void Invoke(object sender, SelectedNodeChangedEventArgs e)
  {
    // Both arguments are applied in a single InvokeFast call.
    FSharpFunc<object, SelectedNodeChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
  }
}

/// <summary>
/// Builds a new EventHandler for each callback through SelectedNodeChangedInvoker; it holds no
/// state and is shared through Instance.
/// </summary>
[Serializable]
internal sealed class CreateSelectedNodeChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>>, EventHandler<SelectedNodeChangedEventArgs>>
{
  [DebuggerNonUserCode]
  internal CreateSelectedNodeChangedHandler() { }
  
  public override EventHandler<SelectedNodeChangedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback)
  {
    return new EventHandler<SelectedNodeChangedEventArgs>(new SelectedNodeChangedInvoker(callback).Invoke);
  }

  internal static readonly CreateSelectedNodeChangedHandler Instance = new CreateSelectedNodeChangedHandler();
}

/// <summary>
/// Reacts to a selection change in the forest by navigating to the selected node; the event
/// arguments are not read.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.Closure)]
[SpecialName]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal sealed class SelectedNodeChangedListener
{
  public FSharpRef<FlowSearchResultsViewModel> @this;

  internal void Invoke(SelectedNodeChangedEventArgs ev)
  {
    // The argument false is forwarded to NavigateToSelectedNode unchanged, and CheckThis rejects
    // an empty cell as in FilterChangedListener.
    LanguagePrimitives.IntrinsicFunctions.CheckThis<FlowSearchResultsViewModel>(this.@this.contents).NavigateToSelectedNode(false);
  }
}

/// <summary>
/// Visitor for a tree walk that tallies labels and event publishers into the view model's counter.
/// </summary>
[Serializable]
internal sealed class CountNodeLabels : FSharpFunc<TreeNodeView<GraphDataViewModel>, RecursionChoice>
{
  public FlowSearchResultsViewModel @this;

  public override RecursionChoice Invoke(TreeNodeView<GraphDataViewModel> view)
  {
    // The counter is held by the view model and updated in place rather than returned, so totals
    // are read from it after the walk.
    this.@this.counter.Increment(view.Data.Label);
    
    if (view.Data.IsEventPublisher)
    {
      NodeLabelCounter nodeLabelCounter1 = this.@this.counter;
      
      // Event publishers get a second tally on top of their label count, so a publisher node is
      // counted in both.
      nodeLabelCounter1.eventPublisherCount = nodeLabelCounter1.eventPublisherCount + 1;
    }
    
    // Recurse tells the walk to continue into this node's children; this visitor never prunes a
    // subtree.
    return RecursionChoice.Recurse;
  }
}

/// <summary>
/// Predicate over node data: true for flow nodes, whatever their acceptance state.
/// </summary>
[Serializable]
internal sealed class IsFlowNodeData : FSharpFunc<GraphDataViewModel, bool>
{
  [DebuggerNonUserCode]
  internal IsFlowNodeData() { }
  
  public override bool Invoke(GraphDataViewModel _arg1)
  {
    return _arg1.isFlowNode;
  }

  internal static readonly IsFlowNodeData Instance = new IsFlowNodeData();
}

/// <summary>
/// Predicate over tree views: a node passes only when it is a flow node and its tree node is
/// accepted.
/// </summary>
[Serializable]
internal sealed class IsAcceptedFlowNode : FSharpFunc<TreeNodeView<GraphDataViewModel>, bool>
{
  [DebuggerNonUserCode]
  internal IsAcceptedFlowNode() { }
  
  public override bool Invoke(TreeNodeView<GraphDataViewModel> x)
  {
    // The && order means acceptance is never read for non-flow nodes; they fail at once.
    if (x.Data.isFlowNode)
      return x.node.IsAccepted;
    else
      return false;
  }

  internal static readonly IsAcceptedFlowNode Instance = new IsAcceptedFlowNode();
}

/// <summary>
/// Forwards each tree view to the view model's matches and returns its NodeMatch unchanged.
/// </summary>
[Serializable]
internal sealed class MatchNode : FSharpFunc<TreeNodeView<GraphDataViewModel>, NodeMatch>
{
  public FlowSearchResultsViewModel @this;

  public override NodeMatch Invoke(TreeNodeView<GraphDataViewModel> view)
  {
    return this.@this.matches(view);
  }
}

/// <summary>
/// Writes four build metadata lines into the text builder: Sha, Short Sha, Branch and
/// HasPendingChanges.
/// </summary>
[Serializable]
internal sealed class AppendBuildMetadata : FSharpFunc<Unit, Unit>
{
  public PrettyTextBuilder sb;

  [DebuggerNonUserCode]
  internal AppendBuildMetadata(PrettyTextBuilder sb)
  {
    this.sb = sb;
  }
  
  public override Unit Invoke(Unit unitVar0)
  {
    // The Sha and Branch values are string literals here, not read from a repository at run time;
    // only Short Sha comes from BuildMetadata.Git.
    this.sb.AppendLine("Sha = " + "441d81af690f6048490349c3e2bf0d79b15ada40");
    this.sb.AppendLine("Short Sha = " + Vallavan.Prism.BuildMetadata.Git.ShortSha);
    this.sb.AppendLine("Branch = " + "master");
    
    // The local is a constant false, so this line always prints False, as bool.ToString
    // capitalises it.
    bool hasPendingChanges = false;
    this.sb.AppendLine("HasPendingChanges = " + hasPendingChanges.ToString());
    
    return null;
  }
}

/// <summary>
/// Writes a Tip heading and then the tip commit's details inside a Scope of the text builder.
/// </summary>
[Serializable]
internal sealed class AppendGitTip : FSharpFunc<Unit, Unit>
{
  public PrettyTextBuilder sb;

  public LibGit2Sharp.Repository repo;

  public LibGit2Sharp.Commit tip;

  [DebuggerNonUserCode]
  internal AppendGitTip(PrettyTextBuilder sb, LibGit2Sharp.Repository repo, LibGit2Sharp.Commit tip)
  {
    this.sb = sb;
    this.repo = repo;
    this.tip = tip;
  }
  
  public override Unit Invoke(Unit unitVar0)
  {
    this.sb.AppendLine("Tip");
    
    // The detail writer is handed to Scope as a function, with None as the optional second
    // argument; the details are written when Scope calls it.
    this.sb.Scope(
      new AppendGitTipDetails(
      this.sb,
      this.repo,
      this.tip),
    (FSharpOption<string>)null);
    
    return null;
  }
}

/// <summary>
/// Writes the tip commit's full and short SHA, author, message and commit time, then a summary of
/// pending changes between the tip tree and the index plus working directory.
/// </summary>
[Serializable]
internal sealed class AppendGitTipDetails : FSharpFunc<Unit, Unit>
{
  public PrettyTextBuilder sb;

  public LibGit2Sharp.Repository repo;

  public LibGit2Sharp.Commit tip;

  [DebuggerNonUserCode]
  internal AppendGitTipDetails(PrettyTextBuilder sb, LibGit2Sharp.Repository repo, LibGit2Sharp.Commit tip)
  {
    this.sb = sb;
    this.repo = repo;
    this.tip = tip;
  }
  
  public override Unit Invoke(Unit unitVar0)
  {
    // The full SHA goes first; the lines below write a prefix of at most 8 characters.
    this.sb.AppendLine("Sha = " + ((LibGit2Sharp.GitObject)this.tip).Sha);
    
    PrettyTextBuilder sb1 = this.sb;
    string label = "Short Sha = ";
    string sha = ((LibGit2Sharp.GitObject)this.tip).Sha;
    // Works out how many leading characters of the SHA to keep, capped at 8 and never more than
    // the string holds.
    int tempClosed;int tempUpper,tempRight;
    
    // An empty SHA keeps nothing, which avoids an upper index of -1.
    if (sha.Length == 0)
    {
      tempClosed = 0;
    }
    else
    {
      // Worked example: a 40-character SHA gives upper index 39, capped to 7, so 8 characters are
      // kept; a 5-character value gives upper 4, so all 5 are kept.
      tempUpper = 0 + (sha.Length - 1);
      tempRight = 7 < tempUpper ? 7 : tempUpper;
      // tempRight never exceeds the last valid index, so tempRight + 1 characters never run past
      // the end of sha.
      tempClosed = tempRight < 0 ? 0 : tempRight - 0 + 1;
    }
    
    // Substring(0, n) is only called with n > 0; otherwise the label is followed by an empty
    // string.
    sb1.AppendLine(
      label + (tempClosed > 0 ? sha.Substring(0, tempClosed) : string.Empty));
    
    // Author name and message are trimmed of leading and trailing whitespace, such as a message's
    // final newline.
    this.sb.AppendLine("Author = " + this.tip.Author.Name.Trim());
    this.sb.AppendLine("Message = " + this.tip.Message.Trim());
    
    // Committer time, not author time, is written with the round-trip "o" format under the
    // invariant culture, so the offset is kept and the text does not depend on the user's locale.
    this.sb.AppendLine("Timestamp = " + string.Format(CultureInfo.InvariantCulture, "{0:o}", this.tip.Committer.When));
    
    // Comparing against both the index and the working directory makes staged and unstaged edits
    // both count as pending.
    LibGit2Sharp.TreeChanges treeChanges = this.repo.Diff.Compare<LibGit2Sharp.TreeChanges>(this.tip.Tree, LibGit2Sharp.DiffTargets.Index | LibGit2Sharp.DiffTargets.WorkingDirectory);
    
    // With no differences the section is left out entirely; only a non-empty diff adds the Pending
    // changes heading and its counts.
    if (treeChanges.Count <= 0)
      return null;
    else
    {
      this.sb.AppendLine("Pending changes");
      
    this.sb.Scope(
      new AppendPendingChanges(
      this.sb,
      treeChanges),
    (FSharpOption<string>)null);
      
      return null;
    }
  }
}

/// <summary>
/// Writes one line per change category with a non-zero count, in a fixed order: Added, Modified,
/// Deleted, Conflicted, Renamed, TypeChanged.
/// </summary>
[Serializable]
internal sealed class AppendPendingChanges : FSharpFunc<Unit, Unit>
{
  public PrettyTextBuilder sb;

  public LibGit2Sharp.TreeChanges changes;

  [DebuggerNonUserCode]
  internal AppendPendingChanges(PrettyTextBuilder sb, LibGit2Sharp.TreeChanges changes)
  {
    this.sb = sb;
    this.changes = changes;
  }
  
  public override Unit Invoke(Unit unitVar0)
  {
    // Each category is counted by enumeration, once for the test and again for the printed value;
    // for two modified files and nothing else, only Modified = 2 is written.
    if (Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Added) > 0)
      this.sb.AppendLine("Added = " + Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Added).ToString(CultureInfo.InvariantCulture));
    
    if (Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Modified) > 0)
      this.sb.AppendLine("Modified = " + Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Modified).ToString(CultureInfo.InvariantCulture));
    
    if (Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Deleted) > 0)
      this.sb.AppendLine("Deleted = " + Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Deleted).ToString(CultureInfo.InvariantCulture));
    
    if (Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Conflicted) > 0)
      this.sb.AppendLine("Conflicted = " + Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Conflicted).ToString(CultureInfo.InvariantCulture));
    
    if (Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Renamed) > 0)
      this.sb.AppendLine("Renamed = " + Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.Renamed).ToString(CultureInfo.InvariantCulture));
    
    // TypeChanged comes last, so its test decides the single return; both branches return unit.
    if (Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.TypeChanged) <= 0)
      return null;
    else
    {
      this.sb.AppendLine("TypeChanged = " + Enumerable.Count<LibGit2Sharp.TreeEntryChanges>(this.changes.TypeChanged).ToString(CultureInfo.InvariantCulture));
      return null;
    }
  }
}

/// <summary>
/// Wraps a raw tree node in a typed view over GraphDataViewModel; it holds no state and is shared
/// through Instance.
/// </summary>
[Serializable]
internal sealed class ToTreeNodeView : FSharpFunc<ObservableTreeNode, TreeNodeView<GraphDataViewModel>>
{
  [DebuggerNonUserCode]
  internal ToTreeNodeView() { }
  
  public override TreeNodeView<GraphDataViewModel> Invoke(ObservableTreeNode node)
  {
    return new TreeNodeView<GraphDataViewModel>(node);
  }

  internal static readonly ToTreeNodeView Instance = new ToTreeNodeView();
}

/// <summary>
/// Fold step for writing the tree as text: appends a node when it is visible, or when invisible
/// nodes are requested.
/// </summary>
[Serializable]
internal sealed class AppendVisibleNode : OptimizedClosures.FSharpFunc<Unit, TreeNodeView<GraphDataViewModel>, Unit>
{
  public PrettyTextBuilder sb;

  /// <summary>
  /// When true, hidden nodes are written too; the flag is passed on to AppendNode, together with
  /// this folder, so nested calls follow the same setting.
  /// </summary>
  public bool includeInvisible;

  [DebuggerNonUserCode]
  internal AppendVisibleNode(PrettyTextBuilder sb, bool includeInvisible)
  {
    this.sb = sb;
    this.includeInvisible = includeInvisible;
  }
  
  public override Unit Invoke(Unit state, TreeNodeView<GraphDataViewModel> node)
  {
    // A hidden node with includeInvisible false is skipped, and nothing is appended for it here.
    if (node.node.IsVisible || this.includeInvisible)
      Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.AppendNode(this.sb, this.includeInvisible, this, node, null);
    
    return null;
  }
}

/// <summary>
/// Deferred step that folds one node's children with the supplied loop, so the children are handled
/// by the same fold as their parent.
/// </summary>
[Serializable]
internal sealed class AppendChildren : FSharpFunc<Unit, Unit>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<Unit, FSharpFunc<TreeNodeView<GraphDataViewModel>, Unit>> loop;

  public TreeNodeView<GraphDataViewModel> node;

  [DebuggerNonUserCode]
  internal AppendChildren(FSharpFunc<Unit, FSharpFunc<TreeNodeView<GraphDataViewModel>, Unit>> loop, TreeNodeView<GraphDataViewModel> node)
  {
    this.loop = loop;
    this.node = node;
  }
  
  public override Unit Invoke(Unit unitVar0)
  {
    // The loop is applied to node.Children, not to the node itself, which the caller has already
    // handled.
    Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.FoldChildren(this.loop, this.node.Children, null);
    return null;
  }
}

/// <summary>
/// Builds the Excel export: collects one FlowRow per flow node of the result forest synchronously,
/// then resolves the report scenario asynchronously and writes the workbook.
/// </summary>
[Serializable]
internal sealed class ExportFlowRows : FSharpFunc<Unit, FSharpAsync<Unit>>
{
  public FlowSearchResultsViewModel @this;

  public override FSharpAsync<Unit> Invoke(Unit unitVar)
  {
    // An initial capacity of 100 rows; the builder grows past that, so the number only affects
    // early allocations.
    ImmutableArray<FlowRow>.Builder builder_ = ImmutableArray.CreateBuilder<FlowRow>(100);
    // Four reference cells hold the context of the branch being walked: enclosing module, object,
    // data type, and the generic nodes on the path so far, newest first because nodes are consed
    // onto the front. They start as None and an empty list.
    FSharpRef<FSharpOption<Vallavan.Workspace.Module>> currentModule = new FSharpRef<FSharpOption<Vallavan.Workspace.Module>>((FSharpOption<Vallavan.Workspace.Module>)null);
    FSharpRef<FSharpOption<QualifiedObjectReference>> currentObject = new FSharpRef<FSharpOption<QualifiedObjectReference>>((FSharpOption<QualifiedObjectReference>)null);
    FSharpRef<FSharpOption<string>> currentDataType = new FSharpRef<FSharpOption<string>>((FSharpOption<string>)null);
    FSharpRef<FSharpList<GenericGraphDataViewModel>> currentPath = new FSharpRef<FSharpList<GenericGraphDataViewModel>>(ListModule.Empty<GenericGraphDataViewModel>());
    // Root nodes are mapped lazily to typed views; the fold below forces them.
    IEnumerable<TreeNodeView<GraphDataViewModel>> collection = SeqModule.Map<ObservableTreeNode, TreeNodeView<GraphDataViewModel>>(ToExportTreeNodeView.Instance, this.@this.forest.rootNodes);
    
    // The same folder is passed down for nested children, so every level shares the row builder
    // and the four cells.
    FSharpFunc<Unit, FSharpFunc<TreeNodeView<GraphDataViewModel>, Unit>> folder = new CollectFlowRows(builder_, currentModule, currentObject, currentDataType, currentPath);
    
    // The walk runs as soon as Invoke is called, not when the returned async runs; an unknown node
    // type throws from here and no async is returned.
    SeqModule.Fold<TreeNodeView<GraphDataViewModel>, Unit>(folder, (Unit)null, collection);
    
    // Delay postpones building the scenario until the returned async executes.
    FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> flowScenario = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(new CreateReportScenario(this.@this));
    
    // BindReportScenario waits for the scenario and then writes the rows collected above.
    return AsyncPrimitives.MakeAsync<Unit>(new BindReportScenario(this.@this, builder_, flowScenario));
  }
}

/// <summary>
/// Same mapping as ToTreeNodeView, used for the export walk; it holds no state and is shared
/// through Instance.
/// </summary>
[Serializable]
internal sealed class ToExportTreeNodeView : FSharpFunc<ObservableTreeNode, TreeNodeView<GraphDataViewModel>>
{
  [DebuggerNonUserCode]
  internal ToExportTreeNodeView() { }
  
  public override TreeNodeView<GraphDataViewModel> Invoke(ObservableTreeNode node)
  {
    return new TreeNodeView<GraphDataViewModel>(node);
  }

  internal static readonly ToExportTreeNodeView Instance = new ToExportTreeNodeView();
}

/// <summary>
/// Depth-first fold step that records the branch context and emits a FlowRow for each generic node
/// that is a flow node.
/// </summary>
[Serializable]
internal sealed class CollectFlowRows : OptimizedClosures.FSharpFunc<Unit, TreeNodeView<GraphDataViewModel>, Unit>
{
  /// <summary>
  /// Shared with the caller, which turns it into the report's row list after the walk.
  /// </summary>
  public ImmutableArray<FlowRow>.Builder flowResults;

  public FSharpRef<FSharpOption<Vallavan.Workspace.Module>> currentModule;

  public FSharpRef<FSharpOption<QualifiedObjectReference>> currentObject;

  public FSharpRef<FSharpOption<string>> currentDataType;

  public FSharpRef<FSharpList<GenericGraphDataViewModel>> currentPath;

  [DebuggerNonUserCode]
  internal CollectFlowRows(ImmutableArray<FlowRow>.Builder flowResults, FSharpRef<FSharpOption<Vallavan.Workspace.Module>> currentModule, FSharpRef<FSharpOption<QualifiedObjectReference>> currentObject, FSharpRef<FSharpOption<string>> currentDataType, FSharpRef<FSharpList<GenericGraphDataViewModel>> currentPath)
  {
    this.flowResults = flowResults;
    this.currentModule = currentModule;
    this.currentObject = currentObject;
    this.currentDataType = currentDataType;
    this.currentPath = currentPath;
  }
  
  /// <summary>
  /// Module and object nodes set context; generic nodes extend either the data type or the path,
  /// and those that are flow nodes add a row. Children are folded with the updated context, then
  /// all four cells are restored so the next sibling starts from the parent's context.
  /// </summary>
  public override Unit Invoke(Unit state, TreeNodeView<GraphDataViewModel> node)
  {
    // Snapshots are taken before any change; restoring them after the children keeps one branch's
    // module, object, data type or path from leaking into its siblings.
    FSharpList<GenericGraphDataViewModel> savedPath = this.currentPath.contents;
    FSharpOption<Vallavan.Workspace.Module> savedModule = this.currentModule.contents;
    FSharpOption<QualifiedObjectReference> savedObject = this.currentObject.contents;
    FSharpOption<string> savedDataType = this.currentDataType.contents;
    GraphDataViewModel data = node.Data;
    
    // The type tests are checked in order; a node matching none of the three kinds throws below
    // and ends the export.
    if (data is ModuleGraphDataViewModel moduleGraphDataViewModel)
    {
      // Entering a module replaces the module context for this subtree only.
      this.currentModule.contents = FSharpOption<Vallavan.Workspace.Module>.Some(moduleGraphDataViewModel.details);
    }
    else if (data is ObjectGraphDataViewModel objectGraphDataViewModel)
    {
      // Entering an object likewise replaces the object context until the subtree is done.
      this.currentObject.contents = FSharpOption<QualifiedObjectReference>.Some(objectGraphDataViewModel.qoref);
    }
    else if (data is GenericGraphDataViewModel genericGraphDataViewModel)
    {
      // Generic nodes whose label kind has tag 6 set the current data type; all other generic
      // nodes are consed onto the path instead.
      if (NodeKind.Of(genericGraphDataViewModel.Label).Tag == 6)
      {
        string name = genericGraphDataViewModel.Name;
        
        // The node's Name is used when it is not null; otherwise the label's text stands in.
        this.currentDataType.contents = FSharpOption<string>.Some(
          name == null
          ? genericGraphDataViewModel.Label.ToString()
          : genericGraphDataViewModel.Name);
      }
      else
        this.currentPath.contents = FSharpList<GenericGraphDataViewModel>.Cons(genericGraphDataViewModel, this.currentPath.contents);
      
      // A flow node gets a row whether it set the data type or joined the path, and the row uses
      // the context as it stands after this node's own update.
      if (genericGraphDataViewModel.isFlowNode)
      {
        FSharpOption<Vallavan.Workspace.Module> module = this.currentModule.contents;
        FSharpOption<QualifiedObjectReference> qualifiedObject = this.currentObject.contents;
        FSharpOption<string> dataType = this.currentDataType.contents;
        FlowContext flowContext;
        
        // Module plus object takes precedence over data type: a row gets an AlObject context only
        // when both are set, a data type context when only the data type is known, and Unresolved
        // otherwise. An object with no enclosing module but a known data type gives NewDataType.
        if (module != null && qualifiedObject != null)
        {
          Vallavan.Syntax.ObjectReference objectReference = qualifiedObject.Value.Object;
          // TryQualifiedName gives ValueSome, tag 1, only when the reference has a qualified name;
          // otherwise the object name stays empty.
          FSharpValueOption<Vallavan.Syntax.QualifiedName> qualifiedName = Vallavan.Syntax.ReferenceExtensions.TryQualifiedName(objectReference.Reference);
          string objectName = "";
          
          if (qualifiedName.Tag == 1)
          {
            ImmutableArray<Vallavan.Syntax.Identifier> identifiers = qualifiedName.Item.Identifiers;
            // The last identifier is the object's own name: for identifiers A, B, C the name is C.
            objectName = identifiers[identifiers.Length - 1].Name;
          }
          
          // Publisher and name come from the enclosing module, the type from the object reference.
          flowContext = FlowContext.NewAlObject(
            module.Value.Publisher,
            module.Value.Name,
            objectReference.Type,
            objectName);
        }
        else if (dataType != null)
          flowContext = FlowContext.NewDataType(dataType.Value);
        else
          flowContext = FlowContext.Unresolved;
        
        // The path cell itself is passed and formatted at once, so the row reflects the path
        // including this node; the third column is left empty.
        this.flowResults.Add(
          new FlowRow(
          flowContext,
          Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.FormatPath(this.currentPath, null),
          ""));
      }
    }
    else
      throw new Exception("Unknown node type detected");
    
    // Children are folded with this same instance, so they read and extend the context set above.
    Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.FoldNestedChildren(this, node.Children, null);
    
    // Restoring must come after the children's fold: earlier would hand the children the parent's
    // context, and leaving it out would leak this node's context into later siblings.
    this.currentPath.contents = savedPath;
    this.currentModule.contents = savedModule;
    this.currentObject.contents = savedObject;
    this.currentDataType.contents = savedDataType;
    
    return null;
  }
}

/// <summary>
/// Continuation that turns an optional node path into an optional PrismPath, using qualified naming
/// and the workspace symbols.
/// </summary>
[Serializable]
internal sealed class ToPrismPathOption : FSharpFunc<FSharpValueOption<NodePath>, FSharpAsync<FSharpOption<PrismPath>>>
{
  public FlowSearchResultsViewModel @this;

  [DebuggerNonUserCode]
  internal ToPrismPathOption(FlowSearchResultsViewModel @this)
  {
    this.@this = @this;
  }

  public override FSharpAsync<FSharpOption<PrismPath>> Invoke(FSharpValueOption<NodePath> _arg3)
  {
    // Tag 1 is ValueSome; ValueNone falls to the else branch and yields None.
    if (_arg3.Tag == 1)
    {
      NodePath item = _arg3.Item;
      
      // The conversion itself is synchronous; only the result is wrapped as an async.
      PrismPath prismPath = Vallavan.Semantics.PrismPath.PrismPathResolution.nodePathToPrismPath(item, Vallavan.Semantics.PrismPath.QNaming.Qualified, this.@this.workspaceService.Symbols);
      
      FSharpOption<PrismPath> option = FSharpOption<PrismPath>.Some(prismPath);
      
      return AsyncPrimitives.MakeAsync<FSharpOption<PrismPath>>(new ReturnPrismPath(option));
    }
    else
    {
      FSharpOption<PrismPath> option = (FSharpOption<PrismPath>)null;
      return AsyncPrimitives.MakeAsync<FSharpOption<PrismPath>>(new ReturnNoPrismPath(option));
    }
  }
}

/// <summary>
/// Waits for the node path lookup, then continues with ToPrismPathOption.
/// </summary>
[Serializable]
internal sealed class BindNodePath : FSharpFunc<AsyncActivation<FSharpOption<PrismPath>>, AsyncReturn>
{
  public FlowSearchResultsViewModel @this;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<FSharpValueOption<NodePath>> computation;

  [DebuggerNonUserCode]
  internal BindNodePath(FlowSearchResultsViewModel @this, FSharpAsync<FSharpValueOption<NodePath>> computation)
  {
    this.@this = @this;
    this.computation = computation;
  }
  public override AsyncReturn Invoke(AsyncActivation<FSharpOption<PrismPath>> ctxt)
  {
    return AsyncPrimitives.Bind<FSharpOption<PrismPath>, FSharpValueOption<NodePath>>(
      ctxt,
      this.computation,
      new ToPrismPathOption(this.@this));
  }
}

/// <summary>
/// Resolves a declaration reference to an optional PrismPath: ask the workspace for its node path,
/// then convert it.
/// </summary>
[Serializable]
internal sealed class TryPrismPathAsync : FSharpFunc<Unit, FSharpAsync<FSharpOption<PrismPath>>>
{
  public FlowSearchResultsViewModel @this;

  public DeclarationReference declRef;

  [DebuggerNonUserCode]
  internal TryPrismPathAsync(FlowSearchResultsViewModel @this, DeclarationReference declRef)
  {
    this.@this = @this;
    this.declRef = declRef;
  }

  public override FSharpAsync<FSharpOption<PrismPath>> Invoke(Unit unitVar)
  {
    // The lookup goes through IMemoryUnsafeWorkspaceService, and its async is awaited by
    // BindNodePath.
    FSharpAsync<FSharpValueOption<NodePath>> fSharpAsync = ((IMemoryUnsafeWorkspaceService)this.@this.workspaceService).TryNodePathAsync(this.declRef);
    
    return AsyncPrimitives.MakeAsync<FSharpOption<PrismPath>>(new BindNodePath(this.@this, fSharpAsync));
  }
}

/// <summary>
/// Completes with None, the result when no node path was found.
/// </summary>
[Serializable]
internal sealed class ReturnNoPrismPath : FSharpFunc<AsyncActivation<FSharpOption<PrismPath>>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpOption<PrismPath> value;

  [DebuggerNonUserCode]
  internal ReturnNoPrismPath(FSharpOption<PrismPath> value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<FSharpOption<PrismPath>> ctxt)
  {
    return AsyncActivation<FSharpOption<PrismPath>>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Completes with the converted path wrapped in Some.
/// </summary>
[Serializable]
internal sealed class ReturnPrismPath : FSharpFunc<AsyncActivation<FSharpOption<PrismPath>>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpOption<PrismPath> value;

  [DebuggerNonUserCode]
  internal ReturnPrismPath(FSharpOption<PrismPath> value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<FSharpOption<PrismPath>> ctxt)
  {
    return AsyncActivation<FSharpOption<PrismPath>>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Resolves a node descriptor into the report's NodeDescriptor by one of three routes: by
/// declaration path, by contextualising the node id in the active graph service, or as a bare id.
/// </summary>
[Serializable]
internal sealed class DescribeNode : FSharpFunc<Unit, FSharpAsync<NodeDescriptor>>
{
  public FlowSearchResultsViewModel @this;

  public Vallavan.Prism.NodeDescriptor desc;

  [DebuggerNonUserCode]
  internal DescribeNode(FlowSearchResultsViewModel @this, Vallavan.Prism.NodeDescriptor desc)
  {
    this.@this = @this;
    this.desc = desc;
  }

  public override FSharpAsync<NodeDescriptor> Invoke(Unit unitVar)
  {
    // jem is the descriptor's optional declaration reference; a type pattern is false for null, so
    // None falls through to the graph service route.
    FSharpOption<DeclarationReference> jem = this.desc.DeclarationReference;
    
    if (jem is FSharpOption<DeclarationReference> fSharpOption1)
    {
      DeclarationReference item = fSharpOption1.Value;
      
      // Declaration route: the resulting descriptor carries the path and no forest.
      FSharpAsync<FSharpOption<PrismPath>> computation = Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.GetDeclarationPath(this.@this, item);
      
      return AsyncPrimitives.MakeAsync<NodeDescriptor>(
        new BindDescriptorPath(this.desc, computation));
    }
    else
    {
      // No declaration reference: use the active graph service when one is set.
      FSharpOption<ICodeGraphService> activeGraphService = this.@this.workspaceService.ActiveGraphService;
      
      if (activeGraphService is FSharpOption<ICodeGraphService> fSharpOption2)
      {
        ICodeGraphService codeGraphService = fSharpOption2.Value;
        
        // Reads the running async's cancellation token, so the contextualisation can be cancelled
        // together with the export.
        FSharpAsync<CancellationToken> cancellationToken = FSharpAsync.CancellationToken;
        
        return AsyncPrimitives.MakeAsync<NodeDescriptor>(
          new BindCancellationToken(this.desc, codeGraphService, cancellationToken));
      }
      else
      {
        // Neither a declaration nor a graph service: the descriptor keeps only the id, with no
        // forest and no path.
        NodeDescriptor desc = new NodeDescriptor(this.desc.Id, (FSharpOption<Forest<int, GraphNode>>)null, (FSharpOption<PrismPath>)null);
        
        return AsyncPrimitives.MakeAsync<NodeDescriptor>(new ReturnUnresolvedDescriptor(desc));
      }
    }
  }
}

/// <summary>
/// Completes with the id-only descriptor.
/// </summary>
[Serializable]
internal sealed class ReturnUnresolvedDescriptor : FSharpFunc<AsyncActivation<NodeDescriptor>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public NodeDescriptor value;

  [DebuggerNonUserCode]
  internal ReturnUnresolvedDescriptor(NodeDescriptor value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<NodeDescriptor> ctxt)
  {
    return AsyncActivation<NodeDescriptor>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Asks the graph service for the context paths of a single node id and turns them into a forest.
/// </summary>
[Serializable]
internal sealed class ContextualizeNode : FSharpFunc<CancellationToken, FSharpAsync<NodeDescriptor>>
{
  public Vallavan.Prism.NodeDescriptor desc;

  public ICodeGraphService graphService;

  [DebuggerNonUserCode]
  internal ContextualizeNode(Vallavan.Prism.NodeDescriptor desc, ICodeGraphService graphService)
  {
    this.desc = desc;
    this.graphService = graphService;
  }
  
  public override FSharpAsync<NodeDescriptor> Invoke(CancellationToken cancellationToken)
  {
    // The id is sent as a one-item stream, and the returned channel is drained into an immutable
    // array before continuing.
    FSharpAsync<ImmutableArray<GraphNodePath>> computation = ChannelReader.toBlockAsync<GraphNodePath>(
      this.graphService.ContextualizeNodesAsync(
      DataStream<int>.OfSingle(this.desc.Id),
      FSharpOption<CancellationToken>.Some(cancellationToken)));
    
    return AsyncPrimitives.MakeAsync<NodeDescriptor>(new BindNodePaths(this.desc, computation));
  }
}

/// <summary>
/// Continuation that builds a forest from the node paths and returns a descriptor with that forest
/// and no path.
/// </summary>
[Serializable]
internal sealed class ToForestDescriptor : FSharpFunc<ImmutableArray<GraphNodePath>, FSharpAsync<NodeDescriptor>>
{
  public Vallavan.Prism.NodeDescriptor desc;

  [DebuggerNonUserCode]
  internal ToForestDescriptor(Vallavan.Prism.NodeDescriptor desc)
  {
    this.desc = desc;
  }
  
  public override FSharpAsync<NodeDescriptor> Invoke(ImmutableArray<GraphNodePath> nodePaths)
  {
    // The array is cast through object to the IEnumerable interface that toForest takes.
    Forest<int, GraphNode> forest = GraphNodePaths.toForest((IEnumerable<GraphNodePath>)(object)nodePaths);
    
    NodeDescriptor desc = new NodeDescriptor(this.desc.Id, FSharpOption<Forest<int, GraphNode>>.Some(forest), (FSharpOption<PrismPath>)null);
    
    return AsyncPrimitives.MakeAsync<NodeDescriptor>(new ReturnForestDescriptor(desc));
  }
}

/// <summary>
/// Waits for the node paths, then continues with ToForestDescriptor.
/// </summary>
[Serializable]
internal sealed class BindNodePaths : FSharpFunc<AsyncActivation<NodeDescriptor>, AsyncReturn>
{
  public Vallavan.Prism.NodeDescriptor desc;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<ImmutableArray<GraphNodePath>> computation;
  [DebuggerNonUserCode]
  internal BindNodePaths(Vallavan.Prism.NodeDescriptor desc, FSharpAsync<ImmutableArray<GraphNodePath>> computation)
  {
    this.desc = desc;
    this.computation = computation;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<NodeDescriptor> ctxt)
  {
    return AsyncPrimitives.Bind<NodeDescriptor, ImmutableArray<GraphNodePath>>(
      ctxt,
      this.computation,
      new ToForestDescriptor(this.desc));
  }
}

/// <summary>
/// Waits for the cancellation token, then continues with ContextualizeNode.
/// </summary>
[Serializable]
internal sealed class BindCancellationToken : FSharpFunc<AsyncActivation<NodeDescriptor>, AsyncReturn>
{
  public Vallavan.Prism.NodeDescriptor desc;

  public ICodeGraphService graphService;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<CancellationToken> computation;
  [DebuggerNonUserCode]
  internal BindCancellationToken(Vallavan.Prism.NodeDescriptor desc, ICodeGraphService graphService, FSharpAsync<CancellationToken> computation)
  {
    this.desc = desc;
    this.graphService = graphService;
    this.computation = computation;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<NodeDescriptor> ctxt)
  {
    return AsyncPrimitives.Bind<NodeDescriptor, CancellationToken>(
      ctxt,
      this.computation,
      new ContextualizeNode(
      this.desc,
      this.graphService));
  }
}

/// <summary>
/// Completes with the forest descriptor.
/// </summary>
[Serializable]
internal sealed class ReturnForestDescriptor : FSharpFunc<AsyncActivation<NodeDescriptor>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public NodeDescriptor value;

  [DebuggerNonUserCode]
  internal ReturnForestDescriptor(NodeDescriptor value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<NodeDescriptor> ctxt)
  {
    return AsyncActivation<NodeDescriptor>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Continuation that builds a descriptor carrying the resolved path, which may be None, and no
/// forest.
/// </summary>
[Serializable]
internal sealed class ToPathDescriptor : FSharpFunc<FSharpOption<PrismPath>, FSharpAsync<NodeDescriptor>>
{
  public Vallavan.Prism.NodeDescriptor desc;

  [DebuggerNonUserCode]
  internal ToPathDescriptor(Vallavan.Prism.NodeDescriptor desc)
  {
    this.desc = desc;
  }
  
  public override FSharpAsync<NodeDescriptor> Invoke(FSharpOption<PrismPath> path)
  {
    NodeDescriptor desc = new NodeDescriptor(this.desc.Id, (FSharpOption<Forest<int, GraphNode>>)null, path);
    return AsyncPrimitives.MakeAsync<NodeDescriptor>(new ReturnPathDescriptor(desc));
  }
}

/// <summary>
/// Completes with the path descriptor.
/// </summary>
[Serializable]
internal sealed class ReturnPathDescriptor : FSharpFunc<AsyncActivation<NodeDescriptor>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public NodeDescriptor value;

  [DebuggerNonUserCode]
  internal ReturnPathDescriptor(NodeDescriptor value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<NodeDescriptor> ctxt)
  {
    return AsyncActivation<NodeDescriptor>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Waits for the declaration path, then continues with ToPathDescriptor.
/// </summary>
[Serializable]
internal sealed class BindDescriptorPath : FSharpFunc<AsyncActivation<NodeDescriptor>, AsyncReturn>
{
  public Vallavan.Prism.NodeDescriptor desc;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<FSharpOption<PrismPath>> computation;
  [DebuggerNonUserCode]
  internal BindDescriptorPath(Vallavan.Prism.NodeDescriptor desc, FSharpAsync<FSharpOption<PrismPath>> computation)
  {
    this.desc = desc;
    this.computation = computation;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<NodeDescriptor> ctxt)
  {
    return AsyncPrimitives.Bind<NodeDescriptor, FSharpOption<PrismPath>>(
      ctxt,
      this.computation,
      new ToPathDescriptor(this.desc));
  }
}

/// <summary>
/// Maps the view model's search scenario to the report's scenario, resolving the declarations or
/// nodes it refers to.
/// </summary>
[Serializable]
internal sealed class CreateReportScenario : FSharpFunc<Unit, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>>
{
  public FlowSearchResultsViewModel @this;

  [DebuggerNonUserCode]
  internal CreateReportScenario(FlowSearchResultsViewModel @this)
  {
    this.@this = @this;
  }

  public override FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> Invoke(Unit unitVar)
  {
    // The scenario is read when the delayed async runs, after the row walk has finished.
    Vallavan.Prism.FlowScenario scenario = this.@this.searchOptions.Scenario;
    
    switch (scenario.Tag)
    {
      // Tag 1, and any tag not listed below, takes the outbound route; the cast here needs an
      // OutboundFlows case.
      case 1:
      default:
        Vallavan.Prism.FlowScenario.OutboundFlows outboundFlows = (Vallavan.Prism.FlowScenario.OutboundFlows)scenario;
        DeclarationReference aDeclarationReference1 = outboundFlows._source;
        FSharpAsync<FSharpOption<PrismPath>> fSharpAsync1 = Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.GetDeclarationPath(this.@this, aDeclarationReference1);
        
        return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(new BindOutboundScenario(fSharpAsync1));
      
      // Inbound flows: resolve the target declaration's path.
      case 0:
        Vallavan.Prism.FlowScenario.InboundFlows inboundFlows = (Vallavan.Prism.FlowScenario.InboundFlows)scenario;
        
        DeclarationReference aDeclarationReference2 = inboundFlows._target;
        
        FSharpAsync<FSharpOption<PrismPath>> fSharpAsync2 = Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.GetDeclarationPath(this.@this, aDeclarationReference2);
        
        return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(new BindInboundScenario(fSharpAsync2));
      
      // Shortest path: describe the source node first; the target is described in a later step,
      // after the source completes.
      case 2:
        Vallavan.Prism.FlowScenario.ShortestPath shortestPath = (Vallavan.Prism.FlowScenario.ShortestPath)scenario;
        Vallavan.Prism.NodeDescriptor target = shortestPath._target;
        
        Vallavan.Prism.NodeDescriptor nodeDescriptor = shortestPath._source;
        
        FSharpAsync<NodeDescriptor> fSharpAsync3 = Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.DescribeNode(this.@this, nodeDescriptor);
        
        return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(new BindShortestPathSource(this.@this, target, fSharpAsync3));
      
      // Shortest cycle: the cycle's first node id, paired with the source declaration, stands for
      // both ends of the path; an empty cycle list makes Head throw.
      case 3:
        Vallavan.Prism.FlowScenario.ShortestCycle shortestCycle = (Vallavan.Prism.FlowScenario.ShortestCycle)scenario;
        DeclarationReference aDeclarationReference3 = shortestCycle._source;
        
        FSharpList<int> _cycle = shortestCycle._cycle;
        
        Vallavan.Prism.NodeDescriptor desc = new Vallavan.Prism.NodeDescriptor(ListModule.Head<int>(_cycle), FSharpOption<DeclarationReference>.Some(aDeclarationReference3));
        FSharpAsync<NodeDescriptor> fSharpAsync4 = Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.DescribeNode(this.@this, desc);
        
        return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(new BindShortestCycleScenario(fSharpAsync4));
      
      // Reachable committing: resolve the source declaration's path.
      case 4:
        Vallavan.Prism.FlowScenario.ReachableCommitting reachableCommitting = (Vallavan.Prism.FlowScenario.ReachableCommitting)scenario;
        DeclarationReference aDeclarationReference4 = reachableCommitting._source;
        
        FSharpAsync<FSharpOption<PrismPath>> fSharpAsync5 = Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.GetDeclarationPath(this.@this, aDeclarationReference4);
        
        return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(new BindReachableCommittingScenario(fSharpAsync5));
      
      // ReachableRimding: the table and descriptors are carried unchanged into the report
      // scenario; only the source path is resolved.
      case 5:
        Vallavan.Prism.FlowScenario.ReachableRimding reachableRimding = (Vallavan.Prism.FlowScenario.ReachableRimding)scenario;
        int _table = reachableRimding._table;
        
        DeclarationReference aDeclarationReference5 = reachableRimding._source;
        
        IReadOnlyDictionary<int, object> _descriptors = reachableRimding._descriptors;
        
        FSharpAsync<FSharpOption<PrismPath>> fSharpAsync6 = Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.GetDeclarationPath(this.@this, aDeclarationReference5);
        
        return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(new BindReachableRimdingScenario(_table, _descriptors, fSharpAsync6));
    }
  }
}

/// <summary>
/// Builds the outbound report scenario; sourcePath must be Some, since reading Value on a None
/// option, which is null, throws.
/// </summary>
[Serializable]
internal sealed class ToOutboundScenario : FSharpFunc<FSharpOption<PrismPath>, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>>
{
  [DebuggerNonUserCode]
  internal ToOutboundScenario() { }
  
  public override FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> Invoke(FSharpOption<PrismPath> sourcePath)
  {
    Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario scenario = Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario.NewOutboundFlows(sourcePath.Value);
    
    return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(
      new ReturnOutboundScenario(scenario));
  }

  internal static readonly ToOutboundScenario Instance = new ToOutboundScenario();
}

/// <summary>
/// Completes with the outbound scenario.
/// </summary>
[Serializable]
internal sealed class ReturnOutboundScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value;

  [DebuggerNonUserCode]
  internal ReturnOutboundScenario(Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Waits for the source path, then continues with the shared ToOutboundScenario.
/// </summary>
[Serializable]
internal sealed class BindOutboundScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<FSharpOption<PrismPath>> computation;

  [DebuggerNonUserCode]
  internal BindOutboundScenario(FSharpAsync<FSharpOption<PrismPath>> computation)
  {
    this.computation = computation;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncPrimitives.Bind<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario, FSharpOption<PrismPath>>(
      ctxt,
      this.computation,
      ToOutboundScenario.Instance);
  }
}

/// <summary>
/// Builds the inbound report scenario from the target path, which must be Some.
/// </summary>
[Serializable]
internal sealed class ToInboundScenario : FSharpFunc<FSharpOption<PrismPath>, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>>
{
  [DebuggerNonUserCode]
  internal ToInboundScenario() { }
  
  public override FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> Invoke(FSharpOption<PrismPath> targetPath)
  {
    Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario scenario = Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario.NewInboundFlows(targetPath.Value);
    
    return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(
      new ReturnInboundScenario(scenario));
  }

  internal static readonly ToInboundScenario Instance = new ToInboundScenario();
}

/// <summary>
/// Completes with the inbound scenario.
/// </summary>
[Serializable]
internal sealed class ReturnInboundScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value;

  [DebuggerNonUserCode]
  internal ReturnInboundScenario(Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Waits for the target path, then continues with ToInboundScenario.
/// </summary>
[Serializable]
internal sealed class BindInboundScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<FSharpOption<PrismPath>> computation;

  [DebuggerNonUserCode]
  internal BindInboundScenario(FSharpAsync<FSharpOption<PrismPath>> computation)
  {
    this.computation = computation;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncPrimitives.Bind<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario, FSharpOption<PrismPath>>(
      ctxt,
      this.computation,
      ToInboundScenario.Instance);
  }
}

/// <summary>
/// Second stage of a shortest path: with the source described, describe the target and carry the
/// source along.
/// </summary>
[Serializable]
internal sealed class DescribeShortestPathTarget : FSharpFunc<Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>>
{
  public FlowSearchResultsViewModel @this;

  public Vallavan.Prism.NodeDescriptor target;

  [DebuggerNonUserCode]
  internal DescribeShortestPathTarget(FlowSearchResultsViewModel @this, Vallavan.Prism.NodeDescriptor target)
  {
    this.@this = @this;
    this.target = target;
  }

  public override FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> Invoke(Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor sourcePath)
  {
    FSharpAsync<NodeDescriptor> fSharpAsync = Vallavan.Prism.ViewModel.FlowSearch.FlowSearchResults.DescribeNode(this.@this, this.target);
    
    return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(
      new BindShortestPathTarget(sourcePath, fSharpAsync));
  }
}

/// <summary>
/// Final stage: combines the described source and target into a ShortestPath report scenario.
/// </summary>
[Serializable]
internal sealed class ToShortestPathScenario : FSharpFunc<Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>>
{
  public Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor sourcePath;

  [DebuggerNonUserCode]
  internal ToShortestPathScenario(Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor sourcePath)
  {
    this.sourcePath = sourcePath;
  }
  
  public override FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> Invoke(Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor targetPath)
  {
    Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario scenario = Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario.NewShortestPath(this.sourcePath, targetPath);
    
    return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(
      new ReturnShortestPathScenario(scenario));
  }
}

/// <summary>
/// Completes with the shortest-path scenario.
/// </summary>
[Serializable]
internal sealed class ReturnShortestPathScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value;

  [DebuggerNonUserCode]
  internal ReturnShortestPathScenario(Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Waits for the target's description, then continues with ToShortestPathScenario, which holds the
/// source.
/// </summary>
[Serializable]
internal sealed class BindShortestPathTarget : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  public Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor sourcePath;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor> computation;
  [DebuggerNonUserCode]
  internal BindShortestPathTarget(Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor sourcePath, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor> computation)
  {
    this.sourcePath = sourcePath;
    this.computation = computation;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncPrimitives.Bind<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario, Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor>(
      ctxt,
      this.computation,
      new ToShortestPathScenario(this.sourcePath));
  }
}

/// <summary>
/// First stage of a shortest path: waits for the source's description, then describes the target,
/// so the two ends are resolved one after the other, not in parallel.
/// </summary>
[Serializable]
internal sealed class BindShortestPathSource : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  public FlowSearchResultsViewModel @this;

  public Vallavan.Prism.NodeDescriptor target;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor> computation;

  [DebuggerNonUserCode]
  internal BindShortestPathSource(FlowSearchResultsViewModel @this, Vallavan.Prism.NodeDescriptor target, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor> computation)
  {
    this.@this = @this;
    this.target = target;
    this.computation = computation;
  }
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncPrimitives.Bind<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario, Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor>(
      ctxt,
      this.computation,
      new DescribeShortestPathTarget(
      this.@this,
      this.target));
  }
}

/// <summary>
/// A cycle is reported as a shortest path whose source and target are the same described node.
/// </summary>
[Serializable]
internal sealed class ToShortestCycleScenario : FSharpFunc<Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>>
{
  [DebuggerNonUserCode]
  internal ToShortestCycleScenario() { }
  
  public override FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> Invoke(Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor sourcePath)
  {
    Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario scenario = Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario.NewShortestPath(sourcePath, sourcePath);
    
    return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(
      new ReturnShortestCycleScenario(scenario));
  }

  internal static readonly ToShortestCycleScenario Instance = new ToShortestCycleScenario();
}

/// <summary>
/// Completes with the cycle scenario.
/// </summary>
[Serializable]
internal sealed class ReturnShortestCycleScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value;

  [DebuggerNonUserCode]
  internal ReturnShortestCycleScenario(Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Waits for the cycle node's description, then continues with ToShortestCycleScenario.
/// </summary>
[Serializable]
internal sealed class BindShortestCycleScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor> computation;

  [DebuggerNonUserCode]
  internal BindShortestCycleScenario(FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor> computation)
  {
    this.computation = computation;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncPrimitives.Bind<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario, Vallavan.Prism.Reporting.FlowResultsExcelReport.NodeDescriptor>(
      ctxt,
      this.computation,
      ToShortestCycleScenario.Instance);
  }
}

/// <summary>
/// Builds the reachable committing scenario; the source path must be Some.
/// </summary>
[Serializable]
internal sealed class ToReachableCommittingScenario : FSharpFunc<FSharpOption<PrismPath>, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>>
{
  [DebuggerNonUserCode]
  internal ToReachableCommittingScenario() { }
  
  public override FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> Invoke(FSharpOption<PrismPath> sourcePath)
  {
    Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario scenario = Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario.NewReachableCommitting(sourcePath.Value);
    
    return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(
      new ReturnReachableCommittingScenario(scenario));
  }

  internal static readonly ToReachableCommittingScenario Instance = new ToReachableCommittingScenario();
}

/// <summary>
/// Completes with the reachable committing scenario.
/// </summary>
[Serializable]
internal sealed class ReturnReachableCommittingScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value;

  [DebuggerNonUserCode]
  internal ReturnReachableCommittingScenario(Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Waits for the source path, then continues with ToReachableCommittingScenario.
/// </summary>
[Serializable]
internal sealed class BindReachableCommittingScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<FSharpOption<PrismPath>> computation;

  [DebuggerNonUserCode]
  internal BindReachableCommittingScenario(FSharpAsync<FSharpOption<PrismPath>> computation)
  {
    this.computation = computation;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncPrimitives.Bind<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario, FSharpOption<PrismPath>>(
      ctxt,
      this.computation,
      ToReachableCommittingScenario.Instance);
  }
}

/// <summary>
/// Builds the ReachableRimding scenario from the source path plus the table and descriptors
/// captured earlier; the path must be Some.
/// </summary>
[Serializable]
internal sealed class ToReachableRimdingScenario : FSharpFunc<FSharpOption<PrismPath>, FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>>
{
  public int table;

  public IReadOnlyDictionary<int, object> descriptors;

  [DebuggerNonUserCode]
  internal ToReachableRimdingScenario(int table, IReadOnlyDictionary<int, object> descriptors)
  {
    this.table = table;
    this.descriptors = descriptors;
  }
  
  public override FSharpAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> Invoke(FSharpOption<PrismPath> sourcePath)
  {
    Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario scenario = Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario.NewReachableRimding(sourcePath.Value, this.table, this.descriptors);
    
    return AsyncPrimitives.MakeAsync<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>(
      new ReturnReachableRimdingScenario(scenario));
  }
}

/// <summary>
/// Completes with the ReachableRimding scenario.
/// </summary>
[Serializable]
internal sealed class ReturnReachableRimdingScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value;

  [DebuggerNonUserCode]
  internal ReturnReachableRimdingScenario(Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario value)
  {
    this.value = value;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>.Success(ctxt, this.value);
  }
}

/// <summary>
/// Waits for the source path, then continues with ToReachableRimdingScenario, carrying the table
/// and descriptors.
/// </summary>
[Serializable]
internal sealed class BindReachableRimdingScenario : FSharpFunc<AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario>, AsyncReturn>
{
  public int table;

  public IReadOnlyDictionary<int, object> descriptors;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<FSharpOption<PrismPath>> computation;
  [DebuggerNonUserCode]
  internal BindReachableRimdingScenario(int table, IReadOnlyDictionary<int, object> descriptors, FSharpAsync<FSharpOption<PrismPath>> computation)
  {
    this.table = table;
    this.descriptors = descriptors;
    this.computation = computation;
  }
  
  public override AsyncReturn Invoke(AsyncActivation<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario> ctxt)
  {
    return AsyncPrimitives.Bind<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario, FSharpOption<PrismPath>>(
      ctxt,
      this.computation,
      new ToReachableRimdingScenario(
      this.table,
      this.descriptors));
  }
}

/// <summary>
/// Last export step: writes the collected rows and the resolved scenario to an Excel workbook in
/// the desktop folder, then reveals it in the file explorer.
/// </summary>
[Serializable]
internal sealed class WriteExcelReport : FSharpFunc<Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario, FSharpAsync<Unit>>
{
  public FlowSearchResultsViewModel @this;

  public ImmutableArray<FlowRow>.Builder flowResults;

  [DebuggerNonUserCode]
  internal WriteExcelReport(FlowSearchResultsViewModel @this, ImmutableArray<FlowRow>.Builder flowResults)
  {
    this.@this = @this;
    this.flowResults = flowResults;
  }

  public override FSharpAsync<Unit> Invoke(Vallavan.Prism.Reporting.FlowResultsExcelReport.FlowScenario scenario)
  {
    // The file name starts from Flows.xlsx in the desktop folder and passes through
    // Shell.generateUniqueFileName; the row builder is frozen with ToImmutable here, after the
    // walk has finished.
    Vallavan.Prism.Reporting.FlowResultsExcelReport.Options options = new Vallavan.Prism.Reporting.FlowResultsExcelReport.Options(
      Shell.generateUniqueFileName(
        Path.Combine(
          Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
          "Flows.xlsx")),
      scenario,
      (IEnumerable<FlowRow>)(object)this.flowResults.ToImmutable(),
      this.@this.workspaceService.Symbols);
    
    // Saving happens synchronously inside this step; the async returned below is already complete.
    Vallavan.Prism.Reporting.FlowResultsExcelReport.saveExcelFile(options);
    
    // Reveals the name held in options, so it is the same name that was saved.
    Shell.revealInFileExplorer(options.FileName);
    
    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
  }
}

/// <summary>
/// Waits for the report scenario, then continues with WriteExcelReport and the rows.
/// </summary>
[Serializable]
internal sealed class BindReportScenario : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
{
  public FlowSearchResultsViewModel @this;

  public ImmutableArray<FlowRow>.Builder flowResults;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpAsync<FlowResultsExcelReport.FlowScenario> computation;

  [DebuggerNonUserCode]
  internal BindReportScenario(FlowSearchResultsViewModel @this, ImmutableArray<FlowRow>.Builder flowResults, FSharpAsync<FlowResultsExcelReport.FlowScenario> computation)
  {
    this.@this = @this;
    this.flowResults = flowResults;
    this.computation = computation;
  }
  public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
  {
    return AsyncPrimitives.Bind<Unit, FlowResultsExcelReport.FlowScenario>(
      ctxt,
      this.computation,
      new WriteExcelReport(
      this.@this,
      this.flowResults));
  }
}

/// <summary>
/// Command action that forwards an expansion command to the view model.
/// </summary>
[Serializable]
internal sealed class SetExpansionAction : FSharpFunc<ExpansionCommand, Unit>
{
  public FlowSearchResultsViewModel @this;

  public override Unit Invoke(ExpansionCommand command)
  {
    this.@this.SetExpansion(command);
    return null;
  }
}

/// <summary>
/// Command action that has the view model copy the results to the clipboard.
/// </summary>
[Serializable]
internal sealed class CopyToClipboardAction : FSharpFunc<Unit, Unit>
{
  public FlowSearchResultsViewModel @this;

  public override Unit Invoke(Unit unitVar)
  {
    this.@this.CopyToClipboard();
    return null;
  }
}

/// <summary>
/// Async command action that returns the computation from SaveToExcelFileAsync.
/// </summary>
[Serializable]
internal sealed class SaveToExcelFileAction : FSharpFunc<Unit, FSharpAsync<Unit>>
{
  public FlowSearchResultsViewModel @this;

  public override FSharpAsync<Unit> Invoke(Unit unitVar)
  {
    return this.@this.SaveToExcelFileAsync();
  }
}

/// <summary>
/// Command action that toggles the filter panel through the view model.
/// </summary>
[Serializable]
internal sealed class ToggleFilterPanelAction : FSharpFunc<Unit, Unit>
{
  public FlowSearchResultsViewModel @this;

  public override Unit Invoke(Unit unitVar)
  {
    this.@this.ToggleFilterPanel();
    return null;
  }
}

[Serializable]
[CompilationMapping(SourceConstructFlags.Closure)]
[SpecialName]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal sealed partial class KeyBindingSequence : GeneratedSequenceBase<KeyBinding>
{
  /// <summary>
  /// Sequence of the view's key bindings, which yields a single binding of Ctrl+O to
  /// ToggleFilterPanelCommand.
  /// </summary>
  public FlowSearchResultsViewModel @this;

  /// <summary>
  /// State of the sequence: 0 not started, 1 binding yielded, 2 finished.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int pc;

  /// <summary>
  /// Item most recently produced; set back to null when the sequence ends.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public KeyBinding current;

  [DebuggerNonUserCode]
  internal KeyBindingSequence(FlowSearchResultsViewModel @this, int pc, KeyBinding current)
  {
    this.@this = @this;
    this.pc = pc;
    this.current = current;
  }

  /// <summary>
  /// Returns 1 when an item is ready in current and 0 when the sequence is done; next is never set
  /// here.
  /// </summary>
  public override int GenerateNext(ref IEnumerable<KeyBinding> next)
  {
    switch (pc)
    {
      // Call after the binding was yielded: mark the sequence finished and fall through to the
      // end.
      case 1:
        this.pc = 2;
        break;
      
      case 2:
        break;
      
      // First call, state 0: build and yield the binding.
      default:
        this.pc = 1;
        
        // Ctrl+O runs the view model's ToggleFilterPanelCommand.
        KeyBinding item = new KeyBinding((ICommand)this.@this.ToggleFilterPanelCommand, Key.O, ModifierKeys.Control);
        
        // The command parameter is a Binding object whose source is the nearest ancestor of type
        // Window.
        Binding binding = new Binding();
        
        RelativeSource relativeSource = new RelativeSource();
        
        relativeSource.AncestorType = typeof (Window);
        binding.RelativeSource = relativeSource;
        
        item.CommandParameter = binding;
        
        this.current = item;
        return 1;
    }
    // End of sequence: clear current and report that no items remain.
    this.current = null;
    return 0;
  }

  /// <summary>
  /// Closing marks the sequence finished, so a later GenerateNext yields nothing.
  /// </summary>
  public override void Close()
  {
    this.pc = 2;
  }

  /// <summary>
  /// Returns false in every state.
  /// </summary>
  public override bool CheckClose
  {
    get
    {
      switch (pc)
      {
        case 0:
        case 2:
          return false;
        case 1:
          break;
      }
      return false;
    }
  }

  public override KeyBinding LastGenerated
  {
    [DebuggerNonUserCode]
    get
    {
      return this.current;
    }
  }

  /// <summary>
  /// Each enumeration gets a new instance in state 0 with no current item, so the sequence can be
  /// walked again.
  /// </summary>
  [DebuggerNonUserCode]
  public override IEnumerator<KeyBinding> GetFreshEnumerator()
  {
    return new KeyBindingSequence(this.@this, 0, null);
  }
}

/// <summary>
/// Teardown action bound to one results view model.
/// </summary>
[Serializable]
internal sealed class ViewModelCapture : FSharpFunc<Unit, Unit>
{
  /// <summary>
  /// The view model whose subscriptions, store tokens, tracker entry and filter are released.
  /// </summary>
  public FlowSearchResultsViewModel viewModel;

  [DebuggerNonUserCode]
  internal ViewModelCapture(FlowSearchResultsViewModel viewModel)
  {
    this.viewModel = viewModel;
  }

  /// <summary>
  /// The view's teardown: subscriptions go before the shared store, tracker and filter are
  /// released, so no handler runs against state that is half torn down.
  /// </summary>
  public override Unit Invoke(Unit unitVar0)
  {
    this.viewModel.ClearSubscriptions();
    // Tokens are looked up by the view model's forest and the tracker entry by its scenario, so
    // both must still be set when this runs.
    UniqueTreeDataStore.Instance.RemoveTokensOf(this.viewModel.forest);
    FlowBrowserTracker.Remove(this.viewModel.searchOptions.Scenario);
    this.viewModel.filter.Cleanup();
    return null;
  }
}
    }
}
