using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public sealed partial class ObjectIndexFilterViewModel
{
    /// <summary>A type switch changed: the properties derived from the switches are raised and the index filters again.</summary>
    internal void ObjectTypeFilterChanged()
    {
        this.OnPropertiesChanged(new[] { "HasFilter", "ActiveScope", "FilterSummary" });
        filterChanged.Trigger(null);
    }

    /// <summary>
    /// Shows only the given object types among those present; the others present are switched off.
    /// The index filters once, after every switch is set.
    /// </summary>
    internal void ShowOnly(FSharpSet<ObjectType> types)
    {
        using (SuspendChanges())
        {
            foreach (var objectType in presentObjectTypes ?? Array.Empty<ObjectType>())
            {
                SetShowsObjectType(objectType, types.Contains(objectType));
            }
        }
    }

    /// <summary>Shows only the types of one row of the type grid (those with objects).</summary>
    internal void onlyObjectTypeRow(ObjectTypeFilterRowViewModel row)
    {
        ShowOnly(new FSharpSet<ObjectType>(row.Cells.Select(cell => cell.ObjectType).Where(hasObjects)));
    }

    /// <summary>
    /// Sets the obsolete flags for a mode: any clears them; accepted or rejected sets every obsolete
    /// state (pending removal, removed, pending move, moved) as required or as rejected.
    /// </summary>
    internal void ChooseObsoleteMode(ObsoleteStateFilterMode mode)
    {
        using (SuspendChanges())
        {
            bool flagged = mode == ObsoleteStateFilterMode.AcceptedObsoleteMode || mode == ObsoleteStateFilterMode.RejectedObsoleteMode;
            if (flagged)
            {
                RequiresObsoleteStateKind = mode == ObsoleteStateFilterMode.RejectedObsoleteMode
                    ? global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterKind.RejectedObsoleteState
                    : global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterKind.AcceptedObsoleteState;
            }
            RequiresObsoleteStatePendingRemove = flagged;
            RequiresObsoleteStateRemoved = flagged;
            RequiresObsoleteStatePendingMove = flagged;
            RequiresObsoleteStateMoved = flagged;
        }
    }

    /// <summary>Clears what the filter counts: every present type shown, no visited, bookmarked or obsolete restriction.</summary>
    internal void reset()
    {
        using (SuspendChanges())
        {
            ShowOnly(new FSharpSet<ObjectType>(presentObjectTypes ?? Array.Empty<ObjectType>()));
            RequiresHistoric = false;
            RequiresBookmarked = false;
            ChooseObsoleteMode(ObsoleteStateFilterMode.AnyObsoleteMode);
        }
    }

    /// <summary>
    /// Counts the index's objects by type (every type, most with none): the types with objects are
    /// the present ones, the scopes offered are All and each other scope with objects, and the type
    /// grid has a row for each row of types with objects, a cell per type.
    /// </summary>
    internal void setObjectCounts(IEnumerable<ObjectType> objectTypes)
    {
        var counts = objectTypes.CountBy(objectType => objectType).ToDictionary();
        var allTypes = Enum.GetValues<ObjectType>();
        objectCountByObjectType = MapModule.OfSeq(allTypes.Select(objectType => Tuple.Create(objectType, counts.GetValueOrDefault(objectType))));
        presentObjectTypes = allTypes.Where(hasObjects).ToArray();
        scopeOptions = new[]
        {
            new FilterOption<ObjectTypeFilterScope>(ObjectTypeFilterScope.All, "All", "ObjectIndexFilterPanel_ScopeAll"),
            new FilterOption<ObjectTypeFilterScope>(ObjectTypeFilterScope.Base, "Base objects", "ObjectIndexFilterPanel_ScopeBase"),
            new FilterOption<ObjectTypeFilterScope>(ObjectTypeFilterScope.Extensions, "Extensions", "ObjectIndexFilterPanel_ScopeExtensions"),
            new FilterOption<ObjectTypeFilterScope>(ObjectTypeFilterScope.Customizations, "Page customizations", "ObjectIndexFilterPanel_ScopeCustomizations"),
        }.Where(option => option.Value == ObjectTypeFilterScope.All || !scopeObjectTypes(option.Value).IsEmpty).ToArray();
        var self = new FSharpRef<ObjectIndexFilterViewModel>(this);
        objectTypeRows = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ObjectTypeFilterRowViewModel>(new System.Collections.ObjectModel.ObservableCollection<ObjectTypeFilterRowViewModel>(
            ObjectTypeGroups.rows
                .Select(row => (row.Item1, types: row.Item3 == null ? new[] { row.Item2 } : new[] { row.Item2, row.Item3.Value }))
                .Where(row => row.types.Any(hasObjects))
                .Select(row => new ObjectTypeFilterRowViewModel(row.Item1, row.types.Select(objectType => ObjectIndexFilterModule.CreateObjectTypeCell(this, self, objectType)).ToArray()))));
    }

    /// <summary>The search expression as typed.</summary>
    public string SearchText => searchExpression;

    /// <summary>Replaces the search expression (the filter follows as when it is typed).</summary>
    public void Overwrite(string text) => SearchExpression = text;

    /// <summary>Releases the type counts grid.</summary>
    internal Task<Unit> disposeResources()
    {
        (objectTypeCounts as IDisposable)?.Dispose();
        return Task.FromResult<Unit>(null);
    }
}

public sealed partial class ObjectIndexFilter
{
    /// <summary>
    /// The first option, from index <paramref name="i"/> on, for the mode; the options hold every mode,
    /// so none found is an error.
    /// </summary>
    internal static FilterOption<ObsoleteStateFilterMode> findObsoleteModeOption(ObsoleteStateFilterMode mode, FilterOption<ObsoleteStateFilterMode>[] options, int i)
    {
        for (; i < options.Length; i++)
        {
            if (options[i].Value == mode)
            {
                return options[i];
            }
        }
        throw new KeyNotFoundException();
    }

    /// <summary>The object types as the filter summary names them, in order.</summary>
    internal static string objectTypeSummary(ObjectType[] types) =>
        string.Join(", ", types.Select(ObjectTypeNameExtensions.label));
}
