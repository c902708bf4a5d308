/*
 * Sets every field of the filter's starting state in one constructor, so later reads never meet a
 * null collection. Empty sets, maps and arrays mean that nothing is chosen or counted yet.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public sealed partial class ObjectIndexFilterViewModel
{
    /// <summary>
    /// A filter that narrows nothing yet: every object type shown, no search text or location
    /// terms, no mark or obsolete state asked for (the obsolete modes any, hide and only offered),
    /// and no objects counted.
    /// </summary>
    public ObjectIndexFilterViewModel()
    {
        this.usage = ResourceTracker.CreateSync<ObjectIndexFilterViewModel>();
        this.filterChanged = new RefCountedSuspendableEvent<Unit>();
        this.includeUnpinned = true;
        this.searchExpression = "";
        // NotFiltered matches the empty searchExpression: no text has been typed, so nothing is
        // filtered by id or name.
        this.searchFilter = IdNameFilter.NotFiltered;
        this.locationTerms = LocationTermsModule.empty;
        // These chained assignments set all twenty object-type flags to true. A flag left out of
        // them would start false and hide that type's objects.
        this.includesTable = this.includesTableExtension = this.includesPage = this.includesPageExtension = this.includesPageCustomization = true;
        this.includesReport = this.includesReportExtension = this.includesCodeunit = this.includesXmlPort = this.includesQuery = true;
        this.includesControlAddIn = this.includesEnum = this.includesEnumExtension = this.includesProfile = this.includesProfileExtension = true;
        this.includesDotNet = this.includesInterface = this.includesPermissionSet = this.includesPermissionSetExtension = this.includesEntitlement = true;
        // With both sets empty, no obsolete state is required and none is excluded.
        this.acceptedObsoleteStates = SetModule.Empty<ObsoleteState>();
        this.rejectedObsoleteStates = SetModule.Empty<ObsoleteState>();
        this.objectCountByObjectType = MapModule.Empty<ObjectType, int>();
        this.objectTypeCounts = ObjectTypeCountGridViewModel.Start();
        // Starts with no object types and no scope choices; both stay empty until objects are
        // counted.
        this.presentObjectTypes = new ObjectType[0];
        this.scopeOptions = new FilterOption<ObjectTypeFilterScope>[0];
        // The options appear in this order: Any, Hide, Only. Each one pairs a mode with a label
        // and a key string.
        this.obsoleteModeOptions = new[]
        {
            new FilterOption<ObsoleteStateFilterMode>(ObsoleteStateFilterMode.AnyObsoleteMode, "Any", "ObjectIndexFilterPanel_ObsoleteAny"),
            new FilterOption<ObsoleteStateFilterMode>(ObsoleteStateFilterMode.RejectedObsoleteMode, "Hide", "ObjectIndexFilterPanel_ObsoleteHide"),
            new FilterOption<ObsoleteStateFilterMode>(ObsoleteStateFilterMode.AcceptedObsoleteMode, "Only", "ObjectIndexFilterPanel_ObsoleteOnly"),
        };
        // The inner collection is not kept anywhere, so this view stays empty unless the field is
        // given a new collection.
        this.objectTypeRows = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ObjectTypeFilterRowViewModel>(new System.Collections.ObjectModel.ObservableCollection<ObjectTypeFilterRowViewModel>());
        this.initCount = 1;
    }
}
