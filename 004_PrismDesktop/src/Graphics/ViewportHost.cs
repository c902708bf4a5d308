using System;
using System.Collections.Generic;
using System.Linq;
using Prism.UI;
using static Prism.Desktop.Native.PrismNative;

namespace Prism.Desktop.Graphics;

/// <summary>The targets a viewport draws into, and the one its block shows.</summary>
internal sealed class ViewportTargets : IDisposable
{
    public required GpuTexture Color { get; init; }
    public required GpuTexture Depth { get; init; }
    public required GpuTexture Resolved { get; init; }
    public required GpuTexture Shown { get; init; }
    public required int Width { get; init; }
    public required int Height { get; init; }
    public required int Samples { get; init; }
    public required TextureFormat ColorFormat { get; init; }
    public required TextureFormat? DepthFormat { get; init; }
    public required ViewportFormat Format { get; init; }

    /// <summary>The size target dimensions round up to - a multiple of 64, at least 64, so resizing reallocates rarely.</summary>
    public static int Bucket(int size) => Math.Max(64, (size + 63) & ~63);

    /// <summary>
    /// Compares bucketed sizes, so resizing within one 64-pixel bucket keeps the existing textures.
    /// </summary>
    public bool Fits(int width, int height, int samples, ViewportFormat format, TextureFormat? depthFormat)
        => Bucket(width) == Width && Bucket(height) == Height && samples == Samples
            && format == Format && depthFormat == DepthFormat;

    public void Dispose()
    {
        // Resolved and Shown may be the same object as Color, and Depth may be null; Distinct
        // avoids disposing a shared texture twice.
        foreach (var texture in new GpuTexture?[] { Color, Depth, Resolved, Shown }.Distinct())
            texture?.Dispose();
    }
}

/// <summary>
/// The viewports drawn into a window in its frame: their render callbacks run in the window's poll, all on one
/// clock and in one command buffer, and each viewport's shown target is bound to its block. A continuous
/// viewport keeps the window rendering.
/// </summary>
internal sealed class ViewportHost
{
    private readonly Func<double> _clock;
    private readonly ShaderHotReload? _reload;
    private readonly Func<Panel, uint> _windowOf;
    private uint _lockedWindow;
    private readonly List<Viewport> _painted = [];
    private readonly HashSet<Viewport> _live = [];

    public ViewportHost(Gpu gpu, Func<double> clock, Func<Panel, uint> windowOf)
    {
        Gpu = gpu;
        _clock = clock;
        _windowOf = windowOf;
        // The most recently made host replaces any earlier one as Current.
        Current = this;
        _reload = ShaderHotReload.Start();
    }

    /// <summary>The window's host, for the viewport events' native registrations.</summary>
    public static ViewportHost? Current { get; private set; }

    /// <summary>The GPU the viewports draw with.</summary>
    public Gpu Gpu { get; }

    /// <summary>Wakes the window's poll.</summary>
    public static void Wake() => Prism.Desktop.Native.PrismNative.Wake();

    /// <summary>Notes a viewport whose presenter is being painted this frame - the only viewports a frame renders.</summary>
    public void NotePainted(Viewport v)
    {
        _painted.Add(v);
        // _painted lasts one frame, while _live keeps a viewport until Removed.
        _live.Add(v);
    }

    /// <summary>The viewport the pointer is locked on, between frames.</summary>
    public Viewport? Locked { get; private set; }

    /// <summary>Locks the pointer on a viewport, reporting relative motion; a lock held elsewhere moves.</summary>
    public void Lock(Viewport v)
    {
        if (Locked == v)
            return;
        // Only one viewport holds the lock; the previous one is released and notified first.
        Unlock();

        var root = ((Panel)v).FindRootPanel();
        var window = root is not null ? _windowOf(root) : 0u;
        if (window == 0)
            return; // not in a window right now

        Locked = v;
        _lockedWindow = window;
        // Under PRISM_SCRIPT the lock is tracked, but the OS pointer is never captured.
        if (!s_scripted)
            WindowRelativeMouse(window, 1);
    }

    /// <summary>Releases the pointer from the locked viewport and tells it so.</summary>
    public void Unlock()
    {
        var v = Locked;
        if (v is null)
            return;
        // Cleared before the event is raised, so a handler that calls Lock or Unlock sees no lock
        // held.
        Locked = null;
        // scripted (PRISM_SCRIPT): the pointer is left alone
        if (!s_scripted)
            WindowRelativeMouse(_lockedWindow, 0);
        _lockedWindow = 0;
        v.RaiseMouseUnlocked();
    }

    /// <summary>Relative motion, dispatched to the viewport the pointer is locked on.</summary>
    public void Delta(System.Numerics.Vector2 delta)
    {
        Locked?.RaiseMouseDelta(delta);
    }

    /// <summary>The window losing focus: every live viewport's keys are released and the pointer unlocked.</summary>
    public void FocusLost()
    {
        // Keys held when focus goes would never see a key-up, so they are released on every live
        // viewport.
        foreach (var v in _live)
            v.ReleaseKeys();
        Unlock();
    }

    /// <summary>
    /// A viewport removed from the tree: the pointer released if it held it, its block unbound and its targets disposed.
    /// </summary>
    public void Removed(Viewport v)
    {
        if (Locked == v)
            Unlock();
        // A viewport never painted has no binding or targets to release.
        if (!_live.Remove(v))
            return;
        GpuUnbind(v.Handle);
        v.Targets?.Dispose();
        v.Targets = null;
    }

    /// <summary>The texture format of a viewport's depth setting, or null for none.</summary>
    public static TextureFormat? DepthFormatOf(ViewportDepth depth) => depth switch
    {
        ViewportDepth.D32 => TextureFormat.D32,
        ViewportDepth.D24S8 => TextureFormat.D24S8,
        _ => null,
    };

    /// <summary>Runs the frame's callbacks; whether the window should keep rendering continuously.</summary>
    public bool Frame()
    {
        // the locked viewport left the tree or stopped painting - the pointer released
        if (Locked is { } locked && (((Panel)locked).IsDeleted || !_painted.Contains(locked)))
            Unlock();

        // idle: no viewport live or painted and no GPU work - shader reloads still apply
        if (_live.Count == 0 && _painted.Count == 0 && !Gpu.Busy)
        {
            // Reloads are still applied while idle, so none are left pending until a viewport
            // appears.
            _reload?.Apply(Gpu);
            return false;
        }

        // a reload redraws every live viewport with the programs it just got
        if (_reload is not null && Gpu.Available && _reload.Apply(Gpu))
            foreach (var v in _live)
                v.Invalidate();

        // a device change dropped every target on this GPU - each viewport rebuilds its targets and redraws
        if (Gpu.Update())
            foreach (var v in _live)
            {
                // The old targets belonged to the lost device and aren't disposed; clearing Failed
                // lets a viewport that failed before try again.
                v.Targets = null;
                v.Failed = false;
                v.Invalidate();
            }

        var continuous = false;
        var cmd = nint.Zero;

        // the frame's command buffer is acquired on demand, whoever asks first: this frame's rendering, or a buffer
        // operation recorded outside any frame that nothing else would make a frame run for
        bool AcquireCommands()
        {
            // Acquired at most once per frame, whoever asks first.
            if (cmd != 0)
                return true;
            cmd = Sdl.AcquireCommandBuffer(Gpu.Device);
            if (cmd == 0)
            {
                Prism.Diagnostics.Log.Warning("prism: SDL_AcquireGPUCommandBuffer failed: " + Sdl.Error + "\n");
                return false;
            }

            // operations recorded outside any frame run first, ahead of this frame's callbacks
            Gpu.Flush(cmd);
            return true;
        }

        var time = _clock();
        var timer = System.Diagnostics.Stopwatch.GetTimestamp();
        try
        {
            // Distinct, because a viewport painted in several places is still rendered only once
            // per frame.
            foreach (var v in _painted.Distinct())
            {
                // TakeDirty runs before Continuous is checked, so a continuous viewport's dirty
                // flag is also consumed.
                if (v.TakeDirty() || v.Continuous)
                {
                    continuous |= v.Continuous; // a continuous viewport keeps the window rendering
                    if (!Gpu.Available)
                    {
                        // The failure is logged once, then Failed suppresses repeats.
                        if (!v.Failed) Fail(v, "no SDL_GPU device (PRISM_GPU=d3d9 draws with Direct3D 9, which has no viewports)");
                    }
                    else
                    {
                        if (v.Failed || !Ensure(v) || !AcquireCommands())
                            continue;

                        // A first draw has LastDrawn below zero and gets a delta of zero rather
                        // than the whole clock time.
                        var frame = new ViewportFrame(v, cmd, time, v.LastDrawn < 0 ? 0 : time - v.LastDrawn);
                        // A throwing callback is logged, and the frame is still finished and
                        // shown.
                        try { v.OnRender?.Invoke(frame); }
                        catch (Exception ex) { Prism.Diagnostics.Log.Warning($"prism: a viewport's OnRender threw: {ex}\n"); }
                        frame.Finish(); // ends any open pass and guarantees the targets were cleared
                        var t = v.Targets!;

                        // an HDR viewport tone maps its resolved image, exposed, into the shown target at its drawn size
                        if (t.Format == ViewportFormat.Hdr)
                        {
                            // Exposure is in stops: 1 doubles the brightness, -1 halves it.
                            var exposure = MathF.Pow(2, v.Exposure);
                            int mapping = v.Tonemap switch
                            {
                                ViewportTonemap.Reinhard => 1,
                                ViewportTonemap.Linear => 2,
                                _ => 0,
                            };
                            // The last two arguments are the UV scale for the drawn part of the
                            // bucketed texture: 100 pixels in a 128 target gives 0.78125.
                            GpuTonemap(cmd, t.Resolved.Handle, t.Shown.Handle, v.PixelWidth, v.PixelHeight,
                                exposure, mapping, (float)v.PixelWidth / t.Width, (float)v.PixelHeight / t.Height);
                        }

                        v.LastDrawn = time;
                        // The serial may wrap around, and only changes, not order, matter.
                        GpuBind(v.Handle, t.Shown.Handle, unchecked(++v.Serial));
                    }
                }
            }

            // Work queued outside any frame still gets a submission when no viewport drew.
            if (cmd == 0 && Gpu.Available && Gpu.HasPending)
                AcquireCommands(); // a submit that drew nothing still lands this frame's operations
        }
        finally
        {
            // Cleared in finally, so a throw doesn't carry this frame's painted list into the
            // next.
            _painted.Clear();
            // a submit the driver refused takes its operations with it - the device is replaced
            if (cmd != 0 && !Gpu.Submit(cmd))
            {
                Prism.Diagnostics.Log.Warning("prism: the GPU refused the viewports' frame (" + Sdl.Error + "); replacing the device\n");
                if (GpuRecover() != 0) Prism.Diagnostics.Log.Warning("prism: " + LastError + "\n");
            }

            if (cmd != 0) Bench.Viewports((float)System.Diagnostics.Stopwatch.GetElapsedTime(timer).TotalMilliseconds);
        }

        // Pending GPU work keeps the window polling until it completes.
        return continuous || Gpu.Busy;
    }

    /// <summary>
    /// A viewport's targets, sized to the drawn size (bucketed up) and recreated whenever the samples or format change;
    /// false when SDL_GPU won't give them (the caller shows the window without this viewport's block this frame).
    /// </summary>
    private bool Ensure(Viewport v)
    {
        var hdr = v.Format == ViewportFormat.Hdr;
        var colorFormat = hdr ? TextureFormat.Rgba16F : TextureFormat.Rgba8;

        // The request is limited to 1-8 and to what the device supports for the colour format,
        // then rounded down to 1, 2, 4 or 8: 6 becomes 4.
        var samples = Math.Min(Math.Clamp(v.Samples, 1, 8), Gpu.MaxSamples(colorFormat));
        samples = samples >= 8 ? 8 : samples >= 4 ? 4 : samples >= 2 ? 2 : 1;
        var depthFormat = DepthFormatOf(v.Depth);
        if (depthFormat == TextureFormat.D24S8 && !Gpu.SupportsFormat(TextureFormat.D24S8, TextureUsage.DepthTarget))
            depthFormat = TextureFormat.D32S8;

        var existing = v.Targets;
        if (existing is not null && existing.Fits(v.PixelWidth, v.PixelHeight, samples, v.Format, depthFormat))
            return true;

        v.Targets?.Dispose();
        v.Targets = null;
        // Unbound before the new textures exist, so the block never shows a disposed texture.
        GpuUnbind(v.Handle);
        var width = ViewportTargets.Bucket(v.PixelWidth);
        var height = ViewportTargets.Bucket(v.PixelHeight);
        try
        {
            // the color target the passes draw into: sampleable only when single-sampled (a multisample target
            // can only be a pass's color attachment, its resolve, or a blit's source)
            var color = Gpu.CreateTexture(new TextureDescription(colorFormat, width, height,
                TextureUsage.ColorTarget | (samples == 1 ? TextureUsage.Sampler : 0), Samples: samples));
            // multisampled scene rendering resolves into a single-sampled copy: the scene-reading passes - HDR tone
            // mapping included - see the resolved image
            var resolved = samples == 1 ? color : Gpu.CreateTexture(new TextureDescription(colorFormat, width, height,
                TextureUsage.Sampler | TextureUsage.ColorTarget));
            // an HDR viewport's shown target, which the tone map writes
            var hdrResolved = hdr ? Gpu.CreateTexture(new TextureDescription(TextureFormat.Bgra8, width, height,
                TextureUsage.Sampler | TextureUsage.ColorTarget)) : resolved;
            // sampleable too when single-sampled and the format allows it - otherwise depth stays target-only
            var depthUsage = TextureUsage.DepthTarget;
            if (depthFormat is { } df && samples == 1 && Gpu.SupportsFormat(df, TextureUsage.Sampler | TextureUsage.DepthTarget))
                depthUsage |= TextureUsage.Sampler;
            var depth = depthFormat is { } f
                ? Gpu.CreateTexture(new TextureDescription(f, width, height, depthUsage, Samples: samples))
                : null;
            v.Targets = new ViewportTargets
            {
                Color = color, Depth = depth, Resolved = resolved, Shown = hdrResolved,
                Width = width, Height = height, Samples = samples,
                ColorFormat = colorFormat, DepthFormat = depthFormat, Format = v.Format,
            };
            return true;
        }
        catch (InvalidOperationException ex)
        {
            // Only InvalidOperationException marks the viewport failed; it isn't retried until a
            // device change clears Failed.
            Fail(v, ex.Message);
            return false;
        }
    }

    private static void Fail(Viewport v, string why)
    {
        v.Failed = true;
        Prism.Diagnostics.Log.Warning("prism: a viewport is unavailable: " + why + "\n");
    }

    /// <summary>
    /// Read once at startup; any non-empty value counts as scripted.
    /// </summary>
    private static readonly bool s_scripted =
        !string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("PRISM_SCRIPT"));
}
