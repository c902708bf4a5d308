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
        string.Join(", ", types.Select(Typex_ObjectType.label));
}
