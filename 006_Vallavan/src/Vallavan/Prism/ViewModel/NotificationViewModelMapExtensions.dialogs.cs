/*
 * Gives the notification collection six more entry points, each a one-line pass-through that adds
 * no logic. Show, showText, showContent, ShowMessage and ShowWithUIElement hand every argument, in
 * the same order, to NeutralTrace. info hands them to InformationalTrace. Nothing here checks,
 * defaults or reorders an argument, so a missing title or option reaches the trace method exactly
 * as given, and each form returns whatever that method returns. To change how one of these notices
 * behaves, change NeutralTrace or InformationalTrace, since all the forms share them.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;

// The names the workspace dialogs show their notices under: a plain notice (text or content) is a
// neutral one, info an informational one.
public static partial class NotificationViewModelMapExtensions
{
    /// <summary>
    /// Both message and messageUi are handed on side by side; which of them the notice shows is
    /// decided by NeutralTrace, not here.
    /// </summary>
    public static NotificationViewModel Show(NotificationCollectionViewModel @this, string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag) =>
        NeutralTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);

    /// <summary>
    /// Its body matches Show line for line, and an edit to one form does not reach the others, so
    /// keep the five neutral forms in step.
    /// </summary>
    public static NotificationViewModel showText(NotificationCollectionViewModel @this, string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag) =>
        NeutralTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);

    /// <summary>
    /// Nothing in the body tells this apart from showText: content comes only from what the caller
    /// puts in messageUi.
    /// </summary>
    public static NotificationViewModel showContent(NotificationCollectionViewModel @this, string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag) =>
        NeutralTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);

    /// <summary>
    /// When an F# caller leaves out an optional argument, it arrives as None and is forwarded as
    /// None.
    /// </summary>
    public static NotificationViewModel ShowMessage(NotificationCollectionViewModel @this, string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag) =>
        NeutralTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);

    /// <summary>
    /// Despite the name, messageUi stays optional; a call without it makes the same notice as Show.
    /// </summary>
    public static NotificationViewModel ShowWithUIElement(NotificationCollectionViewModel @this, string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag) =>
        NeutralTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);

    /// <summary>
    /// This is the only form that goes to InformationalTrace, and its argument list matches the
    /// neutral forms, so moving a caller between info and Show changes only the kind of notice.
    /// </summary>
    public static NotificationViewModel info(NotificationCollectionViewModel @this, string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag) =>
        InformationalTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);
}
