/*
 * Holds one node of a flattened panel snapshot, with integer parent and depth fields placing it in
 * the tree.
 */
namespace Prism.UI;

/// <summary>One node in a <see cref="UiInspector.Flatten"/> snapshot.</summary>
public readonly record struct UiPanelNode(
    Panel Panel, int Parent, int Depth, string TypeName, string? ElementName, string? Id,
    string? Classes, PseudoClass PseudoClass, UiRect Rect, bool Visible, string? Text)
{
    /// <summary>
    /// Recomputed on every read from ElementName, Id and Classes, so it always matches the stored
    /// fields.
    /// </summary>
    public string Selector => UiInspector.SelectorOf(ElementName, Id, Classes);
}
