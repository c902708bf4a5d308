using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Operation
{
    // The two ways the report batch starts a report's operation: one that only reports progress, and one
    // that is handed the suspend/resume computation so the batch can run its operations one at a time.
    public sealed partial class OperationsViewModel
    {
        /// <summary>Starts an operation that runs <paramref name="createOperation"/> and cannot be suspended.</summary>
        public OperationViewModel MapFoldProgressAsync(FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation, Serilog.ILogger logger) =>
            OperationsViewModelMapExtensions.RunOperation(this, createOperation, logger, null, null, null);

        /// <summary>Starts a suspendable operation; <paramref name="createOperation"/> gets the computation that waits while it is suspended.</summary>
        public OperationViewModel MapFoldResumingAsync(FSharpFunc<System.Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> createOperation, Serilog.ILogger logger) =>
            OperationsViewModelMapExtensions.StartSuspendableOperation(this, createOperation, logger, null, null);
    }
}
