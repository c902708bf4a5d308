using System.Diagnostics;

namespace Prism.Diagnostics;

/// <summary>
/// Wall-clock time per <see cref="ProfileSection"/>: <c>using (Profiler.Scope(section))</c> adds the
/// time the block took to that section's total.
/// </summary>
public static class Profiler
{
    static readonly long[] s_ticks = new long[(int)ProfileSection.Count];

    public static ScopeTimer Scope( ProfileSection section ) => new( section, Stopwatch.GetTimestamp() );

    /// <summary>The time spent in a section since the last call for it, which starts it again at zero.</summary>
    public static TimeSpan Take( ProfileSection section )
        => Stopwatch.GetElapsedTime( 0, Interlocked.Exchange( ref s_ticks[(int)section], 0 ) );

    public readonly struct ScopeTimer : IDisposable
    {
        readonly ProfileSection _section;
        readonly long _start;

        internal ScopeTimer( ProfileSection section, long start )
        {
            _section = section;
            _start = start;
        }

        public void Dispose() => Interlocked.Add( ref s_ticks[(int)_section], Stopwatch.GetTimestamp() - _start );
    }
}
