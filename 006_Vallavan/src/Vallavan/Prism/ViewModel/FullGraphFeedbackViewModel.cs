/*
 * Drives the modal shown when the graph's node quota is reached and sends the user's feedback
 * through a bundle of function values. The send sequence is: confirm the text, await Send, then
 * MarkSent, close the modal and Thank; any exception goes to ReportError and skips the rest.
 * SendCommand brackets that sequence with IsSending and is enabled only while nothing has been
 * sent and no send is running. SendAsync runs the same sequence as an F# async, but without
 * editedText and without touching IsSending.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Services.Feedback;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Holds the five operations the view-model calls; Live binds each to FullGraphFeedback, and only
/// send, thank and reportError use the given context.
/// </summary>
public sealed class FullGraphFeedbackServices(
    FSharpFunc<Feedback, FSharpAsync<Unit>> send,
    FSharpFunc<Unit, bool> hasSent,
    FSharpFunc<Unit, Unit> markSent,
    FSharpFunc<Unit, Unit> thank,
    FSharpFunc<Exception, Unit> reportError)
{
    public FSharpFunc<Feedback, FSharpAsync<Unit>> Send => send;
    public FSharpFunc<Unit, bool> HasSent => hasSent;
    public FSharpFunc<Unit, Unit> MarkSent => markSent;
    public FSharpFunc<Unit, Unit> Thank => thank;
    public FSharpFunc<Exception, Unit> ReportError => reportError;

    public override string ToString() =>
        "FullGraphFeedbackServices { Send = " + Send
            + "; HasSent = " + HasSent
            + "; MarkSent = " + MarkSent
            + "; Thank = " + Thank
            + "; ReportError = " + ReportError + " }";

    public static FullGraphFeedbackServices Live(IPrismService context) =>
        new(
            send: FuncConvert.FromFunc<Feedback, FSharpAsync<Unit>>(feedback => FullGraphFeedback.send(context, feedback)),
            hasSent: FuncConvert.FromFunc<Unit, bool>(_ => FullGraphFeedback.hasSent()),
            markSent: FuncConvert.FromAction<Unit>(_ => FullGraphFeedback.setSent()),
            thank: FuncConvert.FromAction<Unit>(_ => FullGraphFeedback.thank(context)),
            reportError: FuncConvert.FromAction<Exception>(ex => FullGraphFeedback.reportError(context, ex)));
}

/// <summary>
/// The modal view-model shown over the graph when the node quota is reached.
/// </summary>
public sealed partial class FullGraphFeedbackViewModel : Mvvm.ViewModels.ViewModel
{
    internal readonly FullGraphFeedbackServices services;
    internal static Vallavan.Basis.Trace<FullGraphFeedbackViewModel> trace;
    internal static int initStage;

    internal string text;
    internal bool isOpen;
    internal bool isSending;

    public string Text => this.text;

    public bool IsOpen
    {
        get => this.isOpen;
        set => this.Set(ref this.isOpen, value, nameof(this.IsOpen));
    }

    public bool IsSending
    {
        get => this.isSending;
        internal set
        {
            // When SetAndThen reports a change, SendCommand is re-announced so bindings fetch a
            // fresh command whose can-execute reads the new IsSending.
            if (this.SetAndThen(ref this.isSending, value, nameof(this.IsSending)))
            {
                this.OnPropertyChanged(nameof(this.SendCommand));
            }
        }
    }

    /// <summary>
    /// Calls the HasSent function on every read; nothing is cached.
    /// </summary>
    public bool HasSent => this.services.HasSent.Invoke(null);

    /// <summary>
    /// Builds a new command on each read of the property.
    /// </summary>
    public IRelayCommand<object?> CloseCommand =>
        Command.Sync<object?>(FuncConvert.FromAction<object?>(_ => this.IsOpen = false), null);

    public FSharpAsync<Unit> SendAsync()
    {
        async Task send()
        {
            var feedback = FullGraphFeedback.confirmedFeedback(this.text);
            try
            {
                await FSharpAsync.StartAsTask(this.services.Send.Invoke(feedback), null, null);
                this.services.MarkSent.Invoke(null);
                this.IsOpen = false;
                this.services.Thank.Invoke(null);
            }
            catch (Exception ex)
            {
                this.services.ReportError.Invoke(ex);
            }
        }

        // Delay defers the work, so nothing runs until the async is started, and each start runs
        // send again.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
            FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(send())));
    }

    /// <summary>
    /// Sends the feedback then closes the modal; on failure the modal stays
    /// open so the text isn't lost (ReportError). While the async runs, the
    /// command is disabled.
    /// </summary>
    public IAsyncRelayCommand<object?> SendCommand =>
        Command.Async<object?>(
            FuncConvert.FromFunc<object?, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(new Func<Task>(async () =>
            {
                this.IsSending = true;
                try
                {
                    // The text passes through editedText before confirmation, unlike SendAsync,
                    // which confirms the raw text.
                    var confirmed = FullGraphFeedback.confirmedFeedback(
                        FullGraphFeedback.editedText(this.Text));
                    // If Send throws, MarkSent, closing and thanking are all skipped.
                    await FSharpAsync.StartAsTask(this.services.Send.Invoke(confirmed), null, null);
                    this.services.MarkSent.Invoke(null);
                    // The modal is closed before the thank-you runs.
                    this.IsOpen = false;
                    this.services.Thank.Invoke(null);
                }
                catch (Exception ex)
                {
                    this.services.ReportError.Invoke(ex);
                }
                finally
                {
                    // The reset runs on failure too, so the command becomes usable again for a
                    // retry.
                    this.IsSending = false;
                }
            })())),
            FSharpOption<FSharpFunc<object?, bool>>.Some(
                FuncConvert.FromFunc<object?, bool>(_ => this.HasSent == false && !this.IsSending)));
}
