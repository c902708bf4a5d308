using System.Collections.Frozen;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using FlowDirection = Vallavan.License.FlowDirection;

namespace Vallavan.Services.WorkspaceQuery
{
    /// <summary>A finding about a declaration (its node in the code graph) made at a node of the
    /// flow it starts or is reached by.</summary>
    [Serializable]
    public sealed record NodeAnalysisResult(int DeclarationNode, DeclarationReference Declaration, int Node);

    /// <summary>A data operation (read, insert, modify, delete, rename) that a declaration's flow
    /// performs at a node, on the table with the symbol DiscoveryObjectSymbol.</summary>
    [Serializable]
    public sealed record RimdAnalysisResult(int DeclarationNode, DeclarationReference Declaration, int Node, int DiscoveryObjectSymbol, NodeLabel DiscoveryType);

    /// <summary>A place (node) of a declaration's flow that performs a data operation on a given
    /// table, and the operation (its label).</summary>
    [Serializable]
    public sealed record RimdingAnalysisResult(int Node, NodeLabel DispatchType);

    /// <summary>An insight of the static analysis of a declaration: its flow commits, operates on a
    /// table, is reached from a user action, or raises events.</summary>
    [Serializable]
    public abstract record StaticAnalysisResult
    {
        public static class Tags
        {
            public const int Commit = 0;
            public const int Rimd = 1;
            public const int UserAction = 2;
            public const int EventPublisher = 3;
        }

        public abstract int Tag { get; }
        /// <summary>The declaration the insight is about.</summary>
        public abstract DeclarationReference Declaration { get; }

        [Serializable]
        public sealed record Commit(NodeAnalysisResult Item) : StaticAnalysisResult
        {
            public override int Tag => Tags.Commit;
            public override DeclarationReference Declaration => Item.Declaration;
        }

        [Serializable]
        public sealed record Rimd(RimdAnalysisResult Item) : StaticAnalysisResult
        {
            public override int Tag => Tags.Rimd;
            public override DeclarationReference Declaration => Item.Declaration;
        }

        [Serializable]
        public sealed record UserAction(NodeAnalysisResult Item) : StaticAnalysisResult
        {
            public override int Tag => Tags.UserAction;
            public override DeclarationReference Declaration => Item.Declaration;
        }

        [Serializable]
        public sealed record EventPublisher(NodeAnalysisResult Item) : StaticAnalysisResult
        {
            public override int Tag => Tags.EventPublisher;
            public override DeclarationReference Declaration => Item.Declaration;
        }

        public static StaticAnalysisResult NewCommit(NodeAnalysisResult item) => new Commit(item);
        public static StaticAnalysisResult NewRimd(RimdAnalysisResult item) => new Rimd(item);
        public static StaticAnalysisResult NewUserAction(NodeAnalysisResult item) => new UserAction(item);
        public static StaticAnalysisResult NewEventPublisher(NodeAnalysisResult item) => new EventPublisher(item);

        /// <summary>The navigation key of the declaration the insight is about: its object and the
        /// kind and name of the declaration in it.</summary>
        public Vallavan.Semantics.NavigationKey NavigationKey(WorkspaceSymbolIndex symbols) => InsightsQuery.navigationKey(symbols, Declaration);
    }

    /// <summary>What the insights of an object are looked for in: the graph service and its
    /// index, the object's symbol and the symbols of the objects that extend it.</summary>
    [Serializable]
    public sealed record InsightsQueryOptions(
        ICodeGraphService Service,
        WorkspaceCodeGraphIndex Index,
        int ObjectSymbol,
        FrozenSet<int> ExtendedObjectSet,
        CancellationToken CancellationToken,
        Serilog.ILogger Logger);

    /// <summary>The insights of an object's procedures and triggers, found over the code graph.</summary>
    public static class InsightsQuery
    {
        /// <summary>The object's node and the declaration's node of a declaration known by its
        /// object's symbol and its place in the object (procedures first, then triggers).</summary>
        public static FSharpOption<Tuple<int, int>> tryDeclarationNodes(WorkspaceCodeGraphIndex index, (int, int) key) =>
            index.Graph is { } g && g.DeclarationNodes.TryGetValue(key, out var node) && g.ObjectNodes.TryGetValue(key.Item1, out var objectNode)
                ? FSharpOption<Tuple<int, int>>.Some(Tuple.Create(objectNode, node))
                : null;

        /// <summary>
        /// The insights of the declarations of the object and of the objects that extend it: each
        /// data operation on a table that a declaration's flow performs (one a place and table), the
        /// places of its flow that raise events, the user actions it is reached from, and the
        /// commits the service finds from it.
        /// </summary>
        public static FSharpAsync<ImmutableArray<StaticAnalysisResult>> findAsync(InsightsQueryOptions options) =>
            FSharpAsync.AwaitTask(Task.Run(() => FindAsync(options), options.CancellationToken));

        static async Task<ImmutableArray<StaticAnalysisResult>> FindAsync(InsightsQueryOptions options)
        {
            var results = ImmutableArray.CreateBuilder<StaticAnalysisResult>();
            var g = options.Index.Graph;
            if (g == null) return results.ToImmutable();
            var token = options.CancellationToken;
            var tables = g.ObjectNodes.ToDictionary(e => e.Value, e => e.Key);
            var declarations = g.DeclarationNodes
                .Where(e => e.Key.Symbol == options.ObjectSymbol || options.ExtendedObjectSet?.Contains(e.Key.Symbol) == true)
                .OrderBy(e => e.Key.Symbol == options.ObjectSymbol ? 0 : 1).ThenBy(e => e.Key.Symbol).ThenBy(e => e.Key.Local)
                .Select(e => e.Value);
            foreach (var d in declarations)
            {
                token.ThrowIfCancellationRequested();
                var declaration = g.Nodes[d].Declaration;
                foreach (var v in g.Reachable(d, FlowDirection.Forward, int.MaxValue).Prepend(d))
                {
                    var raisesEvents = false;
                    var seen = new HashSet<(int, NodeLabel)>();
                    foreach (var (target, label) in g.Out[v])
                    {
                        if (label.IsRIMD() && tables.TryGetValue(target, out var table) && g.Nodes[target].Parent != v && seen.Add((table, label)))
                            results.Add(StaticAnalysisResult.NewRimd(new RimdAnalysisResult(d, declaration, v, table, label)));
                        raisesEvents |= label.Equals(NodeLabel.TriggerEventSubscriber);
                    }
                    if (raisesEvents)
                        results.Add(StaticAnalysisResult.NewEventPublisher(new NodeAnalysisResult(d, declaration, v)));
                }
                foreach (var v in g.Reachable(d, FlowDirection.Backward, int.MaxValue).Prepend(d))
                    if (g.In[v].Any(e => e.Label.IsUserAction()))
                        results.Add(StaticAnalysisResult.NewUserAction(new NodeAnalysisResult(d, declaration, v)));
                if (options.Service != null)
                {
                    var commits = await FSharpAsync.StartAsTask(options.Service.FindCommitsAsync(d, FSharpOption<CancellationToken>.Some(token)), null, FSharpOption<CancellationToken>.Some(token));
                    await foreach (var c in commits.ReadAllAsync(token))
                        results.Add(StaticAnalysisResult.NewCommit(new NodeAnalysisResult(d, declaration, c)));
                }
            }
            options.Logger?.Debug("{Count} insights for object {Symbol}", results.Count, options.ObjectSymbol);
            return results.ToImmutable();
        }

        /// <summary>The places of the flow from a node (the node included) that perform data
        /// operations on the table with the given symbol, one a place and operation.</summary>
        public static FSharpAsync<ImmutableArray<RimdingAnalysisResult>> findRimdingAsync(WorkspaceCodeGraphIndex index, int origin, int tableSymbol) =>
            FSharpAsync.AwaitTask(Task.Run(() =>
            {
                var results = ImmutableArray.CreateBuilder<RimdingAnalysisResult>();
                if (index.Graph is not { } g || !g.ObjectNodes.TryGetValue(tableSymbol, out var table)) return results.ToImmutable();
                foreach (var v in g.Reachable(origin, FlowDirection.Forward, int.MaxValue).Prepend(origin))
                    foreach (var label in g.Out[v].Where(e => e.Target == table && e.Label.IsRIMD()).Select(e => e.Label).Distinct())
                        results.Add(new RimdingAnalysisResult(v, label));
                return results.ToImmutable();
            }));

        /// <summary>The navigation key of a declaration: its object, its kind and name, and for a
        /// procedure or trigger its place in the object.</summary>
        internal static Vallavan.Semantics.NavigationKey navigationKey(WorkspaceSymbolIndex symbols, DeclarationReference declaration)
        {
            switch (declaration)
            {
                case DeclarationReference.ObjectReference o:
                    return new Vallavan.Semantics.NavigationKey(o.Item, "Object");
                case DeclarationReference.ExternalReference e:
                    var (kind, id) = e.Item2 switch
                    {
                        DeclarationReference.ProcedureDeclarationReference p => ("Procedure", p.Item3),
                        DeclarationReference.TriggerDeclarationReference t => ("Trigger", t.Item),
                        DeclarationReference.FieldDeclarationReference f => ("Field", f.Item.Identifier),
                        DeclarationReference.KeyDeclarationReference k => ("Key", k.Item),
                        DeclarationReference.EnumValueDeclarationReference v => ("EnumValue", v.Item),
                        var other => (other.GetType().Name, Identifier.Of(other.ToString())),
                    };
                    var local = kind is "Procedure" or "Trigger" ? Link.PlaceIndex(symbols, e.Item1, kind, id) : -1;
                    return new Vallavan.Semantics.NavigationKey(e.Item1, kind) { LocalKey = local, Label = id.Name };
                default:
                    throw new ArgumentException("An insight is about a declaration of an object.", nameof(declaration));
            }
        }
    }

    /// <summary>Cycles in the call graph: a declaration whose flow comes back to itself.</summary>
    public static class CycleQuery
    {
        /// <summary>
        /// The shortest cycle through a declaration known by its object's symbol and its place in
        /// the object, as its nodes from the declaration on (one node: it calls itself); None when
        /// its flow does not come back to it. ValueNone when the index has no such declaration.
        /// </summary>
        public static FSharpValueOption<FSharpOption<FSharpList<int>>> tryKnown(WorkspaceCodeGraphIndex index, (int, int) key)
        {
            if (index.Graph is not { } g || !g.DeclarationNodes.TryGetValue(key, out var node))
                return FSharpValueOption<FSharpOption<FSharpList<int>>>.ValueNone;
            return FSharpValueOption<FSharpOption<FSharpList<int>>>.NewValueSome(index.Cycles.GetOrAdd(key, _ => ShortestCycle(g, node)));
        }

        static FSharpOption<FSharpList<int>> ShortestCycle(ProceduralGraph g, int origin)
        {
            var previous = new Dictionary<int, int> { [origin] = -1 };
            var queue = new Queue<int>();
            queue.Enqueue(origin);
            while (queue.Count > 0)
            {
                var n = queue.Dequeue();
                foreach (var m in g.Next(n, FlowDirection.Forward))
                {
                    if (m == origin)
                    {
                        var cycle = FSharpList<int>.Empty;
                        for (var k = n; k >= 0; k = previous[k]) cycle = FSharpList<int>.Cons(k, cycle);
                        return FSharpOption<FSharpList<int>>.Some(cycle);
                    }
                    if (previous.TryAdd(m, n)) queue.Enqueue(m);
                }
            }
            return null;
        }

        /// <summary>
        /// The place where a procedure calls itself directly: a link to the procedure at the line of
        /// its first such call; None when it does not, or the declaration is not a procedure.
        /// </summary>
        public static FSharpFunc<CancellationToken, Task<FSharpOption<Link>>> tryFindSelfCallAsync(WorkspaceSymbolIndex symbols, DeclarationReference declaration, object queryContext) =>
            FSharpFunc<CancellationToken, Task<FSharpOption<Link>>>.FromConverter(ct => Task.Run(() => FindSelfCall(symbols, declaration, ct), ct));

        static FSharpOption<Link> FindSelfCall(WorkspaceSymbolIndex symbols, DeclarationReference declaration, CancellationToken ct)
        {
            if (declaration is not DeclarationReference.ExternalReference { Item2: DeclarationReference.ProcedureDeclarationReference p } e) return null;
            if (symbols.TryContextFreeObjectSymbol(e.Item1) is not { IsSome: true } s) return null;
            var name = p.Item3.Name;
            foreach (var procedure in symbols.Object(s.Item).Procedures)
            {
                ct.ThrowIfCancellationRequested();
                if (!string.Equals(procedure.Name, name, StringComparison.OrdinalIgnoreCase) || procedure.Node.Item2 == null) continue;
                foreach (var call in ProceduralGraph.Calls(procedure.Node.Item2.Value.Item2))
                    if (call.Item1 is Expression.Identifier id && string.Equals(id.Item.Name, name, StringComparison.OrdinalIgnoreCase))
                        return FSharpOption<Link>.Some(Link.NewExternalReferenceLink(new LinkInfo(e.Item1,
                            Link.NewProcedureLink(procedure.Node.Item1.Item3, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None),
                            ImmutableArray.Create(declaration), LinkView.Current, false,
                            FSharpValueOption<int>.NewValueSome(id.Item.Position.Line), false, FSharpValueOption<string>.ValueNone)));
            }
            return null;
        }
    }
}
