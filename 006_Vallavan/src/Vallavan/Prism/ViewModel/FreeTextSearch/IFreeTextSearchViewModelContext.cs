/*
 * Context for free-text search result nodes: the workspace service, the search expression and its
 * string comparison.
 */
namespace Vallavan.Prism.ViewModel.FreeTextSearch;

public interface IFreeTextSearchViewModelContext : INodeViewModelContext<FreeTextSearchResultNodeViewModel>
{
  IWorkspaceService WorkspaceService { get; }

  string SearchExpression { get; }

  System.StringComparison SearchExpressionComparison { get; }
}
