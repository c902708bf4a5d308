using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Serilog;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Caches, per symbol index, the packages whose modules are required only transitively.
    /// </summary>
    public static class TransitiveOnlyPackageModules
    {
        /// <summary>
        /// Keys are held weakly, so an entry lives only as long as its symbol index; a new index
        /// gets its own computation.
        /// </summary>
        internal static ConditionalWeakTable<WorkspaceSymbolIndex, FSharpSet<Guid>> byIndex { get; } =
            new ConditionalWeakTable<WorkspaceSymbolIndex, FSharpSet<Guid>>();

        /// <summary>
        /// The packages whose modules are required only transitively.
        /// </summary>
        public static FSharpSet<Guid> get(ILogger logger, WorkspaceSymbolIndex symbols)
        {
            return byIndex.GetValue(symbols, index =>
            {
                // A failure is cached as an empty set, so it is logged once per index and never
                // retried.
                try
                {
                    return WorkspaceModuleResolver.transitiveOnlyPackageModules(index.DiscoveryModules);
                }
                catch (Exception error)
                {
                    logger.Error(error, "Could not determine the packages only search depth All loads.");
                    return SetModule.Empty<Guid>();
                }
            });
        }
    }
}
