using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>What a module's app.json settings come to, where they may be left out.</summary>
public static class ModuleExtensions
{
    /// <summary>showMyCode, false when not set.</summary>
    public static bool GetShowMyCode(Module module) => module.ShowMyCode?.Value ?? false;

    /// <summary>showMyCode still counts until the module sets a resourceExposurePolicy, which replaced it.</summary>
    public static bool IsShowMyCodeVisible(Module module) => WorkspaceModuleExtensions.IsShowMyCodeInEffect(module);

    /// <summary>propagateDependencies, false when not set.</summary>
    public static bool GetPropagateDependencies(Module module) => module.PropagateDependencies?.Value ?? false;

    /// <summary>
    /// Whether the module's package holds no source to show: its resourceExposurePolicy does not
    /// include the source in the symbol file (or, without one, showMyCode is not set).
    /// </summary>
    public static bool IsPackageOnly(Module module) =>
        module.ResourceExposurePolicy is { } policy
            ? !(policy.Value.IncludeSourceInSymbolFile?.Value ?? false)
            : !GetShowMyCode(module);

    /// <summary>"Publisher › Name › Version".</summary>
    public static string GetPrettyDescriptor(Module module) => $"{module.Publisher} › {module.Name} › {module.Version}";
}
