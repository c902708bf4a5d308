/*
 * Turns notice requests and loose F# option arguments into NotificationViewModel objects, then
 * hands each one to a NotificationCollectionViewModel's own Notify and returns the model it gives
 * back. There are two core builders. One reads a NotificationRequest and first closes notices
 * matching its dismiss tag. The other fills the fields from options and applies defaults. The
 * other methods forward to one of these two: the Trace methods fix a status, Primary and
 * CopiedToClipboard go through SuccessTrace with fixed timing and click behavior, and Add,
 * addNotification and NotifyError are plain forwards.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;

[AutoOpen]
public static partial class NotificationViewModelMapExtensions
{
    /// <summary>
    /// The close runs before the add, so one request can replace an earlier notice. closeAfter
    /// comes straight from the request, and unset MouseDownCloses and FocusWindow both become
    /// false.
    /// </summary>
    public static NotificationViewModel Notify(NotificationCollectionViewModel @this, NotificationRequest request)
    {
        // A null dismiss tag skips CloseWithTag entirely, so only the add happens.
        object closeTag = request.DismissTag;
        if (closeTag != null)
        {
            @this.CloseWithTag(closeTag);
        }

        // The new notice is tagged with request.Tag, not its dismiss tag. A later request can
        // target it only when its dismiss tag equals this tag.
        return @this.Notify(
            new NotificationViewModel(request.CloseAfter, null)
            {
                Title = request.Title,
                Message = request.Message,
                MessageUI = request.MessageUi,
                Status = OptionModule.ToNullable(request.Status),
                MouseDownCloses = Operators.DefaultArg(request.MouseDownCloses, false),
                FocusWindow = Operators.DefaultArg(request.FocusWindow, false),
                Tag = request.Tag
            });
    }

    /// <summary>
    /// The defaults here differ from the request form: an unset focusWindow becomes true here but
    /// false there, while mouseDownCloses is false in both. Unset message, messageUi and tag become
    /// null, and closeAfter passes unchanged to the constructor.
    /// </summary>
    public static NotificationViewModel Notify(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<NotificationStatus> status,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag)
    {
        // A missing status stays null rather than Tip. Only the Trace shortcuts pin a status.
        return @this.Notify(
            new NotificationViewModel(closeAfter, null)
            {
                Status = OptionModule.ToNullable(status),
                Title = title,
                Message = Operators.DefaultArg(message, null),
                MessageUI = Operators.DefaultArg(messageUi, null),
                MouseDownCloses = Operators.DefaultArg(mouseDownCloses, false),
                FocusWindow = Operators.DefaultArg(focusWindow, true),
                Tag = Operators.DefaultArg(tag, null)
            });
    }

    /// <summary>
    /// Builds a short success notice that closes on click, closes after 2 seconds and does not
    /// focus the window. For example, Primary(c, "Saved") reaches Notify with Status Success,
    /// MouseDownCloses true, FocusWindow false and Tag null.
    /// </summary>
    public static NotificationViewModel Primary(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<object> tag)
    {
        // The null for messageUi is the F# None, so MessageUI stays null. Wrapping tag as Some of
        // its own default keeps a missing tag null after Notify's DefaultArg.
        return SuccessTrace(
            @this,
            title,
            message,
            null,
            FSharpOption<bool>.Some(true),
            FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2)),
            FSharpOption<bool>.Some(false),
            FSharpOption<object>.Some(Operators.DefaultArg(tag, null)));
    }

    /// <summary>
    /// Uses the same click-to-close, 2-second, no-focus settings as Primary but shows no message.
    /// The title falls back to "Copied to clipboard" when none is given.
    /// </summary>
    public static NotificationViewModel CopiedToClipboard(
        NotificationCollectionViewModel @this,
        [OptionalArgument] FSharpOption<string> title,
        [OptionalArgument] FSharpOption<object> tag)
    {
        // Only the title is caller-controlled text here. Message and messageUi are passed as None,
        // so both fields end up null.
        return SuccessTrace(
            @this,
            Operators.DefaultArg(title, "Copied to clipboard"),
            null,
            null,
            FSharpOption<bool>.Some(true),
            FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2)),
            FSharpOption<bool>.Some(false),
            FSharpOption<object>.Some(Operators.DefaultArg(tag, null)));
    }

    /// <summary>
    /// Pins the status to Tip and forwards every other option unchanged, so the loose builder's
    /// defaults apply, including focusWindow true.
    /// </summary>
    public static NotificationViewModel NeutralTrace(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag)
    {
        // Status is the only argument that differs from the caller's. The same pattern holds in
        // ErrorTrace, SuccessTrace, WarningTrace and InformationalTrace.
        return Notify(
            @this,
            title,
            message,
            messageUi,
            FSharpOption<NotificationStatus>.Some(NotificationStatus.Tip),
            mouseDownCloses,
            closeAfter,
            focusWindow,
            tag);
    }

    /// <summary>
    /// Pins status Error; otherwise it matches the other Trace methods, including the loose
    /// builder's defaults.
    /// </summary>
    public static NotificationViewModel ErrorTrace(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag)
    {
        return Notify(
            @this,
            title,
            message,
            messageUi,
            FSharpOption<NotificationStatus>.Some(NotificationStatus.Error),
            mouseDownCloses,
            closeAfter,
            focusWindow,
            tag);
    }

    /// <summary>
    /// Another name for ErrorTrace, taking the same parameters in the same order, so both produce
    /// identical notices.
    /// </summary>
    public static NotificationViewModel NotifyError(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag) =>
        ErrorTrace(@this, title, message, messageUi, mouseDownCloses, closeAfter, focusWindow, tag);

    /// <summary>A notice from loose options, with no tag (Notify).</summary>
    public static NotificationViewModel addNotification(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<NotificationStatus> status,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow) =>
        Notify(@this, title, message, messageUi, status, mouseDownCloses, closeAfter, focusWindow, null);

    /// <summary>
    /// Pins status Success. Primary and CopiedToClipboard both route through here and supply fixed
    /// timing and click behavior.
    /// </summary>
    public static NotificationViewModel SuccessTrace(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag)
    {
        return Notify(
            @this,
            title,
            message,
            messageUi,
            FSharpOption<NotificationStatus>.Some(NotificationStatus.Success),
            mouseDownCloses,
            closeAfter,
            focusWindow,
            tag);
    }

    /// <summary>
    /// Pins status Warning. Unset options take the loose builder's defaults, so the window gets
    /// focus unless focusWindow is Some false.
    /// </summary>
    public static NotificationViewModel WarningTrace(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag)
    {
        return Notify(
            @this,
            title,
            message,
            messageUi,
            FSharpOption<NotificationStatus>.Some(NotificationStatus.Warning),
            mouseDownCloses,
            closeAfter,
            focusWindow,
            tag);
    }

    /// <summary>
    /// Pins status Information, which differs from the Tip status that NeutralTrace uses. All other
    /// options pass through untouched.
    /// </summary>
    public static NotificationViewModel InformationalTrace(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag)
    {
        // The returned model is whatever the collection's Notify gives back, as with every builder
        // in this class.
        return Notify(
            @this,
            title,
            message,
            messageUi,
            FSharpOption<NotificationStatus>.Some(NotificationStatus.Information),
            mouseDownCloses,
            closeAfter,
            focusWindow,
            tag);
    }

    /// <summary>Adds the notice a request describes (the callers' name for Notify).</summary>
    public static NotificationViewModel Add(NotificationCollectionViewModel @this, NotificationRequest request) =>
        Notify(@this, request);

    /// <summary>Adds a notice from loose options (the callers' name for Notify).</summary>
    public static NotificationViewModel Add(
        NotificationCollectionViewModel @this,
        string title,
        [OptionalArgument] FSharpOption<string> message,
        [OptionalArgument] FSharpOption<UIElement> messageUi,
        [OptionalArgument] FSharpOption<NotificationStatus> status,
        [OptionalArgument] FSharpOption<bool> mouseDownCloses,
        [OptionalArgument] FSharpOption<TimeSpan> closeAfter,
        [OptionalArgument] FSharpOption<bool> focusWindow,
        [OptionalArgument] FSharpOption<object> tag) =>
        Notify(@this, title, message, messageUi, status, mouseDownCloses, closeAfter, focusWindow, tag);
}
