namespace Prism.UI;

/// <summary>
/// The kind of a node in the rendered tree.
/// </summary>
internal enum RenderNodeKind : byte { Host, Component, Element, Text, Markup, Style }
