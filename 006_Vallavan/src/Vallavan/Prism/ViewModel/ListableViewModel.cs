/*
 * Tree node that pairs a string label with an untyped tag object, both kept in internal fields.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm;
    using Vallavan.Prism.Mvvm.ViewModels.Tree;

    [Serializable]
    public sealed class ListableViewModel : TreeNodeViewModel
    {
        internal object tag;
        internal string label;
    }
}
