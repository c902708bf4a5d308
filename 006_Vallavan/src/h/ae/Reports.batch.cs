using System;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using SkinResources=Vallavan.Prism.SkinResources;
using ReportOutputSpec=Vallavan.Prism.Reporting.ReportOutputSpec;
using ReportKind=Vallavan.Prism.Reporting.ReportKind;
using ReportOutputKind=Vallavan.Prism.Reporting.ReportOutputKind;
using BatchReportExecutor=Vallavan.Prism.Developer.BatchReportExecutor;
using FilePath=Vallavan.FileSystem.FilePath;
namespace h.ae;

/// <summary>One row of the report batch's results: how its operation ended, the file it wrote and a note.</summary>
internal sealed record ReportBatchResult<TCanceled, TFaulted, TReport, TStatus>(TCanceled IsCanceled, TFaulted IsFaulted, TReport Report, TStatus Status);

// The report batch: the usable targets run into a folder the user picks, then the results table.
internal static partial class Reports
{
  /// <summary>
  /// Asks for the folder the reports go to (none: the batch does not run; with no usable target, only the
  /// message about the unusable ones is shown), runs the usable targets there one after another, and shows
  /// the results table with the unusable targets under it.
  /// </summary>
  [Serializable]
  internal sealed class RunBatch : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public IsUsableTargetFunc isUsableTarget;
    public ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> checkedTargets;
    public StringBuilder unusableTargetsMsg;
    public ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets;

    internal RunBatch(Vallavan.Prism.ViewModel.ReportsViewModel @this, IsUsableTargetFunc isUsableTarget, ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> checkedTargets, StringBuilder unusableTargetsMsg, ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets) {
      this.@this = @this;
      this.isUsableTarget = isUsableTarget;
      this.checkedTargets = checkedTargets;
      this.unusableTargetsMsg = unusableTargetsMsg;
      this.unusableTargets = unusableTargets;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      var workspace = this.@this.workspace;
      var isUsable = (FSharpFunc<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>,bool>)((FSharpTypeFunc)((FSharpTypeFunc)isUsableTarget.Specialize<ReportKind>()).Specialize<ReportOutputSpec>()).Specialize<string>();
      ImmutableArray<Tuple<ReportKind,ReportOutputKind>> targets = checkedTargets.Where(isUsable.Invoke).Select(ToOutputKey.Instance.Invoke).ToImmutableArray();
      if(targets.IsEmpty) 
      {
        if(unusableTargetsMsg.Length > 0) 
        {
          workspace.DialogService.InformationDialog("Reports", unusableTargetsMsg.ToString(), null);
        }
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      string initialDirectory = this.@this.lastReportPath ?? FilePath.FromOption(workspace.WorkspaceSource.WorkspacePath).Value;
      string folder = workspace.DialogService.OpenDirectoryDialog("Save reports", "reports", initialDirectory);
      // A cancelled folder choice runs nothing.
      if(string.IsNullOrEmpty(folder)) 
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      this.@this.LastReportPath = folder;
      var options = new BatchReportExecutor.Options(targets, workspace, folder, workspace.Application.Logger);
      var computation = BatchReportExecutor.executeReportTargetsAsync(options);
      return AsyncPrimitives.MakeAsync<Unit>(new BindBatchResults { @this = this.@this, unusableTargets = unusableTargets, computation = computation });
    }
  }

  internal sealed partial class AddUnusableTargetCells
  {
    /// <summary>A row for a target that could not run: the report's name and, in the error colour, why.</summary>
    public override FSharpAsync<Unit> Invoke(Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>> target) {
      ReportKind reportKind = target.Item1;
      FSharpResult<ReportOutputSpec,string> result = target.Item2;
      TextBlock col1 = new TextBlock();
      col1.Text = reportKind.Name;
      col1.Margin = new System.Windows.Thickness(0, 0, 10, 0);
      Grid.SetRow(col1, row.contents);
      Grid.SetColumn(col1, 0);
      TextBlock col2 = new TextBlock();
      col2.Text = result.IsError ? result.ErrorValue : "";
      col2.Foreground = SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
      hasErrors.contents = true;
      var computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new PlaceUnusableTargetCells(resultsTable, row, col1, col2));
      var part2 = new AfterUnusableTargetStatus(computation1);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterUnusableTargetStatus(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(), part2));
    }
  }
}
