using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Vallavan.Services.WorkspaceQuery.Highlighting;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The margin glyphs of marked code lines, which CodeChunkView finds under the key CodeLineMarkerTemplates: the
/// template for where a line sits in the marked range (a lone marked line, the range's first or last line, or a line
/// between them); a line that is not marked gets none.
/// </summary>
public sealed class CodeLineMarkerTemplates : IValueConverter
{
    public DataTemplate Single { get; set; }

    public DataTemplate First { get; set; }

    public DataTemplate Between { get; set; }

    public DataTemplate Last { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value switch
        {
            LineMarkingType.Single => Single,
            LineMarkingType.First => First,
            LineMarkingType.Between => Between,
            LineMarkingType.Last => Last,
            _ => null,
        };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
