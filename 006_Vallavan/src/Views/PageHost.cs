using System;
using System.Windows;
using System.Windows.Controls;

namespace Vallavan.Prism.Views;

/// <summary>
/// Shows a page in a frame: PageHost.Page="{x:Type views:HomePage}" on a Frame creates the page and
/// hands it the frame's DataContext (a frame's content does not inherit it), again whenever the
/// frame's DataContext changes.
/// </summary>
public static class PageHost
{
    public static readonly DependencyProperty PageProperty =
        DependencyProperty.RegisterAttached("Page", typeof(Type), typeof(PageHost), new PropertyMetadata(null, OnPageChanged));

    public static Type GetPage(Frame frame) => (Type)frame.GetValue(PageProperty);

    public static void SetPage(Frame frame, Type value) => frame.SetValue(PageProperty, value);

    static void OnPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not Frame frame || e.NewValue is not Type pageType)
            return;
        var page = (Page)Activator.CreateInstance(pageType);
        page.DataContext = frame.DataContext;
        frame.DataContextChanged += (_, args) => page.DataContext = args.NewValue;
        frame.Navigate(page);
    }
}
