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

    internal static void writeBase64Part(StreamWriter writer, string boundary, string contentType, string fileName, ReadOnlySpan<byte> data)
    {
        writer.Write("--" + boundary + "\r\n");
        writer.Write("Content-Type: " + contentType + "; name=\"" + fileName + "\"\r\n");
        writer.Write("Content-Transfer-Encoding: base64\r\n");
        writer.Write("Content-Disposition: attachment; filename=\"" + fileName + "\"\r\n\r\n");
        string encoded = Convert.ToBase64String(data);
        for (int i = 0; i < encoded.Length; i += 76)
            writer.Write(encoded.Substring(i, Math.Min(76, encoded.Length - i)) + "\r\n");
    }

    /// <summary>
    /// Writes the feedback as an unsent e-mail message (MIME, .eml) to the stream: the message as
    /// its text, and the log's tail, the attached file, the screenshot and the diagnostics as
    /// attachments. The caller keeps the stream.
    /// </summary>
    public static FSharpAsync<Unit> writeEmlToStreamAsync(Feedback feedback, Stream output) =>
        FSharpAsync.AwaitTask(Task.Run(async () =>
        {
            string boundary = "----=_Feedback_" + Guid.NewGuid().ToString("N");
            string subject = string.IsNullOrWhiteSpace(feedback.subject) ? "Feedback: " + feedback.productName + " " + feedback.productVersion : feedback.subject;
            var writer = new StreamWriter(output, new System.Text.UTF8Encoding(false), 4096, leaveOpen: true);
            writer.Write("X-Unsent: 1\r\n");
            if (!string.IsNullOrWhiteSpace(feedback.fromEmail))
                writer.Write("From: " + feedback.fromEmail + "\r\n");
            writer.Write("Subject: =?utf-8?B?" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(subject)) + "?=\r\n");
            writer.Write("MIME-Version: 1.0\r\n");
            writer.Write("Content-Type: multipart/mixed; boundary=\"" + boundary + "\"\r\n\r\n");
            writer.Write("--" + boundary + "\r\n");
            writer.Write("Content-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: base64\r\n\r\n");
            string body = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(feedback.description ?? ""));
            for (int i = 0; i < body.Length; i += 76)
                writer.Write(body.Substring(i, Math.Min(76, body.Length - i)) + "\r\n");
            if (!feedback.log.IsDefaultOrEmpty)
                writeBase64Part(writer, boundary, "text/plain", "log.txt", feedback.log.AsSpan());
            if (!string.IsNullOrEmpty(feedback.attachmentFilePath) && File.Exists(feedback.attachmentFilePath))
                writeBase64Part(writer, boundary, "application/octet-stream", Path.GetFileName(feedback.attachmentFilePath), File.ReadAllBytes(feedback.attachmentFilePath));
            if (!feedback.imageAttachmentData.IsDefaultOrEmpty)
                writeBase64Part(writer, boundary, "image/png", "screenshot.png", feedback.imageAttachmentData.AsSpan());
            if (!feedback.diagnosticsData.IsDefaultOrEmpty)
                writeBase64Part(writer, boundary, "application/json", "diagnostics.json", feedback.diagnosticsData.AsSpan());
            writer.Write("--" + boundary + "--\r\n");
            await writer.FlushAsync();
        }));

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
