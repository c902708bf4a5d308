/*
 * Maps MSAGL viewer objects back to the graph view models kept in their user data, and turns a
 * forest of graph nodes into a flat array of node view models. translateForestFlat goes through
 * forest.Nodes.Values once. For each node it picks a concrete view model by testing the node label
 * against flow patterns in a fixed order, then adds the object symbol and the unexplored out-flow
 * count, and finally returns an immutable array. The internal class builds F# function objects
 * bound to one graph view model, and formats node labels with markers for hidden flow.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;

namespace Vallavan.Prism.ViewModel
{
    public static class VisualGraphActivePatterns
    {
        public static FSharpValueOption<ProceduralGraphNodeViewModel> TryGetNodeViewModel(Microsoft.Msagl.Drawing.IViewerObject viewerObject)
        {
            // Returns ValueNone both when tryViewerUserData yields nothing and when the object behind it is some
            // other view-model type.
            FSharpValueOption<object> msaglObject = Vallavan.Prism.Msagl.MsaglActivePatterns.tryViewerUserData(viewerObject);
            if (msaglObject.IsSome && msaglObject.Item is ProceduralGraphNodeViewModel node)
            {
                return FSharpValueOption<ProceduralGraphNodeViewModel>.NewValueSome(node);
            }
            return FSharpValueOption<ProceduralGraphNodeViewModel>.ValueNone;
        }

        /// <summary>
        /// Works like TryGetNodeViewModel. It yields ValueNone when there is no user data or when
        /// the user data is not an edge view model.
        /// </summary>
        public static FSharpValueOption<ProceduralGraphEdgeViewModel> TryGetEdgeViewModel(Microsoft.Msagl.Drawing.IViewerObject viewerObject)
        {
            FSharpValueOption<object> msaglObject = Vallavan.Prism.Msagl.MsaglActivePatterns.tryViewerUserData(viewerObject);
            if (msaglObject.IsSome && msaglObject.Item is ProceduralGraphEdgeViewModel edge)
            {
                return FSharpValueOption<ProceduralGraphEdgeViewModel>.NewValueSome(edge);
            }
            return FSharpValueOption<ProceduralGraphEdgeViewModel>.ValueNone;
        }

        /// <summary>
        /// Uses the same type test as the node and edge lookups, so a viewer object whose user data
        /// is a node or an edge gives ValueNone here unless that view model is also a
        /// ProceduralGraphEntityViewModel.
        /// </summary>
        public static FSharpValueOption<ProceduralGraphEntityViewModel> TryGetEntityViewModel(Microsoft.Msagl.Drawing.IViewerObject viewerObject)
        {
            FSharpValueOption<object> msaglObject = Vallavan.Prism.Msagl.MsaglActivePatterns.tryViewerUserData(viewerObject);
            if (msaglObject.IsSome && msaglObject.Item is ProceduralGraphEntityViewModel entity)
            {
                return FSharpValueOption<ProceduralGraphEntityViewModel>.NewValueSome(entity);
            }
            return FSharpValueOption<ProceduralGraphEntityViewModel>.ValueNone;
        }

        /// <summary>
        /// Builds on TryGetEntityViewModel and returns only EntityId as an untyped object, so
        /// callers can compare ids without knowing the view-model type.
        /// </summary>
        public static FSharpValueOption<object> TryGetEntityId(Microsoft.Msagl.Drawing.IViewerObject viewerObject)
        {
            FSharpValueOption<ProceduralGraphEntityViewModel> entityOption = TryGetEntityViewModel(viewerObject);
            if (entityOption.IsSome)
            {
                ProceduralGraphEntityViewModel entity = entityOption.Item;
                return FSharpValueOption<object>.NewValueSome(entity.EntityId);
            }
            return FSharpValueOption<object>.ValueNone;
        }
    }

    [RequireQualifiedAccess]
    public static partial class ProceduralCodeGraph
    {
        /// <summary>
        /// The result can hold fewer items than forest.Nodes. Generic nodes whose isFlowNode is
        /// false, and any other GraphNode case, hit the default branch and are skipped.
        /// </summary>
        public static ImmutableArray<ProceduralGraphNodeViewModel> translateForestFlat(ProceduralGraphViewModel proceduralGraph, Forest<int, GraphNode> forest, FSharpMap<int, int> unexplored)
        {
            var symbols = proceduralGraph.Context.Workspace.Symbols;
            var concreteNodes = new List<ProceduralGraphNodeViewModel>();

            foreach (var node in forest.Nodes.Values)
            {
                ProceduralGraphNodeViewModel nodeModel;
                int nodeId;

                switch (node)
                {
                    case GraphNode.Generic { isFlowNode: true } generic:
                    {
                        nodeId = generic.nodeId;
                        var nodeLabel = generic.label;
                        // Turns the value option into an FSharpOption, where null stands for None,
                        // because the node view-model constructors take that form.
                        var localKey = generic.localKey.IsSome ? FSharpOption<int>.Some(generic.localKey.Item) : null;
                        var name = generic.name.IsSome ? generic.name.Item : null;
                        // A missing isPublisher counts as false.
                        var isPublisher = generic.isPublisher.IsSome && generic.isPublisher.Item;

                        // The first pattern that matches wins. A label that would match several
                        // patterns becomes the earliest one in this chain, so changing the order
                        // changes which view model is built.
                        if (ProceduralFlowPattern.Procedure(nodeLabel) != null)
                        {
                            nodeModel = new ProcedureProceduralGraphNodeViewModel(proceduralGraph, nodeId, name, isPublisher, localKey);
                        }
                        else if (ProceduralFlowPattern.Trigger(nodeLabel) != null)
                        {
                            nodeModel = new TriggerProceduralGraphNodeViewModel(proceduralGraph, nodeId, name, localKey);
                        }
                        else if (ProceduralFlowPattern.StaticMethod(nodeLabel) != null)
                        {
                            nodeModel = new StaticMethodProceduralGraphNodeViewModel(proceduralGraph, nodeId, name);
                        }
                        else if (ProceduralFlowPattern.QueryDataItem(nodeLabel) != null)
                        {
                            nodeModel = new QueryDataItemProceduralGraphNodeViewModel(proceduralGraph, nodeId, name, localKey);
                        }
                        else if (ProceduralFlowPattern.PagePartControl(nodeLabel) != null)
                        {
                            nodeModel = new PagePartControlProceduralGraphNodeViewModel(proceduralGraph, nodeId, name, localKey);
                        }
                        else if (ProceduralFlowPattern.PropertyGetter(nodeLabel) != null)
                        {
                            nodeModel = new PropertyProceduralGraphNodeViewModel(proceduralGraph, nodeId, name, localKey);
                        }
                        else if (ProceduralFlowPattern.DispatchMethod(nodeLabel) != null)
                        {
                            nodeModel = new DispatchProceduralGraphNodeViewModel(proceduralGraph, nodeId, nodeLabel);
                        }
                        else
                        {
                            // Labels that match no pattern still produce a node, so no flow node
                            // is dropped.
                            nodeModel = new UnknownProceduralGraphNodeViewModel(proceduralGraph, nodeId, nodeLabel, name);
                        }
                        break;
                    }

                    // Runtime node (non-flow): always dispatch
                    case GraphNode.Runtime runtime:
                        nodeId = runtime.nodeId;
                        nodeModel = new DispatchProceduralGraphNodeViewModel(proceduralGraph, nodeId, runtime.label);
                        break;

                    default:
                        continue;
                }

                // Object symbol

                var objectSymbol = tryObjectSymbol(forest, symbols, node);
                if (objectSymbol.IsSome)
                {
                    // The field is written through Set with its property name rather than by plain
                    // assignment.
                    nodeModel.Set<int?>(ref nodeModel.objectSymbol, objectSymbol.Item, "ObjectSymbol");
                }

                // UnexploredOutFlowCount

                var unexploredCount = ((IDictionary<int, int>)unexplored).TryGetValue(nodeId, out var count) ? count : 0;
                nodeModel.Set<int>(ref nodeModel.unexploredOutFlowCount, unexploredCount, "UnexploredOutFlowCount");

                concreteNodes.Add(nodeModel);
            }

            // Copies the list into an immutable array in the same order as forest.Nodes.Values.
            return ImmutableArray.CreateRange(concreteNodes);
        }
    }
}

namespace Vallavan.Prism.ViewModel.Internal
{
    internal static class ProceduralCodeGraph
    {
        /// <summary>
        /// Each factory captures the given graph view model in an F# function object. Filters
        /// return bool and handlers return Unit, so they can be passed to F# code as plain
        /// functions.
        /// </summary>
        internal static FSharpFunc<T, bool> CreateFirstFilter<T>(Vallavan.Prism.ViewModel.ProceduralGraphViewModel proceduralGraph) => new h.ae.ProceduralCodeGraph.CanLesserDepthLimit<T>(proceduralGraph);
        internal static FSharpFunc<T, Unit> CreateFirstHandler<T>(Vallavan.Prism.ViewModel.ProceduralGraphViewModel proceduralGraph) => new h.ae.ProceduralCodeGraph.LesserDepthLimit<T>(proceduralGraph);
        internal static FSharpFunc<T, bool> CreateSecondFilter<T>(Vallavan.Prism.ViewModel.ProceduralGraphViewModel proceduralGraph) => new h.ae.ProceduralCodeGraph.CanGreaterDepthLimit<T>(proceduralGraph);
        internal static FSharpFunc<T, Unit> CreateSecondHandler<T>(Vallavan.Prism.ViewModel.ProceduralGraphViewModel proceduralGraph) => new h.ae.ProceduralCodeGraph.GreaterDepthLimit<T>(proceduralGraph);
        internal static FSharpFunc<T, Unit> CreateThirdHandler<T>(Vallavan.Prism.ViewModel.ProceduralGraphViewModel proceduralGraph) => new h.ae.ProceduralCodeGraph.ResetGraph<T>(proceduralGraph);
        internal static FSharpFunc<T, Unit> CreateFourthHandler<T>(Vallavan.Prism.ViewModel.ProceduralGraphViewModel proceduralGraph) => new h.ae.ProceduralCodeGraph.SaveGraphToPngFile<T>(proceduralGraph);
        /// <summary>
        /// Delay wraps the work in an async, so nothing opens until the caller starts or awaits it.
        /// </summary>
        internal static Microsoft.FSharp.Control.FSharpAsync<Unit> OpenLinkAsync(Vallavan.Prism.ViewModel.ProceduralGraphViewModel proceduralGraph, Vallavan.Semantics.Link link) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new h.ae.ProceduralCodeGraph.OpenLinkInWorkspace(proceduralGraph, link));

        /// <summary>
        /// Builds the display text of a node. name comes first, and a fallback is used when name is
        /// empty or only whitespace.
        /// </summary>
        internal static string FormatNodeLabel(Vallavan.Prism.ViewModel.ProceduralGraphNodeViewModel node, string name)
        {
            // The fallback is nodeId, formatted with the invariant culture, and the label in
            // brackets. For example, node 7 with label L and no name gives "[7: L]".
            var displayName = string.IsNullOrWhiteSpace(name)
                ? string.Concat("[", node.nodeId.ToString((string)null, CultureInfo.InvariantCulture), ": ", node.Label.ToString(), "]")
                : name;

            // A leading ⁺ marks in-flow that is hidden.
            var hasHiddenInFlow = node.hasHiddenInFlow ? "⁺" : "";
            // A trailing ⁺ appears when out-flow is hidden or when the node still has unexplored
            // out-flow. For example, hasHiddenInFlow true, name "Foo" and unexploredOutFlowCount 3
            // give "⁺Foo⁺", while a count of 0 and no hidden out-flow leave the end bare.
            var hasHiddenOutFlow = node.hasHiddenOutFlow || node.unexploredOutFlowCount > 0 ? "⁺" : "";

            return string.Concat(hasHiddenInFlow, displayName, hasHiddenOutFlow);
        }
    }
}
