namespace Vallavan.Prism.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.Graph;
    using Vallavan.Index.Symbol;
    using Vallavan.Semantics;
    using Vallavan.Syntax;
    using Vallavan.Workspace;

    public static partial class GraphNodeViewModelTranslation
    {
        /// <summary>
        /// The tree of a shortest path: as translateForest, and each flow node is a step, numbered
        /// from 1 in the order the tree shows them; every step knows the path's step count.
        /// </summary>
        public static ImmutableArray<TreeNodeView<GraphDataViewModel>> translateShortestPathForest(IGraphNodeViewModelContext graphNodeContext, Forest<int, GraphNode> forest, FSharpOption<IReadOnlyDictionary<int, object>> descriptors)
        {
            var items = translateForest(graphNodeContext, forest, descriptors);
            var steps = new List<GenericGraphDataViewModel>();
            foreach (var item in items)
                collectSteps(item, steps);
            var total = FuncConvert.FromFunc<Unit, int>(_ => steps.Count);
            for (int i = 0; i < steps.Count; i++)
            {
                steps[i].stepNumber = FSharpValueOption<int>.NewValueSome(i + 1);
                steps[i].stepTotal = FSharpValueOption<FSharpFunc<Unit, int>>.NewValueSome(total);
                steps[i].isIncludedStep = true;
            }
            return items;
        }

        static void collectSteps(TreeNodeView<GraphDataViewModel> item, List<GenericGraphDataViewModel> steps)
        {
            if (item.Data is GenericGraphDataViewModel generic && generic.isFlowNode)
                steps.Add(generic);
            foreach (var child in item.Children)
                collectSteps(child, steps);
        }

        /// <summary>
        /// Roots sort modules first, then objects, runtime and other nodes (the node's case); the
        /// sort is stable, so nodes of one case keep the forest's order.
        /// </summary>
        internal static int treeSortKey(Forest<int, GraphNode> forest, WorkspaceSymbolIndex symbols, int nodeId)
            => forest.Nodes.TryGetValue(nodeId, out var node) ? node.Tag : int.MaxValue;

        /// <summary>
        /// The item of one node and, below it, the items of its children (sorted as the roots are):
        /// a module gives a module row and a module context to its children, an object an object row
        /// (qualified by the module above it) and an object context, any other node a generic row,
        /// which links to its own declaration when it is a procedure or trigger of the object above
        /// it, else through its nearest linked ancestor. The finished item is
        /// added under its parent, and handed to onItem.
        /// </summary>
        internal static void viewNode(
            IGraphNodeViewModelContext graphNodeContext,
            Forest<int, GraphNode> forest,
            FSharpOption<IReadOnlyDictionary<int, object>> descriptors,
            GraphTreeContext treeContext,
            FSharpValueOption<TreeNodeView<GraphDataViewModel>> parent,
            int nodeId,
            FSharpValueOption<bool> isLastSibling,
            bool isFlowChild,
            FSharpFunc<TreeNodeView<GraphDataViewModel>, Unit> onItem)
        {
            var symbols = graphNodeContext.Workspace.Symbols;
            var node = forest.Nodes[nodeId];
            GraphDataViewModel data;
            var childContext = treeContext;
            switch (node)
            {
                case GraphNode.Module module:
                    var details = symbols.TryGetModule(module.moduleId);
                    data = new ModuleGraphDataViewModel
                    {
                        nodeId = module.nodeId,
                        moduleId = module.moduleId,
                        context = graphNodeContext,
                        details = details != null ? details.Value : null,
                    };
                    childContext = GraphTreeContext.NewModuleId(module.moduleId);
                    break;

                case GraphNode.Object obj:
                    var moduleId = treeContext is GraphTreeContext.ModuleId m ? m.Item : System.Guid.Empty;
                    var qoref = new QualifiedObjectReference(moduleId, ObjectReference.Of(obj.objectType, obj.name));
                    data = new ObjectGraphDataViewModel { qoref = qoref, nodeId = obj.nodeId, context = graphNodeContext };
                    childContext = GraphTreeContext.NewObjectRef(qoref);
                    break;

                case GraphNode.Runtime runtime:
                    data = new GenericGraphDataViewModel
                    {
                        nodeId = runtime.nodeId,
                        name = FSharpValueOption<string>.NewValueSome(runtime.name),
                        label = NodeLabel.Code,
                        link = findParentLink(parent),
                        descriptor = descriptorOf(descriptors, runtime.nodeId),
                        context = graphNodeContext,
                    };
                    break;

                default:
                    var generic = (GraphNode.Generic)node;
                    data = new GenericGraphDataViewModel
                    {
                        nodeId = generic.nodeId,
                        name = generic.name,
                        label = generic.label,
                        link = tryDeclarationLink(graphNodeContext, treeContext, generic) is { IsSome: true } own ? own : findParentLink(parent),
                        descriptor = descriptorOf(descriptors, generic.nodeId),
                        context = graphNodeContext,
                    };
                    data.isFlowNode = generic.isFlowNode;
                    break;
            }

            ((GraphDataViewModel)data).context = graphNodeContext;
            data.isFlowChild = isFlowChild;
            data.isLastSibling = isLastSibling.IsSome ? isLastSibling.Item : null;

            var item = TreeNodeView<GraphDataViewModel>.OfData(data);
            if (parent.IsSome)
                parent.Item.AddChild(item);

            var children = ImmutableArray.CreateRange(
                Microsoft.FSharp.Collections.SeqModule.SortBy(
                    FuncConvert.FromFunc<int, int>(childId => treeSortKey(forest, symbols, childId)),
                    forest.Topology.ChildrenOf(nodeId)));
            for (int i = 0; i < children.Length; i++)
            {
                viewNode(
                    graphNodeContext,
                    forest,
                    descriptors,
                    childContext,
                    FSharpValueOption<TreeNodeView<GraphDataViewModel>>.NewValueSome(item),
                    children[i],
                    FSharpValueOption<bool>.NewValueSome(i == children.Length - 1),
                    data.isFlowNode,
                    FuncConvert.FromAction<TreeNodeView<GraphDataViewModel>>(_ => { }));
            }

            onItem.Invoke(item);
        }

        /// <summary>The link to the procedure, trigger or field trigger a node is in the object of the
        /// context: a procedure's or trigger's the declaration the code graph holds for the node (an
        /// overload its own), a field trigger's by its name (field.trigger); none for other nodes.</summary>
        static FSharpValueOption<Link> tryDeclarationLink(IGraphNodeViewModelContext graphNodeContext, GraphTreeContext treeContext, GraphNode.Generic node)
        {
            var symbols = graphNodeContext.Workspace.Symbols;
            if (treeContext is not GraphTreeContext.ObjectRef o || node.name.IsValueNone || symbols.TryContextFreeObjectSymbol(o.Item) is not { IsSome: true } symbol)
                return FSharpValueOption<Link>.ValueNone;
            var obj = symbols.Object(symbol.Item);
            var name = node.name.Item;
            bool named(string other) => string.Equals(other, name, System.StringComparison.OrdinalIgnoreCase);
            DeclarationReference local = node.label switch
            {
                NodeLabel.ProcedureNode or NodeLabel.TriggerNode => graphNodeContext.Workspace.ActiveGraphService is { Value: { } graph }
                    && graph.DeclarationOfNode(node.nodeId, symbols) is { Value: DeclarationReference.ExternalReference declared } ? declared.Item2 : null,
                NodeLabel.FieldTrigger => obj.Fields.SelectMany(f => f.Triggers.Where(t => named(f.Name + "." + t.Item2.Name))).FirstOrDefault() is { } ft ? DeclarationReference.NewTriggerDeclarationReference(ft.Item2) : null,
                _ => null,
            };
            return local is null ? FSharpValueOption<Link>.ValueNone : FSharpValueOption<Link>.NewValueSome(DeclarationReference.NewExternalReference(o.Item, local).Link);
        }

        static FSharpOption<object> descriptorOf(FSharpOption<IReadOnlyDictionary<int, object>> descriptors, int nodeId)
            => descriptors != null && descriptors.Value.TryGetValue(nodeId, out var descriptor)
                ? FSharpOption<object>.Some(descriptor)
                : null;
    }

    /// <summary>Finishing an ImmutableArray builder.</summary>
    public static class BlockBuilder
    {
        /// <summary>Moves the builder's items out when it is filled to its capacity (no copy), else copies them.</summary>
        public static ImmutableArray<T> moveOrCopyToImmutable<T>(ImmutableArray<T>.Builder builder)
            => builder.Count == builder.Capacity ? builder.MoveToImmutable() : builder.ToImmutable();
    }
}
