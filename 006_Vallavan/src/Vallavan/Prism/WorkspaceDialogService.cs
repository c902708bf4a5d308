/*
 * Opens the workspace's dialogs, tool windows and save-file exports, and each interface method
 * runs its work through UIThread.Safe. Three F# functions given at construction drive it.
 * getContext supplies the WorkspaceDialogContext, and goToPosition and goToPrismPath are handed to
 * the matching go-to dialogs. Most lambdas call getContext again for every value they need instead
 * of keeping one result; only OpenObjectPicker and CodeFragmentWindow read it once into a local.
 * The save methods give Application.SaveFile().Save the workspace service, a default file name and
 * a visitor that produces the content.
 */
namespace Vallavan.Prism
{
	using System;
	using System.Text;
	using Microsoft.FSharp.Collections;
	using Microsoft.FSharp.Control;
	using Microsoft.FSharp.Core;
	using Vallavan.Prism.Mvvm.Interfaces;
	using Vallavan.Prism.Mvvm.ViewModels.Windows;
	using Vallavan.Prism.ViewModel;
	using Vallavan.Semantics;
	using Vallavan.Syntax;
	using Vallavan.Workspace;

	/// Implementation of IWorkspaceDialogService; every dialog is opened on the UI thread.
	[Serializable]
	public sealed class WorkspaceDialogService : IWorkspaceDialogService
	{
		internal FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>> goToPrismPath;
		internal FSharpFunc<int, bool> goToPosition;
		/// <summary>
		/// Called with null because F# represents the unit value as null.
		/// </summary>
		internal FSharpFunc<Unit, WorkspaceDialogContext> getContext;

		public WorkspaceDialogService(FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>> goToPrismPath, FSharpFunc<int, bool> goToPosition, FSharpFunc<Unit, WorkspaceDialogContext> getContext)
		{
			this.goToPrismPath = goToPrismPath;
			this.goToPosition = goToPosition;
			this.getContext = getContext;
		}

		/// <summary>
		/// Returns whatever the dialog service's ShowDialog yields for the picker.
		/// </summary>
		FSharpValueOption<int> IWorkspaceDialogService.OpenObjectPicker(string title, FSharpOption<FSharpFunc<int, bool>> filter, FSharpOption<string> searchExpression)
		{
			return UIThread.Safe<FSharpValueOption<int>>(FuncConvert.FromFunc<Unit, FSharpValueOption<int>>(_ =>
			{
				var wc = getContext.Invoke(null);
				// Casts the service's Context to the concrete MemorySafeWorkspaceService, so any
				// other implementation raises an InvalidCastException here.
				var objectPickerDialog = new ObjectPickerDialog((MemorySafeWorkspaceService)wc.WorkspaceService.Context, wc.ViewModel.CurrentModuleId, wc.ViewModel.Table);

				objectPickerDialog.Title = title;

				// F# None is represented as null, so a non-null option means Some and its value is
				// applied.
				if (filter != null)
				{
					objectPickerDialog.RoutineOptions.Set(filter.Value);
				}

				if (searchExpression != null)
				{
					objectPickerDialog.SearchExpression = searchExpression.Value;
				}

				// Pre-selects the current object's table only while the view model has a Model.
				// Without one the picker gets ValueNone.
				var selectedTable = wc.ViewModel.Model != null ? FSharpValueOption<int>.NewValueSome(wc.CurrentObject.TableObjectId) : FSharpValueOption<int>.ValueNone;
				Interop.apply(objectPickerDialog, wc.Window, selectedTable);
				return wc.DialogService.ShowDialog(objectPickerDialog);
			}), null);
		}

		void IWorkspaceDialogService.BuiltInFunctionSearchWindow(QualifiedObjectReference target)
		{
			// Show opens the window without waiting for it, unlike the ShowDialogWithOwner calls
			// in the methods below.
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WindowService.Show(new BuiltInFunctionSearchWindow(target, getContext.Invoke(null).WorkspaceService))), null);
		}

		void IWorkspaceDialogService.OpenTransferFieldsDialog(int sourceTable, int targetTable, FSharpOption<Guid> searchFromModuleId)
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WindowService.ShowDialogWithOwner(new TransferFieldsDialog(sourceTable, targetTable, getContext.Invoke(null).WorkspaceService, searchFromModuleId: searchFromModuleId))), null);
		}

		void IWorkspaceDialogService.GoToPositionDialog()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WindowService.ShowDialogWithOwner(new GoToPositionDialog(goToPosition))), null);
		}

		void IWorkspaceDialogService.GoToPrismPathDialog()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WindowService.ShowDialogWithOwner(new GoToPrismPathDialog(goToPrismPath))), null);
		}

		void IWorkspaceDialogService.SearchPaletteDialog(FSharpList<string> initialTokens)
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WindowService.ShowDialogWithOwner(new SearchPaletteDialog(initialTokens))), null);
		}

		void IWorkspaceDialogService.PinnedSearchDialog(FSharpList<string> initialTokens)
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WindowService.ShowDialogWithOwner(new PinnedSearchDialog(initialTokens))), null);
		}

		void IWorkspaceDialogService.FreeTextSearchDialog(SearchScopeEnum searchScope)
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WindowService.ShowDialogWithOwner(new FreeTextSearchDialog(getContext.Invoke(null), searchScope))), null);
		}

		void IWorkspaceDialogService.WorkspaceExplorerDialog()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WindowService.ShowDialogWithOwner(new WorkspaceExplorerControl(getContext.Invoke(null)))), null);
		}

		void IWorkspaceDialogService.ExploreWorkspacePath()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ =>
			{
				// Builds the explorer model from a context and then calls Reset on it with a
				// further context from getContext, before showing it through the dialog service.
				var explorerModel = new WorkspaceExplorerModel(getContext.Invoke(null)).Reset(getContext.Invoke(null));
				getContext.Invoke(null).DialogService.ShowDialog(explorerModel);
			}), null);
		}

		void IWorkspaceDialogService.ModuleDependencyGraph(FSharpOption<Guid> moduleId)
		{
			// The graph window shows itself through its own Show, not through WindowService.
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => new ModuleDependencyGraph(getContext.Invoke(null), moduleId: moduleId).Show()), null);
		}

		void IWorkspaceDialogService.NamespaceUsageDetailsDialog(NamespaceName source, NamespaceName target)
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => new NamespaceUsageDetailsDialog(getContext.Invoke(null).WorkspaceService, source, target).ShowDialog()), null);
		}

		void IWorkspaceDialogService.ExploreTableRelations(int table)
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => new Dialogs.TableRelationsDialog(getContext.Invoke(null), table).ShowDialog()), null);
		}

		void IWorkspaceDialogService.ExploreOutline()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WorkspaceService.Workspace.Outline().Explore(new PrismHierarchyTreeTransform(getContext.Invoke(null).WorkspaceService))), null);
		}

		void IWorkspaceDialogService.SaveObjectDependenciesDialog()
		{
			// Every save method follows this pattern: the file name becomes the default name, and
			// the visitor, built with the context or its service, produces the content.
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).Application.SaveFile().Save(getContext.Invoke(null).WorkspaceService, "ObjectDependencies.json", new SaveObjectDependenciesDialogVisitor(getContext.Invoke(null)))), null);
		}

		void IWorkspaceDialogService.SaveUnreferencedObjectsDialog()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).Application.SaveFile().Save(getContext.Invoke(null).WorkspaceService, "UnreferencedObjects.json", new SaveUnreferencedObjectsDialogVisitor(getContext.Invoke(null).WorkspaceService))), null);
		}

		void IWorkspaceDialogService.SaveOnPremProcedureUsagesDialog()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).Application.SaveFile().Save(getContext.Invoke(null).WorkspaceService, "OnPremProcedureUsages.json", new SaveOnPremProcedureUsagesDialogVisitor(getContext.Invoke(null).WorkspaceService))), null);
		}

		void IWorkspaceDialogService.CodeFragmentWindow(FSharpList<ITreeNode> nodes, ITreeNode declNode, string source)
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ =>
			{
				// One context is read here and captured by the OnGoToDefinition handler, so later
				// clicks use this snapshot rather than a fresh one.
				var wc = getContext.Invoke(null);

				wc.WindowService.Show(new CodeFragmentWindow(source, nodes, declNode)
				{
					OnGoToDefinition = m =>
					{
						// An unresolved node aborts navigation with an exception instead of doing
						// nothing.
						var astObject = Tools.apply(m.AstObject);
						if (astObject == null)
						{
							throw new Exception("Failed to resove symbol");
						}

						FSharpValueOption<QualifiedObjectReference> reference;
						// When the owner has a name, the target is a member access of owner and
						// node names, for example owner "Customer" with node "Name", resolved
						// through the view model.
						if (m.MatchObjectContext.Owner is AstObject owner && !owner.NodeName.IsEmpty)
						{
							reference = wc.ViewModel.ResolveControlReference(FSharpValueOption<QualifiedObjectReference>.NewValueSome(
								new QualifiedObjectReference(wc.WorkspaceService.Namespace, ReferenceExpression.FromMemberAccess(owner.NodeName, Tools.apply(astObject.NodeName)))));
						}
						else
						{
							// Otherwise the decision goes by the node's code-transform object.
							// None, or a declaration in the current module, gives no target. An
							// App is resolved by the model's DataflowProducer, and a declaration
							// in another module is referenced through its declaration.
							var symbolObject = astObject.FindCodeTransformObject();
							if (symbolObject.IsNone)
							{
								reference = FSharpValueOption<QualifiedObjectReference>.ValueNone;
							}
							else if (symbolObject.Value is App app)
							{
								reference = wc.ViewModel.Model.DataflowProducer.ResolveApplicationElement(app);
							}
							else if (!symbolObject.Value.Declaration.ModuleId.Equals(wc.ViewModel.CurrentModuleId))
							{
								reference = wc.ViewModel.ResolveControlReference(FSharpValueOption<QualifiedObjectReference>.NewValueSome(
									new QualifiedObjectReference(wc.WorkspaceService.Namespace, NameSlot.AsExpression(symbolObject.Value.Declaration))));
							}
							else
							{
								reference = FSharpValueOption<QualifiedObjectReference>.ValueNone;
							}
						}

						// Navigates only when a reference was found, is not empty and carries a
						// namespace. Otherwise the click does nothing.
						if (reference.IsSome && !reference.Value.Reference.IsEmptyReference && reference.Value.Namespace != null)
						{
							wc.ViewModel.TrySelectObject(reference.Value);
						}

						// Null stands for F# unit as the handler's result.
						return null;
					}
				});
			}), null);
		}

		void IWorkspaceDialogService.OpenDependencyWindow()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).WindowService.Show(new DependencyViewerDialog(getContext.Invoke(null).WorkspaceService))), null);
		}

		void IWorkspaceDialogService.SaveDependenciesDialog()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).Application.SaveFile().Save(getContext.Invoke(null).WorkspaceService, "DependencyProfile.json", new SaveDependenciesDialogVisitor(getContext.Invoke(null).WorkspaceService))), null);
		}

		void IWorkspaceDialogService.SaveNameResolutionDialog()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).Application.SaveFile().Save(getContext.Invoke(null).WorkspaceService, "NameResolutions.json", new SaveNameResolutionDialogVisitor(getContext.Invoke(null).WorkspaceService))), null);
		}

		void IWorkspaceDialogService.SaveUnresolvedNamesDialog()
		{
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).Application.SaveFile().Save(getContext.Invoke(null).WorkspaceService, "UnresolvedNames.json", new SaveUnresolvedNamesVisitor(getContext.Invoke(null).WorkspaceService, getContext.Invoke(null).ViewModel.Model.DataflowProducer))), null);
		}

		void IWorkspaceDialogService.SaveObjectAstDialog([OptionalArgument] FSharpOption<int> target)
		{
			// Only whether target was given reaches the visitor, as its boolean flag.
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).Application.SaveFile().Save(getContext.Invoke(null).WorkspaceService, "ObjectAst.json", new PrismObjectIdVisitor(target != null, getContext.Invoke(null).CurrentObject, new SaveObjectAstDialogVisitor(getContext.Invoke(null).WorkspaceService)))), null);
		}

		void IWorkspaceDialogService.SaveUsagesDialog()
		{
			// Builds a query workflow over the model's DataflowProducer that writes one CSV line
			// per usage of the object-id parameter, then appends a summary.
			UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => getContext.Invoke(null).Application.SaveFile().Save(getContext.Invoke(null).WorkspaceService, "Usages.csv", new PrismObjectIdVisitor(true, getContext.Invoke(null).CurrentObject, Workflow.prepare(getContext.Invoke(null).ViewModel.Model.DataflowProducer, getContext.Invoke(null).WorkspaceService.Context, (state, reporter, ignored) =>
			{
				var q = query(state);
				return q.Bind(getParameterValue(Query.objectId), objectId =>
					q.Bind(Query.findUsages(objectId), usages =>
					{
						// The usage count serves both as the progress total and as the "objects
						// where this object is used" figure in the summary.
						var totalProgress = usages.Count;
						var currentProgress = 0;
						var sb = new StringBuilder();

						return q.Combine(
							q.For(usages, qualifiedObjectReference =>
								q.Bind(Query.checkExitCondition, exit =>
								{
									// The counter is a captured local raised before reporting, so
									// the reporter sees 1 of n up to n of n, for example 1/3, 2/3,
									// 3/3.
									currentProgress = currentProgress + 1;
									reporter(currentProgress, totalProgress);

									// Each line reads "namespace, reference" followed by CRLF.
									sb.Append(qualifiedObjectReference.Namespace.ToString());
									sb.Append(", ");
									sb.Append(qualifiedObjectReference.Reference.ToString());
									sb.Append("\r\n");
									return liftUnit();
								})),
							q.Delay(() =>
								q.Bind(Query.countObjects(Constant.MainScope, null), totalObjects =>
								{
									sb.Append($"Total number of objects: {totalObjects}\r\n");
									sb.Append($"Number of objects where this object is used: {totalProgress}\r\n");
									// Decimal math keeps the fraction. For example, 3 usages among
									// 120 objects gives 3 / 120 * 100 = 2.5%.
									sb.Append($"Percentage of usages: {(decimal)totalProgress / (decimal)totalObjects * 100.0M}%\r\n");
									return q.Return(sb.ToString());
								})));
					}));
			})))), null);
		}
	}
}
