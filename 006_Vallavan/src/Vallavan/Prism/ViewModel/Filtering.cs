using System;
using System.ComponentModel;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Interfaces;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Attach a predicate that calls ISupportFiltering.IncludeInView(),
    /// needed to run live filtering.
    /// </summary>
    [Serializable]
    public sealed class Filtering
    {
        public static void Enable<T>(ICollectionView view) where T : ISupportFiltering<T>
        {
            // Every item in the view must be a T; the predicate calls IncludeInView on each one.
            view.Filter = FilterPredicate.Of<T>(
                FuncConvert.FromFunc<T, bool>(item => item.IncludeInView()));
        }
    }

    /// <summary>
    /// Helps enable Live Filtering for an ICollectionView.
    /// </summary>
    [Serializable]
    public sealed class LiveFiltering
    {
        /// Turns on live filtering of the view for the given property names.
        /// Does nothing if the view is not an ICollectionViewLiveShaping
        /// or cannot change live filtering.
        internal static void enable(ICollectionView view, FSharpList<string> propertyNames)
        {
            if (view is ICollectionViewLiveShaping liveView && liveView.CanChangeLiveFiltering)
            {
                // Live filtering is switched off while the property list changes and then switched
                // back on, so the view re-filters once against the complete list.
                liveView.IsLiveFiltering = false;
                // The list is replaced, not added to; an empty propertyNames leaves live filtering
                // on with no watched properties.
                liveView.LiveFilteringProperties.Clear();
                foreach (var propertyName in propertyNames)
                {
                    liveView.LiveFilteringProperties.Add(propertyName);
                }
                liveView.IsLiveFiltering = true;
            }
        }
    }
}
