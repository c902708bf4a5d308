/*
 * Turns an AuthType value into the label text shown in a WPF binding.
 */
using System;
using System.Windows.Data;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    public partial class AuthTypeToLabelConverter : IValueConverter
    {
        object? IValueConverter.Convert(object? value, Type? _targetType, object? _parameter, System.Globalization.CultureInfo? _culture)
        {
            // A value that is not an AuthType fails the cast. Tag 1 and tag 2 get their own
            // labels, and every other tag, 0 included, falls to "Windows".
            switch (((Vallavan.Prism.BcService.BcServiceInfo.AuthType)value).Tag)
            {
                case 1:
                    return "User/Password";
                case 2:
                    return "Entra ID";
                default:
                    return "Windows";
            }
        }
    }
}
