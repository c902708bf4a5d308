/*
 * Builds modules with fixed ids and dependencies, indexes them as a workspace, and checks the
 * DiscoveryModules map, which records for each required module whether it belongs to the workspace
 * and which version constraints were collected for it. It also checks
 * transitiveOnlyPackageModules, which the tests expect to return a package asked for only from the
 * package cache and to leave out one that a workspace module depends on directly.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.ModuleGraph.Tests;

public class RequiredModulesTests
{
    static readonly Guid AppId = new("11111111-0000-0000-0000-000000000001");
    static readonly Guid LibId = new("11111111-0000-0000-0000-000000000002");
    static readonly Guid PackageId = new("11111111-0000-0000-0000-000000000003");

    static Module ModuleOf(Guid id, string name, Version version, params ModuleDependency[] dependencies) =>
        new Module { Id = id, Name = name, Publisher = "Test", Version = version, Dependencies = ListModule.OfArray(dependencies) };

    /// <summary>
    /// Each module is given no compilation units, so the index is built from module metadata alone
    /// under the root /ws.
    /// </summary>
    static WorkspaceSymbolIndex IndexOf(params Module[] modules) =>
        WorkspaceSymbolIndex.Create("/ws", modules.Select(m => (m, Enumerable.Empty<ParsedCompilationUnit>())));

    [Fact]
    public void Required_modules_carry_the_dependents_constraints_and_the_workspace_modules_their_own_version()
    {
        var lib = ModuleOf(LibId, "Lib", new Version(2, 1, 0, 0));
        var app = ModuleOf(AppId, "App", new Version(1, 0, 0, 0),
            new ModuleDependency(LibId, "Lib", "Test", new Version(2, 0, 0, 0)),
            new ModuleDependency(PackageId, "Package", "Test", new Version(5, 0, 0, 0)));

        var required = IndexOf(app, lib).DiscoveryModules;

        var libRequired = required[ModuleRef.NewModuleId(LibId)];
        Assert.True(libRequired.IsWorkspaceModule);
        // The workspace module's own exact version is left out; what the dependents ask remains.
        Assert.Equal(VersionConstraint.NewAtLeast(new Version(2, 0, 0, 0)), libRequired.VersionConstraints.ExceptIntrinsic.Resolve.ResultValue);
        Assert.Equal(VersionConstraint.NewExact(new Version(2, 1, 0, 0)), libRequired.VersionConstraints.Resolve.ResultValue);
        // Package appears in the map from App's dependency alone, though no module for it was
        // indexed.
        Assert.False(required[ModuleRef.NewModuleId(PackageId)].IsWorkspaceModule);
        // A package the workspace's module depends on directly is not transitive-only.
        Assert.Empty(WorkspaceModuleResolver.transitiveOnlyPackageModules(required));
    }

    [Fact]
    public void A_package_only_other_packages_require_is_transitive_only()
    {
        var app = ModuleOf(AppId, "App", new Version(1, 0, 0, 0));
        var lib = ModuleOf(LibId, "Lib", new Version(2, 0, 0, 0));
        var dependency = new ModuleDependency(PackageId, "Package", "Test", new Version(5, 0, 0, 0));
        ResolvableVersionConstraints asked(Module by, ModuleSource source) => ResolvableVersionConstraints.Unconstrained.Add(
            new TraceableVersionConstraint.Dependency(FilePath.Empty, by, dependency, VersionConstraint.NewAtLeast(dependency.Version), source));
        // The map is built by hand: App is the only workspace module, Lib is asked for by App from
        // the workspace, and Package only by Lib from the package cache.
        var required = MapModule.OfSeq(new[]
        {
            Tuple.Create(ModuleRef.NewModuleId(AppId), new DiscoveryModule(ModuleRef.NewModuleId(AppId), true, ResolvableVersionConstraints.Unconstrained)),
            Tuple.Create(ModuleRef.NewModuleId(LibId), new DiscoveryModule(ModuleRef.NewModuleId(LibId), false, asked(app, ModuleSource.Workspace))),
            Tuple.Create(ModuleRef.NewModuleId(PackageId), new DiscoveryModule(ModuleRef.NewModuleId(PackageId), false, asked(lib, ModuleSource.PackageCache))),
        });

        var transitiveOnly = WorkspaceModuleResolver.transitiveOnlyPackageModules(required);

        Assert.Equal(new[] { PackageId }, transitiveOnly.ToArray());
    }
}
