namespace Vallavan.Services.WorkspaceQuery.Highlighting;

/// <summary>How a code line is marked in the margin: not at all, or marked by the user (its glyph comes from the CodeLineMarkerTemplates converter).</summary>
public enum LineMarkingType
{
    None,
    Marked,
}
