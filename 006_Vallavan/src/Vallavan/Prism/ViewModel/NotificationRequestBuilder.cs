/*
 * Each public method passes one named argument to With, which makes a new NotificationRequest and
 * fills every other setting from the request it was given. The builder has no fields, so one
 * instance can serve any number of chains.
 */
using System;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Builds a notification request one setting at a time: each operation takes the request so far
/// (null before the first one, read as the empty request) and returns a new request with that one
/// setting changed, as the callers chain them: message(title(error(null), "Error"), "...").
/// </summary>
[Serializable]
public sealed class NotificationRequestBuilder
{
    /// <summary>
    /// Any argument left null keeps the incoming request's value. For example, title(r, null)
    /// leaves r's title as it was rather than clearing it.
    /// </summary>
    private static NotificationRequest With(
        NotificationRequest request,
        string title = null,
        string message = null,
        UIElement messageUi = null,
        FSharpOption<NotificationStatus> status = null,
        FSharpOption<TimeSpan> closeAfter = null,
        object tag = null,
        object dismissTag = null)
    {
        var r = request ?? NotificationRequest.Empty;
        // MouseDownCloses and FocusWindow are always copied from r, because no builder method sets
        // them.
        return new NotificationRequest(
            title ?? r.Title,
            message ?? r.Message,
            messageUi ?? r.MessageUi,
            status ?? r.Status,
            r.MouseDownCloses,
            closeAfter ?? r.CloseAfter,
            r.FocusWindow,
            tag ?? r.Tag,
            dismissTag ?? r.DismissTag);
    }

    public NotificationRequest title(NotificationRequest request, string title) => With(request, title: title);

    public NotificationRequest message(NotificationRequest request, string message) => With(request, message: message);

    public NotificationRequest messageUi(NotificationRequest request, UIElement messageUi) => With(request, messageUi: messageUi);

    public NotificationRequest status(NotificationRequest request, FSharpOption<NotificationStatus> status) => With(request, status: status);

    /// <summary>
    /// error and warning change only the status; the title, message and every other setting carry
    /// over from the request passed in.
    /// </summary>
    public NotificationRequest error(NotificationRequest request) => With(request, status: FSharpOption<NotificationStatus>.Some(NotificationStatus.Error));

    public NotificationRequest warning(NotificationRequest request) => With(request, status: FSharpOption<NotificationStatus>.Some(NotificationStatus.Warning));

    /// <summary>
    /// A null closeAfter keeps the earlier timeout.
    /// </summary>
    public NotificationRequest closeAfter(NotificationRequest request, FSharpOption<TimeSpan> closeAfter) => With(request, closeAfter: closeAfter);

    public NotificationRequest tag(NotificationRequest request, object tag) => With(request, tag: tag);

    public NotificationRequest dismissTag(NotificationRequest request, object dismissTag) => With(request, dismissTag: dismissTag);
}
