namespace Vallavan.Prism;

using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

// The value readers of the menu-delta module: a node guid as a comparison key, a property's value
// as text, and a link target as readable text.
public static partial class MenuSuiteDelta
{
    /// <summary>
    /// The guid as a key: brackets and braces around it dropped, upper case, e.g. "[{ab-cd}]"
    /// gives "AB-CD".
    /// </summary>
    public static string normalizeGuid(string guid) =>
        (guid ?? "").Trim().TrimStart('[').TrimEnd(']').Trim().TrimStart('{').TrimEnd('}').Trim().ToUpperInvariant();

    /// <summary>
    /// A property's value as written (Yes/No for a boolean, options joined by commas); None for a
    /// property that holds no single value.
    /// </summary>
    public static FSharpOption<string> stringValue(Property property) =>
        property switch
        {
            Property.StringProperty p => FSharpOption<string>.Some(p.Item2),
            Property.EnumLiteralProperty p => FSharpOption<string>.Some(p.Item2),
            Property.OptionStringProperty p => FSharpOption<string>.Some(string.Join(",", p.Item2)),
            Property.IntProperty p => FSharpOption<string>.Some(p.Item2.ToString(System.Globalization.CultureInfo.InvariantCulture)),
            Property.BooleanProperty p => FSharpOption<string>.Some(p.Item2 ? "Yes" : "No"),
            _ => null,
        };

    /// <summary>
    /// A link target for the report: the node's name and type from the definition that applies to
    /// the suite, or the short guid when no suite defines it.
    /// </summary>
    public static string describe(
        IReadOnlyDictionary<string, FSharpList<MenuNodeDefinition>> catalog,
        int suiteId,
        string guid)
    {
        var definition = resolve(catalog, suiteId, guid);
        if (definition == null)
            return shortGuid(guid);
        var node = definition.Value;
        return string.IsNullOrWhiteSpace(node.nodeType) ? $"'{node.name}'" : $"{node.nodeType} '{node.name}'";
    }
}
