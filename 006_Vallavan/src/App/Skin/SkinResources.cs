using System.Windows;

namespace Vallavan.Prism;

/// <summary>
/// The skin's resources by key (brushes, text styles, fonts, images) as the application holds them:
/// the theme the app sets (Application.ThemeMode, whose Fluent dictionaries give the TextFillColor...
/// and SystemFillColor... brushes) and the dictionaries merged into the application's resources.
/// </summary>
public static class SkinResources
{
    /// <summary>The resource under the key, as T; throws ResourceReferenceKeyNotFoundException when no dictionary holds it.</summary>
    public static T lookupAs<T>(object key) => (T)Application.Current.FindResource(key);

    public static T LookupAs<T>(object key) => lookupAs<T>(key);
}
