using Vallavan.Prism.ViewModels.Message;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[AutoOpen]
public static class NotificationRequestBuilderModule
{
    /// <summary>
    /// Forwards on every read, returning whatever NotificationRequestBuilderStartup.notification
    /// holds then.
    /// </summary>
    public static NotificationRequestBuilder notification { get { return NotificationRequestBuilderStartup.notification; } }
}
