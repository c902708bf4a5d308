namespace Vallavan.Prism;


using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.FSharp.Core;
using Serilog;

/// <summary>
///   The cadence of the background version check
/// </summary>
[RequireQualifiedAccess]
public static class VersionCheckSchedule {
    /// <summary>
    ///   Time between two checks
    /// </summary>
    internal static TimeSpan interval { get; } = TimeSpan.FromHours(24);

    /// <summary>
    ///   Wait <see cref="interval"/>, run the check, and repeat — one check at a time — until cancelled
    /// </summary>
    /// <remarks>
    ///   A check that throws is logged and the next one runs as scheduled. Cancellation ends the loop quietly.
    /// </remarks>
    public static FSharpFunc<CancellationToken, Task<Unit>> runAsync(TimeProvider timeProvider, ILogger logger, FSharpFunc<Unit, Task> check) =>
        FSharpFunc<CancellationToken, Task<Unit>>.FromConverter(
            async cancellationToken => {
                // A token that is already cancelled faults the returned task here, outside the try
                // below, rather than ending quietly.
                cancellationToken.ThrowIfCancellationRequested();
                try {
                    while (!cancellationToken.IsCancellationRequested) {
                        // The first check waits a full interval, so no check runs at start-up. The
                        // delay follows the given TimeProvider, so a test clock can advance it.
                        await Task.Delay(interval, timeProvider, cancellationToken).ConfigureAwait(ConfigureAwaitOptions.None);
                        try {
                            // The next delay starts only after this check has finished, so checks
                            // never overlap.
                            await check.Invoke(null!).ConfigureAwait(ConfigureAwaitOptions.None);
                        }
                        catch (Exception faud) {
                            // This catches any exception from the check, including a cancellation
                            // raised inside it. The loop goes on, and the next delay ends it if
                            // the token is cancelled.
                            logger.Warning(faud, "A scheduled version check failed; the next one runs as scheduled");
                        }
                    }
                } catch (OperationCanceledException) {
                }
                // Unit is represented as null, which F# callers read as ().
                return null!;
            });
}
