using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;
using Vallavan.Workspace;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>
/// The kind of a member the search palette lists. The tags are the order the palette's icons are
/// picked by (memberIcon): procedures first, then publishers, subscribers, events, triggers,
/// trigger events, fields, field groups, keys, controls, actions, views, data items, columns,
/// filters, values, elements and variables. Word is what a k: filter names the kind by.
/// </summary>
[Serializable]
public sealed class PaletteMemberKind : IEquatable<PaletteMemberKind>
{
    internal static readonly (string label, string word)[] names =
    {
        ("Procedure", "procedure"), ("Event publisher", "publisher"), ("Event subscriber", "subscriber"),
        ("Event", "event"), ("Trigger", "trigger"), ("Trigger event", "triggerevent"), ("Field", "field"),
        ("Field group", "fieldgroup"), ("Key", "key"), ("Control", "control"), ("Action", "action"),
        ("View", "view"), ("Data item", "dataitem"), ("Column", "column"), ("Filter", "filter"),
        ("Value", "value"), ("Element", "element"), ("Variable", "variable"),
    };

    PaletteMemberKind(int tag) => this.Tag = tag;

    public int Tag { get; }

    public string Label => names[this.Tag].label;

    public string Word => names[this.Tag].word;

    public static PaletteMemberKind Procedure { get; } = new PaletteMemberKind(0);
    public static PaletteMemberKind EventPublisher { get; } = new PaletteMemberKind(1);
    public static PaletteMemberKind EventSubscriber { get; } = new PaletteMemberKind(2);
    public static PaletteMemberKind Event { get; } = new PaletteMemberKind(3);
    public static PaletteMemberKind Trigger { get; } = new PaletteMemberKind(4);
    public static PaletteMemberKind TriggerEvent { get; } = new PaletteMemberKind(5);
    public static PaletteMemberKind Field { get; } = new PaletteMemberKind(6);
    public static PaletteMemberKind FieldGroup { get; } = new PaletteMemberKind(7);
    public static PaletteMemberKind Key { get; } = new PaletteMemberKind(8);
    public static PaletteMemberKind Control { get; } = new PaletteMemberKind(9);
    public static PaletteMemberKind Action { get; } = new PaletteMemberKind(10);
    public static PaletteMemberKind View { get; } = new PaletteMemberKind(11);
    public static PaletteMemberKind DataItem { get; } = new PaletteMemberKind(12);
    public static PaletteMemberKind Column { get; } = new PaletteMemberKind(13);
    public static PaletteMemberKind Filter { get; } = new PaletteMemberKind(14);
    public static PaletteMemberKind Value { get; } = new PaletteMemberKind(15);
    public static PaletteMemberKind Element { get; } = new PaletteMemberKind(16);
    public static PaletteMemberKind Variable { get; } = new PaletteMemberKind(17);

    internal static PaletteMemberKind[] all { get; } = Enumerable.Range(0, names.Length).Select(tag => new PaletteMemberKind(tag)).ToArray();

    internal static PaletteMemberKind ofWord(string word) =>
        all.FirstOrDefault(kind => string.Equals(kind.Word, word, StringComparison.OrdinalIgnoreCase));

    public bool Equals(PaletteMemberKind other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => this.Equals(obj as PaletteMemberKind);

    public override int GetHashCode() => this.Tag;

    public override string ToString() => this.Label;
}

/// <summary>
/// What a flag of an object or member is: obsolete, local, internal, protected, a single
/// instance codeunit, or a codeunit's subtype. Word is the value an is: (or subtype:) filter takes.
/// </summary>
[Serializable]
public sealed class PaletteFlagId : IEquatable<PaletteFlagId>
{
    internal static class Tags
    {
        public const int Obsolete = 0;
        public const int Local = 1;
        public const int Internal = 2;
        public const int Protected = 3;
        public const int SingleInstance = 4;
        public const int Subtype = 5;
    }

    static readonly string[] words = { "obsolete", "local", "internal", "protected", "singleinstance" };

    PaletteFlagId(int tag, CodeunitSubtype subtype)
    {
        this.Tag = tag;
        this.SubtypeValue = subtype;
    }

    public int Tag { get; }

    /// <summary>The subtype of a Subtype flag; null for the other flags.</summary>
    public CodeunitSubtype SubtypeValue { get; }

    public static PaletteFlagId Obsolete { get; } = new PaletteFlagId(Tags.Obsolete, null);
    public static PaletteFlagId Local { get; } = new PaletteFlagId(Tags.Local, null);
    public static PaletteFlagId Internal { get; } = new PaletteFlagId(Tags.Internal, null);
    public static PaletteFlagId Protected { get; } = new PaletteFlagId(Tags.Protected, null);
    public static PaletteFlagId SingleInstance { get; } = new PaletteFlagId(Tags.SingleInstance, null);

    public static PaletteFlagId NewSubtype(CodeunitSubtype subtype) => new PaletteFlagId(Tags.Subtype, subtype);

    public bool IsSubtype => this.Tag == Tags.Subtype;

    public string Word => this.IsSubtype ? this.SubtypeValue.ToString().ToLowerInvariant() : words[this.Tag];

    public bool Equals(PaletteFlagId other) => other is not null && other.Tag == this.Tag && Equals(other.SubtypeValue, this.SubtypeValue);

    public override bool Equals(object obj) => this.Equals(obj as PaletteFlagId);

    public override int GetHashCode() => this.Tag * 31 + (this.SubtypeValue?.Tag ?? 0);

    public override string ToString() => this.Word;
}

/// <summary>One flag as the palette shows it: a pill with its label and tool tip; caution flags stand out.</summary>
[Serializable]
public sealed class PaletteFlag
{
    public PaletteFlag(PaletteFlagId id, string label, string toolTip, bool isCaution)
    {
        this.Id = id;
        this.Label = label;
        this.ToolTip = toolTip;
        this.IsCaution = isCaution;
    }

    public PaletteFlagId Id { get; }

    public string Label { get; }

    public string ToolTip { get; }

    public bool IsCaution { get; }

    public override string ToString() => this.Label;
}

/// <summary>The flags of objects and members, and the values the is: and subtype: filters take.</summary>
public static class PaletteFlags
{
    /// <summary>The is: flags with what each means, in the order the help lists them.</summary>
    public static FSharpList<Tuple<PaletteFlagId, string>> isFlags { get; } = ListModule.OfSeq(new[]
    {
        Tuple.Create(PaletteFlagId.Obsolete, "Obsolete objects and members"),
        Tuple.Create(PaletteFlagId.Local, "Local procedures"),
        Tuple.Create(PaletteFlagId.Internal, "Internal procedures"),
        Tuple.Create(PaletteFlagId.Protected, "Protected procedures and variables"),
        Tuple.Create(PaletteFlagId.SingleInstance, "Single instance codeunits"),
    });

    /// <summary>The codeunit subtypes a subtype: filter takes.</summary>
    public static FSharpList<CodeunitSubtype> subtypes { get; } = ListModule.OfSeq(new[]
    {
        CodeunitSubtype.Normal, CodeunitSubtype.Install, CodeunitSubtype.Upgrade, CodeunitSubtype.Test, CodeunitSubtype.TestRunner,
    });

    internal static PaletteFlag obsolete(ObsoleteState state) =>
        new PaletteFlag(PaletteFlagId.Obsolete, "obsolete", "ObsoleteState = " + state, true);

    /// <summary>An object's flags: its obsolete state, single instance, and a codeunit's subtype other than Normal.</summary>
    public static FSharpList<PaletteFlag> ofObject(ObjectSymbolIndexNode node)
    {
        var flags = new List<PaletteFlag>();
        if (node.TryObsoleteState() is { } state && state.Value != ObsoleteState.No)
            flags.Add(obsolete(state.Value));
        if (node.ObjectType == ObjectType.Codeunit && node.TryBoolProperty("SingleInstance") is { Value: true })
            flags.Add(new PaletteFlag(PaletteFlagId.SingleInstance, "singleton", "SingleInstance = Yes", false));
        if (node.TryCodeunitSubtype() is { } subtype && !subtype.Value.IsNormal)
            flags.Add(new PaletteFlag(PaletteFlagId.NewSubtype(subtype.Value), subtype.Value.ToString().ToLowerInvariant(), "Subtype = " + subtype.Value, false));
        return ListModule.OfSeq(flags);
    }

    internal static FSharpList<PaletteFlag> ofScope(ProcedureScope scope)
    {
        if (scope.IsLocal)
            return FSharpList<PaletteFlag>.Cons(new PaletteFlag(PaletteFlagId.Local, "local", "Local: only its object calls it", false), FSharpList<PaletteFlag>.Empty);
        if (scope.IsInternal)
            return FSharpList<PaletteFlag>.Cons(new PaletteFlag(PaletteFlagId.Internal, "internal", "Internal: only its module calls it", false), FSharpList<PaletteFlag>.Empty);
        if (scope.Tag == ProcedureScope.Tags.Protected)
            return FSharpList<PaletteFlag>.Cons(new PaletteFlag(PaletteFlagId.Protected, "protected", "Protected: its object and its extensions", false), FSharpList<PaletteFlag>.Empty);
        return FSharpList<PaletteFlag>.Empty;
    }
}

/// <summary>
/// An object as the palette searches it: the symbol index's node with what the filters and rows
/// read from it worked out once (its module, where it comes from, namespace, subtype, page type,
/// path and flags). It converts to its node wherever a node is taken.
/// </summary>
[Serializable]
public sealed class PaletteObject
{
    public PaletteObject(WorkspaceSymbolIndex symbols, ObjectSymbolIndexNode node)
    {
        this.Node = node;
        this.ModuleName = symbols.TryGetModule(node.ModuleId) is { } module ? module.Value.Name : "";
        this.IsFromWorkspace = node.CompilationUnit is null || node.CompilationUnit.Kind.Equals(CompilationUnitType.Static);
        this.NamespaceName = node.Namespace is { } ns ? ns.Value.ToString() : "";
        this.Subtype = node.TryCodeunitSubtype() is { } subtype ? subtype.Value : null;
        this.PageType = node.ObjectType == ObjectType.Page && node.TryEnumLiteralProperty("PageType") is { } pageType ? pageType.Value : null;
        this.Path = SymbolsQuery.objectHeaderPath(node).UriString;
        this.Flags = PaletteFlags.ofObject(node);
    }

    public ObjectSymbolIndexNode Node { get; }

    public int Symbol => this.Node.Symbol;

    public string Name => this.Node.Name;

    public ObjectType ObjectType => this.Node.ObjectType;

    public FSharpValueOption<int> Id => this.Node.Id;

    public ObjectReference Reference => this.Node.NameReference;

    public QualifiedObjectReference QualifiedNameReference => this.Node.QualifiedNameReference;

    public Guid ModuleId => this.Node.ModuleId;

    public string ModuleName { get; }

    /// <summary>Whether the object is the workspace's own source (from:app), not a dependency's symbols (from:deps).</summary>
    public bool IsFromWorkspace { get; }

    /// <summary>The object's namespace; empty for the global namespace.</summary>
    public string NamespaceName { get; }

    /// <summary>A codeunit's subtype; null when it is not written or the object is no codeunit.</summary>
    public CodeunitSubtype Subtype { get; }

    /// <summary>A page's PageType; null when it is not written or the object is no page.</summary>
    public string PageType { get; }

    public bool IsExtension => PaletteFilterModule.isExtensionType(this.ObjectType);

    /// <summary>The object's prism path (prism:Table/Customer).</summary>
    public string Path { get; }

    public FSharpList<PaletteFlag> Flags { get; }

    public static implicit operator ObjectSymbolIndexNode(PaletteObject item) => item?.Node;

    public override string ToString() => this.Node.ToString();
}

/// <summary>
/// A member of an object as the palette searches it: its name and kind, the object it is in, its
/// prism path and position, its flags, the key its insights (cycles) are known by within its
/// object, and whether its usages are counted.
/// </summary>
[Serializable]
public sealed class PaletteMember
{
    public PaletteMember(PaletteObject owner, string name, PaletteMemberKind kind, PrismPath path, Position position, FSharpList<PaletteFlag> flags, FSharpValueOption<int> localKey, bool checksUsages)
    {
        this.Object = owner;
        this.Name = name;
        this.Kind = kind;
        this.Path = path;
        this.Position = position;
        this.Flags = flags ?? FSharpList<PaletteFlag>.Empty;
        this.LocalKey = localKey;
        this.ChecksUsages = checksUsages;
    }

    public PaletteObject Object { get; }

    public string Name { get; }

    public PaletteMemberKind Kind { get; }

    public string KindLabel => this.Kind.Label;

    public PrismPath Path { get; }

    public Position Position { get; }

    public FSharpList<PaletteFlag> Flags { get; }

    public FSharpValueOption<int> LocalKey { get; }

    public bool ChecksUsages { get; }

    public override string ToString() => this.Object.Name + "." + this.Name;
}

/// <summary>An object that matched, with its score (higher is better).</summary>
[Serializable]
public sealed class PaletteObjectHit
{
    public PaletteObjectHit(PaletteObject item, int score)
    {
        this.Object = item;
        this.Score = score;
    }

    public PaletteObject Object { get; }

    public int Score { get; }
}

/// <summary>A member that matched, with its score (higher is better).</summary>
[Serializable]
public sealed class PaletteMemberHit
{
    public PaletteMemberHit(PaletteMember member, int score)
    {
        this.Member = member;
        this.Score = score;
    }

    public PaletteMember Member { get; }

    public int Score { get; }
}

/// <summary>
/// How often members were opened (by their path's text), so that among equal matches the ones
/// used more come first. None counts nothing.
/// </summary>
[Serializable]
public sealed class PaletteUsage
{
    readonly IReadOnlyDictionary<string, int> counts;

    public PaletteUsage(IReadOnlyDictionary<string, int> counts) => this.counts = counts;

    public static PaletteUsage None { get; } = new PaletteUsage(new Dictionary<string, int>());

    public int CountOf(PaletteMember member) =>
        this.counts.TryGetValue(member.Path.UriString, out var count) ? count : 0;
}

/// <summary>The index of the symbol index's objects the palette searches.</summary>
public static class PaletteObjectIndex
{
    public static PaletteObject[] build(WorkspaceSymbolIndex symbols) =>
        symbols.Objects.Select(node => new PaletteObject(symbols, node)).ToArray();
}

/// <summary>
/// The index of the members the palette searches: each object's fields, keys, enum values,
/// procedures (event publishers and subscribers told apart), triggers and global variables.
/// </summary>
public static class PaletteMemberIndex
{
    public static PaletteMember[] build(WorkspaceSymbolIndex symbols, CancellationToken ct) =>
        build(symbols, PaletteObjectIndex.build(symbols), ct);

    public static PaletteMember[] build(WorkspaceSymbolIndex symbols, PaletteObject[] objects, CancellationToken ct)
    {
        var members = new List<PaletteMember>();
        foreach (var owner in objects)
        {
            ct.ThrowIfCancellationRequested();
            members.AddRange(membersOf(owner));
        }
        return members.ToArray();
    }

    static PrismPath objectPath(PaletteObject owner) =>
        new PrismPath(FSharpList<PrismPathStep>.Empty).Append(owner.ObjectType.ToString(), owner.Name);

    static IEnumerable<PaletteMember> membersOf(PaletteObject owner)
    {
        var node = owner.Node;
        var path = objectPath(owner);
        var none = FSharpValueOption<int>.ValueNone;
        foreach (var field in node.Fields)
        {
            var flags = field.ObsoleteState != ObsoleteState.No
                ? FSharpList<PaletteFlag>.Cons(PaletteFlags.obsolete(field.ObsoleteState), FSharpList<PaletteFlag>.Empty)
                : FSharpList<PaletteFlag>.Empty;
            yield return new PaletteMember(owner, field.Name, PaletteMemberKind.Field, path.Append("Field", field.Name), field.Position, flags, none, true);
        }
        foreach (var key in node.Keys)
            yield return new PaletteMember(owner, key.Name, PaletteMemberKind.Key, path.Append("Key", key.Name), key.Position, FSharpList<PaletteFlag>.Empty, none, false);
        foreach (var value in node.EnumValues)
            yield return new PaletteMember(owner, value.Name, PaletteMemberKind.Value, path.Append("EnumValue", value.Name), value.Position, FSharpList<PaletteFlag>.Empty, none, true);
        // Procedures and triggers are keyed by their place in the object (triggers after the
        // procedures), which is what their insights (calls, cycles) are known by.
        int local = 0;
        foreach (var procedure in node.Procedures)
        {
            var kind = procedure.IsEventPublisher ? PaletteMemberKind.EventPublisher
                : procedure.IsEventSubscriber ? PaletteMemberKind.EventSubscriber
                : PaletteMemberKind.Procedure;
            yield return new PaletteMember(owner, procedure.Name, kind, path.Append("Procedure", procedure.Name), procedure.Position,
                PaletteFlags.ofScope(procedure.Scope), FSharpValueOption<int>.NewValueSome(local++), !procedure.IsEventSubscriber);
        }
        foreach (var trigger in node.Triggers)
            yield return new PaletteMember(owner, trigger.Name, PaletteMemberKind.Trigger, path.Append("Trigger", trigger.Name), trigger.Position,
                FSharpList<PaletteFlag>.Empty, FSharpValueOption<int>.NewValueSome(local++), false);
        foreach (var variable in node.Variables)
            yield return new PaletteMember(owner, variable.Name, PaletteMemberKind.Variable, path.Append("Variable", variable.Name), variable.Position,
                FSharpList<PaletteFlag>.Empty, none, false);
    }
}
