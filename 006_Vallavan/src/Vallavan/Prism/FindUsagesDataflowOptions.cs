/*
 * Carries the four inputs one usages search needs: a workspace service, the search options, a
 * cancellation token and a logger. All are set once in the constructor and are read-only
 * afterwards, and FindUsagesDataflow unpacks them in its options constructor.
 */
namespace Vallavan.Prism
{
	using System;
	using System.Threading;
	using Microsoft.FSharp.Core;
	using Serilog;
	using Vallavan.Semantics;

	[Serializable]
	[NoComparison]
	[NoEquality]
	public sealed class FindUsagesDataflowOptions
	{
		/// <summary>
		/// Stores each argument as given, with no null checks.
		/// </summary>
		public FindUsagesDataflowOptions(IMemorySafeWorkspaceService context, DeclarationReferenceSearchOptions search, CancellationToken cancellationToken, ILogger logger)
		{
			Context = context;
			Search = search;
			CancellationToken = cancellationToken;
			Logger = logger;
		}

		public IMemorySafeWorkspaceService Context { get; }

		public DeclarationReferenceSearchOptions Search { get; }

		public CancellationToken CancellationToken { get; }

		public ILogger Logger { get; }

		/// <summary>
		/// Lists all four properties by name, so they appear in the output, the token
		/// included.
		/// </summary>
		public override string ToString()
		{
			// A null property is joined as empty text. CancellationToken does not override
			// ToString, so that part prints the type name, not the token's state.
			return "FindUsagesDataflowOptions { Context = " + Context
				+ "; Search = " + Search
				+ "; CancellationToken = " + CancellationToken
				+ "; Logger = " + Logger + " }";
		}
	}
}
