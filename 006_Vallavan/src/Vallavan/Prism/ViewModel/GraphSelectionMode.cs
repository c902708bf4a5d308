/*
 * A closed choice among three selection modes: Origin, SearchExpression and ShortestPath, with
 * tags 0, 1 and 2. Each case is one cached instance, handed out by its static property. Equality,
 * hashing and ordering look only at _tag, so cases order by tag: Origin, then SearchExpression,
 * then ShortestPath. The constructor is internal, so code outside the assembly can reach the cases
 * only through the static properties. Text for ToString and the debugger comes from F# %A
 * formatting.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
namespace Vallavan.Prism.ViewModel;

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[CompilationMapping(SourceConstructFlags.SumType)]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[RequireQualifiedAccess]
public sealed class GraphSelectionMode : System.IEquatable<GraphSelectionMode>, System.Collections.IStructuralEquatable, System.IComparable<GraphSelectionMode>, System.IComparable, System.Collections.IStructuralComparable
{
  /// <summary>
  /// The tag is the only state, and it is what every comparison, hash and Is* test reads.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly int _tag;
  /// <summary>
  /// These instances are built once during static initialisation, so each case property returns the
  /// same object on every call.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly GraphSelectionMode _unique_Origin = new GraphSelectionMode(0);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly GraphSelectionMode _unique_SearchExpression = new GraphSelectionMode(1);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly GraphSelectionMode _unique_ShortestPath = new GraphSelectionMode(2);
  [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields |DynamicallyAccessedMemberTypes.NonPublicFields |DynamicallyAccessedMemberTypes.PublicNestedTypes |DynamicallyAccessedMemberTypes.NonPublicNestedTypes |DynamicallyAccessedMemberTypes.PublicProperties |DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(GraphSelectionMode))]
  [DebuggerNonUserCode]
  internal GraphSelectionMode(int _tag) {
    this._tag = _tag;
  }
[DebuggerNonUserCode][DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static GraphSelectionMode Origin{ [CompilationMapping(SourceConstructFlags.UnionCase, 0)] [DebuggerNonUserCode] get { return _unique_Origin; } }
[DebuggerNonUserCode][DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsOrigin{ [DebuggerNonUserCode] get{ return (Tag==0); } }
[DebuggerNonUserCode][DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static GraphSelectionMode SearchExpression{ [CompilationMapping(SourceConstructFlags.UnionCase, 1)] [DebuggerNonUserCode] get { return _unique_SearchExpression; } }
[DebuggerNonUserCode][DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsSearchExpression{ [DebuggerNonUserCode] get{ return (Tag==1); } }
[DebuggerNonUserCode][DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static GraphSelectionMode ShortestPath{ [CompilationMapping(SourceConstructFlags.UnionCase, 2)] [DebuggerNonUserCode] get { return _unique_ShortestPath; } }
[DebuggerNonUserCode][DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsShortestPath{ [DebuggerNonUserCode] get{ return (Tag==2); } }
[DebuggerNonUserCode][DebuggerBrowsable(DebuggerBrowsableState.Never)]
public int Tag{ [DebuggerNonUserCode] get { return _tag; } }
[SpecialName] [DebuggerNonUserCode]
internal object __DebugDisplay() {
  
  // The nq in the DebuggerDisplay attribute shows this text without quotes.
  return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.GraphSelectionMode, System.String>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.GraphSelectionMode, System.String>, Unit, System.String, System.String>("%+0.8A")).Invoke(this);
}
public override string ToString() {
  // ToString uses F# %+A structured formatting. CompareTo, declared on the same line, puts a null
  // argument before any case, so it returns 1 for one.
  return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.GraphSelectionMode, System.String>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.GraphSelectionMode, System.String>, Unit, System.String, System.String, Vallavan.Prism.ViewModel.GraphSelectionMode>("%+A")).Invoke(this);}  public int CompareTo(global::Vallavan.Prism.ViewModel.GraphSelectionMode obj) {
         
    if (this is null) {
      return obj is null ? 0 : -1;
    }
    else if(obj is null) {
      return 1;
    }
    else {
      var c = _tag;
      var un = obj._tag;
      // The result is the raw tag difference and is not clamped: ShortestPath against Origin gives
      // 2 - 0 = 2, so callers should test only the sign.
      return c == un ? 0 : c - un;
    }
  }
/// <summary>
/// The cast throws for a non-GraphSelectionMode argument; a null argument passes the cast and
/// yields 1.
/// </summary>
public System.Int32 CompareTo(System.Object obj){ return this.CompareTo((global::Vallavan.Prism.ViewModel.GraphSelectionMode) obj); }
/// <summary>
/// comp is unused; the ordering is the same as CompareTo(GraphSelectionMode).
/// </summary>
public System.Int32 CompareTo(System.Object obj, System.Collections.IComparer comp){
        var obj2 = (global::Vallavan.Prism.ViewModel.GraphSelectionMode)obj;
    if (this is null) {
      return obj2 is null ? 0 : -1;
    }
    else if(obj2 is null) {
      return 1;
    }
    else {
      var c = _tag;
      var un = obj2._tag;
    return c == un ? 0 : c - un;
    }
}
  public int GetHashCode(System.Collections.IEqualityComparer comp) {
    // The hash is the tag itself, so the three cases hash to 0, 1 and 2.
    return this is null ? 0 : _tag;
    }
public sealed override int GetHashCode() =>GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
/// <summary>
/// comp is unused; two values are equal exactly when their tags match.
/// </summary>
public System.Boolean Equals(global::Vallavan.Prism.ViewModel.GraphSelectionMode obj, System.Collections.IEqualityComparer comp){
        
    if (this is null) {
      return obj is null;
    }
    else if(obj is null) {
      return false;
    }
    else {
      var c = _tag;
      var un = obj._tag;
      return c == un;
    }
  }
public System.Boolean Equals(System.Object obj, System.Collections.IEqualityComparer comp){
      // An argument that is null or of another type returns false.
      if(obj is global::Vallavan.Prism.ViewModel.GraphSelectionMode) {
        var self = this;
        global::Vallavan.Prism.ViewModel.GraphSelectionMode obj2 = (global::Vallavan.Prism.ViewModel.GraphSelectionMode)obj;bool b = self.Equals(obj2, comp); return b; }
      else
        {return false;}
}
  public System.Boolean Equals(global::Vallavan.Prism.ViewModel.GraphSelectionMode obj) {
   if (this is null) {
     return obj is null;
   }
   else if(obj is null) {
     return false;
   }
   else {
     var c = _tag;
     var un = obj._tag;
     return c == un;
   }
  }
public sealed override System.Boolean Equals(System.Object obj) {
       
     // The pattern fails for null, so Equals(null) is false.
     if (obj is GraphSelectionMode obj1) { 
       var self = this; 
       return self.Equals(obj1); 
     } else {
       return false;
     }
   }
}
