using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    // Lookups the reports and the object pages make: an object's module, and an object by its
    // module, type and name.
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>The module the object is in.</summary>
        public Module Module(int symbol) => modules[objects[symbol].ModuleId];

        /// <summary>The object of that type and name in that module; None when the module has none.</summary>
        public FSharpValueOption<int> TryObjectSymbol(System.Guid moduleId, ObjectType objectType, string objectName)
        {
            foreach (int symbol in this.Lookup(objectType, objectName))
            {
                if (objects[symbol].ModuleId == moduleId)
                    return FSharpValueOption<int>.NewValueSome(symbol);
            }
            return FSharpValueOption<int>.ValueNone;
        }
    }
}
