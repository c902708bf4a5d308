using System.Windows;
using Microsoft.Identity.Client;

namespace Vallavan.Prism.DevelopmentService;

/// <summary>
/// Shows an online sign-in's device code in the Entra ID account control of the connect window
/// (WindowService.GetControl(ControlKind.MsEntraAccountControl)): the control gets the device code
/// (its user code, verification address and message) as its data context and is shown while the
/// sign-in waits; disposing hides it again.
/// </summary>
public sealed class DialogService : IDisposable
{
    private readonly FrameworkElement control;

    public DialogService(FrameworkElement control) => this.control = control;

    public void ShowDeviceCode(DeviceCodeResult deviceCode) =>
        this.OnUiThread(() =>
        {
            this.control.DataContext = deviceCode;
            this.control.Visibility = Visibility.Visible;
        });

    private void OnUiThread(Action action)
    {
        if (this.control == null)
            return;
        if (this.control.Dispatcher.CheckAccess())
            action();
        else
            this.control.Dispatcher.Invoke(action);
    }

    public void Dispose() =>
        this.OnUiThread(() =>
        {
            this.control.Visibility = Visibility.Collapsed;
            this.control.DataContext = null;
        });
}
