using CefSharp;
using Torvalio.Tools.GameUtils.reqhandlers;

namespace Torvalio.Tools.GameUtils.Tests;

public sealed class NavigationTests
{
    private sealed class Request(string url) : IRequest
    {
        public string Url => url;
    }

    [Theory]
    [InlineData("torvalio://app/app.html", false)]
    [InlineData("devtools://devtools/inspector.html", false)]
    // Schemes are matched with their colon, so a longer name that starts the same is not allowed.
    [InlineData("torvalio-other://app/app.html", true)]
    // Only http and https leave for the default browser; anything else is just cancelled.
    [InlineData("ftp://files.invalid/addon.gma", true)]
    public void OnBeforeBrowse_keeps_the_browser_on_the_listed_schemes(string url, bool cancelled)
    {
        bool result = new Default().OnBeforeBrowse(null, null, null, new Request(url), true, false);

        Assert.Equal(cancelled, result);
    }
}
