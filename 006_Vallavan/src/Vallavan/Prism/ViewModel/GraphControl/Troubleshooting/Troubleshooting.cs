using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
#if OTHER_VERSION // the node types predicate tests for (RuntimeTableMetaView, LuceneVarGraph) stand nowhere
using Vallavan.Prism.Model;
#endif
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.ViewModel.GraphControl.Troubleshooting;

internal static class Troubleshooting
{
#if OTHER_VERSION // tests for node types that stand nowhere; nothing calls it
    internal static FSharpFunc<T, bool> predicate<T>(TroubleshootingViewModel @this) =>
        FuncConvert.FromFunc<T, bool>(node =>
        {
            object? weirdNodeId = node;
            // Only a RuntimeTableMetaView whose Table is a LuceneVarGraph.VarCell passes; every
            // other value, including null, gives false.
            if (weirdNodeId is RuntimeTableMetaView t)
            {
                object? table = t.Table;
                return table is LuceneVarGraph.VarCell;
            }

            return false;
        });
#endif

    internal static FSharpFunc<T, Unit> handleSelect<T>(TroubleshootingViewModel @this) =>
        FuncConvert.FromAction<T>(node => { });

    /// <summary>
    /// Every value satisfies this check.
    /// </summary>
    internal static FSharpFunc<T, bool> satisfies<T>(TroubleshootingViewModel @this) =>
        FuncConvert.FromFunc<T, bool>(node => true);

    /// <summary>
    /// Each call returns an async that finishes at once with no work.
    /// </summary>
    internal static FSharpFunc<T, FSharpAsync<Unit>> createKeyboardHandlers<T>(TroubleshootingViewModel @this) =>
        FuncConvert.FromFunc<T, FSharpAsync<Unit>>(node => FSharpAsync.AwaitTask(Task.CompletedTask));
}
