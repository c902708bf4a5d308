/*
 * Defines immutable records for the start and stop of a feature command's execution. Both carry a
 * correlation id, a short int id, and weak references to the command and its argument, so an event
 * does not keep those objects alive. The stop event adds both timestamps and derives the run time
 * from them.
 */
using System;

namespace Vallavan.Prism {

    /// <summary>
    /// Emitted when a feature command starts executing.
    /// </summary>
    public sealed class StartedFeatureExecutionEvent {
        /// <summary>
        /// Stores the values as given, with no null checks; a caller must read Command and Argument
        /// through TryGetTarget, because their targets may already be collected.
        /// </summary>
        public StartedFeatureExecutionEvent(Ulid correlationId, int shortCorrelationId, WeakReference<FeatureCommand> command, WeakReference<object> argument) {
            CorrelationId = correlationId;
            ShortCorrelationId = shortCorrelationId;
            Command = command;
            Argument = argument;
        }

        public Ulid CorrelationId { get; }

        public int ShortCorrelationId { get; }

        public WeakReference<FeatureCommand> Command { get; }

        public WeakReference<object> Argument { get; }

        public override string ToString() =>
            $"{{ CorrelationId = {CorrelationId}; ShortCorrelationId = {ShortCorrelationId}; Command = {Command}; Argument = {Argument} }}";
    }

    /// <summary>
    /// Emitted when a feature command stops executing; carries both timestamps.
    /// </summary>
    public sealed class StoppedFeatureExecutionEvent {
        /// <summary>
        /// The caller supplies both timestamps, so the stop event does not depend on the start
        /// event still existing.
        /// </summary>
        public StoppedFeatureExecutionEvent(Ulid correlationId, int shortCorrelationId, WeakReference<FeatureCommand> command, WeakReference<object> argument, DateTimeOffset startedTimestamp, DateTimeOffset stoppedTimestamp) {
            CorrelationId = correlationId;
            ShortCorrelationId = shortCorrelationId;
            Command = command;
            Argument = argument;
            StartedTimestamp = startedTimestamp;
            StoppedTimestamp = stoppedTimestamp;
        }

        public Ulid CorrelationId { get; }

        public int ShortCorrelationId { get; }

        public WeakReference<FeatureCommand> Command { get; }

        public WeakReference<object> Argument { get; }

        public DateTimeOffset StartedTimestamp { get; }

        public DateTimeOffset StoppedTimestamp { get; }

        /// <summary>
        /// Started at 10:00:00.000 and stopped at 10:00:01.250 gives 1.25 seconds. The result is
        /// negative if the stop time is earlier.
        /// </summary>
        public TimeSpan Elapsed => StoppedTimestamp - StartedTimestamp;

        /// <summary>
        /// The doubled braces print literal braces around the field list.
        /// </summary>
        public override string ToString() =>
            $"{{ CorrelationId = {CorrelationId}; ShortCorrelationId = {ShortCorrelationId}; Command = {Command}; Argument = {Argument}; StartedTimestamp = {StartedTimestamp}; StoppedTimestamp = {StoppedTimestamp} }}";
    }
}
