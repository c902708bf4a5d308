// Stand-in for the feedback service the WPF app sends user feedback to, which can't be had here.
// It takes POST /api/feedback as the app's feedback client sends it (multipart: productName,
// productVersion, description, fromEmail, subject, and the files log, screenshot, diagnostics and
// attachment) and keeps each one in a folder of its own under --root (feedback.json with the fields,
// and the files as sent), answering 200 with the folder's id; a request without a description is
// refused with 400. It listens on the address VALLAVAN_FEEDBACK_URL names, else on
// http://localhost:5081/; from the repository root:
//   dotnet run --project stubs/FeedbackService -- [--root feedback-received]
using System.Text.Json;

var rootIndex = Array.IndexOf(args, "--root");
var root = Path.GetFullPath(rootIndex >= 0 && rootIndex + 1 < args.Length ? args[rootIndex + 1] : "feedback-received");
var url = Environment.GetEnvironmentVariable("VALLAVAN_FEEDBACK_URL");
url = string.IsNullOrWhiteSpace(url) ? "http://localhost:5081/" : url;
var builder = WebApplication.CreateSlimBuilder();
builder.WebHost.UseUrls(url);
var app = builder.Build();

string[] fields = ["productName", "productVersion", "description", "fromEmail", "subject"];

app.MapPost("/api/feedback", async (HttpRequest request) =>
{
    if (!request.HasFormContentType)
        return Results.BadRequest(new { error = "multipart form expected" });
    var form = await request.ReadFormAsync();
    if (string.IsNullOrWhiteSpace(form["description"]))
        return Results.BadRequest(new { error = "description is required" });
    var id = DateTime.UtcNow.ToString("yyyyMMdd-HHmmss") + "-" + Guid.NewGuid().ToString("N")[..8];
    var folder = Directory.CreateDirectory(Path.Combine(root, id)).FullName;
    var values = fields.ToDictionary(name => name, name => form[name].ToString());
    values["receivedUtc"] = DateTime.UtcNow.ToString("O");
    await File.WriteAllTextAsync(Path.Combine(folder, "feedback.json"), JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
    foreach (var file in form.Files)
    {
        var name = file.Name + "-" + Path.GetFileName(file.FileName);
        await using var target = File.Create(Path.Combine(folder, name));
        await file.CopyToAsync(target);
    }
    return Results.Ok(new { id });
});

Console.WriteLine($"Feedback service stand-in on {url}; keeping feedback in {root}");
app.Run();
