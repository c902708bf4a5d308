/*
 * Context for usage nodes. Besides the workspace service and a search expression with its
 * comparison, it carries declaration reference search options, field and temporary-record filter
 * enums, a by-reference parameter filter and flags for field or record built-in function searches.
 */
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

public interface IUsageViewModelContext : INodeViewModelContext<UsageNodeViewModel>
{
  IWorkspaceService WorkspaceService { get; }

  DeclarationReferenceSearchOptions SearchOptions { get; }

  string SearchExpression { get; }

  System.StringComparison SearchExpressionComparison { get; }

  bool IsFieldSearch { get; }

  FieldFilterEnum FieldFilter { get; }

  /// <summary>
  /// Each flag is a separate bool, so any combination of them can be on at once.
  /// </summary>
  bool AssignAndReadTransferFields { get; }

  bool AssignAndReadMessageParameters { get; }

  bool AssignAndReadClear { get; }

  bool AssignAndReadProperties { get; }

  bool AssignAndReadKeyDefinitions { get; }

  bool AssignOnlyTransferFields { get; }

  bool AssignOnlyClear { get; }

  bool IsRecordBuiltInFunctionSearch { get; }

  ByReferenceParameterFilterEnum ByReferenceParameterFilter { get; }

  TemporaryRecordFilterEnum TemporaryRecordFilter { get; }
}
