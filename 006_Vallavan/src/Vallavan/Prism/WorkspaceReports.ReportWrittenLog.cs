/*
 * Wraps a log step as an F# function from unit to an async, recording through the context's logger
 * that the immediate insights report was written to the stored path.
 */
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

#nullable enable
namespace Vallavan.Prism;

public static partial class WorkspaceReports
{
	internal sealed partial class ReportWrittenLog : FSharpFunc<Unit, FSharpAsync<Unit>>
	{
		[DebuggerNonUserCode]
		internal ReportWrittenLog(WorkspaceDialogContext ctx, string path)
		{
			this.ctx = ctx;
			this.path = path;
		}
		
		public override FSharpAsync<Unit> Invoke(Unit unitVar)
		{
			this.ctx.Logger.Information<string>("Completed writing immediate insights report to file at {path}", this.path);
			// The message is logged when Invoke is called, not when the returned async runs; Zero
			// is an empty computation that just finishes with unit.
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
		}
	}
}
