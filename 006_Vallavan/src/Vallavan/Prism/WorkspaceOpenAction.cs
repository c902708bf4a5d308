/*
 * Represents the action taken when a workspace opens, as one of two shared instances:
 * ShowSolutionView (tag 0) and NavigateToLastLocation (tag 1). The integer tag is the whole state,
 * and equality, hashing, ordering, Label and SerializedName all read it. TryParse accepts the
 * exact SerializedName strings and returns the matching shared instance, so a stored name
 * round-trips to the same value. Label gives human-readable wording, which is not what TryParse
 * accepts.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace Vallavan.Prism
{
  [global::System.Serializable, global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto), global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}"), global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType), global::Microsoft.FSharp.Core.RequireQualifiedAccess]
  public sealed class WorkspaceOpenAction : global::System.IEquatable<global::Vallavan.Prism.WorkspaceOpenAction>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Vallavan.Prism.WorkspaceOpenAction>, global::System.IComparable, global::System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Records the case tag; the static fields at the end build the two instances that the public
    /// properties return.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.WorkspaceOpenAction))]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal WorkspaceOpenAction(int _tag)
    {
      this._tag = _tag;
    }
    /// <summary>
    /// Case tag, 0 for ShowSolutionView and 1 for NavigateToLastLocation; it is readonly, so a
    /// value keeps its case for life.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Returns the shared instance instead of creating one, so repeated reads give the same
    /// reference.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Prism.WorkspaceOpenAction ShowSolutionView
    {
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      get
      {
        return global::Vallavan.Prism.WorkspaceOpenAction._unique_ShowSolutionView;
      }
    }
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsShowSolutionView
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.Tag == 0;
      }
    }
    /// <summary>
    /// Shared instance with tag 1; it sorts after ShowSolutionView.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Prism.WorkspaceOpenAction NavigateToLastLocation
    {
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      get
      {
        return global::Vallavan.Prism.WorkspaceOpenAction._unique_NavigateToLastLocation;
      }
    }
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsNavigateToLastLocation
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
    /// Text shown by the DebuggerDisplay attribute, produced by F# structured printing.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName, global::System.Diagnostics.DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.WorkspaceOpenAction, string>>((global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.WorkspaceOpenAction, string>, global::Microsoft.FSharp.Core.Unit, string, string>)new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.WorkspaceOpenAction, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// Uses F# structured printing with the %+A pattern; it does not read Label or SerializedName.
    /// </summary>
    public override string ToString()
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.WorkspaceOpenAction, string>>((global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.WorkspaceOpenAction, string>, global::Microsoft.FSharp.Core.Unit, string, string>)new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.WorkspaceOpenAction, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.WorkspaceOpenAction>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Compares tags only: equal tags give 0, otherwise a - b, so ShowSolutionView against
    /// NavigateToLastLocation gives 0 - 1 = -1. A null argument gives 1, so null ranks before any
    /// instance.
    /// </summary>
    public int CompareTo(global::Vallavan.Prism.WorkspaceOpenAction obj)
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
    /// The cast lets null through, which yields 1, while a value of another type throws
    /// InvalidCastException before any comparison.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((global::Vallavan.Prism.WorkspaceOpenAction)obj);
    }
    /// <summary>
    /// Same tag ordering as the typed overload; the comparer parameter is ignored because the tag
    /// is the only state to compare.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
      var other = (global::Vallavan.Prism.WorkspaceOpenAction)obj;
      if (this != null)
      {
        if ((global::Vallavan.Prism.WorkspaceOpenAction)obj != null)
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
        if ((global::Vallavan.Prism.WorkspaceOpenAction)obj != null)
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
    /// Returns the tag as the hash (0 or 1 for the shared instances), which is consistent with the
    /// tag-based Equals; comp is not used.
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
    /// Delegates to the structural overload with the F# generic equality comparer, so both hash
    /// paths agree.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Equal when both tags match; an instance never equals null.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.WorkspaceOpenAction obj, global::System.Collections.IEqualityComparer comp)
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
    /// A null or differently typed argument fails the type test and returns false rather than
    /// throwing.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
      if (obj is global::Vallavan.Prism.WorkspaceOpenAction)
      {
        return this.Equals((global::Vallavan.Prism.WorkspaceOpenAction)obj, comp);
      }
      else
      {
        return false;
      }
    }
    /// <summary>
    /// Ordinal, case-sensitive matching against the two SerializedName strings: "ShowSolutionView"
    /// and "NavigateToLastLocation" give ValueSome of the shared instance. Anything else, including
    /// null, empty text or different casing, gives ValueNone.
    /// </summary>
    public static global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.WorkspaceOpenAction> TryParse(string value)
    {
      if (!global::System.String.Equals(value, "ShowSolutionView"))
      {
        if (!global::System.String.Equals(value, "NavigateToLastLocation"))
        {
          return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.WorkspaceOpenAction>.ValueNone;
        }
        else
        {
          return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.WorkspaceOpenAction>.NewValueSome(global::Vallavan.Prism.WorkspaceOpenAction.NavigateToLastLocation);
        }
      }
      else
      {
        return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.WorkspaceOpenAction>.NewValueSome(global::Vallavan.Prism.WorkspaceOpenAction.ShowSolutionView);
      }
    }
    /// <summary>
    /// Tag 1 reads "Go to most recent navigation" and every other tag "Show solution view"; this
    /// wording is for display and TryParse does not accept it.
    /// </summary>
    public string Label
    {
      get
      {
        return this.Tag == 1 ? "Go to most recent navigation" : "Show solution view";
      }
    }
    /// <summary>
    /// Stored name: tag 1 gives "NavigateToLastLocation" and any other tag "ShowSolutionView". Both
    /// strings are exactly those TryParse recognises, so renaming one requires changing the other.
    /// </summary>
    public string SerializedName
    {
      get
      {
        return this.Tag == 1 ? "NavigateToLastLocation" : "ShowSolutionView";
      }
    }
    /// <summary>
    /// Typed equality used by IEquatable-based lookups; it compares tags with the same null rules
    /// as the structural overload.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.WorkspaceOpenAction obj)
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
    /// Returns false for null or for any object that is not a WorkspaceOpenAction, and otherwise
    /// defers to the tag comparison.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      if (obj is global::Vallavan.Prism.WorkspaceOpenAction)
      {
        return this.Equals((global::Vallavan.Prism.WorkspaceOpenAction)obj);
      }
      else
      {
        return false;
      }
    }
    /// <summary>
    /// Built once during type initialisation; ShowSolutionView returns this instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.WorkspaceOpenAction _unique_ShowSolutionView = new global::Vallavan.Prism.WorkspaceOpenAction(0);
    /// <summary>
    /// The tag-1 instance returned by NavigateToLastLocation and by TryParse for its serialized
    /// name.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.WorkspaceOpenAction _unique_NavigateToLastLocation = new global::Vallavan.Prism.WorkspaceOpenAction(1);
  }
}
