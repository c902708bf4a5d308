// The WPF app's own library: Publish, the form the feature dashboard's commands raise a notice in
// (Notify's options without a status).
using System;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Notification
{
    public static class NotificationPublishExtensions
    {
        public static NotificationViewModel Publish(
            this NotificationCollectionViewModel notifications,
            string title,
            FSharpOption<string> message,
            FSharpOption<UIElement> messageUi,
            FSharpOption<bool> mouseDownCloses,
            FSharpOption<TimeSpan> closeAfter,
            FSharpOption<bool> focusWindow,
            FSharpOption<object> tag) =>
            NotificationViewModelMapExtensions.Notify(notifications, title, message, messageUi, null, mouseDownCloses, closeAfter, focusWindow, tag);
    }
}
