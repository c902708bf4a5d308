using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>
/// The filter tokens of a palette query (key:value): k: kinds (an object type, a member kind,
/// object or member), m: modules, from:app or from:deps, ns: namespaces (and those below them),
/// ext:off, is: flags (and is:publisher, is:subscriber, is:procedure), subtype: codeunit subtypes,
/// pagetype: page types, in:view and of: one object's members. Tokens of a known key whose value
/// is not understood are kept in Invalid.
/// </summary>
[Serializable]
public sealed class PaletteFilter
{
    public PaletteFilter(
        FSharpList<ObjectType> objectTypes, FSharpList<PaletteMemberKind> memberKinds, bool anyObject, bool anyMember,
        FSharpList<string> modules, FSharpOption<bool> fromWorkspace, FSharpList<string> namespaces, bool noExtensions,
        FSharpList<PaletteFlagId> flags, FSharpList<CodeunitSubtype> subtypes, FSharpList<string> pageTypes,
        bool inView, FSharpOption<string> of, FSharpList<string> invalid)
    {
        this.ObjectTypes = objectTypes;
        this.MemberKinds = memberKinds;
        this.AnyObject = anyObject;
        this.AnyMember = anyMember;
        this.Modules = modules;
        this.FromWorkspace = fromWorkspace;
        this.Namespaces = namespaces;
        this.NoExtensions = noExtensions;
        this.Flags = flags;
        this.Subtypes = subtypes;
        this.PageTypes = pageTypes;
        this.InView = inView;
        this.Of = of;
        this.Invalid = invalid;
    }

    public static PaletteFilter Empty { get; } = new PaletteFilter(
        FSharpList<ObjectType>.Empty, FSharpList<PaletteMemberKind>.Empty, false, false, FSharpList<string>.Empty, null,
        FSharpList<string>.Empty, false, FSharpList<PaletteFlagId>.Empty, FSharpList<CodeunitSubtype>.Empty, FSharpList<string>.Empty,
        false, null, FSharpList<string>.Empty);

    public FSharpList<ObjectType> ObjectTypes { get; }

    public FSharpList<PaletteMemberKind> MemberKinds { get; }

    /// <summary>k:object: objects of every type.</summary>
    public bool AnyObject { get; }

    /// <summary>k:member: members of every kind.</summary>
    public bool AnyMember { get; }

    public FSharpList<string> Modules { get; }

    /// <summary>from:app (true) or from:deps (false); None for both.</summary>
    public FSharpOption<bool> FromWorkspace { get; }

    public FSharpList<string> Namespaces { get; }

    public bool NoExtensions { get; }

    public FSharpList<PaletteFlagId> Flags { get; }

    public FSharpList<CodeunitSubtype> Subtypes { get; }

    public FSharpList<string> PageTypes { get; }

    public bool InView { get; }

    public FSharpOption<string> Of { get; }

    public FSharpList<string> Invalid { get; }

    public bool IsEmpty =>
        this.ObjectTypes.IsEmpty && this.MemberKinds.IsEmpty && !this.AnyObject && !this.AnyMember && this.Modules.IsEmpty
        && this.FromWorkspace is null && this.Namespaces.IsEmpty && !this.NoExtensions && this.Flags.IsEmpty && this.Subtypes.IsEmpty
        && this.PageTypes.IsEmpty && !this.InView && this.Of is null && this.Invalid.IsEmpty;
}

/// <summary>A title the palette groups its completions under.</summary>
[Serializable]
public sealed record PaletteCompletionGroup(string Title)
{
    public override string ToString() => this.Title;
}

/// <summary>One completion of the token being typed: the whole token it puts into the query, and what it means.</summary>
[Serializable]
public sealed record PaletteCompletion(string Token, string Description, PaletteCompletionGroup Group);

/// <summary>Reading, completing and applying the palette's filter tokens.</summary>
public static class PaletteFilterModule
{
    internal static readonly string[] keys = { "k", "m", "from", "ns", "ext", "is", "subtype", "pagetype", "in", "of" };

    /// <summary>The member kinds that is: also takes (is:publisher, is:subscriber, is:procedure).</summary>
    static readonly PaletteMemberKind[] isKinds = { PaletteMemberKind.EventPublisher, PaletteMemberKind.EventSubscriber, PaletteMemberKind.Procedure };

    static readonly (string word, ObjectType type)[] abbreviations =
    {
        ("t", ObjectType.Table), ("tab", ObjectType.Table), ("te", ObjectType.TableExtension), ("tableext", ObjectType.TableExtension),
        ("p", ObjectType.Page), ("pag", ObjectType.Page), ("pe", ObjectType.PageExtension), ("pageext", ObjectType.PageExtension),
        ("r", ObjectType.Report), ("rep", ObjectType.Report), ("re", ObjectType.ReportExtension), ("reportext", ObjectType.ReportExtension),
        ("c", ObjectType.Codeunit), ("cu", ObjectType.Codeunit), ("x", ObjectType.XmlPort), ("xp", ObjectType.XmlPort),
        ("q", ObjectType.Query), ("e", ObjectType.Enum), ("ee", ObjectType.EnumExtension), ("enumext", ObjectType.EnumExtension),
        ("i", ObjectType.Interface), ("ps", ObjectType.PermissionSet), ("pse", ObjectType.PermissionSetExtension),
    };

    /// <summary>The AL object types (not the system tables or the C/AL kinds).</summary>
    internal static IEnumerable<ObjectType> alObjectTypes => Enum.GetValues<ObjectType>().Where(type => type < ObjectType.SystemTable);

    internal static bool isExtensionType(ObjectType type) =>
        type is ObjectType.TableExtension or ObjectType.PageExtension or ObjectType.ReportExtension or ObjectType.EnumExtension
            or ObjectType.PermissionSetExtension or ObjectType.ProfileExtension or ObjectType.PageCustomization;

    /// <summary>An object type by its name (any case); with abbreviations also by its short forms (t, cu, pe...).</summary>
    internal static FSharpOption<ObjectType> tryObjectType(string word, bool withAbbreviations)
    {
        foreach (var type in alObjectTypes)
            if (string.Equals(type.ToString(), word, StringComparison.OrdinalIgnoreCase))
                return FSharpOption<ObjectType>.Some(type);
        foreach (var (abbreviation, type) in abbreviations)
            if ((withAbbreviations || abbreviation.Length > 3) && string.Equals(abbreviation, word, StringComparison.OrdinalIgnoreCase))
                return FSharpOption<ObjectType>.Some(type);
        return null;
    }

    /// <summary>The query's tokens, split at white space; a double-quoted part (also a quoted value, of:"Sales Line") stays in one token.</summary>
    internal static List<string> tokenize(string text)
    {
        var tokens = new List<string>();
        var current = new StringBuilder();
        var quoted = false;
        foreach (var c in text ?? "")
        {
            if (c == '"')
                quoted = !quoted;
            if (char.IsWhiteSpace(c) && !quoted)
            {
                if (current.Length > 0)
                    tokens.Add(current.ToString());
                current.Clear();
            }
            else
            {
                current.Append(c);
            }
        }
        if (current.Length > 0)
            tokens.Add(current.ToString());
        return tokens;
    }

    /// <summary>A token's key and value when it is a filter token (a known key, a colon, a value); null otherwise.</summary>
    internal static (string key, string value)? tryFilterToken(string token)
    {
        var colon = token.IndexOf(':');
        if (colon <= 0)
            return null;
        var key = token.Substring(0, colon).ToLowerInvariant();
        if (!keys.Contains(key))
            return null;
        var value = token.Substring(colon + 1);
        if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
            value = value.Substring(1, value.Length - 2);
        return (key, value);
    }

    /// <summary>A filter token for a key and value; the value is quoted when it holds white space or quotes are needed.</summary>
    public static string makeToken(string key, string value)
    {
        value ??= "";
        return key + ":" + (value.Any(char.IsWhiteSpace) || value.Contains(':') ? "\"" + value.Replace("\"", "") + "\"" : value);
    }

    /// <summary>The filter tokens of the text, in their order, each as key:value.</summary>
    public static FSharpList<string> tokensOf(string text) =>
        ListModule.OfSeq(tokenize(text).Select(tryFilterToken).Where(t => t is not null).Select(t => makeToken(t.Value.key, t.Value.value)));

    /// <summary>
    /// The text without the filter token still being typed at its end: one with no value yet, an
    /// open quote, or (for the keys with a fixed set of values) a value that is not yet one of them.
    /// Text that ends in white space has no unfinished token.
    /// </summary>
    public static string dropUnfinishedToken(string text)
    {
        text ??= "";
        if (text.Length == 0 || char.IsWhiteSpace(text[text.Length - 1]))
            return text;
        var tokens = tokenize(text);
        var last = tokens[tokens.Count - 1];
        if (tryFilterToken(last) is not { } token)
            return text;
        // A value whose quote is not closed yet is still being typed too.
        var unfinished = token.value.Length == 0 || token.value.StartsWith('"')
            || (hasFixedValues(token.key) && !applyValue(Builder.empty(), token.key, token.value));
        return unfinished ? text.Substring(0, text.LastIndexOf(last, StringComparison.Ordinal)).TrimEnd() : text;
    }

    static bool hasFixedValues(string key) => key is "k" or "from" or "ext" or "is" or "subtype" or "in";

    /// <summary>The text split into its filter and the rest of the text (the tokens that are no filter, joined by single spaces).</summary>
    public static ValueTuple<PaletteFilter, string> split(string text)
    {
        var builder = Builder.empty();
        var rest = new List<string>();
        foreach (var token in tokenize(text))
        {
            if (tryFilterToken(token) is { } filterToken)
            {
                if (!applyValue(builder, filterToken.key, filterToken.value))
                    builder.invalid.Add(token);
            }
            else
            {
                rest.Add(token);
            }
        }
        return new ValueTuple<PaletteFilter, string>(builder.build(), string.Join(" ", rest));
    }

    sealed class Builder
    {
        internal readonly List<ObjectType> objectTypes = new();
        internal readonly List<PaletteMemberKind> memberKinds = new();
        internal bool anyObject, anyMember, noExtensions, inView;
        internal readonly List<string> modules = new();
        internal FSharpOption<bool> fromWorkspace;
        internal readonly List<string> namespaces = new();
        internal readonly List<PaletteFlagId> flags = new();
        internal readonly List<CodeunitSubtype> subtypes = new();
        internal readonly List<string> pageTypes = new();
        internal FSharpOption<string> of;
        internal readonly List<string> invalid = new();

        internal static Builder empty() => new Builder();

        internal PaletteFilter build() => new PaletteFilter(
            ListModule.OfSeq(this.objectTypes), ListModule.OfSeq(this.memberKinds), this.anyObject, this.anyMember,
            ListModule.OfSeq(this.modules), this.fromWorkspace, ListModule.OfSeq(this.namespaces), this.noExtensions,
            ListModule.OfSeq(this.flags), ListModule.OfSeq(this.subtypes), ListModule.OfSeq(this.pageTypes),
            this.inView, this.of, ListModule.OfSeq(this.invalid));
    }

    /// <summary>Adds a token's value to the filter being built; false when the value is not understood.</summary>
    static bool applyValue(Builder builder, string key, string value)
    {
        if (value.Length == 0)
            return false;
        switch (key)
        {
            case "k":
                if (string.Equals(value, "object", StringComparison.OrdinalIgnoreCase))
                    builder.anyObject = true;
                else if (string.Equals(value, "member", StringComparison.OrdinalIgnoreCase))
                    builder.anyMember = true;
                else if (tryObjectType(value, false) is { } type)
                    builder.objectTypes.Add(type.Value);
                else if (PaletteMemberKind.ofWord(value) is { } kind)
                    builder.memberKinds.Add(kind);
                else
                    return false;
                return true;
            case "m":
                builder.modules.Add(value);
                return true;
            case "from":
                if (string.Equals(value, "app", StringComparison.OrdinalIgnoreCase))
                    builder.fromWorkspace = FSharpOption<bool>.Some(true);
                else if (string.Equals(value, "deps", StringComparison.OrdinalIgnoreCase))
                    builder.fromWorkspace = FSharpOption<bool>.Some(false);
                else
                    return false;
                return true;
            case "ns":
                builder.namespaces.Add(value);
                return true;
            case "ext":
                if (string.Equals(value, "off", StringComparison.OrdinalIgnoreCase))
                    builder.noExtensions = true;
                else if (!string.Equals(value, "on", StringComparison.OrdinalIgnoreCase))
                    return false;
                return true;
            case "is":
                if (PaletteFlags.isFlags.FirstOrDefault(flag => string.Equals(flag.Item1.Word, value, StringComparison.OrdinalIgnoreCase)) is { } isFlag)
                    builder.flags.Add(isFlag.Item1);
                else if (isKinds.FirstOrDefault(kind => string.Equals(kind.Word, value, StringComparison.OrdinalIgnoreCase)) is { } isKind)
                    builder.memberKinds.Add(isKind);
                else
                    return false;
                return true;
            case "subtype":
                if (CodeunitSubtype.TryParse(value) is not { } subtype)
                    return false;
                builder.subtypes.Add(subtype);
                return true;
            case "pagetype":
                builder.pageTypes.Add(value);
                return true;
            case "in":
                if (!string.Equals(value, "view", StringComparison.OrdinalIgnoreCase))
                    return false;
                builder.inView = true;
                return true;
            case "of":
                builder.of = FSharpOption<string>.Some(value);
                return true;
            default:
                return false;
        }
    }

    static bool objectOnlyFlag(PaletteFlagId flag) => flag.Equals(PaletteFlagId.SingleInstance);

    static bool memberOnlyFlag(PaletteFlagId flag) =>
        flag.Equals(PaletteFlagId.Local) || flag.Equals(PaletteFlagId.Internal) || flag.Equals(PaletteFlagId.Protected);

    /// <summary>Whether objects can pass the filter: no of:, no member-only kind or flag, and an object kind when kinds are named.</summary>
    public static bool wantsObjects(PaletteFilter filter) =>
        filter.Of is null
        && !filter.Flags.Any(memberOnlyFlag)
        && (filter.AnyObject || !filter.ObjectTypes.IsEmpty || (filter.MemberKinds.IsEmpty && !filter.AnyMember));

    /// <summary>Whether members can pass the filter: no object-only flag, and a member kind when kinds are named.</summary>
    public static bool wantsMembers(PaletteFilter filter) =>
        !filter.Flags.Any(objectOnlyFlag)
        && (filter.AnyMember || !filter.MemberKinds.IsEmpty || (filter.ObjectTypes.IsEmpty && !filter.AnyObject) || filter.Of is not null);

    static bool flagsAccept(PaletteFilter filter, FSharpList<PaletteFlag> flags) =>
        filter.Flags.All(wanted => flags.Any(flag => flag.Id.Equals(wanted)));

    /// <summary>Whether the filter takes the object itself (its kind and flags); its place is objectScope's.</summary>
    public static bool acceptsObject(PaletteFilter filter, PaletteObject item) =>
        wantsObjects(filter)
        && (filter.ObjectTypes.IsEmpty || filter.ObjectTypes.Contains(item.ObjectType))
        && flagsAccept(filter, item.Flags);

    public static bool acceptsObject(PaletteFilter filter, ObjectSymbolIndexNode node) =>
        wantsObjects(filter)
        && (filter.ObjectTypes.IsEmpty || filter.ObjectTypes.Contains(node.ObjectType))
        && flagsAccept(filter, PaletteFlags.ofObject(node));

    /// <summary>Whether the filter takes the member itself (its kind and flags); its object's place is objectScope's.</summary>
    public static bool acceptsMember(PaletteFilter filter, PaletteMember item) =>
        wantsMembers(filter)
        && (filter.MemberKinds.IsEmpty || filter.MemberKinds.Contains(item.Kind))
        && flagsAccept(filter, item.Flags)
        && (filter.Of is null || string.Equals(filter.Of.Value, item.Object.Name, StringComparison.OrdinalIgnoreCase));

    static bool scope(PaletteFilter filter, ObjectType type, string moduleName, bool fromWorkspace, string ns, CodeunitSubtype subtype, string pageType) =>
        (filter.Modules.IsEmpty || filter.Modules.Any(module => string.Equals(module, moduleName, StringComparison.OrdinalIgnoreCase)))
        && (filter.FromWorkspace is null || filter.FromWorkspace.Value == fromWorkspace)
        && (filter.Namespaces.IsEmpty || filter.Namespaces.Any(name =>
                string.Equals(name, ns, StringComparison.OrdinalIgnoreCase) || ns.StartsWith(name + ".", StringComparison.OrdinalIgnoreCase)))
        && (!filter.NoExtensions || !isExtensionType(type))
        && (filter.Subtypes.IsEmpty || (subtype is not null && filter.Subtypes.Contains(subtype)))
        && (filter.PageTypes.IsEmpty || (pageType is not null && filter.PageTypes.Any(wanted => string.Equals(wanted, pageType, StringComparison.OrdinalIgnoreCase))));

    /// <summary>
    /// Which objects (and so which objects' members) the filter's place conditions take: in:view
    /// (the objects panel's filter, inView), modules, from:, namespaces, ext:off, subtypes and page types.
    /// </summary>
    public static FSharpFunc<PaletteObject, bool> objectScope(FSharpFunc<PaletteObject, bool> inView, PaletteFilter filter) =>
        FuncConvert.FromFunc<PaletteObject, bool>(item =>
            (!filter.InView || inView.Invoke(item))
            && scope(filter, item.ObjectType, item.ModuleName, item.IsFromWorkspace, item.NamespaceName, item.Subtype, item.PageType));

    public static bool objectScope(WorkspaceSymbolIndex symbols, FSharpFunc<ObjectSymbolIndexNode, bool> inView, PaletteFilter filter, ObjectSymbolIndexNode node) =>
        (!filter.InView || inView.Invoke(node))
        && scope(filter, node.ObjectType,
            filter.Modules.IsEmpty ? "" : symbols.TryGetModule(node.ModuleId) is { } module ? module.Value.Name : "",
            node.CompilationUnit is null || node.CompilationUnit.Kind.Equals(CompilationUnitType.Static),
            node.Namespace is { } ns ? ns.Value.ToString() : "",
            filter.Subtypes.IsEmpty ? null : node.TryCodeunitSubtype()?.Value,
            filter.PageTypes.IsEmpty || node.ObjectType != ObjectType.Page ? null : node.TryEnumLiteralProperty("PageType")?.Value);

    static readonly PaletteCompletionGroup filtersGroup = new PaletteCompletionGroup("Filters");

    /// <summary>
    /// Completions of the token being typed at the end of the query: the filter keys for a word
    /// that starts one, and the values of a key once its colon is typed (kinds, modules, namespaces,
    /// flags, subtypes, page types and object names from the index). At most limit, none when the
    /// query ends in white space.
    /// </summary>
    public static FSharpList<PaletteCompletion> completions(WorkspaceSymbolIndex symbols, string query, int limit) =>
        completions(new Lazy<PaletteObject[]>(() => completionObjects.GetValue(symbols, PaletteObjectIndex.build)), query, limit);

    /// <summary>The objects completions read values from, built once per symbol index (and gone with it).</summary>
    static readonly System.Runtime.CompilerServices.ConditionalWeakTable<WorkspaceSymbolIndex, PaletteObject[]> completionObjects = new();

    public static FSharpList<PaletteCompletion> completions(PaletteObject[] objects, string query, int limit) =>
        completions(new Lazy<PaletteObject[]>(() => objects), query, limit);

    static FSharpList<PaletteCompletion> completions(Lazy<PaletteObject[]> objects, string query, int limit)
    {
        query ??= "";
        if (query.Length == 0 || char.IsWhiteSpace(query[query.Length - 1]))
            return FSharpList<PaletteCompletion>.Empty;
        var tokens = tokenize(query);
        var last = tokens[tokens.Count - 1];
        var colon = last.IndexOf(':');
        IEnumerable<PaletteCompletion> found;
        if (colon < 0)
        {
            found = last.Length < 1 ? Enumerable.Empty<PaletteCompletion>() : keys
                .Where(key => key.StartsWith(last, StringComparison.OrdinalIgnoreCase) && key.Length > last.Length)
                .Select(key => new PaletteCompletion(key + ":", keyDescription(key), filtersGroup));
        }
        else
        {
            var key = last.Substring(0, colon).ToLowerInvariant();
            if (!keys.Contains(key))
                return FSharpList<PaletteCompletion>.Empty;
            var typed = last.Substring(colon + 1).Trim('"');
            var group = new PaletteCompletionGroup(keyDescription(key));
            found = valuesOf(objects, key)
                .Where(value => value.value.StartsWith(typed, StringComparison.OrdinalIgnoreCase)
                    || (typed.Length > 0 && value.value.Contains(typed, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(value => value.value.StartsWith(typed, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                .Where(value => !string.Equals(value.value, typed, StringComparison.OrdinalIgnoreCase))
                .Select(value => new PaletteCompletion(makeToken(key, value.value), value.description, group));
        }
        return ListModule.OfSeq(found.Take(Math.Max(limit, 0)));
    }

    static string keyDescription(string key) => key switch
    {
        "k" => "Kinds",
        "m" => "Modules",
        "from" => "Where objects come from",
        "ns" => "Namespaces",
        "ext" => "Extension objects",
        "is" => "Flags",
        "subtype" => "Codeunit subtypes",
        "pagetype" => "Page types",
        "in" => "The objects panel's view",
        _ => "One object's members",
    };

    static IEnumerable<(string value, string description)> valuesOf(Lazy<PaletteObject[]> objects, string key) => key switch
    {
        "k" => new[] { ("object", "Every object"), ("member", "Every member") }
            .Concat(alObjectTypes.Select(type => (type.ToString().ToLowerInvariant(), type + " objects")))
            .Concat(PaletteMemberKind.all.Select(kind => (kind.Word, kind.Label + " members"))),
        "m" => objects.Value.Select(o => o.ModuleName).Where(name => name.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase)
            .OrderBy(name => name, StringComparer.OrdinalIgnoreCase).Select(name => (name, "Module")),
        "from" => new[] { ("app", "The workspace's own apps"), ("deps", "Every dependency") },
        "ns" => objects.Value.Select(o => o.NamespaceName).Where(name => name.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase)
            .OrderBy(name => name, StringComparer.OrdinalIgnoreCase).Select(name => (name, "Namespace")),
        "ext" => new[] { ("off", "Leave extension objects out"), ("on", "Take extension objects in") },
        "is" => PaletteFlags.isFlags.Select(flag => (flag.Item1.Word, flag.Item2))
            .Concat(isKinds.Select(kind => (kind.Word, kind.Label + "s"))),
        "subtype" => PaletteFlags.subtypes.Select(subtype => (subtype.ToString().ToLowerInvariant(), subtype + " codeunits")),
        "pagetype" => objects.Value.Select(o => o.PageType).Where(name => name is not null).Distinct(StringComparer.OrdinalIgnoreCase)
            .OrderBy(name => name, StringComparer.OrdinalIgnoreCase).Select(name => (name, "Page type")),
        "in" => new[] { ("view", "The objects the objects panel's filter shows") },
        _ => objects.Value.Select(o => (o.Name, o.ObjectType + (o.Id.IsSome ? " " + o.Id.Item : ""))),
    };
}
