using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    public static partial class DeclarationReferenceExtensions
    {
        /// <summary>
        /// The tooltip of a reference shown in a property of an object (the origin): a declaration
        /// local to the origin is completed into a reference into that object, and the tooltip is
        /// built on the UI thread when the computation runs, its names read from the workspace's
        /// symbols.
        /// </summary>
        public static FSharpAsync<object> CompleteToolTip(DeclarationReference declRef, IAppWorkspace context, ObjectReference origin, FSharpOption<DeclarationReference> secondaryDeclRef) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<object>>(_ =>
            {
                var completed = FindUsages.resolveReference(declRef, origin);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return<object>(UIThread.Safe(
                    FuncConvert.FromFunc<Unit, object>(_ => toolTipElement(completed, context.SymbolIndex, secondaryDeclRef)), null));
            }));
    }
}
