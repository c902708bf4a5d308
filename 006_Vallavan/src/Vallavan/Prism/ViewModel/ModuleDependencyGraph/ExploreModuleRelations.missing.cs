using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Msagl;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.ViewModel.GraphControl;
using Vallavan.Workspace;
using Module = Vallavan.Workspace.Module;

namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph
{
	using Modules = Vallavan.Workspace.Modules;

	// The module page's status of a node, its commands, and what a click and a right click on the
	// graph do.
	internal static partial class ExploreModuleRelations
	{
		/// <summary>
		/// The well-known modules keep their fixed status; otherwise a resolution makes the module
		/// Resolved (Propagator when it hands its dependencies on), and without one a module the
		/// workspace knows is UnresolvedKnown, any other UnresolvedUnknown.
		/// </summary>
		internal static ModuleNodeStatus resolveModuleNodeStatus(Guid moduleId, FSharpOption<ResolvedModule> resolution, FSharpOption<Module> module, Unit unitVar)
		{
			if (moduleId == Modules.Artificial.Id) return ModuleNodeStatus.Artificial;
			if (moduleId == Modules.System.Id || moduleId == Modules.SystemApplication.Id || moduleId == Modules.BaseApplication.Id) return ModuleNodeStatus.System;
			if (resolution != null)
			{
				return module != null && WorkspaceModuleExtensions.isPropagator(module.Value) ? ModuleNodeStatus.Propagator : ModuleNodeStatus.Resolved;
			}
			return module != null ? ModuleNodeStatus.UnresolvedKnown : ModuleNodeStatus.UnresolvedUnknown;
		}

		internal static FSharpFunc<T, Unit> navigateToUriAction<T>(ModuleDependencyGraphViewModel vm) =>
			ModuleViewModelMapExtensions.NavigateToUri<T>(vm.context);

		internal static FSharpFunc<T, bool> navigateToCanExecute<T>() where T : class =>
			ModuleViewModelMapExtensions.CanNavigateToUri<T>();

		internal static FSharpFunc<T, Unit> updateGraphAction<T>(ModuleDependencyGraphViewModel vm) =>
			FuncConvert.FromAction<T>(_ => Redraw(vm));

		// The graph is rebuilt only while no layout runs.
		internal static FSharpFunc<T, bool> updateGraphCanExecute<T>(ModuleDependencyGraphViewModel vm) =>
			FuncConvert.FromFunc<T, bool>(_ => IsLayoutIdle(vm));

		internal static FSharpFunc<T, Unit> saveGraphAsPngAction<T>(ModuleDependencyGraphViewModel vm) =>
			FuncConvert.FromAction<T>(_ => SaveGraphImage(vm));

		/// <summary>
		/// A click selects the module under the cursor, or clears the selection when it is the
		/// selected one (or nothing is under the cursor); the graph is restyled either way.
		/// </summary>
		internal static void HandlePointer(ModuleDependencyGraphViewModel vm)
		{
			var current = vm.CurrentModule;
			vm.ActiveSelectedModule = vm.ActiveSelectedModule != null && current != null && vm.ActiveSelectedModule.Id == current.Id ? null : current;
			vm.FormatGraph(null);
		}

		/// <summary>A right click on a module's node offers its menu: details, workspace, copies, and the highlights.</summary>
		internal static void HandleControlPointer(ModuleDependencyGraphViewModel vm, PrismGraphControl control)
		{
			if (GraphNodeDataExtensions.nodeData(vm.nodeUnderCursor) is not { } data)
			{
				return;
			}
			var moduleId = data.moduleId;
			var module = vm.context.Symbols?.TryGetModule(moduleId);
			var items = new List<GraphNodeMenuItem>
			{
				GraphNodeMenuItem.Of("Show details", FuncConvert.FromAction(() => ShowModuleDetails(vm, moduleId))),
				GraphNodeMenuItem.Of("Show in Workspace", FuncConvert.FromAction(() => SelectModule(vm, moduleId))),
				GraphNodeMenuItem.Of("Copy module Id", FuncConvert.FromAction(() => CopyModuleId(vm, moduleId))),
			};
			if (module != null && !string.IsNullOrEmpty(module.Value.Name))
			{
				items.Add(GraphNodeMenuItem.Of("Copy module name", FuncConvert.FromAction(() => CopyModuleName(vm, module.Value))));
			}
			items.Add(GraphNodeMenuItem.Of("Highlight neighbourhood", FuncConvert.FromAction(() => HighlightNeighbourhood(vm, moduleId))));
			items.Add(GraphNodeMenuItem.Of("Clear highlights", FuncConvert.FromAction(() => ClearHighlights(vm))));
			Vallavan.Prism.Msagl.MsaglExtensions.AddPopupMenus(control.GraphViewer, items.ToArray());
		}

		/// <summary>Highlights the module with the modules it depends on and those that depend on it, as last drawn.</summary>
		internal static void HighlightNeighbourhood(ModuleDependencyGraphViewModel vm, Guid moduleId)
		{
			var relations = vm.moduleDependencyGraph;
			vm.HighlightModules(new[] { moduleId }.Concat(relations.Successors(moduleId).Keys).Concat(relations.Predecessors(moduleId)));
			vm.WithViewportPreserved(FSharpOption<Guid>.Some(moduleId), FuncConvert.FromAction(() => vm.UpdateGraph(null)));
		}
	}
}

namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph
{
	using System.IO;
	using Vallavan.Prism.Mvvm.ViewModels.Windows;

	/// <summary>The module page's file prompt: the save dialog's file, None when it was cancelled.</summary>
	internal static class ModuleGraphDialogs
	{
		internal static FSharpOption<FileInfo> PromptSaveFile(this IDialogService dialogs, string caption, string defaultExtension, string filter, bool? overwritePrompt, bool? checkFileExists) =>
			dialogs.SaveFileDialog(caption, defaultExtension, filter, overwritePrompt, checkFileExists) is { } file ? FSharpOption<FileInfo>.Some(file) : null;
	}
}
