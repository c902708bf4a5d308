/*
 * Builds WPF resource URIs for a component inside a named assembly, either as an absolute pack URI
 * or as a relative one.
 */
namespace Vallavan.Prism
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    [Microsoft.FSharp.Core.RequireQualifiedAccess]
    public static class XamlAddressing
    {
        public static Uri PackUri(string assemblyName, string componentPath) => new Uri("pack://application:,,,/" + assemblyName + ";component/" + componentPath);

        public static Uri ResourceUri(string assemblyName, string componentPath) => new Uri($"/{assemblyName};component/{componentPath}", UriKind.Relative);
    }
}
