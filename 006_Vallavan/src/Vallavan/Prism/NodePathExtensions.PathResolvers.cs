/*
 * Provides F# function objects that each compute an optional NodePath for one kind of syntax node
 * by combining a direct identifier lookup with results already folded from the node's parts. Each
 * resolver tries its candidates in a fixed order and returns the first that has a value, so an
 * identifier match beats folded child results, which in turn beat folded property results. Most
 * hold an integer key and ask PathIfIdentifierAt for a direct match within the context path, while
 * the two keyless resolvers are shared singletons. The factory types take a node's parts and
 * return a one-argument resolver over a position array, which makes the choice only when it is
 * invoked.
 */
using System;
using System.Collections.Immutable;

namespace Vallavan.Prism
{
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using Vallavan.Folder;
  using Vallavan.Syntax;
  using NodePath = Vallavan.Semantics.NodePath;
  using PathOption = Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>;
  using PathResolver = Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>;

  public static partial class NodePathExtensions
  {
    /// <summary>
    /// Resolves an expression-bearing node, trying in turn its identifier, its folded expression
    /// and its folded properties.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionPathResolver : PathResolver
    {
      public int localKey;
      public KeyedColumnPath owner;
      public NodePath ctx;
      public Identifier id;
      public Folded<Expression, PathOption> eacc;
      public Folded<Property, PathOption> pacc;
      public Position epos;

      /// <summary>
      /// Captures every input so that Invoke needs only the position array.
      /// </summary>
      internal ExpressionPathResolver(int localKey, KeyedColumnPath owner, NodePath ctx, Identifier id, Folded<Expression, PathOption> eacc, Folded<Property, PathOption> pacc, Position epos)
      {
        this.localKey = localKey;
        this.owner = owner;
        this.ctx = ctx;
        this.id = id;
        this.eacc = eacc;
        this.pacc = pacc;
        this.epos = epos;
      }

      /// <summary>
      /// Both fallback results are read before any choice is made, so precedence alone decides
      /// which one wins. For example, if the identifier gives none and the expression gives a path,
      /// that path is returned and the property result is dropped; if both give none, the property
      /// result is returned, and it may also be none.
      /// </summary>
      public override PathOption Invoke(ImmutableArray<Position> p)
      {
        // The key comes from the owner rather than from this object's own localKey field.
        PathOption byId = PathIfIdentifierAt(owner.localKey, id, ctx);
        PathOption byExpression = eacc.Result;
        PathOption found = byId.IsSome ? byId : byExpression;
        PathOption byProperty = pacc.Result;
        return found.IsSome ? found : byProperty;
      }
    }

    /// <summary>
    /// Resolves a label node by its identifier alone, ignoring the label text and attributes.
    /// </summary>
    [Serializable]
    internal sealed class LabelPathResolver : OptimizedClosures.FSharpFunc<NodePath, Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>, PathOption>
    {
      public int localKey;

      internal LabelPathResolver(int localKey)
      {
        this.localKey = localKey;
      }

      /// <summary>
      /// The string, attributes and positions play no part in the result.
      /// </summary>
      public override PathOption Invoke(NodePath ctx, Identifier id, string str, FSharpOption<LabelAttributes> attrs, ImmutableArray<Position> p)
      => PathIfIdentifierAt(localKey, id, ctx);
    }

    /// <summary>
    /// Resolves an option-list node by its identifier alone; the list of identifier/string pairs is
    /// not consulted.
    /// </summary>
    [Serializable]
    internal sealed class OptionListPathResolver : OptimizedClosures.FSharpFunc<NodePath, Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>, PathOption>
    {
      public int localKey;

      internal OptionListPathResolver(int localKey)
      {
        this.localKey = localKey;
      }

      public override PathOption Invoke(NodePath ctx, Identifier id, FSharpList<IdentifierEqualsString> idss, ImmutableArray<Position> p)
      => PathIfIdentifierAt(localKey, id, ctx);
    }

    /// <summary>
    /// Resolves a report-columns node, preferring its own identifier over the result folded from
    /// its columns.
    /// </summary>
    [Serializable]
    internal sealed class ReportColumnsPathResolver : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, PathOption>, Folded<ReportColumns, PathOption>, PathOption>
    {
      public int localKey;

      internal ReportColumnsPathResolver(int localKey)
      {
        this.localKey = localKey;
      }

      public override PathOption Invoke(NodePath ctx, Folded<Identifier, PathOption> idacc, Folded<ReportColumns, PathOption> rcacc)
      {
        // The identifier is taken from Source, meaning the node as it was before folding, not from
        // its folded result.
        PathOption byId = PathIfIdentifierAt(localKey, idacc.Source, ctx);
        PathOption byColumns = rcacc.Result;
        return byId.IsSome ? byId : byColumns;
      }
    }

    /// <summary>
    /// Resolves a report data-items node the same way as report columns; the positioning argument
    /// does not affect the result.
    /// </summary>
    [Serializable]
    internal sealed class ReportDataItemsPathResolver : OptimizedClosures.FSharpFunc<NodePath, Positioning, Folded<Identifier, PathOption>, Folded<ReportDataItems, PathOption>, PathOption>
    {
      public int localKey;

      internal ReportDataItemsPathResolver(int localKey)
      {
        this.localKey = localKey;
      }

      public override PathOption Invoke(NodePath ctx, Positioning pos, Folded<Identifier, PathOption> idacc, Folded<ReportDataItems, PathOption> rdiacc)
      {
        PathOption byId = PathIfIdentifierAt(localKey, idacc.Source, ctx);
        PathOption byDataItems = rdiacc.Result;
        return byId.IsSome ? byId : byDataItems;
      }
    }

    /// <summary>
    /// Resolves a node that has only an identifier and properties, where the identifier wins over
    /// the folded property result.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierPropertyPathResolver : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, PathOption>, Folded<Property, PathOption>, PathOption>
    {
      public int localKey;

      internal IdentifierPropertyPathResolver(int localKey)
      {
        this.localKey = localKey;
      }

      public override PathOption Invoke(NodePath ctx, Folded<Identifier, PathOption> idacc, Folded<Property, PathOption> pacc)
      {
        PathOption byId = PathIfIdentifierAt(localKey, idacc.Source, ctx);
        PathOption byProperty = pacc.Result;
        return byId.IsSome ? byId : byProperty;
      }
    }

    /// <summary>
    /// Takes a field-list node's parts and returns a resolver that still awaits the position array,
    /// matching the one-argument PathResolver shape.
    /// </summary>
    [Serializable]
    internal sealed class FieldListResolverFactory : OptimizedClosures.FSharpFunc<NodePath, bool, Identifier, Folded<FSharpList<Identifier>, PathOption>, Folded<Property, PathOption>, PathResolver>
    {
      public int localKey;

      internal FieldListResolverFactory(int localKey)
      {
        this.localKey = localKey;
      }

      /// <summary>
      /// Passes itself as the owner, and the new resolver reads the key from that owner.
      /// </summary>
      public override PathResolver Invoke(NodePath ctx, bool _enabled, Identifier id, Folded<FSharpList<Identifier>, PathOption> fieldsacc, Folded<Property, PathOption> pacc)
      => new FieldListPathResolver(localKey, this, ctx, _enabled, id, fieldsacc, pacc);
    }

    /// <summary>
    /// Deferred resolver built by FieldListResolverFactory, holding that factory's arguments until
    /// it is invoked.
    /// </summary>
    [Serializable]
    internal sealed class FieldListPathResolver : PathResolver
    {
      public int localKey;
      /// <summary>
      /// Supplies the key at invoke time and is the same factory that created this object.
      /// </summary>
      public FieldListResolverFactory owner;
      public NodePath ctx;
      public bool _enabled;
      public Identifier id;
      public Folded<FSharpList<Identifier>, PathOption> fieldsacc;
      public Folded<Property, PathOption> pacc;

      internal FieldListPathResolver(int localKey, FieldListResolverFactory owner, NodePath ctx, bool _enabled, Identifier id, Folded<FSharpList<Identifier>, PathOption> fieldsacc, Folded<Property, PathOption> pacc)
      {
        this.localKey = localKey;
        this.owner = owner;
        this.ctx = ctx;
        this._enabled = _enabled;
        this.id = id;
        this.fieldsacc = fieldsacc;
        this.pacc = pacc;
      }

      /// <summary>
      /// Order is identifier, then the folded field list, then the folded properties, with the
      /// first value present returned.
      /// </summary>
      public override PathOption Invoke(ImmutableArray<Position> p)
      {
        PathOption byId = PathIfIdentifierAt(owner.localKey, id, ctx);
        PathOption byFields = fieldsacc.Result;
        PathOption found = byId.IsSome ? byId : byFields;
        PathOption byProperty = pacc.Result;
        return found.IsSome ? found : byProperty;
      }
    }

    /// <summary>
    /// Resolves a type-definition node, taking the identifier from the third element of the tuple
    /// argument.
    /// </summary>
    [Serializable]
    internal sealed class TypeDefinitionPathResolver : OptimizedClosures.FSharpFunc<NodePath, Tuple<int, bool, Identifier, TypeDefinition>, Folded<TypeDefinition, PathOption>, Folded<Property, PathOption>, ImmutableArray<Position>, PathOption>
    {
      public int localKey;

      internal TypeDefinitionPathResolver(int localKey)
      {
        this.localKey = localKey;
      }

      /// <summary>
      /// Of the tuple, only Item3 is read; the integer and flag elements do not affect the choice.
      /// </summary>
      public override PathOption Invoke(NodePath ctx, Tuple<int, bool, Identifier, TypeDefinition> fh, Folded<TypeDefinition, PathOption> tdacc, Folded<Property, PathOption> pacc, ImmutableArray<Position> p)
      {
        PathOption byId = PathIfIdentifierAt(localKey, fh.Item3, ctx);
        PathOption byTypeDefinition = tdacc.Result;
        // A match on the identifier hides any path folded from the type definition, and either of
        // them hides the property result.
        PathOption found = byId.IsSome ? byId : byTypeDefinition;
        PathOption byProperty = pacc.Result;
        return found.IsSome ? found : byProperty;
      }
    }

    /// <summary>
    /// Resolves a single system field by looking up its Name as an identifier in the context.
    /// </summary>
    [Serializable]
    internal sealed class SystemFieldPathResolver : OptimizedClosures.FSharpFunc<NodePath, SystemField, PathOption>
    {
      public int localKey;

      internal SystemFieldPathResolver(int localKey)
      {
        this.localKey = localKey;
      }

      public override PathOption Invoke(NodePath ctx, SystemField sf)
      => PathIfIdentifierAt(localKey, sf.Name, ctx);
    }

    /// <summary>
    /// Keyless resolver that merges the folded result of one system field with the folded result of
    /// the system field list.
    /// </summary>
    [Serializable]
    internal sealed class SystemFieldsPathResolver : OptimizedClosures.FSharpFunc<NodePath, Folded<SystemField, PathOption>, Folded<FSharpList<SystemField>, PathOption>, PathOption>
    {
      internal SystemFieldsPathResolver()
      {
      }

      /// <summary>
      /// The context path is not consulted; the choice depends only on the two folded results.
      /// </summary>
      public override PathOption Invoke(NodePath _ctx, Folded<SystemField, PathOption> sfacc, Folded<FSharpList<SystemField>, PathOption> sfsacc)
      {
        PathOption bySystemField = sfacc.Result;
        PathOption bySystemFields = sfsacc.Result;
        // The single field's result takes precedence, and none comes back only when both folds
        // produced none.
        return bySystemField.IsSome ? bySystemField : bySystemFields;
      }

      /// <summary>
      /// One shared instance is enough because the object holds no state.
      /// </summary>
      internal static readonly SystemFieldsPathResolver Instance = new SystemFieldsPathResolver();
    }

    /// <summary>
    /// Keyless resolver that trusts the identifier's folded result instead of calling
    /// PathIfIdentifierAt.
    /// </summary>
    [Serializable]
    internal sealed class AccumulatedIdentifierPathResolver : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, PathOption>, Folded<Property, PathOption>, ImmutableArray<Position>, PathOption>
    {
      internal AccumulatedIdentifierPathResolver()
      {
      }

      public override PathOption Invoke(NodePath ctx, Folded<Identifier, PathOption> idacc, Folded<Property, PathOption> pacc, ImmutableArray<Position> p)
      {
        // This uses Result, the folded output for the identifier, where the keyed resolvers use
        // Source.
        PathOption byId = idacc.Result;
        PathOption byProperty = pacc.Result;
        return byId.IsSome ? byId : byProperty;
      }

      /// <summary>
      /// Stateless, so every caller can share this one instance.
      /// </summary>
      internal static readonly AccumulatedIdentifierPathResolver Instance = new AccumulatedIdentifierPathResolver();
    }

    /// <summary>
    /// Numbered counterpart of FieldListResolverFactory, taking an optional number in place of a
    /// flag.
    /// </summary>
    [Serializable]
    internal sealed class NumberedFieldListResolverFactory : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<int>, Identifier, Folded<FSharpList<Identifier>, PathOption>, Folded<Property, PathOption>, PathResolver>
    {
      public int localKey;

      internal NumberedFieldListResolverFactory(int localKey)
      {
        this.localKey = localKey;
      }

      /// <summary>
      /// The optional number is stored on the resolver and does not change how the path is chosen.
      /// </summary>
      public override PathResolver Invoke(NodePath ctx, FSharpOption<int> no, Identifier id, Folded<FSharpList<Identifier>, PathOption> fieldsacc, Folded<Property, PathOption> pacc)
      => new NumberedFieldListPathResolver(localKey, this, ctx, no, id, fieldsacc, pacc);
    }

    /// <summary>
    /// Deferred resolver built by NumberedFieldListResolverFactory, with the same lookup order as
    /// FieldListPathResolver.
    /// </summary>
    [Serializable]
    internal sealed class NumberedFieldListPathResolver : PathResolver
    {
      public int localKey;
      /// <summary>
      /// Provides localKey when the resolver is invoked, and the factory passed in its own key to
      /// the constructor, so the two keys match.
      /// </summary>
      public NumberedFieldListResolverFactory owner;
      public NodePath ctx;
      public FSharpOption<int> no;
      public Identifier id;
      public Folded<FSharpList<Identifier>, PathOption> fieldsacc;
      public Folded<Property, PathOption> pacc;

      internal NumberedFieldListPathResolver(int localKey, NumberedFieldListResolverFactory owner, NodePath ctx, FSharpOption<int> no, Identifier id, Folded<FSharpList<Identifier>, PathOption> fieldsacc, Folded<Property, PathOption> pacc)
      {
        this.localKey = localKey;
        this.owner = owner;
        this.ctx = ctx;
        this.no = no;
        this.id = id;
        this.fieldsacc = fieldsacc;
        this.pacc = pacc;
      }

      /// <summary>
      /// The identifier is tried first, then the folded field list, then the folded properties.
      /// </summary>
      public override PathOption Invoke(ImmutableArray<Position> p)
      {
        PathOption byId = PathIfIdentifierAt(owner.localKey, id, ctx);
        PathOption byFields = fieldsacc.Result;
        PathOption found = byId.IsSome ? byId : byFields;
        PathOption byProperty = pacc.Result;
        return found.IsSome ? found : byProperty;
      }
    }
  }
}
