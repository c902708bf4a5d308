using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Prism.ViewModel;

#nullable disable

internal static partial class StaticAnalysis
{
    internal sealed partial class InvocationSitesForReference
    {
        /// <summary>
        /// With the declaration of the origin node, finds the places of its flow that operate on the
        /// detail's table and hands them on to be grouped and shown; nothing without a declaration.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(FSharpOption<DeclarationReference> declRef)
        {
            if (declRef == null) return DefaultAsyncBuilder.Zero();
            var computation = InsightsQuery.findRimdingAsync(index, originNodeId, @_.tableSymbol);
            return AsyncPrimitives.MakeAsync<Unit>(new InvocationSitesBindResults(@_, service, declRef.Value, computation));
        }
    }
}
