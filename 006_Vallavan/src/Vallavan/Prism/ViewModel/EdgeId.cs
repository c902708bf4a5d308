/*
 * An immutable value naming an edge by its source and target node ids. Equality and hashing use
 * both ids, and ordering is by source id first, then target id. ToString, which the debugger
 * display also uses, writes the pair as "source->target" in invariant culture. Any comparer passed
 * to the structural overloads is ignored, so all overloads agree.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType), DebuggerDisplay("{DebuggerDisplay}")]
public readonly struct EdgeId : System.IEquatable<EdgeId>, System.Collections.IStructuralEquatable, System.IComparable<EdgeId>, System.IComparable, System.Collections.IStructuralComparable
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly System.Int32 sourceId;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly System.Int32 targetId;
  [CompilationMapping(SourceConstructFlags.Field, 0)]
  public System.Int32 SourceId {[DebuggerNonUserCode] get { return this.sourceId; }}
  [CompilationMapping(SourceConstructFlags.Field, 1)]
  public System.Int32 TargetId {[DebuggerNonUserCode] get { return this.targetId; }}
  [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields |DynamicallyAccessedMemberTypes.NonPublicFields |DynamicallyAccessedMemberTypes.PublicProperties |DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.EdgeId))]
  public EdgeId(
    System.Int32 sourceId,
    System.Int32 targetId)
      {
      this.sourceId = sourceId;
      this.targetId = targetId;
      }
  /// <summary>
  /// (a &gt; b) - (a &lt; b) yields exactly -1, 0 or 1 without the overflow that a - b could hit.
  /// Example: (1,9) against (2,0) returns -1 from the sources alone, and the targets are never
  /// looked at.
  /// </summary>
  public System.Int32 CompareTo(global::Vallavan.Prism.ViewModel.EdgeId obj) {
        int num;
        int num2 = sourceId;
        int num3 = obj.sourceId;
        num = ((num2 > num3) ? 1 : 0) - ((num2 < num3) ? 1 : 0);
        if (num != 0) {
#pragma warning disable CS8603
          return num;
#pragma warning restore CS8603
        }

        num2 = targetId;
        num3 = obj.targetId;
        return ((num2 > num3) ? 1 : 0) - ((num2 < num3) ? 1 : 0);
  }
  public System.Int32 CompareTo(
    System.Object obj)
      {
      // Unboxing throws when obj is null or is not an EdgeId.
      return this.CompareTo((global::Vallavan.Prism.ViewModel.EdgeId)obj);
      }
  /// <summary>
  /// comp is unused; the ordering is the same as CompareTo(EdgeId).
  /// </summary>
  public System.Int32 CompareTo(
    System.Object obj,
    System.Collections.IComparer comp)
      {
      global::Vallavan.Prism.ViewModel.EdgeId obj2 = (global::Vallavan.Prism.ViewModel.EdgeId)obj;
      int num;
num = (this.sourceId > obj2.sourceId ? 1 : 0) - (this.sourceId < obj2.sourceId ? 1 : 0);
      if (num != 0)
        {
#pragma warning disable CS8603
          return num;
#pragma warning restore CS8603
        }
num = (this.targetId > obj2.targetId ? 1 : 0) - (this.targetId < obj2.targetId ? 1 : 0);
      return num;
      }
  /// <summary>
  /// comp is unused. The hash starts at 0 and folds in targetId, then sourceId, and wraps on
  /// overflow in the default unchecked context. Example: the first step gives -1640531527 +
  /// targetId, which then seeds the step for sourceId.
  /// </summary>
  public System.Int32 GetHashCode(
    System.Collections.IEqualityComparer comp)
      {
      int num = 0;
num = -1640531527 + (this.targetId + ((num << 6) + (num >> 2)));
num = -1640531527 + (this.sourceId + ((num << 6) + (num >> 2)));
      return num;
      }
  /// <summary>
  /// Both hash overloads run the same arithmetic, so equal ids hash equally whichever one a
  /// collection calls.
  /// </summary>
  public override Int32 GetHashCode() => GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  /// <summary>
  /// comp is unused; this matches Equals(EdgeId).
  /// </summary>
  public System.Boolean Equals(
    global::Vallavan.Prism.ViewModel.EdgeId obj,
    System.Collections.IEqualityComparer comp)
      {
      
    if (this.sourceId == obj.sourceId)
    {
      return this.targetId == obj.targetId;
    }
    else
    {
      return false;
    };
      }
  public System.Boolean Equals(
    System.Object obj,
    System.Collections.IEqualityComparer comp)
      {
      // A null or non-EdgeId argument gives false rather than throwing.
      if (obj is global::Vallavan.Prism.ViewModel.EdgeId)
        {
        global::Vallavan.Prism.ViewModel.EdgeId obj2 = (global::Vallavan.Prism.ViewModel.EdgeId)obj;
        bool b = this.Equals(obj2, comp);
        return b;
        }
      else
        {
        return false;
        }
      }
  public string DebuggerDisplay { get => ToString(); }
  /// <summary>Format an edge as a string</summary>
  public override string ToString() {
    {
      // EdgeId(3, 7) formats as "3->7"; invariant culture keeps the digits and minus sign the same
      // in every locale.
      return ((this.sourceId.ToString((string)null, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture)+"->")+targetId.ToString((string)null, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture));
    }
  }

  public System.Boolean Equals(global::Vallavan.Prism.ViewModel.EdgeId obj) {
        if (this.sourceId == obj.sourceId)
        {
          return this.targetId == obj.targetId;
        }
        else
        {
          return false;
        };
  }
  public override System.Boolean Equals(
    System.Object obj)
      {
      
    if (obj is global::Vallavan.Prism.ViewModel.EdgeId)
    {
    return this.Equals((global::Vallavan.Prism.ViewModel.EdgeId)obj);
    }
    else
    {
      return false;
    };
      }
}
