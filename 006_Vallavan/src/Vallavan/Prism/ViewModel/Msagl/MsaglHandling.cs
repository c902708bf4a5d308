/*
 * Defines two closed choice types for configuring graph layout: MsaglLayoutKind, four payload-free
 * cases each backed by one shared instance with tags 0 to 3, and EdgeRoutingChoice, which either
 * wraps an MSAGL EdgeRoutingMode or is the payload-free SmoothCurves case. Both types compare,
 * hash and test equality by value: first by case tag, then, for the Msagl case, by the wrapped
 * mode's integer value. Outside this assembly, values are reached through the static case
 * properties and NewMsagl, since the constructors are internal. Tag and the Is* properties let
 * callers branch on the case, and ToString and the debugger display format values with F#
 * structured printing.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Core.Routing;
namespace Vallavan.Prism.ViewModel.Msagl
{[Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
[Microsoft.FSharp.Core.RequireQualifiedAccess]
public sealed class MsaglLayoutKind:IEquatable<MsaglLayoutKind>,IStructuralEquatable,IComparable<MsaglLayoutKind>,IComparable,IStructuralComparable
{[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly int _tag;
/// <summary>
/// Stores the case number; the four shared instances below are built with tags 0 through 3, and
/// Tag, the Is* properties, equality, hashing and ordering all read this field.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.DynamicDependency((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes)2016,typeof(MsaglLayoutKind))]
[global::System.Diagnostics.DebuggerNonUserCode]
internal MsaglLayoutKind(int _tag)
{this._tag=_tag;}[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
internal static readonly MsaglLayoutKind _unique_LargeGraph=new MsaglLayoutKind(0);
/// <summary>
/// Returns the shared LargeGraph instance (tag 0), so every request yields the same object and two
/// LargeGraph values obtained this way are also reference-equal.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public static MsaglLayoutKind LargeGraph{[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase,0)]
[global::System.Diagnostics.DebuggerNonUserCode]
get
{return _unique_LargeGraph;}}
/// <summary>
/// True exactly when Tag is 0; the Is* properties test the tag rather than the object reference.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public bool IsLargeGraph{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return Tag==0;}}[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
internal static readonly MsaglLayoutKind _unique_Mds=new MsaglLayoutKind(1);
/// <summary>
/// Mds is case 1; ordering follows tag numbers, so Mds sorts after LargeGraph and before
/// FastIncremental.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public static MsaglLayoutKind Mds{[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase,1)]
[global::System.Diagnostics.DebuggerNonUserCode]
get
{return _unique_Mds;}}
/// <summary>
/// Tag test for case 1, the value passed when _unique_Mds is built.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public bool IsMds{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return Tag==1;}}[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
internal static readonly MsaglLayoutKind _unique_FastIncremental=new MsaglLayoutKind(2);
/// <summary>
/// FastIncremental is case 2; CompareTo subtracts tags, so FastIncremental against LargeGraph gives
/// 2 - 0 = 2.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public static MsaglLayoutKind FastIncremental{[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase,2)]
[global::System.Diagnostics.DebuggerNonUserCode]
get
{return _unique_FastIncremental;}}
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public bool IsFastIncremental{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return Tag==2;}}[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
internal static readonly MsaglLayoutKind _unique_Layered=new MsaglLayoutKind(3);
/// <summary>
/// Layered is case 3, the highest tag, so it sorts last among the four cases.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public static MsaglLayoutKind Layered{[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase,3)]
[global::System.Diagnostics.DebuggerNonUserCode]
get
{return _unique_Layered;}}
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public bool IsLayered{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return Tag==3;}}
/// <summary>
/// Backs the DebuggerDisplay attribute on the class, so the debugger's value column shows this
/// instance through F# structured formatting with the %+0.8A pattern.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
internal object __DebugDisplay(){return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<MsaglLayoutKind,string>>((PrintfFormat<FSharpFunc<MsaglLayoutKind,String>,Unit,String,String>)new PrintfFormat<FSharpFunc<MsaglLayoutKind,String>,Unit,String,String,String>("%+0.8A")).Invoke(this);}
/// <summary>
/// Tag exposes the case number and ToString uses F# %+A formatting. CompareTo orders by tag
/// difference, so only the sign is meaningful: Layered against Mds returns 3 - 1 = 2. A null
/// argument sorts below any value (result 1). The object overloads cast directly, so a
/// non-MsaglLayoutKind argument throws InvalidCastException, and the IComparer argument is not
/// consulted.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public int Tag{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return _tag;}}public override string ToString(){return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<MsaglLayoutKind,string>>((PrintfFormat<FSharpFunc<MsaglLayoutKind,String>,Unit,String,String>)new PrintfFormat<FSharpFunc<MsaglLayoutKind,String>,Unit,String,String,MsaglLayoutKind>("%+A")).Invoke(this);}public int CompareTo(MsaglLayoutKind obj)
{if(this!=null)
{if(obj!=null)
{int tag1=_tag;int tag2=obj._tag;if(tag1==tag2)
{return 0;}else 
{return tag1-tag2;}}else 
{return 1;}}
else 
{if(obj!=null)
{return -1;}
else 
{return 0;}}}public int CompareTo(object obj)
{return CompareTo((MsaglLayoutKind)obj);}public int CompareTo(object obj,IComparer comp)
{MsaglLayoutKind obj2=(MsaglLayoutKind)obj;if(this!=null)
{if(obj2!=null)
{int tag1=_tag;int tag2=obj2._tag;if(tag1==tag2)
{return 0;}else 
{return tag1-tag2;}}else 
{return 1;}}
else 
{if(obj2!=null)
{return -1;}
else 
{return 0;}}}
/// <summary>
/// The hash is the tag itself, 0 to 3, which stays consistent with Equals since that also looks
/// only at the tag; the comparer is not used.
/// </summary>
public int GetHashCode(IEqualityComparer comp)
{if(this!=null)
{return _tag;}
else 
{return 0;}}
/// <summary>
/// Routes the plain override through the comparer overload with F#'s generic equality comparer, so
/// both give the same hash.
/// </summary>
public sealed override int GetHashCode(){return GetHashCode(LanguagePrimitives.GenericEqualityComparer);}
/// <summary>
/// Two values are equal when their tags match, and a value never equals null. The object overload
/// below returns false for anything that is not an MsaglLayoutKind instead of throwing.
/// </summary>
public bool Equals(MsaglLayoutKind obj,IEqualityComparer comp)
{if(this!=null)
{if(obj!=null)
{int tag1=_tag;int tag2=obj._tag;return tag1==tag2;}else 
{return false;}}
else 
{return obj==null;}}public bool Equals(object obj,IEqualityComparer comp)
{MsaglLayoutKind obj2=obj as MsaglLayoutKind;if(obj2!=null)
{MsaglLayoutKind obj3=this;MsaglLayoutKind other=obj2;return obj3.Equals(other,comp);}
else 
{return false;}}
/// <summary>
/// Same tag test as the comparer overload, used by IEquatable-based callers such as generic
/// collections.
/// </summary>
public bool Equals(MsaglLayoutKind obj)
{if(this!=null)
{if(obj!=null)
{int tag1=_tag;int tag2=obj._tag;return tag1==tag2;}else 
{return false;}}
else 
{return obj==null;}}
/// <summary>
/// Uses an as-cast, so null or an object of another type yields false.
/// </summary>
public sealed override bool Equals(object obj)
{MsaglLayoutKind obj2=obj as MsaglLayoutKind;if(obj2!=null)
{return Equals(obj2);}
else 
{return false;}}}[Serializable]
[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
[StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
public abstract class EdgeRoutingChoice:IEquatable<EdgeRoutingChoice>,IStructuralEquatable,IComparable<EdgeRoutingChoice>,IComparable,IStructuralComparable
{[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly EdgeRoutingChoice _unique_SmoothCurves=new _SmoothCurves();
/// <summary>
/// The internal constructor limits cases, for outside callers, to the nested Msagl and
/// _SmoothCurves classes. NewMsagl allocates a fresh Msagl on each call, so two Msagl values with
/// the same mode are distinct objects that still compare equal through Equals.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.DynamicDependency((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes)2016,typeof(EdgeRoutingChoice))]
[global::System.Diagnostics.DebuggerNonUserCode]
internal EdgeRoutingChoice(){}[global::System.Diagnostics.DebuggerNonUserCode]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase,0)]
public static EdgeRoutingChoice NewMsagl(EdgeRoutingMode item){return new Msagl(item);}
/// <summary>
/// Case detection throughout this class uses runtime type tests against Msagl and _SmoothCurves, so
/// these two nested classes are the cases the members below recognise.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public bool IsMsagl{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return (this is Msagl);}}[Serializable]
[global::System.Diagnostics.DebuggerTypeProxy(typeof(MsaglDebugTypeProxy))]
[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
public class Msagl:EdgeRoutingChoice
{[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly EdgeRoutingMode item;[global::System.Diagnostics.CodeAnalysis.DynamicDependency((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes)1632,typeof(EdgeRoutingChoice))]
[global::System.Diagnostics.DebuggerNonUserCode]
internal Msagl(EdgeRoutingMode item)
{this.item=item;}
/// <summary>
/// The routing mode is fixed at construction; Equals compares it with == and CompareTo by its
/// integer value.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field,0,0)]
public EdgeRoutingMode Item{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return item;}}}[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public static EdgeRoutingChoice SmoothCurves{[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase,1)]
[global::System.Diagnostics.DebuggerNonUserCode]
get
{return _unique_SmoothCurves;}}
/// <summary>
/// A type test against _SmoothCurves, so it agrees with Tag returning 1.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public bool IsSmoothCurves{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return (this is _SmoothCurves);}}
/// <summary>
/// Payload-free case with no fields, so all its instances behave identically in equality, hashing
/// and ordering.
/// </summary>
[Serializable]
[global::System.Diagnostics.DebuggerTypeProxy(typeof(SmoothCurvesDebugTypeProxy))]
[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
internal class _SmoothCurves:EdgeRoutingChoice
{[global::System.Diagnostics.CodeAnalysis.DynamicDependency((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes)1632,typeof(EdgeRoutingChoice))]
[global::System.Diagnostics.DebuggerNonUserCode]
internal _SmoothCurves(){}}
/// <summary>
/// Tag is derived from the runtime type rather than stored: 1 for _SmoothCurves, 0 otherwise, which
/// is the Msagl case.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public int Tag{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return (this is _SmoothCurves)?1:0;}}
/// <summary>
/// CompareTo orders first by tag, so any Msagl value sorts before SmoothCurves (0 - 1 = -1). Two
/// Msagl values then compare their modes as integers and return only -1, 0 or 1: modes valued 2 and
/// 5 give 0 - 1 = -1. Two SmoothCurves values return 0, and a non-null value sorts above null. The
/// object overloads cast directly and throw InvalidCastException on other types; the IComparer
/// overload ignores the comparer.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
internal object __DebugDisplay(){return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<EdgeRoutingChoice,string>>((PrintfFormat<FSharpFunc<EdgeRoutingChoice,String>,Unit,String,String>)new PrintfFormat<FSharpFunc<EdgeRoutingChoice,String>,Unit,String,String,String>("%+0.8A")).Invoke(this);}public override string ToString(){return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<EdgeRoutingChoice,string>>((PrintfFormat<FSharpFunc<EdgeRoutingChoice,String>,Unit,String,String>)new PrintfFormat<FSharpFunc<EdgeRoutingChoice,String>,Unit,String,String,EdgeRoutingChoice>("%+A")).Invoke(this);}public int CompareTo(EdgeRoutingChoice obj)
{if(this!=null)
{if(obj!=null)
{int num1=this is _SmoothCurves?1:0;int num2=obj is _SmoothCurves?1:0;if(num1==num2)
{if(this is Msagl)
{Msagl msagl=(Msagl)this;Msagl msagl2=(Msagl)obj;EdgeRoutingMode item=msagl.item;EdgeRoutingMode item2=msagl2.item;return((int)item>(int)item2?1:0)-((int)item<(int)item2?1:0);}return 0;}return num1-num2;}else 
{return 1;}}
else 
{if(obj!=null)
{return -1;}
else 
{return 0;}}}public int CompareTo(object obj)
{return CompareTo((EdgeRoutingChoice)obj);}public int CompareTo(object obj,IComparer comp)
{EdgeRoutingChoice obj2=(EdgeRoutingChoice)obj;if(this!=null)
{if(obj2!=null)
{int num1=this is _SmoothCurves?1:0;int num2=obj2 is _SmoothCurves?1:0;if(num1==num2)
{if(this is Msagl)
{Msagl msagl=(Msagl)this;Msagl msagl2=(Msagl)obj2;EdgeRoutingMode item=msagl.item;EdgeRoutingMode item2=msagl2.item;return((int)item>(int)item2?1:0)-((int)item<(int)item2?1:0);}return 0;}return num1-num2;}else 
{return 1;}}
else 
{if(obj2!=null)
{return -1;}
else 
{return 0;}}}
/// <summary>
/// An Msagl value hashes to the constant -1640531527 plus the mode's integer value, because num is
/// zero when shifted: a mode valued 3 hashes to -1640531524. SmoothCurves hashes to 1, and the
/// comparer argument is ignored.
/// </summary>
public int GetHashCode(IEqualityComparer comp)
{if(this!=null)
{int num=0;Msagl msagl;if(this is Msagl)
{msagl=(Msagl)this;EdgeRoutingMode item2=msagl.item;num=0;num=-1640531527+((int)item2+((num<<6)+(num>>2)));return num;}return(this is _SmoothCurves)?1:0;}
else 
{return 0;}}
/// <summary>
/// The plain override delegates with F#'s generic equality comparer so both hash paths agree.
/// </summary>
public sealed override int GetHashCode(){return GetHashCode(LanguagePrimitives.GenericEqualityComparer);}
/// <summary>
/// Values are equal when the tags match and, for Msagl, the wrapped modes are ==; two SmoothCurves
/// values are always equal. The object overload returns false for arguments that are not
/// EdgeRoutingChoice.
/// </summary>
public bool Equals(EdgeRoutingChoice obj,IEqualityComparer comp)
{if(this!=null)
{if(obj!=null)
{int num1=this is _SmoothCurves?1:0;int num2=obj is _SmoothCurves?1:0;if(num1==num2)
{if(this is Msagl)
{Msagl msagl=(Msagl)this;Msagl msagl2=(Msagl)obj;EdgeRoutingMode item=msagl.item;EdgeRoutingMode item2=msagl2.item;return(item==item2);}return true;}else 
{return false;}}else 
{return false;}}
else 
{return obj==null;}}public bool Equals(object obj,IEqualityComparer comp)
{EdgeRoutingChoice obj2=obj as EdgeRoutingChoice;if(obj2!=null)
{EdgeRoutingChoice obj3=this;EdgeRoutingChoice other=obj2;return obj3.Equals(other,comp);}
else 
{return false;}}
/// <summary>
/// Mirrors the comparer overload without a comparer; it serves IEquatable-based collections and
/// Equals(object) below.
/// </summary>
public bool Equals(EdgeRoutingChoice obj)
{if(this!=null)
{if(obj!=null)
{int num1=this is _SmoothCurves?1:0;int num2=obj is _SmoothCurves?1:0;if(num1==num2)
{if(this is Msagl)
{Msagl msagl=(Msagl)this;Msagl msagl2=(Msagl)obj;EdgeRoutingMode item=msagl.item;EdgeRoutingMode item2=msagl2.item;return(item==item2);}return true;}else 
{return false;}}else 
{return false;}}
else 
{return obj==null;}}
/// <summary>
/// The as-cast means null or any other type yields false rather than an exception.
/// </summary>
public sealed override bool Equals(object obj)
{EdgeRoutingChoice obj2=obj as EdgeRoutingChoice;if(obj2!=null)
{return Equals(obj2);}
else 
{return false;}}
/// <summary>
/// Debugger proxy for Msagl values, named by the DebuggerTypeProxy attribute on that class, so the
/// watch window shows the Item property rather than the hidden field.
/// </summary>
internal class MsaglDebugTypeProxy
{[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal Msagl _obj;[global::System.Diagnostics.CodeAnalysis.DynamicDependency((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes)1632,typeof(EdgeRoutingChoice))]
[global::System.Diagnostics.DebuggerNonUserCode]
public MsaglDebugTypeProxy(Msagl obj){_obj=obj;}
/// <summary>
/// Reads the wrapped routing mode straight from the internal field of the Msagl instance.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field,0,0)]
public EdgeRoutingMode Item{[global::System.Diagnostics.DebuggerNonUserCode]
get
{return _obj.item;}}}
/// <summary>
/// Proxy for SmoothCurves; it exposes no members because that case carries no data.
/// </summary>
internal class SmoothCurvesDebugTypeProxy
{[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal _SmoothCurves _obj;[global::System.Diagnostics.CodeAnalysis.DynamicDependency((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes)1632,typeof(EdgeRoutingChoice))]
[global::System.Diagnostics.DebuggerNonUserCode]
public SmoothCurvesDebugTypeProxy(_SmoothCurves obj){_obj=obj;}}
}
}
