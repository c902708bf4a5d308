using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index
{
    /// <summary>The events a table raises for its database triggers.</summary>
    public enum DatabaseTriggerEvent
    {
        OnBeforeInsertEvent, OnAfterInsertEvent,
        OnBeforeModifyEvent, OnAfterModifyEvent,
        OnBeforeDeleteEvent, OnAfterDeleteEvent,
        OnBeforeRenameEvent, OnAfterRenameEvent,
        OnBeforeValidateEvent, OnAfterValidateEvent,
    }

    /// <summary>The events a page raises for its triggers.</summary>
    public enum PageTriggerEvent
    {
        OnOpenPage, OnClosePage,
        OnAfterGetRecord, OnAfterGetCurrRecord,
        OnBeforeValidateEvent, OnAfterValidateEvent,
        OnBeforeActionEvent, OnAfterActionEvent,
    }

    public static class TriggerEventExtensions
    {
        /// <summary>The event's name as an event subscriber writes it.</summary>
        public static string getText(this DatabaseTriggerEvent e) => e.ToString();
        public static string getText(this PageTriggerEvent e) => e.ToString().EndsWith("Event") ? e.ToString() : e + "Event";
    }

    public abstract partial class EventPublisherDescriptor
    {
        /// <summary>What an attribute declares, when it declares an event publisher.</summary>
        public static FSharpOption<EventPublisherDescriptor> OfAnnotation(Annotation annotation)
        {
            bool Arg(int i) => annotation.Arguments.Skip(i).FirstOrDefault() is Expression.Boolean b && b.Item1;
            EventPublisherDescriptor d = annotation.Identifier.Name.ToLowerInvariant() switch
            {
                "businessevent" => NewBusinessEvent(new BusinessEventAnnotation(Arg(0), Arg(1))),
                "externalbusinessevent" => NewExternalBusinessEvent(new ExternalBusinessEventAnnotation(
                    annotation.Arguments.FirstOrDefault() is Expression.String s ? s.Item1 : "", Arg(5))),
                "integrationevent" => NewIntegrationEvent(new IntegrationEventAnnotation(Arg(0), Arg(1))),
                "internalevent" => NewInternalEvent(new InternalEventAnnotation(Arg(0), Arg(1))),
                _ => null,
            };
            return d == null ? null : FSharpOption<EventPublisherDescriptor>.Some(d);
        }
    }

    /// <summary>A dependency of an object on another, with the kinds of dependency between them.</summary>
    [Serializable]
    public sealed record AggregateObjectGraphDependency(ObjectGraphNode Node, ImmutableHashSet<ObjectDependencyKind> Kinds);

    /// <summary>How an object depends on another: the kind, and whether only symbols show it.</summary>
    public enum ObjectDependencyType { Syntactic, Symbolic }

    /// <summary>Where the index's dump is written.</summary>
    [Serializable]
    public sealed record WorkspaceSymbolIndexDumpInfo(string OutputDirectory, string WorkspacePath)
    {
        public const string DefaultOutputDirectoryName = "WorkspaceSymbolIndexDump";
    }
}

namespace Vallavan.Syntax
{
    /// <summary>The arguments of [BusinessEvent(IncludeSender, IsolatedEvent)].</summary>
    [Serializable]
    public sealed partial record BusinessEventAnnotation(bool IncludeSender, bool Isolated);
    /// <summary>The arguments of [IntegrationEvent(IncludeSender, GlobalVarAccess)].</summary>
    [Serializable]
    public sealed partial record IntegrationEventAnnotation(bool IncludeSender, bool GlobalVarAccess);
    /// <summary>The arguments of [InternalEvent(IncludeSender, IsolatedEvent)].</summary>
    [Serializable]
    public sealed partial record InternalEventAnnotation(bool IncludeSender, bool Isolated);
    /// <summary>The arguments of [ExternalBusinessEvent(Name, ..., Isolated)].</summary>
    [Serializable]
    public sealed partial record ExternalBusinessEventAnnotation(string Name, bool Isolated)
    {
        public bool IncludeSender => false;
    }
}

namespace Vallavan.Index.Symbol
{
    /// <summary>
    /// The dependencies between objects: for each node and kind, the nodes it uses (targets) and
    /// the nodes that use it (sources).
    /// </summary>
    [Serializable]
    public sealed class ObjectDependencyGraph
    {
        readonly ImmutableDictionary<(ObjectGraphNode, ObjectDependencyKind), ImmutableArray<ObjectGraphNode>> targets;
        readonly ImmutableDictionary<(ObjectGraphNode, ObjectDependencyKind), ImmutableArray<ObjectGraphNode>> sources;

        internal ObjectDependencyGraph(
            ImmutableDictionary<(ObjectGraphNode, ObjectDependencyKind), ImmutableArray<ObjectGraphNode>> targets,
            ImmutableDictionary<(ObjectGraphNode, ObjectDependencyKind), ImmutableArray<ObjectGraphNode>> sources)
        {
            this.targets = targets;
            this.sources = sources;
        }

        public static ObjectDependencyGraph Empty { get; } = new ObjectDependencyGraphBuilder().ToImmutable();

        static ObjectGraphNode N(int symbol) => ObjectGraphNode.NewSymbolic(symbol);

        public IEnumerable<ObjectGraphNode> GetTargetsSeq(ObjectGraphNode node, ObjectDependencyKind kind) =>
            targets.TryGetValue((node, kind), out var t) ? t : Enumerable.Empty<ObjectGraphNode>();
        public IEnumerable<ObjectGraphNode> GetSourcesSeq(ObjectGraphNode node, ObjectDependencyKind kind) =>
            sources.TryGetValue((node, kind), out var s) ? s : Enumerable.Empty<ObjectGraphNode>();
        public IEnumerable<int> GetTargetsSeq(int node, ObjectDependencyKind kind) => Symbols(GetTargetsSeq(N(node), kind));
        public IEnumerable<int> GetSourcesSeq(int node, ObjectDependencyKind kind) => Symbols(GetSourcesSeq(N(node), kind));

        static IEnumerable<int> Symbols(IEnumerable<ObjectGraphNode> nodes) =>
            nodes.OfType<ObjectGraphNode.Symbolic>().Select(s => s.Item);

        IEnumerable<ObjectDependencyKind> Kinds(FSharpOption<ObjectDependencyKind> kind) =>
            kind != null ? new[] { kind.Value } : Enum.GetValues<ObjectDependencyKind>();

        /// <summary>The objects that use a node (by a kind, or by any kind).</summary>
        public IEnumerable<int> UsagesAsSymbols(ObjectGraphNode node, FSharpOption<ObjectDependencyKind> kind) =>
            Kinds(kind).SelectMany(k => Symbols(GetSourcesSeq(node, k))).Distinct();
        public IEnumerable<int> UsagesAsSymbols(int node, FSharpOption<ObjectDependencyKind> kind) => UsagesAsSymbols(N(node), kind);

        /// <summary>The nodes an object uses (by a kind, or by any kind).</summary>
        public IEnumerable<ObjectGraphNode> UsingsAsNodes(ObjectGraphNode node, FSharpOption<ObjectDependencyKind> kind) =>
            Kinds(kind).SelectMany(k => GetTargetsSeq(node, k)).Distinct();
        public IEnumerable<ObjectGraphNode> UsingsAsNodes(int node, FSharpOption<ObjectDependencyKind> kind) => UsingsAsNodes(N(node), kind);

        public bool Contains(ObjectGraphNode source, ObjectDependencyKind kind, ObjectGraphNode target) =>
            GetTargetsSeq(source, kind).Contains(target);
        public bool Contains(int source, ObjectDependencyKind kind, ObjectGraphNode target) => Contains(N(source), kind, target);
        public bool Contains(ObjectGraphNode source, ObjectDependencyKind kind, int target) => Contains(source, kind, N(target));

        /// <summary>The number of dependencies of a node, inbound and/or outbound, over the kinds
        /// that are active.</summary>
        public int DependencyCount(ObjectGraphNode node, bool inbound, bool outbound, FSharpFunc<ObjectDependencyKind, bool> isActive) =>
            Enum.GetValues<ObjectDependencyKind>().Where(k => isActive == null || isActive.Invoke(k))
                .Sum(k => (inbound ? GetSourcesSeq(node, k).Count() : 0) + (outbound ? GetTargetsSeq(node, k).Count() : 0));
        public int DependencyCount(ObjectGraphNode node, bool inbound, bool outbound, Func<ObjectDependencyKind, bool> isActive) =>
            DependencyCount(node, inbound, outbound, isActive == null ? null : FuncConvert.FromFunc(isActive));

        public IEnumerable<(ObjectGraphNode Source, ObjectDependencyKind Kind, ObjectGraphNode Target)> Edges =>
            targets.SelectMany(kv => kv.Value.Select(t => (kv.Key.Item1, kv.Key.Item2, t)));
    }

    /// <summary>Collects dependencies and freezes them into an <see cref="ObjectDependencyGraph"/>.</summary>
    public sealed class ObjectDependencyGraphBuilder
    {
        readonly Dictionary<(ObjectGraphNode, ObjectDependencyKind), List<ObjectGraphNode>> targets = new();
        readonly Dictionary<(ObjectGraphNode, ObjectDependencyKind), List<ObjectGraphNode>> sources = new();

        /// <summary>Adds an edge; an edge that is already there is not added twice.</summary>
        public bool Add(ObjectGraphNode source, ObjectDependencyKind kind, ObjectGraphNode target)
        {
            if (!targets.TryGetValue((source, kind), out var t)) targets[(source, kind)] = t = new List<ObjectGraphNode>();
            if (t.Contains(target)) return false;
            t.Add(target);
            if (!sources.TryGetValue((target, kind), out var s)) sources[(target, kind)] = s = new List<ObjectGraphNode>();
            s.Add(source);
            return true;
        }

        public ObjectDependencyGraph ToImmutable() => new ObjectDependencyGraph(
            targets.ToImmutableDictionary(kv => kv.Key, kv => kv.Value.ToImmutableArray()),
            sources.ToImmutableDictionary(kv => kv.Key, kv => kv.Value.ToImmutableArray()));
    }
}
