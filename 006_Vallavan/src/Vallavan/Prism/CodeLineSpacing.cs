/*
 * Represents a code line spacing choice as exactly two shared instances, Compact and Standard,
 * each identified by an integer tag (0 and 1). That tag drives every comparison, hash and text
 * mapping. Callers get values through the static properties or through TryParse, which turns the
 * SerializedName text back into the same instance. All lists both values in tag order. LineHeight
 * converts a font size into a line height that steps up with the font size for Compact and stays
 * fixed for Standard.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace Vallavan.Prism
{
  [global::System.Serializable, global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto), global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}"), global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType), global::Microsoft.FSharp.Core.RequireQualifiedAccess]
  public sealed class CodeLineSpacing : global::System.IEquatable<global::Vallavan.Prism.CodeLineSpacing>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Vallavan.Prism.CodeLineSpacing>, global::System.IComparable, global::System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Stores the case tag; the two static fields at the end create the instances this type builds
    /// itself, tag 0 for Compact and tag 1 for Standard.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.CodeLineSpacing))]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal CodeLineSpacing(int _tag)
    {
      this._tag = _tag;
    }
    /// <summary>
    /// Case tag read by Tag, IsCompact, IsStandard, Label, LineHeight and all equality, hash and
    /// ordering members; it is readonly, so an instance never changes case.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Returns the shared Compact instance rather than allocating one, so every read gives the same
    /// reference.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Prism.CodeLineSpacing Compact
    {
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      get
      {
        return global::Vallavan.Prism.CodeLineSpacing._unique_Compact;
      }
    }
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsCompact
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.Tag == 0;
      }
    }
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Prism.CodeLineSpacing Standard
    {
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      get
      {
        return global::Vallavan.Prism.CodeLineSpacing._unique_Standard;
      }
    }
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsStandard
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.Tag == 1;
      }
    }
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public int Tag
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._tag;
      }
    }
    /// <summary>
    /// Supplies the text the DebuggerDisplay attribute shows, formatting this value with F#
    /// structured printing.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName, global::System.Diagnostics.DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CodeLineSpacing, string>>((global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CodeLineSpacing, string>, global::Microsoft.FSharp.Core.Unit, string, string>)new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CodeLineSpacing, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// Formats this value with F# structured printing using the %+A pattern; it does not read Label
    /// or SerializedName.
    /// </summary>
    public override string ToString()
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CodeLineSpacing, string>>((global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CodeLineSpacing, string>, global::Microsoft.FSharp.Core.Unit, string, string>)new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CodeLineSpacing, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.CodeLineSpacing>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Orders by tag alone: equal tags give 0, otherwise the difference a - b, so Compact (0)
    /// against Standard (1) yields -1 and the reverse yields 1. A null argument gives 1, placing
    /// null before any instance.
    /// </summary>
    public int CompareTo(global::Vallavan.Prism.CodeLineSpacing obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          var a = this._tag;
          var b = obj._tag;
          if (a == b)
          {
            return 0;
          }
          else
          {
            // For the two shared instances the tags are 0 and 1, so this difference is -1 or 1.
            return a - b;
          }
        }
        else
        {
          return 1;
        }
      }
      else
      {
        if (obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }
    }
    /// <summary>
    /// Casts before delegating, so a null argument compares as above (result 1), while an object of
    /// another type throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((global::Vallavan.Prism.CodeLineSpacing)obj);
    }
    /// <summary>
    /// Same ordering as the typed CompareTo; the supplied comparer is not consulted because the tag
    /// is the only state.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
      var other = (global::Vallavan.Prism.CodeLineSpacing)obj;
      if (this != null)
      {
        if ((global::Vallavan.Prism.CodeLineSpacing)obj != null)
        {
          var a = this._tag;
          var b = other._tag;
          if (a == b)
          {
            return 0;
          }
          else
          {
            return a - b;
          }
        }
        else
        {
          return 1;
        }
      }
      else
      {
        if ((global::Vallavan.Prism.CodeLineSpacing)obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }
    }
    /// <summary>
    /// The hash is the tag itself, 0 for Compact and 1 for Standard, which matches Equals since
    /// that also compares only tags; the comparer argument is unused.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
      if (this != null)
      {
        return this._tag;
      }
      else
      {
        return 0;
      }
    }
    /// <summary>
    /// Routes through the structural overload with the F# generic equality comparer, giving the
    /// same tag-valued hash.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Two values are equal exactly when their tags match; a null argument is unequal to any
    /// instance.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.CodeLineSpacing obj, global::System.Collections.IEqualityComparer comp)
    {
      if (this != null)
      {
        if (obj != null)
        {
          var a = this._tag;
          var b = obj._tag;
          return a == b;
        }
        else
        {
          return false;
        }
      }
      else
      {
        return obj == null;
      }
    }
    /// <summary>
    /// The type test fails for null and for other types, so both return false instead of throwing.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
      if (obj is global::Vallavan.Prism.CodeLineSpacing)
      {
        return this.Equals((global::Vallavan.Prism.CodeLineSpacing)obj, comp);
      }
      else
      {
        return false;
      }
    }
    /// <summary>
    /// Builds a new two-element list on each read, Compact first and then Standard, which is also
    /// ascending CompareTo order.
    /// </summary>
    public static global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.CodeLineSpacing> All
    {
      get
      {
        return global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.CodeLineSpacing>.Cons(global::Vallavan.Prism.CodeLineSpacing.Compact, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.CodeLineSpacing>.Cons(global::Vallavan.Prism.CodeLineSpacing.Standard, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.CodeLineSpacing>.Empty));
      }
    }
    /// <summary>
    /// Matches with String.Equals, an ordinal, case-sensitive comparison, so "Compact" and
    /// "Standard" map to their shared instances while "compact", null or any other text give
    /// ValueNone. The accepted strings are the SerializedName values, so passing SerializedName to
    /// TryParse returns the same instance.
    /// </summary>
    public static global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.CodeLineSpacing> TryParse(string value)
    {
      if (!global::System.String.Equals(value, "Compact"))
      {
        if (!global::System.String.Equals(value, "Standard"))
        {
          return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.CodeLineSpacing>.ValueNone;
        }
        else
        {
          return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.CodeLineSpacing>.NewValueSome(global::Vallavan.Prism.CodeLineSpacing.Standard);
        }
      }
      else
      {
        return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.CodeLineSpacing>.NewValueSome(global::Vallavan.Prism.CodeLineSpacing.Compact);
      }
    }
    /// <summary>
    /// Display text; tag 0 reads "Compact" and every other tag "Standard", the same strings
    /// SerializedName returns.
    /// </summary>
    public string Label
    {
      get
      {
        return this.Tag == 0 ? "Compact" : "Standard";
      }
    }
    /// <summary>
    /// Text form that TryParse accepts back; both must change together if a spelling changes.
    /// </summary>
    public string SerializedName
    {
      get
      {
        return this.Tag == 0 ? "Compact" : "Standard";
      }
    }
    /// <summary>
    /// For Compact the thresholds are inclusive and checked in ascending order: a font size of 11
    /// or 11.1 gives 18, 12 gives 19, 13 gives 20, and 14 or anything above 13.1 gives 21. A NaN
    /// size fails every comparison and so also gives 21, and sizes at or below zero give 18.
    /// Standard returns 25 for every font size.
    /// </summary>
    public double LineHeight(double fontSize)
    {
      if (this.Tag == 0)
      {
        if (fontSize <= 11.1d)
        {
          return 18.0d;
        }
        else
        {
          if (fontSize <= 12.1d)
          {
            return 19.0d;
          }
          else
          {
            if (fontSize <= 13.1d)
            {
              return 20.0d;
            }
            else
            {
              return 21.0d;
            }
          }
        }
      }
      else
      {
        return 25.0d;
      }
    }
    /// <summary>
    /// Same tag test as the structural Equals overload, used by IEquatable-based callers such as
    /// EqualityComparer.Default.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.CodeLineSpacing obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          var a = this._tag;
          var b = obj._tag;
          return a == b;
        }
        else
        {
          return false;
        }
      }
      else
      {
        return obj == null;
      }
    }
    /// <summary>
    /// Arguments that are not a CodeLineSpacing, including null, return false; otherwise the tag
    /// comparison decides.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      if (obj is global::Vallavan.Prism.CodeLineSpacing)
      {
        return this.Equals((global::Vallavan.Prism.CodeLineSpacing)obj);
      }
      else
      {
        return false;
      }
    }
    /// <summary>
    /// Created once when the type initialises; Compact returns this instance and All lists it
    /// first.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.CodeLineSpacing _unique_Compact = new global::Vallavan.Prism.CodeLineSpacing(0);
    /// <summary>
    /// Shared Standard instance with tag 1, returned by Standard and placed second in All.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.CodeLineSpacing _unique_Standard = new global::Vallavan.Prism.CodeLineSpacing(1);
  }
}
