/*
 * Caches one text appearance per string key: the first request for a key styles a fresh Run,
 * captures its typeface, size, brush, decorations and typography into a CodeLook, and stores it.
 * Any property change on the shared codeFont empties the whole cache, so later requests rebuild
 * from current values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Vallavan.Prism.Mvvm.Resources;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// 編碼字纏器共享嘅「單個 UI 字纏形」快取．
    /// </summary>
    internal static class CodeLooks
    {
        internal static readonly Dictionary<string, CodeLook> looks = new Dictionary<string, CodeLook>(StringComparer.Ordinal);

        internal static readonly CodeFont codeFont = new CodeFont();

        /// <summary>
        /// Every public static DependencyProperty field declared on Typography, gathered once by
        /// reflection; fields of other types become null and are dropped.
        /// </summary>
        internal static readonly DependencyProperty[] typographyProperties =
            typeof(Typography).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(field => field.GetValue(null) as DependencyProperty)
                .Where(p => p != null)
                .ToArray();

        static CodeLooks()
        {
            codeFont.PropertyChanged += (_, _) => looks.Clear();
        }

        /// <summary>
        /// True when at least one Typography property on the run takes its base value from
        /// something other than its default, such as a style setter.
        /// </summary>
        internal static bool setsTypography(Run run) =>
            typographyProperties
                .Any(p => DependencyPropertyHelper.GetValueSource(run, p).BaseValueSource != BaseValueSource.Default);

        internal static CodeLook ofStyle(string key, Style style)
        {
            // The key alone identifies an entry, so a later call with the same key but a different
            // style gets the first look until the cache is cleared.
            if (looks.TryGetValue(key, out var look)) return look;

            var run = new Run { Style = style };

            look = new CodeLook(
                new Typeface(run.FontFamily, run.FontStyle, run.FontWeight, run.FontStretch),
                run.FontSize, run.Foreground, run.TextDecorations, new ElementTypography(run), setsTypography(run));
            looks[key] = look;
            return look;
        }
    }
}
