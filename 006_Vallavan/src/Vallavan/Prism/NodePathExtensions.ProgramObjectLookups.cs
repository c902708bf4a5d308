/*
 * These methods merge results that child nodes have already folded, for each kind of program
 * object (table, table extension, query, XML port, program), into one optional NodePath. Each
 * method reads the Result of its Folded arguments and returns the first one that has a value,
 * checked in a fixed order. The remaining parameters, such as the context path, id, name and
 * positions, are not read here. If no child result has a value, the last one checked is returned,
 * and it may itself be empty.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;

namespace Vallavan.Prism;

public static partial class NodePathExtensions
{
    /// <summary>
    /// The result from the table body fold takes priority. Only when it is empty is the
    /// system-field fold result returned, and that result may also be empty.
    /// </summary>
    internal static FSharpValueOption<NodePath> N_TableBody_Some(NodePath ctx, int id, string name, Folder.Folded<Tuple<Property,Fields,Keys,FSharpOption<FieldGroups>,Tuple<FSharpList<VariableDeclarations>,ProcedureDeclaration,EventDeclaration,ImmutableArray<Position>>>,FSharpValueOption<NodePath>> tbacc, Folder.Folded<FSharpList<SystemField>,FSharpValueOption<NodePath>> sfsacc, ImmutableArray<Position> p)
    {
        var a = tbacc.Result;
        var b = sfsacc.Result;
        return a switch { { IsSome: true } => a, _ => b };
    }

    /// <summary>
    /// A table extension has one folded body, so its result is returned unchanged. The base object
    /// reference does not affect the result.
    /// </summary>
    internal static FSharpValueOption<NodePath> N_TableExtension_Some(NodePath ctx, int id, string name, ObjectReference bid, Folder.Folded<Tuple<Property,Fields,Keys,FSharpOption<FieldGroups>,Tuple<FSharpList<VariableDeclarations>,ProcedureDeclaration,EventDeclaration,ImmutableArray<Position>>>,FSharpValueOption<NodePath>> tbacc, ImmutableArray<Position> p)
    {
        return tbacc.Result;
    }

    /// <summary>
    /// The order is properties, then query elements, then the code section. For example, if
    /// properties give none and the elements give a path, that path is returned and the code
    /// section result is never used.
    /// </summary>
    internal static FSharpValueOption<NodePath> N_QueryBody_Some(NodePath ctx, Folder.Folded<Property,FSharpValueOption<NodePath>> pacc, Folder.Folded<QueryElements,FSharpValueOption<NodePath>> eacc, Folder.Folded<Tuple<FSharpList<VariableDeclarations>,ProcedureDeclaration,EventDeclaration,ImmutableArray<Position>>,FSharpValueOption<NodePath>> cacc)
    {
        var a = pacc.Result switch
        {
            { IsSome: true } c => c,
            _ => eacc.Result
        };
        return a switch
        {
            { IsSome: true } => a,
            _ => cacc.Result
        };
    }

    internal static FSharpValueOption<NodePath> N_QueryObject_Some(NodePath ctx, int id, string name, Folder.Folded<Tuple<Property,QueryElements,Tuple<FSharpList<VariableDeclarations>,ProcedureDeclaration,EventDeclaration,ImmutableArray<Position>>>,FSharpValueOption<NodePath>> qbacc, ImmutableArray<Position> p)
    {
        return qbacc.Result;
    }

    internal static FSharpValueOption<NodePath> N_XmlPortBody_Some(NodePath ctx, Folder.Folded<Property,FSharpValueOption<NodePath>> pacc, FSharpOption<Folder.Folded<XmlPortSchema,FSharpValueOption<NodePath>>> sacc, FSharpOption<Folder.Folded<Tuple<Property,FSharpOption<PageLayout>,FSharpOption<PageActions>,Tuple<FSharpList<VariableDeclarations>,ProcedureDeclaration,EventDeclaration,ImmutableArray<Position>>,Identifier,ImmutableArray<Position>>,FSharpValueOption<NodePath>>> rpacc, Folder.Folded<Tuple<FSharpList<VariableDeclarations>,ProcedureDeclaration,EventDeclaration,ImmutableArray<Position>>,FSharpValueOption<NodePath>> cacc)
    {
        var a = pacc.Result;
        // The schema and request-page folds are F# options, and None is null here. So a missing
        // schema is skipped, and so is any later fold once a path has been found.
        var b = a.IsSome || sacc == null ? a : sacc.Value.Result;
        // The request page is checked the same way, but only when neither the properties nor the
        // schema gave a path.
        var c = b.IsSome || rpacc == null ? b : rpacc.Value.Result;
        // The code section is the last fallback, and its result is returned even when it is empty.
        return c switch
        {
            { IsSome: true } => c,
            _ => cacc.Result
        };
    }

    internal static FSharpValueOption<NodePath> N_XmlPortObject_Some(NodePath ctx, int id, string name, Folder.Folded<Tuple<Property,FSharpOption<XmlPortSchema>,FSharpOption<Tuple<Property,FSharpOption<PageLayout>,FSharpOption<PageActions>,Tuple<FSharpList<VariableDeclarations>,ProcedureDeclaration,EventDeclaration,ImmutableArray<Position>>,Identifier,ImmutableArray<Position>>>,Tuple<FSharpList<VariableDeclarations>,ProcedureDeclaration,EventDeclaration,ImmutableArray<Position>>>,FSharpValueOption<NodePath>> xbacc, ImmutableArray<Position> p)
    {
        return xbacc.Result;
    }

    /// <summary>
    /// The order is properties, then procedure declarations, then event declarations. The first of
    /// these that has a value wins.
    /// </summary>
    internal static FSharpValueOption<NodePath> N_Program_Some(NodePath ctx, Folder.Folded<Property,FSharpValueOption<NodePath>> pacc, Folder.Folded<ProcedureDeclaration,FSharpValueOption<NodePath>> pdacc, Folder.Folded<EventDeclaration,FSharpValueOption<NodePath>> edacc)
    {
        var a = pacc.Result switch
        {
            { IsSome: true } c => c,
            _ => pdacc.Result
        };
        return a switch
        {
            { IsSome: true } => a,
            _ => edacc.Result
        };
    }

    /// <summary>
    /// A program object wraps a single body fold, so its result is returned as it is.
    /// </summary>
    internal static FSharpValueOption<NodePath> N_ProgramObject_Some(NodePath ctx, string name, Folder.Folded<Tuple<Property,ProcedureDeclaration,EventDeclaration>,FSharpValueOption<NodePath>> bacc, ImmutableArray<Position> p)
    {
        return bacc.Result;
    }
}
