using System.Windows;
using System.Windows.Media;

namespace Vallavan.Prism.ViewModel {
  public static partial class ProceduralNodeCardFactory {
    /// <summary>
    /// The skin's brush under the key; where the skin holds none (or holds something other than a
    /// brush), a frozen solid brush of the given colour, so a card still draws without the theme.
    /// </summary>
    internal static Brush skinBrush(string key, byte r, byte g, byte b) {
      try {
        if (SkinResources.lookupAs<object>(key) is Brush brush) {
          return brush;
        }
      }
      catch (ResourceReferenceKeyNotFoundException) {
      }
      var fallback = new SolidColorBrush(System.Windows.Media.Color.FromRgb(r, g, b));
      fallback.Freeze();
      return fallback;
    }
  }
}
