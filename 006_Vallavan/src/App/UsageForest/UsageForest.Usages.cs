using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;

namespace Vallavan.Prism;

public static partial class UsageForest
{
    /// <summary>
    /// A usage's place in the usages tree, from the root: the object it is in, the declaration it
    /// stands in (the last step of the link's declaration path, its resolution, when the path
    /// goes past the object) and the usage itself (its line). A link to a whole object is the
    /// object's node alone.
    /// </summary>
    public static ImmutableArray<Key> PathOf(WorkspaceSymbolIndex symbols, Link usage)
    {
        var objectSymbol = usage.ContextFreeObjectSymbol(symbols);
        var path = ImmutableArray.CreateBuilder<Key>();
        path.Add(Key.NewObject(objectSymbol));
        if (usage is Link.ExternalReferenceLink reference)
        {
            var declarations = reference.Item.Resolution;
            if (declarations.Length > 1 && declarations[declarations.Length - 1].TryLocalKey is { IsSome: true } declaration)
                path.Add(Key.NewLocal(objectSymbol, declaration.Value));
            if (usage.Key != null)
                path.Add(Key.NewLocal(objectSymbol, usage.LocalKey));
        }
        return path.ToImmutable();
    }

    /// <summary>
    /// The usages grouped into trees by their paths: each object above the declarations its
    /// usages stand in, each declaration above its usages' lines; usages on one line are one
    /// node. Roots and siblings come in key order (objects by symbol, places by position).
    /// </summary>
    public static Forest<Key, Key> Group(WorkspaceSymbolIndex symbols, IEnumerable<Link> usages) =>
        Group(usages.Select(usage => PathOf(symbols, usage)));

    /// <summary>The same grouping of usages whose paths (PathOf) are already known.</summary>
    public static Forest<Key, Key> Group(IEnumerable<ImmutableArray<Key>> usagePaths)
    {
        var forest = new Forest<Key, Key>(key => key);
        var paths = usagePaths.ToList();
        paths.Sort((a, b) =>
        {
            for (var i = 0; i < Math.Min(a.Length, b.Length); i++)
                if (a[i].CompareTo(b[i]) is var order && order != 0)
                    return order;
            return a.Length.CompareTo(b.Length);
        });
        foreach (var path in paths)
            for (var i = 0; i < path.Length; i++)
                forest.Add(i == 0 ? FSharpValueOption<Key>.ValueNone : FSharpValueOption<Key>.NewValueSome(path[i - 1]), path[i]);
        return forest;
    }
}
