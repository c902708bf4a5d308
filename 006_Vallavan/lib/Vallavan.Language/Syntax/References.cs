using System.Collections.Immutable;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    /// <summary>How source names another object: by id or by (qualified) name.</summary>
    [Serializable]
    public abstract partial class Reference : IEquatable<Reference>, IComparable<Reference>, IComparable
    {
        public static class Tags
        {
            public const int IdReference = 0;
            public const int NameReference = 1;
        }

        public abstract int Tag { get; }
        public bool IsIdReference => Tag == Tags.IdReference;
        public bool IsNameReference => Tag == Tags.NameReference;

        public static Reference NewIdReference(int id) => new IdReference(id);
        public static Reference NewNameReference(QualifiedName qname) => new NameReference(qname);
        public static Reference NewNameReference(string name) => new NameReference(QualifiedName.Of(name));

        [Serializable]
        public sealed class IdReference : Reference
        {
            internal readonly int item;
            internal IdReference(int item) { this.item = item; }
            public int Item => item;
            public override int Tag => Tags.IdReference;
        }

        [Serializable]
        public sealed class NameReference : Reference
        {
            internal readonly QualifiedName _qname;
            internal NameReference(QualifiedName qname) { _qname = qname; }
            /// <summary>The name as written (without quotes).</summary>
            public string Item => _qname.ToString();
            public override int Tag => Tags.NameReference;
        }

        /// <summary>The referenced name, for name references (null for id references).</summary>
        public QualifiedName qname => this is NameReference n ? n._qname : null;

        /// <summary>The last part of the referenced name, for name references.</summary>
        public FSharpValueOption<string> Name =>
            this is NameReference n && n._qname.Last is { } last
                ? FSharpValueOption<string>.NewValueSome(Identifier.Unquote(last.Name))
                : FSharpValueOption<string>.ValueNone;

        public FSharpValueOption<int> ReferenceId() =>
            this is IdReference i ? FSharpValueOption<int>.NewValueSome(i.item) : FSharpValueOption<int>.ValueNone;

        /// <summary>The reference as a trace or debugger shows it (as AL writes it).</summary>
        public string DebuggerDisplay => Format;

        /// <summary>The reference as AL writes it: the id, or the name quoted where needed.</summary>
        public string Format =>
            this is IdReference i ? i.item.ToString(CultureInfo.InvariantCulture) : qname.ToAlString(FSharpOption<char>.Some('"'));

        public bool Equals(Reference other) =>
            other is not null && Tag == other.Tag &&
            (this is IdReference a ? a.item == ((IdReference)other).item : qname.Equals(other.qname));
        public override bool Equals(object obj) => Equals(obj as Reference);
        public override int GetHashCode() => this is IdReference i ? HashCode.Combine(0, i.item) : HashCode.Combine(1, qname);
        public static bool operator ==(Reference a, Reference b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Reference a, Reference b) => !(a == b);
        public int CompareTo(Reference other)
        {
            if (other is null) return 1;
            if (Tag != other.Tag) return Tag.CompareTo(other.Tag);
            return this is IdReference a ? a.item.CompareTo(((IdReference)other).item) : qname.CompareTo(other.qname);
        }
        int IComparable.CompareTo(object obj) => CompareTo(obj as Reference);
        public override string ToString() => Format;
    }

    /// <summary>Functions on references.</summary>
    public static class ReferenceExtensions
    {
        public static FSharpValueOption<string> TryGetName(Reference r) => r.Name;
        public static FSharpValueOption<QualifiedName> TryQualifiedName(Reference r) =>
            r.IsNameReference ? FSharpValueOption<QualifiedName>.NewValueSome(r.qname) : FSharpValueOption<QualifiedName>.ValueNone;
        public static FSharpValueOption<QualifiedName> TryGetQualifiedName(Reference r) => TryQualifiedName(r);
        public static FSharpValueOption<QualifiedName> QualifiedName(Reference r) => TryQualifiedName(r);
        public static FSharpValueOption<QualifiedName> AsQualifiedName(Reference r) => TryQualifiedName(r);
        /// <summary>The referenced name, or the id as text.</summary>
        public static string ToNameString(Reference r) => r.IsNameReference ? r.qname.ToString() : r.Format;
        public static string DisplayName(Reference r) => ToNameString(r);
        /// <summary>The namespace a name reference is qualified with (its name without the last
        /// part); None for an id reference.</summary>
        public static FSharpValueOption<QualifiedName> TryNamespace(Reference r) =>
            r.IsNameReference && r.qname.Identifiers.Length > 0
                ? FSharpValueOption<QualifiedName>.NewValueSome(new QualifiedName(r.qname.Identifiers.RemoveAt(r.qname.Identifiers.Length - 1)))
                : FSharpValueOption<QualifiedName>.ValueNone;
        /// <summary>The last part of the referenced name, or the id as text.</summary>
        public static string SimpleName(Reference r) => r.Name.IsSome ? r.Name.Item : r.Format;
    }

    /// <summary>A reference to an object: its type and its id or name.</summary>
    [Serializable]
    public sealed class ObjectReference : IEquatable<ObjectReference>, IComparable<ObjectReference>, IComparable, IFormattableObjectReference
    {
        /// <summary>Tag values: the object type's number.</summary>
        public static class Tags
        {
            public const int Table = (int)ObjectType.Table;
            public const int Page = (int)ObjectType.Page;
            public const int Report = (int)ObjectType.Report;
            public const int Codeunit = (int)ObjectType.Codeunit;
            public const int XmlPort = (int)ObjectType.XmlPort;
            public const int Query = (int)ObjectType.Query;
            public const int Form = (int)ObjectType.FORM;
            public const int Dataport = (int)ObjectType.DATAPORT;
            public const int MenuSuite = (int)ObjectType.MENUSUITE;
        }

        public ObjectType Type { get; }
        public Reference Reference { get; }

        public ObjectReference(ObjectType type, Reference reference)
        {
            Type = type;
            Reference = reference;
        }

        public static ObjectReference NewTableRef(Reference reference) => new ObjectReference(ObjectType.Table, reference);
        public static ObjectReference Of(ObjectType type, string name) => new ObjectReference(type, Reference.NewNameReference(name));
        public static ObjectReference Of(ObjectType type, int id) => new ObjectReference(type, Reference.NewIdReference(id));

        public ObjectType ObjectType => Type;
        public int Tag => (int)Type;
        public bool IsTable => Type == ObjectType.Table;
        /// <summary>True for the types written in AL source (all but .NET types, which come from assemblies).</summary>
        public bool IsSource => Type != ObjectType.DotNet;
        public string TypeName => Type.ToString();
        public int TypeSortOrder => ObjectTypeExtensions.SortOrder(Type);

        /// <summary>"Table Customer" or "Codeunit 80": the type and the reference as AL writes them.</summary>
        public string Format => ObjectTypeNameExtensions.ObjectTypeToAlStringHack(Type) + " " + Reference.Format;
        public FSharpValueOption<int> Id => Reference.ReferenceId();
        public FSharpValueOption<QualifiedName> QualifiedName => ReferenceExtensions.TryQualifiedName(Reference);

        /// <summary>The referenced name (or id) as an identifier.</summary>
        public Identifier Display() =>
            Reference.IsNameReference && Reference.qname.Last is { } last ? last : Identifier.Of(Reference.Format);

        public bool Equals(ObjectReference other) => other is not null && Type == other.Type && Reference.Equals(other.Reference);
        public override bool Equals(object obj) => Equals(obj as ObjectReference);
        public override int GetHashCode() => HashCode.Combine(Type, Reference);
        public int CompareTo(ObjectReference other)
        {
            if (other is null) return 1;
            int r = Type.CompareTo(other.Type);
            return r != 0 ? r : Reference.CompareTo(other.Reference);
        }
        int IComparable.CompareTo(object obj) => CompareTo(obj as ObjectReference);
        public override string ToString() => Format;
    }

    /// <summary>Something that can be shown as an object reference.</summary>
    public interface IFormattableObjectReference
    {
        string Format { get; }
        /// <summary>The object's id, when it is known.</summary>
        FSharpValueOption<int> Id { get; }
        /// <summary>The object's (qualified) name, when it is known.</summary>
        FSharpValueOption<QualifiedName> QualifiedName { get; }
    }
}
