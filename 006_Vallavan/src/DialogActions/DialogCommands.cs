/*
 * Wraps each workspace dialog action as an F# function value taking unit, so callers can hold and
 * run these actions as commands. Each class captures a WorkspaceDialogService and any arguments
 * its dialog needs when it is constructed. On Invoke, it asks the service's getContext for a
 * context and forwards that context and the captured values to the matching WorkspaceDialogs
 * function. PickObjectCommand is the only one that hands a result back. Every other command
 * returns the F# unit value, which is represented as null.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace DialogActions;

/// <summary>
/// Only a container for the nested command types; it declares no members of its own.
/// </summary>
internal static class DialogCommands
{
    /// <summary>
    /// Captures a picker title, an optional int predicate and an optional search expression.
    /// Invoking it returns the picker's value option of int unchanged, so a cancelled or empty pick
    /// is whatever the picker reports.
    /// </summary>
    [Serializable]
    internal sealed class PickObjectCommand : FSharpFunc<Unit, FSharpValueOption<int>>
    {
        /// <summary>
        /// The fields are public and mutable. Reassigning one after construction changes what the
        /// next Invoke passes to the dialog.
        /// </summary>
        public WorkspaceDialogService DialogService;
        public string title;
        /// <summary>
        /// In C#, an F# None arrives as null, and both None and Some are forwarded without
        /// inspection.
        /// </summary>
        public FSharpOption<FSharpFunc<int, bool>> filter;
        public FSharpOption<string> searchExpression;

        internal PickObjectCommand(
            WorkspaceDialogService dialogService,
            string title,
            FSharpOption<FSharpFunc<int, bool>> filter,
            FSharpOption<string> searchExpression)
        {
            DialogService = dialogService;
            this.title = title;
            this.filter = filter;
            this.searchExpression = searchExpression;
        }

        /// <summary>
        /// getContext is invoked with null, which is the F# unit value. This happens on every call,
        /// so the context reflects the service at the moment the command runs rather than when it
        /// was built.
        /// </summary>
        public override FSharpValueOption<int> Invoke(Unit unit) =>
            WorkspaceDialogs.openObjectPicker(DialogService.getContext.Invoke(null), title, filter, searchExpression);
    }

    /// <summary>
    /// Opens the built-in function search for the reference captured at construction.
    /// </summary>
    [Serializable]
    internal sealed class BuiltInFunctionSearchCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;
        /// <summary>
        /// Fixed per instance; a different target needs a new command.
        /// </summary>
        public QualifiedObjectReference target;

        internal BuiltInFunctionSearchCommand(WorkspaceDialogService dialogService, QualifiedObjectReference target)
        {
            DialogService = dialogService;
            this.target = target;
        }

        public override Unit Invoke(Unit unit)
        {
            // The dialog function's result is not used; only its side effect matters here.
            WorkspaceDialogs.builtInFunctionSearchWindow(DialogService.getContext.Invoke(null), target);
            // Returns null because F# represents unit as null, which is what callers typed against
            // FSharpFunc<Unit, Unit> expect.
            return null;
        }
    }

    /// <summary>
    /// Carries two table numbers plus an optional module Guid for the transfer-fields dialog.
    /// </summary>
    [Serializable]
    internal sealed class TransferFieldsCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;
        public int sourceTable;
        public int targetTable;
        public FSharpOption<Guid> searchFromModuleId;

        /// <summary>
        /// The source and target arguments are stored and forwarded in the same order. Swapping
        /// them at the call site swaps them in the dialog call too.
        /// </summary>
        internal TransferFieldsCommand(WorkspaceDialogService dialogService, int sourceTable, int targetTable, FSharpOption<Guid> searchFromModuleId)
        {
            DialogService = dialogService;
            this.sourceTable = sourceTable;
            this.targetTable = targetTable;
            this.searchFromModuleId = searchFromModuleId;
        }

        public override Unit Invoke(Unit unit)
        {
            // The optional module id goes through as is, and None is left for the dialog to
            // interpret.
            WorkspaceDialogs.openTransferFieldsDialog(DialogService.getContext.Invoke(null), sourceTable, targetTable, searchFromModuleId);
            return null;
        }
    }

    /// <summary>
    /// Besides the context, this command hands the dialog the same service's goToPosition member,
    /// so the dialog works with the service that created the command.
    /// </summary>
    [Serializable]
    internal sealed class GoToPositionCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal GoToPositionCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            // Both arguments come from the one DialogService instance held in the field.
            WorkspaceDialogs.goToPositionDialog(DialogService.getContext.Invoke(null), DialogService.goToPosition);
            return null;
        }
    }

    /// <summary>
    /// Takes only the service; everything else the dialog needs must come from the context.
    /// </summary>
    [Serializable]
    internal sealed class GoToPrismPathCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal GoToPrismPathCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            // No return value from the dialog is kept.
            WorkspaceDialogs.goToPrismPathDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Binds a search scope at construction, so searching in another scope needs a separate
    /// instance.
    /// </summary>
    [Serializable]
    internal sealed class FreeTextSearchCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;
        public SearchScopeEnum searchScope;

        internal FreeTextSearchCommand(WorkspaceDialogService dialogService, SearchScopeEnum searchScope)
        {
            DialogService = dialogService;
            this.searchScope = searchScope;
        }

        public override Unit Invoke(Unit unit)
        {
            // The scope is passed unchanged on every invocation.
            WorkspaceDialogs.freeTextSearchDialog(DialogService.getContext.Invoke(null), searchScope);
            return null;
        }
    }

    /// <summary>
    /// Parameterless apart from the service, like most of the search commands below.
    /// </summary>
    [Serializable]
    internal sealed class SymbolSearchCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SymbolSearchCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.symbolSearchDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Opens the field search with nothing but the current context.
    /// </summary>
    [Serializable]
    internal sealed class SearchFieldsCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SearchFieldsCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.searchFieldsDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Opens the workspace explorer with nothing but the current context.
    /// </summary>
    [Serializable]
    internal sealed class WorkspaceExplorerCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal WorkspaceExplorerCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.workspaceExplorerDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Opens the procedure search with nothing but the current context.
    /// </summary>
    [Serializable]
    internal sealed class SearchProceduresCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SearchProceduresCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.searchProceduresDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Opens the publisher search with nothing but the current context.
    /// </summary>
    [Serializable]
    internal sealed class SearchPublishersCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SearchPublishersCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.searchPublishersDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Runs the workspace path exploration with nothing but the current context.
    /// </summary>
    [Serializable]
    internal sealed class ExploreWorkspacePathCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal ExploreWorkspacePathCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.exploreWorkspacePath(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Captures an optional module id for the dependency graph.
    /// </summary>
    [Serializable]
    internal sealed class ModuleDependencyGraphCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;
        public FSharpOption<Guid> moduleId;

        internal ModuleDependencyGraphCommand(WorkspaceDialogService dialogService, FSharpOption<Guid> moduleId)
        {
            DialogService = dialogService;
            this.moduleId = moduleId;
        }

        public override Unit Invoke(Unit unit)
        {
            // None and Some are both forwarded; this command makes no choice of module itself.
            WorkspaceDialogs.moduleDependencyGraph(DialogService.getContext.Invoke(null), moduleId);
            return null;
        }
    }

    /// <summary>
    /// Holds a pair of namespace names, kept apart as source and target and passed in that order.
    /// </summary>
    [Serializable]
    internal sealed class NamespaceUsageDetailsCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;
        public NamespaceName source;
        public NamespaceName target;

        internal NamespaceUsageDetailsCommand(WorkspaceDialogService dialogService, NamespaceName source, NamespaceName target)
        {
            DialogService = dialogService;
            this.source = source;
            this.target = target;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.namespaceUsageDetailsDialog(DialogService.getContext.Invoke(null), source, target);
            return null;
        }
    }

    /// <summary>
    /// Shows workspace details from the context alone.
    /// </summary>
    [Serializable]
    internal sealed class WorkspaceDetailsCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal WorkspaceDetailsCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.workspaceDetails(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Holds a single table number fixed at construction.
    /// </summary>
    [Serializable]
    internal sealed class ExploreTableRelationsCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;
        public int table;

        internal ExploreTableRelationsCommand(WorkspaceDialogService dialogService, int table)
        {
            DialogService = dialogService;
            this.table = table;
        }

        public override Unit Invoke(Unit unit)
        {
            // The number is passed as an int without any range check here.
            WorkspaceDialogs.exploreTableRelations(DialogService.getContext.Invoke(null), table);
            return null;
        }
    }

    /// <summary>
    /// Opens the outline explorer from the context alone.
    /// </summary>
    [Serializable]
    internal sealed class ExploreOutlineCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal ExploreOutlineCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.exploreOutline(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// The first of a series of save commands. Each one takes only the service and lets its dialog
    /// read what it saves from the context.
    /// </summary>
    [Serializable]
    internal sealed class SaveObjectDependenciesCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SaveObjectDependenciesCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.saveObjectDependenciesDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Save command for unreferenced objects; it takes only the service.
    /// </summary>
    [Serializable]
    internal sealed class SaveUnreferencedObjectsCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SaveUnreferencedObjectsCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.saveUnreferencedObjectsDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Save command for procedure usages; it takes only the service.
    /// </summary>
    [Serializable]
    internal sealed class SaveOnPremProcedureUsagesCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SaveOnPremProcedureUsagesCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.saveOnPremProcedureUsagesDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Captures an F# list of tree nodes, one declaration node and a source string for the code
    /// fragment window.
    /// </summary>
    [Serializable]
    internal sealed class CodeFragmentWindowCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;
        /// <summary>
        /// An F# list is immutable, so the caller cannot change this list after it is captured,
        /// although the field itself can still be reassigned.
        /// </summary>
        public FSharpList<ITreeNode> nodes;
        public ITreeNode declNode;
        public string source;

        internal CodeFragmentWindowCommand(WorkspaceDialogService dialogService, FSharpList<ITreeNode> nodes, ITreeNode declNode, string source)
        {
            DialogService = dialogService;
            this.nodes = nodes;
            this.declNode = declNode;
            this.source = source;
        }

        public override Unit Invoke(Unit unit)
        {
            // All three captured values are forwarded in the same order they were given to the
            // constructor.
            WorkspaceDialogs.codeFragmentWindow(DialogService.getContext.Invoke(null), nodes, declNode, source);
            return null;
        }
    }

    /// <summary>
    /// Opens the dependency window from the context alone.
    /// </summary>
    [Serializable]
    internal sealed class OpenDependencyWindowCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal OpenDependencyWindowCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.openDependencyWindow(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Save command for dependencies; it takes only the service.
    /// </summary>
    [Serializable]
    internal sealed class SaveDependenciesCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SaveDependenciesCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.saveDependenciesDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Save command for name resolution; it takes only the service.
    /// </summary>
    [Serializable]
    internal sealed class SaveNameResolutionCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SaveNameResolutionCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.saveNameResolutionDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Save command for unresolved names; it takes only the service.
    /// </summary>
    [Serializable]
    internal sealed class SaveUnresolvedNamesCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SaveUnresolvedNamesCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.saveUnresolvedNamesDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Save command for an object's syntax tree; it takes only the service.
    /// </summary>
    [Serializable]
    internal sealed class SaveObjectAstCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SaveObjectAstCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.saveObjectAstDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }

    /// <summary>
    /// Save command for usages, the last of the save series, and it follows the same pattern.
    /// </summary>
    [Serializable]
    internal sealed class SaveUsagesCommand : FSharpFunc<Unit, Unit>
    {
        public WorkspaceDialogService DialogService;

        internal SaveUsagesCommand(WorkspaceDialogService dialogService)
        {
            DialogService = dialogService;
        }

        public override Unit Invoke(Unit unit)
        {
            WorkspaceDialogs.saveUsagesDialog(DialogService.getContext.Invoke(null));
            return null;
        }
    }
}
