using System;
using System.Linq;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// What the interop page tells about the way forward: the AL replacement known for a type, and the
/// verdict for an object over the dependencies the page shows for it.
/// </summary>
internal static class AiStatus
{
  /// <summary>The AL type that replaces the group's type, or null when none is known.</summary>
  internal static string alReplacement(TypeGroup group) =>
    string.IsNullOrWhiteSpace(group.alReplacement) ? null : group.alReplacement;

  internal static ObjectVerdict objectVerdict(Tuple<ObjectPlan, FSharpList<ObjectDependency>> plan) =>
    ObjectVerdict.Of(plan.Item2.Select(dependency => dependency.group));
}
