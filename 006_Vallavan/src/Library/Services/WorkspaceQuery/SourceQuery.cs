// The WPF app's own library: the element a prism path names and its source text (the search
// palette's preview of a hit).
using System;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Semantics.PrismPath;
using PrismPath = Vallavan.Syntax.PrismPath.PrismPath;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>What a prism path names in the symbol index: an object alone (its symbol) or a
/// declaration in one.</summary>
public abstract class PrismPathLookupResult
{
    public sealed class Object : PrismPathLookupResult
    {
        public Object(int item) { Item = item; }
        public int Item { get; }
    }

    public sealed class Declaration : PrismPathLookupResult
    {
        public Declaration(DeclarationReference item) { Item = item; }
        public DeclarationReference Item { get; }
    }
}

public static class PrismPathIndexLookup
{
    /// <summary>
    /// The object or declaration a path names; Error (why) when the path is no path, or names
    /// nothing or more than one element.
    /// </summary>
    public static FSharpResult<PrismPathLookupResult, string> lookupPrismPath(PrismPath path, WorkspaceSymbolIndex symbols, ObjectIndexStore store)
    {
        var resolved = PrismPathResolution.resolve(path, store, symbols);
        if (resolved.IsError)
            return FSharpResult<PrismPathLookupResult, string>.NewError(resolved.ErrorValue.ToString());
        if (resolved.ResultValue != null)
            return FSharpResult<PrismPathLookupResult, string>.NewOk(new PrismPathLookupResult.Declaration(resolved.ResultValue.Value));
        var objects = (symbols ?? store?.ctx)?.Lookup(PrismPathResolution.tryObjectReference(path).Value).ToList();
        return objects is { Count: 1 }
            ? FSharpResult<PrismPathLookupResult, string>.NewOk(new PrismPathLookupResult.Object(objects[0]))
            : FSharpResult<PrismPathLookupResult, string>.NewError(objects is { Count: > 1 } ? PrismPathResolutionError.Ambiguous.ToString() : PrismPathResolutionError.NotFound.ToString());
    }
}

/// <summary>The source an element's lookup gives: the text (from the element's first line on, or
/// the whole object's) and where the element starts and its object ends in the object's file.</summary>
public sealed class SourceQueryResult
{
    public SourceQueryResult(int objectSymbol, string source, Tuple<int, int> declarationRange)
    {
        ObjectSymbol = objectSymbol;
        Source = source;
        DeclarationRange = declarationRange;
    }

    public int ObjectSymbol { get; }
    public string Source { get; }
    public Tuple<int, int> DeclarationRange { get; }
}

public static class SourceQuery
{
    /// <summary>
    /// Loads the source of the element a path names: its object's file is read and the text runs
    /// from the start of the line the element's name is on to the end of the object (the whole
    /// object's text when wholeObject is set). Error (why) when the path resolves to nothing or the
    /// file cannot be read.
    /// </summary>
    public static FSharpAsync<FSharpResult<SourceQueryResult, string>> lookUpSourceCode(PrismPath path, WorkspaceSymbolIndex symbols, bool wholeObject) =>
        FSharpAsync.AwaitTask(lookUpSourceCodeAsync(path, symbols, wholeObject));

    static async System.Threading.Tasks.Task<FSharpResult<SourceQueryResult, string>> lookUpSourceCodeAsync(PrismPath path, WorkspaceSymbolIndex symbols, bool wholeObject)
    {
        var lookup = PrismPathIndexLookup.lookupPrismPath(path, symbols, null);
        if (lookup.IsError)
            return FSharpResult<SourceQueryResult, string>.NewError(lookup.ErrorValue);
        int objectSymbol;
        FSharpValueOption<int> localKey = FSharpValueOption<int>.ValueNone;
        switch (lookup.ResultValue)
        {
            case PrismPathLookupResult.Declaration declaration:
                var symbol = declaration.Item.TryObjectSymbol(symbols);
                if (symbol.IsNone)
                    return FSharpResult<SourceQueryResult, string>.NewError($"The object of {path} is not in the workspace");
                objectSymbol = symbol.Value;
                localKey = declaration.Item.TryLocalKey;
                break;
            case PrismPathLookupResult.Object o:
                objectSymbol = o.Item;
                break;
            default:
                return FSharpResult<SourceQueryResult, string>.NewError($"{path} names nothing");
        }
        var loaded = await CodeColoring.loadObjectAsync(symbols, objectSymbol).ConfigureAwait(false);
        if (loaded.IsError)
            return FSharpResult<SourceQueryResult, string>.NewError(loaded.ErrorValue);
        var loadedObject = loaded.ResultValue;
        var text = loadedObject.Source;
        int objectStart = Math.Clamp(loadedObject.Position?.StartIndex ?? 0, 0, text.Length);
        int objectStop = loadedObject.Position is { } p && p.StopIndex >= objectStart && p.StopIndex < text.Length ? p.StopIndex + 1 : text.Length;
        int at = localKey.IsSome ? Math.Clamp(localKey.Value, objectStart, objectStop) : objectStart;
        int start = at == 0 ? 0 : text.LastIndexOf('\n', at - 1) + 1;
        var source = wholeObject ? text.Substring(objectStart, objectStop - objectStart) : text.Substring(start, objectStop - start);
        return FSharpResult<SourceQueryResult, string>.NewOk(new SourceQueryResult(objectSymbol, source, Tuple.Create(start, objectStop)));
    }
}
