// Stand-in for the licence site: the server that takes trial licence requests, activates licence
// keys and serves site notices cannot be had here. Every request is refused with 403 and a JSON
// body giving the reason, so no trial is granted, no key is activated and no notice is served.
// It listens on the address VALLAVAN_SITE_URL names (the app's site setting), else on
// http://localhost:5080/.
var builder = WebApplication.CreateBuilder(args);
var url = Environment.GetEnvironmentVariable("VALLAVAN_SITE_URL");
builder.WebHost.UseUrls(string.IsNullOrWhiteSpace(url) ? "http://localhost:5080/" : url);
var app = builder.Build();

app.Run(context =>
{
    context.Response.StatusCode = StatusCodes.Status403Forbidden;
    return context.Response.WriteAsJsonAsync(new
    {
        error = "refused",
        reason = "This licence site is a stand-in: it grants no trial, activates no key and serves no notice.",
        path = context.Request.Path.Value,
    });
});

app.Run();
