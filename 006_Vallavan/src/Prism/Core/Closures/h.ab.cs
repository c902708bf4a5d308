namespace Prism.Core.Closures
{
    /// <summary>
    /// Wraps an exception so that F# code can call it as a function from object to string.
    /// </summary>
    internal static class Miscellaneous {
        [System.Serializable]
        internal sealed class GetErrorMessageClosure : Microsoft.FSharp.Core.FSharpFunc<object, string> {
            public Vallavan.Prism.ViewModel.ExceptionHandlingTestException exception;

            internal GetErrorMessageClosure(Vallavan.Prism.ViewModel.ExceptionHandlingTestException exception) {
              this.exception = exception;
            }

            /// <summary>
            /// The argument is passed unchanged to torvalio on the captured exception, and whatever
            /// string that returns is the result.
            /// </summary>
            public override string Invoke (object _arg1) {
              return exception.torvalio<object>(_arg1);
            }
        }
    }

    internal static class TelemetryConsent {
        [System.Serializable]
        internal sealed class AcceptCommandClosure : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
            public Vallavan.Prism.ViewModel.TelemetryConsentViewModel viewModel;

            /// <summary>
            /// The argument is ignored, and viewModel must be assigned before the first call
            /// because no constructor sets it.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke (object _arg1) {
              this.viewModel.SaveConsentChoice(true);
              this.viewModel.CloseWindow();
              // F# represents the unit value as null, so returning null is the normal result of a
              // unit function.
              return null;
            }
        }

        [System.Serializable]
        internal sealed class DeclineCommandClosure : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
            public Vallavan.Prism.ViewModel.TelemetryConsentViewModel viewModel;

            /// <summary>
            /// Works like the accept closure but saves false, and viewModel must likewise be
            /// assigned before it is invoked.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke (object _arg2) {
              this.viewModel.SaveConsentChoice(false);
              this.viewModel.CloseWindow();
              return null;
            }
        }
    }
}
