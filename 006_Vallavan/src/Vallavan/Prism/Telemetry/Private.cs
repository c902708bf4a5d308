/*
 * Tracks how many users hold a shared object: each Use call atomically raises a counter and
 * returns a handle whose disposal atomically lowers it again.
 */
using System;
using System.Threading;

namespace Vallavan.Prism.Telemetry;

internal static class Private
{
    internal sealed class SharedSuspendable
    {
        internal int counter;

        internal IDisposable Use()
        {
            Interlocked.Increment(ref counter);
            return new UseRelease(this);
        }
    }

    internal sealed class UseRelease : IDisposable
    {
        public SharedSuspendable owner;

        public UseRelease(SharedSuspendable owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Explicit implementation, so this is reached only through IDisposable, such as a using
        /// block.
        /// </summary>
        void IDisposable.Dispose()
        {
            Interlocked.Decrement(ref owner.counter);
        }
    }
}
