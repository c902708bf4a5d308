/*
 * Defines two closed unions as tagged classes: a graph node that is either an indexed object held
 * as an integer symbol or a syntactic object reference, and an event publisher descriptor with six
 * cases. Each case is a sealed nested class with an internal constructor, so code outside the
 * assembly builds values through the New factories. The integer Tag drives the Is properties,
 * equality, hashing and, for nodes, comparison. Equality and hashing both read the tag and then
 * the case's single item, which lets nodes act as keys, as in the dependency graph's (node, kind)
 * dictionaries.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Index
{
    /// <summary>A node of the object graph: an object of the index (by symbol), or a reference to an
    /// object that is not in the index.</summary>
    [Serializable]
    public abstract partial class ObjectGraphNode : IEquatable<ObjectGraphNode>, IComparable<ObjectGraphNode>, IComparable
    {
        /// <summary>
        /// The tag values are fixed, Symbolic at 0 and Syntactic at 1, and CompareTo relies on that
        /// order to sort every symbolic node before every syntactic one.
        /// </summary>
        public static class Tags
        {
            public const int Symbolic = 0;
            public const int Syntactic = 1;
        }

        /// <summary>
        /// Each case overrides this with its own constant, so the checks below compare integers
        /// instead of testing types.
        /// </summary>
        public abstract int Tag { get; }
        public bool IsSymbolic => Tag == Tags.Symbolic;
        public bool IsSyntactic => Tag == Tags.Syntactic;

        /// <summary>
        /// Separate calls with the same symbol make distinct instances that are still equal and
        /// hash alike, so NewSymbolic(7) == NewSymbolic(7) is true.
        /// </summary>
        public static ObjectGraphNode NewSymbolic(int item) => new Symbolic(item);
        public static ObjectGraphNode NewSyntactic(global::Vallavan.Syntax.ObjectReference item) => new Syntactic(item);

        [Serializable]
        public sealed partial class Symbolic : ObjectGraphNode
        {
            /// <summary>
            /// The item is readonly, so a symbolic node never changes after construction and keeps
            /// its hash while it is stored as a key.
            /// </summary>
            internal readonly int _item;
            public int Item => _item;
            internal Symbolic(int item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Symbolic;
        }
        [Serializable]
        public sealed partial class Syntactic : ObjectGraphNode
        {
            internal readonly global::Vallavan.Syntax.ObjectReference _item;
            public global::Vallavan.Syntax.ObjectReference Item => _item;
            internal Syntactic(global::Vallavan.Syntax.ObjectReference item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Syntactic;
        }

        /// <summary>
        /// The same reference returns true at once, and null or a different case returns false
        /// before any cast, so each cast below matches the tag that was just checked.
        /// </summary>
        public bool Equals(ObjectGraphNode other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Symbolic nodes are equal exactly when their symbol integers are equal.
                case Tags.Symbolic: { var a = (Symbolic)this; var b = (Symbolic)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._item, b._item); }
                // Syntactic nodes defer to the default equality of ObjectReference, whatever that
                // type defines.
                case Tags.Syntactic: { var a = (Syntactic)this; var b = (Syntactic)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.ObjectReference>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ObjectGraphNode other && Equals(other);
        /// <summary>
        /// The tag is added before the item, so the hash reads the same fields that Equals
        /// compares; System.HashCode is seeded per process, so these values should not be stored or
        /// compared across runs.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Symbolic: { var x = (Symbolic)this; h.Add(x._item); break; }
                case Tags.Syntactic: { var x = (Syntactic)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Two nulls are equal, and null against a node is unequal, without calling Equals on a
        /// null receiver.
        /// </summary>
        public static bool operator ==(ObjectGraphNode a, ObjectGraphNode b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ObjectGraphNode a, ObjectGraphNode b) => !(a == b);
        public int CompareTo(ObjectGraphNode other)
        {
            // Any node sorts after null.
            if (other is null) return 1;
            // Nodes of different cases order by tag alone, so Symbolic #1000 sorts before any
            // Syntactic node because 0 < 1.
            if (Tag != other.Tag) return Tag.CompareTo(other.Tag);
            switch (Tag)
            {
                case Tags.Symbolic:
                {
                    var a = (Symbolic)this; var b = (Symbolic)other; int r;
                    // Within Symbolic, the order is the integer order of the symbols, so #3 comes
                    // before #12.
                    if ((r = global::System.Collections.Generic.Comparer<int>.Default.Compare(a._item, b._item)) != 0) return r;
                    return 0;
                }
                case Tags.Syntactic:
                {
                    var a = (Syntactic)this; var b = (Syntactic)other; int r;
                    // Within Syntactic, the order comes from Comparer<ObjectReference>.Default and
                    // so rests on that type's own comparison.
                    if ((r = global::System.Collections.Generic.Comparer<global::Vallavan.Syntax.ObjectReference>.Default.Compare(a._item, b._item)) != 0) return r;
                    return 0;
                }
                default: return 0;
            }
        }
        /// <summary>
        /// An argument that is not a node becomes null through as, so it compares as greater and
        /// returns 1 instead of throwing.
        /// </summary>
        int IComparable.CompareTo(object obj) => CompareTo(obj as ObjectGraphNode);
        /// <summary>
        /// A symbolic node yields ValueSome of its symbol, and a syntactic node yields ValueNone.
        /// </summary>
        public FSharpValueOption<int> Symbol => this is Symbolic s ? FSharpValueOption<int>.NewValueSome(s.Item) : FSharpValueOption<int>.ValueNone;
        /// <summary>
        /// True only for a symbolic node that carries this symbol; a syntactic node never matches.
        /// </summary>
        public bool Is(int symbol) => this is Symbolic s && s.Item == symbol;
        /// <summary>
        /// Symbolic nodes print as '#' followed by the symbol, so symbol 42 gives "#42", and
        /// syntactic nodes print the reference's Format text.
        /// </summary>
        public override string ToString() => this is Symbolic s ? "#" + s.Item : ((Syntactic)this).Item.Format;
    }

    /// <summary>What declares an event: a publisher attribute (with its arguments), or a database or
    /// page trigger.</summary>
    [Serializable]
    public abstract partial class EventPublisherDescriptor : IEquatable<EventPublisherDescriptor>
    {
        /// <summary>
        /// The tags follow the declaration order of the cases, 0 through 5, with the four attribute
        /// kinds before the two trigger kinds.
        /// </summary>
        public static class Tags
        {
            public const int BusinessEvent = 0;
            public const int ExternalBusinessEvent = 1;
            public const int IntegrationEvent = 2;
            public const int InternalEvent = 3;
            public const int DatabaseTriggerEvent = 4;
            public const int PageTriggerEvent = 5;
        }

        public abstract int Tag { get; }
        public bool IsBusinessEvent => Tag == Tags.BusinessEvent;
        public bool IsExternalBusinessEvent => Tag == Tags.ExternalBusinessEvent;
        public bool IsIntegrationEvent => Tag == Tags.IntegrationEvent;
        public bool IsInternalEvent => Tag == Tags.InternalEvent;
        public bool IsDatabaseTriggerEvent => Tag == Tags.DatabaseTriggerEvent;
        public bool IsPageTriggerEvent => Tag == Tags.PageTriggerEvent;

        /// <summary>
        /// OfAnnotation builds its values through the first four factories, and the two trigger
        /// factories wrap an enum value directly.
        /// </summary>
        public static EventPublisherDescriptor NewBusinessEvent(global::Vallavan.Syntax.BusinessEventAnnotation item) => new BusinessEvent(item);
        public static EventPublisherDescriptor NewExternalBusinessEvent(global::Vallavan.Syntax.ExternalBusinessEventAnnotation item) => new ExternalBusinessEvent(item);
        public static EventPublisherDescriptor NewIntegrationEvent(global::Vallavan.Syntax.IntegrationEventAnnotation item) => new IntegrationEvent(item);
        public static EventPublisherDescriptor NewInternalEvent(global::Vallavan.Syntax.InternalEventAnnotation item) => new InternalEvent(item);
        public static EventPublisherDescriptor NewDatabaseTriggerEvent(global::Vallavan.Index.DatabaseTriggerEvent item) => new DatabaseTriggerEvent(item);
        public static EventPublisherDescriptor NewPageTriggerEvent(global::Vallavan.Index.PageTriggerEvent item) => new PageTriggerEvent(item);

        [Serializable]
        public sealed partial class BusinessEvent : EventPublisherDescriptor
        {
            internal readonly global::Vallavan.Syntax.BusinessEventAnnotation _item;
            public global::Vallavan.Syntax.BusinessEventAnnotation Item => _item;
            internal BusinessEvent(global::Vallavan.Syntax.BusinessEventAnnotation item)
            {
                this._item = item;
            }
            public override int Tag => Tags.BusinessEvent;
        }
        [Serializable]
        public sealed partial class ExternalBusinessEvent : EventPublisherDescriptor
        {
            internal readonly global::Vallavan.Syntax.ExternalBusinessEventAnnotation _item;
            public global::Vallavan.Syntax.ExternalBusinessEventAnnotation Item => _item;
            internal ExternalBusinessEvent(global::Vallavan.Syntax.ExternalBusinessEventAnnotation item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ExternalBusinessEvent;
        }
        [Serializable]
        public sealed partial class IntegrationEvent : EventPublisherDescriptor
        {
            internal readonly global::Vallavan.Syntax.IntegrationEventAnnotation _item;
            public global::Vallavan.Syntax.IntegrationEventAnnotation Item => _item;
            internal IntegrationEvent(global::Vallavan.Syntax.IntegrationEventAnnotation item)
            {
                this._item = item;
            }
            public override int Tag => Tags.IntegrationEvent;
        }
        [Serializable]
        public sealed partial class InternalEvent : EventPublisherDescriptor
        {
            internal readonly global::Vallavan.Syntax.InternalEventAnnotation _item;
            public global::Vallavan.Syntax.InternalEventAnnotation Item => _item;
            internal InternalEvent(global::Vallavan.Syntax.InternalEventAnnotation item)
            {
                this._item = item;
            }
            public override int Tag => Tags.InternalEvent;
        }
        [Serializable]
        public sealed partial class DatabaseTriggerEvent : EventPublisherDescriptor
        {
            /// <summary>
            /// The trigger cases hold a plain enum value, so two descriptors for the same trigger
            /// event are equal.
            /// </summary>
            internal readonly global::Vallavan.Index.DatabaseTriggerEvent _item;
            public global::Vallavan.Index.DatabaseTriggerEvent Item => _item;
            internal DatabaseTriggerEvent(global::Vallavan.Index.DatabaseTriggerEvent item)
            {
                this._item = item;
            }
            public override int Tag => Tags.DatabaseTriggerEvent;
        }
        [Serializable]
        public sealed partial class PageTriggerEvent : EventPublisherDescriptor
        {
            internal readonly global::Vallavan.Index.PageTriggerEvent _item;
            public global::Vallavan.Index.PageTriggerEvent Item => _item;
            internal PageTriggerEvent(global::Vallavan.Index.PageTriggerEvent item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageTriggerEvent;
        }

        /// <summary>
        /// Same shape as node equality: a reference check, then the null and tag checks, then a
        /// comparison of the wrapped item for the matching case.
        /// </summary>
        public bool Equals(EventPublisherDescriptor other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Annotation records compare by the values of their fields, so two BusinessEvent
                // descriptors built from separate annotations with the same flags are equal.
                case Tags.BusinessEvent: { var a = (BusinessEvent)this; var b = (BusinessEvent)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.BusinessEventAnnotation>.Default.Equals(a._item, b._item); }
                case Tags.ExternalBusinessEvent: { var a = (ExternalBusinessEvent)this; var b = (ExternalBusinessEvent)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.ExternalBusinessEventAnnotation>.Default.Equals(a._item, b._item); }
                case Tags.IntegrationEvent: { var a = (IntegrationEvent)this; var b = (IntegrationEvent)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.IntegrationEventAnnotation>.Default.Equals(a._item, b._item); }
                case Tags.InternalEvent: { var a = (InternalEvent)this; var b = (InternalEvent)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.InternalEventAnnotation>.Default.Equals(a._item, b._item); }
                // DatabaseTriggerEvent names both the nested case class and the enum it wraps, and
                // the global:: qualified name picks out the enum.
                case Tags.DatabaseTriggerEvent: { var a = (DatabaseTriggerEvent)this; var b = (DatabaseTriggerEvent)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Index.DatabaseTriggerEvent>.Default.Equals(a._item, b._item); }
                case Tags.PageTriggerEvent: { var a = (PageTriggerEvent)this; var b = (PageTriggerEvent)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Index.PageTriggerEvent>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is EventPublisherDescriptor other && Equals(other);
        /// <summary>
        /// The hash uses the tag and the item, the same pair that Equals checks, so equal
        /// descriptors get equal hashes within one process.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.BusinessEvent: { var x = (BusinessEvent)this; h.Add(x._item); break; }
                case Tags.ExternalBusinessEvent: { var x = (ExternalBusinessEvent)this; h.Add(x._item); break; }
                case Tags.IntegrationEvent: { var x = (IntegrationEvent)this; h.Add(x._item); break; }
                case Tags.InternalEvent: { var x = (InternalEvent)this; h.Add(x._item); break; }
                case Tags.DatabaseTriggerEvent: { var x = (DatabaseTriggerEvent)this; h.Add(x._item); break; }
                case Tags.PageTriggerEvent: { var x = (PageTriggerEvent)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Null is handled as in the node operator: two nulls are equal, and null against a value
        /// is unequal.
        /// </summary>
        public static bool operator ==(EventPublisherDescriptor a, EventPublisherDescriptor b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(EventPublisherDescriptor a, EventPublisherDescriptor b) => !(a == b);
    }
}
