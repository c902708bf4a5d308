using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages
{
    /// <summary>One setting as a configuration page lists it: its name, its value as the file has it, and the file.</summary>
    public sealed record ConfigurationEntry(string Name, string Value, string Source);

    /// <summary>
    /// What the module's configuration pages share: the entries read from their files, and the
    /// search that narrows them (by name or value, ignoring case).
    /// </summary>
    public abstract class ConfigurationEntriesViewModel : ViewModel, IDisposable
    {
        internal List<ConfigurationEntry> entries = new();
        internal string searchQuery = "";

        public ObservableCollection<ConfigurationEntry> Entries { get; } = new();

        public string SearchQuery
        {
            get => this.searchQuery;
            set
            {
                if (this.SetAndThen(ref this.searchQuery, value ?? "", nameof(SearchQuery)))
                    this.Refresh();
            }
        }

        internal void Refresh()
        {
            this.Entries.Clear();
            foreach (var entry in this.entries.Where(this.Matches))
                this.Entries.Add(entry);
        }

        internal bool Matches(ConfigurationEntry entry) =>
            this.searchQuery.Length == 0
            || entry.Name.Contains(this.searchQuery, StringComparison.OrdinalIgnoreCase)
            || entry.Value.Contains(this.searchQuery, StringComparison.OrdinalIgnoreCase);

        /// <summary>The properties of the JSON object in the file (comments and trailing commas allowed), none when it is missing or unreadable.</summary>
        internal static IEnumerable<KeyValuePair<string, JsonElement>> ReadObject(string file)
        {
            if (file is null || !File.Exists(file))
                return Enumerable.Empty<KeyValuePair<string, JsonElement>>();
            try
            {
                using var document = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
                return document.RootElement.ValueKind == JsonValueKind.Object
                    ? document.RootElement.EnumerateObject().Select(p => new KeyValuePair<string, JsonElement>(p.Name, p.Value.Clone())).ToList()
                    : Enumerable.Empty<KeyValuePair<string, JsonElement>>();
            }
            catch (Exception e) when (e is JsonException or IOException or UnauthorizedAccessException)
            {
                return Enumerable.Empty<KeyValuePair<string, JsonElement>>();
            }
        }

        internal static string Text(JsonElement value) =>
            value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();

        public void Dispose()
        {
            this.entries.Clear();
            this.Entries.Clear();
        }
    }

    /// <summary>
    /// A workspace module's settings: the user's, the workspace folder's (.vscode/settings.json,
    /// for a folder workspace) and the module's own, each setting from the file that sets it last.
    /// </summary>
    public sealed class ModuleSettingsViewModel : ConfigurationEntriesViewModel
    {
        public ModuleSettingsViewModel(bool isFolder, string userSettingsPath, string parentPath, string moduleDirectory, object workspaceFile)
        {
            var files = new List<string> { userSettingsPath };
            if (isFolder && parentPath is not null)
                files.Add(Path.Combine(parentPath, ".vscode", "settings.json"));
            if (moduleDirectory is not null)
                files.Add(Path.Combine(moduleDirectory, ".vscode", "settings.json"));
            var byName = new Dictionary<string, ConfigurationEntry>();
            foreach (var file in files.Distinct(StringComparer.OrdinalIgnoreCase))
                foreach (var (name, value) in ReadObject(file))
                    byName[name] = new ConfigurationEntry(name, Text(value), file);
            this.entries = byName.Values.OrderBy(e => e.Name, StringComparer.OrdinalIgnoreCase).ToList();
            this.Refresh();
        }
    }

    /// <summary>A workspace module's launch configurations (.vscode/launch.json), one entry each, by name.</summary>
    public sealed class LaunchSettingsViewModel : ConfigurationEntriesViewModel
    {
        public LaunchSettingsViewModel(string moduleDirectory)
        {
            var file = moduleDirectory is null ? null : Path.Combine(moduleDirectory, ".vscode", "launch.json");
            var configurations = ReadObject(file).FirstOrDefault(p => p.Key == "configurations").Value;
            if (configurations.ValueKind == JsonValueKind.Array)
                this.entries = configurations.EnumerateArray()
                    .Where(c => c.ValueKind == JsonValueKind.Object)
                    .Select(c => new ConfigurationEntry(
                        c.TryGetProperty("name", out var name) ? Text(name) : "",
                        c.GetRawText(),
                        file))
                    .ToList();
            this.Refresh();
        }
    }

    /// <summary>The properties of the app in a workspace module's folder (its app.json).</summary>
    public sealed class DirectoryAppPropsViewModel : ConfigurationEntriesViewModel
    {
        public DirectoryAppPropsViewModel(string moduleDirectory)
        {
            var file = moduleDirectory is null ? null : Path.Combine(moduleDirectory, "app.json");
            this.entries = ReadObject(file).Select(p => new ConfigurationEntry(p.Key, Text(p.Value), file)).ToList();
            this.Refresh();
        }
    }
}
