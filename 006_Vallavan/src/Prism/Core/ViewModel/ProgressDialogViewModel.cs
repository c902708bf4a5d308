/*
 * Supplies the progress dialog's callbacks, each holding a reference to its view model: a timer
 * tick forwarded to HandleTimeElapsed, a cancel command that signals the view model's cancellation
 * source, and a copy command for the error list.
 */
namespace Prism.Core.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;
    using ProgressDialogViewModel = global::Vallavan.Prism.ViewModel.ProgressDialogViewModel;

    internal static partial class ProgressDialog
    {
        [Serializable]
        internal sealed class TimerTickHandler
        {
            public ProgressDialogViewModel @this;

            internal void Invoke(long tick)
            {
                // The tick count is ignored; every tick triggers the same elapsed-time handling.
                this.@this.HandleTimeElapsed();
            }
        }

        [Serializable]
        internal sealed class CancelHandler : FSharpFunc<object, Unit>
        {
            public ProgressDialogViewModel viewModel;

            internal CancelHandler(ProgressDialogViewModel viewModel)
            {
                this.viewModel = viewModel;
            }

            public override Unit Invoke(object parameter)
            {
                // Signals the token of cts, so work observing it can stop; the command parameter
                // is unused.
                viewModel.cts.Cancel();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class CommandHandler : FSharpFunc<object, Unit>
        {
            public ProgressDialogViewModel viewModel;

            internal CommandHandler(ProgressDialogViewModel viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// The dialog's copy command: its error lines go to the clipboard, one a line.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                // With no errors the joined text is empty; two errors become two lines with no
                // trailing newline.
                global::Vallavan.Prism.Commands.Clipboard.copy(string.Join(Environment.NewLine, viewModel.Errors));
                return null;
            }
        }
    }
}
