// The WPF app's own library: coloring an object's source. Here beside the app because
// the objects and their files are the language model's.
using System;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>Coloring the source of the workspace's objects.</summary>
public static partial class CodeColoring
{
    /// <summary>
    /// An object's source as it was read: the text of the file that holds it, where each line of
    /// that text starts, and where the object stands in it (Position: offsets and line).
    /// </summary>
    [Serializable]
    public sealed class LoadedObject
    {
        public LoadedObject(int symbol, FilePath path, string source, Vallavan.Syntax.Position position)
        {
            this.Symbol = symbol;
            this.Path = path;
            this.Source = source;
            this.Position = position;
            this.LineStarts = LexicalColoring.lineStarts(source);
        }

        public int Symbol { get; }

        public FilePath Path { get; }

        public string Source { get; }

        public int[] LineStarts { get; }

        public Vallavan.Syntax.Position Position { get; }

        public override string ToString() => this.Path.ToString();
    }

    /// <summary>
    /// Reads the file an object was parsed from. Error (a message) when the object has no source
    /// file (it is known by its symbols only) or the file cannot be read.
    /// </summary>
    public static FSharpAsync<FSharpResult<LoadedObject, string>> loadObject(WorkspaceSymbolIndex symbols, int objectSymbol) =>
        FSharpAsync.AwaitTask(loadObjectAsync(symbols, objectSymbol));

    internal static async System.Threading.Tasks.Task<FSharpResult<LoadedObject, string>> loadObjectAsync(WorkspaceSymbolIndex symbols, int objectSymbol)
    {
        var node = symbols.Object(objectSymbol);
        var path = node.CompilationUnit?.Filestamp?.Path;
        if (path is null || path.IsEmpty || !File.Exists(path.Value))
            return FSharpResult<LoadedObject, string>.NewError($"The source of {node.Name} is not available");
        try
        {
            var source = await File.ReadAllTextAsync(path.Value).ConfigureAwait(false);
            return FSharpResult<LoadedObject, string>.NewOk(new LoadedObject(objectSymbol, path, source, node.Position));
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            return FSharpResult<LoadedObject, string>.NewError($"The source of {node.Name} cannot be read: {e.Message}");
        }
    }

    /// <summary>The preprocessor symbols of the module the object belongs to.</summary>
    public static PreprocessorState preprocessorState(WorkspaceSymbolIndex symbols, LoadedObject loaded)
    {
        var module = symbols.TryGetModule(symbols.ModuleId(loaded.Symbol));
        return module is null
            ? PreprocessorState.Empty
            : PreprocessorState.Of(module.Value.PreprocessorSymbols.Select(symbol => symbol.Item));
    }

    /// <summary>
    /// The spans of a snippet cut out of a source: the snippet starts at the offset start, and
    /// removed[i] columns were taken off the front of its line i (its indentation). Spans are moved
    /// to the snippet's lines and columns; parts before the cut or past the snippet's lines are
    /// dropped.
    /// </summary>
    public static CodeSpan[] previewSpans(int[] lineStarts, int start, int[] removed, CodeSpan[] spans)
    {
        var index = Array.BinarySearch(lineStarts, start);
        var startLine = index >= 0 ? index : ~index - 1;
        var startColumn = start - lineStarts[Math.Max(startLine, 0)];
        var result = new System.Collections.Generic.List<CodeSpan>();
        foreach (var span in spans)
        {
            var line = span.Line - startLine;
            if (line < 0 || line >= removed.Length)
                continue;
            var cut = removed[line] + (line == 0 ? startColumn : 0);
            var column = span.Column - cut;
            var length = span.Length;
            if (column < 0)
            {
                length += column;
                column = 0;
            }
            if (length > 0)
                result.Add(new CodeSpan(line, column, length, span.Kind));
        }
        return result.ToArray();
    }
}
