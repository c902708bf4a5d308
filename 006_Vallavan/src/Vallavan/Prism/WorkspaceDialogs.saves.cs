using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Developer;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Semantics;

namespace Vallavan.Prism;

// The reports the save dialogs of WorkspaceDialogs start as operations (Reports writes them), and the
// navigation the go-to-path dialog runs.
public static partial class WorkspaceDialogs
{
    /// <summary>The object dependencies report as CSV, its progress shown on the operation.</summary>
    internal static FSharpAsync<Unit> saveDependenciesCsv(WorkspaceDialogContext ctx, FileInfo file, OperationViewModel operation) =>
        Reports.saveObjectDependenciesAsync(ctx.Workspace, Reports.ReportOutput.NewCsv(file.FullName), FSharpOption<OperationViewModel>.Some(operation));

    internal static FSharpAsync<Unit> saveDependenciesXml(WorkspaceDialogContext ctx, FileInfo file, OperationViewModel operation) =>
        Reports.saveObjectDependenciesAsync(ctx.Workspace, Reports.ReportOutput.NewXml(file.FullName), FSharpOption<OperationViewModel>.Some(operation));

    /// <summary>
    /// The name resolution report (only the references accept takes, all without it) as CSV; the
    /// operation comes with the async that waits while the operation is suspended.
    /// </summary>
    internal static FSharpAsync<Unit> saveNameResolutionCsv(WorkspaceDialogContext ctx, FSharpOption<FSharpFunc<DeclarationReference, bool>> accept, FileInfo file, Tuple<OperationViewModel, FSharpAsync<Unit>> operation) =>
        Reports.saveNameResolutionAsync(ctx.Workspace, accept, Reports.ReportOutput.NewCsv(file.FullName), operation.Item2, FSharpOption<OperationViewModel>.Some(operation.Item1));

    internal static FSharpAsync<Unit> saveNameResolutionXml(WorkspaceDialogContext ctx, FSharpOption<FSharpFunc<DeclarationReference, bool>> accept, FileInfo file, Tuple<OperationViewModel, FSharpAsync<Unit>> operation) =>
        Reports.saveNameResolutionAsync(ctx.Workspace, accept, Reports.ReportOutput.NewXml(file.FullName), operation.Item2, FSharpOption<OperationViewModel>.Some(operation.Item1));

    /// <summary>A reference the name resolution could not resolve.</summary>
    internal static bool isUnresolved(DeclarationReference reference) => reference.IsUnresolvableReference;

    /// <summary>Runs the navigation to the path; true when it got there.</summary>
    internal static Task<bool> goToPrismPathInternal(WorkspaceDialogContext ctx, FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>> goToPrismPath, Vallavan.Syntax.PrismPath.PrismPath path) =>
        FSharpAsync.StartAsTask(goToPrismPath.Invoke(path), null, null);
}
