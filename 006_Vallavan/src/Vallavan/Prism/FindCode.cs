/*
 * Searches an object's source for lines that match a regular expression and returns each matching
 * line as a link. Matches in the identifier list come first. Matches inside code bodies follow;
 * they are found by folding the object's syntax with a combiner set whose results are link
 * sequences, joined by appending. One code combiner is replaced: it cuts the body out of the
 * object's source by its positions and scans that text line by line. SourceCache holds the store
 * and source state that is passed in, and CodeSearch pairs a line pattern with an object-scope
 * predicate.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Immutable;
using CodeFragment = Vallavan.Prism.ViewModel.CodeFormatter.CodeFragment;
using NavObject = Vallavan.Syntax.AlObject;

namespace Vallavan.Prism;

[AutoOpen]
public static partial class FindCode
{
    public static IEnumerable<Link> FindCodeLinesForObject(NavObject no, FindCode.SourceCache sourceCache, Regex regex, ObjectIndexStore store, WorkspaceSymbolIndex index)
    {
        // The defaults take an empty link sequence as the neutral result and append as the join,
        // so every node left to a default passes on its children's links in order.
        var superCombiner = SuperCombiner.Defaults<NodePath, IEnumerable<Link>>(
            SeqModule.Empty<Link>(),
            (first, second) => SeqModule.Append(first, second));
        var codeCombiners = superCombiner.CodeCombiners;
        // Every group is copied from the defaults, and inside the code group only the lambda below
        // replaces a default slot.
        var combiners = new Combiners<NodePath, IEnumerable<Link>>(
            superCombiner.StmtCombiners,
            superCombiner.ExpCombiners,
            new CodeCombiners<NodePath, IEnumerable<Link>>(
                codeCombiners.fVariableDeclarationEmpty,
                codeCombiners.fVariableDeclarationSequence,
                codeCombiners.fVariableDeclaration,
                codeCombiners.fVariableDeclarations,
                codeCombiners.fVariableDeclarationsList,
                codeCombiners.fParameterDeclarationEmpty,
                codeCombiners.fParameterDeclarationSequence,
                codeCombiners.fParameterDeclaration,
                FuncConvert.FromFunc<NodePath, FSharpOption<Folded<VariableDeclarations, IEnumerable<Link>>>, Folded<Statement, IEnumerable<Link>>, ImmutableArray<Position>, IEnumerable<Link>>(
                    (nodePath, _, stmt, positions) =>
                    {
                        var source = sourceCache.Source(no.Reference);
                        // The fragment is cut from the whole object source, so its range counts
                        // from the start of that source.
                        var codeFragment = CodeFragment.OfBody(source, bodyMarkers(positions));
                        return findCodeFragmentsLinesInStatement(no, nodePath, codeFragment, regex, index);
                    }),
                codeCombiners.fReturnType,
                codeCombiners.fProcedureHeader,
                codeCombiners.fProcedureDeclarationEmpty,
                codeCombiners.fProcedureDeclarationSequence,
                codeCombiners.fProcedureDeclaration,
                codeCombiners.fEventHeader,
                codeCombiners.fEventDeclarationEmpty,
                codeCombiners.fEventDeclarationSequence,
                codeCombiners.fEventDeclaration,
                codeCombiners.fCode,
                codeCombiners.fTypeDotNet,
                codeCombiners.fTypeOption,
                codeCombiners.fOptionValue,
                codeCombiners.fOptionValues,
                codeCombiners.fTypeArray,
                codeCombiners.fTypeDictionary,
                codeCombiners.fTypeList,
                codeCombiners.fTypeDefault,
                codeCombiners.fAnnotation,
                codeCombiners.fAnnotations),
            superCombiner.PropertyCombiners,
            superCombiner.PageCombiners,
            superCombiner.ReportCombiners,
            superCombiner.TableCombiners,
            superCombiner.QueryCombiners,
            superCombiner.XmlPortCombiners,
            superCombiner.EnumCombiners,
            superCombiner.DotNetCombiners,
            superCombiner.ObjectCombiners);
        return findCodeLines(no, sourceCache, regex, index, combiners);
    }

    /// <summary>
    /// Iterates lazily, so no source is read until the caller enumerates; documentation-trigger
    /// links always come before folded code links.
    /// </summary>
    private static IEnumerable<Link> findCodeLines(NavObject no, SourceCache sourceCache, Regex regex,
        WorkspaceSymbolIndex index, Combiners<NodePath, IEnumerable<Link>> combiners)
    {
        foreach (var link in FindDocumentationTriggersLinesForObject(sourceCache, regex, no))
        {
            yield return link;
        }

        foreach (var link in foldCodeLinesForObject(no, index, combiners, null))
        {
            yield return link;
        }
    }


    /// <summary>
    /// Each line is tested on its own, so a match spanning two lines is never found and a line with
    /// several matches yields one link.
    /// </summary>
    private static IEnumerable<Link> findCodeFragmentsLinesInStatement(NavObject no, NodePath nodePath,
        CodeFragment codeFragment, Regex regex, WorkspaceSymbolIndex index)
    {
        foreach (var fragmLine in codeFragment.Lines)
        {
            if (regex.IsMatch(fragmLine.Text))
            {
                // Each match is a code line link keyed by the line's start in the object's source
                // (the fragment's lines count from the fragment's start).
                var lineStart = codeFragment.Range.StartIndex + fragmLine.StartIndex;
                yield return codeLineLink(nodePath, lineStart, no, index);
            }
        }
    }


    /// <summary>
    /// Yields nothing when no identifier-list start indexes are found; otherwise the matching lines
    /// of that fragment become links.
    /// </summary>
    internal static IEnumerable<Link> FindDocumentationTriggersLinesForObject(SourceCache sourceCache, Regex regex, NavObject no)
    {
        var source = sourceCache.Source(no.Reference);
        var p = no.findIdentifierListStartIndexes(source);
        if (p.Any())
        {
            var cf = CodeFragment.OfBody(source, p);
            var lines = cf.Lines.ToList();
            //remove '{}' first and last lines
            foreach (var fragmLine in
                     lines.Skip(1).Take(lines.Count - 2))
            {
                if (regex.IsMatch(fragmLine.Text))
                {
                    var documentationTriggerLink = Link.NewDocumentationTriggerLink(cf.Range.StartIndex + fragmLine.StartIndex);
                    // The link is globalized against this object's reference, with that same
                    // reference as the only declaration reference.
                    var qoref = new QualifiedObjectReference(Guid.Empty, no.Reference);
                    yield return documentationTriggerLink.Globalize(qoref,
                        FSharpOption<ImmutableArray<DeclarationReference>>.Some(ImmutableArray.Create(DeclarationReference.NewObjectReference(qoref))));
                }
            }
        }
    }


    [Serializable]
    public partial class SourceCache
    {
        internal ObjectStore store;
        internal FSharpOption<ObjectReference> currentObjectReference;
        internal string currentSource;
    }

    [Serializable]
    public sealed class CodeSearch
    {
        internal string linePattern;

        /// <summary>
        /// DynamicDependency tells the trimmer to keep CodeSearch's public and non-public fields
        /// and properties whenever this constructor is kept. The tuple assignment stores both
        /// arguments as given.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.DynamicDependency(
             DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
                                                | DynamicallyAccessedMemberTypes.PublicProperties |
                                                DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CodeSearch))]
        public CodeSearch(string linePattern, FSharpFunc<ObjectReference, bool> objectScope) =>
            (this.linePattern, this.objectScope) = (linePattern, objectScope);

        public string LinePattern
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this.linePattern;
            }
        }

        /// <summary>
        /// A predicate over object references, stored unchanged from the constructor.
        /// </summary>
        internal FSharpFunc<ObjectReference, bool> objectScope;

        public FSharpFunc<ObjectReference, bool> ObjectScope
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this.objectScope;
            }
        }

        /// <summary>
        /// Lists the record's properties by name.
        /// </summary>
        public override string ToString()
        {
            // A pattern "foo" gives "CodeSearch { LinePattern = foo; ObjectScope = " followed by
            // the predicate's own ToString text and " }".
            return "CodeSearch { LinePattern = " + LinePattern
                + "; ObjectScope = " + ObjectScope + " }";
        }
    }
}
