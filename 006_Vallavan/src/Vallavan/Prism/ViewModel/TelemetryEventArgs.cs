using System;

// The three values a telemetry event is sent with (the connect error's: auth type, error kind,
// service type), in that order.
[Serializable]
public sealed class TelemetryEventArgs<T1, T2, T3>
{
    public TelemetryEventArgs(T1 item1, T2 item2, T3 item3)
    {
        this.Item1 = item1;
        this.Item2 = item2;
        this.Item3 = item3;
    }

    public T1 Item1 { get; }

    public T2 Item2 { get; }

    public T3 Item3 { get; }
}
