using System.Diagnostics;

namespace Vallavan.Basis;

/// <summary>
/// Says when an interval has passed: IsNext answers true once the interval has elapsed since the
/// ticker was made or since it last answered true, and false in between.
/// </summary>
public sealed class Ticker
{
    readonly long interval;
    long last = Stopwatch.GetTimestamp();

    public Ticker(TimeSpan interval) => this.interval = (long)(interval.TotalSeconds * Stopwatch.Frequency);

    public bool IsNext()
    {
        var now = Stopwatch.GetTimestamp();
        if (now - last < interval) return false;
        last = now;
        return true;
    }
}
