/*
 * Produces an F# async that runs a capture function on the dispatcher at DataBind priority, then
 * reads the SynchronizationContext it stored in a reference cell.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Threading;
using System.Windows.Threading;

namespace Vallavan.Prism;

[AutoOpen]
public static partial class WpfExtensions
{
    public static FSharpAsync<SynchronizationContext> GetSynchronizationContextAsync(this Dispatcher dispatcher)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<SynchronizationContext>>(_ =>
        {
            var uiContext = new FSharpRef<SynchronizationContext>(null);
            FSharpFunc<Unit, Unit> capture = new CaptureUiContext(uiContext);
            FSharpAsync<Unit> invocation = InvokeAsync(dispatcher, capture, DispatcherPriority.DataBind);
            return builder.Bind(invocation, FuncConvert.FromFunc<Unit, FSharpAsync<SynchronizationContext>>(_ =>
            {
                // Read only after the Bind has waited for the dispatcher invocation to finish;
                // yields null if the cell was never set.
                SynchronizationContext context = uiContext.contents;
                return builder.Return(context);
            }));
        }));
    }
}
