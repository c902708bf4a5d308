namespace Prism.UI;

/// <summary>
/// A list element's visible window changed.
///
/// First and Last are the window in child index space, inclusive; -1 stands for
/// empty.
/// </summary>
public sealed class RangePanelEvent: PanelEvent
{
    public RangePanelEvent(Panel target, int first, int last)
    : base("onrange", target)
    {
        First = first;
        Last  = last;
    }

    /// <summary>
    /// Equals Last when exactly one child is visible.
    /// </summary>
    public int First { get; }

    public int Last { get; }
}
