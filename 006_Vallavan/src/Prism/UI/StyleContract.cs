namespace Prism.UI;

/// <summary>
/// Carries resolution context down the tree.
/// Important for nested properties (e.g: 'em' scales from parent).
/// Doesn't allocate heap memory as its a strict value type.
/// </summary>
public readonly record struct StyleResolveContext(float Scale, float FontSize, float RootFontSize, float ViewportWidth, float ViewportHeight)
{
}


/// <summary>
/// Defines how the style's backgrounds and content extends upon sizing this element
/// </summary>
public enum PanelStyleMode : byte
{
    /// <summary>
    /// Creates an inner size, border and padding are placed inside the defined size
    /// </summary>
    FixedContent,

    /// <summary>
    /// Fixed size, the border and padding is placed inside the element
    /// </summary>
    FixedBox,

    /// <summary>
    /// Create a content that takes extra space if necessary; border and padding are placed inside the element
    /// </summary>
    FlexContent,

    /// <summary>
    /// Create an extensible box that takes extra size if necessary; border and padding are placed inside the element
    /// </summary>
    FlexBox
}
