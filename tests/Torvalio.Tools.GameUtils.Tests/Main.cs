using System.Collections.Concurrent;

namespace Torvalio.Tools.GameUtils;

/// <summary>
/// Test-side stand-in for the tool's WPF window (Main.xaml.cs), which does not run here: its two
/// static helpers, keeping what the tool sends to the page instead of running it there.
/// </summary>
public static class Main
{
    public static readonly ConcurrentQueue<string> Scripts = new ConcurrentQueue<string>();

    public static void RunJavascript(string str) => Scripts.Enqueue(str);

    public static void ConsoleLog(string str) => Scripts.Enqueue($"console.log: {str}");
}
