/*
 * Provides do-nothing callbacks for a fold over the report labels, dataset changes, keys, fields,
 * system fields and field groups of the syntax tree; each produces the F# unit value, which C#
 * sees as null, so a fold can walk these nodes without building anything. Each callback is a
 * stateless F# function object shared through a static Instance singleton. Multi-argument
 * callbacks derive from OptimizedClosures types, so a caller can pass every argument in one
 * Invoke. Three of them forward a folded child's Result instead of returning null. The key and
 * field group callbacks return an ...At closure that captures their arguments and later receives
 * the positions.
 */
using System;
using System.Collections.Immutable;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Folder;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

#pragma warning disable 8632

namespace Vallavan.Prism.WorkspaceSession;

using FSharp = Microsoft.FSharp;

/// <summary>Static helper type containing metadata for different traversal functions on the AL syntax tree.</summary>
public static partial class WorkspaceMetadataLocation
{
    internal sealed partial class IgnoreReportLabelPair : OptimizedClosures.FSharpFunc<NodePath, Folded<ReportLabel, FSharp.Core.Unit>, Folded<ReportLabel, FSharp.Core.Unit>, FSharp.Core.Unit>
    {
        /// <summary>
        /// Merges two report labels that are already folded under the node at ctx; both
        /// accumulators carry only unit, so there is nothing to combine.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<ReportLabel, FSharp.Core.Unit> rl1acc, Folded<ReportLabel, FSharp.Core.Unit> rl2acc)
        {
            return null;
        }

        /// <summary>
        /// One shared instance is enough because the type has no fields, so every fold can reuse it
        /// without allocating.
        /// </summary>
        internal static readonly IgnoreReportLabelPair Instance = new IgnoreReportLabelPair();
    }

    /// <summary>
    /// Lets the runtime's binary serialization include this callback when it serializes an object
    /// that holds it.
    /// </summary>
    [Serializable]
    internal sealed class IgnoreReportLabel : OptimizedClosures.FSharpFunc<NodePath, Identifier, string, FSharp.Core.FSharpOption<LabelAttributes>, ImmutableArray<Position>, FSharp.Core.Unit>
    {
        internal IgnoreReportLabel()
        {
        }

        /// <summary>
        /// Receives a report label's identifier, text, optional attributes and positions in a
        /// single call and reads none of them, so a None option or an empty position array gives
        /// the same unit result.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Identifier lid, string str, FSharp.Core.FSharpOption<LabelAttributes> attributesOpt, ImmutableArray<Position> p)
        {
            return null;
        }

        internal static readonly IgnoreReportLabel Instance = new IgnoreReportLabel();
    }

    [Serializable]
    internal sealed class IgnoreMultiLanguageLabel : OptimizedClosures.FSharpFunc<NodePath, Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>, FSharp.Core.Unit>
    {
        internal IgnoreMultiLanguageLabel()
        {
        }

        /// <summary>
        /// The list of identifier and string pairs is never walked, so an empty list and a long
        /// list cost the same single call.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Identifier lid, FSharpList<IdentifierEqualsString> idss, ImmutableArray<Position> p)
        {
            return null;
        }

        internal static readonly IgnoreMultiLanguageLabel Instance = new IgnoreMultiLanguageLabel();
    }

    [Serializable]
    internal sealed class IgnoreAddColumns : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, FSharp.Core.Unit>, Folded<ReportColumns, FSharp.Core.Unit>, FSharp.Core.Unit>
    {
        internal IgnoreAddColumns()
        {
        }

        /// <summary>
        /// The identifier and the column set arrive already folded by the caller; their unit
        /// results are dropped rather than combined.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<Identifier, FSharp.Core.Unit> idacc, Folded<ReportColumns, FSharp.Core.Unit> rcacc)
        {
            return null;
        }

        internal static readonly IgnoreAddColumns Instance = new IgnoreAddColumns();
    }

    [Serializable]
    internal sealed class IgnoreAddDataItems : OptimizedClosures.FSharpFunc<NodePath, Positioning, Folded<Identifier, FSharp.Core.Unit>, Folded<ReportDataItems, FSharp.Core.Unit>, FSharp.Core.Unit>
    {
        internal IgnoreAddDataItems()
        {
        }

        /// <summary>
        /// The Positioning argument is accepted only to match the fold's signature and is not
        /// inspected.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Positioning pos, Folded<Identifier, FSharp.Core.Unit> idacc, Folded<ReportDataItems, FSharp.Core.Unit> rdiacc)
        {
            return null;
        }

        internal static readonly IgnoreAddDataItems Instance = new IgnoreAddDataItems();
    }

    [Serializable]
    internal sealed class IgnoreModifyDataSetElement : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, FSharp.Core.Unit>, Folded<Property, FSharp.Core.Unit>, FSharp.Core.Unit>
    {
        internal IgnoreModifyDataSetElement()
        {
        }

        /// <summary>
        /// Handles a dataset element modification whose identifier and property parts are already
        /// folded, so only their unit results reach this point.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<Identifier, FSharp.Core.Unit> idacc, Folded<Property, FSharp.Core.Unit> pacc)
        {
            return null;
        }

        internal static readonly IgnoreModifyDataSetElement Instance = new IgnoreModifyDataSetElement();
    }

    [Serializable]
    internal sealed class IgnoreEmptyDataSetChanges : FSharp.Core.FSharpFunc<NodePath, FSharp.Core.Unit>
    {
        internal IgnoreEmptyDataSetChanges()
        {
        }

        /// <summary>
        /// Base case for a node with no dataset changes; it derives from the plain single-argument
        /// FSharpFunc because the node path is its only input.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx)
        {
            return null;
        }

        internal static readonly IgnoreEmptyDataSetChanges Instance = new IgnoreEmptyDataSetChanges();
    }

    [Serializable]
    internal sealed class IgnoreDataSetChangePair : OptimizedClosures.FSharpFunc<NodePath, Folded<DataSetChange, FSharp.Core.Unit>, Folded<DataSetChange, FSharp.Core.Unit>, FSharp.Core.Unit>
    {
        internal IgnoreDataSetChangePair()
        {
        }

        /// <summary>
        /// Joins two folded dataset changes; since both results are unit, the order of the pair
        /// does not matter here.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<DataSetChange, FSharp.Core.Unit> dsc1acc, Folded<DataSetChange, FSharp.Core.Unit> dsc2acc)
        {
            return null;
        }

        internal static readonly IgnoreDataSetChangePair Instance = new IgnoreDataSetChangePair();
    }

    [Serializable]
    internal sealed class DataSetChangeResult : OptimizedClosures.FSharpFunc<NodePath, Folded<ConcreteDataSetChange, FSharp.Core.Unit>, ImmutableArray<Position>, FSharp.Core.Unit>
    {
        internal DataSetChangeResult()
        {
        }

        /// <summary>
        /// Unlike the ignoring callbacks, this passes the folded concrete change's Result up as the
        /// result for the enclosing node, so the child's value keeps flowing through the fold.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<ConcreteDataSetChange, FSharp.Core.Unit> cdscacc, ImmutableArray<Position> pos)
        {
            // Positions are not consulted; only the child's result decides what is returned.
            return cdscacc.Result;
        }

        internal static readonly DataSetChangeResult Instance = new DataSetChangeResult();
    }

    [Serializable]
    internal sealed class IgnoreEmptyKeys : FSharp.Core.FSharpFunc<NodePath, FSharp.Core.Unit>
    {
        internal IgnoreEmptyKeys()
        {
        }

        /// <summary>
        /// Base case for a key list with no entries; it sees only the node path.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx)
        {
            return null;
        }

        internal static readonly IgnoreEmptyKeys Instance = new IgnoreEmptyKeys();
    }

    [Serializable]
    internal sealed class IgnoreKeyPair : OptimizedClosures.FSharpFunc<NodePath, Folded<Key, FSharp.Core.Unit>, Folded<Key, FSharp.Core.Unit>, FSharp.Core.Unit>
    {
        internal IgnoreKeyPair()
        {
        }

        /// <summary>
        /// Combines two folded keys; with unit on both sides, null is the whole combined result.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<Key, FSharp.Core.Unit> k1acc, Folded<Key, FSharp.Core.Unit> k2acc)
        {
            return null;
        }

        internal static readonly IgnoreKeyPair Instance = new IgnoreKeyPair();
    }

    [Serializable]
    internal sealed class IgnoreKey : OptimizedClosures.FSharpFunc<NodePath, bool, Identifier, Folded<FSharpList<Identifier>, FSharp.Core.Unit>, Folded<Property, FSharp.Core.Unit>, FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharp.Core.Unit>>
    {
        internal IgnoreKey()
        {
        }

        /// <summary>
        /// First stage of a two-stage callback. It takes the context, a flag, the key name, the
        /// folded field list and the folded properties, and returns an IgnoreKeyAt that later
        /// receives the positions. A new closure is allocated on every call because it stores these
        /// arguments.
        /// </summary>
        public override FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharp.Core.Unit> Invoke(NodePath ctx, bool e, Identifier n, Folded<FSharpList<Identifier>, FSharp.Core.Unit> fieldsacc, Folded<Property, FSharp.Core.Unit> pacc)
        {
            // Passing this as the owner ties the closure to the function that created it.
            return new IgnoreKeyAt(this, ctx, e, n, fieldsacc, pacc);
        }

        internal static readonly IgnoreKey Instance = new IgnoreKey();
    }

    [Serializable]
    internal sealed class IgnoreKeyAt : FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharp.Core.Unit>
    {
        /// <summary>
        /// Back reference to the creating function, hidden from the debugger's variable view.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public IgnoreKey owner;

        /// <summary>
        /// This field and the ones below hold the first-stage arguments as given; the second-stage
        /// Invoke reads none of them.
        /// </summary>
        public NodePath ctx;

        public bool e;

        public Identifier n;

        public Folded<FSharpList<Identifier>, FSharp.Core.Unit> fieldsacc;

        public Folded<Property, FSharp.Core.Unit> pacc;

        /// <summary>
        /// Copies each first-stage argument into its field without checking any of them for null.
        /// </summary>
        internal IgnoreKeyAt(IgnoreKey owner, NodePath ctx, bool e, Identifier n, Folded<FSharpList<Identifier>, FSharp.Core.Unit> fieldsacc, Folded<Property, FSharp.Core.Unit> pacc)
        {
            this.owner = owner;
            this.ctx = ctx;
            this.e = e;
            this.n = n;
            this.fieldsacc = fieldsacc;
            this.pacc = pacc;
        }

        /// <summary>
        /// Second stage: receives the key's positions and returns unit, so the full two-stage call
        /// ignores the key.
        /// </summary>
        public override FSharp.Core.Unit Invoke(ImmutableArray<Position> p)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class KeysResult : OptimizedClosures.FSharpFunc<NodePath, Folded<Key, FSharp.Core.Unit>, ImmutableArray<Position>, FSharp.Core.Unit>
    {
        internal KeysResult()
        {
        }

        /// <summary>
        /// Forwards the Result of the folded key collection, so the enclosing node's result is
        /// whatever the key fold produced.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<Key, FSharp.Core.Unit> kacc, ImmutableArray<Position> p)
        {
            return kacc.Result;
        }

        internal static readonly KeysResult Instance = new KeysResult();
    }

    [Serializable]
    internal sealed class IgnoreFieldPair : OptimizedClosures.FSharpFunc<NodePath, Folded<Field, FSharp.Core.Unit>, Folded<Field, FSharp.Core.Unit>, FSharp.Core.Unit>
    {
        internal IgnoreFieldPair()
        {
        }

        /// <summary>
        /// Combines two folded fields; neither accumulator is read.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<Field, FSharp.Core.Unit> f1acc, Folded<Field, FSharp.Core.Unit> f2acc)
        {
            return null;
        }

        internal static readonly IgnoreFieldPair Instance = new IgnoreFieldPair();
    }

    [Serializable]
    internal sealed class IgnoreField : OptimizedClosures.FSharpFunc<NodePath, Tuple<int, Identifier, TypeDefinition>, Folded<TypeDefinition, FSharp.Core.Unit>, Folded<Property, FSharp.Core.Unit>, ImmutableArray<Position>, FSharp.Core.Unit>
    {
        internal IgnoreField()
        {
        }

        /// <summary>
        /// Receives a field's header tuple, its folded type definition, its folded properties and
        /// its positions; the tuple is not unpacked, so none of its three parts affects the result.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Tuple<int, Identifier, TypeDefinition> fh, Folded<TypeDefinition, FSharp.Core.Unit> tdacc, Folded<Property, FSharp.Core.Unit> pacc, ImmutableArray<Position> p)
        {
            return null;
        }

        internal static readonly IgnoreField Instance = new IgnoreField();
    }

    [Serializable]
    internal sealed class IgnoreSystemField : OptimizedClosures.FSharpFunc<NodePath, SystemField, FSharp.Core.Unit>
    {
        internal IgnoreSystemField()
        {
        }

        /// <summary>
        /// Leaf callback that gets the SystemField value itself rather than a folded accumulator,
        /// because system fields have no inner parts to fold.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, SystemField sf)
        {
            return null;
        }

        internal static readonly IgnoreSystemField Instance = new IgnoreSystemField();
    }

    [Serializable]
    internal sealed class IgnoreSystemFieldList : OptimizedClosures.FSharpFunc<NodePath, Folded<SystemField, FSharp.Core.Unit>, Folded<FSharpList<SystemField>, FSharp.Core.Unit>, FSharp.Core.Unit>
    {
        internal IgnoreSystemFieldList()
        {
        }

        /// <summary>
        /// Joins one folded system field with the folded rest of the list, returning unit whatever
        /// the list length.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<SystemField, FSharp.Core.Unit> sfacc, Folded<FSharpList<SystemField>, FSharp.Core.Unit> sfsacc)
        {
            return null;
        }

        internal static readonly IgnoreSystemFieldList Instance = new IgnoreSystemFieldList();
    }

    [Serializable]
    internal sealed class IgnoreFieldModification : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, FSharp.Core.Unit>, Folded<Property, FSharp.Core.Unit>, ImmutableArray<Position>, FSharp.Core.Unit>
    {
        internal IgnoreFieldModification()
        {
        }

        /// <summary>
        /// Handles a field modification whose identifier and properties are already folded,
        /// ignoring them and the positions.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<Identifier, FSharp.Core.Unit> idacc, Folded<Property, FSharp.Core.Unit> pacc, ImmutableArray<Position> p)
        {
            return null;
        }

        internal static readonly IgnoreFieldModification Instance = new IgnoreFieldModification();
    }

    [Serializable]
    internal sealed class FieldsResult : OptimizedClosures.FSharpFunc<NodePath, Folded<Field, FSharp.Core.Unit>, ImmutableArray<Position>, FSharp.Core.Unit>
    {
        internal FieldsResult()
        {
        }

        /// <summary>
        /// Forwards the folded field's Result, ignoring the positions, in the same way that
        /// KeysResult does for keys.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<Field, FSharp.Core.Unit> facc, ImmutableArray<Position> p)
        {
            return facc.Result;
        }

        internal static readonly FieldsResult Instance = new FieldsResult();
    }

    [Serializable]
    internal sealed class IgnoreEmptyFieldGroups : FSharp.Core.FSharpFunc<NodePath, FSharp.Core.Unit>
    {
        internal IgnoreEmptyFieldGroups()
        {
        }

        /// <summary>
        /// Base case for a node without field groups, taking only the node path.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx)
        {
            return null;
        }

        internal static readonly IgnoreEmptyFieldGroups Instance = new IgnoreEmptyFieldGroups();
    }

    [Serializable]
    internal sealed class IgnoreFieldGroupPair : OptimizedClosures.FSharpFunc<NodePath, Folded<FieldGroup, FSharp.Core.Unit>, Folded<FieldGroup, FSharp.Core.Unit>, FSharp.Core.Unit>
    {
        internal IgnoreFieldGroupPair()
        {
        }

        /// <summary>
        /// Combines two folded field groups into unit.
        /// </summary>
        public override FSharp.Core.Unit Invoke(NodePath ctx, Folded<FieldGroup, FSharp.Core.Unit> fg1acc, Folded<FieldGroup, FSharp.Core.Unit> fg2acc)
        {
            return null;
        }

        internal static readonly IgnoreFieldGroupPair Instance = new IgnoreFieldGroupPair();
    }

    [Serializable]
    internal sealed class IgnoreFieldGroup : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<int>, Identifier, Folded<FSharpList<Identifier>, FSharp.Core.Unit>, Folded<Property, FSharp.Core.Unit>, FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharp.Core.Unit>>
    {
        internal IgnoreFieldGroup()
        {
        }

        /// <summary>
        /// First stage for a field group. It takes an optional number, the group name, the folded
        /// field list and the folded properties, and returns a closure that waits for the
        /// positions. A None number is stored as is.
        /// </summary>
        public override FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharp.Core.Unit> Invoke(NodePath ctx, FSharpOption<int> no, Identifier id, Folded<FSharpList<Identifier>, FSharp.Core.Unit> fieldsacc, Folded<Property, FSharp.Core.Unit> pacc)
        {
            // Allocates a fresh closure on each call, since its fields hold this call's arguments.
            return new IgnoreFieldGroupAt(this, ctx, no, id, fieldsacc, pacc);
        }

        internal static readonly IgnoreFieldGroup Instance = new IgnoreFieldGroup();
    }

    [Serializable]
    internal sealed class IgnoreFieldGroupAt : FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharp.Core.Unit>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public IgnoreFieldGroup owner;

        public NodePath ctx;

        public FSharpOption<int> no;

        public Identifier id;

        public Folded<FSharpList<Identifier>, FSharp.Core.Unit> fieldsacc;

        public Folded<Property, FSharp.Core.Unit> pacc;

        /// <summary>
        /// Stores each argument unchanged; nothing here validates the optional number or the
        /// identifier.
        /// </summary>
        internal IgnoreFieldGroupAt(IgnoreFieldGroup owner, NodePath ctx, FSharpOption<int> no, Identifier id, Folded<FSharpList<Identifier>, FSharp.Core.Unit> fieldsacc, Folded<Property, FSharp.Core.Unit> pacc)
        {
            this.owner = owner;
            this.ctx = ctx;
            this.no = no;
            this.id = id;
            this.fieldsacc = fieldsacc;
            this.pacc = pacc;
        }

        /// <summary>
        /// Second stage: the positions are accepted and unit is returned, so the field group leaves
        /// no trace in the fold.
        /// </summary>
        public override FSharp.Core.Unit Invoke(ImmutableArray<Position> p)
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class IgnoreFieldGroupModification : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, FSharp.Core.Unit>, FieldGroupModification, Folded<FSharpList<Identifier>, FSharp.Core.Unit>, Folded<Property, FSharp.Core.Unit>, FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharp.Core.Unit>>
    {
        internal IgnoreFieldGroupModification()
        {
        }

        /// <summary>
        /// First stage for a field group modification, taking five arguments before the positions
        /// and handing back a closure that captures all of them.
        /// </summary>
        public override FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharp.Core.Unit> Invoke(NodePath ctx, Folded<Identifier, FSharp.Core.Unit> aidacc, FieldGroupModification fgm, Folded<FSharpList<Identifier>, FSharp.Core.Unit> fieldsacc, Folded<Property, FSharp.Core.Unit> pacc)
        {
            // As with the key and field group callbacks, the owner reference is passed along with
            // the captured arguments.
            return new IgnoreFieldGroupModificationAt(this, ctx, aidacc, fgm, fieldsacc, pacc);
        }

        internal static readonly IgnoreFieldGroupModification Instance = new IgnoreFieldGroupModification();
    }

    [Serializable]
    internal sealed partial class IgnoreFieldGroupModificationAt : FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharp.Core.Unit>
    {
        /// <summary>
        /// Reference to the creating function, kept out of the debugger's variable view.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public IgnoreFieldGroupModification owner;

        public NodePath ctx;

        /// <summary>
        /// Folded identifier that comes before the modification value in the first-stage arguments.
        /// </summary>
        public Folded<Identifier, FSharp.Core.Unit> aidacc;

        /// <summary>
        /// Stored as received and not folded, unlike the accumulators captured beside it.
        /// </summary>
        public FieldGroupModification fgm;

        /// <summary>
        /// Folded list of field identifiers captured from the first stage.
        /// </summary>
        public Folded<FSharpList<Identifier>, FSharp.Core.Unit> fieldsacc;

        public Folded<Property, FSharp.Core.Unit> pacc;
    }
}
