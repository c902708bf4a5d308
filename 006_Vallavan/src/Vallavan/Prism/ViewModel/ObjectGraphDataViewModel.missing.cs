using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

// An object's node in the flow results: its graph id, its object label and the link that opens it.
public sealed partial class ObjectGraphDataViewModel
{
  public override int Id => nodeId;

  /// <summary>The object node label of the object's type (TableObjectNode for a table); the
  /// plain object label for a type without one.</summary>
  public override NodeLabel Label =>
    Enum.TryParse<NodeLabel>(Type + "ObjectNode", out var label) ? label : NodeLabel.@object;

  public override FSharpValueOption<Link> Link =>
    FSharpValueOption<Link>.NewValueSome(DeclarationReference.NewObjectReference(qoref).Link);

  public override object VisualNodePath => Name;

  public override bool NodeMatches(Regex pattern) => pattern.IsMatch(Name ?? "");

  /// <summary>Opens the object in the workspace, then shows the flow page.</summary>
  internal Task NavigateAsync(object parameter) =>
    FSharpAsync.StartAsTask(new h.ae.CodeGraph.GoToObjectLinkCommand { @this = this }.Invoke(parameter), null, null);
}
