/*
 * Uses two MirrorManager instances over one temporary root. Mirrors added, updated and deleted
 * through the first must be read back by the second. Status follows whether the mirror's objects
 * folder exists, and Export writes the list with DbPassword blanked.
 */
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Library.Tests;

public sealed class MirrorManagerTests
{
    [Fact]
    public void MirrorsAreKeptAcrossRunsAndExportedWithoutTheirPasswords()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-mirrors-");
        try
        {
            // The callbacks do nothing, return no adapter and fix the encoding to UTF-8, since no
            // database is contacted.
            MirrorManager manager() => new MirrorManager(root.FullName, FuncConvert.FromAction<Unit>(_ => { }),
                FuncConvert.FromFunc<Mirror, Vallavan.NavAdapter.INavAdapter>(_ => null!), FuncConvert.FromFunc<Unit, Encoding>(_ => Encoding.UTF8), TimeProvider.System);
            var first = manager();
            first.Load();
            var ranges = ListModule.OfArray(new[] { new MirrorObjectRange(FSharpOption<int>.Some(50000), null) });
            var cronus = first.Add(new Mirror(Guid.Empty, true, "", @"C:\NAV\finsql.exe", "sql1", "Cronus", "sa", "secret", false, "", "", 7045,
                "Nav2015Adapter", "", true, ranges, ListModule.OfArray(new[] { "NAVW1" })));
            // A copy with an empty Guid is added as a second mirror and then deleted, so only the
            // updated first mirror remains.
            var other = first.Add(cronus with { Guid = Guid.Empty, DbName = "Other" });
            first.Update(cronus with { Name = "Cronus DE" });
            first.Delete(other);

            // Add returns the mirror with a new Guid and Importing cleared, though it was given
            // Guid.Empty and true.
            Assert.NotEqual(Guid.Empty, cronus.Guid);
            Assert.False(cronus.Importing);

            // A later run reads the same list back.
            var second = manager();
            second.Load();
            var loaded = Assert.Single(second.Mirrors.Seq);
            Assert.Equal(cronus with { Name = "Cronus DE" }, loaded);
            // The status stays uninitialized until an objects folder exists under the mirror's
            // RootPath; a deleted mirror has no status at all.
            Assert.True(second.Status(loaded).Value.IsUninitialized);
            Directory.CreateDirectory(Path.Combine(second.RootPath(loaded), "objects"));
            Assert.True(second.IsInitialized(loaded));
            Assert.True(second.Status(loaded).Value.IsOk);
            Assert.Null(second.Status(other));

            var exported = Path.Combine(root.FullName, "all.mirrors");
            second.Export(exported);
            // Read parses the exported text back into mirrors, which differ from the loaded one
            // only in the blanked password.
            Assert.Equal(loaded with { DbPassword = "" }, Assert.Single(MirrorManager.Read(File.ReadAllText(exported))));
        }
        finally
        {
            root.Delete(true);
        }
    }
}
