namespace Vallavan.Prism.ViewModel;

using System;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;

// The notices under the names the trial licence request's callers use: each is the Trace notice of
// its status.
public static partial class Typex_Map_NotificationViewModel
{
    public static NotificationViewModel ShowInformation(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag) =>
        InformationalTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);

    public static NotificationViewModel ShowError(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag) =>
        ErrorTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);

    public static NotificationViewModel ShowSuccess(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag) =>
        SuccessTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);
}
