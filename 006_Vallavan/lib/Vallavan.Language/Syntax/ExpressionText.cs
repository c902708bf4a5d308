/*
 * Turns a parsed AL expression back into source text and finds where it starts. Of walks the
 * expression tree recursively and builds the text from each node's parts. It quotes names through
 * Extensions.ToSource and maps operators through the two private tables. TryPosition reads only
 * the position list stored with the top node and does not descend into its parts.
 */
using System.Collections.Immutable;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    /// <summary>An expression written back as AL text, and where it starts in its source.</summary>
    public static class ExpressionText
    {
        /// <summary>The expression as AL text: names quoted where they need it, texts quoted, operators spaced.</summary>
        public static string Of(Expression expression) => expression switch
        {
            Expression.Identifier id => Extensions.ToSource(id.Item),
            Expression.String s => "'" + s.Item1.Replace("'", "''") + "'",
            Expression.Integer i => i.Item1.ToString(CultureInfo.InvariantCulture),
            Expression.Decimal d => d.Item1.ToString(CultureInfo.InvariantCulture),
            Expression.Boolean b => b.Item1 ? "true" : "false",
            Expression.Literal l => l.Item1,
            Expression.UnaryOp u => UnaryText(u.Item1) + Of(u.Item2),
            Expression.BinaryOp b => b.Item2 is BinaryOperator.Dot or BinaryOperator.DotX or BinaryOperator.Lookup
                ? Of(b.Item1) + BinaryText(b.Item2) + Of(b.Item3)
                : Of(b.Item1) + " " + BinaryText(b.Item2) + " " + Of(b.Item3),
            Expression.Call c => Of(c.Item1) + "(" + Of(c.Item2) + ")",
            Expression.Index x => Of(x.Item1) + "[" + Of(x.Item2) + "]",
            Expression.Parenthesized p => "(" + Of(p.Item1) + ")",
            Expression.Tuple t => t.Item2.IsEmpty ? Of(t.Item1) : Of(t.Item1) + ", " + Of(t.Item2),
            Expression.Range r => Of(r.Item1) + ".." + Of(r.Item2),
            _ => "",
        };

        /// <summary>Where the expression starts: its first position, or its first part's.</summary>
        public static FSharpOption<Position> TryPosition(Expression expression)
        {
            // Every case hands back the position array stored with that node, except Identifier,
            // which wraps the identifier's own single position. Unknown node kinds get an empty
            // array, so they come out as none.
            ImmutableArray<Position> positions = expression switch
            {
                Expression.Identifier id => ImmutableArray.Create(id.Item.Position),
                Expression.String s => s.Item2,
                Expression.Integer i => i.Item2,
                Expression.Decimal d => d.Item2,
                Expression.Boolean b => b.Item2,
                Expression.Literal l => l.Item2,
                Expression.UnaryOp u => u.Item3,
                Expression.BinaryOp b => b.Item4,
                Expression.Call c => c.Item3,
                Expression.Index x => x.Item3,
                Expression.Parenthesized p => p.Item2,
                Expression.Tuple t => t.Item3,
                Expression.Range r => r.Item3,
                _ => ImmutableArray<Position>.Empty,
            };
            // A default (never-initialised) array, an empty one, or a null first entry all yield a
            // null option, which F# reads as None. Otherwise the first recorded position is
            // returned.
            return positions.IsDefaultOrEmpty || positions[0] == null ? null : FSharpOption<Position>.Some(positions[0]);
        }

        /// <summary>
        /// "not " carries its own trailing space because Of puts no space after a unary operator,
        /// so Not x prints "not x" and Minus 5 prints "-5". Operators not listed print as an empty
        /// string.
        /// </summary>
        private static string UnaryText(UnaryOperator op) => op switch
        {
            UnaryOperator.Not => "not ",
            UnaryOperator.Minus => "-",
            UnaryOperator.Plus => "+",
            UnaryOperator.MinusMinus => "--",
            UnaryOperator.PlusPlus => "++",
            _ => "",
        };

        /// <summary>
        /// Dot and DotX both print ".", so the two cannot be told apart in the text. Div prints "/"
        /// while Div_1 prints the keyword "div". Of puts no spaces around Dot, DotX and Lookup
        /// (giving "Rec.Name" and "Enum::Value") and spaces around every other operator (giving "a
        /// + b").
        /// </summary>
        private static string BinaryText(BinaryOperator op) => op switch
        {
            BinaryOperator.Plus => "+",
            BinaryOperator.Minus => "-",
            BinaryOperator.Mul => "*",
            BinaryOperator.Div => "/",
            BinaryOperator.Div_1 => "div",
            BinaryOperator.Mod => "mod",
            BinaryOperator.And => "and",
            BinaryOperator.Or => "or",
            BinaryOperator.Xor_1 => "xor",
            BinaryOperator.Eq => "=",
            BinaryOperator.Neq => "<>",
            BinaryOperator.Less => "<",
            BinaryOperator.LessEq => "<=",
            BinaryOperator.Greater => ">",
            BinaryOperator.GreaterEq => ">=",
            BinaryOperator.In => "in",
            BinaryOperator.Dot or BinaryOperator.DotX => ".",
            BinaryOperator.Lookup => "::",
            BinaryOperator.XPlus => "+=",
            BinaryOperator.XMinus => "-=",
            BinaryOperator.XMul => "*=",
            _ => "",
        };
    }
}
