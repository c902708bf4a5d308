/*
 * Holds the named trace channels for the Prism projection code, each created once through
 * Tracers.atrace when the class is first used.
 */
namespace Vallavan.Prism;

using System.Diagnostics;
using Vallavan.Basis;

internal static class ProjectionTraces
{
    /// <summary>
    /// DebuggerBrowsable(Never) hides these members from debugger variable windows.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ATrace ExtensionProjectionTrace = Tracers.atrace("ExtensionProjection");
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ATrace CodeFormattingHelperTrace = Tracers.atrace("CodeFormattingHelper");
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ATrace ViewModelProjectionTrace = Tracers.atrace("ViewModelProjection");
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int InitializationState;
}
