using Microsoft.FSharp.Core;

namespace Vallavan.Index;

/// <summary>
/// The version of the ERP application a workspace holds: its version, build number and country
/// version, as the workspace summary of a feedback report shows them ("{navVersion} build {build}
/// ({countryVersion})").
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class ApplicationVersion
{
    public readonly string navVersion;
    public readonly string build;
    public readonly string countryVersion;

    public ApplicationVersion(string navVersion, string build, string countryVersion)
    {
        this.navVersion = navVersion;
        this.build = build;
        this.countryVersion = countryVersion;
    }

    public override string ToString() => $"{this.navVersion} build {this.build} ({this.countryVersion})";
}
