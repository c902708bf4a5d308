using System;

namespace Vallavan.Prism.Mvvm.ViewModels.Operation
{
    /// <summary>An operation has started: the operation.</summary>
    public sealed class OperationStartedEventArgs : EventArgs
    {
        public OperationStartedEventArgs(OperationViewModel operation) => this.Operation = operation;

        public OperationViewModel Operation { get; }
    }

    /// <summary>Raised when an operation starts (it is listed as running).</summary>
    public delegate void OperationStarted(object sender, OperationStartedEventArgs args);

    public sealed partial class OperationsViewModel
    {
        /// <summary>Raised on the lists' context each time an operation is listed as running.</summary>
        public event OperationStarted OperationStarted;
    }
}
