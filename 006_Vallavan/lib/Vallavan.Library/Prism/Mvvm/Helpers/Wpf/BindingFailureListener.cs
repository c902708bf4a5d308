/*
 * Counts WPF data binding errors and keeps each distinct message. Start attaches a listener to the
 * binding trace source, which then calls TraceEvent, possibly from several threads; so the count
 * changes only through Interlocked and messages go into a concurrent dictionary used as a set.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Windows;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.Mvvm.Helpers.Bindings
{
    /// <summary>
    /// Listens to the data binding trace of WPF and counts the errors it reports; the distinct
    /// messages are kept for reports. Start attaches it to the binding trace at warning level.
    /// </summary>
    public sealed class BindingFailureListener : TraceListener, IBindingFailureMetrics
    {
        internal int errorCount;
        internal readonly ConcurrentDictionary<string, byte> distinct = new ConcurrentDictionary<string, byte>();

        public int ErrorCount => Volatile.Read(ref this.errorCount);

        /// <summary>
        /// Each read builds a new list, sorted by ordinal comparison, so two reads list the same
        /// messages in the same order.
        /// </summary>
        public FSharpList<BindingFailure> DistinctBindingFailures =>
            ListModule.OfSeq(this.distinct.Keys.OrderBy(message => message, StringComparer.Ordinal).Select(message => new BindingFailure(message)));

        public static BindingFailureListener Start()
        {
            var listener = new BindingFailureListener();
            PresentationTraceSources.Refresh();
            PresentationTraceSources.DataBindingSource.Listeners.Add(listener);
            // Warnings reach the listener at this level, but TraceEvent counts only errors.
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Warning;
            return listener;
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            // TraceEventType.Critical is 1 and Error is 2, so only those two are counted. Warning
            // (4) is not.
            if (eventType <= TraceEventType.Error)
            {
                Interlocked.Increment(ref this.errorCount);
                // Every error raises the count, but a repeated message is stored once; a null
                // message is kept as "".
                this.distinct.TryAdd(message ?? "", 0);
            }
        }

        /// <summary>
        /// Formats with the invariant culture and passes the text to the overload above, so all
        /// counting happens in one place.
        /// </summary>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args) =>
            this.TraceEvent(eventCache, source, eventType, id, args is null ? format : string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args));

        /// <summary>
        /// Plain writes carry no event type, so they are not counted.
        /// </summary>
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
        }
    }
}
