using System.Globalization;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism.ViewModel;

/// <summary>The single runs a type definition is written with: its punctuation, sizes, keywords and list separators.</summary>
public static partial class TypeDefinitionFormatter
{
    internal static TextContent punctuation(string text)
    {
        var run = new Run(text);
        SkinExtensions.ApplySkin(run, Skin.Type.TextElement.Punctuation);
        return TextContent.NewInline(run);
    }

    internal static TextContent number(int value)
    {
        var run = new Run(value.ToString(CultureInfo.InvariantCulture));
        SkinExtensions.ApplySkin(run, CodeKind.Number);
        return TextContent.NewInline(run);
    }

    internal static TextContent keyword(string text)
    {
        var run = new Run(text);
        SkinExtensions.ApplySkin(run, CodeKind.Keyword);
        return TextContent.NewInline(run);
    }

    /// <summary>The separator between the items of a list: the text given, ", " when none is.</summary>
    internal static TextContent separator(FSharpOption<string> text) => punctuation(text is null ? ", " : text.Value);
}
