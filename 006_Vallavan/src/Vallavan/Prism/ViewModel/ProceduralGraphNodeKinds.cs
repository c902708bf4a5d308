/*
 * Defines the procedural graph's flow-node view models: one sealed class per node kind, each with
 * a fixed Label, plus an unknown kind that keeps whatever label it is built with. Every kind is
 * built through NamedProceduralGraphNodeViewModel's constructor. That constructor calls InitNode
 * with isFlowNode set to true, then stores the name and the optional local key. InitNode writes
 * the graph into two fields, the node's own and the one reached through the entity base type.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;

public abstract partial class ProceduralGraphNodeViewModel
{
  /// <summary>Sets what every node kind carries: its graph (both graph fields), its id and whether
  /// it is a flow node.</summary>
  private protected void InitNode( ProceduralGraphViewModel graph, int nodeId, bool isFlowNode )
  {
    // Both assignments are needed: the cast reaches the graph field declared on
    // ProceduralGraphEntityViewModel, which the plain assignment does not set.
    this.graph = graph;
    ((ProceduralGraphEntityViewModel)this).graph = graph;
    this.nodeId = nodeId;
    this.isFlowNode = isFlowNode;
  }
}

/// <summary>A flow node with a name and, where the graph gives one, the key of its declaration
/// within its object.</summary>
[Serializable]
public abstract class NamedProceduralGraphNodeViewModel : ProceduralGraphNodeViewModel
{
  internal string? name;
  /// <summary>
  /// Null means the declaration has no key; static method and unknown nodes always pass null here.
  /// </summary>
  internal FSharpOption<int>? localKey;

  private protected NamedProceduralGraphNodeViewModel( ProceduralGraphViewModel graph, int nodeId, string? name, FSharpOption<int>? localKey )
  {
    // isFlowNode is always true here, so every kind derived from this class counts as a flow node.
    InitNode( graph, nodeId, true );
    this.name = name;
    this.localKey = localKey;
  }

  public override string? Name => name;

  public FSharpOption<int>? LocalKey => localKey;
}

[Serializable]
public sealed class ProcedureProceduralGraphNodeViewModel : NamedProceduralGraphNodeViewModel
{
  /// <summary>
  /// Only the constructor sets this; nothing in this class changes it afterwards.
  /// </summary>
  internal bool isPublisher;

  public ProcedureProceduralGraphNodeViewModel( ProceduralGraphViewModel graph, int nodeId, string? name, bool isPublisher, FSharpOption<int>? localKey )
    : base( graph, nodeId, name, localKey ) => this.isPublisher = isPublisher;

  /// <summary>The procedure publishes an event (drawn as an event publisher).</summary>
  public bool IsPublisher => isPublisher;

  /// <summary>
  /// ProcedureNode is among the labels the Procedure pattern accepts, so these nodes classify as
  /// procedures.
  /// </summary>
  public override NodeLabel Label => NodeLabel.ProcedureNode;
}

[Serializable]
public sealed class TriggerProceduralGraphNodeViewModel : NamedProceduralGraphNodeViewModel
{
  public TriggerProceduralGraphNodeViewModel( ProceduralGraphViewModel graph, int nodeId, string? name, FSharpOption<int>? localKey )
    : base( graph, nodeId, name, localKey ) { }

  /// <summary>
  /// TriggerNode is among the labels the Trigger pattern accepts.
  /// </summary>
  public override NodeLabel Label => NodeLabel.TriggerNode;
}

[Serializable]
public sealed class StaticMethodProceduralGraphNodeViewModel : NamedProceduralGraphNodeViewModel
{
  /// <summary>
  /// No local key parameter: the base always receives null for this kind.
  /// </summary>
  public StaticMethodProceduralGraphNodeViewModel( ProceduralGraphViewModel graph, int nodeId, string? name )
    : base( graph, nodeId, name, null ) { }

  /// <summary>
  /// ControlTriggerMethod is the only label the StaticMethod pattern accepts.
  /// </summary>
  public override NodeLabel Label => NodeLabel.ControlTriggerMethod;
}

[Serializable]
public sealed class QueryDataItemProceduralGraphNodeViewModel : NamedProceduralGraphNodeViewModel
{
  public QueryDataItemProceduralGraphNodeViewModel( ProceduralGraphViewModel graph, int nodeId, string? name, FSharpOption<int>? localKey )
    : base( graph, nodeId, name, localKey ) { }

  /// <summary>
  /// QueryDataItem is among the labels the QueryDataItem pattern accepts.
  /// </summary>
  public override NodeLabel Label => NodeLabel.QueryDataItem;
}

[Serializable]
public sealed class PagePartControlProceduralGraphNodeViewModel : NamedProceduralGraphNodeViewModel
{
  public PagePartControlProceduralGraphNodeViewModel( ProceduralGraphViewModel graph, int nodeId, string? name, FSharpOption<int>? localKey )
    : base( graph, nodeId, name, localKey ) { }

  /// <summary>
  /// PagePartControl is among the labels the PagePartControl pattern accepts.
  /// </summary>
  public override NodeLabel Label => NodeLabel.PagePartControl;
}

[Serializable]
public sealed class PropertyProceduralGraphNodeViewModel : NamedProceduralGraphNodeViewModel
{
  public PropertyProceduralGraphNodeViewModel( ProceduralGraphViewModel graph, int nodeId, string? name, FSharpOption<int>? localKey )
    : base( graph, nodeId, name, localKey ) { }

  /// <summary>
  /// Property is the only label the PropertyGetter pattern accepts.
  /// </summary>
  public override NodeLabel Label => NodeLabel.Property;
}

/// <summary>A flow node whose label matches none of the kinds; it keeps its raw label.</summary>
[Serializable]
public sealed class UnknownProceduralGraphNodeViewModel : NamedProceduralGraphNodeViewModel
{
  internal NodeLabel label;

  public UnknownProceduralGraphNodeViewModel( ProceduralGraphViewModel graph, int nodeId, NodeLabel label, string? name )
    : base( graph, nodeId, name, null ) => this.label = label;

  public override NodeLabel Label => label;
}
