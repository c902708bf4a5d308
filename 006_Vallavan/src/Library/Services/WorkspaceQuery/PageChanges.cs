using Microsoft.FSharp.Collections;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>The actions of one action area of a page (Processing, Navigation, Reporting...).</summary>
[Serializable]
public sealed record ActionGroup(string AreaName, FSharpList<ActionNode> Items);

/// <summary>
/// How a page extension changes an element of its page: adds next to an anchor (after, before)
/// or into a group (first, last), modifies it, or moves it the same four ways. The moves' tags
/// (5 to 8) are what the layout's change list labels with their target.
/// </summary>
[Serializable]
public sealed class ChangeVerb : IEquatable<ChangeVerb>
{
    static readonly string[] keywords = { "addafter", "addbefore", "addfirst", "addlast", "modify", "moveafter", "movebefore", "movefirst", "movelast" };

    ChangeVerb(int tag) => this.Tag = tag;

    public int Tag { get; }

    public static ChangeVerb AddAfter { get; } = new ChangeVerb(0);
    public static ChangeVerb AddBefore { get; } = new ChangeVerb(1);
    public static ChangeVerb AddFirst { get; } = new ChangeVerb(2);
    public static ChangeVerb AddLast { get; } = new ChangeVerb(3);
    public static ChangeVerb Modify { get; } = new ChangeVerb(4);
    public static ChangeVerb MoveAfter { get; } = new ChangeVerb(5);
    public static ChangeVerb MoveBefore { get; } = new ChangeVerb(6);
    public static ChangeVerb MoveFirst { get; } = new ChangeVerb(7);
    public static ChangeVerb MoveLast { get; } = new ChangeVerb(8);

    public bool Equals(ChangeVerb other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => this.Equals(obj as ChangeVerb);

    public override int GetHashCode() => this.Tag;

    public override string ToString() => keywords[this.Tag];
}
