using System.Numerics;

namespace Prism.UI;

/// <summary>
/// Represents an exploded msg-based event that is sent through the Panel tree, this can be used if 
/// you're doing msg-based code rather than have handlers arbitrarily called when a condition happens. 
/// 
/// Also allows attaching arbitrary data, like when dragging or when passing additional metadata
/// </summary>
public class PanelEvent
{
    public PanelEvent(string name, Panel target)
    {
        Name = name;
        Target = target;
    }

    public string Name { get; }
    public Panel Target { get; }

    /// <summary>
    /// Starts true. StopPropagation only clears it and nothing shown sets it back.
    /// </summary>
    public bool Propagate { get; private set; } = true;

    /// <summary>
    /// This can differ from Target while the event travels through the tree.
    /// </summary>
    public Panel This { get; internal set; }
    public void StopPropagation()
    {
        Propagate = false;
    }

    public bool DefaultPrevented { get; private set; }

    /// <summary>
    /// Unlike Propagate and DefaultPrevented, Handled can be set and cleared freely.
    /// </summary>
    public bool Handled { get; set; }
    public void PreventDefault()
    {
        DefaultPrevented = true;
    }

    public object? Value { get; init; }
}

/// <summary>
/// Represents a mouse event that is sent through the Panel tree
/// </summary>
public class MousePanelEvent(string name, Panel target) : PanelEvent(name, target)
{
    /// <summary>
    /// Positions default to the zero vector, and WheelDelta is 0 for non-wheel events.
    /// </summary>
    public Vector2 ScreenPosition { get; init; } = default;
    public Vector2 LocalPosition { get; init; } = default;
    public MouseButton Button { get; init; }
    public float WheelDelta { get; init; } = 0;
}


/// <summary>
/// Represents a key event that is sent through the Panel tree
/// </summary>
public class KeyPanelEvent(string name, Panel target) : PanelEvent(name, target)
{
    public UiKey Key { get; init; } = UiKey.None;
    /// <summary>
    /// Char is '\0' when the key produces no character.
    /// </summary>
    public char Char { get; init; } = '\0';
    public bool Repeat { get; init; } = false;
    public KeyModifiers Modifiers { get; init; } = KeyModifiers.None;
}
