using System;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using WorkspaceQuery = Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism
{
  public static partial class WorkspaceReports
  {
    // The diagnostics report once the code graph's status is known: its heading (the workspace,
    // the time and the graph's status), then the summary's sections (AppendUnresolvedModulesSection), then the file (WriteDiagnosticsFile).
    internal sealed partial class WriteDiagnosticsReport
    {
      public override FSharpAsync<Unit> Invoke(FSharpOption<CodeGraphStatus> status)
      {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Workspace diagnostics report");
        sb.AppendLine("Workspace: " + this.ctx.WorkspaceSource.Path.Value);
        sb.AppendLine("Created: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        sb.AppendLine("Code graph: " + (status == null ? "none" : status.Value.ToString()));
        var compilationUnits = this.ctx.ViewModel.CompilationUnitDiagnostics.diagnosticCompilationUnitsView;
        var summary = WorkspaceQuery.WorkspaceDiagnosticsSummary.Of(this.ctx.Workspace.Symbols, compilationUnits.Count);
        sb.AppendLine("Unresolved modules: " + summary.UnresolvedModuleCount);
        sb.AppendLine("Compilation units with errors: " + summary.CompilationUnitErrorCount);
        return new AppendUnresolvedModulesSection(this.ctx, this.outputFile, summary, sb).Invoke(null);
      }
    }
  }
}
