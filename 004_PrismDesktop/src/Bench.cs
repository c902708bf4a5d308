using System.Diagnostics;
using Prism.Diagnostics;

namespace Prism.Desktop;

/// <summary>
/// Frame timing for PRISM_BENCH=1: counts the loop's frames, what they presented, what was skipped as
/// unchanged and what resizing and viewports cost, and logs a summary once a second and at the end.
/// Without the variable every call returns at once.
/// </summary>
internal static class Bench
{
    private static readonly bool s_on = Environment.GetEnvironmentVariable("PRISM_BENCH") == "1";
    private static readonly Stopwatch s_clock = Stopwatch.StartNew();
    private static double s_since;
    private static long s_frames, s_presented, s_unchanged, s_resizes;
    private static float s_drawMs, s_managedMs, s_viewportMs;

    /// <summary>A window was presented in this frame.</summary>
    public static void Presented(DesktopApp app)
    {
        if (!s_on) return;
        s_presented++;
        s_drawMs += app.LastStats.DrawMs + app.LastStats.PresentMs;
    }

    /// <summary>A frame ran and nothing it drew differed from what the windows show.</summary>
    public static void Unchanged(DesktopApp app)
    {
        if (s_on) s_unchanged++;
    }

    /// <summary>A window changed size.</summary>
    public static void Resizing()
    {
        if (s_on) s_resizes++;
    }

    /// <summary>What the viewports' rendering took in this frame.</summary>
    public static void Viewports(float ms)
    {
        if (s_on) s_viewportMs += ms;
    }

    /// <summary>One pass of the loop ended.</summary>
    public static void Tick(DesktopApp app)
    {
        if (!s_on) return;
        s_frames++;
        s_managedMs += app.LastManagedMs;
        double now = s_clock.Elapsed.TotalSeconds;
        if (now - s_since < 1) return;
        Report("bench", now - s_since);
        s_since = now;
        s_frames = s_presented = s_unchanged = s_resizes = 0;
        s_drawMs = s_managedMs = s_viewportMs = 0;
    }

    /// <summary>The app is closing: the last partial second is reported.</summary>
    public static void Finished(DesktopApp app)
    {
        if (s_on && s_frames > 0) Report($"bench (end, {app.Frames} frames, {app.Presented} presents)", s_clock.Elapsed.TotalSeconds - s_since);
    }

    private static void Report(string what, double seconds)
    {
        double per = Math.Max(1, s_frames);
        Log.Msg(string.Create(System.Globalization.CultureInfo.InvariantCulture,
            $"{what}: {s_frames / seconds:0.0} frames/s, {s_presented} presented, {s_unchanged} unchanged, {s_resizes} resizes; managed {s_managedMs / per:0.00} ms, drawing {s_drawMs / Math.Max(1, s_presented):0.00} ms a present, viewports {s_viewportMs / per:0.00} ms\n"));
    }
}
