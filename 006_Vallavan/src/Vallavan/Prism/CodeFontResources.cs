/*
 * Copies the code font settings into two places: the application resource dictionary, under the
 * keys the views bind to, and the shared Mvvm.Resources.CodeFont object. Both get the same four
 * values: the regular and italic font resources, the size, and a line height worked out from that
 * size.
 */
using System.Windows;

namespace Vallavan.Prism
{
    public static class CodeFontResources
    {
        public static void applySettings()
        {
            EmbeddedCodeFont font = PrismSettings.Instance.CodeFont;
            Application.Current.Resources["CodeFontFamily"] = font.RegularXamlResource;
            Application.Current.Resources["CodeItalicFontFamily"] = font.ItalicXamlResource;
            double size = PrismSettings.Instance.CodeFontSize;
            Application.Current.Resources["CodeFontSize"] = size;
            // The line height comes from the spacing setting applied to the size read above, so a
            // new size always gives a matching line height.
            double lineHeight = PrismSettings.Instance.CodeLineSpacing.LineHeight(size);
            Application.Current.Resources["CodeLineHeight"] = lineHeight;
            Mvvm.Resources.CodeFont codeFont = Mvvm.Resources.CodeFont.Current;
            codeFont.Family = font.RegularXamlResource;
            codeFont.ItalicFamily = font.ItalicXamlResource;
            codeFont.Size = size;
            codeFont.LineHeight = lineHeight;
        }
    }
}
