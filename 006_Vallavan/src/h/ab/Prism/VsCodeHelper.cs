/*
 * Holds shared static tracing, logging and counter state for internal callers.
 */
using Vallavan.Basis;

namespace h.ab.Prism
{
    internal static class VsCodeHelper
    {
        internal static readonly ATrace trace = Vallavan.Basis.Tracers.atrace("VsCodeHelper");
        /// <summary>
        /// Captures Log.Logger once at type initialization, so later reassignments of Log.Logger
        /// are not seen.
        /// </summary>
        internal static readonly Serilog.ILogger logger = global::Serilog.Log.Logger;
        internal static int counter;
    }
}
