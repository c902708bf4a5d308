using System.Diagnostics;

namespace Vallavan.Basis;

/// <summary>The activity source the application's traces start their activities from.</summary>
public static class PrismActivitySources
{
    public static readonly ActivitySource activitySource = new ActivitySource("Vallavan.Prism");
}

/// <summary>
/// Traces the work of one class: each Info starts an activity named after the class and the step,
/// or none while nothing listens to the source.
/// </summary>
public sealed class Trace<T>
{
    internal readonly ActivitySource source;

    public Trace(ActivitySource source) => this.source = source;

    /// <summary>Traces to an activity source of that name.</summary>
    public Trace(string sourceName) : this(new ActivitySource(sourceName)) { }

    public Activity Info(string name) => this.source.StartActivity(typeof(T).Name + "." + name, ActivityKind.Internal);
}
