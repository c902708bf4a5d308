/*
 * Holds the ordering and equality logic for WindowSnapshot values. Both comparison methods rank
 * snapshots by Top, then Width, then Height, and use their comparer only when plain double tests
 * cannot decide. Equality checks Left as well. Two snapshots can therefore compare as 0 yet be
 * unequal: Left 0 and Left 50 with Top 10, Width 800 and Height 600 compare as 0, but
 * EqualsSnapshot returns false.
 */
using System.Collections;
using Vallavan.Prism.ViewModel;
using Unit = Microsoft.FSharp.Core.Unit;
using IComparer = System.Collections.IComparer;

namespace Vallavan.Prism.ViewModel.Comparisons
{
  static class WindowsAdjustment
  {
    /// <summary>
    /// Orders by Top, then Width, then Height, returning at the first nonzero result; Left takes no part
    /// in the ordering.
    /// </summary>
    internal static int CompareSnapshots(WindowSnapshot @this, WindowSnapshot obj, Unit unitVar) 
    {
      int topComparison;
      // The generic comparer is fetched up front but is consulted only in the fallback branches
      // below.
      IComparer comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      double left = (@this.Top);
      double right = (obj.Top);
      int topResult;
      if (left<right)
      {
        topResult= -1;
      }
      else if (left>right)
      {
        topResult= 1;
      }
      else if (left==right)
      {
        topResult= 0;
      }
      else
      {
        // This branch runs only when <, > and == are all false, which happens when either Top is
        // NaN. The result is then whatever the generic comparer returns for that pair.
        topResult= Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer,left,right);
      }
      topComparison= topResult;
      int result;
      if (topComparison<0)
      {
        // Example: Top 10 against Top 20 returns -1 here without reading Width or Height.
        return topComparison;
      }
      else
      {
        if (topComparison>0)
        {
          return topComparison;
        }
        else
        {
          // From here on, this branch runs only when the Top values compare equal.
          comparer=Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          left = (@this.Width);
          right = (obj.Width);
          int widthResult;
          if (left<right)
          {
            widthResult= -1;
          }
          else if (left>right)
          {
            widthResult= 1;
          }
          else if (left==right)
          {
            widthResult= 0;
          }
          else
          {
            widthResult= Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer,left,right);
          }
          int widthComparison = widthResult;
          int heightComparison;
          if (widthComparison<0)
          {
            return widthComparison;
          }
          else
          {
            if (widthComparison>0)
            {
              // Example: with equal Tops, Width 800 against Width 640 returns 1 before Height is
              // read.
              return widthComparison;
            }
            else
            {
              comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              left = (@this.Height);
              right = (obj.Height);
              if (left<right)
              {
                heightComparison = -1;
              }
              else if (left>right)
              {
                heightComparison = 1;
              }
              else if (left==right)
              {
                heightComparison = 0;
              }
              else
              {
                heightComparison = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer,left,right);
              }
              // Height is the last key, so its result decides the comparison, and 0 means Top,
              // Width and Height all match.
              result = heightComparison;
            }
          }
        }
      }
      return result;
    }
  
    /// <summary>
    /// Matches CompareSnapshots step for step, except that the caller's comparer handles the NaN
    /// fallback. With no NaN in Top, Width or Height, both methods return the same value.
    /// </summary>
    internal static int CompareSnapshotsWithComparer(IComparer comp, WindowSnapshot @this, WindowSnapshot objTemp, Unit unitVar) 
    {
      int topComparison;
      double left = (@this.Top);
      double right = (objTemp.Top);
      int topResult;
      if (left<right)
      {
        topResult= -1;
      }
      else if (left>right)
      {
        topResult= 1;
      }
      else if (left==right)
      {
        topResult= 0;
      }
      else
      {
        // comp is reached only here and in the matching Width and Height branches, so it affects
        // only pairs that contain NaN.
        topResult= Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp,left,right);
      }
      topComparison= topResult;
      int result;
      if (topComparison<0)
      {
        return topComparison;
      }
      else
      {
        if (topComparison>0)
        {
          return topComparison;
        }
        else
        {
          left = (@this.Width);
          right = (objTemp.Width);
          int widthResult;
          if (left<right)
          {
            widthResult= -1;
          }
          else if (left>right)
          {
            widthResult= 1;
          }
          else if (left==right)
          {
            widthResult= 0;
          }
          else
          {
            widthResult= Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp,left,right);
          }
          int widthComparison = widthResult;
          int heightComparison;
          if (widthComparison<0)
          {
            return widthComparison;
          }
          else
          {
            if (widthComparison>0)
            {
              return widthComparison;
            }
            else
            {
              left = (@this.Height);
              right = (objTemp.Height);
              if (left<right)
              {
                heightComparison = -1;
              }
              else if (left>right)
              {
                heightComparison = 1;
              }
              else if (left==right)
              {
                heightComparison = 0;
              }
              else
              {
                heightComparison = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp,left,right);
              }
              result = heightComparison;
            }
          }
        }
      }
      return result;
    }
  
    /// <summary>
    /// Compares all four values, Left first. A NaN matches only another NaN: NaN vs NaN gives true,
    /// NaN vs 1.0 gives false.
    /// </summary>
    internal static bool EqualsSnapshot(WindowSnapshot @this, WindowSnapshot obj, Unit unitVar) 
    {
      // Unlike the two comparisons, this method checks Left, and it checks it first.
      double left = (@this.Left);
      double right = (obj.Left);
      bool leftEqual;
      if (left==right)
      {
        leftEqual = true;
      }
      else if (left!=left)
      {
        // left != left is true only when left is NaN. Equality then holds only when right is NaN
        // too, which right == right being false detects.
        leftEqual = !(right == right);
      }
      else
      {
        leftEqual = false;
      }
      if (leftEqual)
      {
        left = (@this.Top);
        right = (obj.Top);
        bool topEqual;
        if (left==right)
        {
          topEqual = true;
        }
        else if (left!=left)
        {
          topEqual = !(right == right);
        }
        else
        {
          topEqual = false;
        }
        if (topEqual)
        {
          left = (@this.Width);
          right = (obj.Width);
          bool widthEqual;
          if (left==right)
          {
            widthEqual = true;
          }
          else if (left!=left)
          {
            widthEqual = !(right == right);
          }
          else
          {
            widthEqual = false;
          }
          if (widthEqual)
          {
            left = (@this.Height);
            right = (obj.Height);
            if (left==right)
            {
              return true;
            }

            // Reached only when the Heights are not ==, so this is the NaN case for the last
            // field.
            if (left!=left)
            {
              return !(right == right);
            }

            return false;

          }
          return false;
        }
        return false;
      }
      // Each false return belongs to the first field that differed. Later fields are never read
      // once one differs.
      return false;
    }
  }
  
}
