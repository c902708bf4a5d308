/*
 * Exposes the FParsec parser that reads an outline search expression from a character stream.
 */
using FParsec;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

public static partial class OutlineSearchExpressionParser
{
    public static FSharpFunc<CharStream<Unit>, Reply<OutlineSearchExpression>> Parser => parser;
}
