namespace Prism.UI;

/// <summary>
/// The hover tooltip. <see cref="Overlays"/> creates it for the element under
/// the pointer, showing its <c>title</c>.
/// </summary>
public sealed class Tooltip : Panel
{
    public Tooltip(string text)
    {
        ElementName = "tooltip";
        TopLayer = true;
        // The label is this panel's only child, and its text is swapped in place when the title
        // changes.
        Text = AddChild<Label>();
        Text.Text = text;
    }

    public Label Text { get; }

    /// <summary>Engine child — a <c>title</c> on it would give it a tooltip of its own.</summary>
    internal override bool IsAuxiliary => true;
}
