/*
 * Defines the syntax tree for AL code as a set of tagged unions: expressions, statements, case
 * branches and else parts, the right sides of filter conditions, filter expressions, FlowField
 * calculation methods and permission entries. Each abstract class carries an integer Tag and one
 * sealed nested class per case, with static factories for cases that hold data and a shared
 * instance for cases that hold none. Callers outside the assembly build nodes only through these,
 * because the nested constructors are internal, and they branch on Tag or the Is… properties.
 * Lists chain pairwise through Sequence, CasePair and PermissionPair. Equality and hashing are
 * structural, recursive and include positions.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax
{
    /// <summary>An AL expression. Literals keep their text and positions; composite expressions keep
    /// their parts.</summary>
    [Serializable]
    public abstract partial class Expression : IEquatable<Expression>
    {
        /// <summary>
        /// The numbers run densely from 0 to 13 and each belongs to exactly one nested class below.
        /// Equals, GetHashCode and every Is… property dispatch on them. Giving two classes the same
        /// number would make the casts in Equals throw. Because these are const fields, other
        /// assemblies copy the values in when they are compiled, so changing a number also requires
        /// rebuilding every assembly that reads them.
        /// </summary>
        public static class Tags
        {
            public const int Empty = 0;
            public const int Identifier = 1;
            public const int String = 2;
            public const int Integer = 3;
            public const int Decimal = 4;
            public const int Boolean = 5;
            public const int Literal = 6;
            public const int UnaryOp = 7;
            public const int BinaryOp = 8;
            public const int Call = 9;
            public const int Index = 10;
            public const int Parenthesized = 11;
            public const int Tuple = 12;
            public const int Range = 13;
        }

        /// <summary>
        /// Each nested case overrides this with a constant, so the tag is the one discriminator the
        /// whole class dispatches on. Reading it is a virtual call that allocates nothing.
        /// </summary>
        public abstract int Tag { get; }
        /// <summary>
        /// These tests compare the tag only, so callers can branch without type checks. For the
        /// nested classes defined here, a true test means the cast to the matching class will
        /// succeed.
        /// </summary>
        public bool IsEmpty => Tag == Tags.Empty;
        public bool IsIdentifier => Tag == Tags.Identifier;
        public bool IsString => Tag == Tags.String;
        public bool IsInteger => Tag == Tags.Integer;
        public bool IsDecimal => Tag == Tags.Decimal;
        public bool IsBoolean => Tag == Tags.Boolean;
        public bool IsLiteral => Tag == Tags.Literal;
        public bool IsUnaryOp => Tag == Tags.UnaryOp;
        public bool IsBinaryOp => Tag == Tags.BinaryOp;
        public bool IsCall => Tag == Tags.Call;
        public bool IsIndex => Tag == Tags.Index;
        public bool IsParenthesized => Tag == Tags.Parenthesized;
        public bool IsTuple => Tag == Tags.Tuple;
        public bool IsRange => Tag == Tags.Range;

        /// <summary>
        /// Empty holds no data, so one shared instance serves every use and the reference check in
        /// Equals settles most comparisons at once. Equality still falls back to the tag, so
        /// another instance with the same tag, such as one recreated when this [Serializable] type
        /// is deserialized, compares equal as well.
        /// </summary>
        public static Expression Empty { get; } = new _Empty();
        /// <summary>
        /// The parameter type is written with global:: because inside Expression the bare name
        /// Identifier means the nested Identifier case, not the identifier type it wraps.
        /// </summary>
        public static Expression NewIdentifier(global::Vallavan.Syntax.Identifier item) => new Identifier(item);
        /// <summary>
        /// Tuple with two type arguments still means System.Tuple here. The nested Tuple case takes
        /// no type arguments, and C# looks up generic names by their count of type arguments, so
        /// the two do not clash.
        /// </summary>
        public static Expression NewString(Tuple<string, ImmutableArray<Position>> item) => new String(item);
        /// <summary>
        /// Integer stores the value already converted to an int next to its positions. A number
        /// outside the int range cannot be held by this case.
        /// </summary>
        public static Expression NewInteger(Tuple<int, ImmutableArray<Position>> item) => new Integer(item);
        /// <summary>
        /// The value is stored as a decimal, so the scale the literal was written with travels with
        /// the value, but equality ignores that scale (see the Decimal case).
        /// </summary>
        public static Expression NewDecimal(Tuple<decimal, ImmutableArray<Position>> item) => new Decimal(item);
        public static Expression NewBoolean(Tuple<bool, ImmutableArray<Position>> item) => new Boolean(item);
        public static Expression NewLiteral(Tuple<string, ImmutableArray<Position>> item) => new Literal(item);
        /// <summary>
        /// The operator comes first and the operand second, in the same order as the UnaryOp
        /// fields. Every composite factory takes its positions as the last argument.
        /// </summary>
        public static Expression NewUnaryOp(UnaryOperator item1, Expression item2, ImmutableArray<Position> item3) => new UnaryOp(item1, item2, item3);
        /// <summary>
        /// The operands sit on either side of the operator in source order. How operators group is
        /// recorded only by how BinaryOp nodes nest, not by this factory.
        /// </summary>
        public static Expression NewBinaryOp(Expression item1, BinaryOperator item2, Expression item3, ImmutableArray<Position> item4) => new BinaryOp(item1, item2, item3, item4);
        /// <summary>
        /// The callee and the arguments are one Expression each. However many arguments a call has,
        /// they must all be carried by the single Expression value in Item2.
        /// </summary>
        public static Expression NewCall(Expression item1, Expression item2, ImmutableArray<Position> item3) => new Call(item1, item2, item3);
        /// <summary>
        /// Index has the same shape as Call: two expressions plus positions. Only the tag tells an
        /// indexed access apart from a call built from the same two expressions.
        /// </summary>
        public static Expression NewIndex(Expression item1, Expression item2, ImmutableArray<Position> item3) => new Index(item1, item2, item3);
        /// <summary>
        /// Parentheses are kept as a node of their own, so (a) and a are unequal expressions. A
        /// walker that should ignore grouping must unwrap Item1 itself.
        /// </summary>
        public static Expression NewParenthesized(Expression item1, ImmutableArray<Position> item2) => new Parenthesized(item1, item2);
        /// <summary>
        /// Tuple holds exactly two expressions. A tuple of more elements can only be built as
        /// nested Tuple nodes, and nesting to the left is unequal to nesting to the right.
        /// </summary>
        public static Expression NewTuple(Expression item1, Expression item2, ImmutableArray<Position> item3) => new Tuple(item1, item2, item3);
        /// <summary>
        /// Range, Tuple, Call and Index all share the shape of two expressions plus positions. Code
        /// that matches on shape must also check the tag to tell them apart.
        /// </summary>
        public static Expression NewRange(Expression item1, Expression item2, ImmutableArray<Position> item3) => new Range(item1, item2, item3);

        /// <summary>
        /// The class is internal, so outside code reaches this case only through the Empty property
        /// and tests for it with IsEmpty rather than with a type check.
        /// </summary>
        [Serializable]
        internal sealed class _Empty : Expression { public override int Tag => Tags.Empty; }
        [Serializable]
        public sealed partial class Identifier : Expression
        {
            /// <summary>
            /// Each case keeps its data in internal read-only fields that only the constructor
            /// writes. The public Item properties read these fields, while Equals and GetHashCode
            /// use them directly.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal Identifier(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Identifier;
        }
        [Serializable]
        public sealed partial class String : Expression
        {
            internal readonly Tuple<string, ImmutableArray<Position>> _item;
            public Tuple<string, ImmutableArray<Position>> Item => _item;
            /// <summary>
            /// Item1 and Item2 unpack the stored tuple. Item returns the tuple object itself, and
            /// that object is what Equals and GetHashCode compare.
            /// </summary>
            public string Item1 => _item.Item1;
            public ImmutableArray<Position> Item2 => _item.Item2;
            /// <summary>
            /// The constructor stores the tuple reference exactly as given and checks nothing. With
            /// a null tuple, Item1 and Item2 throw a NullReferenceException, while equality treats
            /// two null tuples as equal.
            /// </summary>
            internal String(Tuple<string, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.String;
        }
        [Serializable]
        public sealed partial class Integer : Expression
        {
            internal readonly Tuple<int, ImmutableArray<Position>> _item;
            public Tuple<int, ImmutableArray<Position>> Item => _item;
            public int Item1 => _item.Item1;
            public ImmutableArray<Position> Item2 => _item.Item2;
            internal Integer(Tuple<int, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Integer;
        }
        [Serializable]
        public sealed partial class Decimal : Expression
        {
            /// <summary>
            /// Equality reaches decimal's own Equals through the tuple, and that comparison is
            /// numeric. For example, 1.0m and 1.00m with the same position array make equal Decimal
            /// nodes with equal hashes, even though their scales differ.
            /// </summary>
            internal readonly Tuple<decimal, ImmutableArray<Position>> _item;
            public Tuple<decimal, ImmutableArray<Position>> Item => _item;
            public decimal Item1 => _item.Item1;
            public ImmutableArray<Position> Item2 => _item.Item2;
            internal Decimal(Tuple<decimal, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Decimal;
        }
        [Serializable]
        public sealed partial class Boolean : Expression
        {
            internal readonly Tuple<bool, ImmutableArray<Position>> _item;
            public Tuple<bool, ImmutableArray<Position>> Item => _item;
            public bool Item1 => _item.Item1;
            public ImmutableArray<Position> Item2 => _item.Item2;
            internal Boolean(Tuple<bool, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Boolean;
        }
        [Serializable]
        public sealed partial class Literal : Expression
        {
            /// <summary>
            /// Literal uses the same pair of text and positions as String, but it is a separate
            /// case. Because Equals checks the tag first, a Literal and a String with identical
            /// text and positions are never equal.
            /// </summary>
            internal readonly Tuple<string, ImmutableArray<Position>> _item;
            public Tuple<string, ImmutableArray<Position>> Item => _item;
            public string Item1 => _item.Item1;
            public ImmutableArray<Position> Item2 => _item.Item2;
            internal Literal(Tuple<string, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Literal;
        }
        [Serializable]
        public sealed partial class UnaryOp : Expression
        {
            /// <summary>
            /// The operand is a full Expression, so unary operators can nest. A doubled operator
            /// becomes a UnaryOp whose Item2 is another UnaryOp.
            /// </summary>
            internal readonly UnaryOperator _item1;
            internal readonly Expression _item2;
            internal readonly ImmutableArray<Position> _item3;
            public UnaryOperator Item1 => _item1;
            public Expression Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal UnaryOp(UnaryOperator item1, Expression item2, ImmutableArray<Position> item3)
            {
                // No argument is checked. A null operand is stored as it is, and in Equals it
                // matches only another null operand.
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.UnaryOp;
        }
        [Serializable]
        public sealed partial class BinaryOp : Expression
        {
            /// <summary>
            /// Item1 and Item3 are the operand expressions and Item2 is the operator. Equals
            /// compares them in that order and then the positions, stopping at the first
            /// difference.
            /// </summary>
            internal readonly Expression _item1;
            internal readonly BinaryOperator _item2;
            internal readonly Expression _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Expression Item1 => _item1;
            public BinaryOperator Item2 => _item2;
            public Expression Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal BinaryOp(Expression item1, BinaryOperator item2, Expression item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.BinaryOp;
        }
        [Serializable]
        public sealed partial class Call : Expression
        {
            internal readonly Expression _item1;
            internal readonly Expression _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Expression Item1 => _item1;
            public Expression Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal Call(Expression item1, Expression item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Call;
        }
        [Serializable]
        public sealed partial class Index : Expression
        {
            internal readonly Expression _item1;
            internal readonly Expression _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Expression Item1 => _item1;
            public Expression Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal Index(Expression item1, Expression item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Index;
        }
        [Serializable]
        public sealed partial class Parenthesized : Expression
        {
            internal readonly Expression _item1;
            internal readonly ImmutableArray<Position> _item2;
            public Expression Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal Parenthesized(Expression item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Parenthesized;
        }
        [Serializable]
        public sealed partial class Tuple : Expression
        {
            /// <summary>
            /// Inside Expression, this nested class hides System.Tuple only for the name without
            /// type arguments. The Tuple&lt;…&gt; fields of the literal cases above still resolve
            /// to System.Tuple.
            /// </summary>
            internal readonly Expression _item1;
            internal readonly Expression _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Expression Item1 => _item1;
            public Expression Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal Tuple(Expression item1, Expression item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Tuple;
        }
        [Serializable]
        public sealed partial class Range : Expression
        {
            /// <summary>
            /// Inside Expression, the name Range means this case rather than System.Range, and
            /// Index means the nested Index case rather than System.Index. Code added inside the
            /// class that needs the framework types must qualify them.
            /// </summary>
            internal readonly Expression _item1;
            internal readonly Expression _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Expression Item1 => _item1;
            public Expression Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal Range(Expression item1, Expression item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Range;
        }

        /// <summary>
        /// Walks both trees in step. It first checks reference identity, then requires equal tags,
        /// then compares each field with that type's default comparer. For child nodes that
        /// comparer calls this method again, so the cost grows with the number of nodes visited
        /// before the first difference, and the recursion depth grows with the depth of the tree.
        /// </summary>
        public bool Equals(Expression other)
        {
            // Shared subtrees and the singleton Empty return here without any walk.
            if (ReferenceEquals(this, other)) return true;
            // Checking the tag before any cast is what makes the casts below safe. It also keeps
            // nodes of different cases apart even when their payloads are equal.
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Identifier equality is whatever the Identifier type defines; this class adds
                // nothing to it.
                case Tags.Identifier: { var a = (Identifier)this; var b = (Identifier)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                // The tuple compares its text ordinally and its positions the way ImmutableArray
                // does, by the identity of the underlying array. Two Strings with the same text
                // but separately built, equal-looking position arrays are therefore unequal.
                case Tags.String: { var a = (String)this; var b = (String)other; return global::System.Collections.Generic.EqualityComparer<Tuple<string, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.Integer: { var a = (Integer)this; var b = (Integer)other; return global::System.Collections.Generic.EqualityComparer<Tuple<int, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.Decimal: { var a = (Decimal)this; var b = (Decimal)other; return global::System.Collections.Generic.EqualityComparer<Tuple<decimal, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.Boolean: { var a = (Boolean)this; var b = (Boolean)other; return global::System.Collections.Generic.EqualityComparer<Tuple<bool, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.Literal: { var a = (Literal)this; var b = (Literal)other; return global::System.Collections.Generic.EqualityComparer<Tuple<string, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                // In each composite case the positions are compared as ImmutableArray compares
                // them, by the underlying array reference. Nodes match only when they share the
                // same array or both hold a default one.
                case Tags.UnaryOp: { var a = (UnaryOp)this; var b = (UnaryOp)other; return global::System.Collections.Generic.EqualityComparer<UnaryOperator>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.BinaryOp: { var a = (BinaryOp)this; var b = (BinaryOp)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<BinaryOperator>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                case Tags.Call: { var a = (Call)this; var b = (Call)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.Index: { var a = (Index)this; var b = (Index)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.Parenthesized: { var a = (Parenthesized)this; var b = (Parenthesized)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                case Tags.Tuple: { var a = (Tuple)this; var b = (Tuple)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.Range: { var a = (Range)this; var b = (Range)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                // Only the Empty tag reaches this branch, and Empty has no data, so matching tags
                // is enough.
                default: return true;
            }
        }
        /// <summary>
        /// Any object that is not an Expression, including null, is unequal. A reference held as
        /// object still ends up in the typed Equals above.
        /// </summary>
        public override bool Equals(object obj) => obj is Expression other && Equals(other);
        /// <summary>
        /// Mixes the tag with every field that Equals compares, in declaration order, so equal
        /// nodes always hash alike. Child nodes are hashed by calling their own GetHashCode, so a
        /// hash recurses through the whole tree.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            // Adding the tag first means that a String and a Literal built from the same tuple
            // feed different inputs to the hash, in line with Equals keeping them apart.
            h.Add(Tag);
            switch (Tag)
            {
                // Null fields are accepted, because HashCode.Add contributes zero for a null
                // value.
                case Tags.Identifier: { var x = (Identifier)this; h.Add(x._item); break; }
                case Tags.String: { var x = (String)this; h.Add(x._item); break; }
                case Tags.Integer: { var x = (Integer)this; h.Add(x._item); break; }
                case Tags.Decimal: { var x = (Decimal)this; h.Add(x._item); break; }
                case Tags.Boolean: { var x = (Boolean)this; h.Add(x._item); break; }
                case Tags.Literal: { var x = (Literal)this; h.Add(x._item); break; }
                // Nothing is cached, so hashing a tree visits every node each time. Using deep
                // trees as dictionary keys costs a full walk on every lookup.
                case Tags.UnaryOp: { var x = (UnaryOp)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.BinaryOp: { var x = (BinaryOp)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
                case Tags.Call: { var x = (Call)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.Index: { var x = (Index)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.Parenthesized: { var x = (Parenthesized)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Tuple: { var x = (Tuple)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.Range: { var x = (Range)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            // Empty falls through the switch with only its tag added, so every Empty hashes the
            // same.
            return h.ToHashCode();
        }
        /// <summary>
        /// Two nulls compare equal. Otherwise the left side's Equals decides, and it already
        /// returns false for a null right side.
        /// </summary>
        public static bool operator ==(Expression a, Expression b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Expression a, Expression b) => !(a == b);
    }

    /// <summary>An AL statement; lists of statements are joined pairwise.</summary>
    [Serializable]
    public abstract partial class Statement : IEquatable<Statement>
    {
        /// <summary>
        /// Sequence is tag 0 and EmptyStatement tag 1. EmptyStatement is the only case without
        /// fields, and the only one that reaches the default branch of Equals.
        /// </summary>
        public static class Tags
        {
            public const int Sequence = 0;
            public const int EmptyStatement = 1;
            public const int Block = 2;
            public const int Assignment = 3;
            public const int ExpressionStatement = 4;
            public const int IfThenElse = 5;
            public const int IfThen = 6;
            public const int CaseStatement = 7;
            public const int While = 8;
            public const int Repeat = 9;
            public const int For = 10;
            public const int ForEach = 11;
            public const int With = 12;
            public const int Exit = 13;
            public const int ExitWith = 14;
            public const int Break = 15;
            public const int AssertError = 16;
        }

        public abstract int Tag { get; }
        public bool IsSequence => Tag == Tags.Sequence;
        public bool IsEmptyStatement => Tag == Tags.EmptyStatement;
        public bool IsBlock => Tag == Tags.Block;
        public bool IsAssignment => Tag == Tags.Assignment;
        public bool IsExpressionStatement => Tag == Tags.ExpressionStatement;
        public bool IsIfThenElse => Tag == Tags.IfThenElse;
        public bool IsIfThen => Tag == Tags.IfThen;
        public bool IsCaseStatement => Tag == Tags.CaseStatement;
        public bool IsWhile => Tag == Tags.While;
        public bool IsRepeat => Tag == Tags.Repeat;
        public bool IsFor => Tag == Tags.For;
        public bool IsForEach => Tag == Tags.ForEach;
        public bool IsWith => Tag == Tags.With;
        public bool IsExit => Tag == Tags.Exit;
        public bool IsExitWith => Tag == Tags.ExitWith;
        public bool IsBreak => Tag == Tags.Break;
        public bool IsAssertError => Tag == Tags.AssertError;

        /// <summary>
        /// A list of statements is built by nesting Sequence nodes, each with its own positions,
        /// and the caller chooses the shape. Equality compares shapes, so the statements a, b, c
        /// nested as ((a,b),c) never equal the same three nested as (a,(b,c)).
        /// </summary>
        public static Statement NewSequence(Statement item1, Statement item2, ImmutableArray<Position> item3) => new Sequence(item1, item2, item3);
        /// <summary>
        /// EmptyStatement is shared and carries no positions, so an empty statement cannot report
        /// where it was written. Two of them are equal by tag alone.
        /// </summary>
        public static Statement EmptyStatement { get; } = new _EmptyStatement();
        /// <summary>
        /// Block wraps one Statement, so several statements inside it can only be held through a
        /// Sequence chain. Block keeps positions of its own, apart from those of its contents.
        /// </summary>
        public static Statement NewBlock(Statement item1, ImmutableArray<Position> item2) => new Block(item1, item2);
        /// <summary>
        /// The target in Item1 is a full Expression rather than a name, so any expression form can
        /// stand on the left. The AssignOperator sits between the target and the value.
        /// </summary>
        public static Statement NewAssignment(Expression item1, AssignOperator item2, Expression item3, ImmutableArray<Position> item4) => new Assignment(item1, item2, item3, item4);
        /// <summary>
        /// ExpressionStatement stores no positions of its own, so any location must be read from
        /// the wrapped expression. EmptyStatement is the only other statement case without
        /// positions.
        /// </summary>
        public static Statement NewExpressionStatement(Expression item) => new ExpressionStatement(item);
        /// <summary>
        /// An if without an else is its own case, IfThen, rather than an IfThenElse whose else part
        /// is EmptyStatement. The two forms are never equal, so code that builds or matches if
        /// statements must handle both.
        /// </summary>
        public static Statement NewIfThenElse(Expression item1, Statement item2, Statement item3, ImmutableArray<Position> item4) => new IfThenElse(item1, item2, item3, item4);
        public static Statement NewIfThen(Expression item1, Statement item2, ImmutableArray<Position> item3) => new IfThen(item1, item2, item3);
        /// <summary>
        /// The selector expression comes first, then every branch as one Case value, then the else
        /// part as one CaseElse, which may be CaseElse.NoElse.
        /// </summary>
        public static Statement NewCaseStatement(Expression item1, Case item2, CaseElse item3, ImmutableArray<Position> item4) => new CaseStatement(item1, item2, item3, item4);
        /// <summary>
        /// While stores its Expression before its Statement, and Repeat below stores its Statement
        /// before its Expression. Item1 and Item2 therefore hold different kinds of value in the
        /// two cases, and code that handles both must not share accessors.
        /// </summary>
        public static Statement NewWhile(Expression item1, Statement item2, ImmutableArray<Position> item3) => new While(item1, item2, item3);
        public static Statement NewRepeat(Statement item1, Expression item2, ImmutableArray<Position> item3) => new Repeat(item1, item2, item3);
        /// <summary>
        /// For holds three expressions, with a ForDirection as the third item and the body as the
        /// fifth. The direction is a separate field, so two loops that differ only in direction are
        /// unequal.
        /// </summary>
        public static Statement NewFor(Expression item1, Expression item2, ForDirection item3, Expression item4, Statement item5, ImmutableArray<Position> item6) => new For(item1, item2, item3, item4, item5, item6);
        /// <summary>
        /// ForEach holds two expressions and the body, and unlike For it has no direction item.
        /// </summary>
        public static Statement NewForEach(Expression item1, Expression item2, Statement item3, ImmutableArray<Position> item4) => new ForEach(item1, item2, item3, item4);
        /// <summary>
        /// With pairs one expression with the single statement it encloses.
        /// </summary>
        public static Statement NewWith(Expression item1, Statement item2, ImmutableArray<Position> item3) => new With(item1, item2, item3);
        /// <summary>
        /// An exit without a value and an exit with a value are separate cases. Only ExitWith
        /// carries an Expression.
        /// </summary>
        public static Statement NewExit(ImmutableArray<Position> item) => new Exit(item);
        public static Statement NewExitWith(Expression item1, ImmutableArray<Position> item2) => new ExitWith(item1, item2);
        public static Statement NewBreak(ImmutableArray<Position> item) => new Break(item);
        /// <summary>
        /// AssertError wraps a Statement, not an Expression, so its body can be any statement,
        /// including a Block or a Sequence.
        /// </summary>
        public static Statement NewAssertError(Statement item1, ImmutableArray<Position> item2) => new AssertError(item1, item2);

        [Serializable]
        public sealed partial class Sequence : Statement
        {
            /// <summary>
            /// Both items are statements, and either can itself be a Sequence. A walker must
            /// recurse into both sides to reach every statement in a chain.
            /// </summary>
            internal readonly Statement _item1;
            internal readonly Statement _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Statement Item1 => _item1;
            public Statement Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal Sequence(Statement item1, Statement item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Sequence;
        }
        /// <summary>
        /// With no fields, this case is compared and hashed by its tag alone.
        /// </summary>
        [Serializable]
        internal sealed class _EmptyStatement : Statement { public override int Tag => Tags.EmptyStatement; }
        [Serializable]
        public sealed partial class Block : Statement
        {
            internal readonly Statement _item1;
            internal readonly ImmutableArray<Position> _item2;
            public Statement Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal Block(Statement item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Block;
        }
        [Serializable]
        public sealed partial class Assignment : Statement
        {
            internal readonly Expression _item1;
            internal readonly AssignOperator _item2;
            internal readonly Expression _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Expression Item1 => _item1;
            public AssignOperator Item2 => _item2;
            public Expression Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal Assignment(Expression item1, AssignOperator item2, Expression item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.Assignment;
        }
        [Serializable]
        public sealed partial class ExpressionStatement : Statement
        {
            internal readonly Expression _item;
            public Expression Item => _item;
            internal ExpressionStatement(Expression item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ExpressionStatement;
        }
        [Serializable]
        public sealed partial class IfThenElse : Statement
        {
            internal readonly Expression _item1;
            internal readonly Statement _item2;
            internal readonly Statement _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Expression Item1 => _item1;
            public Statement Item2 => _item2;
            public Statement Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal IfThenElse(Expression item1, Statement item2, Statement item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.IfThenElse;
        }
        [Serializable]
        public sealed partial class IfThen : Statement
        {
            internal readonly Expression _item1;
            internal readonly Statement _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Expression Item1 => _item1;
            public Statement Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal IfThen(Expression item1, Statement item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.IfThen;
        }
        [Serializable]
        public sealed partial class CaseStatement : Statement
        {
            /// <summary>
            /// The branch tree and the else part both take part in equality, so reordering the
            /// branches, or regrouping them under different CasePair nodes, yields an unequal
            /// statement.
            /// </summary>
            internal readonly Expression _item1;
            internal readonly Case _item2;
            internal readonly CaseElse _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Expression Item1 => _item1;
            public Case Item2 => _item2;
            public CaseElse Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal CaseStatement(Expression item1, Case item2, CaseElse item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.CaseStatement;
        }
        [Serializable]
        public sealed partial class While : Statement
        {
            internal readonly Expression _item1;
            internal readonly Statement _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Expression Item1 => _item1;
            public Statement Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal While(Expression item1, Statement item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.While;
        }
        [Serializable]
        public sealed partial class Repeat : Statement
        {
            internal readonly Statement _item1;
            internal readonly Expression _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Statement Item1 => _item1;
            public Expression Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal Repeat(Statement item1, Expression item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Repeat;
        }
        [Serializable]
        public sealed partial class For : Statement
        {
            internal readonly Expression _item1;
            internal readonly Expression _item2;
            internal readonly ForDirection _item3;
            internal readonly Expression _item4;
            internal readonly Statement _item5;
            internal readonly ImmutableArray<Position> _item6;
            public Expression Item1 => _item1;
            public Expression Item2 => _item2;
            public ForDirection Item3 => _item3;
            public Expression Item4 => _item4;
            public Statement Item5 => _item5;
            public ImmutableArray<Position> Item6 => _item6;
            internal For(Expression item1, Expression item2, ForDirection item3, Expression item4, Statement item5, ImmutableArray<Position> item6)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
                this._item5 = item5;
                this._item6 = item6;
            }
            public override int Tag => Tags.For;
        }
        [Serializable]
        public sealed partial class ForEach : Statement
        {
            internal readonly Expression _item1;
            internal readonly Expression _item2;
            internal readonly Statement _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Expression Item1 => _item1;
            public Expression Item2 => _item2;
            public Statement Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal ForEach(Expression item1, Expression item2, Statement item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.ForEach;
        }
        [Serializable]
        public sealed partial class With : Statement
        {
            internal readonly Expression _item1;
            internal readonly Statement _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Expression Item1 => _item1;
            public Statement Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal With(Expression item1, Statement item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.With;
        }
        [Serializable]
        public sealed partial class Exit : Statement
        {
            /// <summary>
            /// Exit and Break both hold only positions, but their tags differ, so an Exit and a
            /// Break with the same positions are unequal.
            /// </summary>
            internal readonly ImmutableArray<Position> _item;
            public ImmutableArray<Position> Item => _item;
            internal Exit(ImmutableArray<Position> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Exit;
        }
        [Serializable]
        public sealed partial class ExitWith : Statement
        {
            internal readonly Expression _item1;
            internal readonly ImmutableArray<Position> _item2;
            public Expression Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal ExitWith(Expression item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ExitWith;
        }
        [Serializable]
        public sealed partial class Break : Statement
        {
            internal readonly ImmutableArray<Position> _item;
            public ImmutableArray<Position> Item => _item;
            internal Break(ImmutableArray<Position> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Break;
        }
        [Serializable]
        public sealed partial class AssertError : Statement
        {
            internal readonly Statement _item1;
            internal readonly ImmutableArray<Position> _item2;
            public Statement Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal AssertError(Statement item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.AssertError;
        }

        /// <summary>
        /// Follows the same steps as Expression.Equals. Conditions, targets and loop bounds recurse
        /// into Expression equality, so comparing two statements can walk both statement trees and
        /// expression trees.
        /// </summary>
        public bool Equals(Statement other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // A long Sequence chain recurses once for each level of nesting, so the recursion
                // depth here follows how deeply the chain is nested.
                case Tags.Sequence: { var a = (Sequence)this; var b = (Sequence)other; return global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.Block: { var a = (Block)this; var b = (Block)other; return global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                case Tags.Assignment: { var a = (Assignment)this; var b = (Assignment)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<AssignOperator>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                case Tags.ExpressionStatement: { var a = (ExpressionStatement)this; var b = (ExpressionStatement)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item, b._item); }
                case Tags.IfThenElse: { var a = (IfThenElse)this; var b = (IfThenElse)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                case Tags.IfThen: { var a = (IfThen)this; var b = (IfThen)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.CaseStatement: { var a = (CaseStatement)this; var b = (CaseStatement)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Case>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<CaseElse>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                case Tags.While: { var a = (While)this; var b = (While)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.Repeat: { var a = (Repeat)this; var b = (Repeat)other; return global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.For: { var a = (For)this; var b = (For)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ForDirection>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item4, b._item4) && global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item5, b._item5) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item6, b._item6); }
                case Tags.ForEach: { var a = (ForEach)this; var b = (ForEach)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                case Tags.With: { var a = (With)this; var b = (With)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.Exit: { var a = (Exit)this; var b = (Exit)other; return global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item, b._item); }
                case Tags.ExitWith: { var a = (ExitWith)this; var b = (ExitWith)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                case Tags.Break: { var a = (Break)this; var b = (Break)other; return global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item, b._item); }
                case Tags.AssertError: { var a = (AssertError)this; var b = (AssertError)other; return global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                // Only EmptyStatement, which has no fields, reaches this branch.
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is Statement other && Equals(other);
        /// <summary>
        /// Hashes the tag and then every field in the same order that Equals compares them. A
        /// statement's hash therefore recurses into all of its nested statements and expressions.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                // Both halves of a Sequence are hashed in full, so hashing a statement list walks
                // every statement in it.
                case Tags.Sequence: { var x = (Sequence)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.Block: { var x = (Block)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Assignment: { var x = (Assignment)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
                case Tags.ExpressionStatement: { var x = (ExpressionStatement)this; h.Add(x._item); break; }
                case Tags.IfThenElse: { var x = (IfThenElse)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
                case Tags.IfThen: { var x = (IfThen)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.CaseStatement: { var x = (CaseStatement)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
                case Tags.While: { var x = (While)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.Repeat: { var x = (Repeat)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.For: { var x = (For)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); h.Add(x._item5); h.Add(x._item6); break; }
                case Tags.ForEach: { var x = (ForEach)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
                case Tags.With: { var x = (With)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.Exit: { var x = (Exit)this; h.Add(x._item); break; }
                case Tags.ExitWith: { var x = (ExitWith)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Break: { var x = (Break)this; h.Add(x._item); break; }
                case Tags.AssertError: { var x = (AssertError)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Two nulls are equal. Otherwise the typed Equals decides, and it rejects a null right
        /// side.
        /// </summary>
        public static bool operator ==(Statement a, Statement b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Statement a, Statement b) => !(a == b);
    }

    /// <summary>The branches of a case statement: two lists joined, none, or one branch.</summary>
    [Serializable]
    public abstract partial class Case : IEquatable<Case>
    {
        /// <summary>
        /// CasePair is tag 0 and NoCases tag 1, while in Permission the empty case is tag 0. Tag
        /// numbers of different unions are therefore not interchangeable.
        /// </summary>
        public static class Tags
        {
            public const int CasePair = 0;
            public const int NoCases = 1;
            public const int CaseBranch = 2;
        }

        public abstract int Tag { get; }
        public bool IsCasePair => Tag == Tags.CasePair;
        public bool IsNoCases => Tag == Tags.NoCases;
        public bool IsCaseBranch => Tag == Tags.CaseBranch;

        /// <summary>
        /// A list of branches is a binary tree. CasePair joins two Case values, each a branch,
        /// another pair or NoCases, and keeps its own positions. Several tree shapes can hold the
        /// same branches, and those shapes compare unequal.
        /// </summary>
        public static Case NewCasePair(Case item1, Case item2, ImmutableArray<Position> item3) => new CasePair(item1, item2, item3);
        /// <summary>
        /// NoCases is a shared instance without data or positions, and it equals any other NoCases.
        /// </summary>
        public static Case NoCases { get; } = new _NoCases();
        /// <summary>
        /// A branch pairs one Expression with one Statement. Several values for one branch have to
        /// fit into that single Expression, and several statements into one Statement node.
        /// </summary>
        public static Case NewCaseBranch(Expression item1, Statement item2, ImmutableArray<Position> item3) => new CaseBranch(item1, item2, item3);

        [Serializable]
        public sealed partial class CasePair : Case
        {
            /// <summary>
            /// Both items are Case values, so a walker has to recurse into each side to collect
            /// every CaseBranch.
            /// </summary>
            internal readonly Case _item1;
            internal readonly Case _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Case Item1 => _item1;
            public Case Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal CasePair(Case item1, Case item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.CasePair;
        }
        [Serializable]
        internal sealed class _NoCases : Case { public override int Tag => Tags.NoCases; }
        [Serializable]
        public sealed partial class CaseBranch : Case
        {
            internal readonly Expression _item1;
            internal readonly Statement _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Expression Item1 => _item1;
            public Statement Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal CaseBranch(Expression item1, Statement item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.CaseBranch;
        }

        /// <summary>
        /// Recurses through pairs down to branches. A branch brings in Expression and Statement
        /// equality, which can lead back into a nested case statement.
        /// </summary>
        public bool Equals(Case other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.CasePair: { var a = (CasePair)this; var b = (CasePair)other; return global::System.Collections.Generic.EqualityComparer<Case>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Case>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                case Tags.CaseBranch: { var a = (CaseBranch)this; var b = (CaseBranch)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                // Only NoCases reaches this branch.
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is Case other && Equals(other);
        /// <summary>
        /// Hashes the tag and then the fields that Equals compares, so an equal pair or branch
        /// always gives the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.CasePair: { var x = (CasePair)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.CaseBranch: { var x = (CaseBranch)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(Case a, Case b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Case a, Case b) => !(a == b);
    }

    /// <summary>The else part of a case statement.</summary>
    [Serializable]
    public abstract partial class CaseElse : IEquatable<CaseElse>
    {
        /// <summary>
        /// NoElse is tag 0 and Else tag 1.
        /// </summary>
        public static class Tags
        {
            public const int NoElse = 0;
            public const int Else = 1;
        }

        public abstract int Tag { get; }
        public bool IsNoElse => Tag == Tags.NoElse;
        public bool IsElse => Tag == Tags.Else;

        /// <summary>
        /// NoElse is shared and holds no data, so any two NoElse values are equal by tag.
        /// </summary>
        public static CaseElse NoElse { get; } = new _NoElse();
        /// <summary>
        /// The else body is one Statement, so several statements can only be held through a
        /// Sequence or a Block node.
        /// </summary>
        public static CaseElse NewElse(Statement item1, ImmutableArray<Position> item2) => new Else(item1, item2);

        [Serializable]
        internal sealed class _NoElse : CaseElse { public override int Tag => Tags.NoElse; }
        [Serializable]
        public sealed partial class Else : CaseElse
        {
            internal readonly Statement _item1;
            internal readonly ImmutableArray<Position> _item2;
            public Statement Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal Else(Statement item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Else;
        }

        public bool Equals(CaseElse other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Two else parts match only when both the body statement and the position array
                // match.
                case Tags.Else: { var a = (Else)this; var b = (Else)other; return global::System.Collections.Generic.EqualityComparer<Statement>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is CaseElse other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Else: { var x = (Else)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(CaseElse a, CaseElse b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(CaseElse a, CaseElse b) => !(a == b);
    }

    /// <summary>The right side of a table filter condition: a constant, a filter, a field of the
    /// record, or a field of a data item.</summary>
    [Serializable]
    public abstract partial class ConditionExpression : IEquatable<ConditionExpression>
    {
        /// <summary>
        /// CONST, FILTER and UPPERLIMIT each carry one bare string and differ only by tag. FIELD
        /// carries one identifier and DataItemField carries two.
        /// </summary>
        public static class Tags
        {
            public const int CONST = 0;
            public const int FILTER = 1;
            public const int FIELD = 2;
            public const int DataItemField = 3;
            public const int UPPERLIMIT = 4;
        }

        public abstract int Tag { get; }
        public bool IsCONST => Tag == Tags.CONST;
        public bool IsFILTER => Tag == Tags.FILTER;
        public bool IsFIELD => Tag == Tags.FIELD;
        public bool IsDataItemField => Tag == Tags.DataItemField;
        public bool IsUPPERLIMIT => Tag == Tags.UPPERLIMIT;

        /// <summary>
        /// The string is stored exactly as passed. Equality compares it ordinally, so two texts
        /// that differ only in letter case give unequal conditions.
        /// </summary>
        public static ConditionExpression NewCONST(string item) => new CONST(item);
        public static ConditionExpression NewFILTER(string item) => new FILTER(item);
        /// <summary>
        /// The qualification with global:: names the identifier type in Vallavan.Syntax.
        /// </summary>
        public static ConditionExpression NewFIELD(global::Vallavan.Syntax.Identifier item) => new FIELD(item);
        /// <summary>
        /// The two identifiers are kept in the order given, so swapping them gives an unequal
        /// condition.
        /// </summary>
        public static ConditionExpression NewDataItemField(global::Vallavan.Syntax.Identifier item1, global::Vallavan.Syntax.Identifier item2) => new DataItemField(item1, item2);
        public static ConditionExpression NewUPPERLIMIT(string item) => new UPPERLIMIT(item);

        [Serializable]
        public sealed partial class CONST : ConditionExpression
        {
            /// <summary>
            /// No case of this union stores positions. Conditions written in different places with
            /// the same content are therefore equal and hash alike, unlike expressions and
            /// statements.
            /// </summary>
            internal readonly string _item;
            public string Item => _item;
            internal CONST(string item)
            {
                this._item = item;
            }
            public override int Tag => Tags.CONST;
        }
        [Serializable]
        public sealed partial class FILTER : ConditionExpression
        {
            internal readonly string _item;
            public string Item => _item;
            internal FILTER(string item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FILTER;
        }
        [Serializable]
        public sealed partial class FIELD : ConditionExpression
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal FIELD(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FIELD;
        }
        [Serializable]
        public sealed partial class DataItemField : ConditionExpression
        {
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly global::Vallavan.Syntax.Identifier _item2;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public global::Vallavan.Syntax.Identifier Item2 => _item2;
            internal DataItemField(global::Vallavan.Syntax.Identifier item1, global::Vallavan.Syntax.Identifier item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.DataItemField;
        }
        [Serializable]
        public sealed partial class UPPERLIMIT : ConditionExpression
        {
            internal readonly string _item;
            public string Item => _item;
            internal UPPERLIMIT(string item)
            {
                this._item = item;
            }
            public override int Tag => Tags.UPPERLIMIT;
        }

        public bool Equals(ConditionExpression other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // The default string comparer is ordinal and case-sensitive, and a null string
                // equals only another null.
                case Tags.CONST: { var a = (CONST)this; var b = (CONST)other; return global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item, b._item); }
                case Tags.FILTER: { var a = (FILTER)this; var b = (FILTER)other; return global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item, b._item); }
                case Tags.FIELD: { var a = (FIELD)this; var b = (FIELD)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.DataItemField: { var a = (DataItemField)this; var b = (DataItemField)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item2, b._item2); }
                case Tags.UPPERLIMIT: { var a = (UPPERLIMIT)this; var b = (UPPERLIMIT)other; return global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ConditionExpression other && Equals(other);
        /// <summary>
        /// The hash has no position input, consistent with Equals, so conditions equal in content
        /// hash alike wherever they were written.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.CONST: { var x = (CONST)this; h.Add(x._item); break; }
                case Tags.FILTER: { var x = (FILTER)this; h.Add(x._item); break; }
                case Tags.FIELD: { var x = (FIELD)this; h.Add(x._item); break; }
                case Tags.DataItemField: { var x = (DataItemField)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.UPPERLIMIT: { var x = (UPPERLIMIT)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ConditionExpression a, ConditionExpression b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ConditionExpression a, ConditionExpression b) => !(a == b);
    }

    /// <summary>A filter expression (in view and filter properties).</summary>
    [Serializable]
    public abstract partial class FilterExpression : IEquatable<FilterExpression>
    {
        /// <summary>
        /// The six cases split into leaves that wrap an Expression (the atomic, range-from and
        /// unary cases) and nodes that nest filters (the composite and parenthesized cases). The
        /// simple binary case joins two Expressions directly.
        /// </summary>
        public static class Tags
        {
            public const int AtomicFilterExpression = 0;
            public const int RangeFromFilterExpression = 1;
            public const int SimpleBinaryFilterExpression = 2;
            public const int CompositeBinaryFilterExpression = 3;
            public const int ParenthesizedFilterExpression = 4;
            public const int UnaryFilterExpression = 5;
        }

        public abstract int Tag { get; }
        public bool IsAtomicFilterExpression => Tag == Tags.AtomicFilterExpression;
        public bool IsRangeFromFilterExpression => Tag == Tags.RangeFromFilterExpression;
        public bool IsSimpleBinaryFilterExpression => Tag == Tags.SimpleBinaryFilterExpression;
        public bool IsCompositeBinaryFilterExpression => Tag == Tags.CompositeBinaryFilterExpression;
        public bool IsParenthesizedFilterExpression => Tag == Tags.ParenthesizedFilterExpression;
        public bool IsUnaryFilterExpression => Tag == Tags.UnaryFilterExpression;

        /// <summary>
        /// The atomic and range-from cases both wrap one Expression and differ only by tag.
        /// </summary>
        public static FilterExpression NewAtomicFilterExpression(Expression item) => new AtomicFilterExpression(item);
        public static FilterExpression NewRangeFromFilterExpression(Expression item) => new RangeFromFilterExpression(item);
        /// <summary>
        /// The operands are Expressions, while the operator is a string stored as given and
        /// compared ordinally.
        /// </summary>
        public static FilterExpression NewSimpleBinaryFilterExpression(Expression item1, string item2, Expression item3) => new SimpleBinaryFilterExpression(item1, item2, item3);
        /// <summary>
        /// Only the composite case and the parenthesized case nest FilterExpression values, so a
        /// filter tree grows deeper through these two alone.
        /// </summary>
        public static FilterExpression NewCompositeBinaryFilterExpression(FilterExpression item1, string item2, FilterExpression item3) => new CompositeBinaryFilterExpression(item1, item2, item3);
        /// <summary>
        /// Grouping is kept as a node, as it is for Parenthesized expressions, so a parenthesized
        /// filter never equals the filter it wraps.
        /// </summary>
        public static FilterExpression NewParenthesizedFilterExpression(FilterExpression item) => new ParenthesizedFilterExpression(item);
        /// <summary>
        /// The operator string comes first and the operand second, unlike the binary cases, where
        /// the operator sits in Item2 between the operands.
        /// </summary>
        public static FilterExpression NewUnaryFilterExpression(string item1, Expression item2) => new UnaryFilterExpression(item1, item2);

        [Serializable]
        public sealed partial class AtomicFilterExpression : FilterExpression
        {
            /// <summary>
            /// Filter nodes keep no positions of their own. Any location information comes from the
            /// Expression values at the leaves.
            /// </summary>
            internal readonly Expression _item;
            public Expression Item => _item;
            internal AtomicFilterExpression(Expression item)
            {
                this._item = item;
            }
            public override int Tag => Tags.AtomicFilterExpression;
        }
        [Serializable]
        public sealed partial class RangeFromFilterExpression : FilterExpression
        {
            internal readonly Expression _item;
            public Expression Item => _item;
            internal RangeFromFilterExpression(Expression item)
            {
                this._item = item;
            }
            public override int Tag => Tags.RangeFromFilterExpression;
        }
        [Serializable]
        public sealed partial class SimpleBinaryFilterExpression : FilterExpression
        {
            internal readonly Expression _item1;
            internal readonly string _item2;
            internal readonly Expression _item3;
            public Expression Item1 => _item1;
            public string Item2 => _item2;
            public Expression Item3 => _item3;
            internal SimpleBinaryFilterExpression(Expression item1, string item2, Expression item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.SimpleBinaryFilterExpression;
        }
        [Serializable]
        public sealed partial class CompositeBinaryFilterExpression : FilterExpression
        {
            internal readonly FilterExpression _item1;
            internal readonly string _item2;
            internal readonly FilterExpression _item3;
            public FilterExpression Item1 => _item1;
            public string Item2 => _item2;
            public FilterExpression Item3 => _item3;
            internal CompositeBinaryFilterExpression(FilterExpression item1, string item2, FilterExpression item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.CompositeBinaryFilterExpression;
        }
        [Serializable]
        public sealed partial class ParenthesizedFilterExpression : FilterExpression
        {
            internal readonly FilterExpression _item;
            public FilterExpression Item => _item;
            internal ParenthesizedFilterExpression(FilterExpression item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ParenthesizedFilterExpression;
        }
        [Serializable]
        public sealed partial class UnaryFilterExpression : FilterExpression
        {
            internal readonly string _item1;
            internal readonly Expression _item2;
            public string Item1 => _item1;
            public Expression Item2 => _item2;
            internal UnaryFilterExpression(string item1, Expression item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.UnaryFilterExpression;
        }

        /// <summary>
        /// Recurses through nested filter nodes and into Expression equality at the leaves, where
        /// positions do take part in the comparison.
        /// </summary>
        public bool Equals(FilterExpression other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.AtomicFilterExpression: { var a = (AtomicFilterExpression)this; var b = (AtomicFilterExpression)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item, b._item); }
                case Tags.RangeFromFilterExpression: { var a = (RangeFromFilterExpression)this; var b = (RangeFromFilterExpression)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item, b._item); }
                // The operator strings must match ordinally, so two spellings of the same operator
                // that differ in letter case compare unequal.
                case Tags.SimpleBinaryFilterExpression: { var a = (SimpleBinaryFilterExpression)this; var b = (SimpleBinaryFilterExpression)other; return global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item3, b._item3); }
                case Tags.CompositeBinaryFilterExpression: { var a = (CompositeBinaryFilterExpression)this; var b = (CompositeBinaryFilterExpression)other; return global::System.Collections.Generic.EqualityComparer<FilterExpression>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<FilterExpression>.Default.Equals(a._item3, b._item3); }
                case Tags.ParenthesizedFilterExpression: { var a = (ParenthesizedFilterExpression)this; var b = (ParenthesizedFilterExpression)other; return global::System.Collections.Generic.EqualityComparer<FilterExpression>.Default.Equals(a._item, b._item); }
                case Tags.UnaryFilterExpression: { var a = (UnaryFilterExpression)this; var b = (UnaryFilterExpression)other; return global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is FilterExpression other && Equals(other);
        /// <summary>
        /// Hashes the tag and then every field that Equals compares, recursing into nested filters
        /// and expressions.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.AtomicFilterExpression: { var x = (AtomicFilterExpression)this; h.Add(x._item); break; }
                case Tags.RangeFromFilterExpression: { var x = (RangeFromFilterExpression)this; h.Add(x._item); break; }
                case Tags.SimpleBinaryFilterExpression: { var x = (SimpleBinaryFilterExpression)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.CompositeBinaryFilterExpression: { var x = (CompositeBinaryFilterExpression)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.ParenthesizedFilterExpression: { var x = (ParenthesizedFilterExpression)this; h.Add(x._item); break; }
                case Tags.UnaryFilterExpression: { var x = (UnaryFilterExpression)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(FilterExpression a, FilterExpression b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(FilterExpression a, FilterExpression b) => !(a == b);
    }

    /// <summary>How a FlowField computes its value.</summary>
    [Serializable]
    public abstract partial class CalcMethod : IEquatable<CalcMethod>
    {
        /// <summary>
        /// Seven cases, none of which carries data, so each value is identified by its tag alone.
        /// </summary>
        public static class Tags
        {
            public const int Average = 0;
            public const int Count = 1;
            public const int Exist = 2;
            public const int Lookup = 3;
            public const int Max = 4;
            public const int Min = 5;
            public const int Sum = 6;
        }

        public abstract int Tag { get; }
        public bool IsAverage => Tag == Tags.Average;
        public bool IsCount => Tag == Tags.Count;
        public bool IsExist => Tag == Tags.Exist;
        public bool IsLookup => Tag == Tags.Lookup;
        public bool IsMax => Tag == Tags.Max;
        public bool IsMin => Tag == Tags.Min;
        public bool IsSum => Tag == Tags.Sum;

        /// <summary>
        /// All seven values are shared instances exposed as static properties. Because equality
        /// goes by tag, another instance with the same tag still compares equal to these.
        /// </summary>
        public static CalcMethod Average { get; } = new _Average();
        public static CalcMethod Count { get; } = new _Count();
        public static CalcMethod Exist { get; } = new _Exist();
        public static CalcMethod Lookup { get; } = new _Lookup();
        public static CalcMethod Max { get; } = new _Max();
        public static CalcMethod Min { get; } = new _Min();
        public static CalcMethod Sum { get; } = new _Sum();

        [Serializable]
        internal sealed class _Average : CalcMethod { public override int Tag => Tags.Average; }
        [Serializable]
        internal sealed class _Count : CalcMethod { public override int Tag => Tags.Count; }
        [Serializable]
        internal sealed class _Exist : CalcMethod { public override int Tag => Tags.Exist; }
        [Serializable]
        internal sealed class _Lookup : CalcMethod { public override int Tag => Tags.Lookup; }
        [Serializable]
        internal sealed class _Max : CalcMethod { public override int Tag => Tags.Max; }
        [Serializable]
        internal sealed class _Min : CalcMethod { public override int Tag => Tags.Min; }
        [Serializable]
        internal sealed class _Sum : CalcMethod { public override int Tag => Tags.Sum; }

        /// <summary>
        /// After the reference check and the tag test, every case returns true, so equality comes
        /// down to comparing tags.
        /// </summary>
        public bool Equals(CalcMethod other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is CalcMethod other && Equals(other);
        /// <summary>
        /// The hash depends only on the tag, so equal calculation methods always hash alike.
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
        public static bool operator ==(CalcMethod a, CalcMethod b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(CalcMethod a, CalcMethod b) => !(a == b);
        /// <summary>
        /// Tags 0 to 5 pick their own names, and tag 6 (Sum) comes from the discard arm. For
        /// example, Max (tag 4) gives "Max". A case added later without an arm of its own would
        /// also be named Sum.
        /// </summary>
        public string Name => Tag switch { Tags.Average => "Average", Tags.Count => "Count", Tags.Exist => "Exist", Tags.Lookup => "Lookup", Tags.Max => "Max", Tags.Min => "Min", _ => "Sum" };
        /// <summary>
        /// Printing a CalcMethod gives the bare case name from Name, such as "Lookup".
        /// </summary>
        public override string ToString() => Name;
    }

    /// <summary>The entries of a Permissions property: none, two lists joined, or one entry.</summary>
    [Serializable]
    public abstract partial class Permission : IEquatable<Permission>
    {
        /// <summary>
        /// The empty case comes first here, as tag 0, followed by the pair and then the single
        /// entry.
        /// </summary>
        public static class Tags
        {
            public const int NoPermissions = 0;
            public const int PermissionPair = 1;
            public const int PermissionEntry = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoPermissions => Tag == Tags.NoPermissions;
        public bool IsPermissionPair => Tag == Tags.PermissionPair;
        public bool IsPermissionEntry => Tag == Tags.PermissionEntry;

        /// <summary>
        /// NoPermissions is shared and has no positions, so any two of them are equal.
        /// </summary>
        public static Permission NoPermissions { get; } = new _NoPermissions();
        /// <summary>
        /// Entries form a binary tree. A pair joins two Permission values, each an entry, another
        /// pair or NoPermissions, and keeps positions of its own. Different nesting of the same
        /// entries gives unequal values.
        /// </summary>
        public static Permission NewPermissionPair(Permission item1, Permission item2, ImmutableArray<Position> item3) => new PermissionPair(item1, item2, item3);
        /// <summary>
        /// An entry is a PermissionInfo plus positions. Whatever the entry grants is held entirely
        /// in the PermissionInfo.
        /// </summary>
        public static Permission NewPermissionEntry(PermissionInfo item1, ImmutableArray<Position> item2) => new PermissionEntry(item1, item2);

        [Serializable]
        internal sealed class _NoPermissions : Permission { public override int Tag => Tags.NoPermissions; }
        [Serializable]
        public sealed partial class PermissionPair : Permission
        {
            /// <summary>
            /// Either side of a pair can be another pair, so collecting every entry means recursing
            /// into both items.
            /// </summary>
            internal readonly Permission _item1;
            internal readonly Permission _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Permission Item1 => _item1;
            public Permission Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal PermissionPair(Permission item1, Permission item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.PermissionPair;
        }
        [Serializable]
        public sealed partial class PermissionEntry : Permission
        {
            internal readonly PermissionInfo _item1;
            internal readonly ImmutableArray<Position> _item2;
            public PermissionInfo Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal PermissionEntry(PermissionInfo item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PermissionEntry;
        }

        /// <summary>
        /// Recurses through pairs to the entries. At each level the positions must match by array
        /// identity, as in the other unions.
        /// </summary>
        public bool Equals(Permission other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.PermissionPair: { var a = (PermissionPair)this; var b = (PermissionPair)other; return global::System.Collections.Generic.EqualityComparer<Permission>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Permission>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                // PermissionInfo equality is whatever that type defines, and the positions of the
                // entry must match as well.
                case Tags.PermissionEntry: { var a = (PermissionEntry)this; var b = (PermissionEntry)other; return global::System.Collections.Generic.EqualityComparer<PermissionInfo>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is Permission other && Equals(other);
        /// <summary>
        /// Hashes the tag and then every field compared by Equals, recursing through pairs, so
        /// equal trees always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.PermissionPair: { var x = (PermissionPair)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.PermissionEntry: { var x = (PermissionEntry)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Two nulls are equal. Otherwise the typed Equals decides, and it rejects a null right
        /// side.
        /// </summary>
        public static bool operator ==(Permission a, Permission b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Permission a, Permission b) => !(a == b);
    }
}
