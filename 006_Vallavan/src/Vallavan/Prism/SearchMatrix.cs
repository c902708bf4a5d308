/*
 * Resolves which search feature, if any, applies to a graph node label paired with a search kind,
 * and reads boolean properties from object symbol index nodes. tryFeature, tryEventFeature,
 * tryMemberFeature and tryElementFeature are each a single chain of conditional expressions whose
 * last branch calls the next helper, so a pair is tested against every earlier branch before a
 * later helper sees it. Usages pairs build a feature with a null second argument directly, while
 * flow pairs go through proceduralSearchFeature or dataFlowSearchFeature. TryGetBooleanProperty
 * stands apart from the chain: it looks up a named property and returns its flag only for the
 * boolean case.
 */
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    [CompilationMapping(SourceConstructFlags.Module)]
    [RequireQualifiedAccess]
    public static partial class SearchMatrix
    {
        /// <summary>
        /// First match wins, and None is null here, so a null result means "no feature". Kinds that
        /// a label does not support return null on purpose so the lookup stops there instead of
        /// falling through to the helper chain. Any pair not matched falls through tryEventFeature,
        /// then tryMemberFeature, then tryElementFeature, then tryDeclarationFeature, and ends as None. The database trigger
        /// event pair with OutboundProceduralFlowGraph is not tested here; tryEventFeature handles
        /// it, so moving that branch changes nothing as long as the chain stays intact.
        /// </summary>
        public static FSharpOption<SearchFeature> tryFeature(
            NodeLabel label,
            SearchKind searchKind) =>

            // ProcedureNode
            label == NodeLabel.ProcedureNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindProcedureUsages, null))
            : label == NodeLabel.ProcedureNode && searchKind == SearchKind.InboundProceduralFlow
                ? proceduralSearchFeature(PrismFeature.FindInboundFlowToProcedure)
            : label == NodeLabel.ProcedureNode && searchKind == SearchKind.OutboundProceduralFlow
                ? proceduralSearchFeature(PrismFeature.FindOutboundFlowFromProcedure)
            : label == NodeLabel.ProcedureNode && searchKind == SearchKind.InboundProceduralFlowGraph
                ? proceduralSearchFeature(PrismFeature.ShowInboundProceduralFlowGraph)
            : label == NodeLabel.ProcedureNode && searchKind == SearchKind.OutboundProceduralFlowGraph
                ? proceduralSearchFeature(PrismFeature.ShowOutboundProceduralFlowGraph)

            // TriggerNode
            : label == NodeLabel.TriggerNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindTriggerUsages, null))
            : label == NodeLabel.TriggerNode && searchKind == SearchKind.InboundProceduralFlow
                ? proceduralSearchFeature(PrismFeature.FindInboundFlowToTrigger)
            : label == NodeLabel.TriggerNode && searchKind == SearchKind.OutboundProceduralFlow
                ? proceduralSearchFeature(PrismFeature.FindOutboundFlowFromTrigger)
            : label == NodeLabel.TriggerNode && searchKind == SearchKind.InboundProceduralFlowGraph
                ? proceduralSearchFeature(PrismFeature.ShowInboundProceduralFlowGraph)
            : label == NodeLabel.TriggerNode && searchKind == SearchKind.OutboundProceduralFlowGraph
                ? proceduralSearchFeature(PrismFeature.ShowOutboundProceduralFlowGraph)

            // ParameterNode
            : label == NodeLabel.ParameterNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindParameterUsages, null))
            : label == NodeLabel.ParameterNode && searchKind == SearchKind.InboundProceduralFlow
                ? dataFlowSearchFeature(PrismFeature.FindInboundFlowToParameter)
            // ParameterNode: OutboundProceduralFlow / graphs not supported
            : label == NodeLabel.ParameterNode
               && (searchKind == SearchKind.OutboundProceduralFlow
                   || searchKind == SearchKind.InboundProceduralFlowGraph
                   || searchKind == SearchKind.OutboundProceduralFlowGraph)
                ? null

            // ReturnNode
            : label == NodeLabel.ReturnNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindReturnUsages, null))
            : label == NodeLabel.ReturnNode && searchKind == SearchKind.InboundProceduralFlow
                ? dataFlowSearchFeature(PrismFeature.FindInboundFlowToReturn)
            // ReturnNode: OutboundProceduralFlow / graphs not supported
            : label == NodeLabel.ReturnNode
               && (searchKind == SearchKind.OutboundProceduralFlow
                   || searchKind == SearchKind.InboundProceduralFlowGraph
                   || searchKind == SearchKind.OutboundProceduralFlowGraph)
                ? null

            // VariableNode
            : label == NodeLabel.VariableNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindVariableUsages, null))
            : label == NodeLabel.VariableNode && searchKind == SearchKind.InboundProceduralFlow
                ? dataFlowSearchFeature(PrismFeature.FindInboundFlowToVariable)
            // VariableNode: OutboundProceduralFlow / graphs not supported
            : label == NodeLabel.VariableNode
               && (searchKind == SearchKind.OutboundProceduralFlow
                   || searchKind == SearchKind.InboundProceduralFlowGraph
                   || searchKind == SearchKind.OutboundProceduralFlowGraph)
                ? null

            // TextConstantNode
            : label == NodeLabel.TextConstantNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindTextConstantUsages, null))
            : label == NodeLabel.TextConstantNode && searchKind == SearchKind.InboundProceduralFlow
                ? dataFlowSearchFeature(PrismFeature.FindInboundFlowToTextConstant)
            // TextConstantNode: OutboundProceduralFlow / graphs not supported
            : label == NodeLabel.TextConstantNode
               && (searchKind == SearchKind.OutboundProceduralFlow
                   || searchKind == SearchKind.InboundProceduralFlowGraph
                   || searchKind == SearchKind.OutboundProceduralFlowGraph)
                ? null

            // FieldNode
            : label == NodeLabel.FieldNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindFieldUsages, null))
            : label == NodeLabel.FieldNode && searchKind == SearchKind.InboundProceduralFlow
                ? dataFlowSearchFeature(PrismFeature.FindInboundFlowToField)
            // FieldNode: OutboundProceduralFlow / graphs not supported
            : label == NodeLabel.FieldNode
               && (searchKind == SearchKind.OutboundProceduralFlow
                   || searchKind == SearchKind.InboundProceduralFlowGraph
                   || searchKind == SearchKind.OutboundProceduralFlowGraph)
                ? null

            // Object nodes
            : (label == NodeLabel.TableObjectNode
               || label == NodeLabel.TableExtensionObjectNode
               || label == NodeLabel.PageObjectNode
               || label == NodeLabel.PageExtensionObjectNode
               || label == NodeLabel.CodeunitObjectNode
               || label == NodeLabel.ReportObjectNode
               || label == NodeLabel.ReportExtensionObjectNode
               || label == NodeLabel.XmlPortObjectNode
               || label == NodeLabel.QueryObjectNode
               || label == NodeLabel.EnumObjectNode
               || label == NodeLabel.EnumExtensionObjectNode
               || label == NodeLabel.InterfaceObjectNode) && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindObjectUsages, null))

            // Database trigger events
            : DispatchActivePatterns.IsDatabaseTriggerEvent(label) && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindDatabaseTriggerEventUsages, null))
            : DispatchActivePatterns.IsDatabaseTriggerEvent(label) && searchKind == SearchKind.InboundProceduralFlow
                ? proceduralSearchFeature(PrismFeature.FindInboundFlowToDatabaseTriggerEvent)
            : DispatchActivePatterns.IsDatabaseTriggerEvent(label) && searchKind == SearchKind.OutboundProceduralFlow
                ? proceduralSearchFeature(PrismFeature.FindOutboundFlowFromDatabaseTriggerEvent)
            : DispatchActivePatterns.IsDatabaseTriggerEvent(label) && searchKind == SearchKind.InboundProceduralFlowGraph
                ? proceduralSearchFeature(PrismFeature.ShowInboundProceduralFlowGraph)

            : tryEventFeature(searchKind, label, default);

        /// <summary>
        /// Fourth step of the chain. Every branch here serves Usages only; any other search kind on
        /// these labels, and any unknown label, goes on to tryDeclarationFeature.
        /// </summary>
        internal static FSharpOption<SearchFeature> tryElementFeature(
            SearchKind searchKind,
            NodeLabel label,
            Microsoft.FSharp.Core.Unit unitVar) =>

            label == NodeLabel.PageViewNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindPageViewUsages, null))
            : label == NodeLabel.AnalysisViewNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindAnalysisViewUsages, null))
            : label == NodeLabel.QueryDataItemNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindQueryDataItemUsages, null))
            : label == NodeLabel.QueryColumnNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindQueryColumnUsages, null))
            : label == NodeLabel.QueryFilterNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindQueryFilterUsages, null))
            : label == NodeLabel.XmlPortTableElementNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindXmlPortTableElementUsages, null))
            : label == NodeLabel.XmlPortTextElementNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindXmlPortTextElementUsages, null))
            : label == NodeLabel.XmlPortTextAttributeNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindXmlPortTextAttributeUsages, null))
            : label == NodeLabel.DotNetTypeNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindDotNetTypeUsages, null))

            : tryDeclarationFeature(searchKind, label);

        /// <summary>
        /// Third step of the chain, reached from tryEventFeature, handing every unmatched pair to
        /// tryElementFeature. EnumValueNode is the only label here with a flow search, and it uses
        /// the data-flow builder, like parameters and variables in tryFeature; its other three flow
        /// kinds return null, which ends the lookup before tryElementFeature or
        /// tryDeclarationFeature run. For example, EnumValueNode with OutboundProceduralFlowGraph
        /// yields null once it gets here, while EnumValueNode with a kind outside the five tested
        /// falls through. Page controls and user actions are matched by predicate, not a fixed
        /// label, and answer Usages only.
        /// </summary>
        internal static FSharpOption<SearchFeature> tryMemberFeature(
            SearchKind searchKind,
            NodeLabel label,
            Microsoft.FSharp.Core.Unit unitVar) =>

            label == NodeLabel.KeyNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindKeyUsages, null))
            : label == NodeLabel.ReportDataItemNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindReportDataItemUsages, null))
            : label == NodeLabel.ReportColumnNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindReportColumnUsages, null))
            : label == NodeLabel.EnumValueNode && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindEnumValueUsages, null))
            : label == NodeLabel.EnumValueNode && searchKind == SearchKind.InboundProceduralFlow
                ? dataFlowSearchFeature(PrismFeature.FindInboundFlowToEnumValue)
            // (EnumValueNode): OutboundProceduralFlow / graphs not supported
            : label == NodeLabel.EnumValueNode
               && (searchKind == SearchKind.OutboundProceduralFlow
                   || searchKind == SearchKind.InboundProceduralFlowGraph
                   || searchKind == SearchKind.OutboundProceduralFlowGraph)
                ? null
            : NodeLabelActivePatterns.IsPageControl(label) && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindPageControlUsages, null))
            : label.IsUserAction() && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindPageActionUsages, null))

            : tryElementFeature(searchKind, label, default);

        /// <summary>
        /// Second step of the chain, called by tryFeature with default as the unit argument. Its
        /// first branch completes database trigger events: tryFeature answers their Usages and
        /// three flow kinds, so of the five tested kinds only OutboundProceduralFlowGraph is still
        /// open when they arrive, and it maps through proceduralSearchFeature like the others. Page
        /// trigger events get all five kinds in this one place, the graph kinds reusing the Show
        /// features that procedures and triggers use. A page trigger event with
        /// InboundProceduralFlow, unless also a database trigger event, passes every tryFeature
        /// branch and resolves here to FindInboundFlowToPageTriggerEvent.
        /// </summary>
        internal static FSharpOption<SearchFeature> tryEventFeature(
            SearchKind searchKind,
            NodeLabel label,
            Microsoft.FSharp.Core.Unit unitVar) =>

            DispatchActivePatterns.IsDatabaseTriggerEvent(label) && searchKind == SearchKind.OutboundProceduralFlowGraph
                ? proceduralSearchFeature(PrismFeature.ShowOutboundProceduralFlowGraph)

            : DispatchActivePatterns.IsPageTriggerEvent(label) && searchKind == SearchKind.Usages
                ? FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindPageTriggerEventUsages, null))
            : DispatchActivePatterns.IsPageTriggerEvent(label) && searchKind == SearchKind.InboundProceduralFlow
                ? proceduralSearchFeature(PrismFeature.FindInboundFlowToPageTriggerEvent)
            : DispatchActivePatterns.IsPageTriggerEvent(label) && searchKind == SearchKind.OutboundProceduralFlow
                ? proceduralSearchFeature(PrismFeature.FindOutboundFlowFromPageTriggerEvent)
            : DispatchActivePatterns.IsPageTriggerEvent(label) && searchKind == SearchKind.InboundProceduralFlowGraph
                ? proceduralSearchFeature(PrismFeature.ShowInboundProceduralFlowGraph)
            : DispatchActivePatterns.IsPageTriggerEvent(label) && searchKind == SearchKind.OutboundProceduralFlowGraph
                ? proceduralSearchFeature(PrismFeature.ShowOutboundProceduralFlowGraph)

            : tryMemberFeature(searchKind, label, default);
    }

    /// <summary>
    /// AutoOpen lets F# callers use TryGetBooleanProperty without qualifying the module name.
    /// </summary>
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ObjectSymbolIndexNodeExtensions
    {
        /// <summary>
        /// Wraps the node's TryGetProperty lookup so callers get the flag itself rather than the
        /// property node. The argument-count attribute presents the node and the name to F# callers
        /// as two separate curried arguments. A missing property and a property of any other
        /// Property case both give None, so callers cannot tell them apart; a name bound to a
        /// non-boolean property returns None just as an unknown name does. Only a BooleanProperty
        /// produces Some, carrying whichever value it holds.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpOption<bool> TryGetBooleanProperty(ObjectSymbolIndexNode @this, string name)
        {
            // Looks the name up on the node; the result is an F# option whose None is represented
            // as null, so the test below is the only way to detect absence.
            FSharpOption<PropertySymbolNode<SymbolContext>> opt1 = @this.TryGetProperty(name);

            // A null option means the node has no property under this name, and nothing further
            // can be read from it.
            if (!(opt1 != null))
            {
                // The default of FSharpOption<bool> is null, which F# callers see as None.
                return default;
            }
            else
            {
                // Value is read only after the null check, because a None option has no instance
                // to read it from.
                var opt1Value = opt1.Value;

                // Node holds the Property union value for this symbol; its union case, checked
                // next, decides whether a boolean can be returned.
                Vallavan.Syntax.Property property = opt1Value.Node;

                // Type-testing against the nested case class is how C# matches a single F# union
                // case; any other case goes to the else branch.
                if (property is Vallavan.Syntax.Property.BooleanProperty booleanProperty)
                {
                    // Item is a tuple whose second element is the boolean value handed back below;
                    // the first element is not used by this method.
                    var item = booleanProperty.Item;

                    // Wrapping the flag in Some means a property set to false still yields
                    // Some(false), which callers can tell apart from a missing property.
                    return FSharpOption<bool>.Some(item.Item2);
                }
                else
                {
                    // Reached when the name exists but its Property case is something other than
                    // BooleanProperty.
                    return default;
                }
            }
        }
    }
}
