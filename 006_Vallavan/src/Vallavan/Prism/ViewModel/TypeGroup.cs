/*
 * A view model for one external type that exported objects reference, whether a COM server, an OCX
 * control or a .NET type. Internal fields hold its identity, COM and .NET resolution data, object
 * sub-groups and usage counts, and public properties expose them for display. Several derived
 * strings and the risk are computed on first read and cached in nullable fields, so later field
 * changes do not reach them. SetSearchResult stores a search outcome that FilteredSubGroups,
 * MatchReason and IsVisible then report.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class TypeGroup : ViewModel
    {
        internal string version;
        internal string typeName;
        /// <summary>
        /// Each sub-group carries both a variables list and a dependencies list; Rows flattens the
        /// first, while DeclaredInSummary and HasSuppressDispose flatten the second.
        /// </summary>
        internal FSharpList<ObjectSubGroup> subGroups;
        internal string rawRef;
        internal string publicKeyToken;
        internal ExternalInterop.Kind kind;
        internal bool isSigned;
        /// <summary>
        /// An F# None option is represented as null, which is why every reader tests comResolution
        /// against null before using Value.
        /// </summary>
        internal FSharpOption<ExternalInterop.ComResolution> comResolution;
        internal string clsid;
        internal string assembly;
        /// <summary>
        /// IsVisible dereferences this list, so SetSearchResult must have run before IsVisible is
        /// read.
        /// </summary>
        internal FSharpList<ObjectSubGroup> filteredSubGroups;
        internal string matchReason;
        // The risk, deep computation so rendered lazy
        internal FSharpOption<RiskLevel> risk;
        // The one-line explanation for the risk, deep computation so rendered lazy
        internal string riskDescription;
        /// <summary>
        /// These three strings start as null, meaning not yet computed; the matching properties
        /// fill them through ??= style assignment on first read.
        /// </summary>
        internal string usageSummary;
        internal string serverSummary;
        internal string dotNetSummary;
        // The assembly referenced when interoping with .NET, deep computation so rendered lazy
        internal string assemblyDisplayName;
        /// <summary>
        /// When present, this takes precedence over the assembly field as the source of
        /// DotNetAssembly, DotNetClass and DotNetRuntimeVersion.
        /// </summary>
        internal FSharpOption<ExternalInterop.DotNetComponent> dotNetComponent;
        // Which assembly that is referenced exists on the current machine, deep computation so rendered lazy
        internal Lazy<string> assemblyLocation;

        /// <summary>
        /// The four counts feed UsageSummary; unusedCount is appended only when it is above zero.
        /// </summary>
        internal int objectCount;
        internal int variableCount;
        internal int usageCount;
        internal int unusedCount;
        internal string runOnSummary;
        internal bool hasEvents;
        internal string alReplacement;

        public string TypeName => typeName;
        public ExternalInterop.Kind Kind => kind;
        public string KindName => kind.ToString();
        public string Assembly => assembly;
        public string RawRef => rawRef;
        public FSharpList<ObjectSubGroup> SubGroups => subGroups;
        /// <summary>Every dependency row of the type, object by object.</summary>
        public System.Collections.Generic.IEnumerable<ExternalDependencyRow> Rows => subGroups.SelectMany(sub => sub.variables);
        public string Version => version;
        public string PublicKeyToken => publicKeyToken;
        public bool IsSigned => isSigned;
        public string Clsid => clsid;
        public FSharpOption<ExternalInterop.ComResolution> ComResolution => comResolution;
        /// <summary>
        /// The label is empty without a resolution; the DotNetInterop and Unknown tags are named,
        /// and every other tag reads as "Native COM".
        /// </summary>
        public string ComClassificationLabel
        {
            get
            {
                return
                    comResolution == null
                    ? ""
                    : comResolution.Value.comClassification.Tag switch {
                        ExternalInterop.ComClassification.Tags.DotNetInterop => ".NET Interop",
                        ExternalInterop.ComClassification.Tags.Unknown => "Unknown",
                        _ => "Native COM"
                    };
            }
        }
        public string ComDllPath => comResolution == null ? "" : comResolution.Value.dllPath;
        /// <summary>
        /// Empty when there is no resolution or the path is blank; for "C:\Windows\x.dll" the
        /// result is "x.dll".
        /// </summary>
        public string ComDllName
        {
            get
            {
                if (comResolution == null || string.IsNullOrWhiteSpace(comResolution.Value.dllPath))
                {
                    return "";
                }
                // Path.GetFileName can throw on malformed paths, so the raw path is shown instead
                // of failing the binding.
                try
                {
                    return Path.GetFileName(comResolution.Value.dllPath);
                }
                catch (Exception)
                {
                    return comResolution.Value.dllPath;
                }
            }
        }
        public bool HasComResolution => comResolution != null && !string.IsNullOrWhiteSpace(comResolution.Value.dllPath);
        /// <summary>
        /// Broader than HasComResolution: a CLSID alone is enough, even with no DLL path.
        /// </summary>
        public bool HasComIdentity => !string.IsNullOrWhiteSpace(clsid) || (comResolution != null && !string.IsNullOrWhiteSpace(comResolution.Value.dllPath));

        /// <summary>
        /// Without a .NET component, only a DotNet-kind type falls back to its own assembly; a COM
        /// or OCX type then yields "".
        /// </summary>
        public string DotNetAssembly => dotNetComponent != null
                ? dotNetComponent.Value.assembly
                : (kind.Equals(ExternalInterop.Kind.DotNet) ? assembly : "");
        public bool HasDotNetAssembly => !string.IsNullOrWhiteSpace(this.DotNetAssembly);
        public string DotNetClass => dotNetComponent == null ? "" : dotNetComponent.Value.className;
        public string DotNetRuntimeVersion => dotNetComponent == null ? "" : dotNetComponent.Value.runtimeVersion;
        /// <summary>
        /// Reading any of these three properties forces the lazy value; an empty string means the
        /// assembly was not located.
        /// </summary>
        public string AssemblyLocation => assemblyLocation.Value;
        public bool IsAssemblyFound => !string.Equals(assemblyLocation.Value, "");
        /// <summary>
        /// A found location wins; otherwise the label stays empty when there is no .NET assembly to
        /// look for, and says "Not found on this machine" when there is.
        /// </summary>
        public string AssemblyLocationLabel =>
                !string.Equals(assemblyLocation.Value, "")
                    ? assemblyLocation.Value
                    : string.IsNullOrWhiteSpace(this.DotNetAssembly)
                        ? ""
                        : "Not found on this machine";

        // The first 8 symbols of the token, rendered with an ellipsis when cut off
        public string PublicKeyTokenShort =>
            string.IsNullOrWhiteSpace(publicKeyToken)
            ? ""
            : publicKeyToken.Length > 12 ? publicKeyToken.Substring(0,8) + "…": publicKeyToken;

        /// <summary>
        /// Recomputed on every read, unlike the cached summaries.
        /// </summary>
        public string DeclaredInSummary
        {
            get
            {
                Converter<string, bool> isInterestingExternalDependency = dep => !string.Equals(dep, "Global") && !string.Equals(dep, "");
                // A null row fails the type pattern and maps to "", which the filter then drops.
                Converter<ExternalDependencyRow, string> nameOfObjectDependency =
                    (dep) => dep switch
                    {
                        ExternalDependencyRow row => row.dependency,
                        _ => ""
                    };

                var subGroup = subGroups;
                // Flattens every sub-group's dependencies, takes each dependency name, drops
                // "Global" and empty names, then removes duplicates; ["Global", "Codeunit 50000",
                // "Codeunit 50000"] becomes ["Codeunit 50000"].
                var deps =
                    Microsoft.FSharp.Collections.SeqModule.ToList(
                    Microsoft.FSharp.Collections.SeqModule.Distinct(
                        Microsoft.FSharp.Collections.SeqModule.Filter(FSharpFunc<string, bool>.FromConverter(isInterestingExternalDependency),
                            Microsoft.FSharp.Collections.SeqModule.Map(FSharpFunc<ExternalDependencyRow, string>.FromConverter(nameOfObjectDependency),
                                Microsoft.FSharp.Collections.SeqModule.Collect<ObjectSubGroup, FSharpList<ExternalDependencyRow>, ExternalDependencyRow>(
                                    FSharpFunc<ObjectSubGroup, FSharpList<ExternalDependencyRow>>.FromConverter(obj => obj.dependencies), subGroup)))));
                // An empty F# list has a null tail, so a null tail marks no interesting
                // dependencies and yields "Globals".
                return deps.TailOrNull != null
                    ? String.Join(", ", deps)
                    : $"Globals";
            }
        }

        public FSharpList<ObjectSubGroup> FilteredSubGroups => filteredSubGroups;
        public string MatchReason => matchReason;

        public int ObjectCount { [DebuggerNonUserCode] get => objectCount; }
        public int VariableCount { [DebuggerNonUserCode] get => variableCount; }
        public int UsageCount { [DebuggerNonUserCode] get => usageCount; }
        public int UnusedCount { [DebuggerNonUserCode] get => unusedCount; }
        public string RunOnSummary { [DebuggerNonUserCode] get => runOnSummary; }
        public bool HasEvents { [DebuggerNonUserCode] get => hasEvents; }
        /// <summary>
        /// Exists stops at the first dependency row, across all sub-groups, that has
        /// includeSuppressDispose set.
        /// </summary>
        public bool HasSuppressDispose =>
            Microsoft.FSharp.Collections.SeqModule.Exists(
                FSharpFunc<ExternalDependencyRow, bool>.FromConverter(obj => obj.includeSuppressDispose),
                Microsoft.FSharp.Collections.SeqModule.Collect<ObjectSubGroup, FSharpList<ExternalDependencyRow>, ExternalDependencyRow>(
                    FSharpFunc<ObjectSubGroup, FSharpList<ExternalDependencyRow>>.FromConverter(obj => obj.dependencies), subGroups));
        // The dependent's name matches a known placeholder rather than a real type
        public bool IsUnknown => ExternalInterop.isUnknownTypeName(typeName);
        public string AlReplacement { [DebuggerNonUserCode] get => alReplacement; }
        public bool HasAlReplacement => !string.Equals(alReplacement, "");

        // The server was not resolvable, so the type group came out "Unknown Automation Server"
        public bool IsUnidentified =>
            ExternalInterop.isUnknownTypeName(typeName) && !this.HasComResolution;

        // The migration risk, computed once and cached
        public RiskLevel Risk
        {
            get
            {
                // The inputs are read only on first access, so changing runOnSummary, hasEvents or
                // comResolution afterwards leaves the cached risk unchanged.
                if (this.risk == null)
                {
                    this.risk = FSharpOption<RiskLevel>.Some(RiskLevel.Assess(
                        this.IsUnidentified, this.kind, this.runOnSummary, this.hasEvents, this.comResolution));
                }
                return this.risk.Value;
            }
        }
        public string RiskLabel => this.Risk.Label;
        /// <summary>
        /// Undecided and Client are flagged as warnings; every other level is not.
        /// </summary>
        public bool RiskIsWarning => this.Risk.IsUndecided || this.Risk.IsClient;

        // The one-line justification for the risk, computed once and cached
        public string RiskDescription => this.riskDescription ?? (this.riskDescription = this.DescribeRisk());

        // The justification itself, spelling out what concretely drives the risk
        internal string DescribeRisk()
        {
            // True only when the server resolved and was classified as a .NET assembly exposed
            // through COM; it selects the NeedsWork wording below.
            bool comInterop =
                this.comResolution != null
                && this.comResolution.Value.comClassification.Equals(ExternalInterop.ComClassification.DotNetInterop);
            // Client wording checks OCX first, then a "Mixed" run-on summary, then plain client.
            // NoReplacement joins whichever of the events reason and the non-.NET automation
            // reason apply with "; ". NeedsWork without COM interop and any other level fall to
            // the server-side .NET text.
            return this.Risk.Tag switch
            {
                RiskLevel.Tags.Undecided =>
                    "The exported objects do not name this COM server: NAV writes "
                    + "\"Unknown Automation Server\" when the server's type library is not "
                    + "registered on the machine that exports them. Its class is not registered "
                    + "on this machine either. Re-export the objects from a machine where the "
                    + "server is registered, or register it on this one, to assess the "
                    + "migration impact.",
                RiskLevel.Tags.Client =>
                    (this.kind.Equals(ExternalInterop.Kind.OCX)
                        ? "OCX control — UI-bound ActiveX"
                        : this.runOnSummary == "Mixed"
                            ? "Mixed client and server — the client-side calls run .NET in the client"
                            : "Runs on the client — .NET in the client")
                    + ", which the Business Central web client cannot host, online or on-premises. "
                    + "Requires a JavaScript control add-in or a server-side rewrite.",
                RiskLevel.Tags.NoReplacement =>
                    string.Join("; ", System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(
                        new[] {
                            this.hasEvents ? "WithEvents event sink — no AL equivalent in Business Central online" : null,
                            !this.kind.Equals(ExternalInterop.Kind.DotNet)
                                ? "COM automation server — AL has no Automation type, online or on-premises"
                                : null
                        }, reason => reason != null)))
                    + ". Requires native AL types, a JavaScript control add-in or an external service.",
                RiskLevel.Tags.NeedsWork when comInterop =>
                    ".NET assembly registered for COM interop — managed code underneath. "
                    + "Business Central online runs no .NET, so it needs native AL types or an "
                    + "external service; on-premises, an extension targeting OnPrem can "
                    + "reference the assembly as DotNet.",
                _ =>
                    "Server-side .NET — Business Central online runs no .NET, so it needs "
                    + "native AL types or an external service; on-premises, an extension "
                    + "targeting OnPrem can still reference the assembly."
            };
        }

        /// <summary>
        /// Delegates to the cached Risk, so sorting by this key triggers assessment for each group
        /// it touches.
        /// </summary>
        public int RiskSortKey => this.Risk.SortKey;


        // How many objects reference the type and through how many call sites, with
        // the unused-declaration remainder noted when present, computed once and cached
        public string UsageSummary => this.usageSummary ?? (this.usageSummary =
            $"Used in {InteropReferences.Plural(this.objectCount, "object")} · {InteropReferences.Plural(this.variableCount, "variable")} · {InteropReferences.Plural(this.usageCount, "use")}{((this.unusedCount > 0) ? $" ({this.unusedCount} unused)" : "")}");
        public bool HasClsid => !string.IsNullOrWhiteSpace(clsid);
        public string LibraryAndKind =>
            String.Equals(this.AssemblyDisplayName, "")
            ? $"{kind.ToString()}"
            : $"{this.AssemblyDisplayName}  ·  {kind.ToString()}";

        // The compact summary for a COM server, empty otherwise
        public string ServerSummary => this.serverSummary ?? (this.serverSummary =
            String.Join(
                " · ",
                ListModule.Filter(
                    FSharpFunc<string, bool>.FromConverter(value => !string.IsNullOrWhiteSpace(value)),
                    ListModule.OfArray(new[]
                    {
                        string.IsNullOrWhiteSpace(this.DotNetAssembly)
                        ? this.ComDllName
                        : "",
                        this.ComClassificationLabel,
                    }))));
        /// <summary>
        /// ServerSummary holds the DLL file name only when there is no .NET assembly, plus the
        /// classification label, with blank parts dropped and the rest joined by " · ".
        /// </summary>
        public bool HasServerSummary => !string.Equals(this.ServerSummary, "");

        // The compact summary for a .NET server, empty otherwise
        public string DotNetSummary => this.dotNetSummary ?? (this.dotNetSummary =
            string.IsNullOrWhiteSpace(this.DotNetAssembly)
            ? ""
            : String.Join(
                " · ",
                ListModule.Filter(
                    FSharpFunc<string, bool>.FromConverter(value => !string.IsNullOrWhiteSpace(value)),
                    ListModule.OfArray(new[]
                    {
                        this.DotNetClass,
                        kind.Equals(ExternalInterop.Kind.DotNet)
                        ? ""
                        : DisplayAssembly(this.DotNetAssembly),
                        this.DotNetRuntimeVersion,
                        string.Equals(this.assemblyLocation.Value, "")
                        ? this.AssemblyLocationLabel
                        : assemblyLocation.Value.Contains(@"\assembly\GAC", StringComparison.OrdinalIgnoreCase)
                            ? "in the GAC"
                            : Path.GetFileName(assemblyLocation.Value.TrimEnd('\\')),
                    }))));
        /// <summary>
        /// Cached after the first read; DotNetSummary calls DisplayAssembly directly on
        /// DotNetAssembly instead.
        /// </summary>
        public string AssemblyDisplayName => this.assemblyDisplayName ?? (this.assemblyDisplayName = DisplayAssembly(this.assembly));

        internal static string DisplayAssembly(string assembly)
        {
            if(string.IsNullOrWhiteSpace(assembly))
            {
                return "";
            }

            var parts = assembly.Split(',');
            // A string without commas is returned as given, untrimmed.
            if(parts.Length < 2)
            {
                return assembly;
            }

            var name = parts[0].Trim();
            // The first part whose trimmed text starts with "Version=", in any case, supplies the
            // version.
            var version =
                parts
                .Select(p => p.Trim())
                .FirstOrDefault(p => p.StartsWith("Version=", StringComparison.OrdinalIgnoreCase))
                ?.Substring("Version=".Length);

            // A missing or empty version leaves the bare trimmed name.
            return version is { Length: > 0 } ? $"{name}  v{version}" : name;
        }
        /// <summary>
        /// Each read builds a new command that can always execute; the null return stands for F#
        /// unit.
        /// </summary>
        public ICommand CopyRawRefCommand => new FuncCommand(
            FSharpFunc<object, bool>.FromConverter(_ => true),
            FSharpFunc<object, Unit>.FromConverter(_ =>
            {
                Clipboard.SetData(DataFormats.StringFormat, this.rawRef);
                return null;
            }));

        /// <summary>
        /// An unknown name starting with "Unknown Automation Server" splits into that phrase plus
        /// the rest, e.g. "Unknown Automation Server.App" gives prefix "Unknown Automation Server"
        /// and suffix ".App". Another unknown name goes wholly into the prefix, and a known name
        /// wholly into the suffix.
        /// </summary>
        public string TypeNamePrefix =>
            ExternalInterop.isUnknownTypeName(typeName)
            ? (typeName.StartsWith("Unknown Automation Server", StringComparison.OrdinalIgnoreCase) ? "Unknown Automation Server": typeName)
            : "";
        public string TypeNameSuffix =>
            ExternalInterop.isUnknownTypeName(typeName)
            ? (typeName.StartsWith("Unknown Automation Server", StringComparison.OrdinalIgnoreCase) ? typeName.Substring("Unknown Automation Server".Length) : "")
            : typeName;

        /// <summary>
        /// Only assigns the two fields; the reason "None" hides the group whatever list is passed.
        /// </summary>
        public void SetSearchResult(string reason, FSharpList<ObjectSubGroup> filtered)
        {
            matchReason = reason;
            filteredSubGroups = filtered;
        }

        /// <summary>
        /// Visible only when the reason is not "None" and the filtered list is non-empty, which a
        /// non-null tail shows.
        /// </summary>
        public bool IsVisible =>
            !string.Equals(this.matchReason, "None") && this.filteredSubGroups.TailOrNull != null;
    }
}
