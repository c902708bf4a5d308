using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
  /// <summary>
  /// The per-object plan's steps (used by ObjectVerdict.Of and ObjectPlan.Of) and the go-to commands
  /// of the object rows.
  /// </summary>
  internal static partial class InteropReferences
  {
    /// <summary>
    /// A type that runs in the client (an OCX, or .NET on the client) cannot be hosted by the web
    /// client at all: the object has to be redesigned.
    /// </summary>
    internal static readonly FSharpFunc<TypeGroup, bool> NeedsRedesign =
      FuncConvert.FromFunc<TypeGroup, bool>(group => group.Risk.IsHigh);

    /// <summary>A type with a known AL replacement is covered by AL types.</summary>
    internal static readonly FSharpFunc<TypeGroup, bool> CoveredByAlTypes =
      FuncConvert.FromFunc<TypeGroup, bool>(group => group.HasAlReplacement);

    internal static readonly FSharpFunc<object, bool> CanGoToObject =
      FuncConvert.FromFunc<object, bool>(_ => true);

    /// <summary>One dependency for each object that uses the group's type.</summary>
    internal static readonly FSharpFunc<TypeGroup, IEnumerable<ObjectDependency>> DependenciesOf =
      FuncConvert.FromFunc<TypeGroup, IEnumerable<ObjectDependency>>(group =>
        group.subGroups.Select(sub => new ObjectDependency { uses = sub, group = group, summary = sub.summary }).ToList());

    internal static readonly FSharpFunc<ObjectDependency, ObjectReference> ObjectReferenceOf =
      FuncConvert.FromFunc<ObjectDependency, ObjectReference>(dependency => dependency.uses.objectReference);

    /// <summary>
    /// The plan of one object: its dependencies, riskiest first; the verdict over their groups; the
    /// highest risk among them; and its variable totals.
    /// </summary>
    internal static readonly FSharpFunc<Tuple<ObjectReference, IEnumerable<ObjectDependency>>, ObjectPlan> PlanOf =
      FuncConvert.FromFunc<Tuple<ObjectReference, IEnumerable<ObjectDependency>>, ObjectPlan>(tupledArg =>
      {
        var dependencies = tupledArg.Item2.OrderBy(d => d.group.Risk.SortKey).ThenBy(d => d.group.typeName, StringComparer.OrdinalIgnoreCase).ToList();
        var first = dependencies[0].uses;
        var variables = dependencies.Sum(d => d.uses.VariableCount);
        var unused = dependencies.Sum(d => d.uses.unusedCount);
        var verdict = ObjectVerdict.Of(dependencies.Select(d => d.group));
        return new ObjectPlan
        {
          objectType = first.objectType,
          objectReference = tupledArg.Item1,
          objectName = first.objectName,
          objectId = first.objectId,
          dependencies = ListModule.OfSeq(dependencies),
          verdict = verdict,
          risk = dependencies[0].group.Risk,
          variableCount = variables,
          unusedCount = unused,
          summary = PluralWith(dependencies.Count, "dependency", "dependencies") + " · " + PluralWith(variables, "variable", "variables")
            + (unused > 0 ? $" ({unused} unused)" : ""),
        };
      });

    /// <summary>Plans sort by verdict, then risk, then object type and number.</summary>
    internal static readonly FSharpFunc<ObjectPlan, Tuple<int, int, string, int>> PlanSortKey =
      FuncConvert.FromFunc<ObjectPlan, Tuple<int, int, string, int>>(plan =>
        Tuple.Create(plan.verdict.SortKey, plan.risk.SortKey, plan.objectType, plan.objectId));

    /// <summary>An object row can go to its object once the page has set the action.</summary>
    [Serializable]
    internal sealed class GoToObjectCanExecute : FSharpFunc<object, bool>
    {
      public ObjectSubGroup group;

      internal GoToObjectCanExecute(ObjectSubGroup group) => this.group = group;

      public override bool Invoke(object _) => this.group.goToAction != null;
    }

    [Serializable]
    internal sealed class GoToObjectExecute : FSharpFunc<object, Unit>
    {
      public ObjectSubGroup group;

      internal GoToObjectExecute(ObjectSubGroup group) => this.group = group;

      public override Unit Invoke(object _)
      {
        this.group.goToAction?.Invoke(null);
        return null;
      }
    }
  }
}
