/*
 * Wraps a predicate over raw items of type T so it can be typed as a filter over list item view
 * models of T.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm.ViewModels;

    [RequireQualifiedAccess]
    public static partial class ListItemViewModels
    {
        [Serializable]
        internal sealed partial class ItemFilter<T> : FSharpFunc<ListItemViewModel<T>, bool>
        {
            public FSharpFunc<T, bool> filter;

            internal ItemFilter(FSharpFunc<T, bool> filter)
            {
                this.filter = filter;
            }
        }
    }
}
