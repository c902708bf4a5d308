using System.Windows;

namespace Vallavan.Prism;

/// <summary>
/// The skin's resources by key (brushes, text styles, fonts): those the application holds (the theme
/// the app sets with Application.ThemeMode, whose Fluent dictionaries give the TextFillColor... and
/// SystemFillColor... brushes, and the dictionaries merged into the application's resources), else
/// the skin's own dictionary shipped beside this file (Skin.xaml).
/// </summary>
public static class SkinResources
{
    private static readonly Lazy<ResourceDictionary> skin = new Lazy<ResourceDictionary>(() =>
        (ResourceDictionary)Application.LoadComponent(new Uri("/Vallavan;component/src/App/Skin/Skin.xaml", UriKind.Relative)));

    /// <summary>
    /// Merges into the application's resources the skin's resources that the object page's lines and the row headers
    /// look up where they stand (TryFindResource; ObjectLines.xaml). The rest of the skin stays looked up here, so its
    /// Fluent theme brushes, for when no theme gives them, do not hide those of a theme the app sets.
    /// </summary>
    public static void mergeInto(Application app) =>
        app.Resources.MergedDictionaries.Add(
            (ResourceDictionary)Application.LoadComponent(new Uri("/Vallavan;component/src/App/Skin/ObjectLines.xaml", UriKind.Relative)));

    /// <summary>The resource under the key, as T; throws ResourceReferenceKeyNotFoundException when neither holds it.</summary>
    public static T lookupAs<T>(object key)
    {
        var found = tryLookup(key);
        return found is null ? throw new ResourceReferenceKeyNotFoundException("No skin resource " + key, key) : (T)found;
    }

    /// <summary>The resource under the key, the application's else the skin's; null when neither holds it.</summary>
    public static object tryLookup(object key)
    {
        var found = Application.Current?.TryFindResource(key);
        if (found == null && skin.Value.Contains(key))
            found = skin.Value[key];
        return found;
    }

    public static T LookupAs<T>(object key) => lookupAs<T>(key);
}

/// <summary>The app's icons by key, looked up as the skin's resources are.</summary>
public static class IconResources
{
    public static T lookupAs<T>(object key) => SkinResources.lookupAs<T>(key);
}
