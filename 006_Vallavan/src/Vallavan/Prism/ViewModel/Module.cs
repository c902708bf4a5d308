/*
 * Wraps workspace diagnostics in read-only view models that turn record fields into display
 * strings. The three cases are nested projects left out of the workspace, package cache
 * directories that do not exist, and modules reached only through other modules' dependencies.
 * Each view model keeps its record in an internal field and rebuilds its strings on every property
 * read.
 */
using System;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Vallavan.FileSystem;
using Vallavan.Workspace;
using Severity = Vallavan.Workspace.NestedProjectSeverity;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed class NestedProjectAdvisoryViewModel
    {
        internal NestedProjectAdvisory advisory;

        public NestedProjectAdvisoryViewModel(NestedProjectAdvisory advisory) => this.advisory = advisory;

        public string ParentModuleDir => advisory.ParentModuleDir.Name;

        public string NestedAppJsonPath => advisory.NestedAppJsonPath.Name;

        /// <summary>
        /// Any severity other than Error or Warning is shown as Hint.
        /// </summary>
        public string SeverityLabel =>
            advisory.Severity.Tag == Severity.Tags.Error ? "Error" :
            advisory.Severity.Tag == Severity.Tags.Warning ? "Warning" : "Hint";

        /// <summary>
        /// The two flags pick one of four phrases. With neither flag set, the text reads "no .al
        /// files or package references".
        /// </summary>
        public string Description =>
            $"Nested project has {(advisory.HasAlFiles
                ? (advisory.HasPackageReferences ? ".al files and package references" : ".al files")
                : (advisory.HasPackageReferences ? "package references" : "no .al files or package references"))} "
            + "and is excluded from the workspace. Move it out or include it explicitly.";

        public IRelayCommand<object> RevealCommand
        {
            get
            {
                // The physical app.json path is used when the option is Some. An F# None is
                // represented as null, so the pattern fails and the logical path is used instead.
                var path = advisory.PhysicalNestedAppJsonPath is FSharpOption<FilePath> p
                    ? p.Value.Name : advisory.NestedAppJsonPath.Name;
                // A new command is built on every read. It ignores its parameter and opens the
                // path chosen above.
                return Command.Sync<object>(FuncConvert.FromAction<object>(_ => Browser.Open(path)), null);
            }
        }
    }

    [Serializable]
    public sealed class MissingPackageDirectoryViewModel
    {
        internal MissingPackageDirectory directory;

        public MissingPackageDirectoryViewModel(MissingPackageDirectory directory) => this.directory = directory;

        public string Path => directory.Path.Name;

        public string Description =>
            $"al.packageCachePath \"{directory.SettingValue}\" in "
            + (directory.Setting.Tag switch
            {
                MissingPackageDirectory.SettingOrigin.Tags.ModuleSettings => "the module's .vscode/settings.json",
                MissingPackageDirectory.SettingOrigin.Tags.Workspace => "the .code-workspace file",
                MissingPackageDirectory.SettingOrigin.Tags.User => "the Visual Studio Code user settings",
                _ => "the default setting",
            })
            + $", for {directory.ModuleDir.Name}. No packages are read from this directory.";
    }

    [Serializable]
    public sealed class TransitiveOnlyPackageModuleViewModel
    {
        internal FSharpList<string> requiredBy;
        internal Module md;

        public TransitiveOnlyPackageModuleViewModel(Module md, FSharpList<string> requiredBy)
        {
            this.md = md;
            this.requiredBy = requiredBy;
        }

        public string Descriptor => $"{md.Publisher} › {md.Name} › {md.Version}";

        /// <summary>
        /// TailOrNull is null only for an empty list, so an empty list gives an empty string. A
        /// list of "A" and "B" gives "Required by A, B.".
        /// </summary>
        public string Description =>
            requiredBy.TailOrNull is null ? ""
            : $"Required by {string.Join(", ", requiredBy)}.";
    }
}
