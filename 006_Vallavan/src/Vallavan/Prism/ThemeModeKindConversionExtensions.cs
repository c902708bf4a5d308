/*
 * Converts each of the three ThemeModeKind cases into the matching WPF ThemeMode value, one to
 * one.
 */
#pragma warning disable WPF0001
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism;

namespace Vallavan.Prism
{
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ThemeModeKindConversionExtensions
    {
        /// <summary>
        /// Maps a theme mode kind to the WPF theme mode.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 0})]
        public static ThemeMode ToWpfThemeMode(ThemeModeKind a)
        {
            // A value outside the three named cases, such as an integer cast to ThemeModeKind,
            // reaches the default branch and throws MatchFailureException instead of returning a
            // fallback theme.
            switch (a)
            {
                case ThemeModeKind.System:
                    return ThemeMode.System;
                case ThemeModeKind.Light:
                    return ThemeMode.Light;
                case ThemeModeKind.Dark:
                    return ThemeMode.Dark;
                default:
                    throw new MatchFailureException(
                        "C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\ThemeModeKind.fs", 19, 18);
            }
        }
    }
}
