using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[AutoOpen]
public static class NotificationRequestBuilderModule
{
    /// <summary>
    /// Forwards on every read, returning the one builder Notification holds.
    /// </summary>
    public static NotificationRequestBuilder notification { get { return Notification.RequestBuilder; } }
}
