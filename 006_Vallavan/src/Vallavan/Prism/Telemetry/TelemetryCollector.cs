/*
 * Defines the messages a mailbox agent accepts and the public collector that posts them.
 * TelemetryCollectorMessage is a three-case union: Event carries one telemetry event, Collect
 * carries a reply channel answered with an optional TimeSpan, and Dispose carries a reply channel
 * answered with unit. FeatureTelemetryCollector keeps the agent, an error subscription and
 * read-only state flags. Its async methods only build delayed workflows, while Shutdown and
 * Dispose block on synchronous PostAndReply round trips with the agent.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Services.FeatureTelemetry;

/// <summary>
/// Closed message union: each instance is exactly one of the nested Event, Collect or Dispose
/// subclasses, and callers build them through the NewX factories rather than the internal
/// constructors.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[NoEquality]
[NoComparison]
[RequireQualifiedAccess]
[CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
internal abstract class TelemetryCollectorMessage
{
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TelemetryCollectorMessage))]
    internal TelemetryCollectorMessage()
    {
    }

    /// <summary>
    /// Factory for case 0; wraps one IntermediateTelemetryEvent for posting to the agent.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    internal static TelemetryCollectorMessage NewEvent(IntermediateTelemetryEvent item)
    {
        return new Event(item);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsEvent
    {
        get
        {
            return this is Event;
        }
    }

    /// <summary>
    /// Factory for case 1; its group signature lets it convert directly into the channel-to-message
    /// function that PostAndReply expects, as Shutdown does.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    internal static TelemetryCollectorMessage NewCollect(FSharpAsyncReplyChannel<FSharpOption<TimeSpan>> item)
    {
        return new Collect(item);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsCollect
    {
        get
        {
            return this is Collect;
        }
    }

    /// <summary>
    /// Factory for case 2; IDisposable.Dispose converts it to the PostAndReply builder the same
    /// way.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    internal static TelemetryCollectorMessage NewDispose(FSharpAsyncReplyChannel<Unit> item)
    {
        return new Dispose(item);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsDispose
    {
        get
        {
            return this is Dispose;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int Tag
    {
        get
        {
            // Any instance that is neither Dispose nor Collect reports 0, the Event case, matching
            // the indexes in the CompilationMapping attributes (0 Event, 1 Collect, 2 Dispose).
            return this is Dispose ? 2 : this is Collect ? 1 : 0;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal object __DebugDisplay()
    {
        // Debugger text uses the structured "%+A" printer with width and precision flags, so
        // nested values in the message are formatted compactly.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<TelemetryCollectorMessage, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        // Same structured printer without the width and precision flags, so the case name and
        // payload are printed in full.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<TelemetryCollectorMessage, string>, Unit, string, string, TelemetryCollectorMessage>("%+A")).Invoke(this);
    }

    [Serializable]
    [System.Runtime.CompilerServices.SpecialName]
    [DebuggerTypeProxy(typeof(EventDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class Event : TelemetryCollectorMessage
    {
        /// <summary>
        /// Hidden from the debugger because EventDebugView shows it through its Item property
        /// instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IntermediateTelemetryEvent item;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TelemetryCollectorMessage))]
        internal Event(IntermediateTelemetryEvent item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        internal IntermediateTelemetryEvent Item
        {
            get
            {
                return item;
            }
        }
    }

    [Serializable]
    [System.Runtime.CompilerServices.SpecialName]
    [DebuggerTypeProxy(typeof(CollectDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class Collect : TelemetryCollectorMessage
    {
        /// <summary>
        /// Reply channel the agent must answer exactly once; the caller of PostAndReply stays
        /// blocked until it does or its timeout passes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpAsyncReplyChannel<FSharpOption<TimeSpan>> item;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TelemetryCollectorMessage))]
        internal Collect(FSharpAsyncReplyChannel<FSharpOption<TimeSpan>> item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        internal FSharpAsyncReplyChannel<FSharpOption<TimeSpan>> Item
        {
            get
            {
                return item;
            }
        }
    }

    [Serializable]
    [System.Runtime.CompilerServices.SpecialName]
    [DebuggerTypeProxy(typeof(DisposeDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class Dispose : TelemetryCollectorMessage
    {
        /// <summary>
        /// Reply channel whose unit answer unblocks IDisposable.Dispose.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpAsyncReplyChannel<Unit> item;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TelemetryCollectorMessage))]
        internal Dispose(FSharpAsyncReplyChannel<Unit> item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        internal FSharpAsyncReplyChannel<Unit> Item
        {
            get
            {
                return item;
            }
        }
    }

    /// <summary>
    /// Debugger proxy classes; each wraps one case object and exposes its payload as Item, so the
    /// debugger shows a single readable field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal class EventDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Event _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TelemetryCollectorMessage))]
        public EventDebugView(Event obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public IntermediateTelemetryEvent Item
        {
            get
            {
                return _obj.item;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal class CollectDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Collect _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TelemetryCollectorMessage))]
        public CollectDebugView(Collect obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public FSharpAsyncReplyChannel<FSharpOption<TimeSpan>> Item
        {
            get
            {
                return _obj.item;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal class DisposeDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Dispose _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TelemetryCollectorMessage))]
        public DisposeDebugView(Dispose obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public FSharpAsyncReplyChannel<Unit> Item
        {
            get
            {
                return _obj.item;
            }
        }
    }
}

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class FeatureTelemetryCollector : IAsyncDisposable, IDisposable
{
    /// <summary>
    /// When true, Shutdown and IDisposable.Dispose return at once without contacting the agent.
    /// </summary>
    internal bool disposed;
    internal FSharpOption<TimeSpan> serviceRequestedCollectionInterval;
    internal FSharpOption<DateTimeOffset> lastServiceCollectionRequestTimestamp;
    internal bool isDisabledByServer;
    /// <summary>
    /// Processes TelemetryCollectorMessage values one at a time, so state changes tied to a message
    /// are serialized through it.
    /// </summary>
    internal FSharpMailboxProcessor<TelemetryCollectorMessage> agent;
    /// <summary>
    /// Subscription released in IDisposable.Dispose after the agent has acknowledged the Dispose
    /// message.
    /// </summary>
    internal IDisposable onError;

    public bool IsDisabledByServer
    {
        get
        {
            return isDisabledByServer;
        }
    }

    public FSharpOption<DateTimeOffset> LastServiceCollectionRequestTimestamp
    {
        get
        {
            return lastServiceCollectionRequestTimestamp;
        }
    }

    public FSharpOption<TimeSpan> ServiceRequestedCollectionInterval
    {
        get
        {
            return serviceRequestedCollectionInterval;
        }
    }

    /// <summary>
    /// Delay defers the whole body, so nothing is sent to the agent until the returned async is
    /// started, and every start runs the body again.
    /// </summary>
    public FSharpAsync<FSharpOption<TimeSpan>> CollectAsync(TimeSpan timeout)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new h.gyr.CollectBody(this, timeout));
    }

    /// <summary>
    /// Also deferred through Delay; the interval and timeout are captured now and used only when
    /// the workflow runs.
    /// </summary>
    public FSharpAsync<Unit> CollectPeriodicAsync(TimeSpan interval, TimeSpan timeout)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new h.gyr.CollectPeriodicBody(this, interval, timeout));
    }

    /// <summary>
    /// Blocking shutdown: it raises an Exit telemetry event, then waits for one Collect round trip
    /// with the agent before returning.
    /// </summary>
    public void Shutdown(TimeSpan timeout)
    {
        if (disposed)
        {
            return;
        }

        try
        {
            // Raised before the final Collect so that, if the event reaches the agent first, it is
            // part of that collection.
            FeatureTelemetry.Trigger(TelemetryEventKind.Exit, null, null, null);
            // The timeout becomes whole milliseconds by truncation, for example 2.5 seconds gives
            // 2500 and 0.9 ms gives 0. PostAndReply throws TimeoutException when the agent does
            // not reply in time, and the catch below takes it. The reply value is not used
            // afterwards.
            FSharpOption<TimeSpan> tt = agent.PostAndReply(FuncConvert.FromFunc<FSharpAsyncReplyChannel<FSharpOption<TimeSpan>>, TelemetryCollectorMessage>(TelemetryCollectorMessage.NewCollect), FSharpOption<int>.Some((int)timeout.TotalMilliseconds));
        }
        catch (Exception ex)
        {
            // Non-Exception objects thrown from other languages arrive wrapped in
            // RuntimeWrappedException; this takes the inner object so e refers to the original
            // thrown value.
            object et = ex is RuntimeWrappedException wrapped ? wrapped.WrappedException : ex;
            Exception e = (Exception)et;
        }
    }

    /// <summary>
    /// Deferred through Delay like CollectAsync, so no shutdown work happens until the returned
    /// async runs.
    /// </summary>
    public FSharpAsync<Unit> ShutdownAsync(TimeSpan timeout)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new h.gyr.ShutdownBody(this, timeout));
    }

    void IDisposable.Dispose()
    {
        if (disposed)
        {
            return;
        }

        // Passing null as the timeout option means no timeout, so this call blocks until the agent
        // answers the Dispose message.
        agent.PostAndReply<Unit>(FuncConvert.FromFunc<FSharpAsyncReplyChannel<Unit>, TelemetryCollectorMessage>(TelemetryCollectorMessage.NewDispose), null);
        // Released only after the agent's reply, so the error subscription is still in place
        // during the agent's final handling of the message.
        onError.Dispose();
    }
}
