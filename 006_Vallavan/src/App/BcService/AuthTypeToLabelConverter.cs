using System.Globalization;
using System.Windows.Data;

namespace Vallavan.Prism.ViewModel;

public partial class AuthTypeToLabelConverter
{
    /// <summary>The label is shown only (a one-way binding); a label is not turned back into a sign-in kind.</summary>
    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException("AuthTypeToLabelConverter converts one way only.");
}
