using System.Windows;

namespace Vallavan.Prism;

/// <summary>Styles for framework elements by resource key.</summary>
public static class FrameworkElementExtensions
{
    /// <summary>
    /// Gives the element the style under the key (from its own resources up the tree, else the
    /// skin's); says whether one was found. Without one the element keeps the style it had.
    /// </summary>
    public static bool TrySetStyle(FrameworkElement element, string key)
    {
        Style style = element.TryFindResource(key) as Style;
        if (style == null)
        {
            try
            {
                style = SkinResources.lookupAs<Style>(key);
            }
            catch (ResourceReferenceKeyNotFoundException)
            {
                return false;
            }
        }

        element.Style = style;
        return true;
    }
}
