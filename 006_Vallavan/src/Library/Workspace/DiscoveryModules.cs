// The WPF app's own library: the modules a workspace's symbol index requires, each with the
// version constraints put on it (its own version by a module of the workspace, and the versions
// its dependents ask for), and the packages among them that only other packages require.
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;

namespace Vallavan.Workspace
{
    /// <summary>
    /// A module required in a workspace: whether the workspace holds it itself, and the version
    /// constraints put on it.
    /// </summary>
    [Serializable]
    public sealed record DiscoveryModule(ModuleRef Module, bool IsWorkspaceModule, ResolvableVersionConstraints VersionConstraints);

    /// <summary>What the workspace's module resolution derives from its required modules.</summary>
    public static class WorkspaceModuleResolver
    {
        /// <summary>
        /// The package modules (not the workspace's own) that no module of the workspace depends on
        /// directly: every constraint on them comes from another package.
        /// </summary>
        public static FSharpSet<Guid> transitiveOnlyPackageModules(FSharpMap<ModuleRef, DiscoveryModule> discoveryModules)
        {
            var workspaceModules = discoveryModules.Values.Where(d => d.IsWorkspaceModule).Select(d => d.Module).ToImmutableHashSet();
            var transitiveOnly =
                from discovery in discoveryModules.Values
                where !discovery.IsWorkspaceModule && discovery.Module.IsModuleId
                let dependents = discovery.VersionConstraints.ExceptIntrinsic.Item.Select(c => ModuleRef.NewModuleId(c.SourceModule.Id))
                where !dependents.Any(workspaceModules.Contains)
                select discovery.Module.Item;
            return SetModule.OfSeq(transitiveOnly);
        }
    }
}

namespace Vallavan
{
    /// <summary>The symbol index's modules as the module views count and resolve them.</summary>
    public static class WorkspaceExtensions
    {
        extension(WorkspaceSymbolIndex symbols)
        {
            /// <summary>How many modules the index holds.</summary>
            public int ModuleCount => symbols.AllModules.Count();

            /// <summary>
            /// Every module the index's modules require or are, with the constraints put on it: a
            /// module of the index puts its own version (intrinsic), and each dependency the
            /// version it asks for at least.
            /// </summary>
            public FSharpMap<ModuleRef, DiscoveryModule> DiscoveryModules => discoveryModulesByIndex.GetValue(symbols, DiscoveryModulesOf);
        }

        /// <summary>Kept per index (weakly, so an entry lives as long as its index), as each edge of a module graph asks.</summary>
        static readonly ConditionalWeakTable<WorkspaceSymbolIndex, FSharpMap<ModuleRef, DiscoveryModule>> discoveryModulesByIndex = new();

        static FSharpMap<ModuleRef, DiscoveryModule> DiscoveryModulesOf(WorkspaceSymbolIndex symbols)
        {
            var required = ImmutableDictionary.CreateBuilder<ModuleRef, (bool own, ResolvableVersionConstraints constraints)>();

            void put(ModuleRef module, bool own, TraceableVersionConstraint constraint)
            {
                (bool own, ResolvableVersionConstraints constraints) current = required.TryGetValue(module, out var found) ? found : (false, ResolvableVersionConstraints.Unconstrained);
                required[module] = (current.own || own, constraint is null ? current.constraints : current.constraints.Add(constraint));
            }

            foreach (var module in symbols.AllModules)
            {
                var path = symbols.TryGetModuleFile(module.Id) is { Value: { } file } ? file.Filestamp.Path : FilePath.Empty;
                put(ModuleRef.NewModuleId(module.Id), true, new TraceableVersionConstraint.Intrinsic(path, module, VersionConstraint.NewExact(module.Version)));
                foreach (var dependency in module.Dependencies)
                {
                    var asked = dependency.Version is null ? null : new TraceableVersionConstraint.Dependency(path, module, dependency, VersionConstraint.NewAtLeast(dependency.Version), ModuleSource.Workspace);
                    put(ModuleRef.NewModuleId(dependency.Id), false, asked);
                }
            }

            return MapModule.OfSeq(required.Select(kv => Tuple.Create(kv.Key, new DiscoveryModule(kv.Key, kv.Value.own, kv.Value.constraints))));
        }
    }
}
