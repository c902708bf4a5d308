/*
 * Key, sort and parent-linking functions used to build and order the tree of usage node view
 * models.
 */
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using UsageKey = Vallavan.Prism.UsageForest.Key;
namespace Vallavan.Prism.ViewModel;

public static class UsagesViewModelProjection
{
    public static FSharpValueOption<UsageKey> keyProjection(UsageNodeViewModel x) {
      return FSharpValueOption<UsageKey>.NewValueSome(x.Key);
    }

    public static int localSortKey(UsageNodeViewModel x) {
      return x.Key.LocalSortKey;
    }

    public static void addUnder(ParentChild<UsageNodeViewModel> pc) {
      pc.Parent.AddChild(pc.Child);
    }

    /// <summary>
    /// The arguments are swapped, so modules sort by descending TopologicalSortOrder: order 5 comes
    /// before 2.
    /// </summary>
    public static int compareModules(ModuleUsageNodeViewModel a, ModuleUsageNodeViewModel b) {
      return b.TopologicalSortOrder.CompareTo(a.TopologicalSortOrder);
    }
}
