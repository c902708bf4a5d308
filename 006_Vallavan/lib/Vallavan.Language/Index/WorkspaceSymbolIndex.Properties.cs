using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    /// <summary>An object's properties and references read by its symbol.</summary>
    public sealed partial class WorkspaceSymbolIndex
    {
        public FSharpOption<ObsoleteState> TryObsoleteState(int symbol) => objects[symbol].TryObsoleteState();

        public FSharpOption<CodeunitSubtype> TryCodeunitSubtype(int symbol) => objects[symbol].TryCodeunitSubtype();

        /// <summary>The reference by name of the one object a reference means; None when none or several match.</summary>
        public FSharpOption<QualifiedObjectReference> TryExactlyOneNameReference(QualifiedObjectReference qoref) =>
            TryExactlyOneObjectSymbol(qoref) is { IsSome: true } s ? FSharpOption<QualifiedObjectReference>.Some(objects[s.Item].QualifiedNameReference) : null;

        /// <summary>The reference by id of the one object a reference means; None when none or several match, or the object has no id.</summary>
        public FSharpOption<QualifiedObjectReference> TryExactlyOneIdReference(QualifiedObjectReference qoref) =>
            TryExactlyOneObjectSymbol(qoref) is { IsSome: true } s && objects[s.Item].Id.IsSome ? FSharpOption<QualifiedObjectReference>.Some(objects[s.Item].QualifiedIdReference) : null;
    }
}
