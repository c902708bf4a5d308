namespace Vallavan.Graph
{
    /// <summary>How a certainty is written: aligned words or percentages.</summary>
    public enum CertaintyStringKind { Aligned, PercentStyle }

    /// <summary>Whether a data operation surely happens, surely does not, or may happen.</summary>
    [Serializable]
    public readonly struct Certainty : IEquatable<Certainty>
    {
        public static class Tags
        {
            public const int False = 0;
            public const int Maybe = 1;
            public const int True = 2;
        }
        Certainty(int tag) { Tag = tag; }
        public int Tag { get; }
        public static Certainty True => new(Tags.True);
        public static Certainty False => new(Tags.False);
        public static Certainty Maybe => new(Tags.Maybe);
        public bool IsTrue => Tag == Tags.True;
        public bool IsFalse => Tag == Tags.False;
        public bool IsMaybe => Tag == Tags.Maybe;

        public string ToString(CertaintyStringKind kind) => kind switch
        {
            CertaintyStringKind.PercentStyle => Tag switch { Tags.True => "100%", Tags.False => "0%", _ => "50%" },
            _ => Tag switch { Tags.True => "true ", Tags.False => "false", _ => "maybe" },
        };
        public override string ToString() => Tag switch { Tags.True => "True", Tags.False => "False", _ => "Maybe" };
        public bool Equals(Certainty other) => Tag == other.Tag;
        public override bool Equals(object obj) => obj is Certainty c && Equals(c);
        public override int GetHashCode() => Tag;
    }

    /// <summary>The status of a code graph service changed.</summary>
    [Serializable]
    public sealed record CodeGraphStatusChangedEvent(CodeGraphStatus Status);

    /// <summary>A code graph service of the supervisor started, stopped or changed.</summary>
    [Serializable]
    public sealed record CodeGraphServiceSupervisorEvent(CodeGraphServiceId ServiceId, CodeGraphStatusChangedEvent Event);

    /// <summary>Options of the procedural graph server: the symbol index the graph is built from
    /// and the log it writes to.</summary>
    public sealed record ProceduralGraphServerOptions(Vallavan.Index.Symbol.WorkspaceSymbolIndex Symbols, Serilog.ILogger Logger);

    /// <summary>The identity of one code graph service (a fresh Ulid each time one is made).</summary>
    [Serializable]
    public sealed class CodeGraphServiceId : IEquatable<CodeGraphServiceId>
    {
        CodeGraphServiceId(Ulid item) { Item = item; }
        public Ulid Item { get; }
        public static CodeGraphServiceId NewCodeGraphServiceId(Ulid item) => new(item);
        public bool Equals(CodeGraphServiceId other) => other is not null && Item.Equals(other.Item);
        public override bool Equals(object obj) => obj is CodeGraphServiceId other && Equals(other);
        public override int GetHashCode() => Item.GetHashCode();
        public override string ToString() => Item.ToString();
    }
}

namespace Vallavan.Graph.Server
{
    /// <summary>A stored query of the graph server: its file and text, and the flow detail it
    /// needs, if any.</summary>
    [Serializable]
    public sealed record KnownQuery(string FileName, string Sparql, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Graph.CodeGraphDetail> RequiresFlowDetail);
}

namespace Vallavan.Graph.Sparql
{
    /// <summary>The results of a query as a stream in the requested format.</summary>
    public sealed record SparqlResultsStream(System.IO.Stream Stream);
}

