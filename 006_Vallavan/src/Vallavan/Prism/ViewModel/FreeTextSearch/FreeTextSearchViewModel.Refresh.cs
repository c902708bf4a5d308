/*
 * Refresh re-applies the matches predicate to every tree node and then re-raises the bound
 * properties, so changes to the pin, chip or type filters take effect without searching again.
 */
using System.Windows.Threading;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    using SearchNodeView = Vallavan.Prism.ViewModel.TreeNodeView<FtsDataViewModel>;

    public sealed partial class FreeTextSearchViewModel
    {
        public void Refresh() {
            BusyCursor.Start(DispatcherPriority.Background).Dispose();
            forest.Search<FtsDataViewModel>(FuncConvert.FromFunc<SearchNodeView, NodeMatch>(_ => matches(_)));
            UpdateBindings();
        }
    }
}
