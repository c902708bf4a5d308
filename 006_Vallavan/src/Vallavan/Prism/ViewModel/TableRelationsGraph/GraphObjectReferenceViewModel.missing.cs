using Vallavan.Index;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph
{
    // A graph object's row as the table relations page makes and lists it: its page, its node and
    // the object's reference, and whether the row is selected.
    public sealed partial class GraphObjectReferenceViewModel
    {
        public GraphObjectReferenceViewModel(ExploreTableRelationsViewModel parent, ObjectGraphNode node, ObjectReferenceViewModel objectReference)
        {
            this.parent = parent;
            this.node = node;
            this.objectReference = objectReference;
        }

        public ObjectGraphNode Node => this.node;

        public ObjectGraphNode ObjectGraphNode => this.node;

        public ObjectReferenceViewModel ObjectReference => this.objectReference;

        public bool IsSelected
        {
            get => this.isSelected;
            set => this.Set(ref this.isSelected, value, nameof(this.IsSelected));
        }

        /// <summary>Re-raises the brushes, which are worked out from the page's highlight and history on each read.</summary>
        public void UpdateBindings()
        {
            this.OnPropertyChanged(nameof(this.TextForeground));
            this.OnPropertyChanged(nameof(this.TextBackground));
        }
    }
}
