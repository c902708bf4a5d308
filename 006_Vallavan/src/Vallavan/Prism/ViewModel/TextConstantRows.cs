/*
 * Builds the root rows of the text-constant search result tree. objectRows groups the results by
 * the formatted name of each result's object and sorts the groups by comparing the object of each
 * group's first result. It then makes one row per group, with that group's results as child nodes.
 * The nested function classes supply the grouping key, the curried sort comparison and the row's
 * navigation action. An empty results array gives an empty list.
 */
using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Syntax;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Vallavan.Prism.ViewModel
{
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess()]
    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Module)]
    public static class TextConstantRows
    {
        /// <summary>
        /// The result tree's roots: one row per object (its step and formatted name, going to the
        /// object), in object order, holding that object's results in the order they were found.
        /// </summary>
        internal static FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> objectRows(IAppWorkspace context, TextConstantSearchResultViewModel[] results)
        {
            // Grouping is by the formatted string, so results whose objects format to the same
            // name share one row. The sort then looks only at each group's first result: for
            // groups ("Foo", [r1, r3]) and ("Bar", [r2]), the order comes from comparing r1's
            // object with r2's object.
            var groups = ListModule.SortWith(CompareGroups.Instance,
                ListModule.OfSeq(SeqModule.GroupBy(FormatObjectReference.Instance, results)));
            var rows = new System.Collections.Generic.List<global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>();
            foreach (var group in groups)
            {
                // Each group from GroupBy holds at least one result, so Head does not fail here.
                // The first result supplies the row's step and its navigation target.
                TextConstantSearchResultViewModel head = SeqModule.Head(group.Item2);
                var row = new global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode();
                // The action is bound to the head result, so activating the row runs that result's
                // object navigation command.
                row.Data = new UsageObjectGroupData(head.ObjectStep, group.Item1, new global::System.Action(new NavigateToHead(head).Invoke), null);
                // Children keep the order the results had in the input array.
                foreach (var result in group.Item2)
                {
                    var child = new global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode();
                    child.Data = result;
                    row.AddChild(child);
                }
                rows.Add(row);
            }
            return ListModule.OfSeq(rows);
        }

        /// <summary>
        /// Second stage of the curried sort comparison: it holds the left-hand group and, given the
        /// right-hand group, compares the objects of both groups' first results.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CompareWithFirstGroup : FSharpFunc<global::System.Tuple<string, System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel>>, int>
        {
            /// <summary>
            /// This is the left-hand group passed in by CompareGroups. Its head is read on every
            /// call, so the group must not be empty.
            /// </summary>
            public System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel> firstGroup;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal CompareWithFirstGroup (System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel> firstGroup)
            {
                this.firstGroup = firstGroup;
            }

            public override int Invoke(global::System.Tuple<string, System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel>> tupledArg)
            {
                string name = tupledArg.Item1;
                System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel> group = tupledArg.Item2;
                // The name half of each tuple plays no part in the comparison.
                return ((global::System.Collections.Generic.IComparer<ObjectReference>)ObjectReferenceComparer.Instance).Compare(SeqModule.Head<TextConstantSearchResultViewModel>(firstGroup).link.ObjectReference.Object, SeqModule.Head<TextConstantSearchResultViewModel>(group).link.ObjectReference.Object);
            }
        }

        /// <summary>
        /// First stage of the comparison given to SortWith: taking the left group returns a
        /// CompareWithFirstGroup that waits for the right group.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CompareGroups : FSharpFunc<global::System.Tuple<string, System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel>>, FSharpFunc<global::System.Tuple<string, System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel>>, int>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal CompareGroups ()
            {
            }

            public override FSharpFunc<global::System.Tuple<string, System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel>>, int> Invoke(global::System.Tuple<string, System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel>> tupledArg)
            {
                string name = tupledArg.Item1;
                System.Collections.Generic.IEnumerable<TextConstantSearchResultViewModel> group = tupledArg.Item2;
                return new CompareWithFirstGroup(group);
            }

            /// <summary>
            /// One shared instance serves every sort, because the class keeps no state.
            /// </summary>
            internal static readonly CompareGroups Instance = new CompareGroups();
        }

        /// <summary>
        /// This is the grouping key: the result's own symbol index formats the object of the
        /// result's link.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FormatObjectReference : FSharpFunc<TextConstantSearchResultViewModel, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal FormatObjectReference ()
            {
            }

            public override string Invoke(TextConstantSearchResultViewModel result)
            {
                return result.context.SymbolIndex.Format(result.link.ObjectReference.Object);
            }

            internal static readonly FormatObjectReference Instance = new FormatObjectReference();
        }

        /// <summary>
        /// Holds a group's first result so that the row's Action can run its navigation later.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class NavigateToHead
        {
            public TextConstantSearchResultViewModel head;

            public NavigateToHead (TextConstantSearchResultViewModel head)
            {
                this.head = head;
            }

            internal void Invoke()
            {
                head.NavigateObjectCommand.Execute(null);
            }
        }
    }
}
