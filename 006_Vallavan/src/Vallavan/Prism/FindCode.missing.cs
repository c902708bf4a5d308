using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using NavObject = Vallavan.Syntax.AlObject;

namespace Vallavan.Prism;

// The code line search's fold over an object, the links it makes and the source it reads.
public static partial class FindCode
{
    /// <summary>
    /// The lines of an object that match the search's pattern, each as its link (the line in the
    /// declaration that holds it) and its text.
    /// </summary>
    public static FSharpList<Tuple<Link, string>> findCodeLinesInObject(ObjectIndexStore store, WorkspaceSymbolIndex index, Regex regex, ObjectReference oref)
    {
        var no = store.Load(oref);
        var sourceCache = new SourceCache(store);
        var source = sourceCache.Source(no.Reference);
        var found = FindCodeLinesForObject(no, sourceCache, regex, store, index)
            .Select(link => Tuple.Create(link, lineAt(source, link.Key != null ? link.Key.Value : 0)));
        return ListModule.OfSeq(found);
    }

    /// <summary>The text of the line that starts at (or holds) a position.</summary>
    internal static string lineAt(string source, int position)
    {
        if (position < 0 || position > source.Length) return "";
        var start = position == 0 ? 0 : source.LastIndexOf('\n', position - 1) + 1;
        var end = source.IndexOf('\n', position);
        return source.Substring(start, (end < 0 ? source.Length : end) - start).TrimEnd('\r');
    }

    /// <summary>
    /// Folds the object with the code line combiners, in the node paths of its declarations
    /// (starting from top, or from the object's own top path when none is given).
    /// </summary>
    internal static IEnumerable<Link> foldCodeLinesForObject(NavObject no, WorkspaceSymbolIndex index, Combiners<NodePath, IEnumerable<Link>> combiners, FSharpOption<NodePath> top)
    {
        var start = top != null ? top.Value : topPath(no, index);
        return global::Vallavan.Folder.Folder.FRecurse(no, start, NodePathContextBuilderModule.NodePathContextBuilder(index),
            RecursionControlModule.FullyRecursive, SystemFields.None, SeqModule.Empty<Link>(), combiners);
    }

    /// <summary>The path of the object itself: its module and symbol when the index holds it.</summary>
    static NodePath topPath(NavObject no, WorkspaceSymbolIndex index)
    {
        foreach (var symbol in index.Lookup(no.Reference))
            return NodePath.NewTop(new ObjectMetadataStep(index.ModuleId(symbol), symbol));
        return NodePath.Top;
    }

    /// <summary>
    /// The link to a code line: the line's start in the object, in the object (as the index knows
    /// it) with the declarations of the node path (the procedure or trigger that holds the line).
    /// </summary>
    internal static Link codeLineLink(NodePath nodePath, int lineStart, NavObject no, WorkspaceSymbolIndex index)
    {
        var found = index.TryPickup(no.Reference);
        var qoref = found != null ? found.Value : new QualifiedObjectReference(Guid.Empty, no.Reference);
        var path = ImmutableArray.CreateBuilder<DeclarationReference>();
        path.Add(DeclarationReference.NewObjectReference(qoref));
        foreach (var step in nodePath.Descend)
        {
            var declaration = step.TryDeclarationReference(index);
            if (declaration != null && !declaration.Value.IsObjectReference)
                path.Add(declaration.Value.Localize);
        }
        return Link.NewCodeLineLink(lineStart).Globalize(qoref, FSharpOption<ImmutableArray<DeclarationReference>>.Some(path.ToImmutable()));
    }

    /// <summary>
    /// Where an object's documentation section stands in its text (its file's text, up to the
    /// object's end): the BEGIN before its braces and the END. after them (the last block of the
    /// object's code, as C/AL text writes it). Empty when the object has none.
    /// </summary>
    internal static ImmutableArray<Position> findIdentifierListStartIndexes(this NavObject no, string source)
    {
        var end = lastLineStartingWith(source, "END.", Math.Min(source.Length, no.Position.StopIndex + 1));
        if (end < 0) return ImmutableArray<Position>.Empty;
        var close = lastLineStartingWith(source, "}", end);
        var open = close < 0 ? -1 : lastLineStartingWith(source, "{", close);
        var begin = open < 0 ? -1 : lastLineStartingWith(source, "BEGIN", open);
        // Only blank text may stand between BEGIN and the opening brace, and between the closing
        // brace and END.
        if (begin < 0 || !string.IsNullOrWhiteSpace(source.Substring(begin + 5, open - begin - 5))
            || !string.IsNullOrWhiteSpace(source.Substring(close + 1, end - close - 1)))
            return ImmutableArray<Position>.Empty;
        return ImmutableArray.Create(
            new Position(lineOf(source, begin), 0, begin, begin + 5),
            new Position(lineOf(source, end), 0, end, end + 4));
    }

    /// <summary>The index of the last word before limit that starts its line (after blanks), or -1.</summary>
    static int lastLineStartingWith(string source, string word, int limit)
    {
        for (var i = source.LastIndexOf(word, Math.Max(0, Math.Min(limit, source.Length) - 1), StringComparison.Ordinal);
             i >= 0;
             i = i == 0 ? -1 : source.LastIndexOf(word, i - 1, StringComparison.Ordinal))
        {
            var lineStart = source.LastIndexOf('\n', Math.Max(0, i - 1)) + 1;
            if (i == 0 || string.IsNullOrWhiteSpace(source.Substring(lineStart, i - lineStart)))
                return i;
        }
        return -1;
    }

    static int lineOf(string source, int index) => source.Take(index).Count(c => c == '\n');

    public partial class SourceCache
    {
        public SourceCache(ObjectStore store)
        {
            this.store = store;
        }

        public SourceCache(ObjectIndexStore store) : this(store.Objects)
        {
        }

        /// <summary>The object's source; the last object read is kept, so reading one object's
        /// declarations one after another reads its file once.</summary>
        public string Source(ObjectReference oref)
        {
            if (this.currentObjectReference == null || !this.currentObjectReference.Value.Equals(oref))
            {
                this.currentSource = this.store.Get(oref);
                this.currentObjectReference = FSharpOption<ObjectReference>.Some(oref);
            }
            return this.currentSource;
        }
    }
}
