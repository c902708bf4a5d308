using System;
using System.Diagnostics;

namespace Vallavan.Basis;

/// <summary>
/// What the traces add to an activity (a span): tags, events and exceptions. The activity may be
/// null (nothing listens to its source), and then nothing is added.
/// </summary>
public static class Typex_OTel
{
    public static void AddTag(Activity activity, string key, object value) => activity?.SetTag(key, value);

    public static void AddEvent(Activity activity, string name) => activity?.AddEvent(new ActivityEvent(name));

    /// <summary>The exception as the span's error: its status, and an "exception" event with its type, message and stack.</summary>
    public static void RecordException(Activity activity, Exception exception)
    {
        if (activity == null || exception == null)
            return;
        activity.SetStatus(ActivityStatusCode.Error, exception.Message);
        activity.AddException(exception);
    }
}
