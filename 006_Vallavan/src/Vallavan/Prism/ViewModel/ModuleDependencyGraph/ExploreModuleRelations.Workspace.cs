/*
 * Static helpers for the module dependency graph view model; most take the view model and read or
 * change its state. One group reads the selected workspace resolution step: it describes the
 * step's event and splits its module states into resolved modules keyed by id and unresolved
 * requirements. Another handles viewer interaction, such as hover highlighting that restores the
 * previous object before styling the new one, context-menu clipboard copies and pointer
 * forwarding. The rest drive graph rebuilds: building an MSAGL graph, choosing compact node cards
 * for large graphs, keeping an anchor module's screen offset, tracking the layout flag and
 * exporting a PNG.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Helpers;
using DpiScale = Vallavan.Prism.Mvvm.Helpers.DpiScale;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.ViewModel.GraphControl;
using Vallavan.Prism.ViewModel.GraphHost;
using Vallavan.Prism.ViewModel.Msagl;
using Vallavan.Workspace;
using MsaglGraph = Microsoft.Msagl.Drawing.Graph;
using ModuleSkinColor = Vallavan.Prism.Skin.Graph.Module.Color;

namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph
{
	using Modules = Vallavan.Workspace.Modules;

	internal static partial class ExploreModuleRelations
	{
		internal static int StepIndex(KeyValuePair<int, WorkspaceResolutionStep> entry)
		{
			return entry.Key;
		}

		internal static WorkspaceResolutionStep SelectedStep(ModuleDependencyGraphViewModel vm, FSharpMap<int, WorkspaceResolutionStep> causalChain)
		{
			// Indexing an F# map with a missing key throws, so selectedResolutionStepIndex must be
			// a key of the causal chain.
			return causalChain[vm.selectedResolutionStepIndex];
		}

		// Human-readable description of the event behind the selected resolution step.
		internal static string DescribeSelectedStep(ModuleDependencyGraphViewModel vm)
		{
			// selectedResolutionStep is read through .Value, so a step must already be selected
			// before this is called.
			switch (vm.selectedResolutionStep.Value.Event)
			{
				case WorkspaceResolutionEvent.Intrinsic intrinsic:
					return "workspace module \"" + intrinsic.Item.Path.Name + "\"";
				case WorkspaceResolutionEvent.Dependency dependency:
					return "package module \"" + dependency.Item.Path.Name + "\"";
				case WorkspaceResolutionEvent.DependencyMagic magic:
					// The tag picks the magic kind: tag 0 gives "system dependencies", tag 2 gives
					// "propagated dependencies", and any other tag falls through to "application".
					switch (magic.Item.Tag)
					{
						case 0:
							return "system dependencies";
						case 2:
							return "propagated dependencies";
						default:
							return "application";
					}
				// An event of any other kind gets an empty description instead of an exception.
				default:
					return "";
			}
		}

		internal static FSharpMap<Guid, ResolvedModule> ResolvedModulesById(ModuleDependencyGraphViewModel vm)
		{
			// Only states whose Resolution holds a value are kept. Map.ofSeq keeps the last entry
			// for a repeated module id.
			var resolved = vm.selectedResolutionStep.Value.State
				.Where(kv => kv.Value.Resolution.IsValueSome)
				.Select(kv => kv.Value.Resolution.Value);
			return MapModule.OfSeq(resolved.Select(r => Tuple.Create(r.Module.Id, r)));
		}

		internal static FSharpMap<ModuleRef, RequiredModuleStatus> UnresolvedModules(ModuleDependencyGraphViewModel vm)
		{
			// This is the complement of ResolvedModulesById: it keeps the entries with no
			// resolution, keyed by the required module reference.
			var unresolved = vm.selectedResolutionStep.Value.State
				.Where(kv => kv.Value.Resolution.IsValueNone)
				.Select(kv => Tuple.Create(kv.Key, kv.Value));
			return MapModule.OfSeq(unresolved);
		}

		internal static FSharpOption<ResolvedModule> TryGetResolution(KeyValuePair<ModuleRef, RequiredModuleStatus> entry)
		{
			var resolution = entry.Value.Resolution;
			// In C#, a null FSharpOption is F# None, so an unresolved entry maps to None.
			if (!resolution.IsValueSome) return null;
			return FSharpOption<ResolvedModule>.Some(resolution.Value);
		}

		// Every known module id, each followed by the ids of its dependencies.
		internal static IEnumerable<Guid> AllModuleAndDependencyIds(ModuleDependencyGraphViewModel vm)
		{
			// Ids are not de-duplicated. A module that is also a dependency of another module is
			// yielded more than once, so callers must tolerate repeats.
			foreach (var module in vm.context.Symbols.AllModules)
			{
				yield return module.Id;
				foreach (var dependency in module.Dependencies)
				{
					yield return dependency.Id;
				}
			}
		}

		internal static bool IsLayeredOrMds(MsaglLayoutKind kind)
		{
			return kind.Equals(MsaglLayoutKind.Layered) || kind.Equals(MsaglLayoutKind.Mds);
		}

		internal static bool AnyEmphasis(RelationalEmphasis emphasis)
		{
			return true;
		}

		// Hover handling: restores the previously highlighted object and highlights the node or edge under the cursor.
		internal static void OnObjectUnderMouseCursorChanged(ModuleDependencyGraphViewModel vm, ObjectUnderMouseCursorChangedEventArgs e)
		{
			try
			{
				// The old drawing object's attributes are restored before the new object is
				// styled. Otherwise a stale highlight would remain when the cursor moves between
				// objects.
				vm.UpdateObjectUnderCursor();
				vm.selectedModuleDrawingObject = e.OldObject == null ? null : e.OldObject.DrawingObject;
				if (vm.selectedModuleDrawingObject != null)
				{
					vm.RestoreSelectedObjAttr();
					vm.selectedModuleDrawingObject = null;
				}
				if (vm.GetViewer().ObjectUnderMouseCursor != null)
				{
					vm.selectedModuleDrawingObject = TypeOperations.castAs<DrawingObject>(vm.GetViewer().ObjectUnderMouseCursor);
					switch (vm.selectedModuleDrawingObject)
					{
						case Node node:
							// beginNodeHover returns the attributes to restore later. If it
							// returns null, the field is cleared below so that the next hover
							// change does not try to restore a node that was never restyled.
							vm.selectedObjectAttr = MsaglGraphControlOps.beginNodeHover(node, SkinColors.lookupMsaglColor(ModuleSkinColor.UnderCursorNodeStrokeColor.ResourceKey), 0.5, PrismSettings.Instance.UseModuleNodeCards);
							if (vm.selectedObjectAttr != null)
							{
								vm.GetViewer().Invalidate(e.NewObject);
							}
							else
							{
								vm.selectedModuleDrawingObject = null;
							}
							break;
						// Edge hover always invalidates, because its result is not null-checked.
						case Edge edge:
							vm.selectedObjectAttr = MsaglGraphControlOps.beginEdgeHover(edge, SkinColors.lookupMsaglColor(ModuleSkinColor.UnderCursorEdgeStrokeColor.ResourceKey));
							vm.GetViewer().Invalidate(e.NewObject);
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed, so a failure while hovering never escapes
				// the viewer's event.
				vm.logger.LogError(ex, "ObjectUnderMouseCursorChanged: {Error}");
			}
		}

		internal static void ShowModuleDetails(ModuleDependencyGraphViewModel vm, Guid moduleId)
		{
			// The details setting is switched on before the module is resolved, so the details
			// panel is shown even if no module definition is found.
			PrismSettings.Instance.ShowModuleGraphDetails = true;
			vm.ActiveSelectedModule = MemoryManagement.Resolve<WorkspaceViewModel>(vm.contextViewModel).GetModuleDefinitionOrDefault(moduleId);
		}

		internal static void SelectModule(ModuleDependencyGraphViewModel vm, Guid moduleId)
		{
			vm.context.SelectModule(moduleId);
		}

		internal static void CopyModuleId(ModuleDependencyGraphViewModel vm, Guid moduleId)
		{
			try
			{
				// Clipboard access can fail, for example when another process holds the clipboard.
				// The failure is only logged.
				System.Windows.Clipboard.SetText(moduleId.ToString());
			}
			catch (Exception ex)
			{
				vm.logger.LogError(ex, "ModuleGraph context menu: clipboard copy failed.");
			}
		}

		internal static void CopyModuleName(ModuleDependencyGraphViewModel vm, Vallavan.Workspace.Module md)
		{
			try
			{
				System.Windows.Clipboard.SetText(md.Name);
			}
			catch (Exception ex)
			{
				vm.logger.LogError(ex, "ModuleGraph context menu: clipboard copy failed.");
			}
		}

		internal static void Redraw(ModuleDependencyGraphViewModel vm)
		{
			vm.UpdateGraph(null);
		}

		internal static void ClearHighlights(ModuleDependencyGraphViewModel vm)
		{
			vm.HighlightModules(SeqModule.Empty<Guid>());
			// Highlights are cleared first, and the redraw then runs inside WithViewportPreserved
			// so the view does not jump.
			vm.WithViewportPreserved(null, FuncConvert.FromAction(() => vm.UpdateGraph(null)));
		}

		internal static void OnGraphHostPointer(ModuleDependencyGraphViewModel vm, GraphHostPointer pointer)
		{
			// The pointer argument is ignored. Only the view model, or the view model and the
			// control, are forwarded.
			HandlePointer(vm);
		}

		internal static void OnGraphHostPointer(ModuleDependencyGraphViewModel vm, PrismGraphControl control, GraphHostPointer pointer)
		{
			HandleControlPointer(vm, control);
		}

		internal static void BeginLayout(ModuleDependencyGraphViewModel vm)
		{
			vm.LayoutInProgress = true;
		}

		internal static void EndLayout(ModuleDependencyGraphViewModel vm)
		{
			vm.LayoutInProgress = false;
		}

		internal static bool IsModuleNode(Guid moduleId, Node node)
		{
			var tag = node.ModuleTag();
			if (tag == null) return false;
			return tag.ModuleId == moduleId;
		}

		// Where the viewport focus should land so the anchor module keeps its on-screen offset.
		internal static FSharpOption<Tuple<double, double>> AnchoredFocus(ModuleDependencyGraphViewModel vm, FSharpOption<Guid> anchorModuleId, FSharpOption<Tuple<double, double>> oldAnchorXY, PrismGraphControl.ViewportSnapshot snap)
		{
			// None is returned when there is no anchor or its position cannot be resolved. Without
			// a previous anchor position, the focus lands on the anchor itself.
			if (anchorModuleId == null) return null;
			var position = vm.TryResolveModulePosition(anchorModuleId.Value);
			if (position == null) return null;
			double x = position.Value.Item1;
			double y = position.Value.Item2;
			if (oldAnchorXY == null)
			{
				return FSharpOption<Tuple<double, double>>.Some(Tuple.Create(x, y));
			}
			double oldX = oldAnchorXY.Value.Item1;
			double oldY = oldAnchorXY.Value.Item2;
			// The offset between the old focus and the old anchor is reapplied to the new anchor.
			// For example, with the anchor now at (100,50), the old anchor at (280,190) and the
			// old focus at (300,200), the new focus is (120,60).
			return FSharpOption<Tuple<double, double>>.Some(Tuple.Create(x + (snap.FocusX - oldX), y + (snap.FocusY - oldY)));
		}

		internal static void LogViewportRestoreFailed(ModuleDependencyGraphViewModel vm, Exception ex)
		{
			vm.logger.LogError(ex, "ModuleGraph: viewport restore failed.");
		}

		internal static void StopUpdateTimer(ModuleDependencyGraphViewModel vm, Stopwatch stopWatch)
		{
			stopWatch.Stop();
			// The elapsed time of the last graph update is stored on the view model after the
			// stopwatch stops.
			vm.graphUpdateTimeSpan = stopWatch.Elapsed;
		}

		internal static MsaglGraph BuildGraph(ModuleDependencyGraphViewModel vm)
		{
			var graph = new MsaglGraph();
			// The layout config is applied before any nodes are added. Highlighted modules are
			// added ahead of PopulateGraph, and formatting and layout direction run on the
			// complete graph.
			MsaglGraphLayoutConfigModule.applyToGraph(vm.layoutConfig, graph);
			foreach (var moduleId in vm.highlightedModules)
			{
				graph.AddNode(vm.CreateNode(moduleId));
			}
			vm.PopulateGraph(graph);
			vm.FormatGraph(FSharpOption<MsaglGraph>.Some(graph));
			vm.RecomputeLayoutDirection(FSharpOption<MsaglGraph>.Some(graph));
			return graph;
		}

		// Large graphs get compact node cards.
		internal static void OnGraphSwapped(ModuleDependencyGraphViewModel vm, GraphViewer viewer, MsaglGraph newGraph)
		{
			// Either limit triggers compact cards. For example, 61 nodes with 10 edges is compact,
			// while 60 nodes with 120 edges is not.
			bool compact = newGraph.NodeCount > 60 || newGraph.EdgeCount > 120;
			vm.RegisterNodeCards(newGraph, compact);
		}

		internal static void LogGraphSwapFailed(ModuleDependencyGraphViewModel vm, Exception ex)
		{
			vm.logger.LogError(ex, "ModuleGraph: graph swap failed (continuing).");
		}

		internal static void FormatNode(ModuleDependencyGraphViewModel vm, Node node)
		{
			vm.FormatNode(node);
		}

		internal static void FormatEdge(ModuleDependencyGraphViewModel vm, Edge edge)
		{
			vm.FormatEdge(edge);
		}

		internal static void OnActiveSelectedModuleChanged(ModuleDependencyGraphViewModel vm, ModuleViewModel value)
		{
			// Selecting the System module forces showSystemMagicDependencies on and raises its own
			// change notification. The dependent properties are then refreshed and the graph is
			// redrawn.
			if (value != null && value.Id == Modules.System.Id)
			{
				_ = vm.SetAndThen<bool>(ref vm.showSystemMagicDependencies, true, "ActiveSelectedModule");
				vm.OnPropertyChanged("ShowSystemMagicDependencies");
			}
			vm.OnPropertyChanged("HasCurrentModule");
			vm.OnPropertyChanged("CurrentModule");
			vm.OnPropertyChanged("NavigateToUriCommand");
			vm.UpdateGraph(null);
		}

		internal static FSharpOption<IViewerObject> TryFindModuleEntity(Guid moduleId, IViewerObject entity)
		{
			if (entity is IViewerNode)
			{
				var node = TypeOperations.castAs<Node>(entity.DrawingObject);
				// Only viewer nodes whose drawing object is a Node tagged with the given module id
				// match. Edges and untagged nodes yield None.
				if (node != null && node.ModuleTag() != null && node.ModuleTag().ModuleId == moduleId)
				{
					return FSharpOption<IViewerObject>.Some(entity);
				}
				return null;
			}
			return null;
		}

		internal static System.Windows.FrameworkElement CreateNodeCard(ModuleNodeCardFactory.ModuleNodeCardData data, DrawingObject drawingObject)
		{
			// The drawing object is not used; the card is built from the data alone.
			return ModuleNodeCardFactory.create(data);
		}

		internal static bool IsLayoutIdle(ModuleDependencyGraphViewModel vm)
		{
			return !vm.LayoutInProgress;
		}

		internal static void SaveGraphImage(ModuleDependencyGraphViewModel vm)
		{
			var file = vm.context.DialogService.PromptSaveFile("Save graph to image file", ".png", "Image files (*.png)|*.png", null, null);
			// A null option means the save prompt returned no file, and nothing is written.
			if (file == null) return;
			var control = MemoryManagement.Resolve<PrismGraphControl>(vm.controlRef);
			// The image is written with DpiScale.Double, and the saved file is then shown in the
			// file explorer.
			control.SaveToPngFile(file.Value.FullName, DpiScale.Double);
			Shell.revealInFileExplorer(file.Value.FullName);
		}
	}
}
