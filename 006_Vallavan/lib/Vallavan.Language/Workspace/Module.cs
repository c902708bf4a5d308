using System.Text.Json;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

// The module (app.json) model and the values that tie parsed AL objects to their module. They
// live with the language model because the parser and the index produce them.
namespace Vallavan.Workspace
{
    /// <summary>An id range an app may use for its objects.</summary>
    [Serializable]
    public sealed record IdRange(int From, int To)
    {
        /// <summary>
        /// Both ends are inclusive: IdRange(50000, 50099) contains 50000 and 50099 but not 50100. A
        /// range whose From is above its To contains no id.
        /// </summary>
        public bool Contains(int id) => id >= From && id <= To;
    }

    /// <summary>A module another module depends on.</summary>
    [Serializable]
    public sealed partial record ModuleDependency(Guid Id, string Name, string Publisher, Version Version);

    /// <summary>A module that may see this module's internals.</summary>
    [Serializable]
    public sealed record ModuleVisibility(Guid Id, string Name, string Publisher);

    /// <summary>A preprocessor symbol the module defines.</summary>
    [Serializable]
    public sealed record PreprocessorSymbol(string Item);

    /// <summary>
    /// Built from the "source" object of app.json; each field is None when it is absent or is not a
    /// JSON string.
    /// </summary>
    [Serializable]
    public sealed record ModuleSourceInfo(FSharpOption<string> RepositoryUrl, FSharpOption<string> Commit);

    /// <summary>
    /// Built from the "build" object; like the source info, any field that is absent or not a
    /// string stays None.
    /// </summary>
    [Serializable]
    public sealed record ModuleBuildInfo(FSharpOption<string> By, FSharpOption<string> Url, FSharpOption<string> Timestamp, FSharpOption<string> CompilerVersion);

    /// <summary>A module (an app): what its app.json says about it.</summary>
    [Serializable]
    public sealed class Module : IEquatable<Module>
    {
        public Guid Id { get; init; }
        public string Name { get; init; } = "";
        public string Publisher { get; init; } = "";
        public Version Version { get; init; } = new Version(1, 0, 0, 0);
        public string Brief { get; init; } = "";
        public FSharpOption<string> Description { get; init; }
        public FSharpOption<string> PrivacyStatement { get; init; }
        public FSharpOption<string> Eula { get; init; }
        public FSharpOption<string> Help { get; init; }
        public FSharpOption<string> Url { get; init; }
        public FSharpOption<string> HelpBaseUrl { get; init; }
        public FSharpOption<string> ContextSensitiveHelpUrl { get; init; }
        public FSharpOption<string> Logo { get; init; }
        public FSharpOption<Version> Platform { get; init; }
        public FSharpOption<Version> Application { get; init; }
        public FSharpOption<Version> Test { get; init; }
        public FSharpOption<string> Target { get; init; }
        public FSharpOption<Version> Runtime { get; init; }
        public FSharpOption<bool> ShowMyCode { get; init; }
        public FSharpOption<string> CompatibilityId { get; init; }
        public FSharpOption<bool> PropagateDependencies { get; init; }
        public FSharpOption<string> ApplicationInsightsKey { get; init; }
        public FSharpOption<string> ApplicationInsightsConnectionString { get; init; }
        public FSharpOption<ResourceExposurePolicy> ResourceExposurePolicy { get; init; }
        public FSharpOption<ModuleSourceInfo> Source { get; init; }
        public FSharpOption<ModuleBuildInfo> Build { get; init; }
        /// <summary>
        /// The lists start empty, so a Module built with an initializer that leaves them out still
        /// has empty lists to enumerate.
        /// </summary>
        public FSharpList<IdRange> IdRanges { get; init; } = FSharpList<IdRange>.Empty;
        public FSharpList<ModuleDependency> Dependencies { get; init; } = FSharpList<ModuleDependency>.Empty;
        public FSharpList<ModuleVisibility> InternalsVisibleTo { get; init; } = FSharpList<ModuleVisibility>.Empty;
        public FSharpList<PreprocessorSymbol> PreprocessorSymbols { get; init; } = FSharpList<PreprocessorSymbol>.Empty;
        public FSharpList<string> KeyVaultUrls { get; init; } = FSharpList<string>.Empty;
        public FSharpList<string> SuppressWarnings { get; init; } = FSharpList<string>.Empty;
        public FSharpList<string> Features { get; init; } = FSharpList<string>.Empty;
        public FSharpList<string> Screenshots { get; init; } = FSharpList<string>.Empty;
        public FSharpList<string> SupportedLocales { get; init; } = FSharpList<string>.Empty;
        public FSharpList<Guid> AlternateIds { get; init; } = FSharpList<Guid>.Empty;
        public FSharpList<string> ResourceFolders { get; init; } = FSharpList<string>.Empty;

        /// <summary>"Name by Publisher Version".</summary>
        public override string ToString() => $"{Name} by {Publisher} {Version}";

        /// <summary>
        /// Identity is the id and version only. Two Modules that differ just in name or
        /// dependencies are equal, and GetHashCode combines the same two values to stay consistent
        /// with this.
        /// </summary>
        public bool Equals(Module other) => other is not null && Id == other.Id && Version == other.Version;
        public override bool Equals(object obj) => Equals(obj as Module);
        public override int GetHashCode() => HashCode.Combine(Id, Version);

        /// <summary>Reads a module from the text of its app.json.</summary>
        public static Module Parse(string appJson)
        {
            // The options let app.json carry // comments and trailing commas, and text that is
            // still not valid JSON throws. Every value is copied into the Module before the using
            // disposes the document.
            using var doc = JsonDocument.Parse(appJson, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var root = doc.RootElement;
            // Reads only from the root object. A number or a null under the name gives null here,
            // just like an absent name.
            string Str(string name) => TryGet(root, name) is { ValueKind: JsonValueKind.String } e ? e.GetString() : null;
            FSharpOption<string> OptStr(JsonElement parent, string name) =>
                TryGet(parent, name) is { ValueKind: JsonValueKind.String } e ? FSharpOption<string>.Some(e.GetString()) : null;
            // Only the literals true and false count, so the string "true" gives None.
            FSharpOption<bool> OptBool(JsonElement parent, string name) =>
                TryGet(parent, name) is { ValueKind: JsonValueKind.True or JsonValueKind.False } e ? FSharpOption<bool>.Some(e.GetBoolean()) : null;
            FSharpOption<Version> OptVersion(string name) =>
                Str(name) is { } s && Version.TryParse(s, out var v) ? FSharpOption<Version>.Some(v) : null;
            // Only a JSON array is read; anything else gives an empty list. Null results from read
            // are dropped, so a JSON null entry disappears. A Guid result is never null, though,
            // so an unparsable id is kept as Guid.Empty.
            FSharpList<T> List<T>(string name, Func<JsonElement, T> read) =>
                TryGet(root, name) is { ValueKind: JsonValueKind.Array } a
                    ? ListModule.OfSeq(a.EnumerateArray().Select(read).Where(x => x is not null).ToList())
                    : FSharpList<T>.Empty;
            // A null or badly formed string gives Guid.Empty instead of throwing.
            Guid ParseGuid(string s) => Guid.TryParse(s, out var g) ? g : Guid.Empty;

            // A range that lacks "from" or "to" gets 0 for that end, because Int falls back to 0.
            var idRanges = List("idRanges", e => new IdRange(Int(e, "from"), Int(e, "to")));
            // The single "idRange" object is used only when "idRanges" is missing or empty. For
            // example, {"idRange":{"from":50000,"to":50149}} yields one IdRange(50000, 50149).
            if (idRanges.IsEmpty && TryGet(root, "idRange") is { ValueKind: JsonValueKind.Object } single)
                idRanges = FSharpList<IdRange>.Cons(new IdRange(Int(single, "from"), Int(single, "to")), FSharpList<IdRange>.Empty);

            return new Module
            {
                Id = ParseGuid(Str("id")),
                Name = Str("name") ?? "",
                Publisher = Str("publisher") ?? "",
                Version = Version.TryParse(Str("version"), out var version) ? version : new Version(1, 0, 0, 0),
                Brief = Str("brief") ?? "",
                Description = OptStr(root, "description"),
                PrivacyStatement = OptStr(root, "privacyStatement"),
                Eula = OptStr(root, "EULA") ?? OptStr(root, "eula"),
                Help = OptStr(root, "help"),
                Url = OptStr(root, "url"),
                HelpBaseUrl = OptStr(root, "helpBaseUrl"),
                ContextSensitiveHelpUrl = OptStr(root, "contextSensitiveHelpUrl"),
                Logo = OptStr(root, "logo"),
                Platform = OptVersion("platform"),
                Application = OptVersion("application"),
                Test = OptVersion("test"),
                Target = OptStr(root, "target"),
                Runtime = OptVersion("runtime"),
                ShowMyCode = OptBool(root, "showMyCode"),
                CompatibilityId = OptStr(root, "compatibilityId"),
                PropagateDependencies = OptBool(root, "propagateDependencies"),
                ApplicationInsightsKey = OptStr(root, "applicationInsightsKey"),
                ApplicationInsightsConnectionString = OptStr(root, "applicationInsightsConnectionString"),
                ResourceExposurePolicy = TryGet(root, "resourceExposurePolicy") is { ValueKind: JsonValueKind.Object } rep
                    ? FSharpOption<ResourceExposurePolicy>.Some(new ResourceExposurePolicy(OptBool(rep, "allowDebugging"), OptBool(rep, "allowDownloadingSource"), OptBool(rep, "includeSourceInSymbolFile")))
                    : null,
                Source = TryGet(root, "source") is { ValueKind: JsonValueKind.Object } src
                    ? FSharpOption<ModuleSourceInfo>.Some(new ModuleSourceInfo(OptStr(src, "repositoryUrl"), OptStr(src, "commit")))
                    : null,
                Build = TryGet(root, "build") is { ValueKind: JsonValueKind.Object } build
                    ? FSharpOption<ModuleBuildInfo>.Some(new ModuleBuildInfo(OptStr(build, "by"), OptStr(build, "url"), OptStr(build, "timestamp"), OptStr(build, "compilerVersion")))
                    : null,
                IdRanges = idRanges,
                Dependencies = List("dependencies", e => new ModuleDependency(
                    ParseGuid(Text(e, "id") ?? Text(e, "appId")), Text(e, "name") ?? "", Text(e, "publisher") ?? "",
                    Version.TryParse(Text(e, "version"), out var v) ? v : new Version(0, 0, 0, 0))
                {
                    // These init setters run on the record the constructor call above just built.
                    // MinVersion and CompatibilityId stay None when the text is absent or does not
                    // parse.
                    MinVersion = Version.TryParse(Text(e, "minVersion"), out var minVersion) ? FSharpOption<Version>.Some(minVersion) : null,
                    CompatibilityId = Text(e, "compatibilityId") is { } compatibilityId ? FSharpOption<string>.Some(compatibilityId) : null,
                }),
                InternalsVisibleTo = List("internalsVisibleTo", e => new ModuleVisibility(ParseGuid(Text(e, "id") ?? Text(e, "appId")), Text(e, "name") ?? "", Text(e, "publisher") ?? "")),
                PreprocessorSymbols = List("preprocessorSymbols", e => new PreprocessorSymbol(e.GetString())),
                KeyVaultUrls = List("keyVaultUrls", e => e.GetString()),
                SuppressWarnings = List("suppressWarnings", e => e.GetString()),
                Features = List("features", e => e.GetString()),
                Screenshots = List("screenshots", e => e.GetString()),
                SupportedLocales = List("supportedLocales", e => e.GetString()),
                AlternateIds = List("alternateIds", e => ParseGuid(e.GetString())),
                ResourceFolders = List("resourceFolders", e => e.GetString()),
            };
        }

        /// <summary>
        /// The scan is linear and returns the first property whose name matches without regard to
        /// case. A parent that is not an object gives null, which the callers' property patterns
        /// treat as missing.
        /// </summary>
        static JsonElement? TryGet(JsonElement parent, string name)
        {
            if (parent.ValueKind != JsonValueKind.Object) return null;
            foreach (var p in parent.EnumerateObject())
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p.Value;
            return null;
        }
        /// <summary>
        /// Works like Str but on any parent element, so the dependency and visibility entries can
        /// use it.
        /// </summary>
        static string Text(JsonElement parent, string name) => TryGet(parent, name) is { ValueKind: JsonValueKind.String } e ? e.GetString() : null;
        /// <summary>
        /// A missing or non-number value gives 0. A number that GetInt32 cannot hold, such as 1.5
        /// or one past Int32.MaxValue, throws instead.
        /// </summary>
        static int Int(JsonElement parent, string name) => TryGet(parent, name) is { ValueKind: JsonValueKind.Number } e ? e.GetInt32() : 0;
    }
}
