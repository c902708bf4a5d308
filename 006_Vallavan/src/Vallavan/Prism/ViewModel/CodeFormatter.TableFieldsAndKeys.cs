/*
 * These classes are F# function objects that turn the folded results of child syntax nodes into
 * sequences of Container values. There is one class for each node shape: keys, fields, field
 * groups, type definitions, system fields, identifiers and query elements. Each Invoke either
 * passes a single child's Result through or joins two or three Results with SeqModule.Append,
 * which keeps child order and is lazy. Stateless classes are shared through static Instance
 * fields, and the constant classes return a sequence fixed at construction. The factory classes
 * capture a node's arguments in a new object and return a one-argument function that builds the
 * containers only when it receives an ImmutableArray<Position>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;
namespace Vallavan.Prism.ViewModel
{
  public static partial class CodeFormatter
  {
    internal sealed partial class FieldAndPropertyContainers : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
    {
      /// <summary>
      /// Ignores the position array and returns the fields result followed by the property result.
      /// Seq.append is lazy, so neither Result is enumerated until the caller walks the output.
      /// </summary>
      public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
      {
        return SeqModule.Append(this.fieldsacc.Result, this.pacc.Result);
      }
    }
    /// <summary>
    /// Handles a key node: the key's folded containers become this node's containers unchanged,
    /// with nothing prepended or appended.
    /// </summary>
    [Serializable]
    internal sealed class KeyContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<Key, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal KeyContainers()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Key, IEnumerable<Container>> kacc, ImmutableArray<Position> p)
      {
        return kacc.Result;
      }
      /// <summary>
      /// The class holds no state, so one shared instance serves every call; the other Instance
      /// fields here follow the same rule.
      /// </summary>
      internal static readonly KeyContainers Instance = new CodeFormatter.KeyContainers();
    }
    /// <summary>
    /// Joins two sibling field results in order, all of the first field's containers and then the
    /// second's. Example: results [a] and [b, c] give [a, b, c], and an empty first result gives
    /// just [b, c].
    /// </summary>
    [Serializable]
    internal sealed class FieldContainerAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<Field, IEnumerable<Container>>, Folded<Field, IEnumerable<Container>>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal FieldContainerAppender()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Field, IEnumerable<Container>> f1acc, Folded<Field, IEnumerable<Container>> f2acc)
      {
        return SeqModule.Append(f1acc.Result, f2acc.Result);
      }
      internal static readonly FieldContainerAppender Instance = new CodeFormatter.FieldContainerAppender();
    }
    /// <summary>
    /// For a type definition node, the tuple fh and the positions are not read. The output is the
    /// nested type definition's containers followed by the property containers.
    /// </summary>
    [Serializable]
    internal sealed class TypeDefinitionContainers : OptimizedClosures.FSharpFunc<NodePath, Tuple<int, Identifier, TypeDefinition>, Folded<TypeDefinition, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal TypeDefinitionContainers()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Tuple<int, Identifier, TypeDefinition> fh, Folded<TypeDefinition, IEnumerable<Container>> tdacc, Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p)
      {
        return SeqModule.Append(tdacc.Result, pacc.Result);
      }
      internal static readonly TypeDefinitionContainers Instance = new CodeFormatter.TypeDefinitionContainers();
    }
    /// <summary>
    /// Callback for a single system field that returns the sequence captured at construction,
    /// whatever the path or field passed in.
    /// </summary>
    [Serializable]
    internal sealed class SystemFieldConstant : OptimizedClosures.FSharpFunc<NodePath, SystemField, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;
      [DebuggerNonUserCode]
      internal SystemFieldConstant(IEnumerable<Container> initial)
      {
        // The sequence is stored as given and returned as is on each call, so every system field
        // gets the same instance.
        this.initial = initial;
      }
      public override IEnumerable<Container> Invoke(NodePath ctx, SystemField sf)
      {
        return this.initial;
      }
    }
    /// <summary>
    /// Joins one system field's containers with those of a system field list, the single field's
    /// containers first. Applied step by step, this flattens a list of system fields in list order.
    /// </summary>
    [Serializable]
    internal sealed class SystemFieldListContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<SystemField, IEnumerable<Container>>, Folded<FSharpList<SystemField>, IEnumerable<Container>>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal SystemFieldListContainers()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<SystemField, IEnumerable<Container>> sfacc, Folded<FSharpList<SystemField>, IEnumerable<Container>> sfsacc)
      {
        return SeqModule.Append(sfacc.Result, sfsacc.Result);
      }
      internal static readonly SystemFieldListContainers Instance = new CodeFormatter.SystemFieldListContainers();
    }
    /// <summary>
    /// Identifier containers come first, then property containers. The position array does not
    /// affect the result.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierAndPropertyContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal IdentifierAndPropertyContainers()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Identifier, IEnumerable<Container>> idacc, Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p)
      {
        return SeqModule.Append(idacc.Result, pacc.Result);
      }
      internal static readonly IdentifierAndPropertyContainers Instance = new CodeFormatter.IdentifierAndPropertyContainers();
    }
    /// <summary>
    /// Passes the field's folded containers through unchanged, so a field node adds no containers
    /// of its own here.
    /// </summary>
    [Serializable]
    internal sealed class FieldContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<Field, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal FieldContainers()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Field, IEnumerable<Container>> facc, ImmutableArray<Position> p)
      {
        return facc.Result;
      }
      internal static readonly FieldContainers Instance = new CodeFormatter.FieldContainers();
    }
    /// <summary>
    /// A one-argument function of the path alone that returns the sequence captured at construction
    /// for any path.
    /// </summary>
    [Serializable]
    internal sealed class ConstantContainers : FSharpFunc<NodePath, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;
      [DebuggerNonUserCode]
      internal ConstantContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }
      public override IEnumerable<Container> Invoke(NodePath ctx)
      {
        return this.initial;
      }
    }
    /// <summary>
    /// Joins two field group results in order, the first group's containers before the second's,
    /// following the same rule as FieldContainerAppender.
    /// </summary>
    [Serializable]
    internal sealed class FieldGroupContainerAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<FieldGroup, IEnumerable<Container>>, Folded<FieldGroup, IEnumerable<Container>>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal FieldGroupContainerAppender()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<FieldGroup, IEnumerable<Container>> fg1acc, Folded<FieldGroup, IEnumerable<Container>> fg2acc)
      {
        return SeqModule.Append(fg1acc.Result, fg2acc.Result);
      }
      internal static readonly FieldGroupContainerAppender Instance = new CodeFormatter.FieldGroupContainerAppender();
    }
    /// <summary>
    /// Works in two stages: the five arguments are captured now, and the returned evaluator yields
    /// containers only when it later receives positions. The option no and the identifier id are
    /// stored, but the result does not depend on them.
    /// </summary>
    [Serializable]
    internal sealed class DeferredFieldsFactory : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<int>, Identifier, Folded<FSharpList<Identifier>, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
      [DebuggerNonUserCode]
      internal DeferredFieldsFactory()
      {

      }
      [DebuggerNonUserCode]
      public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, FSharpOption<int> no, Identifier id, Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc, Folded<Property, IEnumerable<Container>> pacc)
      {
        // Creates a new evaluator on each call because it carries per-node values, unlike the
        // shared singletons in this file.
        return new DeferredFieldsEvaluator(this, ctx, no, id, fieldsacc, pacc);
      }
      internal static readonly DeferredFieldsFactory Instance = new CodeFormatter.DeferredFieldsFactory();
    }
    /// <summary>
    /// Holds the factory's arguments until positions arrive; only fieldsacc and pacc feed the
    /// result.
    /// </summary>
    [Serializable]
    internal sealed class DeferredFieldsEvaluator : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public DeferredFieldsFactory Factory;
      public NodePath ctx;
      public FSharpOption<int> no;
      public Identifier id;
      public Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc;
      public Folded<Property, IEnumerable<Container>> pacc;
      [DebuggerNonUserCode]
      internal DeferredFieldsEvaluator(DeferredFieldsFactory factory, NodePath ctx, FSharpOption<int> no, Identifier id, Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc, Folded<Property, IEnumerable<Container>> pacc)
      {
        this.Factory = factory;
        this.ctx = ctx;
        this.no = no;
        this.id = id;
        this.fieldsacc = fieldsacc;
        this.pacc = pacc;
      }
      /// <summary>
      /// Field list containers come first, then property containers, and p is ignored. Example:
      /// fields [f1, f2] and property [q] give [f1, f2, q].
      /// </summary>
      public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
      {
        return SeqModule.Append(this.fieldsacc.Result, this.pacc.Result);
      }
    }
    /// <summary>
    /// Uses the same two-stage scheme as DeferredFieldsFactory, but also captures aidacc and the
    /// modification fgm. fgm is kept but not read when the containers are built.
    /// </summary>
    [Serializable]
    internal sealed class FieldGroupModificationFactory : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, IEnumerable<Container>>, FieldGroupModification, Folded<FSharpList<Identifier>, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
      [DebuggerNonUserCode]
      internal FieldGroupModificationFactory()
      {

      }
      [DebuggerNonUserCode]
      public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Folded<Identifier, IEnumerable<Container>> aidacc, FieldGroupModification fgm, Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc, Folded<Property, IEnumerable<Container>> pacc)
      {
        return new FieldGroupModificationContainers(this, ctx, aidacc, fgm, fieldsacc, pacc);
      }
      internal static readonly FieldGroupModificationFactory Instance = new CodeFormatter.FieldGroupModificationFactory();
    }
    [Serializable]
    internal sealed class FieldGroupModificationContainers : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FieldGroupModificationFactory Factory;
      public NodePath ctx;
      public Folded<Identifier, IEnumerable<Container>> aidacc;
      public FieldGroupModification fgm;
      public Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc;
      public Folded<Property, IEnumerable<Container>> pacc;
      [DebuggerNonUserCode]
      internal FieldGroupModificationContainers(FieldGroupModificationFactory factory, NodePath ctx, Folded<Identifier, IEnumerable<Container>> aidacc, FieldGroupModification fgm, Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc, Folded<Property, IEnumerable<Container>> pacc)
      {
        this.Factory = factory;
        this.ctx = ctx;
        this.aidacc = aidacc;
        this.fgm = fgm;
        this.fieldsacc = fieldsacc;
        this.pacc = pacc;
      }
      public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
      {
        // The nested Append calls fix the order as aidacc, then fieldsacc, then pacc. Example:
        // [a], [f] and [q] give [a, f, q], and an empty fields result gives [a, q].
        return SeqModule.Append(SeqModule.Append(this.aidacc.Result, this.fieldsacc.Result), this.pacc.Result);
      }
    }
    /// <summary>
    /// Passes the field group's folded containers through unchanged; the path and positions do not
    /// affect the result.
    /// </summary>
    [Serializable]
    internal sealed class FieldGroupContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<FieldGroup, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal FieldGroupContainers()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<FieldGroup, IEnumerable<Container>> fgacc, ImmutableArray<Position> p)
      {
        return fgacc.Result;
      }
      internal static readonly FieldGroupContainers Instance = new CodeFormatter.FieldGroupContainers();
    }
    /// <summary>
    /// Passes a query element's folded containers through unchanged.
    /// </summary>
    [Serializable]
    internal sealed class QueryElementContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<QueryElement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal QueryElementContainers()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<QueryElement, IEnumerable<Container>> eacc, ImmutableArray<Position> p)
      {
        return eacc.Result;
      }
      internal static readonly QueryElementContainers Instance = new CodeFormatter.QueryElementContainers();
    }
    /// <summary>
    /// Like ConstantContainers, it returns whatever sequence it was built with for any path.
    /// Nothing here forces that sequence to be empty.
    /// </summary>
    [Serializable]
    internal sealed class EmptyContainers : FSharpFunc<NodePath, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;
      [DebuggerNonUserCode]
      internal EmptyContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }
      public override IEnumerable<Container> Invoke(NodePath ctx)
      {
        return this.initial;
      }
    }
    /// <summary>
    /// Joins two query element results in order, the first element's containers before the
    /// second's, so a chain of such calls keeps element order.
    /// </summary>
    [Serializable]
    internal sealed class QueryElementContainerAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<QueryElement, IEnumerable<Container>>, Folded<QueryElement, IEnumerable<Container>>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal QueryElementContainerAppender()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<QueryElement, IEnumerable<Container>> e1acc, Folded<QueryElement, IEnumerable<Container>> e2acc)
      {
        return SeqModule.Append(e1acc.Result, e2acc.Result);
      }
      internal static readonly QueryElementContainerAppender Instance = new CodeFormatter.QueryElementContainerAppender();
    }
    /// <summary>
    /// Passes an abstract query element's folded containers through unchanged; the positions are
    /// ignored.
    /// </summary>
    [Serializable]
    internal sealed class AbstractQueryElementContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<AbstractQueryElement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal AbstractQueryElementContainers()
      {

      }
      public override IEnumerable<Container> Invoke(NodePath ctx, Folded<AbstractQueryElement, IEnumerable<Container>> aqeacc, ImmutableArray<Position> p)
      {
        return aqeacc.Result;
      }
      internal static readonly AbstractQueryElementContainers Instance = new CodeFormatter.AbstractQueryElementContainers();
    }
    /// <summary>
    /// Captures the identifier, the object reference tref and both accumulators in a new
    /// QueryPropertyAppender. That object is the position-taking function returned to the caller.
    /// </summary>
    [Serializable]
    internal sealed class QueryReferenceFactory : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<QueryElement, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
      [DebuggerNonUserCode]
      internal QueryReferenceFactory()
      {

      }
      [DebuggerNonUserCode]
      public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Identifier id, ObjectReference tref, Folded<QueryElement, IEnumerable<Container>> qeacc, Folded<Property, IEnumerable<Container>> pracc)
      {
        return new QueryPropertyAppender(this, ctx, id, tref, qeacc, pracc);
      }
      internal static readonly QueryReferenceFactory Instance = new CodeFormatter.QueryReferenceFactory();
    }
    [Serializable]
    internal sealed partial class QueryPropertyAppender : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QueryReferenceFactory Factory;
      public NodePath ctx;
      public Identifier id;
      public ObjectReference tref;
      public Folded<QueryElement, IEnumerable<Container>> QueryElementsFolded;
      public Folded<Property, IEnumerable<Container>> pracc;
      [DebuggerNonUserCode]
      internal QueryPropertyAppender(QueryReferenceFactory factory, NodePath ctx, Identifier id, ObjectReference tref, Folded<QueryElement, IEnumerable<Container>> qeacc, Folded<Property, IEnumerable<Container>> pracc)
      {
        this.Factory = factory;
        this.ctx = ctx;
        this.id = id;
        this.tref = tref;
        // qeacc is stored under the name QueryElementsFolded, while the other arguments keep their
        // parameter names as field names.
        this.QueryElementsFolded = qeacc;
        this.pracc = pracc;
      }
    }
  }
}
