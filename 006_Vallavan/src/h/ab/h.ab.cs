/*
 * Supports a tree view and a diff-metrics record, in the style of F# static functions and
 * FSharpFunc closures. The static constructor sets shared static defaults on the tree node view
 * model. Two recursive iterators walk a node's readOnlyChildren depth first, yielding each parent
 * before its children. The Git functions order DiffMetrics by chaining three comparison stages:
 * leading, middle and trailing field groups. Each stage returns at the first unequal pair and
 * otherwise hands off to the next, while separate functions hash all fields or compare their tails
 * for equality. Three singleton predicates test the status of a LibGit2Sharp tree entry change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using LibGit2Sharp;
using Microsoft.FSharp.Core;


namespace h.ab
{
  internal static class TreeNode
  {
    /// <summary>
    /// Runs once, before any member of TreeNode is first used, and writes static fields shared by
    /// every TreeNodeViewModel. default(Thickness) gives zero on all four sides, and the
    /// indentation factor is 20.
    /// </summary>
    static TreeNode()
    {
      System.Windows.Thickness defaultThickness = default(System.Windows.Thickness);
      Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel.defaultThickness = defaultThickness;
      Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel.defaultItemCursor = Cursors.Arrow;
      Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel.indentationFactor = System.Convert.ToInt32(20);
      Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel.selectionEnabled = true;
    }

    // All nodes below the given one, each followed by its own descendants.
    internal static IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel> Descendants(Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel item)
    {
      // Recursion goes one level deeper per child, so a tree of depth d keeps d nested iterators
      // alive while it is enumerated.
      foreach (Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel x in item.readOnlyChildren)
      {
        yield return x;
        foreach (Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel descendant in Descendants(x))
        {
          yield return descendant;
        }
      }
    }

    // The node and all nodes below it; a node at level 0 is not yielded itself.
    internal static IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel> SelfAndDescendants(Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel node)
    {
      // The check runs again at every recursive step, so any child reporting Level 0 is also
      // skipped, while its own children are still visited.
      if (node.Level > 0)
      {
        yield return node;
      }
      foreach (Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel child in node.readOnlyChildren)
      {
        foreach (Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel descendant in SelfAndDescendants(child))
        {
          yield return descendant;
        }
      }
    }

    [Serializable]
    internal sealed class SelectionEnabledCheck : FSharpFunc<object, bool>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel @this;

      /// <summary>
      /// The argument is ignored, and the flag is read from the captured node each time the
      /// function is called, so it always reflects the current value.
      /// </summary>
      public override bool Invoke(object _arg1)
      {
        return this.@this.IsSelectionEnabled;
      }
    }
  }

  internal static class Git
  {
    /// <summary>
    /// Returns exactly 1, 0 or -1 without subtracting, so extreme inputs cannot wrap. For example,
    /// x = int.MaxValue and y = -1 gives 1, whereas x - y would overflow.
    /// </summary>
    private static int CompareValues(int x, int y)
    {
      return (x > y ? 1 : 0) - (x < y ? 1 : 0);
    }

    /// <summary>
    /// Mixes the running hash with shifted copies of itself, then adds the value and a fixed
    /// constant. For example, hash 0 and value 5 give -1640531522.
    /// </summary>
    private static int CombineHash(int hash, int value)
    {
      return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
    }

    /// <summary>
    /// This is the last stage of the ordering. Field12 is a bool compared as 0 or 1, so false sorts
    /// before true.
    /// </summary>
    internal static int CompareTrailingFields(Vallavan.Prism.ViewModel.DiffMetrics @this, Vallavan.Prism.ViewModel.DiffMetrics obj, Unit unitVar)
    {
      int result = CompareValues(@this.Field10, obj.Field10);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field11, obj.Field11);
      if (result != 0)
      {
        return result;
      }
      result = (@this.Field12 ? 1 : 0) - (obj.Field12 ? 1 : 0);
      if (result != 0)
      {
        return result;
      }
      return CompareValues(@this.Field13, obj.Field13);
    }

    /// <summary>
    /// This is the second stage, covering Field6 to Field9. A tie on all four falls through to the
    /// trailing stage.
    /// </summary>
    internal static int CompareMiddleFields(Vallavan.Prism.ViewModel.DiffMetrics @this, Vallavan.Prism.ViewModel.DiffMetrics obj, Unit unitVar)
    {
      int result = CompareValues(@this.Field6, obj.Field6);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field7, obj.Field7);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field8, obj.Field8);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field9, obj.Field9);
      if (result != 0)
      {
        return result;
      }
      return CompareTrailingFields(@this, obj, null);
    }

    /// <summary>
    /// This is the entry point of the ordering: Field2 to Field13 are compared in sequence, and the
    /// first difference decides the result. For example, records equal on Field2 and Field3 but
    /// with Field4 values 3 and 7 return -1 without looking further.
    /// </summary>
    internal static int CompareLeadingFields(Vallavan.Prism.ViewModel.DiffMetrics @this, Vallavan.Prism.ViewModel.DiffMetrics obj, Unit unitVar)
    {
      int result = CompareValues(@this.Field2, obj.Field2);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field3, obj.Field3);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field4, obj.Field4);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field5, obj.Field5);
      if (result != 0)
      {
        return result;
      }
      return CompareMiddleFields(@this, obj, null);
    }

    /// <summary>
    /// Returns n unchanged when it is positive. Otherwise it compares the trailing fields exactly
    /// as CompareTrailingFields does.
    /// </summary>
    internal static int CompareTrailingFieldsAfter(Vallavan.Prism.ViewModel.DiffMetrics @this, Vallavan.Prism.ViewModel.DiffMetrics objTemp, int n, Unit unitVar)
    {
      if (n > 0)
      {
        return n;
      }
      int result = CompareValues(@this.Field10, objTemp.Field10);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field11, objTemp.Field11);
      if (result != 0)
      {
        return result;
      }
      result = (@this.Field12 ? 1 : 0) - (objTemp.Field12 ? 1 : 0);
      if (result != 0)
      {
        return result;
      }
      return CompareValues(@this.Field13, objTemp.Field13);
    }

    /// <summary>
    /// Gives the same results as CompareMiddleFields. A negative Field9 result returns here, while
    /// a positive one is passed as n and returned by CompareTrailingFieldsAfter. Only 0 reaches the
    /// trailing comparisons.
    /// </summary>
    internal static int CompareMiddleFieldsUnchecked(Vallavan.Prism.ViewModel.DiffMetrics @this, Vallavan.Prism.ViewModel.DiffMetrics objTemp, Unit unitVar)
    {
      int result = CompareValues(@this.Field6, objTemp.Field6);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field7, objTemp.Field7);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field8, objTemp.Field8);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field9, objTemp.Field9);
      if (result < 0)
      {
        return result;
      }
      return CompareTrailingFieldsAfter(@this, objTemp, result, null);
    }

    /// <summary>
    /// Matches CompareLeadingFields stage for stage, but continues through the Unchecked middle
    /// stage.
    /// </summary>
    internal static int CompareLeadingFieldsUnchecked(Vallavan.Prism.ViewModel.DiffMetrics @this, Vallavan.Prism.ViewModel.DiffMetrics objTemp, Unit unitVar)
    {
      int result = CompareValues(@this.Field2, objTemp.Field2);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field3, objTemp.Field3);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field4, objTemp.Field4);
      if (result != 0)
      {
        return result;
      }
      result = CompareValues(@this.Field5, objTemp.Field5);
      if (result != 0)
      {
        return result;
      }
      return CompareMiddleFieldsUnchecked(@this, objTemp, null);
    }

    /// <summary>
    /// Folds fields from Field13 down to Field1, so reordering these lines changes every hash
    /// value. Field12 contributes 1 or 0.
    /// </summary>
    internal static int HashFields(Vallavan.Prism.ViewModel.DiffMetrics @this, Unit unitVar)
    {
      int hash = 0;
      hash = CombineHash(hash, @this.Field13);
      hash = CombineHash(hash, @this.Field12 ? 1 : 0);
      hash = CombineHash(hash, @this.Field11);
      hash = CombineHash(hash, @this.Field10);
      hash = CombineHash(hash, @this.Field9);
      hash = CombineHash(hash, @this.Field8);
      hash = CombineHash(hash, @this.Field7);
      hash = CombineHash(hash, @this.Field6);
      hash = CombineHash(hash, @this.Field5);
      hash = CombineHash(hash, @this.Field4);
      hash = CombineHash(hash, @this.Field3);
      hash = CombineHash(hash, @this.Field2);
      hash = CombineHash(hash, @this.Field1);
      return hash;
    }

    /// <summary>
    /// Compares only Field5 onward, so it can be true for records whose earlier fields differ.
    /// Short-circuiting stops at the first unequal field.
    /// </summary>
    internal static bool EqualFromField5(Vallavan.Prism.ViewModel.DiffMetrics @this, Vallavan.Prism.ViewModel.DiffMetrics obj, Unit unitVar)
    {
      return @this.Field5 == obj.Field5
        && @this.Field6 == obj.Field6
        && @this.Field7 == obj.Field7
        && @this.Field8 == obj.Field8
        && @this.Field9 == obj.Field9
        && @this.Field10 == obj.Field10
        && @this.Field11 == obj.Field11
        && @this.Field12 == obj.Field12
        && @this.Field13 == obj.Field13;
    }

    /// <summary>
    /// Has the same shape as EqualFromField5 but starts one field earlier, at Field4.
    /// </summary>
    internal static bool EqualFromField4(Vallavan.Prism.ViewModel.DiffMetrics @this, Vallavan.Prism.ViewModel.DiffMetrics obj, Unit unitVar)
    {
      return @this.Field4 == obj.Field4
        && @this.Field5 == obj.Field5
        && @this.Field6 == obj.Field6
        && @this.Field7 == obj.Field7
        && @this.Field8 == obj.Field8
        && @this.Field9 == obj.Field9
        && @this.Field10 == obj.Field10
        && @this.Field11 == obj.Field11
        && @this.Field12 == obj.Field12
        && @this.Field13 == obj.Field13;
    }

    /// <summary>
    /// The predicate keeps no state, so the one shared Instance serves every caller. The two
    /// classes below follow the same pattern.
    /// </summary>
    [Serializable]
    internal sealed class IsIgnored : FSharpFunc<TreeEntryChanges, bool>
    {
      internal static readonly IsIgnored Instance = new IsIgnored();

      [DebuggerNonUserCode]
      internal IsIgnored()
      {
      }

      public override bool Invoke(TreeEntryChanges c)
      {
        // This is true only for ChangeKind.Ignored; every other status returns false.
        return c.Status == ChangeKind.Ignored;
      }
    }

    [Serializable]
    internal sealed class IsUnreadable : FSharpFunc<TreeEntryChanges, bool>
    {
      internal static readonly IsUnreadable Instance = new IsUnreadable();

      [DebuggerNonUserCode]
      internal IsUnreadable()
      {
      }

      public override bool Invoke(TreeEntryChanges c)
      {
        // This is true only for ChangeKind.Unreadable.
        return c.Status == ChangeKind.Unreadable;
      }
    }

    [Serializable]
    internal sealed class IsUntracked : FSharpFunc<TreeEntryChanges, bool>
    {
      internal static readonly IsUntracked Instance = new IsUntracked();

      [DebuggerNonUserCode]
      internal IsUntracked()
      {
      }

      public override bool Invoke(TreeEntryChanges c)
      {
        // This is true only for ChangeKind.Untracked.
        return c.Status == ChangeKind.Untracked;
      }
    }
  }
}
