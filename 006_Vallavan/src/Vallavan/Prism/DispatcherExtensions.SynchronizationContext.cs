/*
 * Builds an F# async that queues a capture function on the dispatcher at DataBind priority and,
 * once that call completes, returns the SynchronizationContext left in a shared reference cell.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Threading;
using System.Windows.Threading;

namespace Vallavan.Prism;

[AutoOpen]
public static partial class DispatcherExtensions
{
    public static FSharpAsync<SynchronizationContext> GetSynchronizationContextAsync(this Dispatcher dispatcher)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<SynchronizationContext>>(_ =>
        {
            // Created inside Delay so each run of the workflow gets a fresh cell; the result is
            // null if capture never writes it.
            var uiContext = new FSharpRef<SynchronizationContext>(null);
            FSharpFunc<Unit, Unit> capture = new CaptureContextFunc(uiContext);
            FSharpAsync<Unit> invocation = InvokeAsync(dispatcher, capture, DispatcherPriority.DataBind);
            return builder.Bind(invocation, FuncConvert.FromFunc<Unit, FSharpAsync<SynchronizationContext>>(_ =>
            {
                SynchronizationContext context = uiContext.contents;
                return builder.Return(context);
            }));
        }));
    }
}
