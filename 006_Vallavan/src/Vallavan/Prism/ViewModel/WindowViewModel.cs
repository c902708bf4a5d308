/*
 * Base state for a window's view model. It holds the title, a notification collection exposed both
 * directly and through INotifiableViewModel, and an overridable choice of whether Escape closes
 * the window, taken from the shared Prism settings. It also holds a bindable CloseTrigger flag and
 * whether caption buttons show.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism.Properties;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

#nullable enable

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class WindowViewModel : ViewModel, INotifiableViewModel
{
    internal string? windowTitle = null;
    internal bool closeTrigger = false;

    internal NotificationCollectionViewModel? notifications = null;

    public virtual string? WindowTitle { get => this.windowTitle; set => this.Set(ref this.windowTitle, value); }
    public NotificationCollectionViewModel? Notifications => this.notifications;
    public virtual bool EscapeClosesWindow => PrismSettings.Instance.EscapeToCloseWindow;
    public bool CloseTrigger { get => this.closeTrigger; set => this.Set(ref this.closeTrigger, value); }
    public bool ShowCaptionButtons
    {
        get
        {
            // Caption buttons show only when this AppContext switch is defined and set to true. An
            // undefined switch, or one set to false, hides them.
            if (AppContext.TryGetSwitch("Switch.System.Windows.Appearance.DisableFluentThemeWindowBackdrop", out var enabled) && enabled)
            {
                return true;
            }

            return false;
        }
    }

    NotificationCollectionViewModel? INotifiableViewModel.Notifications => this.notifications;
}
