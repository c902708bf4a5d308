/*
 * Wraps one UsagesQueryWorkflow, which both constructors build, and forwards Start and every
 * property to it with no state of its own. The options constructor unpacks a
 * FindUsagesDataflowOptions and also passes its logger on.
 */
namespace Vallavan.Prism
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Immutable;
	using System.Threading;
	using System.Threading.Tasks;
	using Vallavan.Basis;
	using Vallavan.Semantics;
	using Vallavan.Services.WorkspaceQuery;

	/// Facade over UsagesQueryWorkflow. Create, call Start, then await Completion.
	[Serializable]
	public sealed class FindUsagesDataflow
	{
		internal UsagesQueryWorkflow inner;

		public FindUsagesDataflow(IMemorySafeWorkspaceService serviceContext, DeclarationReferenceSearchOptions search, CancellationToken cancellationToken)
		{
			inner = new UsagesQueryWorkflow(serviceContext, search, cancellationToken);
		}

		public FindUsagesDataflow(FindUsagesDataflowOptions options)
		{
			// Unlike the other constructor, this passes the Symbols member of the options' Context
			// rather than the service itself, and adds the logger as a fourth argument.
			inner = new UsagesQueryWorkflow(options.Context.Symbols, options.Search, options.CancellationToken, options.Logger);
		}

		public void Start()
		{
			inner.Start();
		}

		/// <summary>
		/// These properties read the inner workflow on every access instead of copying its values,
		/// so each read returns whatever the workflow holds at that moment.
		/// </summary>
		public ProgressIndex Progress => inner.Progress;

		public UsagesQueryStage Stage => inner.Stage;

		public int UsageCount => inner.UsageCount;

		public Task Completion => inner.Completion;

		public IReadOnlyList<Link> Usages => inner.Usages;

		public IImmutableSet<int> NonCandidateUsageObjects => inner.NonCandidateUsageObjects;
	}
}
