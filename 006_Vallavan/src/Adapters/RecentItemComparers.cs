/*
 * Supplies shared, stateless F# function objects over RecentItem: one returns an item's Time, the
 * other orders two items by Time, with newer items first.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Prism;

namespace Adapters {

  static class RecentItemComparers {

    internal sealed class RecentItemDateSelector : FSharpFunc<RecentItem, DateTime> {

      internal static readonly RecentItemDateSelector Instance = new RecentItemDateSelector();

      internal RecentItemDateSelector() {
      }

      public override DateTime Invoke(RecentItem item) {
        return item.Time;
      }
    }

    // Descending: the most recent item comes first.
    internal sealed class RecentItemDateComparer : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<RecentItem, RecentItem, int> {

      internal static readonly RecentItemDateComparer Instance = new RecentItemDateComparer();

      internal RecentItemDateComparer() {
      }

      public override int Invoke(RecentItem a, RecentItem b) {
        // The arguments are swapped: with a at 10:00 and b at 09:00, Compare(09:00, 10:00) returns
        // -1, so a sorts before b.
        return DateTime.Compare(b.Time, a.Time);
      }
    }

  }
}
