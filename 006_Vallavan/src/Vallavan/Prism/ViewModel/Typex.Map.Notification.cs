/*
 * Holds one shared notification request builder, created once for use inside the assembly.
 */
namespace Vallavan.Prism.ViewModel;

internal static class Notification
{
    internal static readonly NotificationRequestBuilder RequestBuilder = new NotificationRequestBuilder();
}
