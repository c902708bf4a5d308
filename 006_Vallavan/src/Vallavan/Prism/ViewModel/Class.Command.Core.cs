/*
 * Builds the declaration search commands (usages, inbound and outbound flows, procedural graph)
 * and decides when they may run. It also holds two small helpers: one picks whether an outline is
 * written to the object view settings, and one shows started operations in a window. tryCreate
 * looks the feature up in SearchMatrix and wraps two closures in a FeatureCommand: execute opens
 * the matching dialog, and canExecute gates it. Both closures pass the kind through searchOf, so a
 * kind and its alias always take the same branch.
 */
namespace Vallavan.Prism.ViewModel;

using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Linq;
using System.Reactive.Linq;

/// <summary>
/// Groups the search command factory with the enablement check it shares with its closures.
/// </summary>
[RequireQualifiedAccess]
public static class DeclarationSearchCommands {

  /// <summary>
  /// An identifier whose start index is at or above this value counts as virtual, and usage search
  /// is refused for it.
  /// </summary>
  private const int VirtualPositionStart = 8388608;

  /// <summary>
  /// The search a kind names: usages (Usages), flows (Inbound, Outbound) or the procedural graph
  /// (ProceduralGraph), under each name the object page's declarations ask for it by.
  /// </summary>
  private static SearchKind searchOf (SearchKind searchKind) =>
    searchKind switch {
      SearchKind.FindUsages or SearchKind.New_All => SearchKind.Usages,
      SearchKind.FindInboundFlow or SearchKind.InDataFlow_All => SearchKind.Inbound,
      SearchKind.FindOutboundFlow or SearchKind.OutDataFlow_All => SearchKind.Outbound,
      SearchKind.ShowInboundProceduralFlowGraph or SearchKind.ShowOutboundProceduralFlowGraph
        or SearchKind.InControlFlow_All or SearchKind.OutControlFlow_All => SearchKind.ProceduralGraph,
      _ => searchKind,
    };

  /// <summary>
  /// Returns None when SearchMatrix offers no feature for this label and kind. Otherwise the
  /// command captures every argument, so later changes to the workspace's active graph are seen
  /// each time it runs or is checked.
  /// </summary>
  public static FSharpOption<FeatureCommand> tryCreate (IMemorySafeWorkspaceService workspaceService, int definedInObject, NodeLabel nodeLabel, SearchKind searchKind, FSharpOption<DeclarationReference> declarationRef, FSharpOption<DeclarationReference> graphDeclarationRef, FSharpOption<int> targetObjectRef, FSharpOption<FSharpFunc<object, CommandArgumentStatus>> condition) {
    var searchFeatureOption = SearchMatrix.tryFeature (nodeLabel, searchKind);
    if (searchFeatureOption == null) {
      return null;
    }
    var searchFeature = searchFeatureOption.Value;
    var feature = searchFeature.Feature;
    // The command argument is only read by the flow branches, where it may carry a filter mode.
    var execute = FuncConvert.FromAction<object> (arg => {
      switch (searchOf (searchKind)) {
        case SearchKind.Usages: {
          // Without a target object the usage search runs with ValueNone for the object id.
          var objectId =
            targetObjectRef != null
              ? FSharpValueOption<int>.NewValueSome (targetObjectRef.Value)
              : FSharpValueOption<int>.ValueNone;
          // Searches one declaration across all objects and keeps every link, because the link
          // predicate always returns true.
          var options = new DeclarationReferenceSearchOptions (DeclarationTarget.NewSingle (declarationRef.Value), objectId, SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, FuncConvert.FromFunc<Link, bool> (_ => true));
          workspaceService.WorkspaceDialogService.UsagesWindow (options, null);
          break;
        }
        case SearchKind.Inbound:
        case SearchKind.Outbound: {
          FlowScenario scenario;
          // The flow direction comes from the feature, not from the kind, so an inbound feature
          // reached through either Inbound or Outbound still builds an inbound scenario.
          switch (feature.TryFindFlowsDirection.Value) {
            case FlowDirection.Inbound: {
              // An argument that is not an InboundFlowFilterMode gives a null, which means None in
              // F#, so the flows window opens unfiltered.
              var typedArg = TypeOperations.tryCastAs<InboundFlowFilterMode> (arg);
              var filter = typedArg.IsValueSome ? FSharpOption<InboundFlowFilterMode>.Some (typedArg.Item) : null;
              scenario = FlowScenario.NewInboundFlows (declarationRef.Value, filter);
              break;
            }
            case FlowDirection.Outbound: {
              var typedArg = TypeOperations.tryCastAs<OutboundFlowFilterMode> (arg);
              var filter = typedArg.IsValueSome ? FSharpOption<OutboundFlowFilterMode>.Some (typedArg.Item) : null;
              scenario = FlowScenario.NewOutboundFlows (declarationRef.Value, filter);
              break;
            }
            default:
              throw new InvalidOperationException ("unexpected flow direction");
          }
          workspaceService.WorkspaceDialogService.FlowsWindow (new FlowOptions (scenario, null));
          break;
        }
        case SearchKind.DependencyGraph:
        case SearchKind.ProceduralGraph: {
          // The graph features name their direction (a procedural graph feature has no flows direction).
          var direction = feature.Equals (PrismFeature.ShowInboundProceduralFlowGraph) ? FlowDirection.Inbound : FlowDirection.Outbound;
          // Maps the graph declaration to its global node id in the active graph and opens the
          // procedural graph window on that node.
          var cg = workspaceService.ActiveGraphService.Value;
          var graphNodeId = CodeGraphServiceExtensions.FindGlobalNodeId (cg, graphDeclarationRef.Value, workspaceService.Symbols);
          var nodeId = graphNodeId.Value;
          workspaceService.WorkspaceDialogService.ProceduralGraphWindow (nodeId, direction, null);
          break;
        }
        // Kinds that searchOf leaves unchanged and that match no case do nothing when run.
        default:
          break;
      }
    });
    // The graph detail is read on each check, so it stays current with the active graph service;
    // when there is no service it is None.
    var canExecute = FuncConvert.FromFunc<object, CommandArgumentStatus> (arg => {
      var graphService = workspaceService.ActiveGraphService;
      var graphDetail = graphService != null ? graphService.Value.Detail : null;
      // A missing declaration disables the command before any caller condition runs.
      if (declarationRef == null) {
        return CommandArgumentStatus.NewConditionFailure ("declaration not found");
      }
      var declaration = declarationRef.Value;
      if (condition == null) {
        return checkSearchStatus (workspaceService, definedInObject, searchKind, searchFeature, graphDetail, declaration, arg);
      }
      // The caller's condition goes first. Only an enabled status goes on to the search checks;
      // any other status is returned as it is.
      var status = condition.Value.Invoke (arg);
      if (status.IsEnabled) {
        return checkSearchStatus (workspaceService, definedInObject, searchKind, searchFeature, graphDetail, declaration, arg);
      }
      return status;
    });
    return FSharpOption<FeatureCommand>.Some (FeatureCommand.New (feature, execute, FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some (canExecute), null, null));
  }

  /// <summary>
  /// Enablement rules per normalised kind. Usage search needs a real, non-trigger-only declaration.
  /// Flow and graph searches need a graph with no syntax or name-resolution errors for the defining
  /// object, and the feature's own requirement on the graph detail.
  /// </summary>
  private static CommandArgumentStatus checkSearchStatus (IMemorySafeWorkspaceService workspaceService, int definedInObject, SearchKind searchKind, SearchFeature searchFeature, FSharpOption<CodeGraphDetail> graphDetail, DeclarationReference declarationRef, object arg) {
    switch (searchOf (searchKind)) {
      case SearchKind.Usages: {
        // A local declaration has no identifier and skips the virtual-position test.
        var nonLocalIdentifier = declarationRef.TryGetIdentifier;
        if (nonLocalIdentifier != null && nonLocalIdentifier.Value.Position.StartIndex >= VirtualPositionStart) {
          return CommandArgumentStatus.NewConditionFailure ("virtual declaration");
        }
        // Only trigger references get the trigger-kind check; every other declaration is enabled
        // here.
        var localize = declarationRef.Localize;
        if (localize.IsTriggerDeclarationReference) {
          var trigger = TriggerType.OfName(((DeclarationReference.TriggerDeclarationReference) localize).Item.Name);
          // An OnRun trigger stays searchable; a trigger of no known kind is rejected for usage
          // search.
          if (trigger != TriggerType.OnRun && trigger == TriggerType.Other) {
            return CommandArgumentStatus.NewConditionFailure ("not applicable");
          }
        }
        return CommandArgumentStatus.Enabled;
      }
      case SearchKind.Inbound:
      case SearchKind.Outbound: {
        var graphService = workspaceService.ActiveGraphService;
        if (graphService == null) {
          return CommandArgumentStatus.NewConditionFailure ("graph unavailable");
        }
        var program = graphService.Value;
        // Syntax errors are checked before name-resolution errors, so when both exist the syntax
        // message is the one reported.
        if (CodeGraphServiceExtensions.TrySyntaxTranslationError (program, definedInObject) != null) {
          return CommandArgumentStatus.NewConditionFailure ("graph syntax translation error");
        }
        if (CodeGraphServiceExtensions.TryNameResolutionTranslationError (program, definedInObject) != null) {
          return CommandArgumentStatus.NewConditionFailure ("graph name resolution translation error");
        }
        // CheckIsSatisfied decides against the current graph detail whether this feature's graph
        // requirement is met.
        var result = searchFeature.CheckIsSatisfied (graphDetail);
        if (result.IsError) {
          // The feature's error text is lowercased to match the other failure messages.
          return CommandArgumentStatus.NewConditionFailure (result.ErrorValue.ToLower ());
        }
        return CommandArgumentStatus.Enabled;
      }
      case SearchKind.DependencyGraph:
      case SearchKind.ProceduralGraph: {
        var graphService = workspaceService.ActiveGraphService;
        if (graphService == null) {
          return CommandArgumentStatus.NewConditionFailure ("graph unavailable");
        }
        var program = graphService.Value;
        if (CodeGraphServiceExtensions.TrySyntaxTranslationError (program, definedInObject) != null) {
          return CommandArgumentStatus.NewConditionFailure ("graph syntax translation error");
        }
        if (CodeGraphServiceExtensions.TryNameResolutionTranslationError (program, definedInObject) != null) {
          return CommandArgumentStatus.NewConditionFailure ("graph name resolution translation error");
        }
        var result = searchFeature.CheckIsSatisfied (graphDetail);
        if (result.IsError) {
          return CommandArgumentStatus.NewConditionFailure (result.ErrorValue.ToLower ());
        }
        return CommandArgumentStatus.Enabled;
      }
      // Reached by kinds such as those searchOf passes through unchanged, which are never enabled.
      default:
        return CommandArgumentStatus.NewConditionFailure ("unknown search feature");
    }
  }
}

/// <summary>
/// Decides whether an outline entry is written to the object view settings.
/// </summary>
[AutoOpen]
public static class ObjectViewSettingsViewModelExtensions {
  /// <summary>
  /// A null outline gives Skip. A virtual outline gives Skip unless includeVirtual is set.
  /// Everything else gives Write, for example a non-virtual outline with includeVirtual false.
  /// </summary>
  public static OutlineWriteAction ToSettings_OutlineWriteAction (this ObjectViewSettingsViewModel viewModel, OutlineDataViewModel outline) {
    if (outline == null) {
      return OutlineWriteAction.Skip;
    }
    if (outline.IsVirtual && !viewModel.includeVirtual) {
      return OutlineWriteAction.Skip;
    }
    return OutlineWriteAction.Write;
  }
}

/// <summary>
/// Forwards operation start events to a window.
/// </summary>
[RequireQualifiedAccess]
public static class OperationWindowProgress {
  /// <summary>
  /// Each OperationStarted event is delivered on the UI thread's synchronization context and added
  /// to the window. Disposing the returned handle detaches the handler, so the caller owns it for
  /// the window's lifetime.
  /// </summary>
  public static IDisposable subscribe (WindowViewModel window, OperationsViewModel operations) {
    return Observable.FromEvent<OperationStarted, OperationStartedEventArgs> (
        handler => (sender, args) => handler (args),
        handler => operations.OperationStarted += handler,
        handler => operations.OperationStarted -= handler)
      .ObserveOn (UIThreadSynchronizationContext.Current)
      .Subscribe (args => { _ = window.AddOperationAsync (args); });
  }
}
