using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// One level of the object index as the workspace's saved view state keeps it: the level's
    /// name, whether it is shown, the name of its sort (none for the type level) and its direction.
    /// </summary>
    public sealed record ObjectIndexLevelSnapshot(string Level, bool IsEnabled, string Sort, bool Descending);

    /// <summary>
    /// The object index's levels (module, type, object) in the order they group the index, each
    /// with its sort and direction; the object level is always shown.
    /// </summary>
    [Serializable]
    public sealed class ObjectIndexViewSettingsViewModel : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        internal ObservableCollection<ObjectIndexLevelViewModel> levels = new ObservableCollection<ObjectIndexLevelViewModel>();

        public ObjectIndexViewSettingsViewModel()
        {
            this.InitializeDefaults();
        }

        public ObservableCollection<ObjectIndexLevelViewModel> Levels => this.levels;

        /// <summary>Module (descending), type and object (ascending), in that order.</summary>
        public void InitializeDefaults()
        {
            this.levels.Clear();
            this.levels.Add(new ObjectIndexLevelViewModel(this, ObjectIndexLevel.Module, ListSortDirection.Descending));
            this.levels.Add(new ObjectIndexLevelViewModel(this, ObjectIndexLevel.Type, ListSortDirection.Ascending));
            this.levels.Add(new ObjectIndexLevelViewModel(this, ObjectIndexLevel.Object, ListSortDirection.Ascending));
        }

        /// <summary>The levels switched on, in the order shown, each with its sort and direction.</summary>
        public FSharpList<ObjectIndexLevelDescriptor> CalculateDescriptors() =>
            ListModule.OfSeq(
                this.levels
                    .Where(level => level.isEnabled)
                    .Select(level => new ObjectIndexLevelDescriptor(
                        level.level,
                        new ObjectIndexSortDescriptor(
                            level.selectedSorting == null ? null : FSharpOption<ObjectIndexSort>.Some(level.selectedSorting.sort),
                            level.selectedSortDirection))));

        /// <summary>
        /// Takes the saved levels back: each named level moves to its saved place and gets its saved
        /// state (a sort name that level does not offer keeps its sort). Levels the snapshot does
        /// not name keep their state and follow the named ones.
        /// </summary>
        public void Restore(ObjectIndexLevelSnapshot[] snapshots)
        {
            var position = 0;
            foreach (var snapshot in snapshots)
            {
                var level = this.levels.Skip(position).FirstOrDefault(candidate => string.Equals(candidate.Name, snapshot.Level, StringComparison.OrdinalIgnoreCase));
                if (level == null)
                {
                    continue;
                }
                this.levels.Move(this.levels.IndexOf(level), position++);
                level.isEnabled = snapshot.IsEnabled || level.IsObjectLevel;
                if (level.sortings.FirstOrDefault(sorting => string.Equals(sorting.Name, snapshot.Sort, StringComparison.OrdinalIgnoreCase)) is { } sorting)
                {
                    level.selectedSorting = sorting;
                }
                level.selectedSortDirection = snapshot.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                level.OnPropertiesChanged(new[] { "IsEnabled", "SelectedSorting", "SelectedSortDirection", "IsAscending", "SortDirectionArrow" });
            }
        }
    }

    public sealed partial class ObjectIndexLevelViewModel
    {
        /// <summary>
        /// A level with the sorts it offers (publisher, name and topology for modules; name, id and
        /// topology for objects; none for types, which keep their type order), both directions,
        /// the first sort chosen and the level switched on.
        /// </summary>
        public ObjectIndexLevelViewModel(ObjectIndexViewSettingsViewModel settings, ObjectIndexLevel level, ListSortDirection direction)
        {
            this.settings = settings;
            this.level = level;
            this.isEnabled = true;
            this.selectedSortDirection = direction;
            this.sortDirections = new ObservableCollection<ListSortDirection>(new[] { ListSortDirection.Ascending, ListSortDirection.Descending });
            var sorts = level.Tag switch
            {
                0 => new[] { ObjectIndexSort.Publisher, ObjectIndexSort.Name, ObjectIndexSort.Topology },
                2 => new[] { ObjectIndexSort.Name, ObjectIndexSort.Id, ObjectIndexSort.Topology },
                _ => new ObjectIndexSort[0],
            };
            this.sortings = new ObservableCollection<ObjectIndexSortViewModel>(sorts.Select(sort => new ObjectIndexSortViewModel { sort = sort, level = this }));
            this.selectedSorting = this.sortings.FirstOrDefault();
            this.initState = 1;
        }
    }
}

namespace h.ab
{
    using Vallavan.Prism.ViewModel;

    /// <summary>
    /// The commands of an object index level: choosing its sort, and moving it up or down (only the
    /// first two levels swap; the object level stays last).
    /// </summary>
    internal static class ObjectIndexViewSettings
    {
        /// <summary>Choosing a sort is always possible.</summary>
        internal static FSharpFunc<T, bool> CanChooseSorting<T>() => FuncConvert.FromFunc<T, bool>(_ => true);

        /// <summary>Chooses the sort passed (anything else chooses none).</summary>
        internal static FSharpFunc<T, Unit> ChooseSorting<T>(ObjectIndexLevelViewModel @this) =>
            FuncConvert.FromAction<T>(sorting =>
            {
                @this.selectedSorting = TypeOperations.castAsOrNull<ObjectIndexSortViewModel>(sorting);
                @this.OnPropertiesChanged(new[] { "SelectedSorting" });
                global::Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(global::Vallavan.Services.FeatureTelemetry.TelemetryEventKind.ObjectIndexViewSettings, null, null, null);
            });

        /// <summary>The second level can move up; the object level never moves.</summary>
        internal static FSharpFunc<T, bool> CanMoveUp<T>(ObjectIndexLevelViewModel @this) =>
            FuncConvert.FromFunc<T, bool>(_ => !@this.IsObjectLevel && @this.settings.Levels.IndexOf(@this) == 1);

        internal static FSharpFunc<T, Unit> MoveUp<T>(ObjectIndexLevelViewModel @this) =>
            FuncConvert.FromAction<T>(_ => @this.Swap());

        /// <summary>The first level can move down; the object level never moves.</summary>
        internal static FSharpFunc<T, bool> CanMoveDown<T>(ObjectIndexLevelViewModel @this) =>
            FuncConvert.FromFunc<T, bool>(_ => !@this.IsObjectLevel && @this.settings.Levels.IndexOf(@this) == 0);

        internal static FSharpFunc<T, Unit> MoveDown<T>(ObjectIndexLevelViewModel @this) =>
            FuncConvert.FromAction<T>(_ => @this.Swap());
    }
}
