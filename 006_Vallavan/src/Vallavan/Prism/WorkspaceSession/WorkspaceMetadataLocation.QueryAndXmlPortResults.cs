/*
 * Supplies F# function values that act as per-case handlers for folds over query elements, XML
 * port nodes, enum values, assemblies and type declarations, with every result typed as Unit. The
 * multi-argument handlers take a NodePath context, the case's own values, and its children already
 * folded into Folded<_, Unit> values, often followed by positions. Some handlers hand back a
 * child's Result unchanged, and the rest return F# unit directly. QueryDataItem and
 * XmlPortFieldElement return a second function that waits for the final position argument, keeping
 * the earlier arguments in their companion "At" classes. Handlers with no state expose one shared
 * static Instance.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.WorkspaceSession;

public static partial class WorkspaceMetadataLocation
{
    internal sealed partial class IgnoreFieldGroupModificationAt : FSharpFunc<ImmutableArray<Position>, Unit>
    {
        /// <summary>
        /// Debuggers step over this constructor because of DebuggerNonUserCode. It receives the
        /// parent handler and the five arguments that were supplied before the position array.
        /// </summary>
        [DebuggerNonUserCode]
        internal IgnoreFieldGroupModificationAt(WorkspaceMetadataLocation.IgnoreFieldGroupModification parent, NodePath ctx, Folded<Identifier, Unit> aidacc, FieldGroupModification fgm, Folded<FSharpList<Identifier>, Unit> fieldsacc, Folded<Property, Unit> pacc)
        {
            // The field named owner keeps the parent closure so it lives as long as this one. Each
            // remaining argument is stored under its own name for use after the positions arrive.
            owner = parent;
            this.ctx = ctx;
            this.aidacc = aidacc;
            this.fgm = fgm;
            this.fieldsacc = fieldsacc;
            this.pacc = pacc;
        }

        /// <summary>
        /// Reads neither p nor the stored fields and returns null, the runtime form of F# unit, so
        /// any position array, including an empty or default one, gives the same result.
        /// </summary>
        public override Unit Invoke(ImmutableArray<Position> p)
        {
            return null;
        }
    }

    /// <summary>
    /// Through the OptimizedClosures base, a caller that has all three arguments can make one
    /// Invoke call instead of applying them one at a time through intermediate functions.
    /// </summary>
    [Serializable]
    internal sealed class FieldGroupResult : OptimizedClosures.FSharpFunc<NodePath, Folded<FieldGroup, Unit>, ImmutableArray<Position>, Unit>
    {
        /// <summary>
        /// The class holds no fields, so a single shared instance can serve every caller without
        /// copies.
        /// </summary>
        internal static readonly WorkspaceMetadataLocation.FieldGroupResult Instance = new WorkspaceMetadataLocation.FieldGroupResult();

        [DebuggerNonUserCode]
        internal FieldGroupResult()
        {
        }

        /// <summary>
        /// Returns the field group's already folded Result and ignores ctx and p, so the position
        /// list has no effect on the outcome.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<FieldGroup, Unit> fgacc, ImmutableArray<Position> p)
        {
            return fgacc.Result;
        }
    }

    [Serializable]
    internal sealed class QueryElementResult : OptimizedClosures.FSharpFunc<NodePath, Folded<QueryElement, Unit>, ImmutableArray<Position>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.QueryElementResult Instance = new WorkspaceMetadataLocation.QueryElementResult();

        [DebuggerNonUserCode]
        internal QueryElementResult()
        {
        }

        /// <summary>
        /// Same pass-through as FieldGroupResult: the outcome is eacc.Result, and the context and
        /// positions are not read.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<QueryElement, Unit> eacc, ImmutableArray<Position> p)
        {
            return eacc.Result;
        }
    }

    [Serializable]
    internal sealed class EmptyQueryElements : FSharpFunc<NodePath, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.EmptyQueryElements Instance = new WorkspaceMetadataLocation.EmptyQueryElements();

        [DebuggerNonUserCode]
        internal EmptyQueryElements()
        {
        }

        /// <summary>
        /// Takes only the context, which it does not read, and returns unit. No input can change
        /// the result.
        /// </summary>
        public override Unit Invoke(NodePath ctx)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class CombinedQueryElements : OptimizedClosures.FSharpFunc<NodePath, Folded<QueryElement, Unit>, Folded<QueryElement, Unit>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.CombinedQueryElements Instance = new WorkspaceMetadataLocation.CombinedQueryElements();

        [DebuggerNonUserCode]
        internal CombinedQueryElements()
        {
        }

        /// <summary>
        /// Takes two folded query elements of the same type, the shape of a step that joins two
        /// parts of a sequence. It reads neither operand's Result and returns unit.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<QueryElement, Unit> e1acc, Folded<QueryElement, Unit> e2acc)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class AbstractQueryElementResult : OptimizedClosures.FSharpFunc<NodePath, Folded<AbstractQueryElement, Unit>, ImmutableArray<Position>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.AbstractQueryElementResult Instance = new WorkspaceMetadataLocation.AbstractQueryElementResult();

        [DebuggerNonUserCode]
        internal AbstractQueryElementResult()
        {
        }

        /// <summary>
        /// Passes aqeacc.Result through unchanged, following the same rule as the concrete query
        /// element handler above.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<AbstractQueryElement, Unit> aqeacc, ImmutableArray<Position> p)
        {
            return aqeacc.Result;
        }
    }

    [Serializable]
    internal sealed class QueryDataItem : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<QueryElement, Unit>, Folded<Property, Unit>, FSharpFunc<ImmutableArray<Position>, Unit>>
    {
        internal static readonly WorkspaceMetadataLocation.QueryDataItem Instance = new WorkspaceMetadataLocation.QueryDataItem();

        [DebuggerNonUserCode]
        internal QueryDataItem()
        {
        }

        /// <summary>
        /// Takes five arguments and returns a function that still needs the position array, so a
        /// caller can supply the positions later.
        /// </summary>
        [DebuggerNonUserCode]
        public override FSharpFunc<ImmutableArray<Position>, Unit> Invoke(NodePath ctx, Identifier id, ObjectReference tref, Folded<QueryElement, Unit> qeacc, Folded<Property, Unit> pracc)
        {
            // Each call builds a new QueryDataItemAt that holds these arguments, and passes this
            // so the returned function keeps a link to its handler.
            return new WorkspaceMetadataLocation.QueryDataItemAt(this, ctx, id, tref, qeacc, pracc);
        }
    }

    [Serializable]
    internal sealed class QueryDataItemAt : FSharpFunc<ImmutableArray<Position>, Unit>
    {
        /// <summary>
        /// Hidden from debugger variable windows so that only the stored arguments show when a
        /// QueryDataItemAt is inspected.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public WorkspaceMetadataLocation.QueryDataItem Parent;

        /// <summary>
        /// This field and the four after it keep the values given to QueryDataItem.Invoke,
        /// unchanged, until the positions arrive.
        /// </summary>
        public NodePath ctx;

        public Identifier id;

        public ObjectReference tref;

        public Folded<QueryElement, Unit> qeacc;

        public Folded<Property, Unit> pracc;

        [DebuggerNonUserCode]
        internal QueryDataItemAt(WorkspaceMetadataLocation.QueryDataItem parent, NodePath ctx, Identifier id, ObjectReference tref, Folded<QueryElement, Unit> qeacc, Folded<Property, Unit> pracc)
        {
            Parent = parent;
            this.ctx = ctx;
            this.id = id;
            this.tref = tref;
            this.qeacc = qeacc;
            this.pracc = pracc;
        }

        /// <summary>
        /// Completes the two-step call. It reads neither the positions nor the stored fields and
        /// returns unit.
        /// </summary>
        public override Unit Invoke(ImmutableArray<Position> _arg1)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class QueryOptionalFieldElement : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<FSharpOption<Identifier>, Unit>, Folded<Property, Unit>, ImmutableArray<Position>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.QueryOptionalFieldElement Instance = new WorkspaceMetadataLocation.QueryOptionalFieldElement();

        [DebuggerNonUserCode]
        internal QueryOptionalFieldElement()
        {
        }

        /// <summary>
        /// The folded field here wraps an optional Identifier, unlike QueryFieldElement, whose
        /// field is a plain Identifier. Neither folded value is read, and unit comes back for any
        /// input.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Identifier id, Folded<FSharpOption<Identifier>, Unit> fieldacc, Folded<Property, Unit> pracc, ImmutableArray<Position> _arg2)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class QueryFieldElement : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Identifier, Unit>, Folded<Property, Unit>, ImmutableArray<Position>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.QueryFieldElement Instance = new WorkspaceMetadataLocation.QueryFieldElement();

        [DebuggerNonUserCode]
        internal QueryFieldElement()
        {
        }

        /// <summary>
        /// Takes the same arguments as the optional variant, except that the field is required. It
        /// returns unit without reading name, fieldacc or pracc.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Identifier name, Folded<Identifier, Unit> fieldacc, Folded<Property, Unit> pracc, ImmutableArray<Position> _arg3)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class XmlPortNodeResult : OptimizedClosures.FSharpFunc<NodePath, Folded<XmlPortNode, Unit>, ImmutableArray<Position>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.XmlPortNodeResult Instance = new WorkspaceMetadataLocation.XmlPortNodeResult();

        [DebuggerNonUserCode]
        internal XmlPortNodeResult()
        {
        }

        /// <summary>
        /// Gives back the XML port node's folded Result and ignores the context and positions.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<XmlPortNode, Unit> nacc, ImmutableArray<Position> p)
        {
            return nacc.Result;
        }
    }

    [Serializable]
    internal sealed class EmptyXmlPortNodes : FSharpFunc<NodePath, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.EmptyXmlPortNodes Instance = new WorkspaceMetadataLocation.EmptyXmlPortNodes();

        [DebuggerNonUserCode]
        internal EmptyXmlPortNodes()
        {
        }

        /// <summary>
        /// Takes the context only and returns unit, matching the empty-case handlers for query
        /// elements, enum values and assemblies.
        /// </summary>
        public override Unit Invoke(NodePath ctx)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class CombinedXmlPortNodes : OptimizedClosures.FSharpFunc<NodePath, Folded<XmlPortNode, Unit>, Folded<XmlPortNode, Unit>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.CombinedXmlPortNodes Instance = new WorkspaceMetadataLocation.CombinedXmlPortNodes();

        [DebuggerNonUserCode]
        internal CombinedXmlPortNodes()
        {
        }

        /// <summary>
        /// Receives two folded XML port nodes, reads neither of them, and returns unit.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<XmlPortNode, Unit> e1acc, Folded<XmlPortNode, Unit> e2acc)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class AbstractXmlPortNodeResult : OptimizedClosures.FSharpFunc<NodePath, Folded<AbstractXmlPortNode, Unit>, ImmutableArray<Position>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.AbstractXmlPortNodeResult Instance = new WorkspaceMetadataLocation.AbstractXmlPortNodeResult();

        [DebuggerNonUserCode]
        internal AbstractXmlPortNodeResult()
        {
        }

        /// <summary>
        /// Passes nacc.Result through unchanged for the abstract node form, mirroring
        /// XmlPortNodeResult.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<AbstractXmlPortNode, Unit> nacc, ImmutableArray<Position> p)
        {
            return nacc.Result;
        }
    }

    [Serializable]
    internal sealed class XmlPortTableElement : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<XmlPortNode, Unit>, Folded<Property, Unit>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.XmlPortTableElement Instance = new WorkspaceMetadataLocation.XmlPortTableElement();

        [DebuggerNonUserCode]
        internal XmlPortTableElement()
        {
        }

        /// <summary>
        /// Takes no position argument, unlike the Result handlers. It reads none of the name, the
        /// table reference or the folded children and properties, and returns unit.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Identifier name, ObjectReference table, Folded<XmlPortNode, Unit> nacc, Folded<Property, Unit> pacc)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class XmlPortTextElement : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<XmlPortNode, Unit>, Folded<Property, Unit>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.XmlPortTextElement Instance = new WorkspaceMetadataLocation.XmlPortTextElement();

        [DebuggerNonUserCode]
        internal XmlPortTextElement()
        {
        }

        /// <summary>
        /// Has the same shape as the table element without the table reference, and returns unit
        /// without reading its inputs.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Identifier name, Folded<XmlPortNode, Unit> nacc, Folded<Property, Unit> pacc)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class XmlPortFieldElement : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, Unit>, Folded<XmlPortNode, Unit>, Folded<Property, Unit>, FSharpFunc<Position, Unit>>
    {
        internal static readonly WorkspaceMetadataLocation.XmlPortFieldElement Instance = new WorkspaceMetadataLocation.XmlPortFieldElement();

        [DebuggerNonUserCode]
        internal XmlPortFieldElement()
        {
        }

        /// <summary>
        /// Takes five arguments and returns a function that waits for one Position rather than an
        /// array. This two-step form matches QueryDataItem.
        /// </summary>
        [DebuggerNonUserCode]
        public override FSharpFunc<Position, Unit> Invoke(NodePath ctx, Identifier name, Folded<Expression, Unit> eacc, Folded<XmlPortNode, Unit> nacc, Folded<Property, Unit> pacc)
        {
            // A new XmlPortFieldElementAt is made for every call, so each returned function keeps
            // its own arguments.
            return new WorkspaceMetadataLocation.XmlPortFieldElementAt(this, ctx, name, eacc, nacc, pacc);
        }
    }

    [Serializable]
    internal sealed class XmlPortFieldElementAt : FSharpFunc<Position, Unit>
    {
        /// <summary>
        /// Kept out of debugger views, just as QueryDataItemAt.Parent is.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public WorkspaceMetadataLocation.XmlPortFieldElement Parent;

        /// <summary>
        /// Together with the next four fields, this holds the first five arguments until Invoke
        /// receives the position.
        /// </summary>
        public NodePath ctx;

        public Identifier name;

        public Folded<Expression, Unit> eacc;

        public Folded<XmlPortNode, Unit> nacc;

        public Folded<Property, Unit> pacc;

        [DebuggerNonUserCode]
        internal XmlPortFieldElementAt(WorkspaceMetadataLocation.XmlPortFieldElement parent, NodePath ctx, Identifier name, Folded<Expression, Unit> eacc, Folded<XmlPortNode, Unit> nacc, Folded<Property, Unit> pacc)
        {
            Parent = parent;
            this.ctx = ctx;
            this.name = name;
            this.eacc = eacc;
            this.nacc = nacc;
            this.pacc = pacc;
        }

        /// <summary>
        /// Takes the single position epos, ignores it and the stored fields, and returns unit.
        /// </summary>
        public override Unit Invoke(Position epos)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class NamedPropertyResult : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, Unit>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.NamedPropertyResult Instance = new WorkspaceMetadataLocation.NamedPropertyResult();

        [DebuggerNonUserCode]
        internal NamedPropertyResult()
        {
        }

        /// <summary>
        /// Has no position argument. It returns the folded property's Result and reads neither ctx
        /// nor name.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Identifier name, Folded<Property, Unit> pacc)
        {
            return pacc.Result;
        }
    }

    [Serializable]
    internal sealed class ExpressionProperty : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, Unit>, Folded<Property, Unit>, Position, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.ExpressionProperty Instance = new WorkspaceMetadataLocation.ExpressionProperty();

        [DebuggerNonUserCode]
        internal ExpressionProperty()
        {
        }

        /// <summary>
        /// Takes the value's position as a single Position, the same as XmlPortFieldElementAt, and
        /// returns unit without reading any argument.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Identifier name, Folded<Expression, Unit> eacc, Folded<Property, Unit> pacc, Position epos)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class EmptyEnumValues : FSharpFunc<NodePath, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.EmptyEnumValues Instance = new WorkspaceMetadataLocation.EmptyEnumValues();

        [DebuggerNonUserCode]
        internal EmptyEnumValues()
        {
        }

        /// <summary>
        /// Handles the empty enum value case by returning unit, and ctx is not read.
        /// </summary>
        public override Unit Invoke(NodePath ctx)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class CombinedEnumValues : OptimizedClosures.FSharpFunc<NodePath, Folded<EnumValue, Unit>, Folded<EnumValue, Unit>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.CombinedEnumValues Instance = new WorkspaceMetadataLocation.CombinedEnumValues();

        [DebuggerNonUserCode]
        internal CombinedEnumValues()
        {
        }

        /// <summary>
        /// Joins two folded enum values without reading either one, returning unit.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<EnumValue, Unit> ev1acc, Folded<EnumValue, Unit> ev2acc)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class EnumValueResult : OptimizedClosures.FSharpFunc<NodePath, int, Identifier, Folded<Property, Unit>, ImmutableArray<Position>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.EnumValueResult Instance = new WorkspaceMetadataLocation.EnumValueResult();

        [DebuggerNonUserCode]
        internal EnumValueResult()
        {
        }

        /// <summary>
        /// Only pacc matters here: the numeric id, the name and the positions are all ignored. For
        /// example, id 0 and id -5 with the same pacc give the same Result.
        /// </summary>
        public override Unit Invoke(NodePath ctx, int id, Identifier name, Folded<Property, Unit> pacc, ImmutableArray<Position> p)
        {
            return pacc.Result;
        }
    }

    [Serializable]
    internal sealed class EmptyAssemblies : FSharpFunc<NodePath, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.EmptyAssemblies Instance = new WorkspaceMetadataLocation.EmptyAssemblies();

        [DebuggerNonUserCode]
        internal EmptyAssemblies()
        {
        }

        /// <summary>
        /// Takes the context only and returns unit for an empty set of assemblies.
        /// </summary>
        public override Unit Invoke(NodePath ctx)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class CombinedAssemblies : OptimizedClosures.FSharpFunc<NodePath, Folded<DotNetAssembly, Unit>, Folded<DotNetAssembly, Unit>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.CombinedAssemblies Instance = new WorkspaceMetadataLocation.CombinedAssemblies();

        [DebuggerNonUserCode]
        internal CombinedAssemblies()
        {
        }

        /// <summary>
        /// Receives two folded assemblies, reads neither of them, and returns unit.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<DotNetAssembly, Unit> a1acc, Folded<DotNetAssembly, Unit> a2acc)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class DotNetTypeDeclarationFold : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, Unit>, Folded<DotNetTypeDeclaration, Unit>, ImmutableArray<Position>, Unit>
    {
        internal static readonly WorkspaceMetadataLocation.DotNetTypeDeclarationFold Instance = new WorkspaceMetadataLocation.DotNetTypeDeclarationFold();

        [DebuggerNonUserCode]
        internal DotNetTypeDeclarationFold()
        {
        }

        /// <summary>
        /// Returns unit without reading pacc or tacc. This differs from EnumValueResult, which
        /// hands back its pacc.Result.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Identifier id, Folded<Property, Unit> pacc, Folded<DotNetTypeDeclaration, Unit> tacc, ImmutableArray<Position> p)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed partial class IgnoreEmptyTypeDeclarations : FSharpFunc<NodePath, Unit>
    {
        /// <summary>
        /// Takes no arguments and stores nothing, so every instance behaves the same way.
        /// </summary>
        [DebuggerNonUserCode]
        internal IgnoreEmptyTypeDeclarations()
        {
        }
    }
}
