/*
 * Abstract base for the node view models of the code graph. Subclasses supply the identity, link,
 * label, visual path, pattern matching and navigation. The base derives the dispatch and Rimd
 * classification from Label and holds flow-layout flags that notify on change. It also builds the
 * shortest-path command from the shared context.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Semantics;
using Vallavan.Workspace;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[AbstractClass]
public abstract partial class GraphDataViewModel : ViewModel
{
  internal IGraphNodeViewModelContext context;
  internal bool isFlowNode;
  internal bool isFlowChild;
  /// <summary>
  /// Nullable, so null leaves the last-sibling state unknown, as distinct from false.
  /// </summary>
  internal bool? isLastSibling;
  internal bool isIncludedStep;

  public abstract int Id { get; }

  public abstract FSharpValueOption<Link> Link { get; }

  public abstract object VisualNodePath { get; }

  public abstract bool NodeMatches(Regex pattern);

  public abstract NodeLabel Label { get; }

  public abstract ICommand NavigateCommand { get; }

  /// <summary>
  /// A dispatch node: a data operation or a raised event (NodeLabelClassification.isDispatch).
  /// </summary>
  public bool IsDispatch
  {
    get
    {
      NodeLabel label = Label;
      return NodeLabelClassification.isDispatch(label);
    }
  }

  public bool IsRimd
  {
    get
    {
      return NodeLabelClassification.isRimd(Label);
    }
  }

  /// <summary>
  /// The base returns null for both step flags; subclasses that track step numbers override them.
  /// </summary>
  public virtual bool? IsFirstStep
  {
    get
    {
      bool? nullable;
      nullable = new bool?();
      return nullable;
    }
  }

  public virtual bool? IsLastStep
  {
    get
    {
      bool? nullable;
      nullable = new bool?();
      return nullable;
    }
  }

  public virtual bool IsEventPublisher
  {
    get
    {
      return false;
    }
  }

  /// <summary>
  /// Built afresh on every read. Each read asks the workspace's active graph service and symbol
  /// index for the scenario's origin node at that moment. That same origin is handed to both the
  /// action and the status check, so the two agree. The command is tied to the FindShortestPath
  /// feature.
  /// </summary>
  public FeatureCommand FindShortestPathCommand
  {
    get
    {
      ICodeGraphService codeGraphService = context.Workspace.ActiveGraphService.Value;
      WorkspaceSymbolIndex symbols = context.Workspace.Symbols;
      FSharpValueOption<int> originNode = context.SearchOptions.Scenario.TryOriginNode(codeGraphService, symbols);
      return FeatureCommand.New(
        Vallavan.License.PrismFeature.FindShortestPath,
        FindShortestPathAction(originNode),
        FSharpOption<FSharpFunc<Object, CommandArgumentStatus>>.Some(
          FindShortestPathStatus(originNode)
          ),
        null,
        null
        );
    }
  }

  public bool? IsLastSibling
  {
    get
    {
      return isLastSibling;
    }
    set
    {
      Set<bool?>(ref isLastSibling, value, "IsLastSibling");
    }
  }

  public bool IsFlowNode
  {
    get
    {
      return isFlowNode;
    }
    set
    {
      Set<Boolean>(ref isFlowNode, value, "IsFlowNode");
    }
  }

  public bool IsFlowChild
  {
    get
    {
      return isFlowChild;
    }
    set
    {
      Set<Boolean>(ref isFlowChild, value, "IsFlowChild");
    }
  }

  public bool IsIncludedStep
  {
    get
    {
      return isIncludedStep;
    }
    set
    {
      Set<Boolean>(ref isIncludedStep, value, "IsIncludedStep");
    }
  }
}
