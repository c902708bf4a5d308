using System.Diagnostics;

namespace Vallavan.Basis;

/// <summary>
/// Tags, events and exceptions put on a trace's activity, as the app's callers name them. Each
/// takes the activity a trace gave, which is null while nothing listens, and then does nothing.
/// </summary>
public static class Typex_OTel
{
    public static void AddTag(Activity activity, string key, object value) => activity?.SetTag(key, value);

    public static void AddEvent(Activity activity, string name) => activity?.AddEvent(new ActivityEvent(name));

    public static void RecordException(Activity activity, Exception exception)
    {
        if (activity is null)
            return;
        activity.AddException(exception);
        activity.SetStatus(ActivityStatusCode.Error, exception.Message);
    }
}
