/*
 * Provides stateless, shared function objects used when projecting free-text search results into a
 * tree of view-model nodes. One extracts each node's key, one its local integer sort key, and one
 * attaches a child node to its parent.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Services.WorkspaceQuery;
using System;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    [RequireQualifiedAccess]
    public static class FreeTextSearchViewModelProjection
    {
        [global::System.Serializable]
        internal sealed class KeySelector : FSharpFunc<TreeNodeView<FtsDataViewModel>, FSharpValueOption<UsageForest.Key>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal KeySelector()
            {
            }

            /// <summary>
            /// Always returns `ValueSome`, so every node takes part in keyed grouping with the key
            /// stored in its data.
            /// </summary>
            public override FSharpValueOption<UsageForest.Key> Invoke(TreeNodeView<FtsDataViewModel> x) => FSharpValueOption<UsageForest.Key>.NewValueSome(x.Data.Key);
            internal static readonly KeySelector Instance = new KeySelector();
        }

        [global::System.Serializable]
        internal sealed class SortKeySelector : FSharpFunc<TreeNodeView<FtsDataViewModel>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal SortKeySelector()
            {
            }

            /// <summary>
            /// Siblings are ordered by this integer from the node's key.
            /// </summary>
            public override int Invoke(TreeNodeView<FtsDataViewModel> node) => node.Data.Key.LocalSortKey;
            internal static readonly SortKeySelector Instance = new SortKeySelector();
        }

        [global::System.Serializable]
        internal sealed class ChildAdder : FSharpFunc<ParentChild<TreeNodeView<FtsDataViewModel>>, Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ChildAdder()
            {
            }

            public override Unit Invoke(ParentChild<TreeNodeView<FtsDataViewModel>> pc)
            {
                TreeNodeView<FtsDataViewModel> parent = pc.Parent;
                TreeNodeView<FtsDataViewModel> child = pc.Child;
                // Links the underlying tree nodes rather than the view wrappers; returning null is
                // how F# unit is expressed from C#.
                parent.node.AddChild(child.node);
                return null;
            }

            internal static readonly ChildAdder Instance = new ChildAdder();
        }
    }
}
