/*
 * Exposes one MSAGL node and one edge, each built once and shared by every caller.
 */
using Microsoft.Msagl.Drawing;

namespace Vallavan.Prism.ViewModel.GraphControl;

/// <summary>Shared MSAGL graph objects.</summary>
public static class StyleTemplateObjects
{
    public static Node Node { get; } = new Microsoft.Msagl.Drawing.Node("a");
    /// <summary>
    /// The edge joins ids a and b and has a null label.
    /// </summary>
    public static Edge Edge { get; } = new Microsoft.Msagl.Drawing.Edge(
        "a",
        null,
        "b");
}
