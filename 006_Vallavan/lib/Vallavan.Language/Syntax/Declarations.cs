/*
 * Defines the declaration part of the syntax tree as a set of tagged unions. Each abstract base
 * exposes an integer Tag and one nested sealed subclass per case. Cases without data are shared
 * singletons, and cases with data are built through New… factories because their constructors are
 * internal. Procedures, events, variables, parameters, fields, keys, field groups and enum values
 * are held as binary trees rather than arrays: an empty case, a pair case that joins two subtrees,
 * and a case holding one item. Equals checks reference identity, then Tag, then each payload field
 * with its default equality comparer, recursing through pair nodes. GetHashCode mixes the Tag with
 * the same fields, so the equality rules of F# options, lists, tuples and ImmutableArray decide
 * when two nodes match.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax
{
    /// <summary>The access of a procedure: local, internal, protected or (by default) global.</summary>
    [Serializable]
    public abstract partial class ProcedureScope : IEquatable<ProcedureScope>
    {
        /// <summary>
        /// Gives each case a number. Every case class returns one of these from Tag, and Equals and
        /// GetHashCode switch on it, so the four values must stay distinct and match the overrides
        /// below.
        /// </summary>
        public static class Tags
        {
            public const int Local = 0;
            public const int Internal = 1;
            public const int Protected = 2;
            public const int Global = 3;
        }

        /// <summary>
        /// Each nested case overrides this. The Is… properties and all equality code test this
        /// number instead of the runtime type.
        /// </summary>
        public abstract int Tag { get; }
        public bool IsLocal => Tag == Tags.Local;
        public bool IsInternal => Tag == Tags.Internal;
        public bool IsProtected => Tag == Tags.Protected;
        public bool IsGlobal => Tag == Tags.Global;

        /// <summary>
        /// None of the four cases carries data, so one shared instance per case is exposed here.
        /// These are the values to pass around and compare.
        /// </summary>
        public static ProcedureScope Local { get; } = new _Local();
        public static ProcedureScope Internal { get; } = new _Internal();
        public static ProcedureScope Protected { get; } = new _Protected();
        public static ProcedureScope Global { get; } = new _Global();

        /// <summary>
        /// The case classes are internal, so code outside this assembly cannot type-test against
        /// them and must use Tag or the Is… properties.
        /// </summary>
        [Serializable]
        internal sealed class _Local : ProcedureScope { public override int Tag => Tags.Local; }
        [Serializable]
        internal sealed class _Internal : ProcedureScope { public override int Tag => Tags.Internal; }
        [Serializable]
        internal sealed class _Protected : ProcedureScope { public override int Tag => Tags.Protected; }
        [Serializable]
        internal sealed class _Global : ProcedureScope { public override int Tag => Tags.Global; }

        /// <summary>
        /// Two scopes are equal exactly when their Tags match. The reference check is only a
        /// shortcut. Comparing by Tag also keeps a deserialized copy, which is a new object rather
        /// than the shared singleton, equal to the singleton.
        /// </summary>
        public bool Equals(ProcedureScope other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Every scope reaches this branch because no case has fields, so the Tag test
                // above has already decided the result.
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ProcedureScope other && Equals(other);
        /// <summary>
        /// The hash depends on Tag alone, which keeps it consistent with Equals. System.HashCode is
        /// seeded per process, so these values differ between runs and should not be stored.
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
        /// Null-aware: two nulls are equal, null and a scope are not, and otherwise Equals decides.
        /// For example, Local == Local is true and Local == Global is false.
        /// </summary>
        public static bool operator ==(ProcedureScope a, ProcedureScope b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ProcedureScope a, ProcedureScope b) => !(a == b);
        /// <summary>
        /// These four are aliases of IsLocal, IsInternal, IsProtected and IsGlobal and read the
        /// same Tag.
        /// </summary>
        public bool IsLocalScope => IsLocal;
        public bool IsInternalScope => IsInternal;
        public bool IsProtectedScope => IsProtected;
        public bool IsGlobalScope => IsGlobal;
    }

    /// <summary>How a parameter is passed: by value, or by reference (var).</summary>
    [Serializable]
    public abstract partial class ParameterEvaluation : IEquatable<ParameterEvaluation>
    {
        /// <summary>
        /// The case names themselves begin with Is, which is why the test properties below read
        /// IsIsValue and IsIsVar.
        /// </summary>
        public static class Tags
        {
            public const int IsValue = 0;
            public const int IsVar = 1;
        }

        public abstract int Tag { get; }
        public bool IsIsValue => Tag == Tags.IsValue;
        public bool IsIsVar => Tag == Tags.IsVar;

        /// <summary>
        /// Both modes carry no data, so each is one shared instance and compares by Tag.
        /// </summary>
        public static ParameterEvaluation IsValue { get; } = new _IsValue();
        public static ParameterEvaluation IsVar { get; } = new _IsVar();

        [Serializable]
        internal sealed class _IsValue : ParameterEvaluation { public override int Tag => Tags.IsValue; }
        [Serializable]
        internal sealed class _IsVar : ParameterEvaluation { public override int Tag => Tags.IsVar; }

        /// <summary>
        /// Equal when the Tags match: IsValue equals IsValue, including a deserialized copy, and
        /// never equals IsVar.
        /// </summary>
        public bool Equals(ParameterEvaluation other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Neither case has payload, so any pair that reached the switch has matching Tags
                // and is equal.
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ParameterEvaluation other && Equals(other);
        /// <summary>
        /// Only the Tag feeds the hash, so the two modes hash differently and equal modes hash
        /// alike within one process.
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
        /// Null on either side is handled here before Equals is called, so comparing a missing mode
        /// with == does not throw.
        /// </summary>
        public static bool operator ==(ParameterEvaluation a, ParameterEvaluation b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ParameterEvaluation a, ParameterEvaluation b) => !(a == b);
        /// <summary>
        /// Gives the same answer as IsIsVar: true only for the var case, which is the one passed by
        /// reference.
        /// </summary>
        public bool IsByReference => Tag == Tags.IsVar;
    }

    /// <summary>Where a variable is declared: in a procedure or trigger, or in the object (a global,
    /// protected when Item is set).</summary>
    [Serializable]
    public abstract partial class VariableScope : IEquatable<VariableScope>
    {
        /// <summary>
        /// Local is 0 and Global is 1. Only Global carries data, so only it has a case in the
        /// Equals and GetHashCode switches.
        /// </summary>
        public static class Tags
        {
            public const int Local = 0;
            public const int Global = 1;
        }

        public abstract int Tag { get; }
        public bool IsLocal => Tag == Tags.Local;
        public bool IsGlobal => Tag == Tags.Global;

        /// <summary>
        /// Local has no data and is one shared instance. A Global holds an optional Position, so
        /// each call to NewGlobal creates a new object, and two Globals compare by content rather
        /// than identity.
        /// </summary>
        public static VariableScope Local { get; } = new _Local();
        public static VariableScope NewGlobal(FSharpOption<Position> item) => new Global(item);

        /// <summary>
        /// The Local case class is internal, while Global is public so callers can read its Item
        /// after testing IsGlobal or Tag.
        /// </summary>
        [Serializable]
        internal sealed class _Local : VariableScope { public override int Tag => Tags.Local; }
        [Serializable]
        public sealed partial class Global : VariableScope
        {
            /// <summary>
            /// An F# option, where None is represented as null. A Global declared without a
            /// Position therefore holds null here.
            /// </summary>
            internal readonly FSharpOption<Position> _item;
            public FSharpOption<Position> Item => _item;
            /// <summary>
            /// Internal, so outside this assembly a Global can only be created through NewGlobal.
            /// </summary>
            internal Global(FSharpOption<Position> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Global;
        }

        /// <summary>
        /// Local equals Local by Tag alone. A Global compares its optional Position in the switch
        /// below.
        /// </summary>
        public bool Equals(VariableScope other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Two Globals are equal when both options are None, or both hold equal Positions.
                // For example, NewGlobal(None) equals another NewGlobal(None) but not a Global
                // holding Some position.
                case Tags.Global: { var a = (Global)this; var b = (Global)other; return global::System.Collections.Generic.EqualityComparer<FSharpOption<Position>>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is VariableScope other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                // HashCode.Add accepts the null that stands for None, so a Global without a
                // Position still hashes, and it hashes alike for equal Globals.
                case Tags.Global: { var x = (Global)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Lets == compare by content: two separate NewGlobal(None) results compare equal with ==,
        /// not only with Equals.
        /// </summary>
        public static bool operator ==(VariableScope a, VariableScope b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(VariableScope a, VariableScope b) => !(a == b);
    }

    /// <summary>Where a page extension places an element relative to its anchor.</summary>
    [Serializable]
    public abstract partial class Positioning : IEquatable<Positioning>
    {
        /// <summary>
        /// Four ways of placing an element: before or after an anchor, or first or last. The
        /// numbers must stay distinct because the Is… tests and equality read them.
        /// </summary>
        public static class Tags
        {
            public const int Before = 0;
            public const int After = 1;
            public const int First = 2;
            public const int Last = 3;
        }

        public abstract int Tag { get; }
        public bool IsBefore => Tag == Tags.Before;
        public bool IsAfter => Tag == Tags.After;
        public bool IsFirst => Tag == Tags.First;
        public bool IsLast => Tag == Tags.Last;

        /// <summary>
        /// All four placements carry no data and are shared instances. Compare them with == or the
        /// Is… properties rather than by type.
        /// </summary>
        public static Positioning Before { get; } = new _Before();
        public static Positioning After { get; } = new _After();
        public static Positioning First { get; } = new _First();
        public static Positioning Last { get; } = new _Last();

        [Serializable]
        internal sealed class _Before : Positioning { public override int Tag => Tags.Before; }
        [Serializable]
        internal sealed class _After : Positioning { public override int Tag => Tags.After; }
        [Serializable]
        internal sealed class _First : Positioning { public override int Tag => Tags.First; }
        [Serializable]
        internal sealed class _Last : Positioning { public override int Tag => Tags.Last; }

        /// <summary>
        /// As with the other data-free unions, a matching Tag is enough for equality, so Before
        /// equals only Before.
        /// </summary>
        public bool Equals(Positioning other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is Positioning other && Equals(other);
        /// <summary>
        /// The hash comes from Tag alone, which matches an equality that looks only at Tag.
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
        /// Two null placements compare equal; a null and a placement do not.
        /// </summary>
        public static bool operator ==(Positioning a, Positioning b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Positioning a, Positioning b) => !(a == b);
    }

    /// <summary>The return value of a procedure: named (with a variable) or not.</summary>
    [Serializable]
    public abstract partial class ReturnType : IEquatable<ReturnType>
    {
        /// <summary>
        /// NamedReturn is 0 and UnNamedReturn is 1. Both carry data, so each has its own branch in
        /// Equals and GetHashCode.
        /// </summary>
        public static class Tags
        {
            public const int NamedReturn = 0;
            public const int UnNamedReturn = 1;
        }

        public abstract int Tag { get; }
        public bool IsNamedReturn => Tag == Tags.NamedReturn;
        public bool IsUnNamedReturn => Tag == Tags.UnNamedReturn;

        /// <summary>
        /// Both cases carry data, so each call creates a new node and nodes compare by content.
        /// NewNamedReturn takes the name first and the type second.
        /// </summary>
        public static ReturnType NewNamedReturn(Identifier item1, TypeDefinition item2) => new NamedReturn(item1, item2);
        public static ReturnType NewUnNamedReturn(TypeDefinition item) => new UnNamedReturn(item);

        [Serializable]
        public sealed partial class NamedReturn : ReturnType
        {
            /// <summary>
            /// _item1 is the return name and _item2 its type. Both are compared and hashed
            /// together.
            /// </summary>
            internal readonly Identifier _item1;
            internal readonly TypeDefinition _item2;
            public Identifier Item1 => _item1;
            public TypeDefinition Item2 => _item2;
            internal NamedReturn(Identifier item1, TypeDefinition item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.NamedReturn;
        }
        [Serializable]
        public sealed partial class UnNamedReturn : ReturnType
        {
            /// <summary>
            /// The only data of an unnamed return: its type.
            /// </summary>
            internal readonly TypeDefinition _item;
            public TypeDefinition Item => _item;
            internal UnNamedReturn(TypeDefinition item)
            {
                this._item = item;
            }
            public override int Tag => Tags.UnNamedReturn;
        }

        /// <summary>
        /// A named and an unnamed return of the same type are unequal, because the Tag test rejects
        /// them before any field is compared.
        /// </summary>
        public bool Equals(ReturnType other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Named returns match only when both the name and the type match. The same type
                // under different names gives two different returns.
                case Tags.NamedReturn: { var a = (NamedReturn)this; var b = (NamedReturn)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<TypeDefinition>.Default.Equals(a._item2, b._item2); }
                // Unnamed returns match when their types are equal under TypeDefinition's own
                // equality.
                case Tags.UnNamedReturn: { var a = (UnNamedReturn)this; var b = (UnNamedReturn)other; return global::System.Collections.Generic.EqualityComparer<TypeDefinition>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ReturnType other && Equals(other);
        /// <summary>
        /// Mixing the Tag in keeps a named and an unnamed return of the same type from always
        /// sharing a hash.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.NamedReturn: { var x = (NamedReturn)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.UnNamedReturn: { var x = (UnNamedReturn)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ReturnType a, ReturnType b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ReturnType a, ReturnType b) => !(a == b);
        /// <summary>
        /// Returns the type for either case: Item2 of a NamedReturn, otherwise the value is cast to
        /// UnNamedReturn and its Item is returned. Callers get the type without switching on Tag.
        /// </summary>
        public TypeDefinition ToTypeDefinition() => this is NamedReturn n ? n.Item2 : ((UnNamedReturn)this).Item;
        /// <summary>
        /// Property form of ToTypeDefinition. It is recomputed on every read.
        /// </summary>
        public TypeDefinition TypeDefinition => ToTypeDefinition();
        /// <summary>
        /// Gives Some(name) for a NamedReturn. Any other case gives null, which is how an F# option
        /// represents None.
        /// </summary>
        public FSharpOption<Identifier> TryIdentifier => this is NamedReturn n ? FSharpOption<Identifier>.Some(n.Item1) : null;
    }

    /// <summary>The parameters of a procedure, trigger or event, as a tree: none, two lists joined, or one parameter.</summary>
    [Serializable]
    public abstract partial class ParameterDeclaration : IEquatable<ParameterDeclaration>
    {
        /// <summary>
        /// NoParameters is 0, Parameters is 1 and Parameter is 2. Only Parameters and Parameter
        /// carry data.
        /// </summary>
        public static class Tags
        {
            public const int NoParameters = 0;
            public const int Parameters = 1;
            public const int Parameter = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoParameters => Tag == Tags.NoParameters;
        public bool IsParameters => Tag == Tags.Parameters;
        public bool IsParameter => Tag == Tags.Parameter;

        /// <summary>
        /// NoParameters is the shared empty leaf. NewParameters joins two subtrees and NewParameter
        /// makes one leaf, so a list of a and b becomes Parameters(Parameter a, Parameter b).
        /// </summary>
        public static ParameterDeclaration NoParameters { get; } = new _NoParameters();
        public static ParameterDeclaration NewParameters(ParameterDeclaration item1, ParameterDeclaration item2) => new Parameters(item1, item2);
        public static ParameterDeclaration NewParameter(ParameterEvaluation item1, Identifier item2, TypeDefinition item3, ImmutableArray<Position> item4) => new Parameter(item1, item2, item3, item4);

        [Serializable]
        internal sealed class _NoParameters : ParameterDeclaration { public override int Tag => Tags.NoParameters; }
        [Serializable]
        public sealed partial class Parameters : ParameterDeclaration
        {
            /// <summary>
            /// Each child can itself be a Parameters node, a single Parameter or the empty leaf, so
            /// lists of any length nest through these two fields.
            /// </summary>
            internal readonly ParameterDeclaration _item1;
            internal readonly ParameterDeclaration _item2;
            public ParameterDeclaration Item1 => _item1;
            public ParameterDeclaration Item2 => _item2;
            internal Parameters(ParameterDeclaration item1, ParameterDeclaration item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Parameters;
        }
        [Serializable]
        public sealed partial class Parameter : ParameterDeclaration
        {
            /// <summary>
            /// _item1 is the passing mode, _item2 the name, _item3 the type and _item4 the
            /// positions of one parameter.
            /// </summary>
            internal readonly ParameterEvaluation _item1;
            internal readonly Identifier _item2;
            internal readonly TypeDefinition _item3;
            internal readonly ImmutableArray<Position> _item4;
            public ParameterEvaluation Item1 => _item1;
            public Identifier Item2 => _item2;
            public TypeDefinition Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal Parameter(ParameterEvaluation item1, Identifier item2, TypeDefinition item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.Parameter;
        }

        /// <summary>
        /// Equality compares the tree, not the flattened list of parameters it stands for.
        /// </summary>
        public bool Equals(ParameterDeclaration other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Both children are compared recursively. Parameters(a, Parameters(b, c)) and
                // Parameters(Parameters(a, b), c) hold the same three parameters but are unequal,
                // and Parameters(NoParameters, a) does not equal a.
                case Tags.Parameters: { var a = (Parameters)this; var b = (Parameters)other; return global::System.Collections.Generic.EqualityComparer<ParameterDeclaration>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ParameterDeclaration>.Default.Equals(a._item2, b._item2); }
                // A single parameter matches only if mode, name, type and positions all match.
                // ImmutableArray equality compares the wrapped array instance, so the positions
                // match when both nodes share the same array.
                case Tags.Parameter: { var a = (Parameter)this; var b = (Parameter)other; return global::System.Collections.Generic.EqualityComparer<ParameterEvaluation>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<TypeDefinition>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ParameterDeclaration other && Equals(other);
        /// <summary>
        /// Recurses the same way Equals does, so the hash agrees with it for equal trees.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                // Hashing a pair hashes both subtrees, so each call walks the whole tree. Nothing
                // is cached between calls.
                case Tags.Parameters: { var x = (Parameters)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Parameter: { var x = (Parameter)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ParameterDeclaration a, ParameterDeclaration b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ParameterDeclaration a, ParameterDeclaration b) => !(a == b);
    }

    /// <summary>The procedures of an object, as a tree: none, two lists joined, or one procedure with its
    /// header (attributes, scope, name, parameters, return value, positions), its body (local
    /// variables, statements, positions) and its positions.</summary>
    [Serializable]
    public abstract partial class ProcedureDeclaration : IEquatable<ProcedureDeclaration>
    {
        /// <summary>
        /// NoProcedures is 0, Procedures is 1 and Procedure is 2. The same empty, pair and leaf
        /// shape is used for the other lists in this namespace.
        /// </summary>
        public static class Tags
        {
            public const int NoProcedures = 0;
            public const int Procedures = 1;
            public const int Procedure = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoProcedures => Tag == Tags.NoProcedures;
        public bool IsProcedures => Tag == Tags.Procedures;
        public bool IsProcedure => Tag == Tags.Procedure;

        /// <summary>
        /// The shared empty list. Procedure lists nest pairs of subtrees under NewProcedures and
        /// end in NoProcedures or single Procedure leaves.
        /// </summary>
        public static ProcedureDeclaration NoProcedures { get; } = new _NoProcedures();
        public static ProcedureDeclaration NewProcedures(ProcedureDeclaration item1, ProcedureDeclaration item2) => new Procedures(item1, item2);
        /// <summary>
        /// Takes three parts. The first is a header tuple of annotations, scope, name, parameters,
        /// optional return type and header positions. The second is an optional body tuple of
        /// optional local variables, the statement and body positions. The third is positions for
        /// the whole procedure.
        /// </summary>
        public static ProcedureDeclaration NewProcedure(Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>> item1, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> item2, ImmutableArray<Position> item3) => new Procedure(item1, item2, item3);

        [Serializable]
        internal sealed class _NoProcedures : ProcedureDeclaration { public override int Tag => Tags.NoProcedures; }
        [Serializable]
        public sealed partial class Procedures : ProcedureDeclaration
        {
            internal readonly ProcedureDeclaration _item1;
            internal readonly ProcedureDeclaration _item2;
            public ProcedureDeclaration Item1 => _item1;
            public ProcedureDeclaration Item2 => _item2;
            internal Procedures(ProcedureDeclaration item1, ProcedureDeclaration item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Procedures;
        }
        [Serializable]
        public sealed partial class Procedure : ProcedureDeclaration
        {
            /// <summary>
            /// The header tuple. Its fourth element is a ParameterDeclaration tree and its fifth is
            /// None when no return type is declared.
            /// </summary>
            internal readonly Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>> _item1;
            /// <summary>
            /// None when the procedure has no body. Inside Some, the first element is itself
            /// optional, so None there and Some(NoVariables) are different values and do not
            /// compare equal.
            /// </summary>
            internal readonly FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> _item2;
            /// <summary>
            /// Positions for the procedure as a whole, kept apart from the header and body
            /// positions held inside the two tuples.
            /// </summary>
            internal readonly ImmutableArray<Position> _item3;
            public Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>> Item1 => _item1;
            public FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal Procedure(Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>> item1, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Procedure;
        }

        public bool Equals(ProcedureDeclaration other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.Procedures: { var a = (Procedures)this; var b = (Procedures)other; return global::System.Collections.Generic.EqualityComparer<ProcedureDeclaration>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ProcedureDeclaration>.Default.Equals(a._item2, b._item2); }
                // A single procedure matches only when header, body and positions all match.
                // Tuple, FSharpOption and FSharpList compare their parts by content, so two
                // separately built headers with equal parts still match.
                case Tags.Procedure: { var a = (Procedure)this; var b = (Procedure)other; return global::System.Collections.Generic.EqualityComparer<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>>>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                // NoProcedures falls through to here, and a matching Tag is enough.
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ProcedureDeclaration other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Procedures: { var x = (Procedures)this; h.Add(x._item1); h.Add(x._item2); break; }
                // Tuple.GetHashCode combines its components, so the hash reaches the parameters,
                // return type and body statement inside the two tuples.
                case Tags.Procedure: { var x = (Procedure)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ProcedureDeclaration a, ProcedureDeclaration b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ProcedureDeclaration a, ProcedureDeclaration b) => !(a == b);
    }

    /// <summary>The event declarations of an object (procedures marked as event publishers have no
    /// body), as a tree: none, two lists joined, or one event with its header.</summary>
    [Serializable]
    public abstract partial class EventDeclaration : IEquatable<EventDeclaration>
    {
        /// <summary>
        /// NoEvents is 0, Events is 1 and Event is 2. Events joins two subtrees and Event holds one
        /// header.
        /// </summary>
        public static class Tags
        {
            public const int NoEvents = 0;
            public const int Events = 1;
            public const int Event = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoEvents => Tag == Tags.NoEvents;
        public bool IsEvents => Tag == Tags.Events;
        public bool IsEvent => Tag == Tags.Event;

        /// <summary>
        /// The shared empty list of events. NewEvents nests subtrees and NewEvent makes one leaf.
        /// </summary>
        public static EventDeclaration NoEvents { get; } = new _NoEvents();
        public static EventDeclaration NewEvents(EventDeclaration item1, EventDeclaration item2) => new Events(item1, item2);
        /// <summary>
        /// NewEvent takes one tuple of annotations, name, parameters and positions. Unlike a
        /// procedure, an event has no scope, return value or body.
        /// </summary>
        public static EventDeclaration NewEvent(Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>> item) => new Event(item);

        [Serializable]
        internal sealed class _NoEvents : EventDeclaration { public override int Tag => Tags.NoEvents; }
        [Serializable]
        public sealed partial class Events : EventDeclaration
        {
            internal readonly EventDeclaration _item1;
            internal readonly EventDeclaration _item2;
            public EventDeclaration Item1 => _item1;
            public EventDeclaration Item2 => _item2;
            internal Events(EventDeclaration item1, EventDeclaration item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Events;
        }
        [Serializable]
        public sealed partial class Event : EventDeclaration
        {
            /// <summary>
            /// The header is stored as a single tuple. Item1 to Item4 below read its components so
            /// callers need not unpack it.
            /// </summary>
            internal readonly Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>> _item;
            public Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>> Item => _item;
            public FSharpList<Annotation> Item1 => _item.Item1;
            public Identifier Item2 => _item.Item2;
            public ParameterDeclaration Item3 => _item.Item3;
            public ImmutableArray<Position> Item4 => _item.Item4;
            /// <summary>
            /// Internal, so only NewEvent builds an Event outside this assembly. The tuple is
            /// stored as given.
            /// </summary>
            internal Event(Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Event;
        }

        public bool Equals(EventDeclaration other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Like the other pair cases, this recurses into both children, so differently
                // nested trees of the same events are unequal.
                case Tags.Events: { var a = (Events)this; var b = (Events)other; return global::System.Collections.Generic.EqualityComparer<EventDeclaration>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<EventDeclaration>.Default.Equals(a._item2, b._item2); }
                // The whole tuple is compared at once, which checks annotations, name, parameters
                // and positions in turn through Tuple's own equality.
                case Tags.Event: { var a = (Event)this; var b = (Event)other; return global::System.Collections.Generic.EqualityComparer<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is EventDeclaration other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Events: { var x = (Events)this; h.Add(x._item1); h.Add(x._item2); break; }
                // Hashes the tuple as a whole, matching Equals, which compares it as a whole.
                case Tags.Event: { var x = (Event)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(EventDeclaration a, EventDeclaration b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(EventDeclaration a, EventDeclaration b) => !(a == b);
    }

    /// <summary>A var section's declarations: none, two lists joined, or one variable.</summary>
    [Serializable]
    public abstract partial class VariableDeclarations : IEquatable<VariableDeclarations>
    {
        /// <summary>
        /// NoVariables is 0, Variables is 1 and Variable is 2. This is the same empty, pair and
        /// leaf scheme as procedures and events.
        /// </summary>
        public static class Tags
        {
            public const int NoVariables = 0;
            public const int Variables = 1;
            public const int Variable = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoVariables => Tag == Tags.NoVariables;
        public bool IsVariables => Tag == Tags.Variables;
        public bool IsVariable => Tag == Tags.Variable;

        /// <summary>
        /// The shared empty section. A procedure body wraps this tree in an option, so a missing
        /// var section can be None or Some(NoVariables), and these two are not equal.
        /// </summary>
        public static VariableDeclarations NoVariables { get; } = new _NoVariables();
        public static VariableDeclarations NewVariables(VariableDeclarations item1, VariableDeclarations item2) => new Variables(item1, item2);
        /// <summary>
        /// A leaf wraps one VariableDeclaration, a separate type from this tree, which decides by
        /// its own equality whether two leaves match.
        /// </summary>
        public static VariableDeclarations NewVariable(VariableDeclaration item) => new Variable(item);

        [Serializable]
        internal sealed class _NoVariables : VariableDeclarations { public override int Tag => Tags.NoVariables; }
        [Serializable]
        public sealed partial class Variables : VariableDeclarations
        {
            internal readonly VariableDeclarations _item1;
            internal readonly VariableDeclarations _item2;
            public VariableDeclarations Item1 => _item1;
            public VariableDeclarations Item2 => _item2;
            internal Variables(VariableDeclarations item1, VariableDeclarations item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Variables;
        }
        [Serializable]
        public sealed partial class Variable : VariableDeclarations
        {
            /// <summary>
            /// The one declaration held by a Variable leaf.
            /// </summary>
            internal readonly VariableDeclaration _item;
            public VariableDeclaration Item => _item;
            internal Variable(VariableDeclaration item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Variable;
        }

        public bool Equals(VariableDeclarations other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Both halves are compared recursively. Like other trees here, equality depends on
                // how the pairs are nested, not just on the order of the leaves.
                case Tags.Variables: { var a = (Variables)this; var b = (Variables)other; return global::System.Collections.Generic.EqualityComparer<VariableDeclarations>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<VariableDeclarations>.Default.Equals(a._item2, b._item2); }
                // Leaves match when their VariableDeclaration values are equal under
                // EqualityComparer.Default.
                case Tags.Variable: { var a = (Variable)this; var b = (Variable)other; return global::System.Collections.Generic.EqualityComparer<VariableDeclaration>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is VariableDeclarations other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Variables: { var x = (Variables)this; h.Add(x._item1); h.Add(x._item2); break; }
                // Only the wrapped declaration is added for a leaf, so two leaves with equal
                // declarations hash alike.
                case Tags.Variable: { var x = (Variable)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(VariableDeclarations a, VariableDeclarations b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(VariableDeclarations a, VariableDeclarations b) => !(a == b);
    }

    /// <summary>The fields of a table or table extension, as a tree: none, two lists joined, or one
    /// field with its header (number, enabled, name, type), properties and positions.</summary>
    [Serializable]
    public abstract partial class Field : IEquatable<Field>
    {
        /// <summary>
        /// NoFields is 0, FieldPair is 1 and FieldDefinition is 2. Pairs join subtrees and
        /// definitions are leaves.
        /// </summary>
        public static class Tags
        {
            public const int NoFields = 0;
            public const int FieldPair = 1;
            public const int FieldDefinition = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoFields => Tag == Tags.NoFields;
        public bool IsFieldPair => Tag == Tags.FieldPair;
        public bool IsFieldDefinition => Tag == Tags.FieldDefinition;

        /// <summary>
        /// The shared empty field list, used where a table declares no fields or to end a branch of
        /// pairs.
        /// </summary>
        public static Field NoFields { get; } = new _NoFields();
        public static Field NewFieldPair(Field item1, Field item2) => new FieldPair(item1, item2);
        /// <summary>
        /// The header tuple holds the field number, an enabled flag, the name and the type.
        /// Properties and positions are passed as separate arguments.
        /// </summary>
        public static Field NewFieldDefinition(Tuple<int, bool, Identifier, TypeDefinition> item1, Property item2, ImmutableArray<Position> item3) => new FieldDefinition(item1, item2, item3);

        [Serializable]
        internal sealed class _NoFields : Field { public override int Tag => Tags.NoFields; }
        [Serializable]
        public sealed partial class FieldPair : Field
        {
            /// <summary>
            /// Either child may be another pair, a definition or the empty list.
            /// </summary>
            internal readonly Field _item1;
            internal readonly Field _item2;
            public Field Item1 => _item1;
            public Field Item2 => _item2;
            internal FieldPair(Field item1, Field item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.FieldPair;
        }
        [Serializable]
        public sealed partial class FieldDefinition : Field
        {
            /// <summary>
            /// Header tuple: the int is the field number and the bool the enabled flag. Both take
            /// part in equality and hashing.
            /// </summary>
            internal readonly Tuple<int, bool, Identifier, TypeDefinition> _item1;
            internal readonly Property _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Tuple<int, bool, Identifier, TypeDefinition> Item1 => _item1;
            public Property Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal FieldDefinition(Tuple<int, bool, Identifier, TypeDefinition> item1, Property item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.FieldDefinition;
        }

        public bool Equals(Field other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Pairs compare both children recursively, so FieldPair(a, b) and FieldPair(b, a)
                // differ even though they hold the same fields.
                case Tags.FieldPair: { var a = (FieldPair)this; var b = (FieldPair)other; return global::System.Collections.Generic.EqualityComparer<Field>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Field>.Default.Equals(a._item2, b._item2); }
                // Two definitions with the same number and name still differ when the enabled
                // flag, type, properties or positions differ.
                case Tags.FieldDefinition: { var a = (FieldDefinition)this; var b = (FieldDefinition)other; return global::System.Collections.Generic.EqualityComparer<Tuple<int, bool, Identifier, TypeDefinition>>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is Field other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.FieldPair: { var x = (FieldPair)this; h.Add(x._item1); h.Add(x._item2); break; }
                // The header tuple, the properties and the positions each add one value to the
                // hash.
                case Tags.FieldDefinition: { var x = (FieldDefinition)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(Field a, Field b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Field a, Field b) => !(a == b);
    }

    /// <summary>The keys of a table, as a tree: none, two lists joined, or one key with its
    /// enabled flag, name, fields, properties and positions.</summary>
    [Serializable]
    public abstract partial class Key : IEquatable<Key>
    {
        /// <summary>
        /// NoKeys is 0, KeyPair is 1 and KeyDefinition is 2.
        /// </summary>
        public static class Tags
        {
            public const int NoKeys = 0;
            public const int KeyPair = 1;
            public const int KeyDefinition = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoKeys => Tag == Tags.NoKeys;
        public bool IsKeyPair => Tag == Tags.KeyPair;
        public bool IsKeyDefinition => Tag == Tags.KeyDefinition;

        /// <summary>
        /// The shared empty key list. Keys are built from pairs and definitions like the other
        /// trees here.
        /// </summary>
        public static Key NoKeys { get; } = new _NoKeys();
        public static Key NewKeyPair(Key item1, Key item2) => new KeyPair(item1, item2);
        /// <summary>
        /// Arguments in order: the enabled flag, the key's name, the list of field names it covers,
        /// its properties and its positions.
        /// </summary>
        public static Key NewKeyDefinition(bool item1, Identifier item2, FSharpList<Identifier> item3, Property item4, ImmutableArray<Position> item5) => new KeyDefinition(item1, item2, item3, item4, item5);

        [Serializable]
        internal sealed class _NoKeys : Key { public override int Tag => Tags.NoKeys; }
        [Serializable]
        public sealed partial class KeyPair : Key
        {
            internal readonly Key _item1;
            internal readonly Key _item2;
            public Key Item1 => _item1;
            public Key Item2 => _item2;
            internal KeyPair(Key item1, Key item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.KeyPair;
        }
        [Serializable]
        public sealed partial class KeyDefinition : Key
        {
            /// <summary>
            /// The enabled flag. It compares through EqualityComparer&lt;bool&gt;, so keys that
            /// differ only in this flag are unequal.
            /// </summary>
            internal readonly bool _item1;
            internal readonly Identifier _item2;
            /// <summary>
            /// Field names in an F# list, compared element by element, so order matters: a key over
            /// [A; B] differs from one over [B; A].
            /// </summary>
            internal readonly FSharpList<Identifier> _item3;
            internal readonly Property _item4;
            internal readonly ImmutableArray<Position> _item5;
            public bool Item1 => _item1;
            public Identifier Item2 => _item2;
            public FSharpList<Identifier> Item3 => _item3;
            public Property Item4 => _item4;
            public ImmutableArray<Position> Item5 => _item5;
            internal KeyDefinition(bool item1, Identifier item2, FSharpList<Identifier> item3, Property item4, ImmutableArray<Position> item5)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
                this._item5 = item5;
            }
            public override int Tag => Tags.KeyDefinition;
        }

        public bool Equals(Key other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Recurses into both children, the same as the other pair cases.
                case Tags.KeyPair: { var a = (KeyPair)this; var b = (KeyPair)other; return global::System.Collections.Generic.EqualityComparer<Key>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Key>.Default.Equals(a._item2, b._item2); }
                // All five parts must match: enabled flag, name, field list, properties and
                // positions.
                case Tags.KeyDefinition: { var a = (KeyDefinition)this; var b = (KeyDefinition)other; return global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<FSharpList<Identifier>>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item4, b._item4) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item5, b._item5); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is Key other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.KeyPair: { var x = (KeyPair)this; h.Add(x._item1); h.Add(x._item2); break; }
                // Each of the five parts feeds the hash in the same order Equals compares them.
                case Tags.KeyDefinition: { var x = (KeyDefinition)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); h.Add(x._item5); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(Key a, Key b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Key a, Key b) => !(a == b);
    }

    /// <summary>The field groups of a table, as a tree: none, two lists joined, or one group.</summary>
    [Serializable]
    public abstract partial class FieldGroup : IEquatable<FieldGroup>
    {
        /// <summary>
        /// NoFieldGroups is 0, FieldGroupPair is 1 and FieldGroupDefinition is 2.
        /// </summary>
        public static class Tags
        {
            public const int NoFieldGroups = 0;
            public const int FieldGroupPair = 1;
            public const int FieldGroupDefinition = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoFieldGroups => Tag == Tags.NoFieldGroups;
        public bool IsFieldGroupPair => Tag == Tags.FieldGroupPair;
        public bool IsFieldGroupDefinition => Tag == Tags.FieldGroupDefinition;

        /// <summary>
        /// The shared empty group list that ends a branch of FieldGroupPair nodes.
        /// </summary>
        public static FieldGroup NoFieldGroups { get; } = new _NoFieldGroups();
        public static FieldGroup NewFieldGroupPair(FieldGroup item1, FieldGroup item2) => new FieldGroupPair(item1, item2);
        /// <summary>
        /// Arguments: the group name, the names of its fields, its properties and its positions.
        /// </summary>
        public static FieldGroup NewFieldGroupDefinition(Identifier item1, FSharpList<Identifier> item2, Property item3, ImmutableArray<Position> item4) => new FieldGroupDefinition(item1, item2, item3, item4);

        [Serializable]
        internal sealed class _NoFieldGroups : FieldGroup { public override int Tag => Tags.NoFieldGroups; }
        [Serializable]
        public sealed partial class FieldGroupPair : FieldGroup
        {
            internal readonly FieldGroup _item1;
            internal readonly FieldGroup _item2;
            public FieldGroup Item1 => _item1;
            public FieldGroup Item2 => _item2;
            internal FieldGroupPair(FieldGroup item1, FieldGroup item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.FieldGroupPair;
        }
        [Serializable]
        public sealed partial class FieldGroupDefinition : FieldGroup
        {
            /// <summary>
            /// The group's name, followed by the F# list of field names it includes, whose order
            /// counts in equality.
            /// </summary>
            internal readonly Identifier _item1;
            internal readonly FSharpList<Identifier> _item2;
            internal readonly Property _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Identifier Item1 => _item1;
            public FSharpList<Identifier> Item2 => _item2;
            public Property Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal FieldGroupDefinition(Identifier item1, FSharpList<Identifier> item2, Property item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.FieldGroupDefinition;
        }

        public bool Equals(FieldGroup other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Pairs compare both children recursively, so the nesting of groups matters as
                // well as their order.
                case Tags.FieldGroupPair: { var a = (FieldGroupPair)this; var b = (FieldGroupPair)other; return global::System.Collections.Generic.EqualityComparer<FieldGroup>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FieldGroup>.Default.Equals(a._item2, b._item2); }
                // A group matches only when name, field list, properties and positions all match
                // under their default comparers.
                case Tags.FieldGroupDefinition: { var a = (FieldGroupDefinition)this; var b = (FieldGroupDefinition)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpList<Identifier>>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is FieldGroup other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.FieldGroupPair: { var x = (FieldGroupPair)this; h.Add(x._item1); h.Add(x._item2); break; }
                // Hashes name, field list, properties and positions, so equal groups give equal
                // hashes.
                case Tags.FieldGroupDefinition: { var x = (FieldGroupDefinition)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(FieldGroup a, FieldGroup b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(FieldGroup a, FieldGroup b) => !(a == b);
    }

    /// <summary>The values of an enum or enum extension, as a tree: none, two lists joined, or one
    /// value with its ordinal, name, properties and positions.</summary>
    [Serializable]
    public abstract partial class EnumValue : IEquatable<EnumValue>
    {
        /// <summary>
        /// NoEnumValues is 0, EnumValuePair is 1 and EnumValueDefinition is 2.
        /// </summary>
        public static class Tags
        {
            public const int NoEnumValues = 0;
            public const int EnumValuePair = 1;
            public const int EnumValueDefinition = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoEnumValues => Tag == Tags.NoEnumValues;
        public bool IsEnumValuePair => Tag == Tags.EnumValuePair;
        public bool IsEnumValueDefinition => Tag == Tags.EnumValueDefinition;

        /// <summary>
        /// The shared empty value list, for an enum without values or to end a branch of pairs.
        /// </summary>
        public static EnumValue NoEnumValues { get; } = new _NoEnumValues();
        public static EnumValue NewEnumValuePair(EnumValue item1, EnumValue item2) => new EnumValuePair(item1, item2);
        /// <summary>
        /// Stores its four arguments without checks, so this factory builds a definition even when
        /// another value in the tree already has the same ordinal or name.
        /// </summary>
        public static EnumValue NewEnumValueDefinition(int item1, Identifier item2, Property item3, ImmutableArray<Position> item4) => new EnumValueDefinition(item1, item2, item3, item4);

        [Serializable]
        internal sealed class _NoEnumValues : EnumValue { public override int Tag => Tags.NoEnumValues; }
        [Serializable]
        public sealed partial class EnumValuePair : EnumValue
        {
            internal readonly EnumValue _item1;
            internal readonly EnumValue _item2;
            public EnumValue Item1 => _item1;
            public EnumValue Item2 => _item2;
            internal EnumValuePair(EnumValue item1, EnumValue item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.EnumValuePair;
        }
        [Serializable]
        public sealed partial class EnumValueDefinition : EnumValue
        {
            /// <summary>
            /// The ordinal, compared as an int. Values named Open with ordinals 1 and 2 are
            /// therefore unequal.
            /// </summary>
            internal readonly int _item1;
            internal readonly Identifier _item2;
            internal readonly Property _item3;
            internal readonly ImmutableArray<Position> _item4;
            public int Item1 => _item1;
            public Identifier Item2 => _item2;
            public Property Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal EnumValueDefinition(int item1, Identifier item2, Property item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.EnumValueDefinition;
        }

        public bool Equals(EnumValue other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Both children are compared recursively, so the shape of the tree matters as well
                // as its leaves.
                case Tags.EnumValuePair: { var a = (EnumValuePair)this; var b = (EnumValuePair)other; return global::System.Collections.Generic.EqualityComparer<EnumValue>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<EnumValue>.Default.Equals(a._item2, b._item2); }
                // Every part must match: ordinal, name, properties and positions.
                case Tags.EnumValueDefinition: { var a = (EnumValueDefinition)this; var b = (EnumValueDefinition)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is EnumValue other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.EnumValuePair: { var x = (EnumValuePair)this; h.Add(x._item1); h.Add(x._item2); break; }
                // Hashes ordinal, name, properties and positions to stay consistent with Equals.
                case Tags.EnumValueDefinition: { var x = (EnumValueDefinition)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(EnumValue a, EnumValue b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(EnumValue a, EnumValue b) => !(a == b);
    }
}
