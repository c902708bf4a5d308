using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

/// <summary>
/// Whether the object tree shows a column's value beside an object (ObjectIndexViewModel.ShowsColumn):
/// the first value is the object index, the parameter the ObjectIndexColumn; the column's IsShown,
/// bound as the second value, makes the binding ask again when the Columns box changes it.
/// </summary>
public sealed class ShownColumn : IMultiValueConverter
{
    public static readonly ShownColumn Instance = new();

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
        values[0] is ObjectIndexViewModel index && parameter is ObjectIndexColumn column && index.ShowsColumn(column)
            ? Visibility.Visible
            : Visibility.Collapsed;

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
