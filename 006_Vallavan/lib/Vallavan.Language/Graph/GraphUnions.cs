/*
 * Declares the graph's tagged unions as abstract classes. Each union keeps an integer Tag in its
 * own Tags table, and each case is a nested sealed class that overrides Tag. Cases with no values
 * are shared instances held in static properties. Cases with values are built through New…
 * factories, because their constructors are internal. Equality and hashing look at the Tag first
 * and then at the case's fields, and the == and != operators call Equals. GraphNode also gives Id
 * and Label, which read the same way across its four cases.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Graph
{
    /// <summary>The level of detail of a code graph: all declarations, or procedures only.</summary>
    [Serializable]
    public abstract partial class CodeGraphDetail : IEquatable<CodeGraphDetail>
    {
        /// <summary>
        /// These numbers are the case tags. Every IsX test, the Equals tag check and the hash go
        /// through them, so two cases must never share a number.
        /// </summary>
        public static class Tags
        {
            public const int Full = 0;
            public const int Procedural = 1;
        }

        /// <summary>
        /// Each case class fixes its own tag here, so a Tag value always tells exactly which nested
        /// class an instance is.
        /// </summary>
        public abstract int Tag { get; }
        public bool IsFull => Tag == Tags.Full;
        public bool IsProcedural => Tag == Tags.Procedural;

        /// <summary>
        /// Neither case carries a value, so one shared instance stands for each case. Equals still
        /// goes by tag, so another _Full made inside the assembly would equal Full.
        /// </summary>
        public static CodeGraphDetail Full { get; } = new _Full();
        public static CodeGraphDetail Procedural { get; } = new _Procedural();

        [Serializable]
        internal sealed class _Full : CodeGraphDetail { public override int Tag => Tags.Full; }
        [Serializable]
        internal sealed class _Procedural : CodeGraphDetail { public override int Tag => Tags.Procedural; }

        /// <summary>
        /// ReferenceEquals covers the usual shared instances. Otherwise the tags must match, and
        /// because no case holds fields, the default arm returns true.
        /// </summary>
        public bool Equals(CodeGraphDetail other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is CodeGraphDetail other && Equals(other);
        /// <summary>
        /// The hash is built from the tag alone, since there are no fields to add. Equal details
        /// therefore hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// A null on the left is handled here before Equals is called: null == null is true, and
        /// null == Full is false.
        /// </summary>
        public static bool operator ==(CodeGraphDetail a, CodeGraphDetail b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(CodeGraphDetail a, CodeGraphDetail b) => !(a == b);
        /// <summary>
        /// IsSummary is another reading of IsProcedural. Procedural counts as a summary and Full
        /// does not.
        /// </summary>
        public bool IsSummary => IsProcedural;
    }

    /// <summary>The data operations on a record: read, insert, modify, delete and rename.</summary>
    [Serializable]
    public abstract partial class RimdPlus : IEquatable<RimdPlus>
    {
        /// <summary>
        /// The tag numbers do not follow the order of the properties below: Insert is 0, Read is 1,
        /// Rename is 2, Modify is 3 and Delete is 4. Anything that sorts or stores by Tag sees this
        /// order.
        /// </summary>
        public static class Tags
        {
            public const int Insert = 0;
            public const int Read = 1;
            public const int Rename = 2;
            public const int Modify = 3;
            public const int Delete = 4;
        }

        public abstract int Tag { get; }
        public bool IsRead => Tag == Tags.Read;
        public bool IsInsert => Tag == Tags.Insert;
        public bool IsModify => Tag == Tags.Modify;
        public bool IsDelete => Tag == Tags.Delete;
        public bool IsRename => Tag == Tags.Rename;

        /// <summary>
        /// Every operation is a shared instance with no value, so equality between two RimdPlus
        /// values comes down to comparing their tags.
        /// </summary>
        public static RimdPlus Read { get; } = new _Read();
        public static RimdPlus Insert { get; } = new _Insert();
        public static RimdPlus Modify { get; } = new _Modify();
        public static RimdPlus Delete { get; } = new _Delete();
        public static RimdPlus Rename { get; } = new _Rename();

        [Serializable]
        internal sealed class _Read : RimdPlus { public override int Tag => Tags.Read; }
        [Serializable]
        internal sealed class _Insert : RimdPlus { public override int Tag => Tags.Insert; }
        [Serializable]
        internal sealed class _Modify : RimdPlus { public override int Tag => Tags.Modify; }
        [Serializable]
        internal sealed class _Delete : RimdPlus { public override int Tag => Tags.Delete; }
        [Serializable]
        internal sealed class _Rename : RimdPlus { public override int Tag => Tags.Rename; }

        /// <summary>
        /// As in CodeGraphDetail, matching tags are enough, because the operations carry no data.
        /// </summary>
        public bool Equals(RimdPlus other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is RimdPlus other && Equals(other);
        /// <summary>Structural equality (the comparer is not needed: the cases carry no values).</summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) => Equals(obj);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
            }
            return h.ToHashCode();
        }
        public static bool operator ==(RimdPlus a, RimdPlus b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(RimdPlus a, RimdPlus b) => !(a == b);
        /// <summary>
        /// The last arm catches every tag not named before it. Rename (tag 2) reaches it that way,
        /// so Tag 2 gives "Rename", and so would any other unlisted tag.
        /// </summary>
        public string Name => Tag switch { Tags.Read => "Read", Tags.Insert => "Insert", Tags.Modify => "Modify", Tags.Delete => "Delete", _ => "Rename" };
        public override string ToString() => Name;
    }

    /// <summary>The state of a code graph service.</summary>
    [Serializable]
    public abstract partial class CodeGraphStatus : IEquatable<CodeGraphStatus>
    {
        /// <summary>
        /// Failed (5) is the only status that carries a value. Exit comes after it in the
        /// numbering, at 6.
        /// </summary>
        public static class Tags
        {
            public const int Inactive = 0;
            public const int Provisioning = 1;
            public const int Activating = 2;
            public const int Active = 3;
            public const int Deactivating = 4;
            public const int Failed = 5;
            public const int Exit = 6;
        }

        public abstract int Tag { get; }
        public bool IsInactive => Tag == Tags.Inactive;
        public bool IsProvisioning => Tag == Tags.Provisioning;
        public bool IsActivating => Tag == Tags.Activating;
        public bool IsActive => Tag == Tags.Active;
        public bool IsDeactivating => Tag == Tags.Deactivating;
        public bool IsExit => Tag == Tags.Exit;
        public bool IsFailed => Tag == Tags.Failed;

        public static CodeGraphStatus Inactive { get; } = new _Inactive();
        public static CodeGraphStatus Provisioning { get; } = new _Provisioning();
        public static CodeGraphStatus Activating { get; } = new _Activating();
        public static CodeGraphStatus Active { get; } = new _Active();
        public static CodeGraphStatus Deactivating { get; } = new _Deactivating();
        public static CodeGraphStatus Exit { get; } = new _Exit();
        /// <summary>
        /// Failed holds a message, so each call builds a new instance. The other statuses are
        /// shared instances.
        /// </summary>
        public static CodeGraphStatus NewFailed(string item) => new Failed(item);

        [Serializable]
        internal sealed class _Inactive : CodeGraphStatus { public override int Tag => Tags.Inactive; }
        [Serializable]
        internal sealed class _Provisioning : CodeGraphStatus { public override int Tag => Tags.Provisioning; }
        [Serializable]
        internal sealed class _Activating : CodeGraphStatus { public override int Tag => Tags.Activating; }
        [Serializable]
        internal sealed class _Active : CodeGraphStatus { public override int Tag => Tags.Active; }
        [Serializable]
        internal sealed class _Deactivating : CodeGraphStatus { public override int Tag => Tags.Deactivating; }
        [Serializable]
        internal sealed class _Exit : CodeGraphStatus { public override int Tag => Tags.Exit; }
        [Serializable]
        public sealed partial class Failed : CodeGraphStatus
        {
            /// <summary>
            /// The message is an internal field, so Equals and GetHashCode below read it directly
            /// instead of going through Item.
            /// </summary>
            internal readonly string _item;
            public string Item => _item;
            internal Failed(string item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Failed;
        }

        public bool Equals(CodeGraphStatus other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Two Failed statuses are equal only when their messages are equal by ordinal
                // string equality, and two null messages count as equal. For example,
                // NewFailed("x") == NewFailed("x") is true even though they are two objects, while
                // NewFailed("x") versus NewFailed("y") is false.
                case Tags.Failed: { var a = (Failed)this; var b = (Failed)other; return global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is CodeGraphStatus other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                // The message is folded into the hash, matching Equals, so Failed statuses with
                // equal messages hash alike. HashCode.Add accepts a null string.
                case Tags.Failed: { var x = (Failed)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(CodeGraphStatus a, CodeGraphStatus b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(CodeGraphStatus a, CodeGraphStatus b) => !(a == b);
    }

    /// <summary>A step of a graph search: an edge followed (from, to, at which depth), or a node at
    /// the search's frontier.</summary>
    [Serializable]
    public abstract partial class GraphSearchStep : IEquatable<GraphSearchStep>
    {
        /// <summary>
        /// A Traversal step is tag 0 and a FrontierNode step is tag 1. Both record a depth
        /// alongside node ids.
        /// </summary>
        public static class Tags
        {
            public const int Traversal = 0;
            public const int FrontierNode = 1;
        }

        public abstract int Tag { get; }
        public bool IsTraversal => Tag == Tags.Traversal;
        public bool IsFrontierNode => Tag == Tags.FrontierNode;

        /// <summary>
        /// These factories are the only way to build steps outside the assembly, because the case
        /// constructors are internal.
        /// </summary>
        public static GraphSearchStep NewTraversal(int sourceNode, int targetNode, int depth) => new Traversal(sourceNode, targetNode, depth);
        public static GraphSearchStep NewFrontierNode(int node, int depth) => new FrontierNode(node, depth);

        [Serializable]
        public sealed partial class Traversal : GraphSearchStep
        {
            /// <summary>
            /// The source and target are node ids, not node objects, so a step has to be looked up
            /// against the graph's nodes to be shown.
            /// </summary>
            internal readonly int _sourceNode;
            internal readonly int _targetNode;
            internal readonly int _depth;
            public int sourceNode => _sourceNode;
            public int targetNode => _targetNode;
            public int depth => _depth;
            internal Traversal(int sourceNode, int targetNode, int depth)
            {
                this._sourceNode = sourceNode;
                this._targetNode = targetNode;
                this._depth = depth;
            }
            public override int Tag => Tags.Traversal;
        }
        [Serializable]
        public sealed partial class FrontierNode : GraphSearchStep
        {
            internal readonly int _node;
            internal readonly int _depth;
            public int node => _node;
            public int depth => _depth;
            internal FrontierNode(int node, int depth)
            {
                this._node = node;
                this._depth = depth;
            }
            public override int Tag => Tags.FrontierNode;
        }

        public bool Equals(GraphSearchStep other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // A traversal equals another only when the source, target and depth all match. The
                // same edge reached at another depth is a different step: Traversal(1,2,0) !=
                // Traversal(1,2,1).
                case Tags.Traversal: { var a = (Traversal)this; var b = (Traversal)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._sourceNode, b._sourceNode) && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._targetNode, b._targetNode) && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._depth, b._depth); }
                case Tags.FrontierNode: { var a = (FrontierNode)this; var b = (FrontierNode)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._node, b._node) && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._depth, b._depth); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is GraphSearchStep other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                // Each case adds its fields to the hash in the same set that Equals compares. This
                // keeps equal steps hashing alike, so they can be used as dictionary or set keys.
                case Tags.Traversal: { var x = (Traversal)this; h.Add(x._sourceNode); h.Add(x._targetNode); h.Add(x._depth); break; }
                case Tags.FrontierNode: { var x = (FrontierNode)this; h.Add(x._node); h.Add(x._depth); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(GraphSearchStep a, GraphSearchStep b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(GraphSearchStep a, GraphSearchStep b) => !(a == b);
    }

    /// <summary>A node of a code graph: a module, an object, a runtime entry point, or any other
    /// declaration.</summary>
    [Serializable]
    public abstract partial class GraphNode : IEquatable<GraphNode>
    {
        /// <summary>
        /// Module, Object and Runtime have fixed labels (see Label below). Only Generic stores its
        /// label.
        /// </summary>
        public static class Tags
        {
            public const int Module = 0;
            public const int Object = 1;
            public const int Runtime = 2;
            public const int Generic = 3;
        }

        public abstract int Tag { get; }
        public bool IsModule => Tag == Tags.Module;
        public bool IsObject => Tag == Tags.Object;
        public bool IsRuntime => Tag == Tags.Runtime;
        public bool IsGeneric => Tag == Tags.Generic;

        /// <summary>
        /// Callers outside the assembly make nodes only through these factories, because each case
        /// constructor is internal.
        /// </summary>
        public static GraphNode NewModule(int nodeId, global::System.Guid moduleId) => new Module(nodeId, moduleId);
        public static GraphNode NewObject(int nodeId, string name, global::Vallavan.Syntax.ObjectType objectType) => new Object(nodeId, name, objectType);
        public static GraphNode NewRuntime(int nodeId, string name) => new Runtime(nodeId, name);
        public static GraphNode NewGeneric(int nodeId, FSharpValueOption<string> name, NodeLabel label, bool isFlowNode) => new Generic(nodeId, name, label, isFlowNode);

        [Serializable]
        public sealed partial class Module : GraphNode
        {
            /// <summary>
            /// A module node pairs its graph id with the module's Guid, and both take part in
            /// equality.
            /// </summary>
            internal readonly int _nodeId;
            internal readonly global::System.Guid _moduleId;
            public int nodeId => _nodeId;
            public global::System.Guid moduleId => _moduleId;
            internal Module(int nodeId, global::System.Guid moduleId)
            {
                this._nodeId = nodeId;
                this._moduleId = moduleId;
            }
            public override int Tag => Tags.Module;
        }
        [Serializable]
        public sealed partial class Object : GraphNode
        {
            /// <summary>
            /// An object node is identified by its graph id, its name and its object type together.
            /// </summary>
            internal readonly int _nodeId;
            internal readonly string _name;
            internal readonly global::Vallavan.Syntax.ObjectType _objectType;
            public int nodeId => _nodeId;
            public string name => _name;
            public global::Vallavan.Syntax.ObjectType objectType => _objectType;
            internal Object(int nodeId, string name, global::Vallavan.Syntax.ObjectType objectType)
            {
                this._nodeId = nodeId;
                this._name = name;
                this._objectType = objectType;
            }
            public override int Tag => Tags.Object;
        }
        [Serializable]
        public sealed partial class Runtime : GraphNode
        {
            internal readonly int _nodeId;
            internal readonly string _name;
            public int nodeId => _nodeId;
            public string name => _name;
            internal Runtime(int nodeId, string name)
            {
                this._nodeId = nodeId;
                this._name = name;
            }
            public override int Tag => Tags.Runtime;
        }
        [Serializable]
        public sealed partial class Generic : GraphNode
        {
            internal readonly int _nodeId;
            /// <summary>
            /// The name is a value option, so a generic node can have no name (ValueNone). Equality
            /// treats two ValueNone names as equal.
            /// </summary>
            internal readonly FSharpValueOption<string> _name;
            internal readonly NodeLabel _label;
            internal readonly bool _isFlowNode;
            public int nodeId => _nodeId;
            public FSharpValueOption<string> name => _name;
            public NodeLabel label => _label;
            public bool isFlowNode => _isFlowNode;
            internal Generic(int nodeId, FSharpValueOption<string> name, NodeLabel label, bool isFlowNode)
            {
                this._nodeId = nodeId;
                this._name = name;
                this._label = label;
                this._isFlowNode = isFlowNode;
            }
            public override int Tag => Tags.Generic;
        }

        /// <summary>
        /// Equality compares every constructor field of the case, not just the node id. Two nodes
        /// with the same id but different names are unequal. The init properties localKey and
        /// isPublisher on Generic are not compared.
        /// </summary>
        public bool Equals(GraphNode other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.Module: { var a = (Module)this; var b = (Module)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._nodeId, b._nodeId) && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(a._moduleId, b._moduleId); }
                case Tags.Object: { var a = (Object)this; var b = (Object)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._nodeId, b._nodeId) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._name, b._name) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.ObjectType>.Default.Equals(a._objectType, b._objectType); }
                case Tags.Runtime: { var a = (Runtime)this; var b = (Runtime)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._nodeId, b._nodeId) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._name, b._name); }
                // A generic node matches another only when its id, optional name, label and
                // flow-node flag all agree.
                case Tags.Generic: { var a = (Generic)this; var b = (Generic)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._nodeId, b._nodeId) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<string>>.Default.Equals(a._name, b._name) && global::System.Collections.Generic.EqualityComparer<NodeLabel>.Default.Equals(a._label, b._label) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(a._isFlowNode, b._isFlowNode); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is GraphNode other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                // The hash of each case uses the same fields as its Equals branch. This matters
                // because GraphNodePaths keys its first-place dictionary by reference, while other
                // users of GraphNode may key by value.
                case Tags.Module: { var x = (Module)this; h.Add(x._nodeId); h.Add(x._moduleId); break; }
                case Tags.Object: { var x = (Object)this; h.Add(x._nodeId); h.Add(x._name); h.Add(x._objectType); break; }
                case Tags.Runtime: { var x = (Runtime)this; h.Add(x._nodeId); h.Add(x._name); break; }
                case Tags.Generic: { var x = (Generic)this; h.Add(x._nodeId); h.Add(x._name); h.Add(x._label); h.Add(x._isFlowNode); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(GraphNode a, GraphNode b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(GraphNode a, GraphNode b) => !(a == b);
        /// <summary>
        /// The first three arms name their cases, and the last arm casts to Generic. Any node that
        /// is not a Module, Object or Runtime is therefore read as a Generic.
        /// </summary>
        public int Id => this switch { Module m => m.nodeId, Object o => o.nodeId, Runtime r => r.nodeId, _ => ((Generic)this).nodeId };
        /// <summary>
        /// A Module reads as NodeLabel.Module, an Object as CodeSymbol, a Runtime as Trigger, and a
        /// Generic as its stored label. The lowercase Runtime.label parses the node's name instead,
        /// so for a runtime node named "Code", Label gives Trigger while label gives Code.
        /// </summary>
        public NodeLabel Label => this switch { Module => NodeLabel.Module, Object => NodeLabel.CodeSymbol, Runtime => NodeLabel.Trigger, _ => ((Generic)this).label };
    }
}
