using Microsoft.FSharp.Core;
using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Resolves which <see cref="ICodeGraphService"/> to serve when MCP graph tools need one.
    /// </summary>
    /// <remarks>
    /// Precedence:
    ///
    /// 1. Use the current active service when one is wired.
    /// 2. Otherwise use the existing starting service while its status is
    ///    <c>Provisioning</c> or <c>Activating</c> (the service is starting).
    /// 3. Otherwise report <c>None</c> so the caller treats the graph service as unavailable.
    /// </remarks>
    public static class McpGraphReadiness
    {
        /// <summary>
        /// Precondition: startingService is only returned under Provisioning or Activating, so any
        /// service passed with another status is ignored.
        /// </summary>
        public static FSharpOption<ICodeGraphService> resolveGraphService(FSharpOption<ICodeGraphService> activeService, ICodeGraphService startingService, CodeGraphStatusKind status)
        {
            // FSharpOption None is represented as null, so this null check is the "no active
            // service" test.
            if (activeService != null)
            {
                return activeService;
            }

            switch (status)
            {
                case CodeGraphStatusKind.Provisioning:
                case CodeGraphStatusKind.Activating:
                    return FSharpOption<ICodeGraphService>.Some(startingService);
                default:
                    // A null return is FSharpOption None, which callers read as the graph service
                    // being unavailable.
                    return null;
            }
        }
    }
}
