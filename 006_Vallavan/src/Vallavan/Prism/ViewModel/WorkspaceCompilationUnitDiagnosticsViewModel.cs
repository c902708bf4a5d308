/*
 * Presents the workspace's compilation units through a filtered list view that shows only units
 * whose HasException is set, and tracks which unit is selected. The view is built once in the
 * constructor over the workspace's CompilationUnits collection.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[Serializable]
[Sealed]
public sealed class WorkspaceCompilationUnitDiagnosticsViewModel : ViewModel
{
	/// <summary>
	/// Starts empty and is exposed for reading only, through FilterExpression.
	/// </summary>
	internal string filterExpr;

	internal FSharpFunc<CompilationUnitViewModel, bool> filter;

	internal CompilationUnitViewModel selectedNode;

	internal ListCollectionView<CompilationUnitViewModel, ObservableCollection<CompilationUnitViewModel>> diagnosticCompilationUnitsView;

	/// <summary>The workspace's compilation units, those that failed to compile shown.</summary>
	public WorkspaceCompilationUnitDiagnosticsViewModel(WorkspaceViewModel workspace)
	{
		filterExpr = "";
		// The default predicate keeps only units that failed with an exception.
		filter = FuncConvert.FromFunc<CompilationUnitViewModel, bool>(unit => unit.HasException);
		diagnosticCompilationUnitsView = new ListCollectionView<CompilationUnitViewModel, ObservableCollection<CompilationUnitViewModel>>(workspace.CompilationUnits);
		// The view's filter calls through the filter field on every evaluation, so a function
		// stored there later decides the evaluations that follow; the cast expects every item to
		// be a CompilationUnitViewModel.
		diagnosticCompilationUnitsView.Filter = item => filter.Invoke((CompilationUnitViewModel)item);
	}

	public ListCollectionView<CompilationUnitViewModel, ObservableCollection<CompilationUnitViewModel>> DiagnosticCompilationUnitsView => diagnosticCompilationUnitsView;

	public string FilterExpression => filterExpr;

	public CompilationUnitViewModel SelectedNode
	{
		get => selectedNode;
		// Assignment goes through the base Set helper and passes the property name with it.
		set => Set(ref selectedNode, value, "SelectedNode");
	}
}
