using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

// A module's node in the flow results: its graph id, its name and the workspace's module selection.
public sealed partial class ModuleGraphDataViewModel
{
  public override int Id => nodeId;

  public override NodeLabel Label => NodeLabel.Module;

  /// <summary>A module is no place in the code, so it has no link.</summary>
  public override FSharpValueOption<Link> Link => FSharpValueOption<Link>.ValueNone;

  public override object VisualNodePath => details?.Name;

  public override bool NodeMatches(Regex pattern) => pattern.IsMatch(details?.Name ?? "");

  /// <summary>Selects the module in the workspace (unless the argument reports an item as selected).</summary>
  internal void Navigate(object parameter) => new h.ae.CodeGraph.SelectModuleCommand(this).Invoke(parameter);
}
