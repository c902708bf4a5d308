/*
 * Every member of the service follows one path: it builds a closure (a WorkspaceDialogClosures
 * class given this service, or an inline lambda), and onUi runs it, so the context is fetched
 * through getContext only when the closure runs. The three callbacks passed to the constructor are
 * the only state, and they are never reassigned here. The report exports skip onUi and hand back
 * their F# async unstarted. DumpProceduralInsights alone does its work here: it checks that a code
 * graph is loaded, then runs a background task that writes one line per insight to a temporary
 * file.
 */
namespace Vallavan.Prism
{
	using System;
	using System.Collections.Frozen;
	using System.IO;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using Microsoft.FSharp.Collections;
	using Microsoft.FSharp.Control;
	using Microsoft.FSharp.Core;
	using Vallavan.Prism.Mvvm.Interfaces;
	using Vallavan.Prism.ViewModel;
	using Vallavan.Services.WorkspaceQuery;
	using Vallavan.Syntax;
	using Vallavan.Workspace;
	using static Vallavan.Prism.WorkspaceDialogClosures;

	/// <summary>
	/// The workspace's dialogs (IWorkspaceDialogService): each is one of the WorkspaceDialogs
	/// functions, run on the UI thread against the workspace's context as it is when the dialog
	/// opens (WorkspaceDialogClosures hold the deferred actions); the reports run as the workspace's
	/// operations.
	/// </summary>
	[Serializable]
	public sealed class WorkspaceDialogService : IWorkspaceDialogService
	{
		/// <summary>
		/// The three callbacks are internal fields set only by the constructor; in this file only
		/// getContext is invoked, once per dialog call.
		/// </summary>
		internal FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>> goToPrismPath;
		internal FSharpFunc<int, bool> goToPosition;
		internal FSharpFunc<Unit, WorkspaceDialogContext> getContext;

		public WorkspaceDialogService(FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>> goToPrismPath, FSharpFunc<int, bool> goToPosition, FSharpFunc<Unit, WorkspaceDialogContext> getContext)
		{
			this.goToPrismPath = goToPrismPath;
			this.goToPosition = goToPosition;
			this.getContext = getContext;
		}

		/// <summary>
		/// Every dialog member funnels through here, so what the action returns is what the
		/// interface member returns, as with OpenObjectPicker's FSharpValueOption&lt;int&gt;.
		/// </summary>
		static T onUi<T>(FSharpFunc<Unit, T> action) => UIThread.Safe(action, null);

		FSharpValueOption<int> IWorkspaceDialogService.OpenObjectPicker(string title, FSharpOption<FSharpFunc<int, bool>> filter, FSharpOption<string> searchExpression) =>
			onUi(new OpenObjectPickerClosure(this, title, filter, searchExpression));

		/// <summary>
		/// getContext.Invoke(null) passes null as the argument, which is how F# represents its unit
		/// value in .NET; the same call appears in every member below.
		/// </summary>
		void IWorkspaceDialogService.UsagesWindow(Vallavan.Semantics.DeclarationReferenceSearchOptions searchOptions, FSharpOption<System.Windows.Window> ownerWindow) =>
			onUi(FuncConvert.FromAction<Unit>(_ => WorkspaceDialogs.usagesWindow(this.getContext.Invoke(null), searchOptions, ownerWindow)));

		void IWorkspaceDialogService.FlowsWindow(FlowOptions options) =>
			onUi(FuncConvert.FromAction<Unit>(_ => WorkspaceDialogs.flowsWindow(this.getContext.Invoke(null), options)));

		void IWorkspaceDialogService.ProceduralGraphWindow(int nodeId, Vallavan.License.FlowDirection direction, FSharpOption<int> limit) =>
			onUi(FuncConvert.FromAction<Unit>(_ => WorkspaceDialogs.proceduralGraphWindow(this.getContext.Invoke(null), nodeId, direction, limit)));

		void IWorkspaceDialogService.BuiltInFunctionSearchWindow(QualifiedObjectReference targetObjectRef) =>
			onUi(new BuiltInFunctionSearchWindowClosure(this, targetObjectRef));

		void IWorkspaceDialogService.OpenTransferFieldsDialog(int sourceTable, int targetTable, FSharpOption<Guid> searchFromModuleId) =>
			onUi(new OpenTransferFieldsDialogClosure(this, sourceTable, targetTable, searchFromModuleId));

		void IWorkspaceDialogService.GoToPositionDialog() => onUi(new GoToPositionDialogClosure(this));

		void IWorkspaceDialogService.GoToPrismPathDialog() => onUi(new GoToPrismPathDialogClosure(this));

		void IWorkspaceDialogService.SearchPaletteDialog(FSharpList<string> initialTokens) => onUi(new SearchPaletteDialogClosure(this, initialTokens));

		void IWorkspaceDialogService.PinnedSearchDialog(FSharpList<string> initialTokens) => onUi(new PinnedSearchDialogClosure(this, initialTokens));

		void IWorkspaceDialogService.FreeTextSearchDialog(SearchScopeEnum scope) => onUi(new FreeTextSearchDialogClosure(this, scope));

		void IWorkspaceDialogService.WorkspaceExplorerDialog() => onUi(new WorkspaceExplorerDialogClosure(this));

		void IWorkspaceDialogService.ExploreWorkspacePath() => onUi(new ExploreWorkspacePathClosure(this));

		void IWorkspaceDialogService.ModuleDependencyGraph(FSharpOption<Guid> moduleId) => onUi(new ModuleDependencyGraphClosure(this, moduleId));

		Vallavan.Prism.Mvvm.ViewModels.ViewModel IWorkspaceDialogService.GetModuleDependencyGraph(FSharpOption<Guid> focusModule) =>
			onUi(FuncConvert.FromFunc<Unit, Vallavan.Prism.Mvvm.ViewModels.ViewModel>(_ => WorkspaceDialogs.getModuleDependencyGraph(this.getContext.Invoke(null), focusModule)));

		void IWorkspaceDialogService.NamespaceUsageDetailsDialog(NamespaceName source, NamespaceName target) => onUi(new NamespaceUsageDetailsDialogClosure(this, source, target));

		void IWorkspaceDialogService.ExploreTableRelations(int table) => onUi(new ExploreTableRelationsClosure(this, table));

		void IWorkspaceDialogService.ExploreOutline() => onUi(new ExploreOutlineClosure(this));

		void IWorkspaceDialogService.SaveObjectDependenciesDialog() => onUi(new SaveObjectDependenciesDialogClosure(this));

		void IWorkspaceDialogService.SaveUnreferencedObjectsDialog() => onUi(new SaveUnreferencedObjectsDialogClosure(this));

		void IWorkspaceDialogService.SaveOnPremProcedureUsagesDialog() => onUi(new SaveOnPremProcedureUsagesDialogClosure(this));

		void IWorkspaceDialogService.CodeFragmentWindow(FSharpList<ITreeNode> nodes, ITreeNode result, string title) => onUi(new CodeFragmentWindowClosure(this, nodes, result, title));

		void IWorkspaceDialogService.OpenDependencyWindow() => onUi(new OpenDependencyWindowClosure(this));

		void IWorkspaceDialogService.SaveDependenciesDialog() => onUi(new SaveDependenciesDialogClosure(this));

		void IWorkspaceDialogService.SaveNameResolutionDialog() => onUi(new SaveNameResolutionDialogClosure(this));

		void IWorkspaceDialogService.SaveUnresolvedNamesDialog() => onUi(new SaveUnresolvedNamesDialogClosure(this));

		void IWorkspaceDialogService.SaveObjectAstDialog(FSharpOption<int> target) => onUi(new SaveObjectAstDialogClosure(this, target));

		void IWorkspaceDialogService.SaveUsagesDialog() => onUi(new SaveUsagesDialogClosure(this));

		/// <summary>
		/// The context is read inside the lambda, so the dump uses the workspace source path
		/// current when the lambda runs.
		/// </summary>
		void IWorkspaceDialogService.DumpSymbolIndex() =>
			onUi(FuncConvert.FromAction<Unit>(_ =>
			{
				var ctx = this.getContext.Invoke(null);
				WorkspaceDialogs.dumpSymbolIndex(ctx, ctx.WorkspaceSource.Path.Value);
			}));

		/// <summary>
		/// Writes the insights the active code graph finds for every object of the workspace, one
		/// line each, to a file in the temporary folder (the symbol index dump's place), and says where.
		/// </summary>
		void IWorkspaceDialogService.DumpProceduralInsights()
		{
			// Unlike the other dialogs, the context is read here on the calling thread, not inside
			// onUi.
			var ctx = this.getContext.Invoke(null);
			var service = ctx.Workspace.ActiveGraphService;
			// Both the active service and its graph index are F# options, so null means None;
			// either one missing stops the dump with a notice instead of a query.
			if (service == null || service.Value.GraphIndex == null)
			{
				onUi(FuncConvert.FromAction<Unit>(_ => ctx.DialogService.InformationDialog("Procedural insights", "Load a code graph first: the insights are found in it.", null)));
				return;
			}
			// The task is discarded, not awaited: the call returns at once, and
			// dumpProceduralInsights catches its own exceptions and logs them, so nothing reaches
			// this caller.
			_ = dumpProceduralInsights(ctx, service.Value);
		}

		static async Task dumpProceduralInsights(WorkspaceDialogContext ctx, Vallavan.Graph.ICodeGraphService service)
		{
			var symbols = ctx.Workspace.Symbols;
			// The file goes to the temporary folder, and its name carries the local time to the
			// second.
			var path = Path.Join(Path.GetTempPath(), "prism-procedural-insights-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".txt");
			var text = new StringBuilder();
			try
			{
				foreach (var objectSymbol in symbols.ObjectSymbols)
				{
					// Each query gets the service, its graph index, one object symbol, an empty
					// set and CancellationToken.None, so a running dump can't be cancelled through
					// the token.
					var options = new InsightsQueryOptions(service, service.GraphIndex.Value, objectSymbol, FrozenSet<int>.Empty, CancellationToken.None, ctx.Logger);
					// The objects are queried one at a time; each query is awaited before the next
					// object starts, so the lines keep the order of ObjectSymbols.
					var results = await FSharpAsync.StartAsTask(InsightsQuery.findAsync(options), null, null);
					// Each result adds one tab-separated line: the object's full reference text,
					// the result's runtime type name, then its Declaration.
					foreach (var result in results)
						text.AppendLine($"{symbols.Format(objectSymbol, ObjectReferenceFormat.Full)}\t{result.GetType().Name}\t{result.Declaration}");
				}
				// The whole text is written at once after the last object; if any query throws,
				// the catch skips this write, so no partial file is left.
				await File.WriteAllTextAsync(path, text.ToString());
				ctx.Logger.Information("Procedural insights written to {Path}", path);
				// The awaits may resume off the UI thread, so the confirmation dialog goes back
				// through onUi.
				onUi(FuncConvert.FromAction<Unit>(_ => ctx.DialogService.InformationDialog("Procedural insights", "Written to " + path, null)));
			}
			catch (Exception ex)
			{
				// A failure is only logged; unlike the no-graph case above, the user sees no
				// dialog.
				ctx.Logger.Error(ex, "Dumping procedural insights failed");
			}
		}

		void IWorkspaceDialogService.ObjectSweep(ObjectSweepOptions options) =>
			onUi(FuncConvert.FromAction<Unit>(_ => Vallavan.Prism.ObjectSweep.sweepToDesktop(this.getContext.Invoke(null), options)));

		/// <summary>
		/// These exports read the context when the member is called, not when the returned async
		/// runs, and they don't pass through onUi.
		/// </summary>
		FSharpAsync<Unit> IWorkspaceDialogService.ExportObjectSweepReportAsync(Uri outputFile, ObjectSweepOptions options) =>
			Vallavan.Prism.ObjectSweep.exportAsync(this.getContext.Invoke(null), outputFile, options);

		FSharpAsync<Unit> IWorkspaceDialogService.ExportFindUsagesReportAsync(Uri outputFile, int alObject) =>
			WorkspaceReports.exportFindUsagesReportAsync(this.getContext.Invoke(null), outputFile, alObject);

		FSharpAsync<Unit> IWorkspaceDialogService.ExportImmediateInsightsReportAsync(Uri outputFile, int alObject) =>
			WorkspaceReports.exportImmediateInsightsReportAsync(this.getContext.Invoke(null), outputFile, alObject);

		FSharpAsync<Unit> IWorkspaceDialogService.ExportWorkspaceDiagnosticsReportAsync(Uri outputFile) =>
			WorkspaceReports.exportWorkspaceDiagnosticsReportAsync(this.getContext.Invoke(null), outputFile);
	}
}
