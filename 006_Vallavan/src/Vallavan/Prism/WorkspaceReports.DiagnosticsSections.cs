/*
 * Builds a plain-text diagnostics report and starts an insight report, each as a chain of F# async
 * steps. Each step is a function object that holds the values it needs and hands control to the
 * next step through Bind. For diagnostics, one StringBuilder passes through every step in this
 * order: the unresolved-modules section, the compilation-unit-errors section, then a closing
 * separator and the file write. Later steps are wrapped in Delay, so their text is only appended
 * after the earlier step has finished. For insights, an object reference is built from the
 * workspace symbols. The chain then waits for the code graph to be active, if it is not already,
 * and continues to opening the object for the report.
 */
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.ViewModel;
using Vallavan.Services;
using WorkspaceQuery = Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Vallavan.Prism
{
  public static partial class WorkspaceReports
  {
    internal sealed partial class ReturnCodeGraphStatus : FSharpFunc<AsyncActivation<FSharpOption<CodeGraphStatus>>, AsyncReturn>
    {
      /// <summary>
      /// Completes the continuation at once with the stored value field. The async therefore yields
      /// that code graph status option, which may be None, without waiting on anything.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<CodeGraphStatus>> ctxt)
      {
        return AsyncActivation<FSharpOption<CodeGraphStatus>>.Success(ctxt, this.value);
      }
    }

    [Serializable]
    internal sealed partial class WriteDiagnosticsReport : FSharpFunc<FSharpOption<CodeGraphStatus>, FSharpAsync<Unit>>
    {
      public WorkspaceDialogContext ctx;

      public Uri outputFile;

      [DebuggerNonUserCode]
      internal WriteDiagnosticsReport(WorkspaceDialogContext ctx, Uri outputFile)
      {
        this.ctx = ctx;
        this.outputFile = outputFile;
      }
    }

    [Serializable]
    internal sealed class AwaitGraphStatusForDiagnostics : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public WorkspaceDialogContext ctx;

      public Uri outputFile;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<FSharpOption<CodeGraphStatus>> computation;



      [DebuggerNonUserCode]
      internal AwaitGraphStatusForDiagnostics(WorkspaceDialogContext ctx, Uri outputFile, FSharpAsync<FSharpOption<CodeGraphStatus>> computation)
      {
        this.ctx = ctx;
        this.outputFile = outputFile;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Runs the graph-status computation first. Its option result is then fed to a new
        // WriteDiagnosticsReport carrying the same context and output file, so report writing
        // starts only after the status is known.
        return AsyncPrimitives.Bind<Unit, FSharpOption<CodeGraphStatus>>(ctxt, this.computation, new WriteDiagnosticsReport(this.ctx, this.outputFile));
      }
    }

    /// <summary>
    /// Continuation that ignores its unit argument and returns a computation prepared earlier.
    /// Paired with ReportBindComputations, it lets one unit computation run strictly after another.
    /// </summary>
    [Serializable]
    internal sealed class ReportReturnComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [DebuggerNonUserCode]
      internal ReportReturnComputation(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar0)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Sequences two unit computations: computation1 runs to completion before part2 is invoked to
    /// obtain the second one. If computation1 fails, part2 is never called.
    /// </summary>
    [Serializable]
    internal sealed class ReportBindComputations : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;



      [DebuggerNonUserCode]
      internal ReportBindComputations(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Continuation used once the unresolved-modules section is done. It returns the delayed
    /// compilation-errors section, so that section is only built at this point.
    /// </summary>
    [Serializable]
    internal sealed class ThenCompilationErrorsSection : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [DebuggerNonUserCode]
      internal ThenCompilationErrorsSection(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar0)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Binds the unresolved-modules computation to the continuation leading to the
    /// compilation-errors section, fixing the order of the two sections in the shared builder.
    /// </summary>
    [Serializable]
    internal sealed class UnresolvedModulesThenErrors : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;



      [DebuggerNonUserCode]
      internal UnresolvedModulesThenErrors(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Appends the unresolved-modules section to the shared builder and links the rest of the
    /// report after it. The context, output file, summary and builder are all handed on unchanged.
    /// </summary>
    [Serializable]
    internal sealed class AppendUnresolvedModulesSection : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public WorkspaceDialogContext ctx;

      public Uri outputFile;

      public WorkspaceQuery.WorkspaceDiagnosticsSummary summary;

      public StringBuilder sb;

      [DebuggerNonUserCode]
      internal AppendUnresolvedModulesSection(WorkspaceDialogContext ctx, Uri outputFile, WorkspaceQuery.WorkspaceDiagnosticsSummary summary, StringBuilder sb)
      {
        this.ctx = ctx;
        this.outputFile = outputFile;
        this.summary = summary;
        this.sb = sb;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> computation3;
        // The section appears only when the summary counts at least one unresolved module. With a
        // count of zero, not even the header is appended, and Zero keeps the chain moving to the
        // next section.
        if (this.summary.UnresolvedModuleCount > 0)
        {
          StringBuilderOperators.op_PlusDivideEquals<string>(this.sb, "");
          StringBuilderOperators.op_PlusDivideEquals<string>(this.sb, "--------------------------------------------------------------------------------");
          StringBuilderOperators.op_PlusDivideEquals<string>(this.sb, "Unresolved modules:");
          IEnumerable<WorkspaceQuery.UnresolvedModuleInfo> uModule = this.summary.UnresolvedModules;
          FSharpFunc<WorkspaceQuery.UnresolvedModuleInfo, FSharpAsync<Unit>> func = new AppendUnresolvedModuleLine(this.sb);
          // The async For walks summary.UnresolvedModules in sequence order, appending one line
          // per entry through AppendUnresolvedModuleLine.
          computation3 = ExtraTopLevelOperators.DefaultAsyncBuilder.For<WorkspaceQuery.UnresolvedModuleInfo>(uModule, func);
        }
        else
        {
          computation3 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        FSharpAsync<Unit> computation = computation3;
        // Delay postpones creating the compilation-errors step until this section's computation
        // has finished. Without it, that step would be built before the modules loop had run.
        FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ThenCompilationErrorsSection(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AppendCompilationErrorsSection(ctx, outputFile, summary, sb)));
        return AsyncPrimitives.MakeAsync<Unit>(new UnresolvedModulesThenErrors(computation, part2));
      }
    }

    [Serializable]
    internal sealed class AppendUnresolvedModuleLine : FSharpFunc<WorkspaceQuery.UnresolvedModuleInfo, FSharpAsync<Unit>>
    {
      public StringBuilder sb;

      [DebuggerNonUserCode]
      internal AppendUnresolvedModuleLine(StringBuilder sb)
      {
        this.sb = sb;
      }

      public override FSharpAsync<Unit> Invoke(WorkspaceQuery.UnresolvedModuleInfo uModule)
      {
        StringBuilderOperators.op_PlusDivideEquals<string>(this.sb, "  " + uModule.Publisher + "_" + uModule.Name + "_" + uModule.Version);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Continuation returning the delayed file-writing step once the compilation-errors section has
    /// completed.
    /// </summary>
    [Serializable]
    internal sealed class ThenWriteDiagnosticsFile : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;



      [DebuggerNonUserCode]
      internal ThenWriteDiagnosticsFile(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar0)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Binds the compilation-errors computation to the file write, so the file is written only
    /// after every section has been appended.
    /// </summary>
    [Serializable]
    internal sealed class CompilationErrorsThenWriteFile : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;



      [DebuggerNonUserCode]
      internal CompilationErrorsThenWriteFile(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    [Serializable]
    internal sealed class AppendCompilationErrorsSection : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public WorkspaceDialogContext ctx;

      public Uri outputFile;

      public WorkspaceQuery.WorkspaceDiagnosticsSummary summary;

      public StringBuilder sb;

      [DebuggerNonUserCode]
      internal AppendCompilationErrorsSection(WorkspaceDialogContext ctx, Uri outputFile, WorkspaceQuery.WorkspaceDiagnosticsSummary summary, StringBuilder sb)
      {
        this.ctx = ctx;
        this.outputFile = outputFile;
        this.summary = summary;
        this.sb = sb;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> computation3;
        // The guard uses the summary's CompilationUnitErrorCount, but the listed entries come from
        // the source of the view model's diagnostic compilation units view, not from the summary.
        // A zero count skips the header and all entries.
        if (this.summary.CompilationUnitErrorCount > 0)
        {
          StringBuilderOperators.op_PlusDivideEquals<string>(this.sb, "");
          StringBuilderOperators.op_PlusDivideEquals<string>(this.sb, "--------------------------------------------------------------------------------");
          StringBuilderOperators.op_PlusDivideEquals<string>(this.sb, "Compilation unit errors:");
          IEnumerable<CompilationUnitViewModel> cuError = this.ctx.ViewModel.CompilationUnitDiagnostics.diagnosticCompilationUnitsView.source;
          FSharpFunc<CompilationUnitViewModel, FSharpAsync<Unit>> func = new AppendCompilationErrorLine(this.sb);
          computation3 = ExtraTopLevelOperators.DefaultAsyncBuilder.For<CompilationUnitViewModel>(cuError, func);
        }
        else
        {
          computation3 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        FSharpAsync<Unit> computation = computation3;
        // The write is delayed until this section finishes, so the file receives the builder's
        // full contents. The same output file and builder are passed along.
        FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ThenWriteDiagnosticsFile(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WriteDiagnosticsFile(outputFile, sb)));
        return AsyncPrimitives.MakeAsync<Unit>(new CompilationErrorsThenWriteFile(computation, part2));
      }
    }

    [Serializable]
    internal sealed class AppendCompilationErrorLine : FSharpFunc<CompilationUnitViewModel, FSharpAsync<Unit>>
    {
      public StringBuilder sb;

      [DebuggerNonUserCode]
      internal AppendCompilationErrorLine(StringBuilder sb)
      {
        this.sb = sb;
      }

      public override FSharpAsync<Unit> Invoke(CompilationUnitViewModel cuError)
      {
        // Each entry is indented by one space as path, colon and short message. For example, path
        // "src/Tab.al" with message "Syntax error" gives " src/Tab.al: Syntax error".
        StringBuilderOperators.op_PlusDivideEquals<string>(this.sb, " " + cuError.Path + ": " + cuError.ShortMessage);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    [Serializable]
    internal sealed class WriteDiagnosticsFile : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Uri outputFile;

      public StringBuilder sb;

      [DebuggerNonUserCode]
      internal WriteDiagnosticsFile(Uri outputFile, StringBuilder sb)
      {
        this.outputFile = outputFile;
        this.sb = sb;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // The closing separator is appended unconditionally, so a report with no sections still
        // ends with one separator line.
        StringBuilderOperators.op_PlusDivideEquals<string>(this.sb, "--------------------------------------------------------------------------------");
        // Writes the whole builder to the URI's local path as UTF-8 without a byte-order mark,
        // replacing any existing file. An IO exception thrown here fails the async chain, and
        // nothing further runs.
        File.WriteAllText(this.outputFile.LocalPath, this.sb.ToString(), new UTF8Encoding(false));
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Begins the insight report for the object identified by alObject. It builds a reference to
    /// that object, waits for the code graph, then continues to opening the object.
    /// </summary>
    [Serializable]
    internal sealed class StartInsightReport : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public WorkspaceDialogContext ctx;

      public Uri outputFile;

      /// <summary>
      /// Handle passed to Symbols.Module, Symbols.Object and Symbols.Name to look up the object's
      /// module, type and name.
      /// </summary>
      public int alObject;

      [DebuggerNonUserCode]
      internal StartInsightReport(WorkspaceDialogContext ctx, Uri outputFile, int alObject)
      {
        this.ctx = ctx;
        this.outputFile = outputFile;
        this.alObject = alObject;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        this.ctx.Logger.Information("Immediate insights report started");
        // The module id, object type and name are all read from the same alObject handle, so the
        // reference describes a single object.
        Guid id = this.ctx.WorkspaceService.Symbols.Module(this.alObject).Id;
        ObjectType objectType = this.ctx.WorkspaceService.Symbols.Object(this.alObject).ObjectType;
        string name = this.ctx.WorkspaceService.Symbols.Name(this.alObject);
        Guid guid = id;
        ObjectType objectType_ = objectType;
        // The name becomes a single-part qualified name whose identifier has an all-zero position.
        // The reference combines the module id, the object type and this name reference.
        Identifier identifier = new Identifier(StringExtensions.ToName(name), new Position(0, 0, 0, 0));
        QualifiedObjectReference objectRef = new QualifiedObjectReference(guid, ObjectReferenceExtensions.Create(objectType_, Reference.NewNameReference(
                                  new QualifiedName(ImmutableArray.Create<Identifier>(identifier)))));
        
        // This message is logged even when the graph is already active and no waiting follows.
        this.ctx.Logger.Information("Immediate insights report waiting for graph server to start");
        FSharpAsync<Unit> computation1;
        FSharpAsync<Unit> computation2;
        // When the code graph view model is already active, Zero lets the chain continue
        // immediately.
        if (this.ctx.ViewModel.WorkspaceCodeGraph.IsActive)
        {
          computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        else
        {
          // Otherwise the supervisor's service-changed event is wrapped as an F# event through add
          // and remove handler objects, so the subscription is attached and detached by the async
          // sequence.
          FSharpFunc<CodeGraphServiceSupervisorEvent, bool> isGraphActive = IsAwaitedStatus.Instance;
          var graphServiceSupervisor = this.ctx.Application.GraphServiceSupervisor;
          IEvent<FSharpHandler<CodeGraphServiceSupervisorEvent>, CodeGraphServiceSupervisorEvent> supervisorEvent = RuntimeHelpers.CreateEvent<FSharpHandler<CodeGraphServiceSupervisorEvent>, CodeGraphServiceSupervisorEvent>(
            new AddServiceChangedHandler(graphServiceSupervisor),
            new RemoveServiceChangedHandler(graphServiceSupervisor),
            CreateServiceChangedHandler.Instance);
          // ofObservableBuffered keeps events that arrive after subscription until they are read.
          // filter keeps those accepted by IsAwaitedStatus, and tryFirst completes on the first
          // match or with None if the sequence ends. Ignore discards which of the two happened.
          FSharpAsync<Unit> computation5 = FSharpAsync.Ignore<FSharpOption<CodeGraphServiceSupervisorEvent>>(AsyncSeq.tryFirst<CodeGraphServiceSupervisorEvent>(
                  AsyncSeq.filter<CodeGraphServiceSupervisorEvent>(isGraphActive, AsyncSeq.ofObservableBuffered<CodeGraphServiceSupervisorEvent>(supervisorEvent))));
          computation2 = computation5;
        }
        computation1 = computation2;
        // After the wait, OpenObjectThenInsightReport is created lazily with the context, output
        // file and the object reference built above.
        FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ThenOpenObjectForInsights(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OpenObjectThenInsightReport(this.ctx, this.outputFile, objectRef)));
        return AsyncPrimitives.MakeAsync<Unit>(new AwaitGraphThenInsightReport(computation1, part2));
      }
    }

    [Serializable]
    internal sealed class ThenOpenObjectForInsights : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [DebuggerNonUserCode]
      internal ThenOpenObjectForInsights(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar0)
      {
        return this.computation2;
      }
    }

    [Serializable]
    internal sealed partial class AwaitGraphThenInsightReport : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        /// <summary>
        /// Stores the graph wait and its continuation, which are bound in the same way as the
        /// diagnostics steps so the report never starts before the wait completes.
        /// </summary>
        internal AwaitGraphThenInsightReport(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) { this.computation1 = computation1; this.part2 = part2; }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
    }
  }
}
