using System.Diagnostics;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Start.Tests;

/// <summary>
/// A workspace folder opened as the app opens one (the startup agent's discovery, then its index):
/// a base module with a table and an enum, and a sales module that depends on it and on a module
/// nowhere to be found, with a table, a codeunit, a file that does not parse and a launch configuration.
/// </summary>
public sealed class OpenedWorkspace : IDisposable
{
    public static readonly Guid BaseId = new("7c1e0a52-0000-4000-8000-000000000001");
    public static readonly Guid SalesId = new("7c1e0a52-0000-4000-8000-000000000002");
    public static readonly Guid MissingId = new("7c1e0a52-0000-4000-8000-000000000003");

    public string Root { get; } = Directory.CreateTempSubdirectory("workspace-pages-").FullName;

    public WorkspaceStartupAgent Agent { get; }

    public WorkspaceSymbolIndex Symbols { get; }

    public List<WorkspaceDiscovery> Discoveries { get; } = new();

    void write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(this.Root, path))!);
        File.WriteAllText(Path.Combine(this.Root, path), text);
    }

    public OpenedWorkspace()
    {
        this.write("base/app.json", $$"""{ "id": "{{BaseId}}", "name": "Demo Base", "publisher": "Demo", "version": "1.0.0.0" }""");
        this.write("base/Item.Table.al", "namespace Demo.Inventory;\n\ntable 50100 \"Demo Item\"\n{\n    fields\n    {\n        field(1; \"No.\"; Code[20]) { }\n    }\n}\n");
        this.write("base/ItemKind.Enum.al", "namespace Demo.Inventory;\n\nenum 50101 \"Demo Item Kind\"\n{\n    value(0; Goods) { }\n}\n");
        this.write("sales/app.json", $$"""
            { "id": "{{SalesId}}", "name": "Demo Sales", "publisher": "Demo", "version": "2.0.0.0",
              "dependencies": [ { "id": "{{BaseId}}", "name": "Demo Base", "publisher": "Demo", "version": "1.0.0.0" },
                                { "id": "{{MissingId}}", "name": "Missing Lib", "publisher": "Other", "version": "3.1.0.0" } ] }
            """);
        this.write("sales/SalesLine.Table.al", "namespace Demo.Sales;\n\ntable 50200 \"Demo Sales Line\"\n{\n    fields\n    {\n        field(1; \"Item No.\"; Code[20]) { }\n    }\n}\n");
        this.write("sales/SalesPost.Codeunit.al", "namespace Demo.Sales;\n\nusing Demo.Inventory;\n\ncodeunit 50201 \"Demo Sales Post\"\n{\n" +
            "    procedure Post()\n    var\n        Item: Record \"Demo Item\";\n    begin\n    end;\n}\n");
        this.write("sales/.vscode/launch.json", """{ "configurations": [ { "name": "Sandbox", "type": "al", "request": "launch" } ] }""");
        this.write("sales/Broken.Codeunit.al", "codeunit 50202 \"Demo Broken\"\n{\n    procedure Run(Value: Integer\n    begin\n    end;\n}\n");

        this.Agent = new WorkspaceStartupAgent(WorkspaceSourceRef.NewDirectory(FilePath.New(this.Root)), FilePath.Empty);
        this.Agent.discover().Wait();
        this.Agent.start(new Stopwatch(), () => { }).Wait();
        this.Symbols = this.Agent.Index.Value.Value;
        using (this.Agent.Workspace.Discovery.OnDiscovery.Subscribe(this.Discoveries.Add))
        {
        }
    }

    public void Dispose()
    {
        this.Agent.DisposeAsync().AsTask().Wait();
        Directory.Delete(this.Root, true);
    }
}

/// <summary>
/// The data of the workspace window's pages that plain .NET computes, through the calls their view
/// models make on the workspace's discovery and symbol index.
/// </summary>
public class WorkspacePagesTests(OpenedWorkspace workspace) : IClassFixture<OpenedWorkspace>
{
    readonly WorkspaceSymbolIndex symbols = workspace.Symbols;

    IDictionary<ModuleRef, RequiredModuleStatus> required => workspace.Agent.Workspace.Discovery.Modules;

    string[] names(IEnumerable<int> objects) => objects.Select(this.symbols.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray();

    /// <summary>
    /// The solution diagnostics page (WorkspaceViewModel): the required modules no discovery
    /// resolved (WorkspaceModulesViewModel's unresolved list, UnresolvedModuleCount) with who asks
    /// for them, and the index's parse errors (CompilationUnitErrorCount).
    /// </summary>
    [Fact]
    public void Solution_diagnostics_name_the_missing_dependency_and_the_file_that_does_not_parse()
    {
        var unresolved = Assert.Single(this.required, pair => !pair.Value.IsResolved);
        Assert.Equal(ModuleRef.NewModuleId(OpenedWorkspace.MissingId), unresolved.Key);
        var asked = Assert.Single(unresolved.Value.Constraints);
        Assert.Equal("Demo Sales", asked.SourceModule.Name);
        Assert.Equal(VersionConstraint.NewAtLeast(new Version(3, 1, 0, 0)), asked.Constraint);
        // The module that depends on it is still one of the workspace's resolved modules.
        Assert.True(this.required[ModuleRef.NewModuleId(OpenedWorkspace.SalesId)].IsResolved);

        Assert.Equal(1, this.symbols.CompilationUnitErrorCount);
        var failing = Assert.Single(this.symbols.CompilationUnits, unit => unit.HasException);
        Assert.Equal("Broken.Codeunit.al", failing.Filestamp.Path.LastName.ToString());
        Assert.Equal(OpenedWorkspace.SalesId, this.symbols.TryGetCompilationUnitModule(failing.Filestamp.Path).Value);
    }

    /// <summary>
    /// The solution metrics page (WorkspaceViewModel): the objects by type with no module selected
    /// (evaluateSelectedModuleObjectTypeCounts) and each module's object count (SaveSolutionMetrics).
    /// </summary>
    [Fact]
    public void Solution_metrics_count_the_objects_by_type_and_by_module()
    {
        var byType = this.symbols.ObjectSymbols.GroupBy(this.symbols.ObjectType).ToDictionary(g => g.Key, g => g.Count());
        Assert.Equal(new Dictionary<ObjectType, int> { [ObjectType.Table] = 2, [ObjectType.Enum] = 1, [ObjectType.Codeunit] = 2 }, byType);

        var byModule = this.symbols.AllModules.Select(module => (module.Name, this.symbols.ObjectSymbols.Count(s => this.symbols.ModuleId(s) == module.Id)));
        Assert.Equal(new[] { ("Demo Base", 2), ("Demo Sales", 3) }, byModule);
    }

    /// <summary>
    /// The namespaces page (NamespacesPageViewModel): the workspace's namespaces, each with its
    /// objects for the tables and codeunits pages; and a module's namespaces
    /// (WorkspaceModuleViewModel.moduleNamespaces).
    /// </summary>
    [Fact]
    public void Namespaces_list_each_declared_namespace_with_its_objects()
    {
        var all = this.symbols.Namespaces.All;
        Assert.Equal(new[] { "Demo.Inventory", "Demo.Sales" }, all.Select(n => n.ToString()));
        var sales = all[1];
        var objects = this.symbols.Namespaces.Objects(sales).ToList();
        Assert.Equal(new[] { "Demo Sales Line" }, this.names(objects.Where(s => this.symbols.ObjectType(s) == ObjectType.Table)));
        Assert.Equal(new[] { "Demo Sales Post" }, this.names(objects.Where(s => this.symbols.ObjectType(s) == ObjectType.Codeunit)));
        Assert.Equal(new[] { "Demo Item", "Demo Item Kind" }, this.names(this.symbols.Namespaces.Objects(all[0])));

        // The sales module's objects are in its namespace, or in none (the file that declares none).
        var salesNamespaces = this.symbols.ObjectSymbols.Where(s => this.symbols.ModuleId(s) == OpenedWorkspace.SalesId)
            .Select(this.symbols.TryNamespaceName).Where(n => n is not null).Select(n => n.Value).Distinct();
        Assert.Equal(new[] { sales }, salesNamespaces);
    }

    /// <summary>
    /// The module graph (ModuleRelations, ModuleDependencyGraphViewModel.BuildCausalChain): each
    /// module is resolved at its own step, in the order the startup resolves them.
    /// </summary>
    [Fact]
    public void Each_module_has_its_own_resolution_step()
    {
        var orders = new[] { OpenedWorkspace.BaseId, OpenedWorkspace.SalesId }
            .Select(id => this.required[ModuleRef.NewModuleId(id)].Resolution.Value.ResolutionOrder);
        Assert.Equal(new uint[] { 0, 1 }, orders);
    }

    /// <summary>
    /// The module discovery page (a WorkspaceModuleViewModel, as h.ae.Container's module sequence
    /// makes it): each resolved module's discovery, and its candidate discoveries, those whose
    /// module the symbol index holds as the resolved one.
    /// </summary>
    [Fact]
    public void Each_module_is_discovered_at_its_app_json_and_is_its_only_candidate()
    {
        foreach (var id in new[] { OpenedWorkspace.BaseId, OpenedWorkspace.SalesId })
        {
            var resolved = this.required[ModuleRef.NewModuleId(id)].Resolution.Value;
            var appJson = Path.Combine(workspace.Root, id == OpenedWorkspace.BaseId ? "base" : "sales", "app.json");
            var discovery = Assert.Single(workspace.Discoveries, d => d.Path.Equals(resolved.Discovery.Value.Path));
            Assert.Equal(appJson, discovery.Path.Value);
            Assert.True(discovery.IsWorkspaceModule);
            Assert.True(workspace.Agent.Workspace.Discovery.IsDiscoveryUsed(discovery.Path));

            var candidates = workspace.Discoveries.Where(d => d.TryGetModule is { } module
                && WorkspaceModuleExtensions.Matches(this.symbols.TryGetModule(module.Value.Id)?.Value ?? WorkspaceModuleExtensions.Empty(), ModuleRef.NewModuleId(resolved.Module.Id)));
            Assert.Equal(new[] { discovery }, candidates);
        }
        // The module summary lists the dependent module before the one it depends on.
        Assert.True(this.symbols.TopologicalSortOrder(OpenedWorkspace.SalesId, TopologicalDirection.TopDown)
            < this.symbols.TopologicalSortOrder(OpenedWorkspace.BaseId, TopologicalDirection.TopDown));
    }

    /// <summary>
    /// The module's Properties and Snippets pages (WorkspaceModuleViewModel.DirectoryAppProps and
    /// LaunchSettings, given the folder of the module's app.json in full): a module in a subfolder
    /// shows its own app.json and launch.json, whatever the current directory.
    /// </summary>
    [Fact]
    public void A_module_in_a_subfolder_shows_its_app_json_properties_and_launch_configurations()
    {
        var file = FileName.NewFile(this.required[ModuleRef.NewModuleId(OpenedWorkspace.SalesId)].Resolution.Value.Discovery.Value.Path);
        var current = Environment.CurrentDirectory;
        Environment.CurrentDirectory = Path.GetTempPath();
        try
        {
            var properties = new DirectoryAppPropsViewModel(file.Path.Parent.Value);
            Assert.Contains(new ConfigurationEntry("name", "Demo Sales", file.Path.Value), properties.Entries);
            Assert.Equal(new[] { "Sandbox" }, new LaunchSettingsViewModel(file.Path.Parent.Value).Entries.Select(e => e.Name));
        }
        finally
        {
            Environment.CurrentDirectory = current;
        }
    }
}
