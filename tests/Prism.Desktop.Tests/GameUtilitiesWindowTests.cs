namespace Prism.Desktop.Tests;

/// <summary>Program.cs's window, started headless and driven through a PRISM_SCRIPT.</summary>
public sealed class GameUtilitiesWindowTests : IClassFixture<Display>, IDisposable
{
    private readonly Display _display;
    private readonly AppRun _app = new();

    public GameUtilitiesWindowTests(Display display) => _display = display;

    [Fact]
    public void MainWindowDrawsItsText()
    {
        string png = Path.Combine(_app.Home, "main.png");
        var (code, output) = _app.Run(_display, $"""
            wait 2
            expect "Game Utilities"
            expect "Manage Game Mounting"
            capture {png}
            """);

        Assert.Equal(0, code);
        Assert.Contains("script: found \"Game Utilities\"", output);
        Assert.Contains("script: found \"Manage Game Mounting\"", output);
        // The window is drawn at the size Program.cs asks for, and the text put pixels on its clear colour.
        var (width, height, drawn) = AppRun.Pixels(png, 0x14161C);
        Assert.Equal((1000, 760), (width, height));
        Assert.True(drawn > 2000, $"only {drawn} pixels differ from the clear colour");
    }

    [Fact]
    public void ToolCardOpensItsDialog()
    {
        _app.MadeUpSteam();
        var (code, output) = _app.Run(_display, """
            wait 2
            expect "Close"
            click "Check Mounted Games"
            wait 1
            expect "Close"
            """);

        // The dialog's footer button is there after the click and not before.
        Assert.Equal(0, code);
        int before = output.IndexOf("script: missing \"Close\"", StringComparison.Ordinal);
        int after = output.IndexOf("script: found \"Close\"", StringComparison.Ordinal);
        Assert.True(before >= 0 && after > before, output);
    }

    [Fact]
    public void ToolCardStaysShutUntilTheGameIsFound()
    {
        // No Steam under the home folder: the tool cards are disabled, and a click opens nothing.
        var (code, output) = _app.Run(_display, """
            wait 2
            click "Support Bundle"
            wait 1
            expect "Close"
            """);

        Assert.Equal(0, code);
        Assert.Contains("script: missing \"Close\"", output);
        Assert.DoesNotContain("exception", output);
    }

    [Theory]
    [InlineData(0, false)]   // "Remove"
    [InlineData(1, true)]    // "Cancel"
    public void MessageBoxAnswerReachesTheCode(int answer, bool kept)
    {
        string game = _app.MadeUpSteam();
        string config = Path.Combine(game, "garrysmod", "cfg", "mount.cfg");
        File.WriteAllText(config, $$"""
            "mountcfg"
            {
            	"cstrike"	"{{Path.Combine(_app.Home, "gone")}}"
            }
            """);

        var (code, output) = _app.Run(_display, $"""
            wait 2
            click "Check Mounted Games"
            wait 1
            answer {answer}
            click "1 missing entry"
            wait 1
            """);

        Assert.Equal(0, code);
        Assert.Contains("script: message Question \"Remove missing entries\"", output);
        Assert.Equal(kept, File.ReadAllText(config).Contains("cstrike"));
    }

    [Fact]
    public void SecondLaunchHandsItsArgumentsOverAndExits()
    {
        var first = _app.Start(_display, """
            wait 5
            wait 5
            """);
        // The first launch claims the instance before it loads its fonts.
        _app.WaitFor(first, "font families");
        var (secondCode, _) = _app.Run(_display, "quit", "--from-test", "second");
        var (firstCode, firstOutput) = _app.Finish(first);

        Assert.Equal(0, secondCode);
        Assert.Equal(0, firstCode);
        Assert.Contains("prism: activated by another launch with [--from-test, second]", firstOutput);
    }

    [Fact]
    public void DevToolsRowSelectsItsPanelAndShowsItsBox()
    {
        // F12 (key 103) opens the inspector as the second window; a click on a tree row selects its panel.
        var (code, output) = _app.Run(_display, """
            wait 2
            key 103
            wait 1
            window 1
            click ".header"
            wait 1
            expect "952 × 32"
            """);

        // The header (1000 wide, padding 10px 24px) shows its content box, and inside the 980 wide window.
        Assert.Equal(0, code);
        var found = System.Text.RegularExpressions.Regex.Match(output, "script: found \"952 × 32\" at (\\d+),");
        Assert.True(found.Success, output);
        Assert.InRange(int.Parse(found.Groups[1].Value), 0, 980);
    }

    public void Dispose() => _app.Dispose();
}
