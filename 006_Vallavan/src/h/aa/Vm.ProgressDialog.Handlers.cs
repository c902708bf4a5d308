/*
 * Function objects that connect a ProgressDialogViewModel to its events. Timer ticks call
 * HandleTimeElapsed, and the cancel command calls Cancel on the view model's cts.
 */
namespace h.aa
{
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.ViewModel;
    using System;

    internal static partial class ProgressDialog
    {
        [global::System.Serializable]
        internal sealed class TimeElapsedHandler
        {
            public global::Vallavan.Prism.ViewModel.ProgressDialogViewModel viewModel;

            /// <summary>
            /// The tick value is ignored. Every tick triggers one HandleTimeElapsed call.
            /// </summary>
            internal void Invoke(global::System.Int64 ticks)
            {
                this.viewModel.HandleTimeElapsed();
            }
        }

        [global::System.Serializable]
        internal sealed class CancelHandler : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.ProgressDialogViewModel viewModel;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal CancelHandler(global::Vallavan.Prism.ViewModel.ProgressDialogViewModel viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// The command parameter is ignored. Every call cancels through viewModel.cts and
            /// returns the unit value.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Object parameter)
            {
                this.viewModel.cts.Cancel();
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class ProgressDialogHandler : FSharpFunc<global::System.Object, Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.ProgressDialogViewModel viewModel;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ProgressDialogHandler(global::Vallavan.Prism.ViewModel.ProgressDialogViewModel viewModel)
            {
                this.viewModel = viewModel;
            }
        }
    }
}
