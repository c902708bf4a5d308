using System;
using System.Collections.Generic;
using System.Linq;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Folder;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using static Vallavan.Semantics.SemanticAnalysis;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Semantics;
using CompilerServices = Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis.Text;
using System.Text.RegularExpressions;

namespace Vallavan.Prism;

public static class FindDeclarations
{
    public static IEnumerable<Link> FindTextContantsForObject(NavObject no, WorkspaceSymbolIndex index, string valuePattern)
    {
        // Compiled once here and shared by every declaration visited in the fold.
        Regex regex = new NavPattern(valuePattern).RegexCompiled;

        Combiners<NodePath, IEnumerable<Link>> c = SuperCombiner.SuperCombiner(NodePath.Top, Enumerable.Empty<Link>(),
                FuncConvert.FromFunc<IEnumerable<Link>, IEnumerable<Link>, IEnumerable<Link>>(
                    (s1, s2) => SeqModule.Append(s1, s2)));

        CodeCombiners<NodePath, IEnumerable<Link>> d = c.CodeCombiners;

        // Copies the default combiners and replaces only the variable declaration handler, so
        // every other node keeps the default traversal and results are appended in fold order.
        Combiners<NodePath, IEnumerable<Link>> combiners =
            new Combiners<NodePath, IEnumerable<Link>>(c.StmtCombiners, c.ExpCombiners,
                new CodeCombiners<NodePath, IEnumerable<Link>>(
                    d.fVariableDeclarationEmpty,
                    d.fVariableDeclarationSequence,
                    FuncConvert.FromFunc<NodePath, Identifier, TypeDefinition, bool, FSharpList<Position>, IEnumerable<Link>>(
                        (nodePath, id, td, globl, p) => TextConstantLinks(no, index, regex, nodePath, id, td, globl)),
                    d.fVariableDeclarations,
                    d.fParameterDeclarationEmpty,
                    d.fParameterDeclarationSequence,
                    d.fParameterDeclaration,
                    d.fProcedureBody,
                    d.fProcedureHeader,
                    d.fProcedureDeclarationEmpty,
                    d.fProcedureDeclarationSequence,
                    d.fProcedureDeclaration,
                    d.fEventHeader,
                    d.fEventDeclarationEmpty,
                    d.fEventDeclarationSequence,
                    d.fEventDeclaration,
                    d.fCode),
                c.PropertyCombiners,
                c.FormCombiners,
                c.PageCombiners,
                c.ReportCombiners,
                c.TableCombiners,
                c.MenuSuiteCombiners,
                c.QueryCombiners,
                c.XmlPortCombiners,
                c.DataportCombiners,
                c.ObjectCombiners);

        // The result is lazy; matching runs as the sequence is enumerated.
        return Folder.Folder.Fold(no, NodePath.Top, NodePathContextBuilder.NodePathContextBuilder(index), RecursionControl.NoCal<NodePath>(), Enumerable.Empty<Link>(), combiners);
    }

    private static IEnumerable<Link> TextConstantLinks(NavObject no, WorkspaceSymbolIndex index, Regex regex, NodePath nodePath, Identifier id, TypeDefinition td, bool globl)
    {
        bool IsMatch(string s)
        {
            // Only an "=" at index 0 to 3 is treated as ending a language tag; with no "=" or one
            // further in, the whole string is matched, so "ENU=Hello" is tested as "Hello" but
            // "Caption=Hi" as itself.
            int j = s.IndexOf('=');
            string value;
            if (j == -1 || j > 3)
            {
                // Assume position 3 is the end of the property metadata
                value = s;
            }
            else if (j == s.Length - 1)
            {
                // A trailing "=" leaves an empty value, so "ENU=" matches only patterns that
                // accept the empty string.
                value = "";
            }
            else
            {
                value = s.Substring(j + 1);
            }
            return regex.IsMatch(value);
        }

        // A constant matches when any one of its strings matches; only text constant declarations
        // yield links, other types yield nothing.
        if (td is TypeDefinition.TypeTextConst textConst && textConst.Item1.Any(IsMatch))
        {
            // Globals are reached through the object's declaration references, so they get an
            // external reference wrapping a variable link; locals get a direct link.
            if (globl)
            {
                Link link = Link.NewVariableLink(id);
                yield return Link.NewExternalReferenceLink(no.Reference, nodePath.DeclarationReferences(), link);
            }
            else
            {
                yield return nodePath.Link(id, no.Reference, index, null);
            }
        }
    }
}
