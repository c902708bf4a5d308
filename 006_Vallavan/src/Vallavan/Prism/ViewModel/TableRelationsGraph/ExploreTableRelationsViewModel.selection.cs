using System.Windows.Controls;
using Vallavan.Prism.ViewModel.GraphControl;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph
{
    // The included and excluded objects lists hand their selection changes to the view model.
    public sealed partial class ExploreTableRelationsViewModel
    {
        /// <summary>The included objects list's selection changed: the rows follow it, and the graph's marks follow the rows.</summary>
        public void OnIncludedObjectsSelectionChanged(SelectionChangedEventArgs e) => this.OnObjectsSelectionChanged(e);

        /// <summary>The excluded objects list's selection changed: the rows follow it (excluded objects are not drawn).</summary>
        public void OnExcludedObjectsSelectionChanged(SelectionChangedEventArgs e) => this.OnObjectsSelectionChanged(e);

        void OnObjectsSelectionChanged(SelectionChangedEventArgs e)
        {
            foreach (var item in e.RemovedItems)
                if (item is GraphObjectReferenceViewModel removed)
                    removed.IsSelected = false;
            foreach (var item in e.AddedItems)
                if (item is GraphObjectReferenceViewModel added)
                    added.IsSelected = true;
            this.SynchronizeSelections(ObjectContext.Graph);
        }
    }
}
