/*
 * An immutable record pairing an MSAGL drawing graph with the sets of visible node ids and visible
 * EdgeIds, plus the hidesIn and hidesOut sets of node ids. Equality and hashing are structural
 * over all five fields. The F# sets compare and hash by their contents, while the graph uses
 * whatever equality its own type defines. [NoComparison] rules out ordering, so snapshots can
 * serve as dictionary keys but not as members of an F# set or sorted collection. ToString prints
 * every field through F# %A formatting.
 */
using System;
using System.Collections.Generic;
using Microsoft.Msagl.Drawing;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace Vallavan.Prism.ViewModel;

[Serializable]
[NoComparison]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class ProceduralMsaglShapshot : System.IEquatable<ProceduralMsaglShapshot>, System.Collections.IStructuralEquatable
{
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Microsoft.Msagl.Drawing.Graph graph;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Microsoft.FSharp.Collections.FSharpSet<System.Int32> visibleNodes;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.EdgeId> visibleEdges;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Microsoft.FSharp.Collections.FSharpSet<System.Int32> hidesIn;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Microsoft.FSharp.Collections.FSharpSet<System.Int32> hidesOut;
  [CompilationMapping(SourceConstructFlags.Field, 0)]
  public Microsoft.Msagl.Drawing.Graph Graph {[System.Diagnostics.DebuggerNonUserCode] get { return this.graph; }}
  [CompilationMapping(SourceConstructFlags.Field, 1)]
  public Microsoft.FSharp.Collections.FSharpSet<System.Int32> VisibleNodes {[System.Diagnostics.DebuggerNonUserCode] get { return this.visibleNodes; }}
  [CompilationMapping(SourceConstructFlags.Field, 2)]
  public Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.EdgeId> VisibleEdges {[System.Diagnostics.DebuggerNonUserCode] get { return this.visibleEdges; }}
  [CompilationMapping(SourceConstructFlags.Field, 3)]
  public Microsoft.FSharp.Collections.FSharpSet<System.Int32> HidesIn {[System.Diagnostics.DebuggerNonUserCode] get { return this.hidesIn; }}
  [CompilationMapping(SourceConstructFlags.Field, 4)]
  public Microsoft.FSharp.Collections.FSharpSet<System.Int32> HidesOut {[System.Diagnostics.DebuggerNonUserCode] get { return this.hidesOut; }}
  /// <summary>
  /// No argument is checked; null values are stored as given.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Vallavan.Prism.ViewModel.ProceduralMsaglShapshot))]
  public ProceduralMsaglShapshot(
    Microsoft.Msagl.Drawing.Graph graph,
    Microsoft.FSharp.Collections.FSharpSet<System.Int32> visibleNodes,
    Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.EdgeId> visibleEdges,
    Microsoft.FSharp.Collections.FSharpSet<System.Int32> hidesIn,
    Microsoft.FSharp.Collections.FSharpSet<System.Int32> hidesOut)
      {
      this.graph = graph;
      this.visibleNodes = visibleNodes;
      this.visibleEdges = visibleEdges;
      this.hidesIn = hidesIn;
      this.hidesOut = hidesOut;
      }
  public override string ToString() {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ProceduralMsaglShapshot, System.String>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ProceduralMsaglShapshot, System.String>, Unit, System.String, System.String, Vallavan.Prism.ViewModel.ProceduralMsaglShapshot>("%+A")).Invoke(this);
  }
  /// <summary>
  /// The fields are folded in reverse of declaration order, from hidesOut to graph, each step being
  /// -1640531527 + (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2)). Two snapshots with equal set
  /// contents and equal graphs therefore hash the same.
  /// </summary>
  public int GetHashCode(
    System.Collections.IEqualityComparer comp)
      {
      if (this is null)
        return 0;
      
      {
      int num = 0;
num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<System.Int32>>(comp, this.hidesOut) + ((num << 6) + (num >> 2)));
num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<System.Int32>>(comp, this.hidesIn) + ((num << 6) + (num >> 2)));
num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.EdgeId>>(comp, this.visibleEdges) + ((num << 6) + (num >> 2)));
num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<System.Int32>>(comp, this.visibleNodes) + ((num << 6) + (num >> 2)));
num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.Msagl.Drawing.Graph>(comp, graph) + ((num << 6) + (num >> 2)));
      return num;
      }
  }
  public sealed override int GetHashCode() => GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  /// <summary>
  /// Fields are compared in declaration order, starting with the graph, and the first mismatch
  /// returns false without comparing the rest.
  /// </summary>
  public bool Equals(
    global::Vallavan.Prism.ViewModel.ProceduralMsaglShapshot obj,
    System.Collections.IEqualityComparer comp)
      {
      
    if (this is null) {
      return obj is null;
    }
    else if(obj is null) {
      return false;
    }
    else if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.Msagl.Drawing.Graph>(comp, this.graph, obj.graph))
    {
      if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<System.Int32>>(comp, this.visibleNodes, obj.visibleNodes))
      {
        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<Vallavan.Prism.ViewModel.EdgeId>>(comp, this.visibleEdges, obj.visibleEdges))
        {
          if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<System.Int32>>(comp, this.hidesIn, obj.hidesIn))
          {
            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<System.Int32>>(comp, this.hidesOut, obj.hidesOut);
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return false;
      }
    }
    else
    {
      return false;
    };
      }
  public bool Equals(
    System.Object obj,
    System.Collections.IEqualityComparer comp)
      {
      // A null or differently typed argument gives false.
      if (obj is global::Vallavan.Prism.ViewModel.ProceduralMsaglShapshot)
        {
        global::Vallavan.Prism.ViewModel.ProceduralMsaglShapshot obj2 = (global::Vallavan.Prism.ViewModel.ProceduralMsaglShapshot)obj;
        bool b = this.Equals(obj2, comp);
        return b;
        }
      else
        {
        return false;
        }
      }
  public bool Equals(
    global::Vallavan.Prism.ViewModel.ProceduralMsaglShapshot obj) {
     if (this is null) {
       return obj is null;
     }
     else if(obj is null) {
       return false;
     }
     else if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.Msagl.Drawing.Graph>(this.graph, obj.graph))
     {
       if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpSet<System.Int32>>(this.visibleNodes, obj.visibleNodes))
       {
         if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpSet<Vallavan.Prism.ViewModel.EdgeId>>(this.visibleEdges, obj.visibleEdges))
         {
           if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpSet<System.Int32>>(this.hidesIn, obj.hidesIn))
           {
             return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpSet<System.Int32>>(this.hidesOut, obj.hidesOut);
           }
           else
           {
             return false;
           }
         }
         else
         {
           return false;
         }
       }
       else
       {
         return false;
       }
     }
     else
     {
       return false;
     };
   }
  public sealed override bool Equals(object obj) {
       
     if (obj is ProceduralMsaglShapshot obj1) { 
       return this.Equals(obj1); 
     } else {
       return false;
     }
   }
}
