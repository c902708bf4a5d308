using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.ObjectDefinition)]
public partial class ObjectPage : Page
{
    public ObjectPage() => this.InitializeComponent();

    /// <summary>
    /// Brings the list's selected line into view; a row the list has not made yet (an object just
    /// opened) is brought in once layout has made it, and its chunk knows its pitch.
    /// </summary>
    void OnSelectedLineChanged(object sender, SelectionChangedEventArgs e)
    {
        var list = (ListView)sender;
        if (list.ItemContainerGenerator.ContainerFromItem(list.SelectedItem) is FrameworkElement)
            BringSelectedLineIntoView(list);
        else
            list.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, () => BringSelectedLineIntoView(list));
    }

    /// <summary>
    /// A code chunk's selected line stands its SelectedLineOffset below the chunk's top, one pitch
    /// high; a row the layer draws has no height of its own, so at least a line's greatest height is
    /// brought in.
    /// </summary>
    static void BringSelectedLineIntoView(ListView list)
    {
        if (list.SelectedItem is not { } line || list.ItemContainerGenerator.ContainerFromItem(line) is not FrameworkElement row)
            return;
        row.BringIntoView(line is CodeChunkViewModel chunk
            ? new Rect(0d, ((ILineItem)chunk).SelectedLineOffset, row.ActualWidth, chunk.LinePitch)
            : new Rect(0d, 0d, row.ActualWidth, Math.Max(row.ActualHeight, CodeChunkView.GetLineMaxHeight(row))));
    }
}

/// <summary>
/// The object list's rows: a code chunk draws its own indent (CodeChunkView), every other row stands
/// at its node's Indent, shown by its HeaderUI where it offers one (read as the binding reads it,
/// through the row's type descriptor), else by its own template.
/// </summary>
public sealed class ObjectLineTemplateSelector : DataTemplateSelector
{
    public DataTemplate Chunk { get; set; }

    public DataTemplate Header { get; set; }

    public DataTemplate Line { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container) =>
        item is CodeChunkViewModel ? this.Chunk
        : item is not null && TypeDescriptor.GetProperties(item)["HeaderUI"]?.GetValue(item) is UIElement ? this.Header
        : this.Line;
}
