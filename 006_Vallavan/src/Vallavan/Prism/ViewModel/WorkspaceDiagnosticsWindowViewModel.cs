/*
 * Window view model for compilation units with errors. It exposes a titled error count, a
 * collection view of units, the filter expression text and a selected unit that notifies on
 * change.
 */
namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using System;
using System.ComponentModel;
using System.Windows;

[Serializable]
public sealed class WorkspaceDiagnosticsWindowViewModel:
    WindowViewModel
{
    int errorCount;

    /// <summary>
    /// With errorCount 3 the title reads "Compilation unit errors (3)".
    /// </summary>
    public override string WindowTitle => $"Compilation unit errors ({this.errorCount})";

    string? filterExpr;
    Func<CompilationUnitViewModel, bool>? filter;

    public ICollectionView DiagnosticCompilationUnitsView => this.diagnosticCompilationUnitsView;

    public string? FilterExpression => this.filterExpr;

    CompilationUnitViewModel? selectedNode;
    public CompilationUnitViewModel? SelectedNode
    {
        get => this.selectedNode;
        set => this.Set(ref this.selectedNode, value);
    }

    ICollectionView diagnosticCompilationUnitsView = null!;
}
