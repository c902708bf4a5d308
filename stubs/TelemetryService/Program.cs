// Stand-in for the telemetry endpoint the WPF app's feature telemetry is sent to, which can't be had
// here. POST /api/telemetry takes a collection of telemetry events (the app's TelemetryCollection, as it
// serializes it: FeatureTelemetry.JsonSerializerOptions) and appends each of its events as one line to
// telemetry-<yyyyMMdd>.jsonl under --root, answering {"accepted": n, "telemetryEnabled": true};
// started with --disable it answers telemetryEnabled false, the server's way to switch an app's
// telemetry off (ITelemetryContext.ServerDisableTelemetry). A body with no "events" array is
// refused with 400. It listens on the address VALLAVAN_TELEMETRY_URL names, else on
// http://localhost:5082/; from the repository root:
//   dotnet run --project stubs/TelemetryService -- [--root telemetry-received] [--disable]
using System.Text.Json;

var rootIndex = Array.IndexOf(args, "--root");
var root = Path.GetFullPath(rootIndex >= 0 && rootIndex + 1 < args.Length ? args[rootIndex + 1] : "telemetry-received");
var enabled = !args.Contains("--disable");
var url = Environment.GetEnvironmentVariable("VALLAVAN_TELEMETRY_URL");
url = string.IsNullOrWhiteSpace(url) ? "http://localhost:5082/" : url;
var builder = WebApplication.CreateSlimBuilder();
builder.WebHost.UseUrls(url);
var app = builder.Build();
var gate = new SemaphoreSlim(1);

app.MapPost("/api/telemetry", async (HttpRequest request) =>
{
    JsonDocument document;
    try
    {
        document = await JsonDocument.ParseAsync(request.Body);
    }
    catch (JsonException e)
    {
        return Results.BadRequest(new { error = e.Message });
    }
    using (document)
    {
        if (document.RootElement.ValueKind != JsonValueKind.Object
            || !document.RootElement.TryGetProperty("events", out var events) || events.ValueKind != JsonValueKind.Array)
            return Results.BadRequest(new { error = "a collection with an events array is expected" });
        var lines = events.EnumerateArray().Select(e => e.GetRawText()).ToList();
        Directory.CreateDirectory(root);
        await gate.WaitAsync();
        try
        {
            await File.AppendAllLinesAsync(Path.Combine(root, $"telemetry-{DateTime.UtcNow:yyyyMMdd}.jsonl"), lines);
        }
        finally
        {
            gate.Release();
        }
        return Results.Ok(new { accepted = lines.Count, telemetryEnabled = enabled });
    }
});

Console.WriteLine($"Telemetry stand-in on {url}; keeping events in {root}" + (enabled ? "" : "; answering that telemetry is disabled"));
app.Run();
