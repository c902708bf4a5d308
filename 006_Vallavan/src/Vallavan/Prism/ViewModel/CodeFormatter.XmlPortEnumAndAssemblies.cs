/*
 * Supplies callbacks that merge the Container sequences already computed for child nodes (xmlport
 * nodes, enum values, .NET assemblies, type declarations, expressions and properties) into one
 * sequence for their parent. Each callback takes a path context and one or more Folded values and
 * either concatenates their Result sequences with SeqModule.Append, left operand first, or passes
 * one child's Result through unchanged. Stateless callbacks are reached through a single static
 * Instance each, while the initial-container classes capture a sequence when built and hand it
 * back for any path. Two binders take most of their arguments first and return a function that
 * still awaits a position or an array of positions, so the final call happens in two stages.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Paths = Vallavan.Semantics.NodePath;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Contains all folding functions of CodeFormatter.
/// </summary>
public static partial class CodeFormatter {
    internal sealed partial class QueryPropertyAppender : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> {
      /// <summary>
      /// Produces QueryElementsFolded.Result followed by pracc.Result; the positions argument has
      /// no effect on the outcome, so any array, including an empty one, yields the same sequence.
      /// </summary>
      public override IEnumerable<Container> Invoke(ImmutableArray<Position> _arg1) {
        return SeqModule.Append(QueryElementsFolded.Result, pracc.Result);
      }
    }

    /// <summary>
    /// Joins the Container results of a field part and a property part of a node, keeping the
    /// field's containers first.
    /// </summary>
    [Serializable]
    internal sealed class FieldAndPropertyAppender : OptimizedClosures.FSharpFunc<Paths, Identifier, Folded<FSharpOption<Identifier>, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal FieldAndPropertyAppender() {
      }

      /// <summary>
      /// Only the two Folded results matter; ctx, id and the positions are accepted to match the
      /// callback shape but do not change the result. For example, field containers [a] and
      /// property containers [b, c] give [a, b, c].
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, Identifier id, Folded<FSharpOption<Identifier>, IEnumerable<Container>> fieldacc, Folded<Property, IEnumerable<Container>> pracc, ImmutableArray<Position> _arg2) {
        return SeqModule.Append(fieldacc.Result, pracc.Result);
      }

      /// <summary>
      /// One shared instance serves every call, which works because the class holds no per-call
      /// state.
      /// </summary>
      internal static readonly CodeFormatter.FieldAndPropertyAppender Instance = new CodeFormatter.FieldAndPropertyAppender();
    }

    /// <summary>
    /// Same merge as FieldAndPropertyAppender, but for nodes whose field part is a plain Identifier
    /// rather than an optional one.
    /// </summary>
    [Serializable]
    internal sealed class NamedFieldPropertyAppender : OptimizedClosures.FSharpFunc<Paths, Identifier, Folded<Identifier, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal NamedFieldPropertyAppender() {
      }

      /// <summary>
      /// SeqModule.Append is lazy, so both Result sequences are enumerated again each time the
      /// combined sequence is enumerated, not when this method returns.
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, Identifier name, Folded<Identifier, IEnumerable<Container>> fieldacc, Folded<Property, IEnumerable<Container>> pracc, ImmutableArray<Position> _arg3) {
        return SeqModule.Append(fieldacc.Result, pracc.Result);
      }

      internal static readonly CodeFormatter.NamedFieldPropertyAppender Instance = new CodeFormatter.NamedFieldPropertyAppender();
    }

    /// <summary>
    /// Passes an xmlport node's own folded containers up unchanged, with no containers added for
    /// the enclosing item.
    /// </summary>
    [Serializable]
    internal sealed class XmlPortNodeSelector : OptimizedClosures.FSharpFunc<Paths, Folded<XmlPortNode, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal XmlPortNodeSelector() {
      }

      /// <summary>
      /// The path and positions are ignored, so two callers with different positions but the same
      /// nacc get the same sequence object.
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, Folded<XmlPortNode, IEnumerable<Container>> nacc, ImmutableArray<Position> p) {
        return nacc.Result;
      }

      internal static readonly CodeFormatter.XmlPortNodeSelector Instance = new CodeFormatter.XmlPortNodeSelector();
    }

    /// <summary>
    /// Acts as a constant function from path to sequence: whatever sequence is handed to the
    /// constructor is returned for every path.
    /// </summary>
    [Serializable]
    internal sealed class InitialContainerFunction : FSharpFunc<Paths, IEnumerable<Container>> {
    /// <summary>
    /// Public and mutable, so a reassignment after construction changes what later Invoke calls
    /// return.
    /// </summary>
    public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
        internal InitialContainerFunction(IEnumerable<Container> initial) {
        this.initial = initial;
      }

      /// <summary>
      /// No copy is made; callers receive the exact captured sequence, and a null captured value is
      /// returned as null.
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx) {
        return initial;
      }
    }

    /// <summary>
    /// Combines the results of two sibling xmlport nodes so that a list of nodes can be reduced
    /// pairwise into one sequence.
    /// </summary>
    [Serializable]
    internal sealed class XmlPortNodeAppender : OptimizedClosures.FSharpFunc<Paths, Folded<XmlPortNode, IEnumerable<Container>>, Folded<XmlPortNode, IEnumerable<Container>>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal XmlPortNodeAppender() {
      }

      /// <summary>
      /// Order matters: e1acc's containers always precede e2acc's. With e1 giving [x] and e2 giving
      /// an empty sequence, the result enumerates just [x].
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, Folded<XmlPortNode, IEnumerable<Container>> e1acc, Folded<XmlPortNode, IEnumerable<Container>> e2acc) {
        return SeqModule.Append(e1acc.Result, e2acc.Result);
      }

      internal static readonly CodeFormatter.XmlPortNodeAppender Instance = new CodeFormatter.XmlPortNodeAppender();
    }

    /// <summary>
    /// Counterpart of XmlPortNodeSelector for the abstract node type: it returns the child's
    /// containers unchanged and ignores the path and positions.
    /// </summary>
    [Serializable]
    internal sealed class AbstractXmlPortNodeSelector : OptimizedClosures.FSharpFunc<Paths, Folded<AbstractXmlPortNode, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal AbstractXmlPortNodeSelector() {
      }

      public override IEnumerable<Container> Invoke(Paths ctx, Folded<AbstractXmlPortNode, IEnumerable<Container>> nacc, ImmutableArray<Position> p) {
        return nacc.Result;
      }

      internal static readonly CodeFormatter.AbstractXmlPortNodeSelector Instance = new CodeFormatter.AbstractXmlPortNodeSelector();
    }

    /// <summary>
    /// Merges a named, table-bound xmlport element: the name and the table reference are received
    /// but do not affect the output.
    /// </summary>
    [Serializable]
    internal sealed class XmlPortAndPropertyAppender : OptimizedClosures.FSharpFunc<Paths, Identifier, ObjectReference, Folded<XmlPortNode, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal XmlPortAndPropertyAppender() {
      }

      /// <summary>
      /// Node containers come before property containers, so a consumer walking the result sees
      /// nested nodes first.
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, Identifier name, ObjectReference table, Folded<XmlPortNode, IEnumerable<Container>> nacc, Folded<Property, IEnumerable<Container>> pacc) {
        return SeqModule.Append(nacc.Result, pacc.Result);
      }

      internal static readonly CodeFormatter.XmlPortAndPropertyAppender Instance = new CodeFormatter.XmlPortAndPropertyAppender();
    }

    /// <summary>
    /// Same as XmlPortAndPropertyAppender for elements that carry a name but no table reference.
    /// </summary>
    [Serializable]
    internal sealed class NamedXmlPortPropertyAppender : OptimizedClosures.FSharpFunc<Paths, Identifier, Folded<XmlPortNode, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal NamedXmlPortPropertyAppender() {
      }

      public override IEnumerable<Container> Invoke(Paths ctx, Identifier name, Folded<XmlPortNode, IEnumerable<Container>> nacc, Folded<Property, IEnumerable<Container>> pacc) {
        return SeqModule.Append(nacc.Result, pacc.Result);
      }

      internal static readonly CodeFormatter.NamedXmlPortPropertyAppender Instance = new CodeFormatter.NamedXmlPortPropertyAppender();
    }

    /// <summary>
    /// First stage of a two-stage callback: it receives the expression, node and property results
    /// and returns a function that still expects a Position.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionPortPropertyBinder : OptimizedClosures.FSharpFunc<Paths, Identifier, Folded<Expression, IEnumerable<Container>>, Folded<XmlPortNode, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, FSharpFunc<Position, IEnumerable<Container>>> {
      [DebuggerNonUserCode]
        internal ExpressionPortPropertyBinder() {
      }

      [DebuggerNonUserCode]
        public override FSharpFunc<Position, IEnumerable<Container>> Invoke(Paths ctx, Identifier name, Folded<Expression, IEnumerable<Container>> eacc, Folded<XmlPortNode, IEnumerable<Container>> nacc, Folded<Property, IEnumerable<Container>> pacc) {
        // Captures every argument in a new PositionedExpressionAppender; no Result is read yet, so
        // nothing is enumerated until that function is invoked and its sequence consumed.
        return new CodeFormatter.PositionedExpressionAppender(this,ctx,name,eacc,nacc,pacc);
      }

      internal static readonly CodeFormatter.ExpressionPortPropertyBinder Instance = new CodeFormatter.ExpressionPortPropertyBinder();
    }

    /// <summary>
    /// Holds the arguments captured by ExpressionPortPropertyBinder and produces the final sequence
    /// once it is given a position.
    /// </summary>
    [Serializable]
    internal sealed class PositionedExpressionAppender : FSharpFunc<Position, IEnumerable<Container>> {
    /// <summary>
    /// The binder that created this object; Invoke does not read it.
    /// </summary>
    public CodeFormatter.ExpressionPortPropertyBinder Parent;

      public Paths ctx;

      public Identifier name;

      public Folded<Expression, IEnumerable<Container>> eacc;

      public Folded<XmlPortNode, IEnumerable<Container>> nacc;

      public Folded<Property, IEnumerable<Container>> pacc;

      [DebuggerNonUserCode]
        internal PositionedExpressionAppender(CodeFormatter.ExpressionPortPropertyBinder parent,Paths ctx,Identifier name,Folded<Expression, IEnumerable<Container>> eacc,Folded<XmlPortNode, IEnumerable<Container>> nacc,Folded<Property, IEnumerable<Container>> pacc) {
        Parent = parent;
        this.ctx = ctx;
        this.name = name;
        this.eacc = eacc;
        this.nacc = nacc;
        this.pacc = pacc;
      }

      /// <summary>
      /// Concatenates in three steps, expression, then node, then property containers, so eacc [e],
      /// nacc [n1, n2] and pacc [p] give [e, n1, n2, p]. The epos argument does not change the
      /// result.
      /// </summary>
      public override IEnumerable<Container> Invoke(Position epos) {
        return SeqModule.Append(SeqModule.Append(eacc.Result, nacc.Result), pacc.Result);
      }
    }

    /// <summary>
    /// Returns only the property containers of a named item; the path and name play no part.
    /// </summary>
    [Serializable]
    internal sealed class PropertySelector3 : OptimizedClosures.FSharpFunc<Paths, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal PropertySelector3() {
      }

      public override IEnumerable<Container> Invoke(Paths ctx, Identifier name, Folded<Property, IEnumerable<Container>> pacc) {
        return pacc.Result;
      }

      internal static readonly CodeFormatter.PropertySelector3 Instance = new CodeFormatter.PropertySelector3();
    }

    /// <summary>
    /// Expression-and-property merge for items with no xmlport node: unlike
    /// ExpressionPortPropertyBinder it takes the Position in the same call and returns the sequence
    /// directly.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionPropertyAppender2 : OptimizedClosures.FSharpFunc<Paths, Identifier, Folded<Expression, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, Position, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal ExpressionPropertyAppender2() {
      }

      /// <summary>
      /// Expression containers are listed before property containers; the position is accepted but
      /// ignored.
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, Identifier name, Folded<Expression, IEnumerable<Container>> eacc, Folded<Property, IEnumerable<Container>> pacc, Position epos) {
        return SeqModule.Append(eacc.Result, pacc.Result);
      }

      internal static readonly CodeFormatter.ExpressionPropertyAppender2 Instance = new CodeFormatter.ExpressionPropertyAppender2();
    }

    /// <summary>
    /// Same constant-function behaviour as InitialContainerFunction: the sequence given at
    /// construction is returned for every path.
    /// </summary>
    [Serializable]
    internal sealed class InitialContainerCarrier : FSharpFunc<Paths, IEnumerable<Container>> {
    public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
        internal InitialContainerCarrier(IEnumerable<Container> initial) {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Paths ctx) {
        return initial;
      }
    }

    /// <summary>
    /// Joins the containers of two adjacent enum values, so a whole value list is reduced pairwise
    /// into one sequence.
    /// </summary>
    [Serializable]
    internal sealed class EnumValueAppender : OptimizedClosures.FSharpFunc<Paths, Folded<EnumValue, IEnumerable<Container>>, Folded<EnumValue, IEnumerable<Container>>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal EnumValueAppender() {
      }

      /// <summary>
      /// ev1acc's containers come first; joining two empty results yields an empty sequence, not
      /// null.
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, Folded<EnumValue, IEnumerable<Container>> ev1acc, Folded<EnumValue, IEnumerable<Container>> ev2acc) {
        return SeqModule.Append(ev1acc.Result, ev2acc.Result);
      }

      internal static readonly CodeFormatter.EnumValueAppender Instance = new CodeFormatter.EnumValueAppender();
    }

    /// <summary>
    /// Passes through the property containers of an item identified by an integer and a name;
    /// neither identifier nor the positions alter the output.
    /// </summary>
    [Serializable]
    internal sealed class IndexedPropertySelector : OptimizedClosures.FSharpFunc<Paths, int, Identifier, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal IndexedPropertySelector() {
      }

      /// <summary>
      /// Any id value, including zero or negative ones, gives the same result, because only
      /// pacc.Result is read.
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, int id, Identifier name, Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p) {
        return pacc.Result;
      }

      internal static readonly CodeFormatter.IndexedPropertySelector Instance = new CodeFormatter.IndexedPropertySelector();
    }

    /// <summary>
    /// Another holder that returns its captured sequence for every path and does not copy it.
    /// </summary>
    [Serializable]
    internal sealed class InitialContainerHolder : FSharpFunc<Paths, IEnumerable<Container>> {
    public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
        internal InitialContainerHolder(IEnumerable<Container> initial) {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Paths ctx) {
        return initial;
      }
    }

    /// <summary>
    /// Joins the containers of two sibling .NET assembly entries, with a1acc's containers first.
    /// </summary>
    [Serializable]
    internal sealed class AssemblyAppender : OptimizedClosures.FSharpFunc<Paths, Folded<DotNetAssembly, IEnumerable<Container>>, Folded<DotNetAssembly, IEnumerable<Container>>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal AssemblyAppender() {
      }

      public override IEnumerable<Container> Invoke(Paths ctx, Folded<DotNetAssembly, IEnumerable<Container>> a1acc, Folded<DotNetAssembly, IEnumerable<Container>> a2acc) {
        return SeqModule.Append(a1acc.Result, a2acc.Result);
      }

      internal static readonly CodeFormatter.AssemblyAppender Instance = new CodeFormatter.AssemblyAppender();
    }

    /// <summary>
    /// Merges a named item's property containers with those of its .NET type declaration.
    /// </summary>
    [Serializable]
    internal sealed class PropertyTypeAppender : OptimizedClosures.FSharpFunc<Paths, Identifier, Folded<Property, IEnumerable<Container>>, Folded<DotNetTypeDeclaration, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal PropertyTypeAppender() {
      }

      /// <summary>
      /// Property containers precede type-declaration containers; the identifier and positions do
      /// not affect the result.
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, Identifier id, Folded<Property, IEnumerable<Container>> pacc, Folded<DotNetTypeDeclaration, IEnumerable<Container>> tacc, ImmutableArray<Position> p) {
        return SeqModule.Append(pacc.Result, tacc.Result);
      }

      internal static readonly CodeFormatter.PropertyTypeAppender Instance = new CodeFormatter.PropertyTypeAppender();
    }

    /// <summary>
    /// Returns the sequence passed to its constructor for any path; the public field can be
    /// reassigned, which changes later results.
    /// </summary>
    [Serializable]
    internal sealed class InitialContainerProvider : FSharpFunc<Paths, IEnumerable<Container>> {
    public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
        internal InitialContainerProvider(IEnumerable<Container> initial) {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Paths ctx) {
        return initial;
      }
    }

    /// <summary>
    /// Joins the containers of two sibling .NET type declarations, left operand first.
    /// </summary>
    [Serializable]
    internal sealed class TypeDeclarationAppender : OptimizedClosures.FSharpFunc<Paths, Folded<DotNetTypeDeclaration, IEnumerable<Container>>, Folded<DotNetTypeDeclaration, IEnumerable<Container>>, IEnumerable<Container>> {
      [DebuggerNonUserCode]
        internal TypeDeclarationAppender() {
      }

      /// <summary>
      /// Because the append is lazy, a long chain of these joins is only walked when the final
      /// sequence is enumerated.
      /// </summary>
      public override IEnumerable<Container> Invoke(Paths ctx, Folded<DotNetTypeDeclaration, IEnumerable<Container>> t1acc, Folded<DotNetTypeDeclaration, IEnumerable<Container>> t2acc) {
        return SeqModule.Append(t1acc.Result, t2acc.Result);
      }

      internal static readonly CodeFormatter.TypeDeclarationAppender Instance = new CodeFormatter.TypeDeclarationAppender();
    }

    /// <summary>
    /// First stage of a two-stage callback for an aliased expression item: it records the arguments
    /// and returns a function that still awaits an array of positions.
    /// </summary>
    [Serializable]
    internal sealed class AliasedExpressionBinder : OptimizedClosures.FSharpFunc<Paths, Identifier, Expression, FSharpOption<Identifier>, Folded<Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> {
      [DebuggerNonUserCode]
        internal AliasedExpressionBinder() {
      }

      [DebuggerNonUserCode]
        public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(Paths ctx, Identifier id, Expression exp, FSharpOption<Identifier> alias, Folded<Property, IEnumerable<Container>> pacc) {
        // Builds an AliasedExpressionClosure holding all five arguments; no Result is read at this
        // point.
        return new CodeFormatter.AliasedExpressionClosure(this,ctx,id,exp,alias,pacc);
      }

      internal static readonly CodeFormatter.AliasedExpressionBinder Instance = new CodeFormatter.AliasedExpressionBinder();
    }

    [Serializable]
    internal sealed partial class AliasedExpressionClosure : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> {
    /// <summary>
    /// The AliasedExpressionBinder that created this closure, stored along with the captured
    /// arguments below.
    /// </summary>
    public CodeFormatter.AliasedExpressionBinder Factory;

      public Paths ctx;

      public Identifier id;

      /// <summary>
      /// The expression itself is captured rather than a folded result, unlike the Folded property
      /// result in pacc.
      /// </summary>
      public Expression exp;

      /// <summary>
      /// Optional alias as passed to the binder; it can be None.
      /// </summary>
      public FSharpOption<Identifier> alias;

      public Folded<Property, IEnumerable<Container>> pacc;

      [DebuggerNonUserCode]
        internal AliasedExpressionClosure(CodeFormatter.AliasedExpressionBinder factory, Paths ctx, Identifier id, Expression exp, FSharpOption<Identifier> alias, Folded<Property, IEnumerable<Container>> pacc) {
        Factory = factory;
        this.ctx = ctx;
        this.id = id;
        this.exp = exp;
        this.alias = alias;
        this.pacc = pacc;
      }
    }
  }
