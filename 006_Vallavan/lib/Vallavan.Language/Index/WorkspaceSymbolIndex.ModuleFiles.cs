using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>The app.json each module was read from (LoadFolder fills it; an index made from
        /// sources alone knows none).</summary>
        readonly Dictionary<System.Guid, ModuleFile> moduleFiles = new();

        /// <summary>The file a module is described by, when the index was loaded from one.</summary>
        public FSharpOption<ModuleFile> TryGetModuleFile(System.Guid moduleId) =>
            moduleFiles.TryGetValue(moduleId, out var file) ? FSharpOption<ModuleFile>.Some(file) : null;
    }
}
