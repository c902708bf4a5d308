/*
 * Maps each ThemeModeKind case to the matching WPF ThemeMode. Any other value, such as an
 * undefined integer cast to the enum, throws MatchFailureException.
 */
using System.Windows;
using Microsoft.FSharp.Core;

#pragma warning disable WPF0001

namespace Vallavan.Prism {
    public static class ThemeModeKindExtensions {
        public static ThemeMode ToThemeMode(ThemeModeKind kind) {
            switch (kind) {
                case ThemeModeKind.System: return ThemeMode.System;
                case ThemeModeKind.Light: return ThemeMode.Light;
                case ThemeModeKind.Dark: return ThemeMode.Dark;
                default: throw new MatchFailureException(
                    "C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\ThemeModeKind.fs", 17, 18);
            }
        }
    }
}
