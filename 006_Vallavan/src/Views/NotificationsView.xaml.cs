using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Vallavan.Prism.Mvvm.ViewModels.Notification;

namespace Vallavan.Prism.Views;

public partial class NotificationsView : UserControl
{
    public NotificationsView() => this.InitializeComponent();

    /// <summary>A notice is shown once its element has loaded; a timed notice counts down from then.</summary>
    void OnNoticeLoaded(object sender, RoutedEventArgs e)
    {
        if (((FrameworkElement)sender).DataContext is NotificationViewModel notice)
            notice.SetShown();
    }

    void OnNoticeMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (((FrameworkElement)sender).DataContext is NotificationViewModel { MouseDownCloses: true } notice)
            notice.Close();
    }
}
