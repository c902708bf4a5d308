/*
 * Constructors for the workspace code graph view model's refresh, start-service, count and
 * error-report closures. Each stores the view model together with what its step reads: an
 * unstarted async to bind or guard, a diagnostics Activity span, the operation view model, the
 * exception or a shared message cell. No constructor checks its arguments. Two query closures also
 * get their bodies here: one disposes the SPARQL result stream, and the other formats the result
 * text through the view model's formatter.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace h.ae
{
	// The constructors of the code graph view model's closures (CodeGraph.cs, CodeGraph.StartService.cs and
	// Vm.CodeGraph.StartStop.cs): each takes the fields it reads, in the order its callers hand them. And
	// the end of the SPARQL query's result read (CodeGraph.Queries.cs, CodeGraph.QueryResultStream.cs).
	internal static partial class CodeGraph
	{
		internal sealed partial class RefreshErrorHandler
		{
			internal RefreshErrorHandler(WorkspaceCodeGraphViewModel @this) => this.@this = @this;
		}

		internal sealed partial class RefreshBody
		{
			internal RefreshBody(WorkspaceCodeGraphViewModel @this) => this.@this = @this;
		}

		internal sealed partial class RefreshTryWith
		{
			/// <summary>
			/// The computation is an F# async and so cold: keeping it here starts no refresh work
			/// until the computation itself is run.
			/// </summary>
			internal RefreshTryWith(WorkspaceCodeGraphViewModel @this, FSharpAsync<Unit> computation)
			{
				this.@this = @this;
				this.computation = computation;
			}
		}

		internal sealed partial class RefreshBind
		{
			internal RefreshBind(WorkspaceCodeGraphViewModel @this, FSharpAsync<Unit> computation)
			{
				this.@this = @this;
				this.computation = computation;
			}
		}

		internal sealed partial class NavigateToCurrent
		{
			internal NavigateToCurrent(WorkspaceCodeGraphViewModel @this) => this.@this = @this;
		}

		internal sealed partial class StartServiceBody
		{
			internal StartServiceBody(WorkspaceCodeGraphViewModel @this) => this.@this = @this;
		}

		internal sealed partial class StartServiceErrorHandler
		{
			/// <summary>
			/// Activity is a class, so the handler keeps the span itself and sees it as it stands
			/// when the handler runs, not as it was at construction.
			/// </summary>
			internal StartServiceErrorHandler(WorkspaceCodeGraphViewModel @this, Activity span)
			{
				this.@this = @this;
				this.span = span;
			}
		}

		internal sealed partial class StartServiceTryWith
		{
			internal StartServiceTryWith(WorkspaceCodeGraphViewModel @this, Activity span, FSharpAsync<Unit> computation)
			{
				this.@this = @this;
				this.span = span;
				this.computation = computation;
			}
		}

		internal sealed partial class StartServiceTry
		{
			internal StartServiceTry(WorkspaceCodeGraphViewModel @this, Activity span)
			{
				this.@this = @this;
				this.span = span;
			}
		}

		internal sealed partial class RunServiceWithPeriodic
		{
			internal RunServiceWithPeriodic(WorkspaceCodeGraphViewModel @this) => this.@this = @this;
		}

		internal sealed partial class RefreshCounts
		{
			internal RefreshCounts(WorkspaceCodeGraphViewModel @this) => this.@this = @this;
		}

		internal sealed partial class SetCounts
		{
			internal SetCounts(WorkspaceCodeGraphViewModel @this, StartCodeGraphServiceOperationViewModel op)
			{
				this.@this = @this;
				this.op = op;
			}
		}

		internal sealed partial class SetCountsBind
		{
			internal SetCountsBind(WorkspaceCodeGraphViewModel @this, StartCodeGraphServiceOperationViewModel op, FSharpAsync<Unit> computation)
			{
				this.@this = @this;
				this.op = op;
				this.computation = computation;
			}
		}

		internal sealed partial class ReportErrorUnlessCancelled
		{
			internal ReportErrorUnlessCancelled(WorkspaceCodeGraphViewModel @this, Exception ex)
			{
				this.@this = @this;
				this.ex = ex;
			}
		}

		internal sealed partial class ReportErrorBind
		{
			internal ReportErrorBind(WorkspaceCodeGraphViewModel @this, Exception ex, FSharpAsync<Unit> computation)
			{
				this.@this = @this;
				this.ex = ex;
				this.computation = computation;
			}
		}

		internal sealed partial class TrimStackTrace
		{
			internal TrimStackTrace(WorkspaceCodeGraphViewModel @this, Exception ex)
			{
				this.@this = @this;
				this.ex = ex;
			}
		}

		internal sealed partial class TrimStackTraceBind
		{
			internal TrimStackTraceBind(WorkspaceCodeGraphViewModel @this, Exception ex, FSharpAsync<Unit> computation)
			{
				this.@this = @this;
				this.ex = ex;
				this.computation = computation;
			}
		}

		internal sealed partial class TruncateMessage
		{
			/// <summary>
			/// msg is an F# reference cell, and the cell rather than its string is stored, so a
			/// message written through one closure holding the same cell is read by any other that
			/// holds it.
			/// </summary>
			internal TruncateMessage(WorkspaceCodeGraphViewModel @this, Exception ex, FSharpRef<string> msg)
			{
				this.@this = @this;
				this.ex = ex;
				this.msg = msg;
			}
		}

		internal sealed partial class ReportFailure
		{
			internal ReportFailure(WorkspaceCodeGraphViewModel @this, Exception ex, FSharpRef<string> msg)
			{
				this.@this = @this;
				this.ex = ex;
				this.msg = msg;
			}
		}

		internal sealed partial class ShowFailureNotification
		{
			/// <summary>
			/// Only the cell is kept, not the exception, so the string this closure reads is
			/// whatever the cell holds when it runs.
			/// </summary>
			internal ShowFailureNotification(WorkspaceCodeGraphViewModel @this, FSharpRef<string> msg)
			{
				this.@this = @this;
				this.msg = msg;
			}
		}

		/// <summary>The query's compensation: the result stream is closed, whatever the read ended with.</summary>
		internal sealed partial class WriteResultStream
		{
			/// <summary>
			/// Dispose runs at once when Invoke is called, before the returned async is started;
			/// Zero is an async that completes with unit and does nothing.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				this.sparqlResultStream.Stream.Dispose();
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>The query's result: the query and its results as text (the view model's formatter).</summary>
		internal sealed partial class FormatQueryResult
		{
			/// <summary>
			/// A new FormatSparqlResult closure is built from the stored query on every call and
			/// applied to the text, so no state carries from one call to the next.
			/// </summary>
			public override FSharpAsync<FSharpResult<string, string>> Invoke(string text) =>
				new global::Vallavan.Prism.ViewModel.CodeGraph.FormatSparqlResult(this.query).Invoke(text);
		}

		internal sealed partial class RunWithCancellation
		{
			/// <summary>
			/// work is stored as given and not started here.
			/// </summary>
			internal RunWithCancellation(WorkspaceCodeGraphViewModel @this, FSharpAsync<Unit> work)
			{
				this.@this = @this;
				this.work = work;
			}
		}
	}
}
