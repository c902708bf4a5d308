using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Services.Feedback;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The full graph's short feedback form: the feedback it sends, and the live functions behind
/// FullGraphFeedbackServices, which hand on to the closures in Closures.Feedback.
/// </summary>
public static class FullGraphFeedback
{
    /// <summary>The text as the user typed it, without the surrounding blanks.</summary>
    public static string editedText(string text) => (text ?? "").Trim();

    /// <summary>The feedback sent for the text: the product, its version, and the text under the form's heading.</summary>
    public static Feedback confirmedFeedback(string text) =>
        new Feedback("Prism for AL", typeof(PrismEnv).Assembly.GetName().Version.ToString(3), "Full code graph: why I use it\n\n" + (text ?? "").Trim(),
            ImmutableArray<byte>.Empty, "", ImmutableArray<byte>.Empty, ImmutableArray<byte>.Empty, "", "");

    public static FSharpAsync<Unit> send(IPrismService context, Feedback feedback) => new Closures.Feedback.SendFullGraphFeedback(context).Invoke(feedback);

    public static bool hasSent() => Closures.Feedback.FullGraphFeedbackSent.Instance.Invoke(null);

    public static void setSent() => Closures.Feedback.MarkFullGraphFeedbackSent.Instance.Invoke(null);

    public static void thank(IPrismService context) => new Closures.Feedback.NotifyFullGraphSent(context).Invoke(null);

    public static void reportError(IPrismService context, Exception ex) => new Closures.Feedback.NotifyFullGraphError(context).Invoke(ex);
}
