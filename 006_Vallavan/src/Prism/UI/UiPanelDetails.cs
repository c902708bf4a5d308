using Prism.UI;

namespace Prism.UI;

/// <summary>One style declaration as the inspector lists it.</summary>
/// <param name="Property">Property name, kebab-cased, e.g. background-color.</param>
/// <param name="Value">The declaration's value text.</param>
/// <param name="Inherited">Whether the property is marked inherited.</param>
public readonly record struct UiStyleEntry(string Property, string Value, bool Inherited);

/// <summary>One panel's state, captured as owned values. It records identity, layout box,
/// interaction state, visibility, opacity, styles, matched rules and text. The record keeps no
/// reference back into the panel.</summary>
/// <param name="Selector">Element plus #id plus .classes, e.g. Panel#toolbar.primary.</param>
/// <param name="TypeName">Runtime class name, e.g. Label.</param>
/// <param name="Box">Layout output: the box the layout engine assigned.</param>
/// <param name="PseudoClass">Current interaction state.</param>
/// <param name="Visible">The panel's visible state.</param>
/// <param name="Opacity">The panel's opacity.</param>
/// <param name="ComputedStyle">The panel's resolved style declarations.</param>
/// <param name="MatchedRules">Each sheet rule that currently matches.</param>
/// <param name="InlineStyle">The panel's inline style source.</param>
/// <param name="Text">The panel's own text content (Label.Text, Image.Src); null when the panel
/// has no text of its own.</param>
public sealed record UiPanelDetails(string Selector, string TypeName, PanelBox Box,
    PseudoClass PseudoClass, bool Visible, float Opacity,
    IReadOnlyList<UiStyleEntry> ComputedStyle, IReadOnlyList<string> MatchedRules,
    string InlineStyle, string? Text);
