namespace Prism.UI;

/// <summary>Lays out a run of text for the given specification and width limit.</summary>
public interface ITextEngine
{
    /// <summary>
    /// maxWidth is the wrap limit, and the spec is passed by reference to avoid copying.
    /// </summary>
    TextLayout Layout(string text, in TextSpec spec, float maxWidth);
}

/// <summary>Receives events raised by a panel.</summary>
public interface IEventSink
{
    /// <summary>
    /// Called once for each event the panel raises.
    /// </summary>
    void Receive(PanelEvent e);
}
