/*
 * Maps each of the three icon font choices to a fixed resource-name string; any value outside the
 * three named members throws MatchFailureException instead of returning a name.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
  public enum IconFont
  {
    SegoeFluent = 0,
    FluentSystemRegular = 1,
    FluentSystemFilled = 2,
  }

  public static class IconFonts
  {
    public static string toStaticResourceName(IconFont font) => font switch{
      IconFont.SegoeFluent => "IconFontFamily",
      IconFont.FluentSystemRegular => "FluentSystemIcons-Regular",
      IconFont.FluentSystemFilled => "FluentSystemIcons-Filled",
      _ => throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\FontIcon.fs", 21, 14),
    };
  }
}
