#nullable disable

namespace Vallavan.Prism.ViewModel;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

// The index levels InitializeDefaults makes: the sorts each level offers (the ones its sort
// descriptions know: publisher, name and topology for modules, name, id and topology for objects,
// none for types, which keep their type order), both directions, and the level switched on.
public partial class IndexLevelViewModel
{
    public IndexLevelViewModel(IndexViewSettingsViewModel settings, IndexLevel level, ListSortDirection direction)
    {
        this.settings = settings;
        this.level = level;
        this.isEnabled = true;
        this.selectedSortDirection = direction;
        this.sortDirections = new ObservableCollection<ListSortDirection>(new Closures.ObjectIndexViewSettings.SortDirections(0, default));
        var sorts = level.Tag switch
        {
            0 => new[] { IndexSort.Publisher, IndexSort.Name, IndexSort.Topology },
            2 => new[] { IndexSort.Name, IndexSort.Id, IndexSort.Topology },
            _ => new IndexSort[0],
        };
        this.sortings = new ObservableCollection<IndexSortViewModel>(sorts.Select(sort => new IndexSortViewModel { sort = sort, level = this }));
        this.selectedSorting = this.sortings.FirstOrDefault();
    }
}

// The levels as the index view applies them: each level switched on, in the order shown, with
// the sort and direction chosen for it.
public sealed partial class IndexViewSettingsViewModel
{
    public Microsoft.FSharp.Collections.FSharpList<IndexLevelDescriptor> CalculateDescriptors() =>
        Microsoft.FSharp.Collections.ListModule.OfSeq(
            this.levels
                .Where(level => level.isEnabled)
                .Select(level => new IndexLevelDescriptor(
                    level.level,
                    new IndexSortDescriptor(
                        level.selectedSorting == null ? null : Microsoft.FSharp.Core.FSharpOption<IndexSort>.Some(level.selectedSorting.sort),
                        level.selectedSortDirection))));
}
