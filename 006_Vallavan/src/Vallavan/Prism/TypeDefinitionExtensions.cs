/*
 * Builds display strings for type definitions: a reference as name[format] with an optional
 * HTML-encoded description, an optional security filtering wrapper, suffixes for event and dispose
 * flags, and a comma joiner.
 */
using System;
using System.Web;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism;

[AutoOpen]
public static class TypeDefinitionExtensions
{
    internal static string FormatReference(string name, Reference value, FSharpOption<string> desc)
    {
        // An F# None option is null, so a missing description yields just "name[format]".
        if (desc == null)
            return name + "[" + value.Format + "]";
        else
        {
            var d = desc.Value;
            // The description is HTML-encoded so characters such as < or & cannot break the
            // surrounding markup.
            return name + "[" + value.Format + " - " + HttpUtility.HtmlEncode(d) + "]";
        }
    }

    internal static string FormatSecurityFiltering(FSharpOption<Vallavan.Syntax.SecurityFiltering>? sf)
    {
        if (sf == null)
            return "";
        else
        {
            var f = sf.Value;
            return "SecurityFiltering(" + f.Item + ")";
        }
    }

    internal static string FormatWithEvents(WithOrWithoutEvents w) =>
        w switch
        {
            WithOrWithoutEvents.WithEvents => " (with events)",
            WithOrWithoutEvents.WithoutEvents => ""
        };

    internal static string FormatSuppressDispose(SuppressDispose sp) =>
        sp switch
        {
            SuppressDispose.SuppressDispose => " (suppress dispose)",
            SuppressDispose.DoNotSuppressDispose => ""
        };

    /// <summary>
    /// Curried so F# folds can use it. An empty left side returns the right alone: "" and "a" give
    /// "a", then "a" and "b" give "a, b".
    /// </summary>
    internal static readonly FSharpFunc<string, FSharpFunc<string, string>> JoinWithComma =
        FuncConvert.FromFunc<string, string, string>((s, ss) =>
            string.Equals(s, "") ? ss : s + ", " + ss);
}
