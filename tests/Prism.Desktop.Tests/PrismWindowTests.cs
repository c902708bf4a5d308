using System.Runtime.InteropServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Prism.UI;

namespace Prism.Desktop.Tests;

/// <summary>Prism.Desktop's own elements in a window of the test process, driven through a PRISM_SCRIPT.</summary>
public sealed class PrismWindowTests : IClassFixture<Display>
{
    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    // SDL reads the display from the process's own environment, which Environment.SetEnvironmentVariable leaves alone.
    public PrismWindowTests(Display display) => setenv("DISPLAY", display.Name, 1);

    /// <summary>Runs a window of the content under a script (commands separated by ';'); returns what it logged.</summary>
    private static string Run(string css, RenderFragment content, string script)
    {
        Content.Css = css;
        Content.Fragment = content;
        Environment.SetEnvironmentVariable("PRISM_SCRIPT", script);
        var log = new StringWriter();
        var output = Console.Out;
        Console.SetOut(log);
        try { PrismApp.Run<Content>(new WindowOptions { Width = 400, Height = 300 }); }
        finally
        {
            Console.SetOut(output);
            Environment.SetEnvironmentVariable("PRISM_SCRIPT", null);
        }
        return log.ToString();
    }

    /// <summary>The window's component: the test's stylesheet and content.</summary>
    public sealed class Content : PanelComponent
    {
        public static string Css = "";
        public static RenderFragment? Fragment;
        public static Content? Last;

        protected override void OnInitialized()
        {
            Last = this;
            AddStyleSheetFromText(Css);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, Fragment);
    }

    [Fact]
    public void SelectOpensItsListAndAnOptionIsChosen()
    {
        string? chosen = null;
        var log = Run("", b =>
        {
            b.OpenComponent<DesktopSelect>(0);
            b.AddComponentParameter(1, "Options", new[] { "Alpha", "Beta" });
            b.AddComponentParameter(2, "Placeholder", "Choose");
            b.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string?>(this, v => chosen = v));
            b.CloseComponent();
        }, "wait 1; click \"Choose\"; wait 1; window 1; click \"Beta\"; wait 1");

        // The list opens in a popup window of its own, where its options take clicks.
        Assert.True(chosen == "Beta", log);
    }

    [Fact]
    public void VirtualRowsBuildsEveryRowInView()
    {
        var log = Run(".list { height: 120px; width: 200px; }", b =>
        {
            b.OpenComponent<VirtualRows>(0);
            b.AddComponentParameter(1, "Count", 10000);
            b.AddComponentParameter(2, "ItemHeight", 20f);
            b.AddComponentParameter(3, "ListClass", "list");
            b.AddComponentParameter(4, "Row", (RenderFragment<int>)(i => row => row.AddContent(0, $"row {i}.")));
            b.CloseComponent();
        }, "wait 1; expect \"row 0.\"; expect \"row 5.\"; expect \"row 6.\"");

        // Six rows of 20 fit in 120: rows 0 to 5, and no more.
        Assert.Contains("script: found \"row 0.\"", log);
        Assert.Contains("script: found \"row 5.\"", log);
        Assert.Contains("script: missing \"row 6.\"", log);
    }

    [Fact]
    public void WebViewTagMakesADesktopWebView()
    {
        Run("", b =>
        {
            b.OpenElement(0, "webview");
            b.AddAttribute(1, "src", "https://example.com/");
            b.CloseElement();
        }, "wait 0.5");

        // Over the stand-in the engine is missing, and the view says so as when made directly.
        var view = Assert.IsType<DesktopWebView>(Assert.Single(Content.Last!.Children));
        Assert.Equal("unavailable", view.State);
    }
}
