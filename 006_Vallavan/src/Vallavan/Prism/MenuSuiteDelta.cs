/*
 * Classifies and renders the menu-node entries of a delta report. classify picks a change kind
 * from the node type and properties, treating chain properties as relinking. resolve finds a
 * node's definition in the nearest suite layer, and detail joins the properties into one line,
 * passing chain values to describe.
 */
namespace Vallavan.Prism;

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;

/// <summary>
/// How a menu node changed in a menu-delta report.
/// </summary>
public enum MenuNodeChange
{
    Relinked,
    Deleted,
    Added,
    Modified,
    Removed
}

/// <summary>
/// Classification, labels and parsing of menu-delta report content.
/// </summary>
public static partial class MenuSuiteDelta
{
    // The chain properties are the node's own link fields; any other property
    // is a local change.
    public static FSharpList<string> chainProperties { get; } = ListModule.OfArray(new[] { "NEXTNODEID", "PARENTNODEID", "FIRSTCHILD", "MEMBEROFMENU" });

    /// <summary>
    /// Comparison ignores case, so nextnodeid counts as a chain property.
    /// </summary>
    public static bool isChainProperty(string name) =>
        ListModule.Exists(FSharpFunc<string, bool>.FromConverter(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase)), chainProperties);

    /// <summary>
    /// Keeps the normalized text before its first dash, so 1234abcd-ef01 gives {1234abcd…}. With no
    /// dash, or a dash at the very start, the whole text is wrapped in braces.
    /// </summary>
    public static string shortGuid(string guid) =>
        normalizeGuid(guid) switch
        {
            { } g when g.IndexOf('-') is var d and > 0 =>
                $"{{{g[..d]}…}}",
            var g =>
                $"{{{g}}}"
        };

    // A Deleted flag with value Yes marks a removed node.
    public static bool isDeleted(FSharpList<Property> properties) =>
        ListModule.Exists(FSharpFunc<Property, bool>.FromConverter(p =>
            string.Equals((p.name()?.Name ?? ""), "Deleted", StringComparison.OrdinalIgnoreCase) &&
                stringValue(p) is { Value: var v } &&
                string.Equals(v.Trim(), "Yes", StringComparison.OrdinalIgnoreCase)), properties);

    /// <summary>
    /// Order matters: a Deleted flag wins over a node type, and a node type wins over the property
    /// test.
    /// </summary>
    public static MenuNodeChange classify(string nodeType, FSharpList<Property> properties)
    {
        if (isDeleted(properties))
            return MenuNodeChange.Removed;
        if (!string.IsNullOrWhiteSpace(nodeType))
            return MenuNodeChange.Added;
        // ForAll is true on an empty list, so a node with no properties counts as Relinked.
        if (ListModule.ForAll(FSharpFunc<Property, bool>.FromConverter(p => isChainProperty((p.name()?.Name ?? ""))), properties))
            return MenuNodeChange.Relinked;
        return MenuNodeChange.Modified;
    }

    // The suites up to suiteId that lie in the same id range (below 1000, or from 1000 on).
    public static FSharpList<int> layersOf(int suiteId, IEnumerable<int> suiteIds) =>
        ListModule.OfSeq(suiteIds.Where(id => id <= suiteId && (id >= 1000) == (suiteId >= 1000)));

    /// <summary>
    /// Keeps definitions from suites at or below suiteId in the same range (below 1000, or from
    /// 1000 on), sorts them by suite descending and takes the first. For example, definitions in
    /// suites 10, 50 and 1200 give 50 for suite 60, 1200 for suite 1300 and none for suite 5. An
    /// unknown guid also gives none.
    /// </summary>
    public static FSharpOption<MenuNodeDefinition> resolve(
        IReadOnlyDictionary<string, FSharpList<MenuNodeDefinition>> catalog,
        int suiteId,
        string guid) =>
        catalog.TryGetValue(normalizeGuid(guid), out var defs) switch
        {
            true =>
                ListModule.TryHead(
                    ListModule.SortWith(
                        FuncConvert.FromFunc<MenuNodeDefinition, MenuNodeDefinition, int>((a, b) => b.suiteId.CompareTo(a.suiteId)),
                        ListModule.Filter(
                            FSharpFunc<MenuNodeDefinition, bool>.FromConverter(d => d.suiteId <= suiteId && (d.suiteId >= 1000) == (suiteId >= 1000)),
                            defs))),
            _ =>
                null
        };

    /// <summary>
    /// Unknown names come back unchanged, in their original case.
    /// </summary>
    internal static string chainLabel(string name) =>
        name.ToUpperInvariant() switch
        {
            "NEXTNODEID" => "next",
            "PARENTNODEID" => "parent",
            "FIRSTCHILD" => "first child",
            "MEMBEROFMENU" => "menu",
            _ => name
        };

    // Renders delta properties as readable text, resolving link targets.
    public static string detail(
        IReadOnlyDictionary<string, FSharpList<MenuNodeDefinition>> catalog,
        int suiteId,
        FSharpList<Property> properties)
    {
        // Deleted is left out. A non-chain, single-line value whose name does not end in ML shows
        // as Name = value, and a chain property shows as label → described target. Anything else,
        // including a property without a string value, shows as its bare name, and the parts are
        // joined with commas.
        return StringModule.Concat(", ",
            ListModule.Map(
                FSharpFunc<Property, string>.FromConverter(p => stringValue(p) switch
                {
                    { Value: var v } when !isChainProperty((p.name()?.Name ?? "")) && !(p.name()?.Name ?? "").EndsWith("ML") && !v.Contains('\n') =>
                        (p.name()?.Name ?? "") + " = " + v.Trim(),
                    { Value: var v } when isChainProperty((p.name()?.Name ?? "")) =>
                        chainLabel((p.name()?.Name ?? "")) + " → " + describe(catalog, suiteId, v),
                    _ =>
                        (p.name()?.Name ?? "")
                }),
                ListModule.Filter(
                    FSharpFunc<Property, bool>.FromConverter(p => !string.Equals((p.name()?.Name ?? ""), "Deleted", StringComparison.OrdinalIgnoreCase)),
                    properties)));
    }
}
