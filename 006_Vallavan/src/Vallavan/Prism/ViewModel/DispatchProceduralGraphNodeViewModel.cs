/*
 * A graph node view model whose display text comes from its NodeLabel. The label's text is cached
 * as baseName at construction. Name, Symbol, FormattedName and RimdPlusTriggerCertainty each ask
 * TryCertainty on the label again on every read, and branch on whether a certainty is attached.
 * Without one, Name and FormattedName give baseName unchanged and the other two give null. The
 * Rimd and event-publisher flags hand the label to ProceduralFlowPattern.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
namespace Vallavan.Prism.ViewModel;

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class DispatchProceduralGraphNodeViewModel : ProceduralGraphNodeViewModel
{
    internal NodeLabel label;
    internal string baseName;

    public override NodeLabel Label { get => label; }

    /// <summary>A dispatch node is named by its label (a Runtime node's or a flow label's).</summary>
    public DispatchProceduralGraphNodeViewModel(ProceduralGraphViewModel graph, int nodeId, NodeLabel label)
    {
        // label and baseName are still unset while InitNode runs, since they are assigned only
        // after it returns.
        InitNode(graph, nodeId, false);
        this.label = label;
        // The text is computed once; Name and FormattedName slice this cached string rather than
        // calling ToString again.
        this.baseName = label.ToString();
    }

    /// <summary>
    /// Strips the certainty's word from the end of baseName (the label's name, e.g. "InsertMaybe"):
    /// 4 characters for True, 5 for every other case. A baseName shorter than that throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public override string Name {
        get {
            var triggerCertainty = Vallavan.Graph.NodeLabelClassificationExtensions.TryCertainty(label);
            if (triggerCertainty.IsValueSome) {
                var certainty = triggerCertainty.Item;
                // Worked example: "InsertMaybe" has length 11, Maybe trims 5, and Substring(0, 6)
                // gives "Insert"; "InsertTrue" has length 10, True trims 4, and this also gives
                // "Insert".
                switch (certainty.Tag) {
                    case Certainty.Tags.False:
                        return baseName.Substring(0, baseName.Length - 5);
                    case Certainty.Tags.Maybe:
                        return baseName.Substring(0, baseName.Length - 5);
                    case Certainty.Tags.True:
                        return baseName.Substring(0, baseName.Length - 4);
                    // Any tag beyond the three named cases is trimmed by 5, the same as False and
                    // Maybe.
                    default:
                        return baseName.Substring(0, baseName.Length - 5);
                }
            } else {
                return baseName;
            }
        }
    }

    public string? Symbol {
        get {
            var triggerCertainty = Vallavan.Graph.NodeLabelClassificationExtensions.TryCertainty(label);
            if (triggerCertainty.IsValueSome) {
                var certainty = triggerCertainty.Item;
                // The certainty's text depends on the global
                // PrismSettings.Instance.CertaintyStringKind, read on every get, so changing that
                // setting changes the next result.
                return certainty.ToString(PrismSettings.Instance.CertaintyStringKind);
            } else {
                return null;
            }
        }
    }

    public string FormattedName {
        get {
            var triggerCertainty = Vallavan.Graph.NodeLabelClassificationExtensions.TryCertainty(label);
            if (triggerCertainty.IsValueSome) {
                var certainty = triggerCertainty.Item;
                // With Name "Insert" and a certainty rendered as S, the result is "Insert(S)".
                return Name + "(" + certainty.ToString(PrismSettings.Instance.CertaintyStringKind) + ")";
            } else {
                return Name;
            }
        }
    }

    public bool IsRimd {
        get =>  ProceduralFlowPattern.IsRimd(label);
    }

    public bool IsRimdPlus {
        get => ProceduralFlowPattern.IsRimdPlus(label);
    }

    public System.Nullable<Vallavan.Graph.Certainty> RimdPlusTriggerCertainty {
        get {
            // This is not gated on IsRimdPlus: it yields the label's certainty whenever
            // TryCertainty finds one, and null otherwise.
            var triggerCertainty = Vallavan.Graph.NodeLabelClassificationExtensions.TryCertainty(label);
            if (triggerCertainty.IsValueSome) {
                var certainty = triggerCertainty.Item;
                return new System.Nullable<Vallavan.Graph.Certainty>(certainty);
            } else {
                return null;
            }
        }
    }

    public bool IsEventPublisherDispatch
    {
        get => ProceduralFlowPattern.IsEventPublisherDispatch(label);
    }

}
