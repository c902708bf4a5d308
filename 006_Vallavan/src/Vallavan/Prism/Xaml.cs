namespace Vallavan.Prism
{
    using System;
    using System.Linq;
    using System.Windows;

    using Microsoft.FSharp.Core;

    public static class Xaml
    {
        /// <summary>
        /// Assembly from which to extract resources (XAML; images; etc)
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const string assemblyName = "Prism.Core";

        /// <summary>
        /// Builds a relative component address inside Prism.Core, for example "Views/Main.xaml"
        /// becomes "/Prism.Core;component/Views/Main.xaml".
        /// </summary>
        public static Uri ResourceUri(string componentPath) =>
            new Uri($"/{assemblyName};component/{componentPath}", UriKind.Relative);
    }
}
