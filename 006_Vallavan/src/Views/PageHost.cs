using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;

namespace Vallavan.Prism.Views;

/// <summary>
/// Shows a page in a frame: PageHost.Page="{x:Type views:HomePage}" on a Frame creates the page and
/// hands it the frame's DataContext (a frame's content does not inherit it), again whenever the
/// frame's DataContext changes. PageHost.Item="{Binding ...}" shows a page navigation item's page (the
/// [PrismPage] type of its kind) with the item's DataContext, or the frame's while the item has none;
/// the frame keeps no journal of the pages it showed before.
/// </summary>
public static class PageHost
{
    public static readonly DependencyProperty PageProperty =
        DependencyProperty.RegisterAttached("Page", typeof(Type), typeof(PageHost), new PropertyMetadata(null, OnPageChanged));

    public static readonly DependencyProperty ItemProperty =
        DependencyProperty.RegisterAttached("Item", typeof(PageNavigationItemViewModel), typeof(PageHost), new PropertyMetadata(null, OnItemChanged));

    public static Type GetPage(Frame frame) => (Type)frame.GetValue(PageProperty);

    public static void SetPage(Frame frame, Type value) => frame.SetValue(PageProperty, value);

    public static PageNavigationItemViewModel GetItem(Frame frame) => (PageNavigationItemViewModel)frame.GetValue(ItemProperty);

    public static void SetItem(Frame frame, PageNavigationItemViewModel value) => frame.SetValue(ItemProperty, value);

    static void OnPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not Frame frame || e.NewValue is not Type pageType)
            return;
        var page = (Page)Activator.CreateInstance(pageType);
        page.DataContext = frame.DataContext;
        frame.DataContextChanged += (_, args) => page.DataContext = args.NewValue;
        frame.Navigate(page);
    }

    static void OnItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not Frame frame)
            return;
        frame.JournalOwnership = JournalOwnership.OwnsJournal;
        frame.Navigated -= RemoveBackEntries;
        frame.Navigated += RemoveBackEntries;
        if (e.NewValue is not PageNavigationItemViewModel item)
        {
            frame.Content = null;
            return;
        }
        var page = (Page)Activator.CreateInstance(item.PageType);
        var dataContext = new MultiBinding { Converter = FirstGiven.Instance };
        dataContext.Bindings.Add(new Binding(nameof(item.DataContext)) { Source = item });
        dataContext.Bindings.Add(new Binding(nameof(frame.DataContext)) { Source = frame });
        page.SetBinding(FrameworkElement.DataContextProperty, dataContext);
        frame.Navigate(page);
    }

    static void RemoveBackEntries(object sender, NavigationEventArgs e)
    {
        while (((Frame)sender).RemoveBackEntry() is not null) { }
    }

    /// <summary>The first value that is given (not null, not unset).</summary>
    sealed class FirstGiven : IMultiValueConverter
    {
        internal static readonly FirstGiven Instance = new();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
            values.FirstOrDefault(value => value is not null && value != DependencyProperty.UnsetValue);

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
