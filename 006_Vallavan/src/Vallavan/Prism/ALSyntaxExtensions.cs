/*
 * Maps syntax-tree page controls, page actions and control/action changes to the outline node
 * types that stand for them. Each method tests the node's case in a fixed order and falls back to
 * a default when nothing matches.
 */
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;

namespace Vallavan.Prism;

/// <summary>
/// Extensions to the abstract syntax that map nodes to the
/// outline node types that represent them.
/// </summary>
public static class ALSyntaxExtensions
{
    /// <summary>
    /// Checks the control flags in order. A group control takes its outline type from its own Kind,
    /// but only if it is also the PageGroupControl case. A group control of any other case, and any
    /// control matching no flag, becomes PageLabel.
    /// </summary>
    public static OutlineNodeTypes OfControlKind(this ConcretePageControl node)
        => node.IsPageLabel ? OutlineNodeTypes.PageLabel :
           node.IsPageField ? OutlineNodeTypes.PageField :
           node.IsPageChartPart ? OutlineNodeTypes.PageChartPart :
           node.IsPageSystemPart ? OutlineNodeTypes.PageSystemPart :
           node.IsPagePart ? OutlineNodeTypes.PagePart :
           node.IsPageUserControl ? OutlineNodeTypes.PageUserControl :
           node.IsPageGroupControl ?
                    node is ConcretePageControl.PageGroupControl x ?
                    OutlineNodeTypes.OfPageGroupKind(x.Kind) : OutlineNodeTypes.PageLabel : OutlineNodeTypes.PageLabel;

    /// <summary>
    /// The first matching flag wins. An action matching none of the six flags is treated as
    /// PageFileUploadAction.
    /// </summary>
    public static OutlineNodeTypes OfActionKind(this ConcretePageAction node)
        => node.IsPageAction ? OutlineNodeTypes.PageAction :
           node.IsPageActionSeparator ? OutlineNodeTypes.PageActionSeparator :
           node.IsPageActionGroup ? OutlineNodeTypes.PageActionGroup :
           node.IsPageActionRef ? OutlineNodeTypes.PageActionRef :
           node.IsPageCustomAction ? OutlineNodeTypes.PageCustomAction :
           node.IsPageSystemAction ? OutlineNodeTypes.PageSystemAction : OutlineNodeTypes.PageFileUploadAction;


    /// <summary>
    /// For Add and Move, the first item of the case's tuple goes into the node-type factory. Modify
    /// and any other case become ModifyControl.
    /// </summary>
    public static OutlineNodeTypes AsRoot(this ConcreteControlChange node) 
        => node switch 
        { 
            ConcreteControlChange.Add x => OutlineNodeTypes.AddControlsTo(x.Item.Item1),
            ConcreteControlChange.Modify => OutlineNodeTypes.ModifyControl,
            ConcreteControlChange.Move x => OutlineNodeTypes.MoveControlsTo(x.Item.Item1), 
            _ => OutlineNodeTypes.ModifyControl 
        };

    /// <summary>
    /// Mirrors the control-change mapping: Add and Move pass the first tuple item to their
    /// factories, and every other case becomes ModifyAction.
    /// </summary>
    public static OutlineNodeTypes AsRoot(this ConcreteActionChange node)
        => node switch 
        { 
            ConcreteActionChange.Add x => OutlineNodeTypes.AddActionsTo(x.Item.Item1),
            ConcreteActionChange.Modify => OutlineNodeTypes.ModifyAction,
            ConcreteActionChange.Move x => OutlineNodeTypes.MoveActionsTo(x.Item.Item1), 
            _ => OutlineNodeTypes.ModifyAction 
        };
}
