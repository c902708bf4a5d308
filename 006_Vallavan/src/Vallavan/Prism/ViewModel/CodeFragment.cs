/*
 * Copies the text that lcr returns for a code fragment view model to the clipboard and reports the
 * outcome through that view model's Notifications, using nwt on success and an error notification
 * on failure.
 */
using System;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
namespace Vallavan.Prism.ViewModel;
internal static partial class CodeFragment
{
  internal static void CopySourceCodeToClipboard(CodeFragmentViewModel typexExtensionParameter, Unit unit)
  {
    NotificationViewModel value;
    try
    {
      Clipboard.SetText(lcr(typexExtensionParameter, null));
      value = NotificationViewModelMapExtensions.nwt(typexExtensionParameter.Notifications, null, null);
    }
    catch (Exception innerException)
    {
      // Exceptions thrown by the clipboard write or by nwt end up here. The user gets a
      // notification titled "Error", and the exception goes to the view model's logger with the
      // {Error} template placeholder.
      value = NotificationViewModelMapExtensions.nwl(typexExtensionParameter.Notifications, NotificationRequestBuilderModule.notification.message(NotificationRequestBuilderModule.notification.title(NotificationRequestBuilderModule.notification.error(null), "Error"), "Error trying to copy source code lines to clipboard."));
      Vallavan.Basis.LoggerErrorExtensions.LogError(typexExtensionParameter.logger, innerException, "Error trying to copy source code lines to clipboard: {Error}");
    }
  }
}
