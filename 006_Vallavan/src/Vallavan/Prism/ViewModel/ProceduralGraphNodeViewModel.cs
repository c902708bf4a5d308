/*
 * View model for one node of a procedural flow graph: it maps the node's label to a visual kind,
 * holds flags for hidden or unexplored flows, and runs flow searches. The public F# async wrappers
 * defer to private Task methods. FindFlowsCoreAsync walks nodes with an explicit stack. A node
 * with a position or with nothing hidden in the search direction is expanded or collapsed, has its
 * flags cleared and is stamped with the graph version, and the walk then resumes at a saved node.
 * Any other node is either backtracked through FindBacktrackTarget or has its calls rolled out.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.License;
using FlowDirection = Vallavan.License.FlowDirection;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[DebuggerDisplay( "{DebuggerDisplay}" )]
public abstract partial class ProceduralGraphNodeViewModel
  : ProceduralGraphEntityViewModel
{
  internal int nodeId;
  internal bool isFlowNode;
  /// <summary>
  /// Hides the base class field of the same name, so code typed as the base class reads a separate
  /// field.
  /// </summary>
  internal new ProceduralGraphViewModel graph;
  /// <summary>
  /// When this has a value, FindFlowsCoreAsync expands or collapses the node instead of rolling out
  /// its flows.
  /// </summary>
  internal int? position;
  internal int? objectSymbol;
  internal bool hasHiddenInFlow;
  internal bool hasHiddenOutFlow;
  internal int unexploredOutFlowCount;

  public int Id => nodeId;

  public bool IsFlowNode => isFlowNode;

  public virtual string? Name => null;

  public override object EntityId => nodeId;

  public override object EntityKind => Label;

  public abstract NodeLabel Label { get; }

  public int? ObjectSymbol
  {
    get => objectSymbol;
    set => Set(ref objectSymbol, value);
  }

  public int? Position => position;

  public VisualFlowNodeKind VisualKind
  {
    get {
      // Patterns are tried in order and the first match wins; a label matching none of them gives
      // Unknown.
      switch ( Label )
      {
      case var label when ProceduralFlowPattern.Procedure( label ) is not null:
      {
        // This cast assumes a label matching Procedure belongs to this subclass; any other
        // instance throws InvalidCastException.
        var node = (ProcedureProceduralGraphNodeViewModel)this;
        return node.IsPublisher
          ? VisualFlowNodeKind.ProcedureIsEventPublisher
          : VisualFlowNodeKind.Procedure;
      }

      case var label when ProceduralFlowPattern.DispatchMethod( label ) is not null:
      {
        var node = (DispatchProceduralGraphNodeViewModel)this;
        return node.IsEventPublisherDispatch
          ? VisualFlowNodeKind.DispatchIsEventPublisher
          : VisualFlowNodeKind.Dispatch;
      }

      case var label when ProceduralFlowPattern.Trigger( label ) is not null:
        return VisualFlowNodeKind.Trigger;

      case var label when ProceduralFlowPattern.StaticMethod( label ) is not null:
        return VisualFlowNodeKind.StaticMethod;

      case var label when ProceduralFlowPattern.QueryDataItem( label ) is not null:
        return VisualFlowNodeKind.QueryDataItem;

      case var label when ProceduralFlowPattern.PagePartControl( label ) is not null:
        return VisualFlowNodeKind.PagePartControl;

      case var label when ProceduralFlowPattern.PropertyGetter( label ) is not null:
        return VisualFlowNodeKind.Property;
      }
      return VisualFlowNodeKind.Unknown;
    }
  }

  public bool HasHiddenInFlow
  {
    get => hasHiddenInFlow;
    set => Set(ref hasHiddenInFlow, value);
  }

  public bool HasHiddenOutFlow
  {
    get => hasHiddenOutFlow;
    set => Set(ref hasHiddenOutFlow, value);
  }

  public int UnexploredOutFlowCount
  {
    get => unexploredOutFlowCount;
    set => Set(ref unexploredOutFlowCount, value);
  }

  /// <summary>
  /// When NullOrEmpty matches, the name is unusable and the invariant-culture id is shown instead,
  /// e.g. node 12 with a null name gives "12: " plus the label.
  /// </summary>
  public string DebuggerDisplay
    => IntrinsicStringActivePatterns.NullOrEmpty( Name ).IsSome
      ? $"{nodeId.ToString( CultureInfo.InvariantCulture )}: {Label}"
      : $"{Name}: {Label}";

  /// <summary>
  /// Delay holds off creating the task until the async runs, so each run starts a new search.
  /// </summary>
  public FSharpAsync<Unit> FindFlowsAsync( FlowDirection direction )
    => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
      FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>( _ => FSharpAsync.AwaitTask( FindFlowsCoreAsync( direction ) ) ) );

  public FSharpAsync<Unit> FindShortestPathToAsync( ProceduralGraphNodeViewModel originNode )
    => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
      FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>( _ => FSharpAsync.AwaitTask( FindShortestPathToCoreAsync( originNode ) ) ) );

  public FSharpAsync<ImmutableArray<int>> FindShortestPathNodesAsync( int originNodeId, FlowDirection direction )
    => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
      FuncConvert.FromFunc<Unit, FSharpAsync<ImmutableArray<int>>>( _ => FSharpAsync.AwaitTask( FindShortestPathNodesCoreAsync( originNodeId, direction ) ) ) );

  private async Task FindFlowsCoreAsync( FlowDirection direction )
  {
    const int RELATED_FLOWS_STACK_START_SIZE = 100;
    // Holds ids of nodes to return to after the node above them in the walk is finished.
    var previousHiddenEntities = new Stack<int>( RELATED_FLOWS_STACK_START_SIZE );
    var heNodesStack = new Stack<ProceduralGraphNodeViewModel>( RELATED_FLOWS_STACK_START_SIZE );

    heNodesStack.Push( this );

    while( heNodesStack.Count > 0 )
    {
      var currentNode = heNodesStack.Pop();

      // If all currentNode callSites are collapsed and marked handled,
      // the tree is backtracked to the caller.
      if( (direction == FlowDirection.Inward
        ? !currentNode.hasHiddenInFlow
        : !currentNode.hasHiddenOutFlow)
        || currentNode.position.HasValue )
      {
        // Passes true for an inward search and false for an outward one.
        if( currentNode.position.HasValue )
          graph.Visualizer.ViewModel.ExpandOrCollapseEntity( currentNode, direction == FlowDirection.Inward );

        currentNode.hasHiddenInFlow = false;
        // A trigger keeps its hidden out-flow flag set even after being handled.
        currentNode.hasHiddenOutFlow = currentNode is TriggerProceduralGraphNodeViewModel;
        currentNode.Version = graph.Version;

        // Resumes at the most recently saved node; with nothing saved, the loop drains whatever
        // remains on the node stack.
        if( previousHiddenEntities.Count != 0 )
        {
          int previousNodeId = previousHiddenEntities.Pop();
          heNodesStack.Push( graph.FindNode( previousNodeId ) );
        }

        continue;
      }

      // A node with a backtrack target is never rolled out on this pass, even if the push below
      // was skipped.
      if( TryBacktrackReExploring( currentNode ) )
        continue;

      switch( direction )
      {
      case FlowDirection.Inward:
        await currentNode.RollOutAllCallingFlows();
        break;

      case FlowDirection.Outward:
        await currentNode.RollOutAllCalls();
        break;

      default:
        // Only Inward and Outward are handled; any other value aborts the search.
        throw new NotSupportedException();
      }

      // With nothing saved to return to, a single rollout ends the walk, e.g. a start node with no
      // backtrack target is rolled out once and the loop stops.
      if( previousHiddenEntities.Count == 0 )
        break;
    }

    // Shares both stacks with the loop above, so pushes here change what the loop pops next.
    bool TryBacktrackReExploring( ProceduralGraphNodeViewModel current )
    {
      var nav = graph.HostControl.ViewModel.Registry.Nav;

      var backtrack = FindBacktrackTarget(
        graph, previousHiddenEntities, current );

      if( backtrack is (int nodeId, int parentId) )
      {
        // Dedupe push: if a prior search from a different origin has already
        // collapsed this previous node, pushing it onto the heNodes stack
        // would cause it to be re-expanded, undoing the earlier search's
        // work and causing the two origins to race each other across
        // shared ancestors. Skip the push and let the loop continue
        // draining the parent chain.
        if( !nav.IsNodeExpanded( nodeId ) )
        {
          // Pushing the node and saving the parent id means the parent is revisited once this node
          // has been handled.
          heNodesStack.Push( graph.FindNode( nodeId ) );
          previousHiddenEntities.Push( parentId );
        }
      }

      // True whenever a target was found, whether or not anything was pushed.
      return backtrack is not null;
    }
  }
}

/// <summary>
/// Visual categories chosen by VisualKind; the two publisher variants apply only to procedure and
/// dispatch nodes.
/// </summary>
public enum VisualFlowNodeKind
{
  Procedure,
  ProcedureIsEventPublisher,
  Trigger,
  StaticMethod,
  QueryDataItem,
  PagePartControl,
  Property,
  Dispatch,
  DispatchIsEventPublisher,
  Unknown
}
