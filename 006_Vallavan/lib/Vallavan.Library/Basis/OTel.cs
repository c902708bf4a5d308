using System;
using System.Diagnostics;

namespace Vallavan.Basis;

/// <summary>
/// What the traces add to an activity (a span): tags, events and exceptions. The activity may be
/// null (nothing listens to its source), and then nothing is added.
/// </summary>
public static class OTelExtensions
{
    public static void AddTag(Activity activity, string key, object value) => activity?.SetTag(key, value);

    public static void AddEvent(Activity activity, string name) => activity?.AddEvent(new ActivityEvent(name));

    /// <summary>An event with its tags (name and value pairs).</summary>
    public static void AddEvent<T>(Activity activity, string name, Microsoft.FSharp.Collections.FSharpList<Tuple<string, T>> tags)
    {
        if (activity == null)
            return;
        var eventTags = new ActivityTagsCollection();
        foreach (var tag in tags)
            eventTags[tag.Item1] = tag.Item2;
        activity.AddEvent(new ActivityEvent(name, tags: eventTags));
    }

    /// <summary>The exception as the span's error: its status, and an "exception" event with its type, message and stack.</summary>
    public static void RecordException(Activity activity, Exception exception)
    {
        if (activity == null || exception == null)
            return;
        activity.SetStatus(ActivityStatusCode.Error, exception.Message);
        activity.AddException(exception);
    }
}
