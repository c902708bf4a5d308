using System;
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Cysharp.Serialization.Json;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Services.FeatureTelemetry;

/// <summary>
/// A batch of telemetry events sent from one source.
/// </summary>
[Serializable]
public sealed record TelemetryCollection(
    [property: JsonPropertyName("version")] string Version,
    [property: JsonPropertyName("id")] Ulid Id,
    [property: JsonPropertyName("source")] TelemetrySource Source,
    [property: JsonPropertyName("events")] ImmutableArray<TelemetryEvent> Events)
{
    public override string ToString() =>
        "TelemetryCollection { Version = " + Version
            + "; Id = " + Id
            + "; Source = " + Source
            + "; Events = " + Events + " }";
}

/// <summary> The ping event that does nothing but test the connection. <br />
/// To trigger it, call the <see cref="FeatureTelemetry.Ping" /> method. <br />
/// - The event kind: <see cref="TelemetryEventKind.Ping" />. </summary>
[Serializable]
public sealed record TelemetryPing
{
    internal TelemetryPing()
    {
    }

    /// <summary>
    /// One shared instance, so every ping carries the same argument object.
    /// </summary>
    public static TelemetryPing LastUniqueTelemetryPing { get; } = new();

    public override string ToString() =>
        "TelemetryPing { }";
}

/// <summary>
/// Intermediate telemetry event.
/// </summary>
[Serializable]
public sealed class IntermediateTelemetryEvent
{
    internal Ulid id;
    internal TelemetryEventKind kind;
    internal FSharpValueOption<Ulid> workspaceId;
    internal FSharpValueOption<int> objectSymbol;
    internal object? arguments;

    /// <param name="id">The ID of the event.</param>
    /// <param name="kind">The event type.</param>
    /// <param name="workspaceId">The workspace ID.</param>
    /// <param name="objectSymbol">The object this event relates to.</param>
    /// <param name="arguments">The arguments of the event being reported,
    /// which is the text of the exception when given an exception.</param>
    public IntermediateTelemetryEvent(Ulid id, TelemetryEventKind kind, FSharpValueOption<Ulid> workspaceId,
        FSharpValueOption<int> objectSymbol, object? arguments)
    {
        this.id = id;
        this.kind = kind;
        this.workspaceId = workspaceId;
        this.objectSymbol = objectSymbol;
        this.arguments = arguments;
    }

    public Ulid Id => id;

    public TelemetryEventKind Kind => kind;

    [StringLength(8)] public FSharpValueOption<Ulid> WorkspaceId => workspaceId;

    public FSharpValueOption<int> ObjectSymbol => objectSymbol;

    public object? Arguments => arguments;

    /// <summary>How the search ended, when the event records an outcome (FeatureTelemetry.TriggerOutcome).</summary>
    public FSharpValueOption<SearchOutcome> Outcome =>
        arguments is SearchOutcome outcome ? FSharpValueOption<SearchOutcome>.NewValueSome(outcome) : FSharpValueOption<SearchOutcome>.ValueNone;

    public override string ToString() =>
        "IntermediateTelemetryEvent { Id = " + Id
            + "; Kind = " + Kind
            + "; WorkspaceId = " + WorkspaceId
            + "; ObjectSymbol = " + ObjectSymbol
            + "; Arguments = " + Arguments
            + "; Outcome = " + Outcome + " }";
}

/// <summary>
/// Prism telemetry.
/// </summary>
[Serializable, Sealed]
public sealed partial class FeatureTelemetry
{
    /// <summary>
    /// Generated once per process when the type is initialized, so every read returns the same ID.
    /// </summary>
    internal static readonly Ulid processId = Ulid.NewUlid();

    internal static readonly FSharpEvent<IntermediateTelemetryEvent> _event = new();

    public static IEvent<FSharpHandler<IntermediateTelemetryEvent>, IntermediateTelemetryEvent> Events { get; } = _event.Publish;

    public static Ulid ProcessId { get; } = processId;

    internal static JsonSerializerOptions serializationCheckOptions = createSerializationCheck();
    internal static Private.SharedSuspendable serializationCheck = new();

    /// <summary>
    /// Each read builds new options, so changes a caller makes never reach the copy used for the
    /// internal check.
    /// </summary>
    public static JsonSerializerOptions JsonSerializerOptions => createSerializationCheck();

    /// <summary>
    /// Begin suspension of serialization attempts of the arguments of the events.
    /// </summary>
    public static IDisposable SuspendSerializationCheck() => serializationCheck.Use();

    /// <summary>
    /// Trigger the specified telemetry event.
    /// </summary>
    internal static void TriggerIntermediate(IntermediateTelemetryEvent ev)
    {
        // A failed serialization check must not drop the event; the catch resends it with the same
        // identity but no arguments.
        try
        {
            // Checking runs only while no suspension is active and outside potential end-user
            // environments, so suspending skips the check.
            if (serializationCheck is { counter : 0 }
                && !PrismEnv.IsPotentialEndUserEnvironment)
            {
                // Serializes the event as a trial run, so an argument that cannot become JSON
                // fails here and not in a later consumer.
                TryJsonSerialize(ev);
            }
            _event.Trigger(ev);
        }
        catch (Exception)
        {
            // This second trigger is outside the try, so an exception thrown by a subscriber here
            // reaches the caller.
            _event.Trigger(new IntermediateTelemetryEvent(ev.Id, ev.Kind, ev.WorkspaceId, ev.ObjectSymbol, null));
        }
    }

    /// <summary>
    /// Trigger a telemetry event.
    /// </summary>
    public static void Trigger(TelemetryEventKind kind,
        [OptionalArgument] FSharpOption<Ulid> workspace,
        [OptionalArgument] FSharpOption<int> @object,
        [OptionalArgument] FSharpOption<object> arguments)
    {
        // An omitted optional argument arrives as null, which leaves args null.
        object? args = arguments?.Value;
        if (args is Exception exception)
        {
            try
            {
                // An exception is stored as its text, so subscribers get a plain string and not a
                // live object graph.
                args = exception.ToString();
            }
            catch (Exception)
            {
                // ToString on an exception can itself throw; in that case the event goes out with
                // no arguments instead of failing.
                args = null;
            }
        }

        // Every event gets a fresh ULID; FSharpOption inputs become value options, with null
        // mapped to ValueNone.
        var ev = new IntermediateTelemetryEvent(
            Ulid.NewUlid(), kind,
            workspace is null ? FSharpValueOption<Ulid>.ValueNone : FSharpValueOption<Ulid>.NewValueSome(workspace.Value),
            @object is null ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(@object.Value),
            args);
        TriggerIntermediate(ev);
    }

    /// <summary>
    /// Ping the Prism app domain.
    /// </summary>
    public static void Ping() => Trigger(TelemetryEventKind.Ping, null, null,
        FSharpOption<object>.Some(TelemetryPing.LastUniqueTelemetryPing));


    /// <summary>
    /// Indentation applies only outside end-user environments; default-valued members are left out
    /// when written.
    /// </summary>
    internal static JsonSerializerOptions createSerializationCheck()
    {
        var j = new JsonSerializerOptions();
        if (!PrismEnv.IsPotentialEndUserEnvironment)
            j.WriteIndented = true;

        j.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault;
        j.Converters.Add(new ExceptionJsonConverter());
        j.Converters.Add(new JsonStringEnumConverter());
        j.Converters.Add(new UlidJsonConverter());
        // Lets options, unions and records from F# serialize.
        JsonFSharpOptions.Default().AddToJsonSerializerOptions(j);

        return j;
    }
}
