/*
 * Builds the filter cell for each object type, looks up an obsolete-state option by its mode, and
 * joins object types into a readable list. Each cell's getter and setter go back through a shared
 * reference to the filter view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

static partial class ObjectIndexFilterModule
{
    /// <summary>
    /// The count is read from viewModel once, at creation. Both delegates read self.contents each
    /// time they run, so they act on whatever view model the ref holds then, including one stored
    /// after this call.
    /// </summary>
    internal static global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterCellViewModel CreateObjectTypeCell(global::Vallavan.Prism.ViewModel.ObjectIndexFilterViewModel viewModel, global::Microsoft.FSharp.Core.FSharpRef<global::Vallavan.Prism.ViewModel.ObjectIndexFilterViewModel> self, global::Vallavan.Syntax.ObjectType objectType)
    {
        return new global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterCellViewModel(
            objectType,
            viewModel.objectCountByObjectType[objectType],
            new global::System.Func<global::Vallavan.Syntax.ObjectType, bool>(cellType => self.contents.ShowsObjectType(cellType)),
            new global::System.Action<global::Vallavan.Syntax.ObjectType, bool>((cellType, value) => self.contents.SetShowsObjectType(cellType, value)));
    }

    /// <summary>
    /// Scans linearly from index i to the end and returns the first option whose Value equals mode.
    /// It throws KeyNotFoundException when nothing matches, including when i is at or past the end.
    /// </summary>
    internal static global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode> FindObsoleteStateOption(global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode mode, global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode>[] array, int i)
    {
        for (int index = i; index < array.Length; index++)
        {
            if (array[index].Value == mode)
            {
                return array[index];
            }
        }

        throw new global::System.Collections.Generic.KeyNotFoundException("An index satisfying the predicate was not found in the collection.");
    }

    internal static string JoinPluralNames(global::System.Collections.Generic.IEnumerable<global::Vallavan.Syntax.ObjectType> objectTypes)
    {
        // Each type goes through ObjectTypeGroups.pluralName and the results are joined with ", ".
        // For example, Table and PageExtension give "tables, page extensions", and an empty
        // sequence gives an empty string.
        return global::Microsoft.FSharp.Core.StringModule.Concat(", ", global::System.Linq.Enumerable.Select(objectTypes, global::Vallavan.Prism.ViewModel.ObjectTypeGroups.pluralName));
    }
}
