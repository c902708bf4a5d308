/*
 * Turns an XmlPort schema tree from the syntax layer into the symbol nodes the index keeps, each
 * carrying a caller-chosen context value of type T. The public Of flattens the schema's chain of
 * pairs into an F# list in written order. The private Of maps each item to one of five sealed node
 * classes. Table, text and field elements call the public Of again on their nested nodes to build
 * their Children.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    /// <summary>
    /// A node of an XmlPort's schema, as the symbol index knows it. Exactly one of the options is
    /// set for a field element, a field attribute or a text element; a table element or a text
    /// attribute sets none.
    /// </summary>
    public interface IAbstractXmlPortSymbolNode<T> : IDeclarationSymbolNode<T>
    {
        /// <summary>
        /// Each option is Some only on the class of its own kind and holds the node itself typed as
        /// that class. A caller can therefore match on the kind and reach Table, Source or Children
        /// without a cast.
        /// </summary>
        FSharpOption<XmlPortTableElementSymbolNode<T>> TableElement { get; }
        FSharpOption<XmlPortTextElementSymbolNode<T>> TextElement { get; }
        FSharpOption<XmlPortFieldElementSymbolNode<T>> FieldElement { get; }
        FSharpOption<XmlPortTextAttributeSymbolNode<T>> TextAttribute { get; }
        FSharpOption<XmlPortFieldAttributeSymbolNode<T>> FieldAttribute { get; }
    }

    /// <summary>
    /// All five options are None here (null is how F# represents None for FSharpOption). Each
    /// sealed subclass overrides just the one option that names its own kind.
    /// </summary>
    [Serializable]
    public abstract class AbstractXmlPortSymbolNode<T> : AbstractDeclarationSymbolNode<T>, IAbstractXmlPortSymbolNode<T>
    {
        /// <summary>
        /// Only the subclasses construct a node, so a node's kind is fixed by which subclass the
        /// private Of creates.
        /// </summary>
        protected AbstractXmlPortSymbolNode(T context, Identifier identifier, ImmutableArray<Position> positions) : base(context, identifier, positions) { }
        public virtual FSharpOption<XmlPortTableElementSymbolNode<T>> TableElement => null;
        public virtual FSharpOption<XmlPortTextElementSymbolNode<T>> TextElement => null;
        public virtual FSharpOption<XmlPortFieldElementSymbolNode<T>> FieldElement => null;
        public virtual FSharpOption<XmlPortTextAttributeSymbolNode<T>> TextAttribute => null;
        public virtual FSharpOption<XmlPortFieldAttributeSymbolNode<T>> FieldAttribute => null;

        /// <summary>The schema's nodes in the order they are written, one symbol node for each item.</summary>
        public static FSharpList<IAbstractXmlPortSymbolNode<T>> Of(T context, XmlPortNode nodes)
        {
            // items collects the results in output order. pending holds the parts of the pair
            // chain that are still to be visited, and it is seeded with the root.
            var items = new List<IAbstractXmlPortSymbolNode<T>>();
            var pending = new Stack<XmlPortNode>();
            pending.Push(nodes);
            while (pending.Count > 0)
            {
                // Pop returns the most recently pushed part, so the walk is depth-first. A node
                // that is neither a pair nor an item matches no case and adds nothing, so a null
                // root gives an empty list.
                switch (pending.Pop())
                {
                    case XmlPortNode.XmlPortNodePair pair:
                        // Item2 is pushed before Item1 so that Item1 pops first and the items come
                        // out in written order. For Pair(Pair(a, b), c) the pops run through the
                        // root, Pair(a, b), a, b and c, and the list is [a; b; c].
                        pending.Push(pair.Item2);
                        pending.Push(pair.Item1);
                        break;
                    case XmlPortNode.XmlPortNodeItem item:
                        // A long chain of pairs is walked with the stack and does not deepen the
                        // call stack. Each level of nested children still costs one more recursive
                        // call, through the private Of.
                        items.Add(Of(context, item.Item1, item.Item2));
                        break;
                }
            }
            // Copies the collected nodes into an immutable F# list, keeping their order.
            return ListModule.OfSeq(items);
        }

        /// <summary>
        /// The item's positions go to the node unchanged. Any other node kind, null included, falls
        /// to the discard arm and throws ArgumentOutOfRangeException.
        /// </summary>
        static IAbstractXmlPortSymbolNode<T> Of(T context, AbstractXmlPortNode node, ImmutableArray<Position> positions) => node switch
        {
            AbstractXmlPortNode.TableElement t => new XmlPortTableElementSymbolNode<T>(context, t.Item1, positions, t.Item2, Of(context, t.Item3)),
            AbstractXmlPortNode.TextElement t => new XmlPortTextElementSymbolNode<T>(context, t.Item1, positions, Of(context, t.Item2)),
            AbstractXmlPortNode.FieldElement f => new XmlPortFieldElementSymbolNode<T>(context, f.Item1, positions, f.Item2, Of(context, f.Item3)),
            AbstractXmlPortNode.FieldAttribute f => new XmlPortFieldAttributeSymbolNode<T>(context, f.Item1, positions, f.Item2),
            AbstractXmlPortNode.TextAttribute t => new XmlPortTextAttributeSymbolNode<T>(context, t.Item1, positions),
            _ => throw new ArgumentOutOfRangeException(nameof(node)),
        };
    }

    /// <summary>An element bound to a table; its children are the table's fields and further elements.</summary>
    [Serializable]
    public sealed class XmlPortTableElementSymbolNode<T> : AbstractXmlPortSymbolNode<T>
    {
        /// <summary>
        /// Keeps the table's ObjectReference as written in the schema; nothing here resolves it to
        /// a table.
        /// </summary>
        public XmlPortTableElementSymbolNode(T context, Identifier identifier, ImmutableArray<Position> positions, ObjectReference table, FSharpList<IAbstractXmlPortSymbolNode<T>> children)
            : base(context, identifier, positions) { Table = table; Children = children; }
        public ObjectReference Table { get; }
        public FSharpList<IAbstractXmlPortSymbolNode<T>> Children { get; }
        public override FSharpOption<XmlPortTableElementSymbolNode<T>> TableElement => FSharpOption<XmlPortTableElementSymbolNode<T>>.Some(this);
    }

    /// <summary>
    /// A text element carries no table or source, only the children built from its nested nodes.
    /// </summary>
    [Serializable]
    public sealed class XmlPortTextElementSymbolNode<T> : AbstractXmlPortSymbolNode<T>
    {
        public XmlPortTextElementSymbolNode(T context, Identifier identifier, ImmutableArray<Position> positions, FSharpList<IAbstractXmlPortSymbolNode<T>> children)
            : base(context, identifier, positions) { Children = children; }
        public FSharpList<IAbstractXmlPortSymbolNode<T>> Children { get; }
        public override FSharpOption<XmlPortTextElementSymbolNode<T>> TextElement => FSharpOption<XmlPortTextElementSymbolNode<T>>.Some(this);
    }

    /// <summary>An element that carries a field of its table element (its source expression).</summary>
    [Serializable]
    public sealed class XmlPortFieldElementSymbolNode<T> : AbstractXmlPortSymbolNode<T>
    {
        /// <summary>
        /// Source holds the expression exactly as parsed; it is not evaluated or resolved here.
        /// </summary>
        public XmlPortFieldElementSymbolNode(T context, Identifier identifier, ImmutableArray<Position> positions, Expression source, FSharpList<IAbstractXmlPortSymbolNode<T>> children)
            : base(context, identifier, positions) { Source = source; Children = children; }
        public Expression Source { get; }
        public FSharpList<IAbstractXmlPortSymbolNode<T>> Children { get; }
        public override FSharpOption<XmlPortFieldElementSymbolNode<T>> FieldElement => FSharpOption<XmlPortFieldElementSymbolNode<T>>.Some(this);
    }

    /// <summary>
    /// A text attribute carries only the identifier and positions it shares with every node, and it
    /// has no children.
    /// </summary>
    [Serializable]
    public sealed class XmlPortTextAttributeSymbolNode<T> : AbstractXmlPortSymbolNode<T>
    {
        public XmlPortTextAttributeSymbolNode(T context, Identifier identifier, ImmutableArray<Position> positions) : base(context, identifier, positions) { }
        public override FSharpOption<XmlPortTextAttributeSymbolNode<T>> TextAttribute => FSharpOption<XmlPortTextAttributeSymbolNode<T>>.Some(this);
    }

    /// <summary>An attribute that carries a field of its table element (its source expression).</summary>
    [Serializable]
    public sealed class XmlPortFieldAttributeSymbolNode<T> : AbstractXmlPortSymbolNode<T>
    {
        /// <summary>
        /// A field attribute has a source expression but no Children property, so it ends its
        /// branch of the tree.
        /// </summary>
        public XmlPortFieldAttributeSymbolNode(T context, Identifier identifier, ImmutableArray<Position> positions, Expression source)
            : base(context, identifier, positions) { Source = source; }
        public Expression Source { get; }
        public override FSharpOption<XmlPortFieldAttributeSymbolNode<T>> FieldAttribute => FSharpOption<XmlPortFieldAttributeSymbolNode<T>>.Some(this);
    }
}
