/*
 * Finds the path of the node that a local key picks out, for several kinds of element nodes. Each
 * method first checks the node's own identifier with PathIfIdentifierAt against the current
 * context path. It then chains that outcome through FirstFound with the Result values already
 * folded from the node's children, in a fixed order: the identifier first, then child elements or
 * expressions, then properties last. Only the children's Result is read, so the children must be
 * folded before these methods run.
 */
namespace Vallavan.Prism;

using global::System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Folder;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;

public static partial class NodePathExtensions
{
    /// <summary>
    /// The identifier here comes from the Source of the folded identifier rather than from its own
    /// parameter. It is checked ahead of the field list's result and then the properties.
    /// </summary>
    internal static FSharpValueOption<NodePath> nd_field_group(int localKey, NodePath ctx, Folded<Identifier, FSharpValueOption<NodePath>> aidacc, FieldGroupModification fgm, Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>> fieldsacc, Folded<Property, FSharpValueOption<NodePath>> pacc, ImmutableArray<Position> p)
    {
        var found = FirstFound(PathIfIdentifierAt(localKey, aidacc.Source, ctx), fieldsacc.Result);
        return FirstFound(found, pacc.Result);
    }

    /// <summary>
    /// The query element results sit between the id and the properties in the chain.
    /// </summary>
    internal static FSharpValueOption<NodePath> nd_query_id(int localKey, NodePath ctx, Identifier id, ObjectReference tref, Folded<QueryElement, FSharpValueOption<NodePath>> qeacc, Folded<Property, FSharpValueOption<NodePath>> pracc)
    {
        var found = FirstFound(PathIfIdentifierAt(localKey, id, ctx), qeacc.Result);
        return FirstFound(found, pracc.Result);
    }

    /// <summary>
    /// The optional field's folded result is checked after the id, before properties.
    /// </summary>
    internal static FSharpValueOption<NodePath> nd_denominator(int localKey, NodePath ctx, Identifier id, Folded<FSharpOption<Identifier>, FSharpValueOption<NodePath>> fieldacc, Folded<Property, FSharpValueOption<NodePath>> pracc)
    {
        var found = FirstFound(PathIfIdentifierAt(localKey, id, ctx), fieldacc.Result);
        return FirstFound(found, pracc.Result);
    }

    internal static FSharpValueOption<NodePath> nd_require_field(int localKey, NodePath ctx, Identifier id, Folded<Identifier, FSharpValueOption<NodePath>> fieldacc, Folded<Property, FSharpValueOption<NodePath>> pracc)
    {
        var found = FirstFound(PathIfIdentifierAt(localKey, id, ctx), fieldacc.Result);
        return FirstFound(found, pracc.Result);
    }

    internal static FSharpValueOption<NodePath> nd_xmlport_element_table(int localKey, NodePath ctx, Identifier name, ObjectReference table, Folded<XmlPortNode, FSharpValueOption<NodePath>> nacc, Folded<Property, FSharpValueOption<NodePath>> pacc)
    {
        var found = FirstFound(PathIfIdentifierAt(localKey, name, ctx), nacc.Result);
        return FirstFound(found, pacc.Result);
    }

    internal static FSharpValueOption<NodePath> nd_xmlport_element_variable(int localKey, NodePath ctx, Identifier name, Folded<XmlPortNode, FSharpValueOption<NodePath>> nacc, Folded<Property, FSharpValueOption<NodePath>> pacc)
    {
        var found = FirstFound(PathIfIdentifierAt(localKey, name, ctx), nacc.Result);
        return FirstFound(found, pacc.Result);
    }

    /// <summary>
    /// Four candidates are chained: the name, then the expression's result, then nested nodes, then
    /// properties. Reordering these calls changes which candidate FirstFound receives first.
    /// </summary>
    internal static FSharpValueOption<NodePath> nd_xmlport_field(int localKey, NodePath ctx, Identifier name, Folded<Expression, FSharpValueOption<NodePath>> eacc, Folded<XmlPortNode, FSharpValueOption<NodePath>> nacc, Folded<Property, FSharpValueOption<NodePath>> pacc, Position epos)
    {
        var found = FirstFound(PathIfIdentifierAt(localKey, name, ctx), eacc.Result);
        found = FirstFound(found, nacc.Result);
        return FirstFound(found, pacc.Result);
    }

    /// <summary>
    /// This node has no child elements, so only the name and the properties are combined.
    /// </summary>
    internal static FSharpValueOption<NodePath> nd_global_access_var(int localKey, NodePath ctx, Identifier name, Folded<Property, FSharpValueOption<NodePath>> pacc)
    {
        return FirstFound(PathIfIdentifierAt(localKey, name, ctx), pacc.Result);
    }

    internal static FSharpValueOption<NodePath> nd_rename(int localKey, NodePath ctx, Identifier name, Folded<Expression, FSharpValueOption<NodePath>> eacc, Folded<Property, FSharpValueOption<NodePath>> pacc, Position epos)
    {
        var found = FirstFound(PathIfIdentifierAt(localKey, name, ctx), eacc.Result);
        return FirstFound(found, pacc.Result);
    }

    /// <summary>
    /// Only the name and the property results feed the returned path.
    /// </summary>
    internal static FSharpValueOption<NodePath> nd_integer_with_positions(int localKey, NodePath ctx, int value, Identifier name, Folded<Property, FSharpValueOption<NodePath>> pacc, ImmutableArray<Position> p)
    {
        return FirstFound(PathIfIdentifierAt(localKey, name, ctx), pacc.Result);
    }
}
