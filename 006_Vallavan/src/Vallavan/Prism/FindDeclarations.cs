/*
 * Finds the text constants in an object whose text matches a pattern, each reported with a link to
 * the variable that declares it and an "Name=text" string. FoldTextConstants does the work: it
 * takes the default fold combiners and swaps in a variable-declaration combiner that calls
 * TextConstantLinks, which tests each text of a text-constant type. VariableLink then builds the
 * link, adding the enclosing declarations for locals. The two public methods differ only in their
 * input and output form: one loads the object from a store and returns an F# list, the other takes
 * a loaded object and yields links alone.
 */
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
using System.Collections.Immutable;
using Vallavan.Workspace;
using NavObject = Vallavan.Syntax.AlObject;
using System.Text.RegularExpressions;

namespace Vallavan.Prism;

public static class FindDeclarations
{
    /// <summary>
    /// The text constants of an object whose text matches the search's pattern, each as its link
    /// (the constant's declaration) and the text of the constant.
    /// </summary>
    public static FSharpList<Tuple<Link, string>> findTextConstantsInObject(ObjectIndexStore store, WorkspaceSymbolIndex index, string valuePattern, ObjectReference oref)
    {
        var no = store.Load(oref);
        // ListModule.OfSeq runs the lazy fold to the end, so every match is found before the list
        // is returned.
        return ListModule.OfSeq(FoldTextConstants(no, index, valuePattern));
    }

    /// <summary>
    /// Drops the matched text and keeps only each link, in fold order.
    /// </summary>
    public static IEnumerable<Link> FindTextContantsForObject(NavObject no, WorkspaceSymbolIndex index, string valuePattern) =>
        FoldTextConstants(no, index, valuePattern).Select(found => found.Item1);

    /// <summary>Each matching text constant with the text that matched ("LANG=value").</summary>
    private static IEnumerable<Tuple<Link, string>> FoldTextConstants(NavObject no, WorkspaceSymbolIndex index, string valuePattern)
    {
        Regex regex = new NavPattern(valuePattern).RegexCompiled;

        // Every default combiner starts from an empty sequence and appends its children's results,
        // so matches found deep in the tree rise to the top unchanged.
        Combiners<NodePath, IEnumerable<Tuple<Link, string>>> c = SuperCombiner.Defaults<NodePath, IEnumerable<Tuple<Link, string>>>(Enumerable.Empty<Tuple<Link, string>>(),
                (s1, s2) => SeqModule.Append(s1, s2));

        // The code combiners are split out so that the variable-declaration slot can be replaced
        // while every other slot keeps its default.
        CodeCombiners<NodePath, IEnumerable<Tuple<Link, string>>> d = c.CodeCombiners;

        // The replacement variable-declaration combiner returns only TextConstantLinks for the
        // declaration. The folded results of its annotations and type are not appended.
        Combiners<NodePath, IEnumerable<Tuple<Link, string>>> combiners =
            new Combiners<NodePath, IEnumerable<Tuple<Link, string>>>(c.StmtCombiners, c.ExpCombiners,
                new CodeCombiners<NodePath, IEnumerable<Tuple<Link, string>>>(
                    d.fVariableDeclarationEmpty,
                    d.fVariableDeclarationSequence,
                    FSharpFunc<NodePath, FSharpFunc<Folded<FSharpList<Annotation>, IEnumerable<Tuple<Link, string>>>, FSharpFunc<Identifier, FSharpFunc<Folded<TypeDefinition, IEnumerable<Tuple<Link, string>>>, FSharpFunc<VariableScope, FSharpFunc<ImmutableArray<Position>, IEnumerable<Tuple<Link, string>>>>>>>>.FromConverter(
                        nodePath => FSharpFunc<Folded<FSharpList<Annotation>, IEnumerable<Tuple<Link, string>>>, FSharpFunc<Identifier, FSharpFunc<Folded<TypeDefinition, IEnumerable<Tuple<Link, string>>>, FSharpFunc<VariableScope, FSharpFunc<ImmutableArray<Position>, IEnumerable<Tuple<Link, string>>>>>>>.FromConverter(
                        annotations => FSharpFunc<Identifier, FSharpFunc<Folded<TypeDefinition, IEnumerable<Tuple<Link, string>>>, FSharpFunc<VariableScope, FSharpFunc<ImmutableArray<Position>, IEnumerable<Tuple<Link, string>>>>>>.FromConverter(
                        id => FSharpFunc<Folded<TypeDefinition, IEnumerable<Tuple<Link, string>>>, FSharpFunc<VariableScope, FSharpFunc<ImmutableArray<Position>, IEnumerable<Tuple<Link, string>>>>>.FromConverter(
                        td => FSharpFunc<VariableScope, FSharpFunc<ImmutableArray<Position>, IEnumerable<Tuple<Link, string>>>>.FromConverter(
                        scope => FSharpFunc<ImmutableArray<Position>, IEnumerable<Tuple<Link, string>>>.FromConverter(
                        p => TextConstantLinks(no, index, regex, nodePath, id, td.Source, scope.IsGlobal))))))),
                    d.fVariableDeclarations,
                    d.fVariableDeclarationsList,
                    d.fParameterDeclarationEmpty,
                    d.fParameterDeclarationSequence,
                    d.fParameterDeclaration,
                    d.fProcedureBody,
                    d.fReturnType,
                    d.fProcedureHeader,
                    d.fProcedureDeclarationEmpty,
                    d.fProcedureDeclarationSequence,
                    d.fProcedureDeclaration,
                    d.fEventHeader,
                    d.fEventDeclarationEmpty,
                    d.fEventDeclarationSequence,
                    d.fEventDeclaration,
                    d.fCode,
                    d.fTypeDotNet,
                    d.fTypeOption,
                    d.fOptionValue,
                    d.fOptionValues,
                    d.fTypeArray,
                    d.fTypeDictionary,
                    d.fTypeList,
                    d.fTypeDefault,
                    d.fAnnotation,
                    d.fAnnotations),
                c.PropertyCombiners,
                c.PageCombiners,
                c.ReportCombiners,
                c.TableCombiners,
                c.QueryCombiners,
                c.XmlPortCombiners,
                c.EnumCombiners,
                c.DotNetCombiners,
                c.ObjectCombiners);

        // The fold starts at the top node path with the index-based path context. Its empty seed
        // is the result when nothing matches.
        return Folder.Folder.FRecurse(no, NodePath.Top, NodePathContextBuilderModule.NodePathContextBuilder(index), RecursionControlModule.NoAl, SystemFields.None, Enumerable.Empty<Tuple<Link, string>>(), combiners);
    }

    private static IEnumerable<Tuple<Link, string>> TextConstantLinks(NavObject no, WorkspaceSymbolIndex index, Regex regex, NodePath nodePath, Identifier id, TypeDefinition td, bool globl)
    {
        bool IsMatch(string s)
        {
            // Drops a short "LANG=" prefix before matching. For example, "ENU=Hello" has '=' at 3,
            // so "Hello" is tested. "AB=" tests an empty string. "Quantity=5" has '=' at 8, so the
            // whole string is tested.
            int j = s.IndexOf('=');
            string value;
            if (j == -1 || j > 3)
            {
                // Assume position 3 is the end of the property metadata
                value = s;
            }
            else if (j == s.Length - 1)
            {
                // A '=' at the end leaves no value, and Substring would return an empty string
                // here too.
                value = "";
            }
            else
            {
                value = s.Substring(j + 1);
            }
            return regex.IsMatch(value);
        }

        // Only a text-constant type is tested, and only the first text that matches is kept. So
        // each declaration yields at most one result.
        var match = td is TypeDefinition.TypeTextConst textConst ? textConst.Item1.FirstOrDefault(text => IsMatch(text.String)) : null;
        if (match != null)
        {
            // The reported text is rebuilt from the matched entry's identifier and full string,
            // prefix included, not from the part the regex tested.
            yield return Tuple.Create(VariableLink(nodePath, id, no, index, globl), $"{match.Identifier.Name}={match.String}");
        }
    }

    /// <summary>
    /// The link to a variable in the object (as the index knows it): a global is reached through
    /// the object alone, a local through the declarations of its node path (the procedure or
    /// trigger that declares it).
    /// </summary>
    private static Link VariableLink(NodePath nodePath, Identifier id, NavObject no, WorkspaceSymbolIndex index, bool globl)
    {
        // If the index does not know the object, an empty Guid is used as the qualifier so that a
        // link can still be built.
        var found = index.TryPickup(no.Reference);
        var qoref = found != null ? found.Value : new QualifiedObjectReference(Guid.Empty, no.Reference);
        var path = ImmutableArray.CreateBuilder<DeclarationReference>();
        // The path always begins at the object. A global needs nothing more.
        path.Add(DeclarationReference.NewObjectReference(qoref));
        if (!globl)
        {
            // Walks from the top of the node path downward, so the declarations are added
            // outermost first.
            foreach (var step in nodePath.Descend)
            {
                var declaration = step.TryDeclarationReference(index);
                // Steps with no declaration are skipped. Object references are skipped too, since
                // the object already heads the path.
                if (declaration != null && !declaration.Value.IsObjectReference)
                    path.Add(declaration.Value.Localize);
            }
        }
        // The plain variable link is made global with the object and the declaration path built
        // above.
        return Link.NewVariableLink(id).Globalize(qoref, FSharpOption<ImmutableArray<DeclarationReference>>.Some(path.ToImmutable()));
    }
}
