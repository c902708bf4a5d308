namespace Vallavan.Prism.ViewModel;

using System;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Notification;

// The notices the workspace service gives: a feature the licence does not include, and an error.
public static partial class NotificationViewModelMapExtensions
{
    /// <summary>Tells the user that the licence in use does not include the feature.</summary>
    public static NotificationViewModel PrismFeatureUnavailable(NotificationCollectionViewModel @this, PrismFeature feature) =>
        Notify(@this, $"{feature} is not available",
            FSharpOption<string>.Some("Your licence does not include this feature."),
            null, FSharpOption<NotificationStatus>.Some(NotificationStatus.Warning), null, null, null, null);

    /// <summary>An error notice from loose options: ErrorTrace under the name its callers use.</summary>
    public static NotificationViewModel ErrorF(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag) =>
        ErrorTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);
}
