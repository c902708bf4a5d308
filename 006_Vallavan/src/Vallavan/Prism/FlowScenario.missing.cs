using System;
using Vallavan.Index.Symbol;

namespace Vallavan.Prism
{
    public abstract partial class FlowScenario
    {
        /// <summary>
        /// What a running flow search of this scenario is tagged with in the operations list, so the
        /// same search is not started twice: the kind of scenario and the declaration it starts from
        /// (equal tags for equal searches).
        /// </summary>
        public object OperationTag(WorkspaceSymbolIndex symbols)
        {
            var declaration = this.TryAnyDeclarationReference;
            return Tuple.Create(this.Tag, declaration == null ? null : declaration.Value.DisplayName(symbols), declaration == null ? null : declaration.Value.ToString());
        }
    }
}
