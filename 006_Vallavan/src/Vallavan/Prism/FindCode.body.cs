using System;
using System.Collections.Immutable;
using Vallavan.Syntax;

namespace Vallavan.Prism;

// The body keywords the code line search reads a procedure between (needs no WPF).
public static partial class FindCode
{
    /// <summary>
    /// The begin and end keywords of a body, which a code fragment is read between. The parser
    /// gives a body as its whole span (begin ... end;, its stop index on the semicolon); two
    /// positions are taken as the keywords.
    /// </summary>
    internal static ImmutableArray<Position> bodyMarkers(ImmutableArray<Position> positions)
    {
        if (positions.Length != 1) return positions;
        var p = positions[0];
        return ImmutableArray.Create(
            new Position(p.Line, p.Column, p.StartIndex, p.StartIndex + "begin".Length),
            new Position(p.Line, p.Column, Math.Max(p.StartIndex, p.StopIndex - "end".Length), p.StopIndex));
    }
}
