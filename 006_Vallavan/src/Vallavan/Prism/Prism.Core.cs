/*
 * Two immutable F# record types hold a window capture's inputs and outputs: WindowCaptureOptions
 * keeps seventeen read-only values and WindowCaptureResult keeps twelve. Each value is set once by
 * the constructor and read through a getter-only property. Options supports both equality and
 * ordering: File, Scale and IncludePopups are compared inline, then the rest is handed to methods
 * of af.WindowCaptureComparers. Result is marked NoComparison, so it has equality and hashing but
 * no ordering. Each type has two equality paths, and they treat a NaN double differently: the
 * IEquatable one accepts NaN against NaN, while the IEqualityComparer one uses != and so rejects
 * any NaN.
 */
namespace Vallavan.Prism {
  [global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  public sealed partial class WindowCaptureOptions : global::System.IEquatable<WindowCaptureOptions>, global::System.Collections.IStructuralEquatable, global::System.IComparable<WindowCaptureOptions>, global::System.IComparable, global::System.Collections.IStructuralComparable {
    /// <summary>
    /// Hidden from debugger views and read through File. It is the first key in both ordering and
    /// equality: ordinal comparison for CompareTo and String.Equals for Equals.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly string file;
    /// <summary>
    /// The second key in CompareTo, after File. Every &lt;, &gt; and == test involving NaN is
    /// false, so a NaN here falls through to FSharp.Core's generic comparison.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double scale;
    /// <summary>
    /// The third key in CompareTo, where it is mapped to 0 or 1 so that false orders before true.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool includePopups;
    /// <summary>
    /// An optional value. As with every FSharpOption field here, None is held as null, so reading
    /// Value without an IsSome or Option-module check throws a NullReferenceException on None.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Core.FSharpOption<string> crop;
    /// <summary>
    /// A plain double, not optional, so unlike crop it has no "absent" state and always holds a
    /// number.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double cropMargin;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Core.FSharpOption<string> cropFromSelectedIn;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double cropOffsetTop;
    /// <summary>
    /// Optional like crop: None is null, while a present value is any double, including zero or
    /// negative, because the constructor does no range check.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Core.FSharpOption<double> cropHeight;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double cropOffsetLeft;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Core.FSharpOption<double> cropWidth;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool wholeText;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool cropWithPopups;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool cropCutOut;
    /// <summary>
    /// An immutable F# list. The empty list is a real object rather than null, so iteration needs
    /// no null check unless the constructor was handed null, which it does not reject.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Collections.FSharpList<string> hide;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Collections.FSharpList<string> collapse;
    /// <summary>
    /// Each entry is a pair of strings kept in the list's order. The constructor stores the list as
    /// given, without checking for null entries or duplicates.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>> replaceText;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Collections.FSharpList<string> anchors;
    /// <summary>
    /// The CompilationMapping index is the field's position in the record, which FSharp.Reflection
    /// uses to order fields. Indexes 0 to 16 follow the constructor's parameter order, so any new
    /// field needs a matching index, parameter and assignment.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public string File {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.file; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public double Scale {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.scale; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public bool IncludePopups {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.includePopups; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
    public global::Microsoft.FSharp.Core.FSharpOption<string> Crop {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.crop; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
    public double CropMargin {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.cropMargin; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
    public global::Microsoft.FSharp.Core.FSharpOption<string> CropFromSelectedIn {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.cropFromSelectedIn; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
    public double CropOffsetTop {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.cropOffsetTop; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
    public global::Microsoft.FSharp.Core.FSharpOption<double> CropHeight {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.cropHeight; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
    public double CropOffsetLeft {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.cropOffsetLeft; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
    public global::Microsoft.FSharp.Core.FSharpOption<double> CropWidth {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.cropWidth; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
    public bool WholeText {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.wholeText; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
    public bool CropWithPopups {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.cropWithPopups; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 12)]
    public bool CropCutOut {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.cropCutOut; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13)]
    public global::Microsoft.FSharp.Collections.FSharpList<string> Hide {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.hide; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14)]
    public global::Microsoft.FSharp.Collections.FSharpList<string> Collapse {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.collapse; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 15)]
    public global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>> ReplaceText {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.replaceText; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 16)]
    public global::Microsoft.FSharp.Collections.FSharpList<string> Anchors {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.anchors; }
    }
    /// <summary>
    /// Stores every argument as given, in declaration order, with no validation, defaulting or
    /// copying of the lists. DynamicDependency keeps all fields and properties when the app is
    /// trimmed, so reflection-based printing and FSharp.Reflection can still find them.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WindowCaptureOptions))]
    public WindowCaptureOptions(string @file, double scale, bool includePopups, global::Microsoft.FSharp.Core.FSharpOption<string> crop, double cropMargin, global::Microsoft.FSharp.Core.FSharpOption<string> cropFromSelectedIn, double cropOffsetTop, global::Microsoft.FSharp.Core.FSharpOption<double> cropHeight, double cropOffsetLeft, global::Microsoft.FSharp.Core.FSharpOption<double> cropWidth, bool wholeText, bool cropWithPopups, bool cropCutOut, global::Microsoft.FSharp.Collections.FSharpList<string> hide, global::Microsoft.FSharp.Collections.FSharpList<string> collapse, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>> replaceText, global::Microsoft.FSharp.Collections.FSharpList<string> anchors) {
      this.file = @file;
      this.scale = scale;
      this.includePopups = includePopups;
      this.crop = crop;
      this.cropMargin = cropMargin;
      this.cropFromSelectedIn = cropFromSelectedIn;
      this.cropOffsetTop = cropOffsetTop;
      this.cropHeight = cropHeight;
      this.cropOffsetLeft = cropOffsetLeft;
      this.cropWidth = cropWidth;
      this.wholeText = wholeText;
      this.cropWithPopups = cropWithPopups;
      this.cropCutOut = cropCutOut;
      this.hide = hide;
      this.collapse = collapse;
      this.replaceText = replaceText;
      this.anchors = anchors;
    }
    /// <summary>
    /// Formats the whole record through FSharp.Core's printf with the %+A layout, so the text lists
    /// each field by name. Its length grows with the four lists.
    /// </summary>
    public override string ToString() {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<WindowCaptureOptions,string>, global::Microsoft.FSharp.Core.Unit, string, string, WindowCaptureOptions>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Orders field by field: File first, then Scale, then IncludePopups, and only when these have
    /// not decided does compareOptions produce the result. Example: File "a.png" against "b.png"
    /// returns a negative number at once, and Scale is never read.
    /// </summary>
    public int CompareTo(global::Vallavan.Prism.WindowCaptureOptions obj) {
      // Nulls order first: two nulls compare as 0, a null receiver sorts before any instance, and
      // any instance sorts after a null argument.
      if ((object) this == null) {
        return (object) obj == null ? 0 : -1;
      }
      else if ((object) obj == null) {
        return 1;
      }
      else {
        int num;
        // Only the NaN branch of the Scale step uses this comparer. The File step ignores it, and
        // the later reassignments fetch the same FSharp.Core comparer again.
        global::System.Collections.IComparer genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
        // CompareOrdinal compares character codes and may return any negative or positive number,
        // not just -1 or 1, with a null File sorting before any string. Only the sign is
        // meaningful to callers.
        num = global::System.String.CompareOrdinal(this.File, obj.File);
        if (num < 0) {
          return num;
        }
        if (num > 0) {
          return num;
        }
        else {
          genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          int num1;
          double scale = this.Scale;
          double scale1 = obj.Scale;
          // Example: 1.0 against 2.0 gives -1 at the first test, and 1.0 against 1.0 gives 0 at
          // the third. If either side is NaN, all three tests fail and FSharp.Core's generic
          // comparison decides, using genericComparer.
          num1 = scale < scale1 ? -1 : scale > scale1 ? 1 : scale == scale1 ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, scale, scale1);
          if (num1 < 0) {
            return num1;
          }
          if (num1 > 0) {
            return num1;
          }
          genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          int num2;
          bool includePopups = this.IncludePopups;
          bool includePopups1 = obj.IncludePopups;
          // Subtracting the 0/1 values gives -1 when this is false and obj is true, 1 for the
          // reverse, and 0 when they match.
          num2 = ((includePopups ? 1 : 0) - (includePopups1 ? 1 : 0));
          // Only a negative result returns here. Both 0 and 1 go on to compareOptions along with
          // num2, and whatever that method returns becomes the final ordering.
          if (num2 < 0) {
            return num2;
          }
          else {
            return af.WindowCaptureComparers.compareOptions(this, obj, num2, null);
          }
        }
      }
    }
    /// <summary>
    /// Casts without a type test: a null argument becomes a null record and yields 1, while an
    /// object of another type throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj) {
      return this.CompareTo((global::Vallavan.Prism.WindowCaptureOptions) obj);
    }
    /// <summary>
    /// The same order of steps as the typed overload, but the caller's comparer handles the NaN
    /// Scale case and is passed on to compareOptionsWith. The direct cast throws
    /// InvalidCastException for a foreign type.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp) {
      global::Vallavan.Prism.WindowCaptureOptions obj1 = (global::Vallavan.Prism.WindowCaptureOptions) obj;
      if ((object) this == null) {
        return (object) obj1 == null ? 0 : -1;
      }
      else if ((object) obj1 == null) {
        return 1;
      }
      else {
        int num;
        num = global::System.String.CompareOrdinal(this.File, obj1.File);
        if (num < 0) {
          return num;
        }
        if (num > 0) {
          return num;
        }
        else {
          int num1;
          double scale = this.Scale;
          double scale1 = obj1.Scale;
          // Here comp, not FSharp.Core's generic comparer, decides the order when either Scale is
          // NaN.
          num1 = scale < scale1 ? -1 : scale > scale1 ? 1 : scale == scale1 ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, scale, scale1);
          if (num1 < 0) {
            return num1;
          }
          if (num1 > 0) {
            return num1;
          }
          else {
            int num2;
            bool includePopups = this.IncludePopups;
            bool includePopups1 = obj1.IncludePopups;
            num2 = ((includePopups ? 1 : 0) - (includePopups1 ? 1 : 0));
            if (num2 < 0) {
              return num2;
            }
            else {
              // Mirrors the typed overload: 0 and 1 from IncludePopups both reach
              // compareOptionsWith, which receives comp so that nested comparisons follow the
              // caller's comparer.
              return af.WindowCaptureComparers.compareOptionsWith(comp, this, obj1, num2, null);
            }
          }
        }
      }
    }
    /// <summary>
    /// The whole hash comes from hashOptions with the given comparer, and a null receiver hashes to
    /// 0. Every field that takes part in Equals has to feed this hash, or equal records could land
    /// in different hash buckets.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
      return (object) this == null ? 0 : af.WindowCaptureComparers.hashOptions(comp, this, null);
    }
    /// <summary>
    /// Passes FSharp.Core's GenericEqualityComparer, so Dictionary and HashSet keys are hashed by
    /// the same method as structural hashing.
    /// </summary>
    public sealed override int GetHashCode() {
      return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Checks File with String.Equals and Scale with !=, then leaves the remaining fields to
    /// equalsOptionsWith and the caller's comparer. Because != is true whenever a NaN is involved,
    /// two records with NaN Scale are unequal here, although Equals(WindowCaptureOptions) calls
    /// them equal.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.WindowCaptureOptions obj, global::System.Collections.IEqualityComparer comp) {
      if ((object) this == null) {
        return (object) obj == null;
      }
      else if ((object) obj == null) {
        return false;
      }
      else if (!global::System.String.Equals(this.File, obj.File)) {
        return false;
      }
      else if (this.Scale != obj.Scale) {
        return false;
      }
      else {
        return af.WindowCaptureComparers.equalsOptionsWith(this, obj, comp, null);
      }
    }
    /// <summary>
    /// Uses as rather than a cast, so null or any other type gives false instead of throwing,
    /// unlike the CompareTo overloads.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
      global::Vallavan.Prism.WindowCaptureOptions _this = this;
      global::Vallavan.Prism.WindowCaptureOptions obj1 = obj as WindowCaptureOptions;
      if (obj1 != null) {
        return _this.Equals(obj1, comp);
      }
      else {
        return false;
      }
    }
    /// <summary>
    /// The IEquatable path that default collections use. File must match exactly, and Scale must be
    /// equal or both NaN, so x.Equals(x) stays true for a NaN Scale. Example: NaN against NaN goes
    /// on to equalsOptions, while NaN against 1.0 returns false.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.WindowCaptureOptions obj) {
      if ((object) this == null) {
        return (object) obj == null;
      }
      else if ((object) obj == null) {
        return false;
      }
      else if (!global::System.String.Equals(this.File, obj.File)) {
        return false;
      }
      else if (this.Scale == obj.Scale || (global::System.Double.IsNaN(this.Scale) && global::System.Double.IsNaN(obj.Scale))) {
        return af.WindowCaptureComparers.equalsOptions(this, obj, null);
      }
      else {
        return false;
      }
    }
    /// <summary>
    /// Applies the typed Equals after an as cast, so a null or foreign argument yields false.
    /// </summary>
    public sealed override bool Equals(object obj) {
      global::Vallavan.Prism.WindowCaptureOptions obj1 = obj as WindowCaptureOptions;
      if (obj1 != null) {
        return this.Equals(obj1);
      }
      else {
        return false;
      }
    }
  }
}

namespace Vallavan.Prism {
  [global::System.Serializable, global::Microsoft.FSharp.Core.NoComparison, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  public sealed partial class WindowCaptureResult : global::System.IEquatable<WindowCaptureResult>, global::System.Collections.IStructuralEquatable {
    /// <summary>
    /// The first equality key, checked with String.Equals in both Equals overloads before any
    /// number is compared.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly string file;
    /// <summary>
    /// pixelWidth and pixelHeight are compared right after file, so records of different size are
    /// rejected before any double or list is examined.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int pixelWidth;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int pixelHeight;
    /// <summary>
    /// Compared with != in the comparer overload, where NaN never matches, and with a NaN-aware
    /// test in the IEquatable overload.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double scale;
    /// <summary>
    /// Only Equals(WindowCaptureResult) checks this inline. The comparer overload passes it to
    /// equalsResultWith without testing it.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double deviceScale;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double screenLeft;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double screenTop;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly string windowTitle;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int popupCount;
    /// <summary>
    /// Pairs each string with a System.Windows.Rect value and keeps the list in the order the
    /// constructor received it.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, global::System.Windows.Rect>> anchors;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Collections.FSharpList<string> missingAnchors;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Microsoft.FSharp.Collections.FSharpList<string> texts;
    /// <summary>
    /// The CompilationMapping indexes 0 to 11 follow the constructor's parameter order, and
    /// FSharp.Reflection reads fields in that order.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public string File {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.file; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public int PixelWidth {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.pixelWidth; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public int PixelHeight {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.pixelHeight; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
    public double Scale {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.scale; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
    public double DeviceScale {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.deviceScale; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
    public double ScreenLeft {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.screenLeft; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
    public double ScreenTop {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.screenTop; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
    public string WindowTitle {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.windowTitle; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
    public int PopupCount {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.popupCount; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
    public global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, global::System.Windows.Rect>> Anchors {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.anchors; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
    public global::Microsoft.FSharp.Collections.FSharpList<string> MissingAnchors {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.missingAnchors; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
    public global::Microsoft.FSharp.Collections.FSharpList<string> Texts {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return this.texts; }
    }
    /// <summary>
    /// Stores each of the twelve arguments as given, with no checks on the counts, sizes or lists.
    /// DynamicDependency keeps the fields and properties reachable by reflection after trimming.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WindowCaptureResult))]
    public WindowCaptureResult(string @file, int pixelWidth, int pixelHeight, double scale, double deviceScale, double screenLeft, double screenTop, string windowTitle, int popupCount, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, global::System.Windows.Rect>> anchors, global::Microsoft.FSharp.Collections.FSharpList<string> missingAnchors, global::Microsoft.FSharp.Collections.FSharpList<string> texts) {
      this.file = @file;
      this.pixelWidth = pixelWidth;
      this.pixelHeight = pixelHeight;
      this.scale = scale;
      this.deviceScale = deviceScale;
      this.screenLeft = screenLeft;
      this.screenTop = screenTop;
      this.windowTitle = windowTitle;
      this.popupCount = popupCount;
      this.anchors = anchors;
      this.missingAnchors = missingAnchors;
      this.texts = texts;
    }
    /// <summary>
    /// Prints the record with FSharp.Core's %+A layout, naming each field and expanding all three
    /// lists.
    /// </summary>
    public override string ToString() {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<WindowCaptureResult,string>, global::Microsoft.FSharp.Core.Unit, string, string, WindowCaptureResult>("%+A")).Invoke(this);
    }
    /// <summary>
    /// The hash comes wholly from hashResult with the given comparer, and a null receiver hashes to
    /// 0.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
      return (object) this == null ? 0 : af.WindowCaptureComparers.hashResult(comp, this, null);
    }
    /// <summary>
    /// Uses FSharp.Core's GenericEqualityComparer, so the default hash and structural hashing go
    /// through the same method.
    /// </summary>
    public sealed override int GetHashCode() {
      return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Checks file, pixelWidth, pixelHeight and scale in that order and stops at the first
    /// mismatch; the rest goes to equalsResultWith with the caller's comparer. Because scale uses
    /// !=, a NaN scale on either side makes the records unequal.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.WindowCaptureResult obj, global::System.Collections.IEqualityComparer comp) {
      if ((object) this == null) {
        return (object) obj == null;
      }
      else if ((object) obj == null) {
        return false;
      }
      else if (!global::System.String.Equals(this.file, obj.file)) {
        return false;
      }
      else if (this.pixelWidth != obj.pixelWidth) {
        return false;
      }
      else if (this.pixelHeight != obj.pixelHeight) {
        return false;
      }
      else if (this.scale != obj.scale) {
        return false;
      }
      else {
        return af.WindowCaptureComparers.equalsResultWith(this, obj, comp, null);
      }
    }
    /// <summary>
    /// Uses as, so a null or foreign argument returns false rather than throwing.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
      global::Vallavan.Prism.WindowCaptureResult _this = this;
      global::Vallavan.Prism.WindowCaptureResult obj1 = obj as WindowCaptureResult;
      if (obj1 != null) {
        return _this.Equals(obj1, comp);
      }
      else {
        return false;
      }
    }
    /// <summary>
    /// The IEquatable path: file, both pixel sizes, then scale and deviceScale, each double either
    /// equal or NaN on both sides. Example: the same file at 800 by 600 with scale 1.0 on both
    /// sides and NaN deviceScale on both passes on to equalsResult, while deviceScale 1.0 against
    /// 1.25 returns false.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.WindowCaptureResult obj) {
      if ((object) this == null) {
        return (object) obj == null;
      }
      else if ((object) obj == null) {
        return false;
      }
      else if (!global::System.String.Equals(this.file, obj.file)) {
        return false;
      }
      else if (this.pixelWidth != obj.pixelWidth) {
        return false;
      }
      else if (this.pixelHeight != obj.pixelHeight) {
        return false;
      }
      else if (this.scale == obj.scale || (global::System.Double.IsNaN(this.scale) && global::System.Double.IsNaN(obj.scale))) {
        // deviceScale is tested only on this path, after scale has matched.
        if (this.deviceScale == obj.deviceScale || (global::System.Double.IsNaN(this.deviceScale) && global::System.Double.IsNaN(obj.deviceScale))) {
          return af.WindowCaptureComparers.equalsResult(this, obj, null);
        }
        else {
          return false;
        }
      }
      else {
        return false;
      }
    }
    /// <summary>
    /// Applies the typed Equals after an as cast, so a null or foreign argument yields false.
    /// </summary>
    public sealed override bool Equals(object obj) {
      global::Vallavan.Prism.WindowCaptureResult obj1 = obj as WindowCaptureResult;
      if (obj1 != null) {
        return this.Equals(obj1);
      }
      else {
        return false;
      }
    }
  }
}
