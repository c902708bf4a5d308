using System;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;

namespace Vallavan.Workspace
{
    /// <summary>Where the symbol index's modules come from.</summary>
    public static class ModuleSourceOfSymbols
    {
        /// <summary>
        /// The module's source, when the module is in the index (None otherwise). The index holds
        /// the modules the workspace folder's app.json files name, read from their AL files, so
        /// each of its modules comes from the workspace.
        /// </summary>
        public static FSharpOption<ModuleSource> TryGetModuleSource(this WorkspaceSymbolIndex symbols, Guid moduleId) =>
            symbols.TryGetModule(moduleId) != null ? FSharpOption<ModuleSource>.Some(ModuleSource.Workspace) : null;
    }
}
