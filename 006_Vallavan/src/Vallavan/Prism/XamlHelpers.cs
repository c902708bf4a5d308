/*
 * WPF helpers for F# code: a Visibility mapping and a clipboard copy.
 */
using System.Windows;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    /// <summary>
    /// AutoOpen makes these members usable without qualification wherever the namespace is opened
    /// in F#.
    /// </summary>
    [AutoOpen]
    public static class XamlHelpers
    {
        public static Visibility XamlVisibility(Visibility visibility)
        {
            switch (visibility)
            {
                case Visibility.Visible:
                    return Visibility.Hidden;
                case Visibility.Collapsed:
                    return Visibility.Visible;
                case Visibility.Hidden:
                    return Visibility.Visible;
                default:
                    // Any value outside the three named members also yields Visible.
                    return Visibility.Visible;
            }
        }

        /// <summary>Puts the text on the clipboard.</summary>
        public static void CopyToClipboard(string text) => Clipboard.SetText(text);
    }
}
