namespace Vallavan.Services.WorkspaceQuery.Highlighting;

/// <summary>
/// How a code line is marked in the margin: not at all, or where it sits in the marked range of the
/// lines at its level (a lone marked line, the range's first or last line, or a line between them);
/// its glyph comes from the CodeLineMarkerTemplates converter.
/// </summary>
public enum LineMarkingType
{
    None,
    Single,
    First,
    Between,
    Last,
}
