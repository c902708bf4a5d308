/*
 * Defines the outline's filter settings record, helpers that turn the tree's visibility closures
 * into collection-view filters, a typed struct over ObservableTreeNode, and a two-case recursion
 * choice. OutlineFilterState and RecursionChoice are immutable values with structural equality,
 * ordering and hashing, so they can be used as keys or compared to detect a change.
 * TreeNodeView<TData> holds only a node reference, and every instance member reads or writes that
 * node, so handles made from the same node, including Cast results, share all of its state.
 * Children, VisibleChildren and ChildrenView wrap nodes lazily as they are enumerated, and Items
 * copies the node's children view each time its async runs.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.NativeInterop;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Tree;


[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed partial class OutlineFilterState : IEquatable<OutlineFilterState>, IStructuralEquatable, IComparable<OutlineFilterState>, IComparable, IStructuralComparable
    {
    /// <summary>
    /// These four fields are the record's whole state: equality, hashing and CompareTo all use
    /// exactly these, and CompareTo takes them in declaration order, from hidden to
    /// extensionChangesOnly.
    /// </summary>
    internal readonly Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.OutlineFilterType> hidden;
    internal readonly Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.ProcedureAccess> access;
    internal readonly global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode obsolete;
    internal readonly bool extensionChangesOnly;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.OutlineFilterType> Hidden { [DebuggerNonUserCode] get{
      return this.hidden;} }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.ProcedureAccess> Access { [DebuggerNonUserCode] get{
      return this.access;} }

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode Obsolete { [DebuggerNonUserCode] get{
      return this.obsolete;} }

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public bool ExtensionChangesOnly { [DebuggerNonUserCode] get{
      return this.extensionChangesOnly;} }

    /// <summary>
    /// Stores the arguments as given, with no checks or copying.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.OutlineFilterState))]
    public OutlineFilterState(Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.OutlineFilterType> hidden, Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.ProcedureAccess> access, global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode obsolete, bool extensionChangesOnly)
      {
      this.hidden = hidden;
      this.access = access;
      this.obsolete = obsolete;
      this.extensionChangesOnly = extensionChangesOnly;
      }

    /// <summary>
    /// The F# %+A format prints the record with its field names and values.
    /// </summary>
    public override string ToString()
      {
      return ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.OutlineFilterState,string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.OutlineFilterState,string>,global::Microsoft.FSharp.Core.Unit,string,string,global::Vallavan.Prism.ViewModel.OutlineFilterState>("%+A")).Invoke(this);
      }

    /// <summary>
    /// Orders lexicographically, so the first field that differs decides. For example, with equal
    /// hidden and access sets and obsolete modes 1 and 2, num3 = 0 - 1 = -1, and this state sorts
    /// first without extensionChangesOnly being looked at. A null argument sorts after nothing, so
    /// the result is 1.
    /// </summary>
    public int CompareTo(global::Vallavan.Prism.ViewModel.OutlineFilterState obj)
      {
      if (this!=null)
        {
        if (!((object)obj!=null))
          {
          return 1;
          }
        else
          {
          // The sets are compared with F#'s generic comparer, so the result follows the sets' own
          // structural order.
          int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.OutlineFilterType>>(LanguagePrimitives.GenericComparer, this.hidden, obj.hidden);

          if (num<0)
            {
            return num;
            }
          else if (num>0)
            {
            return num;
            }
          else
            {
            int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.ProcedureAccess>>(LanguagePrimitives.GenericComparer, this.access, obj.access);

            if (num2<0)
              {
              return num2;
              }
            else if (num2>0)
              {
              return num2;
              }
            else
              {
              // The two booleans subtract to -1, 0 or 1, which avoids the overflow that
              // subtracting the raw enum values could cause.
              int num3 = (((int)this.obsolete>(int)obj.obsolete)?1:0)-(((int)this.obsolete<(int)obj.obsolete)?1:0);

              if (num3<0)
                {
                return num3;
                }
              else if (num3>0)
                {
                return num3;
                }
              else
                {
                bool x = this.extensionChangesOnly;
                bool y = obj.extensionChangesOnly;

                // false sorts before true: this false and obj true gives 0 - 1 = -1.
                return (x?1:0)-(y?1:0);
                }
              }
            }
          }
        }
      else if (obj!=null)
        {
        return -1;
        }
      else
        {
        return 0;
        }
      }

    /// <summary>
    /// The cast throws InvalidCastException for an argument of another type; null passes through
    /// and yields 1.
    /// </summary>
    public int CompareTo(object obj)
      {
      return this.CompareTo((global::Vallavan.Prism.ViewModel.OutlineFilterState)obj);
      }

    /// <summary>
    /// Uses the same field order as CompareTo(OutlineFilterState), but the sets are compared with
    /// the caller's comparer, as IStructuralComparable expects.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp)
      {
      global::Vallavan.Prism.ViewModel.OutlineFilterState obj2 = (global::Vallavan.Prism.ViewModel.OutlineFilterState)obj;

      if (this!=null)
        {
        if (!((object)((global::Vallavan.Prism.ViewModel.OutlineFilterState)obj)!=null))
          {
          return 1;
          }
        else
          {
          int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.OutlineFilterType>>(comp, this.hidden, obj2.hidden);

          if (num<0)
            {
            return num;
            }
          else if (num>0)
            {
            return num;
            }
          else
            {
            int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.ProcedureAccess>>(comp, this.access, obj2.access);

            if (num2<0)
              {
              return num2;
              }
            else if (num2>0)
              {
              return num2;
              }
            else
              {
              int num3 = (((int)this.obsolete>(int)obj2.obsolete)?1:0)-(((int)this.obsolete<(int)obj2.obsolete)?1:0);

              if (num3<0)
                {
                return num3;
                }
              else if (num3>0)
                {
                return num3;
                }
              else
                {
                bool x = this.extensionChangesOnly;
                bool y = obj2.extensionChangesOnly;

                return (x?1:0)-(y?1:0);
                }
              }
            }
          }
        }
      else if (!((object)((global::Vallavan.Prism.ViewModel.OutlineFilterState)obj)!=null))
        {
        return 0;
        }
      else
        {
        return -1;
        }
      }

    /// <summary>
    /// Folds the fields from last to first. Each step shifts the running value (num&lt;&lt;6 plus
    /// num&gt;&gt;2), then adds the field's hash and a fixed constant, so field order affects the
    /// result. For example, with extensionChangesOnly true, the first step gives -1640531527 + 1.
    /// Every field that Equals checks goes in, so equal states hash equally.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
      if (this!=null)
        {
        int num = 0;
        num = -1640531527+((this.extensionChangesOnly?1:0)+((num<<6)+(num>>2)));
        num = -1640531527+((int)this.obsolete+((num<<6)+(num>>2)));
        num = -1640531527+((LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.ProcedureAccess>>(comp, this.access))+((num<<6)+(num>>2)));
        num = -1640531527+((LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.OutlineFilterType>>(comp, this.hidden))+((num<<6)+(num>>2)));
        return num;
        }
      else
        {
        return 0;
        }
      }

    /// <summary>
    /// Hashes the set fields with F#'s generic equality comparer.
    /// </summary>
    public override sealed int GetHashCode()
      {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

    /// <summary>
    /// Two states are equal when both sets match under comp and the enum and flag are identical. A
    /// null argument is unequal.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.ViewModel.OutlineFilterState obj, System.Collections.IEqualityComparer comp)
      {
      if (this!=null)
        {
        if (!((object)obj!=null))
          {
          return false;
          }
        else
          {
          return ((LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.OutlineFilterType>>(comp, this.hidden, obj.hidden))&&(LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.ProcedureAccess>>(comp, this.access, obj.access)))&&((this.obsolete==obj.obsolete)&&(this.extensionChangesOnly==obj.extensionChangesOnly));

          }
        }
      else if (!((object)obj!=null))
        {
        return!((object)obj!=null);
        }
      else
        {
        return false;
        }
      }

    /// <summary>
    /// Any object that is not an OutlineFilterState, null included, is unequal.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
      {
      global::Vallavan.Prism.ViewModel.OutlineFilterState outlineFilterState = this;
      global::Vallavan.Prism.ViewModel.OutlineFilterState outlineFilterState2 = obj as OutlineFilterState;

      if (!((object)outlineFilterState2!=null))
        {
        return false;
        }
      else
        {
        return outlineFilterState.Equals(outlineFilterState2, comp);
        }
      }

    /// <summary>
    /// Checks the same fields as the comparer overload, but the sets use F#'s ER generic equality
    /// instead of a supplied comparer. IEquatable and Equals(object) reach this overload.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.ViewModel.OutlineFilterState obj)
      {
      if (this!=null)
        {
        if (!((object)obj!=null))
          {
          return false;
          }
        else
          {
          return ((LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.OutlineFilterType>>(this.hidden, obj.hidden))&&(LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Prism.ViewModel.ProcedureAccess>>(this.access, obj.access)))&&((this.obsolete==obj.obsolete)&&(this.extensionChangesOnly==obj.extensionChangesOnly));
          }
        }
      else if (!((object)obj!=null))
        {
        return!((object)obj!=null);
        }
      else
        {
        return false;
        }
      }

    /// <summary>
    /// The as test makes null or any other type give false before any field is compared.
    /// </summary>
    public override sealed bool Equals(object obj)
      {
      global::Vallavan.Prism.ViewModel.OutlineFilterState outlineFilterState = obj as OutlineFilterState;

      if (outlineFilterState!=null)
        {
        return this.Equals(outlineFilterState);
        }
      else
        {
        return false;
        }
      }
    }

/// <summary>
/// Static helpers that adapt the ObservableTreeNodeClosures visibility checks for T into object
/// predicates used for collection-view filtering.
/// </summary>
[Serializable]
[Sealed]
[AbstractClass]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public static class VisibilityView<T>
{
    /// <summary>
    /// Each read builds a new Predicate&lt;object&gt; through FilterPredicate.Of from the shared
    /// IsVisibleFilter closure instance.
    /// </summary>
    public static System.Predicate<object> IsVisibleFilter 
    { 
        get 
        { 
            return FilterPredicate.Of<T>(
                ObservableTreeNodeClosures.IsVisibleFilter<T>.Instance); 
        } 
    }

    /// <summary>
    /// Wraps xs in a ListCollectionView&lt;T,C&gt; whose Filter is built from the
    /// WhereVisibleFilter closure. C must implement both IList&lt;T&gt; and non-generic IList.
    /// </summary>
    public static ListCollectionView<T,C> WhereVisible<C>(
        C xs) where C : System.Collections.Generic.IList<T>,System.Collections.IList
    {
        ListCollectionView<T,C> a = 
            new ListCollectionView<T,C>(xs);
        
        a.Filter = FilterPredicate.Of<T>(
            ObservableTreeNodeClosures.WhereVisibleFilter<T>.Instance);
        
        return a;
    }
}

/// <summary>
/// A thin typed handle on an ObservableTreeNode. Copies of the struct share the node, so a flag set
/// through one copy shows in all of them. default(TreeNodeView&lt;TData&gt;) holds a null node, and
/// any member that reads the node then throws NullReferenceException.
/// </summary>
[Serializable]
[NoComparison]
[NoEquality]
[Struct]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public readonly struct TreeNodeView<TData> where TData : class 
{
    internal readonly ObservableTreeNode node;

    public TreeNodeView(ObservableTreeNode node)
    { this.node = node; }

    /// <summary>
    /// Makes a handle on a new node.
    /// </summary>
    public static TreeNodeView<TData> Create()
    {
        ObservableTreeNode record = 
            new ObservableTreeNode();
        
        return new TreeNodeView<TData>(record);
    }

    /// <summary>
    /// The struct holds a reference, so setting Data on the local copy writes to the same node the
    /// returned copy points at.
    /// </summary>
    public static TreeNodeView<TData> OfData(TData data)
    {
        TreeNodeView<TData> NewTreeNodeView = TreeNodeView<TData>.Create();

        NewTreeNodeView.Data = data;
        return NewTreeNodeView;
    }

    public ObservableTreeNode Node
    { get { return this.node; } }

    /// <summary>
    /// Returns node.Data when it is a TData and null otherwise. A null result therefore cannot tell
    /// a missing value from a value of another type; HasData can.
    /// </summary>
    public TData Data 
    { 
        get
        { 
            object value = this.node.Data;

            if (LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<TData>(value)) 
            { 
                TData item = (TData)value; 
                return item;
            } 
            else
            { return default(TData); }
        } 

        // Writes straight to the node and replaces whatever object was there, whatever its type.
        set
        { this.node.Data = value; }
    }

    public FSharpValueOption<TData> TryData
        => TypeOperations.tryCastAs<TData>(this.node.Data);

    /// <summary>
    /// Uses the same type test as the Data getter, so a null or wrongly typed Data gives false.
    /// </summary>
    public bool HasData
        {
        get
          {
          object value = this.node.Data;
          return LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<TData>(value);
          }
        }

    /// <summary>
    /// Reinterprets the same node under another data type without any check. Data on the result
    /// returns null if the stored object is not a TData2.
    /// </summary>
    public TreeNodeView<TData2> Cast<TData2>() where TData2 : class 
        => new TreeNodeView<TData2>(this.node);

    /// <summary>
    /// A null Parent, which marks a root node, gives ValueNone; otherwise the result is a fresh
    /// handle on the parent.
    /// </summary>
    public FSharpValueOption<TreeNodeView<TData>> Parent
      {
        get
          {
          ObservableTreeNode node = this.node.Parent;
          return (object)node==null?FSharpValueOption<TreeNodeView<TData>>.ValueNone:FSharpValueOption<TreeNodeView<TData>>.NewValueSome(new TreeNodeView<TData>(node));
          }
        }

    /// <summary>
    /// Seq.map is lazy, so nodes are wrapped only as the result is enumerated, and each enumeration
    /// reads the live Children collection again.
    /// </summary>
    public IEnumerable<TreeNodeView<TData>> Children
        {
        get
          {
          ReadOnlyObservableCollection<ObservableTreeNode> readOnlyObservableCollection = this.node.Children;
          return SeqModule.Map<ObservableTreeNode,TreeNodeView<TData>>(FSharpFunc<ObservableTreeNode,TreeNodeView<TData>>.FromConverter(child => new TreeNodeView<TData>(child)), readOnlyObservableCollection);
          }
        }

    /// <summary>
    /// Works like Children but first keeps only the nodes that the IsVisibleNode closure accepts.
    /// The filter runs at enumeration time, not when the property is read.
    /// </summary>
    public IEnumerable<TreeNodeView<TData>> VisibleChildren
        {
        get
          {
          ReadOnlyObservableCollection<ObservableTreeNode> readOnlyObservableCollection = this.node.Children;
          return SeqModule.Map<ObservableTreeNode,TreeNodeView<TData>>(FSharpFunc<ObservableTreeNode,TreeNodeView<TData>>.FromConverter(child => new TreeNodeView<TData>(child)), SeqModule.Filter<ObservableTreeNode>(ObservableTreeNodeClosures.IsVisibleNode.Instance, readOnlyObservableCollection));
          }
        }

    /// <summary>
    /// Enumerates the node's ChildrenView and casts each item to ObservableTreeNode. An item of
    /// another type throws InvalidCastException when it is reached.
    /// </summary>
    public IEnumerable<TreeNodeView<TData>> ChildrenView
        {
        get
          {
          ListCollectionView childrenView = this.node.ChildrenView;
          return SeqModule.Map<ObservableTreeNode,TreeNodeView<TData>>(FSharpFunc<ObservableTreeNode,TreeNodeView<TData>>.FromConverter(child => new TreeNodeView<TData>(child)), SeqModule.Cast<ObservableTreeNode>(childrenView));
          }
        }

    /// <summary>
    /// Passes the child's underlying node to ObservableTreeNode.AddChild.
    /// </summary>
    public void AddChild(TreeNodeView<TData> child)
    { this.node.AddChild(child.node); }

    /// <summary>
    /// Counts the whole Children collection; ChildrenViewCount is read from the node instead.
    /// </summary>
    public int ChildrenCount 
        => this.node.Children.Count;

    public int ChildrenViewCount 
        => this.node.ChildrenViewCount;

    /// <summary>
    /// The flag properties here hold no state of their own; each get and set goes straight to the
    /// node.
    /// </summary>
    public bool IsAccepted 
    { 
        get
        { return node.IsAccepted; } 

        set
        { node.IsAccepted = value; }
    }

    public bool IsPinned 
    { 
        get
        { return node.IsPinned; } 

        set
        { node.IsPinned = value; }
    }

    public bool IsVisible 
    { 
        get
        { return node.IsVisible; } 

        set
        { node.IsVisible = value; }
    }

    public bool IsExpanded 
    { 
        get
        { return node.IsExpanded; } 

        set
        { node.IsExpanded = value; }
    }

    public bool IsSelected 
    { 
        get
        { return node.IsSelected; } 

        set
        { node.IsSelected = value; }
    }

    /// <summary>
    /// Makes the node's children view (the visible children, as ChildrenViewSetup sorts and filters
    /// them) if it is not made yet, so Items gives what a window bound to the node shows.
    /// </summary>
    public void EnsureOperation() => _ = this.node.ChildrenView;

    /// <summary>The children the node's view shows, in its order, given when the async runs.</summary>
    public Lazy<FSharpAsync<System.Collections.Immutable.ImmutableArray<TreeNodeView<TData>>>> Items
    {
        get
        {
            // Copied to a local because a lambda in a struct member cannot capture this. The
            // lambdas then hold the node reference rather than a copy of the struct.
            ObservableTreeNode node = this.node;
            // Lazy caches only the async object. Because of Delay, ChildrenView is read and the
            // array is built each time that async runs, so a later run sees later changes. Each
            // read of Items makes a new Lazy.
            return new Lazy<FSharpAsync<System.Collections.Immutable.ImmutableArray<TreeNodeView<TData>>>>(() =>
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<global::Microsoft.FSharp.Core.Unit, FSharpAsync<System.Collections.Immutable.ImmutableArray<TreeNodeView<TData>>>>.FromConverter(_ =>
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Return(System.Collections.Immutable.ImmutableArray.CreateRange(
                        node.ChildrenView.Cast<ObservableTreeNode>().Select(child => new TreeNodeView<TData>(child)))))));
        }
    }

    /// <summary>
    /// Passes the action and this node to ObservableTreeNodeModule.IterateNode, which does all the
    /// traversal.
    /// </summary>
    public void TracePathData<T>(
        FSharpFunc<TreeNodeView<TData>,global::Microsoft.FSharp.Core.Unit> action)
    {
        ObservableTreeNodeModule.IterateNode<TData>(action, this.node);
    }

    /// <summary>
    /// Maps the value option onto ObservableTreeNode.UnsafeSetParent: ValueNone becomes null, and
    /// ValueSome becomes the wrapped node.
    /// </summary>
    public void UnsafeSetParent(
        FSharpValueOption<TreeNodeView<TData>> value)
    {
        if (value.IsNone)
        {
            this.node.UnsafeSetParent(null);
        }
        else
        {
            TreeNodeView<TData> item = value.Value;
            this.node.UnsafeSetParent(item.node);
        }
    }
}

/// <summary>
/// A two-case choice stored as an int tag, with Recurse as 0 and Stop as 1. Equality, hashing and
/// ordering use only the tag, so any two values with the same case are interchangeable.
/// </summary>
[Serializable]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
[Struct]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public struct RecursionChoice : IEquatable<RecursionChoice>, IStructuralEquatable, IComparable<RecursionChoice>, IComparable, IStructuralComparable
    {
    internal readonly int _tag;
    [DebuggerNonUserCode]
    public static global::Vallavan.Prism.ViewModel.RecursionChoice Recurse { [DebuggerNonUserCode] [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get{
      return new global::Vallavan.Prism.ViewModel.RecursionChoice(0);} }

    [DebuggerNonUserCode]
    public bool IsRecurse { [DebuggerNonUserCode] get{
      return this._tag==0;} }

    [DebuggerNonUserCode]
    public static global::Vallavan.Prism.ViewModel.RecursionChoice Stop { [DebuggerNonUserCode] [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get{
      return new global::Vallavan.Prism.ViewModel.RecursionChoice(1);} }

    [DebuggerNonUserCode]
    public bool IsStop { [DebuggerNonUserCode] get{
      return this._tag==1;} }

    /// <summary>
    /// The constructor is internal, so code outside the assembly gets values only through Recurse
    /// and Stop. default(RecursionChoice) has tag 0 and therefore equals Recurse.
    /// </summary>
    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.RecursionChoice))]
    internal RecursionChoice(int _tag)
      {
      this._tag = _tag;
      }

    [DebuggerNonUserCode]
    public int Tag { [DebuggerNonUserCode] get{
      return this._tag;} }

    /// <summary>
    /// Backs the DebuggerDisplay attribute and formats the value with F#'s structured %A printing.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
      {
      return ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.RecursionChoice, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.RecursionChoice, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

    public override string ToString()
      {
      return ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.RecursionChoice, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.RecursionChoice, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.ViewModel.RecursionChoice>("%+A")).Invoke(this);
      }

    /// <summary>
    /// Orders by tag difference: Recurse.CompareTo(Stop) is 0 - 1 = -1, so Recurse sorts first.
    /// With tags of 0 and 1 only, the subtraction cannot overflow.
    /// </summary>
    public int CompareTo(global::Vallavan.Prism.ViewModel.RecursionChoice obj)
      {
      return this._tag==obj._tag ? 0 : this._tag-obj._tag;
      }

    /// <summary>
    /// Unboxing throws NullReferenceException for null and InvalidCastException for an object of
    /// another type.
    /// </summary>
    public int CompareTo(object obj)
      {
      return this.CompareTo((global::Vallavan.Prism.ViewModel.RecursionChoice)obj);
      }

    public int CompareTo(object obj, System.Collections.IComparer comp)
      {
      global::Vallavan.Prism.ViewModel.RecursionChoice recursionChoice = (RecursionChoice)obj;
      return this._tag==recursionChoice._tag ? 0 : this._tag-recursionChoice._tag;
      }

    /// <summary>
    /// The hash is the tag itself, 0 or 1, and comp plays no part.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
      return this._tag;
      }

    public override int GetHashCode()
      {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

    public bool Equals(global::Vallavan.Prism.ViewModel.RecursionChoice obj, System.Collections.IEqualityComparer comp)
      {
      return this._tag==obj._tag;
      }

    /// <summary>
    /// An object that is not a RecursionChoice, null included, is unequal rather than causing an
    /// exception.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
      {
      if (obj is global::Vallavan.Prism.ViewModel.RecursionChoice)
        {
        global::Vallavan.Prism.ViewModel.RecursionChoice recursionChoice = (global::Vallavan.Prism.ViewModel.RecursionChoice)obj;
        return this.Equals(recursionChoice, comp);
        }
      else
        {
        return false;
        }
      }

    public bool Equals(global::Vallavan.Prism.ViewModel.RecursionChoice obj)
      {
      return this._tag==obj._tag;
      }

    public override bool Equals(object obj)
      {
      if (obj is global::Vallavan.Prism.ViewModel.RecursionChoice)
        {
        return this.Equals((global::Vallavan.Prism.ViewModel.RecursionChoice)obj);
        }
      else
        {
        return false;
        }
      }
    }
