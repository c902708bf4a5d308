/*
 * Merges the container sequences already folded from a page's child nodes into one sequence per
 * node, mostly with lazy LINQ Concat. Each function gets its children's results as Folded values
 * and reads only their Result. The node path, identifiers and position arguments are taken but
 * never read. Optional children arrive as F# options, where null stands for None and adds nothing.
 * The two element functions return a second-stage function, so their merged sequence is built only
 * when that function is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Vallavan.Folder;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeViewModels
    {
        /// <summary>
        /// Returns a function that ignores the node path it is given and yields the same seed
        /// sequence for every node.
        /// </summary>
        private static Func<NodePath, IEnumerable<Container>> InitialAccFn(IEnumerable<Container> initial)
        {
            return ctx => initial;
        }

        private static IEnumerable<Container> StatementBlockAccFn(
            NodePath ctx,
            Folded<Microsoft.FSharp.Collections.FSharpList<Tuple<Identifier, Property, Microsoft.FSharp.Core.FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, IEnumerable<Container>> pvlacc)
        {
            // The list of property and layout tuples is folded elsewhere, so this passes that
            // result through unchanged.
            return pvlacc.Result;
        }

        private static Func<Identifier, ImmutableArray<Position>, IEnumerable<Container>> ElementsAccFn(
            NodePath ctx,
            Folded<Property, IEnumerable<Container>> pacc,
            Microsoft.FSharp.Core.FSharpOption<Folded<PageLayout, IEnumerable<Container>>> placc,
            Microsoft.FSharp.Core.FSharpOption<Folded<PageActions, IEnumerable<Container>>> paacc,
            Folded<Tuple<Microsoft.FSharp.Collections.FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<Container>> cacc)
        {
            // The merge order is fixed: properties, then layout, then actions, then code
            // declarations. For example, properties [A], no layout, actions [B] and code [C] give
            // A, B, C.
            return (Identifier keywordId, ImmutableArray<Position> p) =>
            {
                // F# represents None as null, so a missing layout leaves the property containers
                // as they are.
                var withLayout = placc switch
                {
                    var x when x is not null => pacc.Result.Concat(x.Value.Result),
                    _ => pacc.Result
                };
                var withActions = paacc switch
                {
                    var x when x is not null => withLayout.Concat(x.Value.Result),
                    _ => withLayout
                };
                return withActions.Concat(cacc.Result);
            };
        }

        private static Func<Identifier, ImmutableArray<Position>, IEnumerable<Container>> ExtensionElementsAccFn(
            NodePath ctx,
            Folded<Property, IEnumerable<Container>> pacc,
            Microsoft.FSharp.Core.FSharpOption<Folded<PageExtensionLayout, IEnumerable<Container>>> pelacc,
            Microsoft.FSharp.Core.FSharpOption<Folded<PageExtensionActions, IEnumerable<Container>>> peaacc,
            Folded<Tuple<Microsoft.FSharp.Collections.FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<Container>> cacc)
        {
            // Follows the element function above, with extension layout and extension actions in
            // place of the plain ones, in the same order and with the same handling of absent
            // options.
            return (Identifier keywordId, ImmutableArray<Position> p) =>
            {
                var withLayout = pelacc switch
                {
                    var x when x is not null => pacc.Result.Concat(x.Value.Result),
                    _ => pacc.Result
                };
                var withActions = peaacc switch
                {
                    var x when x is not null => withLayout.Concat(x.Value.Result),
                    _ => withLayout
                };
                return withActions.Concat(cacc.Result);
            };
        }

        private static IEnumerable<Container> AreaAccFn(
            NodePath ctx,
            Folded<PageActionArea, IEnumerable<Container>> paa1acc,
            Folded<PageActionArea, IEnumerable<Container>> paa2acc)
        {
            // The first area's containers come before the second's.
            return paa1acc.Result.Concat(paa2acc.Result);
        }

        private static IEnumerable<Container> ControlAccFn(
            NodePath ctx,
            Folded<Tuple<Identifier, Property, Microsoft.FSharp.Core.FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, IEnumerable<Container>> pv1acc,
            Folded<Microsoft.FSharp.Collections.FSharpList<Tuple<Identifier, Property, Microsoft.FSharp.Core.FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, IEnumerable<Container>> pv2acc)
        {
            // Puts the first control's containers ahead of those folded from the rest of the list.
            return pv1acc.Result.Concat(pv2acc.Result);
        }

        private static IEnumerable<Container> ActionsAreaAccFn(
            NodePath ctx,
            Folded<PageActionArea, IEnumerable<Container>> paaacc,
            ImmutableArray<Position> p)
        {
            // Forwards the folded area result unchanged.
            return paaacc.Result;
        }

        private static IEnumerable<Container> ControlsAreaAccFn(
            NodePath ctx,
            Folded<PageControlArea, IEnumerable<Container>> pcaacc,
            ImmutableArray<Position> p)
        {
            return pcaacc.Result;
        }

        private static IEnumerable<Container> ActionAccFn(
            NodePath ctx,
            Identifier aaid,
            Folded<PageAction, IEnumerable<Container>> paacc,
            Folded<Property, IEnumerable<Container>> pacc)
        {
            // The action's own containers come before those from its properties.
            return paacc.Result.Concat(pacc.Result);
        }

        private static IEnumerable<Container> PropertyAccFn(
            NodePath ctx,
            Identifier vid,
            Folded<Property, IEnumerable<Container>> pacc,
            Microsoft.FSharp.Core.FSharpOption<Folded<PageExtensionLayout, IEnumerable<Container>>> laccOpt,
            ImmutableArray<Position> p)
        {
            var acc = pacc.Result;
            // Without a nested layout, only the property containers remain. With one, properties
            // [P] and layout [L1, L2] give P, L1, L2.
            if (laccOpt is not null)
            {
                var lacc = laccOpt.Value;
                return acc.Concat(lacc.Result);
            }
            return acc;
        }

        private static IEnumerable<Container> ConcreteControlAccFn(
            NodePath ctx,
            Folded<ConcreteControlChange, IEnumerable<Container>> cccacc,
            ImmutableArray<Position> p)
        {
            // Forwards the folded change result unchanged.
            return cccacc.Result;
        }

    }
}
