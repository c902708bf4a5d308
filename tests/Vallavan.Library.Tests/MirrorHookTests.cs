/*
 * Runs a shell hook through MirrorHookRunner.runWithTimeout and reads the files it leaves in the
 * mirror folder. The hook learns of the update through PRISM_ environment variables and, in
 * plain-text mode, through the summary on its standard input. Both tests return early on Windows
 * because the hooks are sh scripts. They poll, up to a deadline, for the files the hook writes.
 */
using Microsoft.FSharp.Collections;
using Vallavan.Prism;
using Vallavan.Workspace;

namespace Vallavan.Library.Tests;

public sealed class MirrorHookTests
{
    [Fact]
    public void TheHookRunsWithTheUpdateSummaryOnlyAfterAnUpdateThatWroteObjectFiles()
    {
        if (OperatingSystem.IsWindows())
            return;
        var root = Directory.CreateTempSubdirectory("vallavan-mirrorhook-");
        try
        {
            var log = Path.Combine(root.FullName, "hook.log");
            var hook = Path.Combine(root.FullName, "hook.sh");
            // Appends one line built from the environment variables, then copies standard input
            // into the same log, so the log shows what both carry.
            File.WriteAllText(hook, "echo \"$PRISM_UPDATE_KIND $PRISM_MIRROR_NAME $PRISM_ADDED_COUNT $PRISM_CHANGED_COUNT\" >> \"$PRISM_MIRROR_DIR/hook.log\"\ncat >> \"$PRISM_MIRROR_DIR/hook.log\"\n");
            // The expected log gives PRISM_MIRROR_NAME as "sql1.Cronus", made from the server and
            // database values passed here.
            var mirror = new Mirror(Guid.NewGuid(), false, "", "", "sql1", "Cronus", "", "", false, "", "", 0, "Nav2015Adapter", "", true,
                FSharpList<MirrorObjectRange>.Empty, FSharpList<string>.Empty);
            FSharpList<string> list(params string[] paths) => ListModule.OfArray(paths);

            // An update that wrote only the mirror's own files starts no hook.
            MirrorHookRunner.runWithTimeout(hook, MirrorHookInputMode.PlainText, mirror, root.FullName,
                new MirrorUpdateSummary(MirrorUpdateKind.Full, list("mirror.json"), list(), list()), Serilog.Core.Logger.None, TimeSpan.FromSeconds(10));
            // One that wrote object files does, with the summary as text on its standard input.
            MirrorHookRunner.runWithTimeout(hook, MirrorHookInputMode.PlainText, mirror, root.FullName,
                new MirrorUpdateSummary(MirrorUpdateKind.Incremental, list("objects/TAB18.TXT"), list("objects/COD80.TXT"), list("objects/PAG21.TXT")),
                Serilog.Core.Logger.None, TimeSpan.FromSeconds(10));

            var deadline = DateTime.UtcNow.AddSeconds(20);
            // Waits up to 20 seconds for the last summary line to appear in the log.
            while (!(File.Exists(log) && File.ReadAllText(log).Contains("- objects/PAG21.TXT")) && DateTime.UtcNow < deadline)
                Thread.Sleep(50);
            // A short extra wait lets any further append to the log land, so a hook run that
            // should not have happened would still show in the comparison.
            Thread.Sleep(300);
            // The echo line gives the kind, the name, 1 added and 1 changed. The standard input
            // then gives the kind and the paths marked + for added, ~ for changed and - for
            // removed.
            Assert.Equal(
                "Incremental sql1.Cronus 1 1\nIncremental\n+ objects/TAB18.TXT\n~ objects/COD80.TXT\n- objects/PAG21.TXT\n",
                File.ReadAllText(log));
        }
        finally
        {
            root.Delete(true);
        }
    }

    [Fact]
    public void AHookThatWritesMuchToStandardOutputRunsToItsEnd()
    {
        if (OperatingSystem.IsWindows())
            return;
        var root = Directory.CreateTempSubdirectory("vallavan-mirrorhook-");
        try
        {
            var done = Path.Combine(root.FullName, "done.txt");
            var hook = Path.Combine(root.FullName, "hook.sh");
            // The hook writes 200000 bytes to standard output before it writes the marker file, so
            // the marker appears only if that output is read while the hook runs.
            File.WriteAllText(hook, "head -c 200000 /dev/zero\necho done > \"$PRISM_MIRROR_DIR/done.txt\"\n");
            var mirror = new Mirror(Guid.NewGuid(), false, "", "", "sql1", "Cronus", "", "", false, "", "", 0, "Nav2015Adapter", "", true,
                FSharpList<MirrorObjectRange>.Empty, FSharpList<string>.Empty);

            // NoInput mode sends the hook no summary on standard input.
            MirrorHookRunner.runWithTimeout(hook, MirrorHookInputMode.NoInput, mirror, root.FullName,
                new MirrorUpdateSummary(MirrorUpdateKind.Incremental, ListModule.OfArray(new[] { "objects/TAB18.TXT" }), FSharpList<string>.Empty, FSharpList<string>.Empty),
                Serilog.Core.Logger.None, TimeSpan.FromSeconds(10));

            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!File.Exists(done) && DateTime.UtcNow < deadline)
                Thread.Sleep(50);
            Assert.True(File.Exists(done));
        }
        finally
        {
            root.Delete(true);
        }
    }
}
