namespace Vallavan.Prism
{
	using System.Threading;
	using Vallavan.Semantics;

	public sealed partial class UsagesQueryWorkflow
	{
		/// <summary>The search over an open workspace's symbol index.</summary>
		public UsagesQueryWorkflow(IMemorySafeWorkspaceService serviceContext, DeclarationReferenceSearchOptions search, CancellationToken cancellationToken)
			: this(serviceContext.Symbols, search, cancellationToken, Serilog.Log.ForContext<UsagesQueryWorkflow>())
		{
		}
	}
}
