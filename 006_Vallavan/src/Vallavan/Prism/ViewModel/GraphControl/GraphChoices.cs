using System;

namespace Vallavan.Prism.ViewModel.GraphControl;

/// <summary>A payload-free union of a graph screen: its cases are shared instances told apart by
/// their tag.</summary>
[Serializable]
public abstract class GraphChoice<TSelf> : IEquatable<TSelf> where TSelf : GraphChoice<TSelf>
{
    private protected GraphChoice(int tag) { Tag = tag; }
    public int Tag { get; }
    public bool Equals(TSelf other) => other is not null && other.Tag == Tag;
    public override bool Equals(object obj) => obj is TSelf other && Equals(other);
    public override int GetHashCode() => Tag;
}

/// <summary>Which way a relation is followed from a node: its incoming or its outgoing edges.</summary>
[Serializable]
public sealed class DirectionChoice : GraphChoice<DirectionChoice>
{
    public static class Tags { public const int In = 0; public const int Out = 1; }
    DirectionChoice(int tag) : base(tag) { }
    public static DirectionChoice In { get; } = new(Tags.In);
    public static DirectionChoice Out { get; } = new(Tags.Out);
    public bool IsIn => Tag == Tags.In;
    public bool IsOut => Tag == Tags.Out;
    public override string ToString() => IsIn ? "In" : "Out";
}

/// <summary>Whether a node of the graph is selected.</summary>
[Serializable]
public sealed class SelectionChoice : GraphChoice<SelectionChoice>
{
    public static class Tags { public const int Selected = 0; public const int Unselected = 1; }
    SelectionChoice(int tag) : base(tag) { }
    public static SelectionChoice Selected { get; } = new(Tags.Selected);
    public static SelectionChoice Unselected { get; } = new(Tags.Unselected);
    public override string ToString() => Tag == Tags.Selected ? "Selected" : "Unselected";
}

/// <summary>Whether an object is shown in the graph or was taken out of it.</summary>
[Serializable]
public sealed class InclusionChoice : GraphChoice<InclusionChoice>
{
    public static class Tags { public const int Included = 0; public const int Excluded = 1; }
    InclusionChoice(int tag) : base(tag) { }
    public static InclusionChoice Included { get; } = new(Tags.Included);
    public static InclusionChoice Excluded { get; } = new(Tags.Excluded);
    /// <summary>The other choice: Excluded for Included and Included for Excluded.</summary>
    public InclusionChoice Opposite => Tag == Tags.Included ? Excluded : Included;
    public override string ToString() => Tag == Tags.Included ? "Included" : "Excluded";
}

/// <summary>Whether a relation's other end is already in the graph.</summary>
[Serializable]
public sealed class ExplorationChoice : GraphChoice<ExplorationChoice>
{
    public static class Tags { public const int Explored = 0; public const int Unexplored = 1; }
    ExplorationChoice(int tag) : base(tag) { }
    public static ExplorationChoice Explored { get; } = new(Tags.Explored);
    public static ExplorationChoice Unexplored { get; } = new(Tags.Unexplored);
    public override string ToString() => Tag == Tags.Explored ? "Explored" : "Unexplored";
}

/// <summary>Whether a node is drawn marked (highlighted).</summary>
[Serializable]
public sealed class MarkingChoice : GraphChoice<MarkingChoice>
{
    public static class Tags { public const int Marked = 0; public const int Unmarked = 1; }
    MarkingChoice(int tag) : base(tag) { }
    public static MarkingChoice Marked { get; } = new(Tags.Marked);
    public static MarkingChoice Unmarked { get; } = new(Tags.Unmarked);
    public override string ToString() => Tag == Tags.Marked ? "Marked" : "Unmarked";
}

/// <summary>Whether a change is drawn at once or left for a later update.</summary>
[Serializable]
public sealed class UpdateChoice : GraphChoice<UpdateChoice>
{
    public static class Tags { public const int Update = 0; public const int DontUpdate = 1; }
    UpdateChoice(int tag) : base(tag) { }
    public static UpdateChoice Update { get; } = new(Tags.Update);
    public static UpdateChoice DontUpdate { get; } = new(Tags.DontUpdate);
    public override string ToString() => Tag == Tags.Update ? "Update" : "DontUpdate";
}

/// <summary>Whether a selection is also passed on to the view (synchronized) or kept in the model.</summary>
[Serializable]
public sealed class SyncChoice : GraphChoice<SyncChoice>
{
    public static class Tags { public const int Sync = 0; public const int DontSync = 1; }
    SyncChoice(int tag) : base(tag) { }
    public static SyncChoice Sync { get; } = new(Tags.Sync);
    public static SyncChoice DontSync { get; } = new(Tags.DontSync);
    public override string ToString() => Tag == Tags.Sync ? "Sync" : "DontSync";
}

/// <summary>A filter on one of the choices: any value (All), or one value (Find).</summary>
[Serializable]
public abstract class Criteria<T> : IEquatable<Criteria<T>>
{
    public static class Tags { public const int All = 0; public const int Find = 1; }
    public abstract int Tag { get; }
    public static Criteria<T> All { get; } = new _All();
    public static Criteria<T> NewFind(T item) => new Find(item);
    public bool IsAll => Tag == Tags.All;
    public bool IsFind => Tag == Tags.Find;

    [Serializable]
    public sealed class _All : Criteria<T> { public override int Tag => Tags.All; }

    [Serializable]
    public sealed class Find : Criteria<T>
    {
        internal Find(T item) { Item = item; }
        public T Item { get; }
        public override int Tag => Tags.Find;
    }

    public bool Equals(Criteria<T> other) => other is not null && other.Tag == Tag && (this is not Find f || Equals(f.Item, ((Find)other).Item));
    public override bool Equals(object obj) => obj is Criteria<T> other && Equals(other);
    public override int GetHashCode() => this is Find f ? HashCode.Combine(Tag, f.Item) : Tag;
}
