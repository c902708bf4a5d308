/*
 * Handles the copy and dereference commands of a code fragment view model. `CopyToClipboard` puts
 * the fragment text on the clipboard and reports the outcome through the view model's
 * notifications. The two handler classes hold the view model and forward a command invocation to
 * it, ignoring the command parameter.
 */
using System;
using Microsoft.FSharp.Core;

namespace h.ae
{
    internal static partial class CodeFragment
    {
        /// <summary>
        /// On success a "copied" notification is shown. Any exception from building the text, the
        /// clipboard or that notification is caught, shown as an error notification and logged, so
        /// the command never throws to its caller.
        /// </summary>
        internal static void CopyToClipboard(Vallavan.Prism.ViewModel.CodeFragmentViewModel @this, Unit unitVar0)
        {
            try
            {
                global::System.Windows.Clipboard.SetText(GetText(@this, null));
                Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.CopiedToClipboard(@this.Notifications, null, null);
            }
            catch (Exception error)
            {
                Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel notifications = @this.Notifications;
                // The request is built inside out: an error notification, then the "Error" title,
                // then the message text.
                Vallavan.Prism.ViewModel.NotificationRequest request =
                    Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification.message(
                        Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification.title(
                            Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification.error(null),
                            "Error"),
                        "Error trying to copy source code lines to clipboard.");
                Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.Notify(notifications, request);
                Vallavan.Basis.LoggerErrorExtensions.LogError(@this.logger, error, "Error trying to copy source code lines to clipboard: {Error}", Array.Empty<object>());
            }
        }

        [global::System.Serializable]
        internal sealed class DereferenceHandler : FSharpFunc<object, Unit>
        {
            public Vallavan.Prism.ViewModel.CodeFragmentViewModel @this;

            /// <summary>
            /// The command parameter is not used; the handler only forwards to the held view model.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                this.@this.Dereference();
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class CopyHandler : FSharpFunc<object, Unit>
        {
            public Vallavan.Prism.ViewModel.CodeFragmentViewModel @this;

            public override Unit Invoke(object parameter)
            {
                // Routing through `CopyToClipboard` means clipboard failures surface as
                // notifications rather than exceptions.
                CodeFragment.CopyToClipboard(this.@this, null);
                return null;
            }
        }
    }
}
