/*
 * ProcedureAccess is a closed choice of four access levels: Public, Internal, Protected and Local.
 * An integer tag from 0 to 3 tells them apart. Each case is one shared static instance, returned
 * by a static property, and an Is property tests the tag for each case. Ordering, equality and
 * hashing all rest on that tag alone, so the cases sort in declaration order.
 */
namespace Vallavan.Prism.ViewModel;

[global::System.Serializable]
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
[global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public sealed class ProcedureAccess : global::System.IEquatable<ProcedureAccess>, global::System.Collections.IStructuralEquatable, global::System.IComparable<ProcedureAccess>, global::System.IComparable, global::System.Collections.IStructuralComparable
{
  /// <summary>
  /// The only state. The shown cases use 0 for Public, 1 for Internal, 2 for Protected and 3 for
  /// Local, and all comparison, equality and hashing read this value.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly int _tag;

  /// <summary>
  /// Internal, so only code in this assembly can create instances. Equality compares tags rather
  /// than references, so an instance built here with tag 2 equals Protected.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.ProcedureAccess))]
  [global::System.Diagnostics.DebuggerNonUserCode]
  internal ProcedureAccess(int _tag)
  {
    this._tag = _tag;
  }

  /// <summary>
  /// One shared instance per case. Every read of Public returns this same object.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal static readonly global::Vallavan.Prism.ViewModel.ProcedureAccess _unique_Public = new global::Vallavan.Prism.ViewModel.ProcedureAccess(0);
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public static global::Vallavan.Prism.ViewModel.ProcedureAccess Public
  {
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return global::Vallavan.Prism.ViewModel.ProcedureAccess._unique_Public;
    }
  }

  /// <summary>
  /// Tests the tag rather than the reference, so it also holds for any separately built instance
  /// that carries tag 0.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsPublic
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this.Tag == 0;
    }
  }

  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal static readonly global::Vallavan.Prism.ViewModel.ProcedureAccess _unique_Internal = new global::Vallavan.Prism.ViewModel.ProcedureAccess(1);
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public static global::Vallavan.Prism.ViewModel.ProcedureAccess Internal
  {
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return global::Vallavan.Prism.ViewModel.ProcedureAccess._unique_Internal;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsInternal
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this.Tag == 1;
    }
  }

  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal static readonly global::Vallavan.Prism.ViewModel.ProcedureAccess _unique_Protected = new global::Vallavan.Prism.ViewModel.ProcedureAccess(2);
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public static global::Vallavan.Prism.ViewModel.ProcedureAccess Protected
  {
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return global::Vallavan.Prism.ViewModel.ProcedureAccess._unique_Protected;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsProtected
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this.Tag == 2;
    }
  }

  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal static readonly global::Vallavan.Prism.ViewModel.ProcedureAccess _unique_Local = new global::Vallavan.Prism.ViewModel.ProcedureAccess(3);
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public static global::Vallavan.Prism.ViewModel.ProcedureAccess Local
  {
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return global::Vallavan.Prism.ViewModel.ProcedureAccess._unique_Local;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsLocal
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this.Tag == 3;
    }
  }

  /// <summary>
  /// Public view of the tag. It is read by the Is properties and gives the case's position in the
  /// sort order.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public int Tag
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this._tag;
    }
  }

  /// <summary>
  /// Supplies the debugger display text named in the DebuggerDisplay attribute, using the F#
  /// "%+0.8A" structured format.
  /// </summary>
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Diagnostics.DebuggerNonUserCode]
  internal global::System.Object __DebugDisplay()
  {
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ProcedureAccess, global::System.String>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ProcedureAccess, global::System.String>, global::Microsoft.FSharp.Core.Unit, global::System.String, global::System.String, global::System.String>("%+0.8A")).Invoke(this);
  }
  /// <summary>
  /// Formats with the F# "%+A" structured printer, which prints the case name.
  /// </summary>
  public override global::System.String ToString()
  {
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ProcedureAccess, global::System.String>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ProcedureAccess, global::System.String>, global::Microsoft.FSharp.Core.Unit, global::System.String, global::System.String, global::Vallavan.Prism.ViewModel.ProcedureAccess>("%+A")).Invoke(this);
  }
  /// <summary>
  /// Sorts by tag, so Public comes before Internal, then Protected, then Local. A null instance
  /// sorts first, and two nulls compare as equal.
  /// </summary>
  public int CompareTo(global::Vallavan.Prism.ViewModel.ProcedureAccess obj)
  {
    if ((object)this != null)
    {
      if ((object)obj != null)
      {
        int thisTag = this._tag;
        int otherTag = obj._tag;
        if (thisTag == otherTag)
        {
          return 0;
        }
        else
        {
          // Returns the tag difference, not just the sign. For example, Public (0) against Local
          // (3) returns 0 - 3 = -3, and Local against Internal returns 3 - 1 = 2.
          return thisTag - otherTag;
        }
      }
      else
      {
        // A non-null instance compared with null returns 1.
        return 1;
      }
    }
    else
      if ((object)obj != null)
    {
      return -1;
    }
    else
    {
      return 0;
    }
  }
  /// <summary>
  /// Casts and delegates to the typed overload. An argument of another type throws
  /// InvalidCastException, and null yields 1.
  /// </summary>
  public int CompareTo(global::System.Object obj)
  {
    return this.CompareTo((global::Vallavan.Prism.ViewModel.ProcedureAccess)obj);
  }
  /// <summary>
  /// The ordering depends only on the tags, so the comparer passed in has no effect on the result.
  /// </summary>
  public int CompareTo(global::System.Object obj, global::System.Collections.IComparer comp)
  {
    global::Vallavan.Prism.ViewModel.ProcedureAccess _obj = ((global::Vallavan.Prism.ViewModel.ProcedureAccess)(obj));
    if ((object)this != null)
    {
      if ((global::Vallavan.Prism.ViewModel.ProcedureAccess)obj != null)
      {
        int thisTag = this._tag;
        int otherTag = _obj._tag;
        if (thisTag == otherTag)
        {
          return 0;
        }
        else
        {
          return thisTag - otherTag;
        }
      }
      else
      {
        return 1;
      }
    }
    else
      if ((global::Vallavan.Prism.ViewModel.ProcedureAccess)obj != null)
    {
      return -1;
    }
    else
    {
      return 0;
    }
  }
  /// <summary>
  /// The hash is the tag itself, giving 0 to 3 for the shown cases. Equal tags always give equal
  /// hashes, which keeps it consistent with Equals.
  /// </summary>
  public int GetHashCode(global::System.Collections.IEqualityComparer comp)
  {
    if ((object)this != null)
    {
      return this._tag;
    }
    else
    {
      return 0;
    }
  }
  public sealed override int GetHashCode()
  {
    return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  /// <summary>
  /// Two instances are equal exactly when their tags match. The comparer passed in is not used.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.ViewModel.ProcedureAccess obj, global::System.Collections.IEqualityComparer comp)
  {
    if ((object)this != null)
    {
      if ((object)obj != null)
      {
        int thisTag = this._tag;
        int otherTag = obj._tag;
        return thisTag == otherTag;
      }
      else
      {
        return false;
      }
    }
    else
    {
      return (object)obj == null;
    }
  }
  /// <summary>
  /// An argument that is not a ProcedureAccess, null included, gives false.
  /// </summary>
  public bool Equals(global::System.Object obj, global::System.Collections.IEqualityComparer comp)
  {
    global::Vallavan.Prism.ViewModel.ProcedureAccess _this = this;
    global::Vallavan.Prism.ViewModel.ProcedureAccess _objTyped = (obj as global::Vallavan.Prism.ViewModel.ProcedureAccess);
    if ((object)_objTyped != null)
    {
      return _this.Equals(_objTyped, comp);
    }
    else
    {
      return false;
    }
  }
  /// <summary>
  /// Compares tags, so the result does not depend on whether both sides are the same shared
  /// instance.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.ViewModel.ProcedureAccess obj)
  {
    if ((object)this != null)
    {
      if ((object)obj != null)
      {
        int thisTag = this._tag;
        int otherTag = obj._tag;
        return thisTag == otherTag;
      }
      else
      {
        return false;
      }
    }
    else
    {
      return (object)obj == null;
    }
  }
  /// <summary>
  /// Casts with "as", so a mismatched or null argument returns false instead of throwing.
  /// </summary>
  public sealed override bool Equals(global::System.Object obj)
  {
    global::Vallavan.Prism.ViewModel.ProcedureAccess _objTyped = (obj as global::Vallavan.Prism.ViewModel.ProcedureAccess);
    if ((object)_objTyped != null)
    {
      return this.Equals(_objTyped);
    }
    else
    {
      return false;
    }
  }
}
