using System.Collections.Immutable;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;

namespace Vallavan.Services.Feedback;

/// <summary>
/// Feedback the user sends: the product and its version, the message, and what the user chose to
/// attach (the log's tail, a file by its path, a screenshot, diagnostics) with a reply address.
/// </summary>
[Serializable]
public sealed record Feedback(
    string productName,
    string productVersion,
    string description,
    ImmutableArray<byte> log,
    string attachmentFilePath,
    ImmutableArray<byte> imageAttachmentData,
    ImmutableArray<byte> diagnosticsData,
    string fromEmail,
    string subject);

/// <summary>Sends feedback to the site's feedback service as one multipart request.</summary>
public static class FeedbackClient
{
    /// <summary>The bytes a multipart part adds besides its content (boundary and headers).</summary>
    internal const long partOverhead = 200;

    /// <summary>About how large the request for feedback of these sizes is, for the limit the dialog checks.</summary>
    public static long estimatePayloadLength(long textLength, long logSize, long attachmentFileBytes, long screenshotBytes, long diagnosticsBytes) =>
        new[] { textLength, logSize, attachmentFileBytes, screenshotBytes, diagnosticsBytes }.Sum(size => size > 0 ? size + partOverhead : 0) + 4 * partOverhead;

    internal static MultipartFormDataContent content(Feedback feedback)
    {
        var form = new MultipartFormDataContent
        {
            { new StringContent(feedback.productName ?? ""), "productName" },
            { new StringContent(feedback.productVersion ?? ""), "productVersion" },
            { new StringContent(feedback.description ?? ""), "description" },
            { new StringContent(feedback.fromEmail ?? ""), "fromEmail" },
            { new StringContent(feedback.subject ?? ""), "subject" },
        };
        void addBytes(ImmutableArray<byte> bytes, string name, string fileName, string mediaType)
        {
            if (bytes.IsDefaultOrEmpty)
                return;
            var part = new ByteArrayContent(bytes.ToArray());
            part.Headers.ContentType = new MediaTypeHeaderValue(mediaType);
            form.Add(part, name, fileName);
        }
        addBytes(feedback.log, "log", "log.txt", "text/plain");
        addBytes(feedback.imageAttachmentData, "screenshot", "screenshot.png", "image/png");
        addBytes(feedback.diagnosticsData, "diagnostics", "diagnostics.json", "application/json");
        if (!string.IsNullOrEmpty(feedback.attachmentFilePath))
        {
            var part = new ByteArrayContent(File.ReadAllBytes(feedback.attachmentFilePath));
            part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            form.Add(part, "attachment", Path.GetFileName(feedback.attachmentFilePath));
        }
        return form;
    }

    /// <summary>Posts the feedback to the service; a refusal or an unreachable service fails the workflow.</summary>
    public static FSharpAsync<Unit> sendAsync(Feedback feedback, Uri service, ILogger logger) =>
        FSharpAsync.AwaitTask(Task.Run(async () =>
        {
            using var client = new HttpClient();
            using var form = content(feedback);
            using var response = await client.PostAsync(service, form);
            if (!response.IsSuccessStatusCode)
            {
                logger.Warning("The feedback service {Service} refused the feedback: {Status}", service, (int)response.StatusCode);
                response.EnsureSuccessStatusCode();
            }
            logger.Information("Feedback sent to {Service}", service);
        }));
}
