/*
 * Turns a list of (report kind, output kind) targets into workspace operations and waits for all
 * of them to finish. executeTargetAsync picks the output for one pair and matches the pair against
 * a fixed set of supported combinations. Each match wraps that report's save call in an operation,
 * built by MapFoldProgressAsync or MapFoldResumingAsync. executeReportTargetsAsync starts each
 * target in order and suspends every new operation at once, recording it in a status map. It then
 * polls every 50 ms, resuming one suspended operation at a time, until every operation has
 * completed.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Reporting;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Workspace;
using StatusMap = Microsoft.FSharp.Collections.FSharpMap<System.Tuple<Vallavan.Prism.Reporting.ReportKind, Vallavan.Prism.Reporting.ReportOutputKind>, Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel>;

namespace Vallavan.Prism.Developer
{
    /// <summary>
    /// Stateless entry points; all per-run state lives in the Options instance and in locals
    /// captured by the returned async computations.
    /// </summary>
    public static class BatchReportExecutor
    {
        [Serializable]
        public sealed class Options
        {
            /// <summary>
            /// Bundles what one batch run needs: which report/output pairs to produce, the
            /// workspace supplying symbols and operations, the output directory and the logger for
            /// created operations.
            /// </summary>
            public Options(ImmutableArray<Tuple<ReportKind, ReportOutputKind>> targets, IMemorySafeWorkspaceService workspace, string filePath, ILogger logger)
            {
                Targets = targets;
                Workspace = workspace;
                FilePath = filePath;
                Logger = logger;
            }

            public ImmutableArray<Tuple<ReportKind, ReportOutputKind>> Targets { get; }

            public IMemorySafeWorkspaceService Workspace { get; }

            /// <summary>
            /// Treated as a directory: file-based outputs create it and place each report file
            /// inside it.
            /// </summary>
            public string FilePath { get; }

            public ILogger Logger { get; }

            /// <summary>
            /// Lists every property by name, so logs show all of the options.
            /// </summary>
            public override string ToString() =>
                "Options { Targets = " + Targets
                    + "; Workspace = " + Workspace
                    + "; FilePath = " + FilePath
                    + "; Logger = " + Logger + " }";
        }

        /// <summary>
        /// Joins the directory with the report's file name plus the output's extension; for
        /// example, FilePath "out", FileName "Metrics" and Extension ".xlsx" give "out" joined to
        /// "Metrics.xlsx" with the platform separator.
        /// </summary>
        internal static string getOutputPath(ReportKind reportKind, ReportOutputKind outputKind, Options options) =>
            Path.Combine(options.FilePath, reportKind.FileName + outputKind.Extension);

        /// <summary>
        /// Builds a deferred computation that yields the operation view model for a single target,
        /// or fails with an exception for a pair that no branch below handles.
        /// </summary>
        public static FSharpAsync<OperationViewModel> executeTargetAsync(Options options, ReportKind reportKind, ReportOutputKind outputKind)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

            // Delay keeps the directory creation, output selection and the unsupported-target
            // exception from happening until the computation runs. Output selection tests Csv,
            // Xlsx, Xml and Sql in that order, and every other output kind gets a Txt file path.
            return builder.Delay(FuncConvert.FromFunc(() =>
            {
                // Create output directory if needed
                if (outputKind.IsFileBased)
                    Directory.CreateDirectory(options.FilePath);

                // Create appropriate output
                Reports.ReportOutput output =
                    outputKind.IsCsv ? Reports.ReportOutput.NewCsv(getOutputPath(reportKind, outputKind, options))
                    : outputKind.IsXlsx ? Reports.ReportOutput.NewXlsx(getOutputPath(reportKind, outputKind, options))
                    : outputKind.IsXml ? Reports.ReportOutput.NewXml(getOutputPath(reportKind, outputKind, options))
                    : outputKind.IsSql ? Reports.DeveloperSqlOutput
                    : Reports.ReportOutput.NewTxt(getOutputPath(reportKind, outputKind, options));

                // Execute based on report kind and output combination

                // Xlsx metrics
                if (reportKind.IsMetrics && outputKind.IsXlsx)
                {
                    // Metrics are written only as Xlsx; the synchronous saveExcelFile runs inside
                    // the continuation after the 1 ms FSharpAsync.Sleep completes.
                    Func<OperationViewModel, FSharpAsync<Unit>> saveMetrics = operation => builder.Delay(FuncConvert.FromFunc(() =>
                    {
                        // The report reports progress through the handler of the operation that
                        // MapFoldProgressAsync passes in.
                        var metricsOptions = new SolutionMetricsReport.Options(output.FileName, options.Workspace.Symbols, operation.ProgressHandler);

                        return builder.Bind(FSharpAsync.Sleep(1), FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(slept =>
                        {
                            SolutionMetricsReport.saveExcelFile(metricsOptions);
                            return builder.Zero();
                        }));
                    }));

                    // The operation factory receives the save function and calls it with the
                    // operation it creates, which links the report's progress to that operation.
                    var op = options.Workspace.Operations.MapFoldProgressAsync(FuncConvert.FromFunc(saveMetrics), options.Logger);

                    // Only some branches set GeneralTitle; the dependency, name resolution,
                    // missing symbols, declaration usages and parse error branches leave the title
                    // as the factory set it.
                    op.GeneralTitle = $"Saving solution metrics ({outputKind.Name})";
                    return builder.Return(op);
                }

                // Dependencies
                if (reportKind.IsDependencies && (outputKind.IsCsv || outputKind.IsXml || outputKind.IsSql))
                {
                    // The output may be a Csv or Xml file or, for Sql, the shared developer SQL
                    // output, which has no file path here.
                    Func<OperationViewModel, FSharpAsync<Unit>> saveDependencies = operation =>
                        Reports.saveObjectDependenciesAsync(options.Workspace, output, FSharpOption<OperationViewModel>.Some(operation));

                    var op = options.Workspace.Operations.MapFoldProgressAsync(FuncConvert.FromFunc(saveDependencies), options.Logger);

                    return builder.Return(op);
                }

                // Csv categorized object usages
                if (reportKind.IsCategorizedObjectUsages && outputKind.IsCsv)
                {
                    // Delay defers building the report options until the operation runs the save
                    // function.
                    Func<OperationViewModel, FSharpAsync<Unit>> saveUsages = operation => builder.Delay(FuncConvert.FromFunc(() =>
                        CategorizedObjectUsagesReport.saveCsvFileAsync(
                            new CategorizedObjectUsagesReport.Options(output.FileName, options.Workspace.Symbols, operation.ProgressHandler))));

                    var op = options.Workspace.Operations.MapFoldProgressAsync(FuncConvert.FromFunc(saveUsages), options.Logger);

                    op.GeneralTitle = $"Saving categorized object usages ({outputKind.Name})";
                    return builder.Return(op);
                }

                // CSV unreferenced objects
                if (reportKind.IsUnreferencedObjects && outputKind.IsCsv)
                {
                    Func<OperationViewModel, FSharpAsync<Unit>> saveUnreferenced = operation => builder.Delay(FuncConvert.FromFunc(() =>
                        UnreferencedObjectsReport.saveCsvFileAsync(
                            new UnreferencedObjectsReport.Options(output.FileName, options.Workspace.Symbols, operation.ProgressHandler))));

                    var op = options.Workspace.Operations.MapFoldProgressAsync(FuncConvert.FromFunc(saveUnreferenced), options.Logger);

                    op.GeneralTitle = $"Saving unreferenced objects ({outputKind.Name})";
                    return builder.Return(op);
                }

                // CSV onprem usages
                if (reportKind.IsOnPremUsages && outputKind.IsCsv)
                {
                    // The resuming variant hands over the operation together with a suspendResume
                    // computation; it is passed into the report options.
                    Func<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> saveOnPremUsages = args => builder.Delay(FuncConvert.FromFunc(() =>
                    {
                        var (operation, suspendResume) = args;
                        var activeGraphService = options.Workspace.ActiveGraphService;

                        // An F# None option is null at runtime, so with no active graph service
                        // this completes without creating any file.
                        if (activeGraphService == null)
                            return builder.Zero();

                        // The stream factory defers File.Create until the report asks for the
                        // stream; File.Create overwrites an existing file.
                        var reportOptions = new OnPremUsagesReport.Options(activeGraphService.Value, options.Workspace.Symbols,
                                                                           FuncConvert.FromFunc(() => (Stream)File.Create(output.FileName)),
                                                                           suspendResume, operation.ProgressHandler,
                                                                           options.Workspace.Application.Logger);

                        return OnPremUsagesReport.saveCsvAsync(reportOptions);
                    }));

                    var op = options.Workspace.Operations.MapFoldResumingAsync(FuncConvert.FromFunc(saveOnPremUsages), options.Logger);

                    op.GeneralTitle = $"Save OnPrem usages ({outputKind.Name})";
                    return builder.Return(op);
                }

                // NameResolution output
                if (reportKind.IsNameResolution && (outputKind.IsCsv || outputKind.IsXml || outputKind.IsSql))
                {
                    // A None filter means the name resolution report is given no reference filter.
                    Func<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> saveNameResolution = args =>
                    {
                        var (operation, suspendResume) = args;
                        return Reports.saveNameResolutionAsync(options.Workspace, FSharpOption<FSharpFunc<DeclarationReference, bool>>.None,
                                                               output, suspendResume, FSharpOption<OperationViewModel>.Some(operation));
                    };

                    var op = options.Workspace.Operations.MapFoldResumingAsync(FuncConvert.FromFunc(saveNameResolution), options.Logger);

                    return builder.Return(op);
                }

                // NameResolution missing symbols output
                if (reportKind.IsNameResolutionMissingSymbols && (outputKind.IsCsv || outputKind.IsXml))
                {
                    Func<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> saveMissingSymbols = args =>
                    {
                        var (operation, suspendResume) = args;
                        // This filter keeps only unresolved references, which is the only
                        // difference from the name resolution branch above.
                        var missingOnly = FuncConvert.FromFunc<DeclarationReference, bool>(reference => reference.IsUnresolved);
                        return Reports.saveNameResolutionAsync(options.Workspace, FSharpOption<FSharpFunc<DeclarationReference, bool>>.Some(missingOnly),
                                                               output, suspendResume, FSharpOption<OperationViewModel>.Some(operation));
                    };

                    var op = options.Workspace.Operations.MapFoldResumingAsync(FuncConvert.FromFunc(saveMissingSymbols), options.Logger);

                    return builder.Return(op);
                }

                // DeclarationUsages output
                if (reportKind.IsDeclarationUsages && (outputKind.IsCsv || outputKind.IsXml))
                {
                    Func<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> saveDeclarationUsages = args =>
                    {
                        var (operation, suspendResume) = args;
                        return Reports.saveDeclarationUsagesAsync(options.Workspace, output, suspendResume, FSharpOption<OperationViewModel>.Some(operation));
                    };

                    var op = options.Workspace.Operations.MapFoldResumingAsync(FuncConvert.FromFunc(saveDeclarationUsages), options.Logger);

                    return builder.Return(op);
                }

                // Parse errors output
                if (reportKind.IsParseErrors && outputKind.IsTxt)
                {
                    // Parse errors are written only as plain text; other output kinds fall through
                    // to the exception.
                    Func<OperationViewModel, FSharpAsync<Unit>> saveParseErrors = operation => builder.Delay(FuncConvert.FromFunc(() =>
                        ParseErrorsReport.saveTextFileAsync(
                            new ParseErrorsReport.Options(output.FileName, options.Workspace.Symbols, operation.ProgressHandler))));

                    var op = options.Workspace.Operations.MapFoldProgressAsync(FuncConvert.FromFunc(saveParseErrors), options.Logger);

                    return builder.Return(op);
                }

                // Reached by any pair not matched above, for example Metrics with Csv or
                // ParseErrors with Xml.
                throw new Exception($"Unsupported reporting target: {reportKind} * {outputKind}");
            }));
        }

        /// Execute all configured targets
        public static FSharpAsync<StatusMap> executeReportTargetsAsync(Options options)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

            return builder.Delay(FuncConvert.FromFunc(() =>
            {
                // statuses and operations are mutable locals captured by the closures below;
                // register updates them and the wait loop reads them.
                StatusMap statuses = MapModule.Empty<Tuple<ReportKind, ReportOutputKind>, OperationViewModel>();
                FSharpList<OperationViewModel> operations = FSharpList<OperationViewModel>.Empty;

                // Runs one target's computation and registers the resulting operation before the
                // next target starts.
                Func<Tuple<ReportKind, ReportOutputKind>, FSharpAsync<Unit>> startTarget = target =>
                {
                    var (reportKind, reportOutputKind) = target;
                    FSharpAsync<OperationViewModel> computation = executeTargetAsync(options, reportKind, reportOutputKind);

                    Func<OperationViewModel, FSharpAsync<Unit>> register = op =>
                    {
                        // Each operation is suspended as soon as it exists, so afterwards only the
                        // poll loop's Resume lets it continue, one at a time.
                        op.Suspend();
                        // Cons prepends, so this list ends up in reverse start order;
                        // awaitOperations reverses it back.
                        operations = FSharpList<OperationViewModel>.Cons(op, operations);
                        // Map.Add replaces an existing key, so for a duplicate target the map
                        // keeps the later operation while both stay in the operations list.
                        statuses = statuses.Add(Tuple.Create(reportKind, reportOutputKind), op);
                        return builder.Zero();
                    };

                    return builder.Bind(computation, FuncConvert.FromFunc(register));
                };

                // For runs startTarget for each target sequentially, in the order given by
                // Targets.
                FSharpAsync<Unit> startTargets = builder.For(options.Targets, FuncConvert.FromFunc(startTarget));

                // Runs after every target has been started and registered, and returns the status
                // map once no operation is pending.
                Func<Unit, FSharpAsync<StatusMap>> awaitOperations = started =>
                {
                    var pendingOperations = ListModule.Reverse(operations);

                    // One poll tick: drop completed operations, maybe resume one, then wait 50 ms.
                    Func<FSharpAsync<Unit>> poll = () =>
                    {
                        // Keep pending operations that are not completed
                        pendingOperations = ListModule.Filter(FuncConvert.FromFunc<OperationViewModel, bool>(op => !op.Completion.IsCompleted), pendingOperations);

                        // Resume the next suspended operation once all pending operations are suspended
                        if (pendingOperations.All(op => op.SupportsSuspension))
                        {
                            // Resumes only when no pending operation is running. With A, B and C
                            // all suspended, A resumes; later ticks see A not suspended and resume
                            // nothing until A completes and is filtered out, then B resumes.
                            if (pendingOperations.All(op => op.IsSuspended))
                            {
                                // Every element is suspended here, so this picks the first in
                                // start order; it is null only when the list is empty, which All
                                // also accepts, hence the null-conditional call.
                                var next = pendingOperations.FirstOrDefault(op => op.IsSuspended);
                                next?.Resume();
                            }
                        }

                        // The 50 ms sleep sets the polling interval and keeps the loop from
                        // spinning.
                        return FSharpAsync.Sleep(50);
                    };

                    // Loops until the filter has removed every operation, meaning all have
                    // completed.
                    FSharpAsync<Unit> waitLoop = builder.While(FuncConvert.FromFunc(() => !pendingOperations.IsEmpty),
                                                               builder.Delay(FuncConvert.FromFunc(poll)));

                    // The status map holds one operation per distinct target.
                    return builder.Bind(waitLoop, FuncConvert.FromFunc<Unit, FSharpAsync<StatusMap>>(finished => builder.Return(statuses)));
                };

                return builder.Bind(startTargets, FuncConvert.FromFunc(awaitOperations));
            }));
        }
    }
}
