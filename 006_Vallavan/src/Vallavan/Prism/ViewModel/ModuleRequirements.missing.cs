using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

public static partial class ModuleRequirements
{
    /// <summary>
    /// The version the dependent module requires: the highest of the constraints it imposes, or
    /// none when it imposes none.
    /// </summary>
    internal static FSharpOption<Vallavan.Workspace.VersionConstraint> requiredConstraint(FSharpList<Vallavan.Workspace.TraceableVersionConstraint> requirements, Guid dependentId)
    {
        var fromDependent = ListModule.SortWith(ByConstraintVersionDescending.Instance, ListModule.Filter(new IsFromDependent(dependentId), requirements));
        return fromDependent.IsEmpty ? null : FSharpOption<Vallavan.Workspace.VersionConstraint>.Some(fromDependent.Head.Constraint);
    }

    /// <summary>The required version of a dependent's row, none when it requires none.</summary>
    internal static FSharpOption<Version> requiredVersion(DependentRequirement requirement) =>
        requirement.requirement is null ? null : FSharpOption<Version>.Some(requirement.requirement.Value.Version);
}
