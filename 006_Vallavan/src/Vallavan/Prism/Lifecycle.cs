/*
 * Holds process-wide shared state: a trace logger built from the global Serilog logger, plus two
 * internal atomic flags, shutdownToken and restartToken, each starting false.
 */
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism;

[RequireQualifiedAccess]
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class Lifecycle
{
    [CompilationMapping(SourceConstructFlags.Value)]
    public static ATrace trace { get; } = new ATrace(Serilog.Log.Logger, new LogLevel());

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static AtomicBool shutdownToken { get; set; } = atomicbool(false);

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static AtomicBool restartToken { get; set; } = atomicbool(false);
}
