/*
 * Searches a profile extension for the node path tied to a local key by folding over the extension
 * with one handler per kind of node. Each handler returns an optional node path built from its
 * children's folded results. Function and parameter definitions are the points where a match can
 * start: they test their identifier with the key through another TryGetNode overload. Other
 * handlers pass a child result upward, and where two child results meet, the first one that holds
 * a value wins.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Folder;

namespace Vallavan.Prism;

[AutoOpen]
public static partial class NodePathExtensions
{
    /// <summary>
    /// Returns the first node path whose function or parameter identifier matches localKey, or a
    /// value-option None if nothing matches. The positions array is handed to the fold; the
    /// handlers here take it as an argument but never read it, so it does not affect the result.
    /// </summary>
    public static FSharpValueOption<NodePath> TryGetNode(
        int localKey,
        ProfileExtension pe,
        ImmutableArray<Position> positions)
    {
        // With builds a folder over FSharpValueOption<NodePath>, and foldExtension runs it on pe.
        // The priority between results is set by the order of checks inside the handlers.
        // Properties are checked before enum values or assemblies. In a function, its own
        // identifier comes before its annotations, which come before its type definitions. For
        // example, if a function's identifier matches localKey, that match is returned even when
        // an annotation also holds one. Several handlers are curried, returning a function of
        // positions, so they match the shape the folder expects.
        return Folder.foldExtension
            .With<FSharpValueOption<NodePath>>(
                onLeave:
                    FuncConvert.FromFunc((NodePath ctx, Folded<Property, FSharpValueOption<NodePath>> pacc, Folded<EnumValue, FSharpValueOption<NodePath>> vacc) =>
                        pacc.Result is { IsNone: false } found ? found : vacc.Result),

                onEnumType:
                    FuncConvert.FromFunc((NodePath ctx, int id, string name, FSharpList<ObjectReference> interfaces, Folded<Tuple<Property, EnumValue>, FSharpValueOption<NodePath>> bacc) =>
                        FuncConvert.FromFunc((ImmutableArray<Position> p) => bacc.Result)),

                onEnumExtension:
                    FuncConvert.FromFunc((NodePath ctx, int id, string name, ObjectReference oref, Folded<Tuple<Property, EnumValue>, FSharpValueOption<NodePath>> bacc) =>
                        FuncConvert.FromFunc((ImmutableArray<Position> p) => bacc.Result)),

                onProperty:
                    FuncConvert.FromFunc((NodePath ctx, string name, Folded<Property, FSharpValueOption<NodePath>> pracc, ImmutableArray<Position> p) => pracc.Result),

                onObjectReference:
                    FuncConvert.FromFunc((NodePath ctx, string name, ObjectReference oref, Folded<Property, FSharpValueOption<NodePath>> pracc, ImmutableArray<Position> p) => pracc.Result),

                onJson:
                    FuncConvert.FromFunc((NodePath ctx, int id, string name, Folded<Property, FSharpValueOption<NodePath>> pracc, ImmutableArray<Position> p) => pracc.Result),

                onXml:
                    FuncConvert.FromFunc((NodePath ctx, int id, string name, ObjectReference oref, Folded<Property, FSharpValueOption<NodePath>> pracc) =>
                        FuncConvert.FromFunc((ImmutableArray<Position> p) => pracc.Result)),

                onInterface:
                    FuncConvert.FromFunc((NodePath ctx, string name, Folded<Property, FSharpValueOption<NodePath>> pracc, ImmutableArray<Position> p) => pracc.Result),

                onDotNet:
                    FuncConvert.FromFunc((NodePath ctx, Folded<Property, FSharpValueOption<NodePath>> pacc, Folded<Syntax.DotNetAssembly, FSharpValueOption<NodePath>> dnaacc) =>
                        pacc.Result is { IsNone: false } found ? found : dnaacc.Result),

                onDotNetAssembly:
                    FuncConvert.FromFunc((NodePath ctx, string name, Folded<Tuple<Property, DotNetAssembly>, FSharpValueOption<NodePath>> bacc, ImmutableArray<Position> p) => bacc.Result),

                onFunction:
                    FuncConvert.FromFunc((NodePath ctx, Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>> annoacc, Identifier identifier, Folded<TypeDefinition, FSharpValueOption<NodePath>> tdacc, VariableScope variableScope) =>
                        FuncConvert.FromFunc((ImmutableArray<Position> p) =>
                            TryGetNode(localKey, identifier, ctx) switch
                            {
                                { IsNone: false } nodeEx => nodeEx,
                                _ => annoacc.Result switch
                                {
                                    { IsNone: false } nodeEx => nodeEx,
                                    _ => tdacc.Result
                                }
                            })),

                onParameterDefinition:
                    FuncConvert.FromFunc<NodePath, ParameterEvaluation, Identifier, Folded<TypeDefinition, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>(
                        (ctx, pe, id, tdacc, p) =>
                            TryGetNode(localKey, id, ctx) is { IsNone: false } nodeEx
                                ? nodeEx
                                : tdacc.Result),

                onObjectProperty:
                    FuncConvert.FromFunc((NodePath ctx, FSharpOption<Identifier> pidx, Folded<TypeDefinition, FSharpValueOption<NodePath>> tdacc) => tdacc.Result)
            )
            .foldExtension(pe, positions);
    }
}
