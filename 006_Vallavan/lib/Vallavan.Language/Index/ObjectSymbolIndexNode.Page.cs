/*
 * Looks up a page's layout controls and actions by name and wraps the first match in a symbol node
 * bound to the object's symbol context. The static Controls and Actions overloads flatten the
 * syntax trees lazily. Paired areas and paired lists are walked left half then right half, and
 * each control or action is yielded before the contents of its group, so the walk is depth-first
 * in written order. Both lookups compare names ignoring case, stop at the first hit, and redo the
 * walk and build a new node on every call; a returned null is None for the F# option.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    /// <summary>A control of a page's layout (a field, group, part, user control or label).</summary>
    public interface IPageControlSymbolNode<T> : IDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The layout control syntax the node was built from; its Identifier is also the node's
        /// declared name.
        /// </summary>
        ConcretePageControl Control { get; }
    }

    /// <summary>An action of a page's actions section (an action, group, reference, separator ...).</summary>
    public interface IPageActionSymbolNode<T> : IDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The action syntax the node was built from; its Identifier is also the node's declared
        /// name.
        /// </summary>
        ConcretePageAction Action { get; }
    }

    /// <summary>
    /// Holds the control and the positions that the control tree carries alongside it, as
    /// TryGetPageControl passes them in.
    /// </summary>
    [Serializable]
    public sealed class PageControlSymbolNode<T> : AbstractDeclarationSymbolNode<T>, IPageControlSymbolNode<T>
    {
        public PageControlSymbolNode(T context, ConcretePageControl control, ImmutableArray<Position> positions)
            : base(context, control.Identifier, positions) { Control = control; }
        public ConcretePageControl Control { get; }
    }

    /// <summary>
    /// Holds the action and the positions that the action tree carries alongside it, as
    /// TryGetPageAction passes them in.
    /// </summary>
    [Serializable]
    public sealed class PageActionSymbolNode<T> : AbstractDeclarationSymbolNode<T>, IPageActionSymbolNode<T>
    {
        public PageActionSymbolNode(T context, ConcretePageAction action, ImmutableArray<Position> positions)
            : base(context, action.Identifier, positions) { Action = action; }
        public ConcretePageAction Action { get; }
    }

    public sealed partial class ObjectSymbolIndexNode
    {
        /// <summary>
        /// The control of the page's layout with that name (AL names ignore case), groups searched
        /// into; None when the object has no layout or no such control.
        /// </summary>
        public FSharpOption<IPageControlSymbolNode<SymbolContext>> TryGetPageControl(string name)
        {
            // With no layout section there is nothing to search; returning null gives None for the
            // F# option.
            if (Object.Layout == null) return null;
            foreach (var (control, positions) in Controls(Object.Layout.Value.Item1))
            {
                // The first control in walk order wins, so for duplicate names the one written
                // earlier wins, and so does an enclosing group over the controls inside it. For
                // example, a group Sales holding a field Sales returns the group.
                if (string.Equals(control.Identifier.Name, name, StringComparison.OrdinalIgnoreCase))
                    return FSharpOption<IPageControlSymbolNode<SymbolContext>>.Some(new PageControlSymbolNode<SymbolContext>(Context, control, positions));
            }
            // Reached when the walk ends without a match, including for an empty layout.
            return null;
        }

        /// <summary>
        /// The action with that name, in the page's actions section or in its layout's groups;
        /// None when there is none.
        /// </summary>
        public FSharpOption<IPageActionSymbolNode<SymbolContext>> TryGetPageAction(string name)
        {
            // The actions section is searched first, then the actions declared inside layout
            // groups, nested groups included because Controls yields them too. An action in the
            // actions section therefore wins over a same-named action in a group.
            var actions = Object.Actions == null ? Enumerable.Empty<(ConcretePageAction, ImmutableArray<Position>)>() : Actions(Object.Actions.Value.Item1);
            if (Object.Layout != null)
                actions = actions.Concat(Controls(Object.Layout.Value.Item1).SelectMany(c => c.Item1 is ConcretePageControl.PageGroupControl g ? Actions(g.Item5) : Enumerable.Empty<(ConcretePageAction, ImmutableArray<Position>)>()));
            foreach (var (action, positions) in actions)
            {
                if (string.Equals(action.Identifier.Name, name, StringComparison.OrdinalIgnoreCase))
                    return FSharpOption<IPageActionSymbolNode<SymbolContext>>.Some(new PageActionSymbolNode<SymbolContext>(Context, action, positions));
            }
            return null;
        }

        /// <summary>
        /// An area pair is split into both halves, left first; a ControlArea yields its control
        /// list; any other area case yields nothing.
        /// </summary>
        static IEnumerable<(ConcretePageControl, ImmutableArray<Position>)> Controls(PageControlArea area) => area switch
        {
            PageControlArea.PageControlAreas pair => Controls(pair.Item1).Concat(Controls(pair.Item2)),
            PageControlArea.ControlArea a => Controls(a.Item2),
            _ => Enumerable.Empty<(ConcretePageControl, ImmutableArray<Position>)>(),
        };

        /// <summary>
        /// A Control yields itself and then, if it is a group, everything inside its Item4. For
        /// example, group A holding field B and group C, with C holding field D, yields A, B, C, D.
        /// </summary>
        static IEnumerable<(ConcretePageControl, ImmutableArray<Position>)> Controls(PageControl control) => control switch
        {
            PageControl.PageControls pair => Controls(pair.Item1).Concat(Controls(pair.Item2)),
            PageControl.Control c => Enumerable.Repeat((c.Item1, c.Item2), 1)
                .Concat(c.Item1 is ConcretePageControl.PageGroupControl g ? Controls(g.Item4) : Enumerable.Empty<(ConcretePageControl, ImmutableArray<Position>)>()),
            _ => Enumerable.Empty<(ConcretePageControl, ImmutableArray<Position>)>(),
        };

        /// <summary>
        /// Mirrors the control-area walk: pairs left then right, an ActionArea gives its action
        /// list, and other cases give nothing.
        /// </summary>
        static IEnumerable<(ConcretePageAction, ImmutableArray<Position>)> Actions(PageActionArea area) => area switch
        {
            PageActionArea.PageActionAreas pair => Actions(pair.Item1).Concat(Actions(pair.Item2)),
            PageActionArea.ActionArea a => Actions(a.Item2),
            _ => Enumerable.Empty<(ConcretePageAction, ImmutableArray<Position>)>(),
        };

        /// <summary>
        /// An Action yields itself and then, if it is a PageActionGroup, the actions inside its
        /// Item3, so nested action groups are flattened in written order.
        /// </summary>
        static IEnumerable<(ConcretePageAction, ImmutableArray<Position>)> Actions(PageAction action) => action switch
        {
            PageAction.PageActions2 pair => Actions(pair.Item1).Concat(Actions(pair.Item2)),
            PageAction.Action a => Enumerable.Repeat((a.Item1, a.Item2), 1)
                .Concat(a.Item1 is ConcretePageAction.PageActionGroup g ? Actions(g.Item3) : Enumerable.Empty<(ConcretePageAction, ImmutableArray<Position>)>()),
            _ => Enumerable.Empty<(ConcretePageAction, ImmutableArray<Position>)>(),
        };
    }
}
