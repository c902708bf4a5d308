using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;

namespace Vallavan.Index.Symbol
{
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>
        /// The fields of a table: its own, then those its extensions add. With a module to search
        /// from, only the extensions of that module and of the modules it depends on count (the
        /// fields that module sees); without one, every extension in the index.
        /// </summary>
        public IEnumerable<FieldSymbolNode<SymbolContext>> SearchFields(int table, FSharpOption<Guid> searchFromModuleId)
        {
            var visible = searchFromModuleId == null ? null : ModuleDependencies(searchFromModuleId.Value).Add(searchFromModuleId.Value);
            var extensions = Extensions(table).Where(e => visible == null || visible.Contains(ModuleId(e)));
            return new[] { table }.Concat(extensions).SelectMany(symbol => Object(symbol).Fields);
        }
    }
}
