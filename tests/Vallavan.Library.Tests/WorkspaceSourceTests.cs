/*
 * Checks how WorkspaceSourceRef.FromFilePath classifies paths written into a temporary folder, and
 * how a folder's AL launch configuration is read through a read-only PhysicalFileProvider. Per the
 * asserts, a folder, an .app package and a .code-workspace file give a source, an AL file gives an
 * error carrying its source type, and a missing path gives an error with no value. Launch settings
 * come from the first configuration of type al in .vscode/launch.json, which may hold comments and
 * trailing commas.
 */
using Microsoft.FSharp.Collections;
using Vallavan.FileSystem;
using Vallavan.Prism.BcService;
using Vallavan.Workspace;

namespace Vallavan.Library.Tests;

public sealed class WorkspaceSourceTests
{
    [Fact]
    public void APathOpensAsTheSourceItsFileOrFolderStandsFor()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-source-");
        try
        {
            // Files are created empty, so the asserts show classification by name and existence
            // alone.
            string Write(string name)
            {
                var path = Path.Combine(root.FullName, name);
                File.WriteAllText(path, "");
                return path;
            }
            var folder = WorkspaceSourceRef.FromFilePath(FilePath.New(root.FullName));
            var package = WorkspaceSourceRef.FromFilePath(FilePath.New(Write("Base.app")));
            var workspaceFile = WorkspaceSourceRef.FromFilePath(FilePath.New(Write("All.code-workspace")));
            var unit = WorkspaceSourceRef.FromFilePath(FilePath.New(Write("Item.Table.al")));
            var missing = WorkspaceSourceRef.FromFilePath(FilePath.New(Path.Combine(root.FullName, "gone")));

            Assert.True(folder.ResultValue.IsDirectory);
            Assert.Equal(WorkspaceSourceType.PackageFile, package.ResultValue.Type);
            Assert.Equal("All.code-workspace", workspaceFile.ResultValue.WorkspaceFileName.Value.LastName.ToString());
            Assert.Equal(WorkspaceSourceType.CompilationUnit, unit.ErrorValue.Value);
            Assert.True(missing.IsError);
            // A missing path is an error whose value is null, unlike the AL file's error, which
            // names the source type.
            Assert.Null(missing.ErrorValue);
            // A trailing directory separator does not change identity under this equality
            // comparer.
            Assert.True(new WorkspaceSourceRefEqualityComparer().Equals(folder.ResultValue,
                WorkspaceSourceRef.NewDirectory(FilePath.New(root.FullName + Path.DirectorySeparatorChar))));
        }
        finally
        {
            root.Delete(recursive: true);
        }
    }

    [Fact]
    public void AFolderTakesItsServiceFromTheFirstAlLaunchConfiguration()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-launch-");
        try
        {
            var provider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(
                FilePath.New(root.FullName), Serilog.Core.Logger.None, ListModule.OfArray(new[] { AccessControl.Read })));
            // Before .vscode/launch.json exists, TryRead yields no value.
            Assert.Null(AlFolderConfigSerialization.TryRead(provider));

            Directory.CreateDirectory(Path.Combine(root.FullName, ".vscode"));
            File.WriteAllText(Path.Combine(root.FullName, ".vscode", "launch.json"), """
                {
                  // VS Code allows comments here
                  "configurations": [
                    { "type": "node", "name": "other" },
                    { "type": "al", "server": "http://bcserver", "serverInstance": "BC240", "port": 7149, "tenant": "t1", },
                  ]
                }
                """);
            var config = AlFolderConfigSerialization.TryRead(provider).Value;

            // The node entry is skipped; the al entry's server, serverInstance, tenant and port
            // map to an on-premises service, and the host name comes out without the scheme.
            var onPrem = Assert.IsType<BcServiceInfo.ServiceInfo.OnPrem>(config.ServiceInfo.Value).Item;
            Assert.True(config.DownloadMethod.IsPrism);
            Assert.Equal(("bcserver", "BC240", "t1"), (onPrem.HostName, onPrem.Instance, onPrem.Tenant.Value));
            Assert.Equal(7149, onPrem.DeveloperServices.PortOf(BcServiceInfo.ServiceEndPoint.DevServices));
        }
        finally
        {
            root.Delete(recursive: true);
        }
    }
}
