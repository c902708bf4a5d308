namespace Prism.Host;

/// <summary>What <see cref="Session.Query"/> is asked; each answer is JSON or a short status.</summary>
public enum QueryKind
{
    /// <summary>Every root's panels, parents first: {"nodes":[{"h","root"?,"p","d","t","e","id","c","r","v","x"}]}.</summary>
    UiTree,
    /// <summary>One panel's box, styles and matching rules, in the short keys PanelDescription reads.</summary>
    InspectPanel,
    /// <summary>An edit of one panel, given as {"op":"style"|"unset"|"class",...}: "ok" or "error: why".</summary>
    EditPanel,
    /// <summary>Lights a panel with the inspector's overlay, or nothing for handle 0 (the F12 key's code).</summary>
    Highlight = 103,
}
