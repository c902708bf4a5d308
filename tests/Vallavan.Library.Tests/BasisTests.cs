/*
 * Checks that the graph server cleanup flag is read from its environment variable and defaults to
 * true. Also checks that LogService.WipeLogFile empties the current day's log while Serilog keeps
 * writing to it and leaves older log files alone.
 */
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;

namespace Vallavan.Library.Tests;

public sealed class BasisTests
{
    [Fact]
    public void TheVariableTheCleanupLogNamesKeepsTheGraphServerFiles()
    {
        // With the variable unset, the flag is true. The test then sets it and reads it again, so
        // the property re-reads the environment on each access.
        Assert.True(EnvironmentVariables.DeleteTempGraphServerFiles);
        Environment.SetEnvironmentVariable("PRISM_AL_DELETE_TEMP_GRAPH_FILES", "false");
        try
        {
            Assert.False(EnvironmentVariables.DeleteTempGraphServerFiles);
        }
        finally
        {
            // Clearing the variable in finally restores the default for later tests in the same
            // process.
            Environment.SetEnvironmentVariable("PRISM_AL_DELETE_TEMP_GRAPH_FILES", null);
        }
    }

    /// <summary>Today's log is one the log makes, or one an earlier start of the day wrote lines to.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WipeLogFileEmptiesTheCurrentLogWhichIsStillWrittenToAndLeavesTheOlderOnes(bool earlierStart)
    {
        var folder = Directory.CreateTempSubdirectory("vallavan-log-").FullName;
        var older = Path.Combine(folder, "prism20000101.log");
        File.WriteAllText(older, "old");
        // Backdated so it is not the current log.
        File.SetLastWriteTimeUtc(older, new DateTime(2000, 1, 1));
        var logs = new LogService(new LogServiceOptions(FSharpOption<string>.Some(folder), false));
        if (earlierStart)
            File.WriteAllText(logs.Location, "an earlier start" + Environment.NewLine);
        logs.InitializeLogging();
        try
        {
            Log.Information("before the wipe");
            logs.WipeLogFile();
            // readShared reads the file while the logger still holds it open.
            Assert.DoesNotContain("before the wipe", LogService.readShared(logs.Location));
            Log.Information("after the wipe");
            Assert.Contains("after the wipe", LogService.readShared(logs.Location));
            Assert.Equal("old", File.ReadAllText(older));
        }
        finally
        {
            // Flushing and closing the logger releases the file before the folder is deleted.
            Log.CloseAndFlush();
            Directory.Delete(folder, true);
        }
    }
}
