using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The record's fields under the names its callers read them by: the F# field names (filteredTypes,
/// shownAccess, obsoleteMode, extensionChangesOnly), the names of the saved-state module in
/// CanonicalMapping.cs (which writes and reads the second field back as it is, under "access=") and
/// the compiled closures' names (iwx to ixa, in field order).
/// </summary>
public sealed partial class OutlineFilterState
{
    internal FSharpSet<OutlineFilterType> filteredTypes => hidden;
    internal FSharpSet<ProcedureAccess> shownAccess => access;
    internal ObsoleteStateFilterMode obsoleteMode => obsolete;
    internal FSharpSet<OutlineFilterType> excluded => hidden;
    internal FSharpSet<OutlineFilterType> iwx => hidden;
    internal FSharpSet<ProcedureAccess> iwy => access;
    internal ObsoleteStateFilterMode iwz => obsolete;
    internal bool ixa => extensionChangesOnly;
    public FSharpSet<OutlineFilterType> OutlineTypesToHide => hidden;
    public FSharpSet<ProcedureAccess> AccessToHide => access;
    public ObsoleteStateFilterMode ObsoleteState => obsolete;
    public bool HideExternalObjects => extensionChangesOnly;
}
