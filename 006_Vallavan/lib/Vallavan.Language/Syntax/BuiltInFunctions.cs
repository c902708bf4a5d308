using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    /// <summary>The kind of type a built-in function is a member of (an object's methods, the
    /// cast functions of an object-typed value, a codeunit's, an interface's, a text constant's).</summary>
    public enum TypeId
    {
        Object,
        CastFunction,
        Codeunit,
        Interface,
        TextConst,
        TextConstant = TextConst,
    }

    /// <summary>A built-in function of the AL runtime: its name, the type it belongs to and, for a
    /// record method, the record operation it performs.</summary>
    [Serializable]
    public sealed record BuiltInFunctionDefinition(string Name, TypeId TypeId, FSharpOption<Rimd> Rimd)
    {
        /// <summary>The definition of a built-in function called by name on a type.</summary>
        public static BuiltInFunctionDefinition Of(string name, TypeId typeId) =>
            new(name, typeId, RimdOf(name));

        /// <summary>The record operation of a record method, by its name (none for the others).</summary>
        public static FSharpOption<Rimd> RimdOf(string name) => (name ?? "").ToUpperInvariant() switch
        {
            "GET" or "FIND" or "FINDFIRST" or "FINDLAST" or "FINDSET" or "NEXT" or "ISEMPTY" or "COUNT"
                or "COUNTAPPROX" or "CALCFIELDS" or "CALCSUMS" or "SETAUTOCALCFIELDS" or "READISOLATION"
                => FSharpOption<Rimd>.Some(Syntax.Rimd.Read),
            "INSERT" => FSharpOption<Rimd>.Some(Syntax.Rimd.Insert),
            "MODIFY" or "MODIFYALL" or "RENAME" => FSharpOption<Rimd>.Some(Syntax.Rimd.Modify),
            "DELETE" or "DELETEALL" => FSharpOption<Rimd>.Some(Syntax.Rimd.Delete),
            _ => null,
        };

        public override string ToString() => Name;
    }

    /// <summary>Which record operation a built-in record method performs: reading, inserting, modifying or deleting.</summary>
    [Serializable]
    public abstract partial class Rimd : IEquatable<Rimd>
    {
        public static class Tags
        {
            public const int Read = 0;
            public const int Insert = 1;
            public const int Modify = 2;
            public const int Delete = 3;
        }

        public abstract int Tag { get; }
        public bool IsRead => Tag == Tags.Read;
        public bool IsInsert => Tag == Tags.Insert;
        public bool IsModify => Tag == Tags.Modify;
        public bool IsDelete => Tag == Tags.Delete;

        public static Rimd Read { get; } = new _Read();
        public static Rimd Insert { get; } = new _Insert();
        public static Rimd Modify { get; } = new _Modify();
        public static Rimd Delete { get; } = new _Delete();

        [Serializable]
        internal sealed class _Read : Rimd { public override int Tag => Tags.Read; }
        [Serializable]
        internal sealed class _Insert : Rimd { public override int Tag => Tags.Insert; }
        [Serializable]
        internal sealed class _Modify : Rimd { public override int Tag => Tags.Modify; }
        [Serializable]
        internal sealed class _Delete : Rimd { public override int Tag => Tags.Delete; }

        public bool Equals(Rimd other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is Rimd other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
            }
            return h.ToHashCode();
        }
        public static bool operator ==(Rimd a, Rimd b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Rimd a, Rimd b) => !(a == b);
    }
}
