using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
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

  /// <summary>
  /// Opens the link in the workspace as the view asks (uxState), then shows the workspace's flow
  /// page, where the search the node came from (searchOptions) is listed.
  /// </summary>
  static async Task navigateToLinkAsync(IMemorySafeWorkspaceService workspace, Link link, FlowOptions searchOptions, FSharpOption<LinkNavigationBehaviorOptions> uxState)
  {
    await FSharpAsync.StartAsTask(workspace.Navigator.GoToAsync(new LinkNavigationOptions(link, null, uxState)), null, null);
    workspace.SelectPage(PrismPageKind.Flow);
  }
}
