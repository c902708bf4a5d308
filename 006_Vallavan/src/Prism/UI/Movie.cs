/*
 * Plays a video into the image's rect. The movie source becomes a texture key, unique to this
 * instance, that is set as the image's Src, and Tick asks the root panel's texture provider to
 * load that key, attaching the result once it is an IUiMoviePlayer. Until then, play, pause, stop
 * and seek requests wait in fields and are applied on attach, along with loop, mute and volume.
 * Each Tick compares the player's state and end counter with the last values seen, raising onplay,
 * onpause and onended. Changing the source or deleting the element unloads the key and drops the
 * player.
 */
using System.Globalization;

namespace Prism.UI;

/// <summary>A video played into a rect - <c>&lt;movie src="x.ogv" autoplay loop muted /&gt;</c>.
/// The decoding engine sits behind <see cref="IUiMoviePlayer"/>, handed out by the
/// texture provider for the movie's key.</summary>
public class Movie : Image
{
    private static int s_next;
    /// <summary>
    /// Taken from a shared counter with Interlocked, so each instance gets a distinct number and
    /// two movies with the same src load separate players.
    /// </summary>
    private readonly int _instance = Interlocked.Increment(ref s_next);
    private string? _movieSrc;
    private string? _key;
    private IUiMoviePlayer? _player;
    private IUiTextureProvider? _textures;
    private bool _autoplay, _loop, _muted;
    private float _volume = 1;
    private MovieState? _wanted;
    private double? _seek;
    private MovieState _lastState;
    private int _lastEnded;

    public Movie() => ElementName = "movie";

    /// <summary><c>src</c> in RML is the image's - this is the clear one.</summary>
    public string? MovieSrc
    {
        get => _movieSrc;
        set
        {
            if (_movieSrc == value) return;
            ReleasePlayer();
            // With autoplay on, the new source starts playing once its player attaches; ??= keeps
            // a command that is already pending.
            if (_autoplay) _wanted ??= MovieState.Playing;
            _movieSrc = string.IsNullOrEmpty(value) ? null : value;
            _key = _movieSrc == null ? null : $"prism-movie://{_instance}/{_movieSrc}";
            Src = _key;
        }
    }

    public bool Autoplay
    {
        get => _autoplay;
        set
        {
            _autoplay = value;
            if (value && _player == null) _wanted ??= MovieState.Playing;
        }
    }

    public bool Loop
    {
        get => _loop;
        set { _loop = value; if (_player != null) _player.Loop = value; }
    }

    public bool Muted
    {
        get => _muted;
        set { _muted = value; if (_player != null) _player.Muted = value; }
    }

    public float Volume
    {
        get => _volume;
        set { _volume = Math.Clamp(value, 0, 1); if (_player != null) _player.Volume = _volume; }
    }

    public MovieState State => _player?.State ?? MovieState.Stopped;
    public double Position => _player?.Position ?? 0;
    public double Duration => _player?.Duration ?? 0;

    /// <summary>The player's sound handle, or 0 while no player is attached.</summary>
    public int Sound => _player?.Sound ?? 0;

    public void Play() => Command(MovieState.Playing);
    public void Pause() => Command(MovieState.Paused);
    public void Stop() => Command(MovieState.Stopped);

    public void Seek(double seconds)
    {
        // Negative times clamp to 0, so Seek(-2) goes to the start; with no player the seek is
        // kept for the attach in Tick.
        if (_player != null) _player.Seek(Math.Max(0, seconds));
        else _seek = Math.Max(0, seconds);
    }

    private void Command(MovieState state)
    {
        // Only the latest command made before attach survives, since each call overwrites the
        // pending one.
        if (_player == null) { _wanted = state; return; }
        switch (state)
        {
            case MovieState.Playing: _player.Play(); break;
            case MovieState.Paused: _player.Pause(); break;
            default: _player.Stop(); break;
        }
    }

    public override void SetProperty(string name, object? value)
    {
        var text = value?.ToString();
        switch (name.ToLowerInvariant())
        {
            case "src": MovieSrc = text; break;
            case "autoplay": Autoplay = Flag(text); break;
            case "loop": Loop = Flag(text); break;
            case "muted": Muted = Flag(text); break;
            case "volume":
                if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var volume))
                    Volume = volume;
                break;
            case "play": Play(); break;
            case "pause": Pause(); break;
            case "stop": Stop(); break;
            case "seek":
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var at))
                    Seek(at);
                break;
            default: base.SetProperty(name, value); break;
        }
    }

    /// <summary>
    /// Only "false" and "0" turn a flag off; null and empty text count as true, so a bare attribute
    /// such as autoplay switches it on.
    /// </summary>
    private static bool Flag(string? text) => text is not ("false" or "0");

    public override void Tick()
    {
        base.Tick();
        if (_player == null)
        {
            _textures ??= FindRootPanel()?.Textures;
            // Retried on every Tick until a key is set and the provider hands back a player.
            if (_key == null || _textures?.Load(_key) is not IUiMoviePlayer player) return;
            _player = player;
            player.Loop = _loop;
            player.Muted = _muted;
            player.Volume = _volume;
            if (_seek is { } at) player.Seek(at);
            _seek = null;
            // Starts from the player's current count so completions before attach do not raise
            // onended.
            _lastEnded = player.Ended;
            if (_wanted is { } wanted) Command(wanted);
            _wanted = null;
            Layout.MarkDirty();
        }

        // Transitions fire through the actions lists, so a data model or a script can
        // chain one movie from another's completion.
        var state = _player.State;
        if (state != _lastState)
        {
            if (state == MovieState.Playing) CreateEvent(new PanelEvent("onplay", this));
            else if (_lastState == MovieState.Playing) CreateEvent(new PanelEvent("onpause", this));
            _lastState = state;
        }
        // Every change of the player's end counter is an event.
        var ended = _player.Ended;
        if (ended != _lastEnded)
        {
            _lastEnded = ended;
            CreateEvent(new PanelEvent("onended", this));
        }
    }

    private void ReleasePlayer()
    {
        if (_key != null) _textures?.Unload(_key);
        _player = null;
        // Cleared so the next Tick looks up the root panel's provider again.
        _textures = null;
        // Reset so the next player's state is compared against Stopped, not the dropped player's
        // last state.
        _lastState = MovieState.Stopped;
    }

    protected override void OnDeleted()
    {
        ReleasePlayer();
        base.OnDeleted();
    }
}
