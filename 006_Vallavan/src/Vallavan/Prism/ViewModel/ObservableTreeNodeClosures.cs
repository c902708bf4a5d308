using System;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The visibility tests the outline's tree node views and visibility views filter with: a tree
/// node is shown while its IsVisible flag is set; an item that is not a tree node has no such
/// flag and is shown.
/// </summary>
internal static class ObservableTreeNodeClosures
{
    internal static bool isVisible(object item) => item is not ObservableTreeNode node || node.IsVisible;

    [Serializable]
    internal sealed class IsVisibleNode : FSharpFunc<ObservableTreeNode, bool>
    {
        internal static readonly IsVisibleNode Instance = new IsVisibleNode();

        public override bool Invoke(ObservableTreeNode node) => node.IsVisible;
    }

    [Serializable]
    internal sealed class IsVisibleFilter<T> : FSharpFunc<T, bool>
    {
        internal static readonly IsVisibleFilter<T> Instance = new IsVisibleFilter<T>();

        public override bool Invoke(T item) => isVisible(item);
    }

    [Serializable]
    internal sealed class WhereVisibleFilter<T> : FSharpFunc<T, bool>
    {
        internal static readonly WhereVisibleFilter<T> Instance = new WhereVisibleFilter<T>();

        public override bool Invoke(T item) => isVisible(item);
    }
}
