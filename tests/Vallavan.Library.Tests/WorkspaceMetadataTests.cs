/*
 * Checks that workspace metadata survives a save and a fresh load through a physical file provider
 * in a temporary folder: recent workspaces, bookmarks, the last visited place and the location
 * tree behind them. Each of the first three tests builds a context with Load, changes it, saves
 * the root and the workspace's session, then loads a second context from the same folder and reads
 * the values back. Saved places are compared through Keys, which drops node offsets because those
 * are not kept. One test checks that parsing an object again moves a bookmark's offset, and the
 * last works on a LocationTree alone.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Prism.WorkspaceSession;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Library.Tests;

public sealed class WorkspaceMetadataTests
{
    /// <summary>
    /// Each call makes a new context over what the provider already holds, so a second call on the
    /// same provider only sees what the first context wrote to disk. The XML serializer is given
    /// the same provider, so it writes where the context reads.
    /// </summary>
    private static WorkspaceMetadata.Context Load(IFileProvider provider) =>
        WorkspaceMetadata.Context.LoadWithMigration(provider, new Serialization.XmlSerializer(Serilog.Core.Logger.None, provider), null, Serilog.Core.Logger.None);

    /// <summary>
    /// The nodes are given from the object down, all in one module.
    /// </summary>
    private static NavigationPath PathTo(Guid module, params NavigationNode[] nodes) => new(module, ImmutableArray.Create(nodes));

    /// <summary>
    /// For example, a path to Post in codeunit Posting gives the module id followed by ":Codeunit
    /// Posting/Procedure Post", with no offsets.
    /// </summary>
    private static string Keys(NavigationPath path) =>
        path.ModuleId + ":" + string.Join("/", path.Nodes.Select(node => node.NodeKey.Type + " " + node.NodeKey.Name));

    [Fact]
    public void ARecentWorkspaceItsBookmarksAndItsLastPlaceAreSavedAndLoadedBack()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-metadata-");
        try
        {
            // Full access on the temporary root lets both contexts read and write the same files.
            var provider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(
                FilePath.New(root.FullName), Serilog.Core.Logger.None, ListModule.OfArray(new[] { AccessControl.All })));
            var workspace = WorkspaceSourceRef.NewDirectory(FilePath.New(root.FullName, "MyApp"));
            var module = Guid.NewGuid();
            var codeunit = NavigationNode.New(ObjectType.Codeunit, "Posting", 0);
            // The procedure nodes carry no offset (ValueNone); only kinds and names are compared
            // after loading.
            var post = PathTo(module, codeunit, new NavigationNode(new NavigationNodeKey(NavigationNodeType.Procedure, "Post"), FSharpValueOption<int>.ValueNone));
            var check = PathTo(module, codeunit, new NavigationNode(new NavigationNodeKey(NavigationNodeType.Procedure, "Check"), FSharpValueOption<int>.ValueNone));
            var table = PathTo(module, NavigationNode.New(ObjectType.Table, "Item", 0));

            var context = Load(provider);
            context.SetRecentWorkspace(workspace, new DateTime(2026, 1, 2, 3, 4, 5));
            // Check is added and then removed, so Post should be the only bookmark left.
            context.Bookmark(workspace, post, WorkspaceMetadata.BookmarkAction.Add);
            context.Bookmark(workspace, check, WorkspaceMetadata.BookmarkAction.Add);
            context.Bookmark(workspace, check, WorkspaceMetadata.BookmarkAction.Remove);
            context.SetRecentNavigation(workspace, table);
            // SaveRoot and SaveWorkspaceSession are both called because the loaded context reads
            // them back separately, through LoadWorkspaceInfo and LoadWorkspaceSession.
            context.SaveRoot();
            context.SaveWorkspaceSession(workspace);

            var loaded = Load(provider);
            var info = loaded.LoadWorkspaceInfo(workspace);
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), info.LastOpened);
            // The bookmarks and the recent place are only read after this workspace's session has
            // been loaded.
            loaded.LoadWorkspaceSession(workspace);
            // Places are stored by their nodes' kinds and names (a node's offset in the text is not kept).
            Assert.Equal(new[] { Keys(post) }, loaded.GetBookmarks(workspace).Select(Keys));
            Assert.Equal(Keys(table), Keys(loaded.GetRecentNavigation(workspace).Value));
            // The removed bookmark's place was trimmed before saving: only the kept places remain.
            var session = loaded.Workspaces.Single().Session;
            // This looks in the session's location store itself, not only in the bookmark list,
            // for any node left over from Check.
            Assert.DoesNotContain(session.GetLocations().OfType<WorkspaceMetadataLocation.Location.LocationNode>(), l => l.Item.NavigationNode.Name == "Check");
        }
        finally
        {
            root.Delete(recursive: true);
        }
    }

    [Fact]
    public void TwoFoldersOfOneNameUnderDifferentParentsKeepTheirOwnSessions()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-sessions-");
        try
        {
            var provider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(
                FilePath.New(root.FullName), Serilog.Core.Logger.None, ListModule.OfArray(new[] { AccessControl.All })));
            // Both folders end in "MyApp" and differ only in their parent, so the test passes only
            // if sessions are told apart by more than the last folder name.
            var first = WorkspaceSourceRef.NewDirectory(FilePath.New(root.FullName, "a", "MyApp"));
            var second = WorkspaceSourceRef.NewDirectory(FilePath.New(root.FullName, "b", "MyApp"));
            var table = PathTo(Guid.NewGuid(), NavigationNode.New(ObjectType.Table, "Item", 0));

            var context = Load(provider);
            context.SetRecentWorkspace(first, DateTime.Now);
            context.SetRecentWorkspace(second, DateTime.Now);
            context.Bookmark(first, table, WorkspaceMetadata.BookmarkAction.Add);
            context.SaveRoot();
            context.SaveWorkspaceSession(first);
            // The second workspace's session is saved with no bookmarks, so any bookmark found
            // there would have leaked from the first.
            context.SaveWorkspaceSession(second);

            var loaded = Load(provider);
            loaded.LoadWorkspaceSession(first);
            loaded.LoadWorkspaceSession(second);
            Assert.Equal(new[] { Keys(table) }, loaded.GetBookmarks(first).Select(Keys));
            Assert.Empty(loaded.GetBookmarks(second));
        }
        finally
        {
            root.Delete(recursive: true);
        }
    }

    [Fact]
    public void AnObjectBookmarkedInASavedSessionIsReadBackAsBookmarked()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-bookmarked-");
        try
        {
            File.WriteAllText(Path.Combine(root.FullName, "app.json"),
                """{ "id": "6f2b1a4e-2c2d-4c8e-9d0f-1a2b3c4d5e62", "name": "Test", "publisher": "Me", "version": "1.0.0.0" }""");
            File.WriteAllText(Path.Combine(root.FullName, "Posting.al"), "codeunit 50100 Posting\n{\n}\n");
            File.WriteAllText(Path.Combine(root.FullName, "Item.al"), "table 50100 Item\n{\n}\n");
            var symbols = Vallavan.Index.Symbol.WorkspaceSymbolIndex.LoadFolder(root.FullName);
            var posting = symbols.ObjectSymbols.Single(symbol => symbols.Name(symbol) == "Posting");
            // The metadata provider is rooted in a "metadata" subfolder, so its files sit apart
            // from the AL sources that were indexed above.
            var provider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(
                FilePath.New(root.FullName, "metadata"), Serilog.Core.Logger.None, ListModule.OfArray(new[] { AccessControl.All })));
            var workspace = WorkspaceSourceRef.NewDirectory(FilePath.New(root.FullName));
            // The object's bookmark as the object tree's Bookmark stores it.
            var context = Load(provider);
            // The path is built from the object symbol, the same way the object tree builds it
            // when it bookmarks an object.
            context.Bookmark(workspace, NavigationPath.OfObjectSymbol(symbols, posting), WorkspaceMetadata.BookmarkAction.Add);
            context.SaveRoot();
            context.SaveWorkspaceSession(workspace);

            var loaded = Load(provider);
            loaded.LoadWorkspaceSession(workspace);

            // BookmarkedObjects turns the loaded paths back into object symbols of the index; only
            // Posting was bookmarked.
            Assert.Equal(new[] { posting }, WorkspaceMetadata.BookmarkedObjects(symbols, loaded.GetBookmarks(workspace)));
        }
        finally
        {
            root.Delete(recursive: true);
        }
    }

    [Fact]
    public void AnObjectParsedAgainMovesItsBookmarkedPlacesToWhereTheyNowStand()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-actualize-");
        try
        {
            File.WriteAllText(Path.Combine(root.FullName, "app.json"),
                """{ "id": "6f2b1a4e-2c2d-4c8e-9d0f-1a2b3c4d5e61", "name": "Test", "publisher": "Me", "version": "1.0.0.0" }""");
            const string source = """
                codeunit 50100 Posting
                {
                    procedure Check()
                    begin
                    end;

                    procedure Post()
                    begin
                    end;
                }
                """;
            File.WriteAllText(Path.Combine(root.FullName, "Posting.al"), source);
            var symbols = Vallavan.Index.Symbol.WorkspaceSymbolIndex.LoadFolder(root.FullName);
            var codeunit = symbols.Objects.Single(o => o.Name == "Posting");
            var provider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(
                FilePath.New(root.FullName), Serilog.Core.Logger.None, ListModule.OfArray(new[] { AccessControl.All })));
            var workspace = WorkspaceSourceRef.NewDirectory(FilePath.New(root.FullName));
            // The bookmark was made when Post stood at the start of the text.
            var post = PathTo(codeunit.ModuleId, NavigationNode.OfAlObject(codeunit.Object),
                new NavigationNode(new NavigationNodeKey(NavigationNodeType.Procedure, "Post"), FSharpValueOption<int>.NewValueSome(3)));
            var context = Load(provider);
            context.Bookmark(workspace, post, WorkspaceMetadata.BookmarkAction.Add);

            // The snapshot taken from the parsed object is what the context checks the bookmark
            // against; afterwards the bookmark's last node is still named Post but carries Post's
            // current offset.
            context.ActualizeObject(workspace, WorkspaceMetadataLocation.ActualizationSnapshot.OfAlObject(codeunit.ModuleId, codeunit.Object));

            var moved = context.GetBookmarks(workspace).Single().Nodes.Last();
            Assert.Equal("Post", moved.Name);
            Assert.Equal(source.IndexOf("Post()", StringComparison.Ordinal), moved.Offset.Item);
            // After the object has been actualized, this call on the whole session returns true.
            Assert.True(context.ActualizeWorkspaceSessionAsync(workspace));
        }
        finally
        {
            root.Delete(recursive: true);
        }
    }

    [Fact]
    public void AnUpdatedLocationIsFoundAndRemovedByItsId()
    {
        // The tree is used alone, with no context, files or serializer.
        var tree = new WorkspaceMetadataLocation.LocationTree(Serilog.Core.Logger.None);
        // The second item of the pair holds the module's root node id, under which the procedure
        // node is created.
        var rootId = tree.GetOrCreateModule(Guid.NewGuid()).Item2.RootNodeId;
        NavigationNode post(int offset) => new(new NavigationNodeKey(NavigationNodeType.Procedure, "Post"), FSharpValueOption<int>.NewValueSome(offset));
        var node = tree.GetOrCreateNode(rootId, post(3)).Item2;

        // The node's offset changes from 3 to 40 while its id stays the same, so TryGet with the
        // old id finds the new offset.
        Assert.True(tree.UpdateNode(node, post(40)));
        var found = Assert.IsType<WorkspaceMetadataLocation.Location.LocationNode>(tree.TryGet(node.Id).Value);
        Assert.Equal(40, found.Item.NavigationNode.Offset.Item);
        // Once removed, the id finds nothing and the root is left with no children.
        Assert.True(tree.Remove(node.Id));
        Assert.Null(tree.TryGet(node.Id));
        Assert.Empty(tree.GetChildNodes(rootId));
    }
}
