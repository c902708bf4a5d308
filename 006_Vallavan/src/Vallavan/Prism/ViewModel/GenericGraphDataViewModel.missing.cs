using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

// A flow-result node of any other kind: its graph id, label and link, and the name search.
public sealed partial class GenericGraphDataViewModel
{
  public override int Id => nodeId;

  public override FSharpValueOption<Link> Link => link;

  public override NodeLabel Label => label;

  /// <summary>A node without a name is matched on its label's text.</summary>
  public override bool NodeMatches(Regex pattern) => pattern.IsMatch(Name ?? FriendlyLabel ?? "");
}
