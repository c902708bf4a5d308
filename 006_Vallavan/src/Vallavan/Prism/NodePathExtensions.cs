/*
 * Maps an identifier hit to a node path: each function returns the given path in ValueSome only
 * when the identifier starts exactly at the given index, and ValueNone otherwise.
 */
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism;

/// <summary>
/// Position-based checks for identifier hits.
/// </summary>
[AutoOpen]
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class NodePathExtensions
{
    /// <summary>
    /// The path comes back unchanged, and a match needs equal start indices, so a key inside the
    /// identifier's span (start 10, key 12) yields ValueNone.
    /// </summary>
    internal static FSharpValueOption<Vallavan.Semantics.NodePath> PathIfIdentifierAt(
        int localKey,
        Identifier id,
        Vallavan.Semantics.NodePath ctx)
    {
        var pos = id.Position;
        var position = pos;
        return position.StartIndex == localKey
            ? FSharpValueOption<Vallavan.Semantics.NodePath>.NewValueSome(ctx)
            : FSharpValueOption<Vallavan.Semantics.NodePath>.ValueNone;
    }

    /// <summary>
    /// Same start-index test as PathIfIdentifierAt, for an optional identifier.
    /// </summary>
    internal static FSharpValueOption<Vallavan.Semantics.NodePath> PathIfOptionalIdentifierAt(
        int localKey,
        FSharpOption<Identifier> idOpt,
        Vallavan.Semantics.NodePath ctx)
    {
        // F# represents None as null, so an absent identifier yields ValueNone without reading a
        // position.
        if (idOpt == null)
            return FSharpValueOption<Vallavan.Semantics.NodePath>.ValueNone;

        var idOptUnwrap = idOpt;
        var id = idOptUnwrap.Value;
        var pos = id.Position;
        var position = pos;
        return position.StartIndex == localKey
            ? FSharpValueOption<Vallavan.Semantics.NodePath>.NewValueSome(ctx)
            : FSharpValueOption<Vallavan.Semantics.NodePath>.ValueNone;
    }
}
