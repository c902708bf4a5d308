/*
 * Builds view-model trees from a graph forest for display. translateForest orders the forest's
 * root trees by a sort key, then hands each root to viewNode, which passes every finished view to
 * a callback that adds it to one shared builder. appendNodePath writes the chain of nodes from the
 * root down to a given node and marks the failing one. findParentLink climbs view ancestors to
 * find the nearest link. GraphTreeContext is a tagged union of three cases (empty, module id,
 * object reference) that is passed down during translation.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Globalization;
    using System.Text;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.Graph;
    using Vallavan.Semantics;
    using Vallavan.Workspace;

    public static partial class GraphNodeViewModelTranslation
    {
        public static ImmutableArray<TreeNodeView<GraphDataViewModel>> translateForest(IGraphNodeViewModelContext graphNodeContext, Forest<int, GraphNode> forest, FSharpOption<IReadOnlyDictionary<int, object>> descriptors)
        {
            var symbols = graphNodeContext.Workspace.Symbols;

            // The root tree count is only a starting capacity for the builder, not a limit on how
            // many views the callback may add.
            var results = ImmutableArray.CreateBuilder<TreeNodeView<GraphDataViewModel>>(forest.Topology.Trees.Length);

            // Sort
            var sortedChildren =
                ImmutableArray.CreateRange(
                    SeqModule.SortBy(
                        FuncConvert.FromFunc<int, int>(childId => treeSortKey(forest, symbols, childId)),
                        forest.Topology.Trees));

            // SortBy is stable, so roots with equal treeSortKey values keep their topology order.
            foreach (var childId in sortedChildren)
            {
                // Every root starts from the empty context with no parent view. Results arrive
                // only through the callback, so they are added in sorted root order.
                viewNode(
                    graphNodeContext,
                    forest,
                    descriptors,
                    GraphTreeContext.Empty,
                    FSharpValueOption<TreeNodeView<GraphDataViewModel>>.ValueNone,
                    childId,
                    FSharpValueOption<bool>.ValueNone,
                    false,
                    FuncConvert.FromAction<TreeNodeView<GraphDataViewModel>>(item => results.Add(item)));
            }

            return BlockBuilder.moveOrCopyToImmutable(results);
        }

        /// <summary>
        /// The method recurses to the root before writing, so the output reads root first. For a
        /// chain 1 → 4 where 4 is the failing node, it writes "1:…" and then "4:… &lt;&lt;failure
        /// node&gt;&gt;". Nodes are matched by Id, and the recursion is as deep as the node.
        /// </summary>
        internal static void appendNodePath<TKey>(Forest<TKey, GraphNode> forest, GraphNode node, StringBuilder sb, GraphNode x)
        {
            var parent = Forest.tryFindParent<GraphNode, TKey>(x, forest);
            if (parent.IsValueSome)
            {
                appendNodePath(forest, node, sb, parent.Item);
            }

            StringBuilderOperators.op_AdditionAssignment<string>(sb, x.Id.ToString(CultureInfo.InvariantCulture) + ":" + x.Label.ToString());
            if (x.Id == node.Id)
            {
                StringBuilderOperators.op_AdditionAssignment<string>(sb, " <<failure node>>");
            }

            StringBuilderOperators.op_PlusDivideEquals<string>(sb, "");
        }

        /// <summary>
        /// The search starts with the given view itself, not its parent. It returns the first Link
        /// found while walking up, or ValueNone when the chain runs out.
        /// </summary>
        internal static FSharpValueOption<Link> findParentLink(FSharpValueOption<TreeNodeView<GraphDataViewModel>> parent)
        {
            while (parent.IsValueSome)
            {
                var view = parent.Item;
                if (view.Data.Link.IsValueSome)
                {
                    return view.Data.Link;
                }

                parent = view.Parent;
            }

            return FSharpValueOption<Link>.ValueNone;
        }

        public abstract class GraphTreeContext
        {
            /// <summary>
            /// One shared instance means every empty context is the same reference.
            /// </summary>
            private static readonly GraphTreeContext emptyContext = new EmptyCase();

            /// <summary>
            /// The internal constructor keeps subclasses inside this assembly, so only the three
            /// cases exist outside it.
            /// </summary>
            internal GraphTreeContext()
            {
            }

            public static GraphTreeContext Empty => emptyContext;

            public bool IsEmpty => this is EmptyCase;

            public static GraphTreeContext NewModuleId(Guid item) => new ModuleId(item);

            public bool IsModuleId => this is ModuleId;

            public static GraphTreeContext NewObjectRef(QualifiedObjectReference item) => new ObjectRef(item);

            public bool IsObjectRef => this is ObjectRef;

            /// <summary>
            /// Tags are 0 for Empty, 1 for ModuleId and 2 for ObjectRef.
            /// </summary>
            public int Tag
            {
                get
                {
                    if (this is ObjectRef)
                    {
                        return 2;
                    }

                    if (this is ModuleId)
                    {
                        return 1;
                    }

                    return 0;
                }
            }

            internal sealed class EmptyCase : GraphTreeContext
            {
                internal EmptyCase()
                {
                }
            }

            public class ModuleId : GraphTreeContext
            {
                internal readonly Guid item;

                internal ModuleId(Guid item)
                {
                    this.item = item;
                }

                public Guid Item => item;
            }

            public class ObjectRef : GraphTreeContext
            {
                internal readonly QualifiedObjectReference item;

                internal ObjectRef(QualifiedObjectReference item)
                {
                    this.item = item;
                }

                public QualifiedObjectReference Item => item;
            }
        }
    }
}
