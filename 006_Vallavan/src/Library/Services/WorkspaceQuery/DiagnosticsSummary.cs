using Vallavan.Index.Symbol;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>A module a module of the workspace depends on and the workspace does not hold.</summary>
public sealed record UnresolvedModuleInfo(string Publisher, string Name, string Version);

/// <summary>
/// What the workspace diagnostics report tells: the dependencies no module of the workspace
/// meets (each once, by publisher, name and version) and how many compilation units have errors.
/// </summary>
public sealed record WorkspaceDiagnosticsSummary(IReadOnlyList<UnresolvedModuleInfo> UnresolvedModules, int CompilationUnitErrorCount)
{
    public int UnresolvedModuleCount => this.UnresolvedModules.Count;

    /// <summary>The dependencies of the index's modules that name no module of the index.</summary>
    public static WorkspaceDiagnosticsSummary Of(WorkspaceSymbolIndex symbols, int compilationUnitErrorCount) =>
        new(symbols.AllModules
                .SelectMany(m => m.Dependencies)
                .Where(d => !symbols.ContainsModule(d.Id))
                .Select(d => new UnresolvedModuleInfo(d.Publisher, d.Name, d.Version?.ToString() ?? ""))
                .Distinct()
                .OrderBy(u => u.Publisher, StringComparer.OrdinalIgnoreCase)
                .ThenBy(u => u.Name, StringComparer.OrdinalIgnoreCase)
                .ToList(),
            compilationUnitErrorCount);
}
