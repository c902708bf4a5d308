using Prism.UI;

namespace Prism.Host;

/// <summary>When a root next needs a frame while no input arrives: at once while a transition or
/// keyframe animation runs, at the next change a timed panel (a caret's blink, a menu's delay)
/// reports, and never for a still tree.</summary>
public static class FrameSchedule
{
    /// <summary>Seconds on the clock the session's frames run on (FrameArgs.Time), or
    /// double.PositiveInfinity.</summary>
    public static double NextFrameAt(RootPanel root)
    {
        double now = root.Time;
        return Walk(root, now, double.PositiveInfinity);
    }

    static double Walk(Panel panel, double now, double due)
    {
        if (panel.IsDeleted) return due;
        if (panel.IsAnimatingStyle) due = Math.Min(due, now);
        if (panel is ITimedPanel timed) due = Math.Min(due, timed.NextChangeAt(now));
        var children = panel.Children;
        for (int i = 0; i < children.Count && due > now; i++) due = Walk(children[i], now, due);
        return due;
    }
}
