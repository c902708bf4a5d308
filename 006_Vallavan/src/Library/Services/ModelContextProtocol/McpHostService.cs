// The WPF app's own library: the MCP server a workspace window hosts for AI assistants,
// and the providers its tools read the workspace from. Here beside the app because the tools read
// the language model's symbol index; the HTTP server itself is lib/Vallavan.Library's McpHttpHost.
// Hosting it is a licensed feature (PrismFeature.McpServer): unlicensed, the server does not start.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ModelContextProtocol.Server;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Services.ModelContextProtocol.Tools;
using Vallavan.Workspace;

namespace Vallavan.Services.ModelContextProtocol.Tools
{
    /// <summary>What the MCP tools see of a workspace: its symbol index as it was when the snapshot was taken, and a description of it.</summary>
    [Serializable]
    public sealed class WorkspaceSnapshot
    {
        public WorkspaceSnapshot(WorkspaceSymbolIndex symbols, FSharpOption<string> description)
        {
            this.Symbols = symbols;
            this.Description = description is null ? symbols.ToString() : description.Value;
        }

        public WorkspaceSymbolIndex Symbols { get; }

        public string Description { get; }
    }

    /// <summary>Whether the workspace can be served: not before it is opened, nor while it is reloaded.</summary>
    [Serializable]
    public sealed record WorkspaceAvailability(bool IsAvailable, string Reason)
    {
        public static WorkspaceAvailability Available { get; } = new(true, "");
    }

    /// <summary>The workspace the MCP tools read: its latest snapshot, its nested project advisories, and how to reload it.</summary>
    public sealed class McpWorkspaceProvider
    {
        private volatile WorkspaceSnapshot snapshot;

        public McpWorkspaceProvider(WorkspaceSnapshot snapshot)
        {
            this.snapshot = snapshot;
            this.Availability = snapshot is null ? new WorkspaceAvailability(false, "The workspace is not open yet.") : WorkspaceAvailability.Available;
        }

        public WorkspaceSnapshot Snapshot => this.snapshot;

        public WorkspaceAvailability Availability { get; private set; }

        public FSharpList<NestedProjectAdvisory> NestedProjectAdvisories { get; private set; } = FSharpList<NestedProjectAdvisory>.Empty;

        /// <summary>Rebuilds the snapshot when an assistant asks for a reload; None while the workspace cannot be reloaded.</summary>
        public FSharpOption<FSharpFunc<Unit, FSharpAsync<FSharpResult<WorkspaceSnapshot, string>>>> Reloader { get; set; }

        public void SetNestedProjectAdvisories(FSharpList<NestedProjectAdvisory> advisories) =>
            this.NestedProjectAdvisories = advisories ?? FSharpList<NestedProjectAdvisory>.Empty;

        public void SetSnapshot(WorkspaceSnapshot snapshot)
        {
            this.snapshot = snapshot;
            this.Availability = WorkspaceAvailability.Available;
        }

        /// <summary>Reloads the workspace through the reloader and takes the new snapshot; the error text when it cannot.</summary>
        public async Task<FSharpResult<WorkspaceSnapshot, string>> ReloadAsync()
        {
            if (this.Reloader is null)
                return FSharpResult<WorkspaceSnapshot, string>.NewError("The workspace cannot be reloaded.");
            this.Availability = new WorkspaceAvailability(false, "The workspace is being reloaded.");
            var result = await FSharpAsync.StartAsTask(this.Reloader.Value.Invoke(null), null, null).ConfigureAwait(false);
            if (result.IsOk)
                this.SetSnapshot(result.ResultValue);
            else
                this.Availability = this.snapshot is null ? new WorkspaceAvailability(false, result.ErrorValue) : WorkspaceAvailability.Available;
            return result;
        }
    }

    /// <summary>The code graph service the graph tools use, once one is running.</summary>
    public sealed class McpGraphServiceProvider
    {
        public FSharpOption<Vallavan.Graph.ICodeGraphService> Service { get; set; }
    }

    /// <summary>The application's version status, read when an assistant asks for it.</summary>
    public sealed class McpUpdateCheckSource
    {
        private readonly FSharpFunc<Unit, ProductVersionStatus> status;

        public McpUpdateCheckSource(FSharpFunc<Unit, ProductVersionStatus> status) => this.status = status;

        public ProductVersionStatus Status => this.status.Invoke(null);
    }

    /// <summary>Whether the licence allows hosting the MCP server.</summary>
    public sealed class McpLicenseProvider
    {
        public bool IsLicensed => Vallavan.License.LicenseManager.Instance.IsEnabled(PrismFeature.McpServer);
    }
}

namespace Vallavan.Services.ModelContextProtocol
{
    /// <summary>The MCP server of one open workspace.</summary>
    public interface IMcpHostService : INotifyPropertyChanged, IAsyncDisposable
    {
        bool IsRunning { get; }

        /// <summary>The port it listens on while it runs.</summary>
        FSharpOption<int> Port { get; }

        McpWorkspaceProvider WorkspaceProvider { get; }

        /// <summary>Starts serving on the port; refused (an exception) without a licence for the MCP server.</summary>
        Task StartAsync(int port);

        Task StopAsync();
    }

    /// <summary>What is done as the workspaces hosted over MCP open and change.</summary>
    public static class McpStartupReadiness
    {
        /// <summary>A workspace that is (re)opened is served from its new symbols.</summary>
        public static void hostWorkspaceOpened(McpWorkspaceProvider provider, WorkspaceSymbolIndex symbols) =>
            provider.SetSnapshot(new WorkspaceSnapshot(symbols, null));
    }

    /// <summary>
    /// The MCP server of a workspace: its tools find the workspace's objects, read one object's
    /// members, list its modules and report its parse diagnostics, from the provider's snapshot.
    /// </summary>
    public sealed class McpHostService : IMcpHostService
    {
        internal const int maxResults = 200;

        private readonly McpWorkspaceProvider workspaceProvider;
        private readonly McpGraphServiceProvider graphProvider;
        private readonly McpLicenseProvider licenseProvider;
        private readonly McpUpdateCheckSource updateCheckSource;
        private readonly McpHttpHost host;

        internal McpHostService(McpWorkspaceProvider workspaceProvider, McpGraphServiceProvider graphProvider, McpLicenseProvider licenseProvider, McpUpdateCheckSource updateCheckSource, Serilog.ILogger logger)
        {
            this.workspaceProvider = workspaceProvider;
            this.graphProvider = graphProvider;
            this.licenseProvider = licenseProvider;
            this.updateCheckSource = updateCheckSource;
            var version = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(McpHostService).Assembly).GetName().Version?.ToString() ?? "";
            this.host = new McpHttpHost("Prism", version, "Tools over the AL workspace open in Prism: its objects, their members, its modules and diagnostics.", this.tools, logger);
            this.host.PropertyChanged += (_, e) => this.PropertyChanged?.Invoke(this, e);
        }

        public static IMcpHostService New(McpWorkspaceProvider workspaceProvider, McpGraphServiceProvider graphProvider, McpLicenseProvider licenseProvider, McpUpdateCheckSource updateCheckSource, Serilog.ILogger logger) =>
            new McpHostService(workspaceProvider, graphProvider, licenseProvider, updateCheckSource, logger);

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsRunning => this.host.IsRunning;

        public FSharpOption<int> Port => this.host.Port;

        public McpWorkspaceProvider WorkspaceProvider => this.workspaceProvider;

        public Task StartAsync(int port)
        {
            if (!this.licenseProvider.IsLicensed)
                throw new InvalidOperationException("The licence does not include the MCP server.");
            this.host.Start(port);
            return Task.CompletedTask;
        }

        public Task StopAsync() => this.host.StopAsync();

        /// <summary>Stops serving.</summary>
        public async ValueTask DisposeAsync() => await this.StopAsync();

        private WorkspaceSymbolIndex symbols()
        {
            var availability = this.workspaceProvider.Availability;
            if (!availability.IsAvailable || this.workspaceProvider.Snapshot is null)
                throw new InvalidOperationException(availability.Reason.Length > 0 ? availability.Reason : "The workspace is not available.");
            return this.workspaceProvider.Snapshot.Symbols;
        }

        private static string describe(ObjectSymbolIndexNode node) =>
            $"{Vallavan.Syntax.ObjectTypeNameExtensions.ObjectTypeToAlStringHack(node.ObjectType)} {(node.Id.IsSome ? node.Id.Item + " " : "")}\"{node.Name}\""
            + (node.Namespace is null ? "" : $" in {node.Namespace.Value.ToAlString(null)}");

        private IEnumerable<McpServerTool> tools()
        {
            yield return McpServerTool.Create(
                (string text, string objectType) =>
                {
                    var symbols = this.symbols();
                    var found = symbols.Objects
                        .Where(o => string.IsNullOrEmpty(objectType) || string.Equals(o.ObjectType.ToString(), objectType, StringComparison.OrdinalIgnoreCase))
                        .Where(o => string.IsNullOrEmpty(text) || o.Name.Contains(text, StringComparison.OrdinalIgnoreCase)
                                    || (o.Id.IsSome && o.Id.Item.ToString() == text))
                        .Take(maxResults)
                        .Select(describe)
                        .ToList();
                    return found.Count == 0 ? "No object matches." : string.Join("\n", found);
                },
                new McpServerToolCreateOptions { Name = "find_objects", Description = "The workspace's objects whose name contains the text (or whose id is it), of the object type given (Table, Page, Codeunit...; empty for any).", ReadOnly = true });
            yield return McpServerTool.Create(
                (string objectType, string name) =>
                {
                    var symbols = this.symbols();
                    var node = symbols.Objects.FirstOrDefault(o =>
                        string.Equals(o.ObjectType.ToString(), objectType, StringComparison.OrdinalIgnoreCase)
                        && (string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase) || (o.Id.IsSome && o.Id.Item.ToString() == name)));
                    if (node is null)
                        return $"No {objectType} \"{name}\" in the workspace.";
                    var lines = new List<string> { describe(node) };
                    lines.AddRange(node.Fields.Select(f => $"field {f.Index} \"{f.Name}\": {f.TypeDefinition}"));
                    lines.AddRange(node.Keys.Select(k => $"key {k.Name}: {string.Join(", ", k.Fields.Select(field => field.Name))}"));
                    lines.AddRange(node.Procedures.Select(p => $"procedure {p.Name}({string.Join("; ", p.Parameters.Select(a => a.Name))})"));
                    lines.AddRange(node.Triggers.Select(t => $"trigger {t.Name}"));
                    lines.AddRange(node.EnumValues.Select(v => $"value {v.Name}"));
                    return string.Join("\n", lines);
                },
                new McpServerToolCreateOptions { Name = "get_object", Description = "One object's fields, keys, procedures, triggers and enum values, by its type and its name or id.", ReadOnly = true });
            yield return McpServerTool.Create(
                () => string.Join("\n", this.symbols().AllModules.Select(m => $"{m.Name} by {m.Publisher} {m.Version} ({m.Id})")),
                new McpServerToolCreateOptions { Name = "list_modules", Description = "The workspace's modules (apps) and their versions.", ReadOnly = true });
            yield return McpServerTool.Create(
                () =>
                {
                    var diagnostics = this.symbols().Diagnostics.Where(d => d.IsError).Take(maxResults).Select(d => d.ToString()).ToList();
                    var advisories = this.workspaceProvider.NestedProjectAdvisories.Select(a => $"nested project {a.NestedAppJsonPath} in {a.ParentModuleDir}");
                    var all = diagnostics.Concat(advisories).ToList();
                    return all.Count == 0 ? "No errors." : string.Join("\n", all);
                },
                new McpServerToolCreateOptions { Name = "workspace_diagnostics", Description = "The workspace's parse errors and nested project advisories.", ReadOnly = true });
            yield return McpServerTool.Create(
                async () =>
                {
                    var result = await this.workspaceProvider.ReloadAsync().ConfigureAwait(false);
                    return result.IsOk ? "Reloaded: " + result.ResultValue.Description : result.ErrorValue;
                },
                new McpServerToolCreateOptions { Name = "reload_workspace", Description = "Reads the workspace again from its files." });
            yield return McpServerTool.Create(
                () => this.updateCheckSource.Status.ToString(),
                new McpServerToolCreateOptions { Name = "version_status", Description = "Whether a newer Prism is available.", ReadOnly = true });
        }
    }
}
