/*
 * Adds three recent object stores through one RecentItemManager with a cache size of two, saves
 * them to an XML file in a temporary folder, and reads them back through fresh managers that share
 * the same MirrorManager and file. The second manager checks that the oldest entry was dropped and
 * that the rest return newest first with their encoding, time and load summary intact. The third
 * checks that an entry whose mirror was deleted from the shared MirrorManager is skipped on load.
 */
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Workspace;
using static Vallavan.Prism.RecentObjectStoreManager;

namespace Vallavan.Library.Tests;

public sealed class RecentObjectStoresTests
{
    [Fact]
    public void RecentStoresAreKeptAcrossRunsNewestFirstWithinTheCacheSize()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-recent-");
        try
        {
            var mirrors = new MirrorManager(root.FullName, FuncConvert.FromAction<Unit>(_ => { }),
                FuncConvert.FromFunc<Mirror, Vallavan.NavAdapter.INavAdapter>(_ => null!), FuncConvert.FromFunc<Unit, Encoding>(_ => Encoding.UTF8), TimeProvider.System);
            var mirror = mirrors.Add(new Mirror(Guid.Empty, false, "Cronus", "", "sql1", "Cronus", "", "", false, "", "", 0, "Nav2015Adapter", "", true,
                FSharpList<MirrorObjectRange>.Empty, FSharpList<string>.Empty));
            var recentFile = new FileInfo(Path.Combine(root.FullName, "recent.xml"));
            // Each call builds a new manager over the same file, so every Load sees only what an
            // earlier Save wrote and no in-memory state; CacheSize 2 keeps two of the three added
            // items.
            RecentItemManager manager() => new RecentItemManager(mirrors, FuncConvert.FromAction<Unit>(_ => { })) { CacheSize = 2, fileInfo = recentFile };
            var time = new DateTime(2026, 3, 1, 9, 0, 0, DateTimeKind.Local);
            // Code page encodings such as 850 are not available on .NET without this provider, so
            // it must be registered before GetEncoding is called.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var oem = Encoding.GetEncoding(850);

            var first = manager();
            first.AddItem(new RecentItem(ObjectStorePath.NewObjectTextFilePath(new FileInfo(Path.Combine(root.FullName, "objects.txt"))), oem, time, null));
            first.AddItem(new RecentItem(ObjectStorePath.NewMirrorPath(mirror, mirrors), oem, time.AddHours(1),
                FSharpOption<StoreLoadSummary>.Some(new StoreLoadSummary(1200, 3))));
            // The three times are one hour apart, so the directory at +2h is newest, the mirror at
            // +1h comes next, and the text file at the base time is the one dropped.
            first.AddItem(new RecentItem(ObjectStorePath.NewDefaultObjectDirectoryPath(root), Encoding.UTF8, time.AddHours(2), null));
            first.Save();

            // The oldest store fell out of the cache; the rest read back newest first.
            var second = manager();
            second.Load();
            var items = second.VisibleItems.ToList();
            Assert.Equal(new[] { "PrismDirectory", "Mirror" }, items.Select(i => i.Path.KindId));
            Assert.Equal(root.FullName, items[0].Path.Literal);
            Assert.True(items[1].Path.IsMirror(mirror));
            Assert.Equal(850, items[1].Encoding.CodePage);
            Assert.Equal(time.AddHours(1), items[1].Time);
            Assert.Equal(1200, items[1].Summary.Value.Objects);
            Assert.Equal(3, items[1].Summary.Value.Errors);

            // A store whose mirror was deleted is left out.
            mirrors.Delete(mirror);
            var third = manager();
            third.Load();
            Assert.Equal("PrismDirectory", Assert.Single(third.VisibleItems).Path.KindId);
        }
        finally
        {
            root.Delete(true);
        }
    }
}
