namespace Vallavan.Prism;

using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

public sealed class CurrentObjectContext {
    internal FSharpOption<int> symbol;
    /// <summary>
    /// Every symbol added through SetSource is also registered, so an entry becomes stale only when
    /// its symbol leaves the registered set elsewhere.
    /// </summary>
    internal Dictionary<int, SourceFileInfo> sources = new Dictionary<int, SourceFileInfo>();
    internal HashSet<int> registered = new HashSet<int>();

    /// <summary>
    /// Associates an existing <see cref="SourceFileInfo"/> with the specified symbol and registers the symbol.
    /// </summary>
    /// <param name="sym">Must be an existing symbol. This method will not check that the symbol exists.</param>
    /// <param name="info">Must be an existing info. This method will not check that the info exists.</param>
    public void SetSource(int sym, SourceFileInfo info) {
        // Overwrites any earlier info for the same symbol; adding an already registered symbol
        // changes nothing.
        sources[sym] = info;
        registered.Add(sym);
    }

    /// <summary>
    /// Forgets the tracked sources whose symbols are no longer registered.
    /// </summary>
    public void RetireStaleSources() {
        // Keys are copied to an array first, because removing from the dictionary while
        // enumerating its Keys throws.
        int[] stale = sources.Keys.Where(sym => !registered.Contains(sym)).ToArray();
        foreach (int sym in stale) {
            sources.Remove(sym);
        }
    }

    public FSharpOption<SourceFileInfo> TrySource(int sym) {
        if (sources.TryGetValue(sym, out SourceFileInfo info)) {
            return FSharpOption<SourceFileInfo>.Some(info);
        }
        // Null is None for an unknown symbol.
        return null;
    }
}
