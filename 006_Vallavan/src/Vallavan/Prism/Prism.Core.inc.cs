using System.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace af
{
  /// <summary>
  /// The rest of the structural comparison, equality and hash of the window capture records
  /// (Prism.Core.cs): their records check their first fields themselves and hand on here for the
  /// fields after those, in field order.
  /// </summary>
  internal static class WindowCaptureComparers
  {
    /// <summary>The capture options' fields after IncludePopups.</summary>
    static object[] afterPopups(WindowCaptureOptions o) => new object[]
    {
      o.Crop, o.CropMargin, o.CropFromSelectedIn, o.CropOffsetTop, o.CropHeight, o.CropOffsetLeft, o.CropWidth,
      o.WholeText, o.CropWithPopups, o.CropCutOut, o.Hide, o.Collapse, o.ReplaceText, o.Anchors,
    };

    static object[] allFields(WindowCaptureOptions o) => new object[]
    {
      o.File, o.Scale, o.IncludePopups, o.Crop, o.CropMargin, o.CropFromSelectedIn, o.CropOffsetTop, o.CropHeight,
      o.CropOffsetLeft, o.CropWidth, o.WholeText, o.CropWithPopups, o.CropCutOut, o.Hide, o.Collapse, o.ReplaceText, o.Anchors,
    };

    /// <summary>The capture result's fields after DeviceScale.</summary>
    static object[] afterDeviceScale(WindowCaptureResult r) => new object[]
    {
      r.ScreenLeft, r.ScreenTop, r.WindowTitle, r.PopupCount, r.Anchors, r.MissingAnchors, r.Texts,
    };

    static object[] allFields(WindowCaptureResult r) => new object[]
    {
      r.File, r.PixelWidth, r.PixelHeight, r.Scale, r.DeviceScale, r.ScreenLeft, r.ScreenTop, r.WindowTitle,
      r.PopupCount, r.Anchors, r.MissingAnchors, r.Texts,
    };

    static int compareFields(IComparer comp, object[] x, object[] y)
    {
      for (int i = 0; i < x.Length; i++)
      {
        int c = HashCompare.GenericComparisonWithComparerIntrinsic(comp, x[i], y[i]);
        if (c != 0)
        {
          return c;
        }
      }
      return 0;
    }

    static bool equalFields(IEqualityComparer comp, object[] x, object[] y)
    {
      for (int i = 0; i < x.Length; i++)
      {
        if (!HashCompare.GenericEqualityWithComparerIntrinsic(comp, x[i], y[i]))
        {
          return false;
        }
      }
      return true;
    }

    static bool equalFieldsER(object[] x, object[] y)
    {
      for (int i = 0; i < x.Length; i++)
      {
        if (!HashCompare.GenericEqualityERIntrinsic(x[i], y[i]))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>The fields hashed from the last to the first, each mixed into the one before (as F# records hash).</summary>
    static int hashFields(IEqualityComparer comp, object[] fields)
    {
      int num = 0;
      for (int i = fields.Length - 1; i >= 0; i--)
      {
        num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, fields[i]) + ((num << 6) + (num >> 2)));
      }
      return num;
    }

    /// <summary>CompareTo(WindowCaptureOptions), from Crop on; a positive IncludePopups order decides first.</summary>
    internal static int compareOptions(WindowCaptureOptions x, WindowCaptureOptions y, int popupsOrder, Unit _) =>
      popupsOrder > 0 ? popupsOrder : compareFields(GenericComparer, afterPopups(x), afterPopups(y));

    /// <summary>CompareTo(object, IComparer), from Crop on.</summary>
    internal static int compareOptionsWith(IComparer comp, WindowCaptureOptions x, WindowCaptureOptions y, int popupsOrder, Unit _) =>
      popupsOrder > 0 ? popupsOrder : compareFields(comp, afterPopups(x), afterPopups(y));

    internal static int hashOptions(IEqualityComparer comp, WindowCaptureOptions x, Unit _) => hashFields(comp, allFields(x));

    /// <summary>Equals(WindowCaptureOptions, IEqualityComparer), from IncludePopups on.</summary>
    internal static bool equalsOptionsWith(WindowCaptureOptions x, WindowCaptureOptions y, IEqualityComparer comp, Unit _) =>
      x.IncludePopups == y.IncludePopups && equalFields(comp, afterPopups(x), afterPopups(y));

    /// <summary>Equals(WindowCaptureOptions), from IncludePopups on (NaN equals NaN).</summary>
    internal static bool equalsOptions(WindowCaptureOptions x, WindowCaptureOptions y, Unit _) =>
      x.IncludePopups == y.IncludePopups && equalFieldsER(afterPopups(x), afterPopups(y));

    internal static int hashResult(IEqualityComparer comp, WindowCaptureResult x, Unit _) => hashFields(comp, allFields(x));

    /// <summary>Equals(WindowCaptureResult, IEqualityComparer), from DeviceScale on.</summary>
    internal static bool equalsResultWith(WindowCaptureResult x, WindowCaptureResult y, IEqualityComparer comp, Unit _) =>
      x.DeviceScale == y.DeviceScale && equalFields(comp, afterDeviceScale(x), afterDeviceScale(y));

    /// <summary>Equals(WindowCaptureResult), from ScreenLeft on (NaN equals NaN).</summary>
    internal static bool equalsResult(WindowCaptureResult x, WindowCaptureResult y, Unit _) =>
      equalFieldsER(afterDeviceScale(x), afterDeviceScale(y));
  }
}
