/*
 * Holds helper objects for ProgressDialogViewModel. A timer handler forwards each tick to
 * HandleTimeElapsed and ignores the tick value. A function object cancels the view model's cts
 * whatever parameter it receives. A partial class captures the view model.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace h.ab {

      static partial class ProgressDialog {

        internal sealed class TimeElapsedHandler {

          public ProgressDialogViewModel @this;

          internal void Invoke(long tick) {
            // Raised each time the timer puts out.
            @this.HandleTimeElapsed();
          }
        }

        internal sealed class CancelOnInvoke : FSharpFunc<object, Unit> {

          public ProgressDialogViewModel ViewModel;

          internal CancelOnInvoke(ProgressDialogViewModel viewModel) {
            ViewModel = viewModel;
          }

          public override Unit Invoke(object parameter) {
            ViewModel.cts.Cancel();
            // Returning null yields the F# unit value.
            return null;
          }
        }

        internal sealed partial class ViewModelCapture : FSharpFunc<object, Unit> {

          public ProgressDialogViewModel ViewModel;

          internal ViewModelCapture(ProgressDialogViewModel viewModel) {
            ViewModel = viewModel;
          }
        }
      }
}
