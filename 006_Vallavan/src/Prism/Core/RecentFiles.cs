/*
 * Provides stateless, shared F# functions for ordering recent items by their Time: a key selector
 * and a comparer.
 */
namespace Prism.Core
{
    using System;
    using Microsoft.FSharp.Core;
    using static Microsoft.FSharp.Core.OptimizedClosures;
    using RecentItem = global::Vallavan.Prism.RecentItem;

    internal static class RecentFiles
    {
        [Serializable]
        internal sealed class LastOpenedSelector : FSharpFunc<RecentItem, DateTime>
        {
            /// <summary>
            /// One shared instance suffices because the selector holds no state.
            /// </summary>
            internal static readonly LastOpenedSelector Instance = new LastOpenedSelector();

            internal LastOpenedSelector()
            {
            }

            public override DateTime Invoke(RecentItem item)
            {
                return item.Time;
            }
        }

        [Serializable]
        internal sealed class NewestFirstComparer : FSharpFunc<RecentItem, RecentItem, int>
        {
            internal static readonly NewestFirstComparer Instance = new NewestFirstComparer();

            internal NewestFirstComparer()
            {
            }

            public override int Invoke(RecentItem a, RecentItem b)
            {
                // The arguments are swapped so later times sort first: a at 10:00 and b at 11:00
                // give Compare(11:00, 10:00) = 1, which places a after b.
                return DateTime.Compare(b.Time, a.Time);
            }
        }
    }
}
