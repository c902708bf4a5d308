using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The record's fields under the names its callers read them by: the F# field names (filteredTypes,
/// shownAccess, obsoleteMode, extensionChangesOnly), the names of the saved-state module in
/// CanonicalMapping.cs (which writes and reads the second field back as it is, under "access=").
/// </summary>
public sealed partial class OutlineFilterState
{
    internal FSharpSet<OutlineFilterType> filteredTypes => hidden;
    internal FSharpSet<ProcedureAccess> shownAccess => access;
    internal ObsoleteStateFilterMode obsoleteMode => obsolete;
    internal FSharpSet<OutlineFilterType> excluded => hidden;
    public FSharpSet<OutlineFilterType> OutlineTypesToHide => hidden;
    public FSharpSet<ProcedureAccess> AccessToHide => access;
    public ObsoleteStateFilterMode ObsoleteState => obsolete;
    public bool HideExternalObjects => extensionChangesOnly;
}
