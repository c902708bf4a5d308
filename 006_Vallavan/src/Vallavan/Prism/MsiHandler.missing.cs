/*
 * Uninstalls an MSI product by running msiexec and reports the finished run as a ProcessToken.
 * RemoveWithCancellation builds the command under the caller's cancellation token and passes it to
 * RunCommand inside an F# async. RunCommand awaits the process, records its id, exit code and
 * times, and logs the outcome. A non-zero exit reaches the caller as a token whose IsSuccess is
 * false, not as an exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CliWrap;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

/// <summary>An external process that ran to its end: its id, exit code and when it ran.</summary>
[Serializable]
public sealed class ProcessToken
{
    public ProcessToken(int processId, int exitCode, DateTimeOffset startTime, DateTimeOffset exitTime)
    {
        this.ProcessId = processId;
        this.ExitCode = exitCode;
        this.StartTime = startTime;
        this.ExitTime = exitTime;
    }

    public int ProcessId { get; }

    public int ExitCode { get; }

    public DateTimeOffset StartTime { get; }

    public DateTimeOffset ExitTime { get; }

    /// <summary>
    /// Only exit code zero counts as success; every other code, positive or negative, is a failure.
    /// </summary>
    public bool IsSuccess => this.ExitCode == 0;

    public override string ToString() => $"process {this.ProcessId} exited with {this.ExitCode}";
}

// The removal itself: msiexec uninstalls the product quietly, under the workflow's cancellation.
public static partial class MsiHandler
{
    internal sealed partial class RemoveWithCancellation
    {
        public override FSharpAsync<ProcessToken> Invoke(CancellationToken cancellationToken)
        {
            // /x removes the product, /qn runs with no UI and /norestart keeps msiexec from
            // restarting the machine. Validation None stops CliWrap from throwing on a non-zero
            // exit, so RunCommand can log that exit and return it.
            var cmd = Cli.Wrap("msiexec")
                .WithArguments(new[] { "/x", this.productCode, "/qn", "/norestart" })
                .WithValidation(CommandResultValidation.None);
            return AsyncPrimitives.MakeAsync(new SequentialBind(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(),
                new RunCommand(this.logger, cancellationToken, cmd)));
        }
    }

    internal sealed partial class RunCommand
    {
        /// <summary>Runs the command to its end; a non-zero exit is logged and returned, not thrown.</summary>
        public override FSharpAsync<ProcessToken> Invoke(Unit unitVar0)
        {
            return FSharpAsync.AwaitTask(this.RunAsync());
        }

        async Task<ProcessToken> RunAsync()
        {
            // ExecuteAsync starts the process at once. ProcessId is read from the command task,
            // while the exit code and times come from the awaited result. Cancelling the token
            // kills the process, and the await throws OperationCanceledException instead of
            // yielding a token.
            var task = this.cmd.ExecuteAsync(this.cancellationToken);
            var result = await task.Task.ConfigureAwait(false);
            var token = new ProcessToken(task.ProcessId, result.ExitCode, result.StartTime, result.ExitTime);
            if (token.IsSuccess)
                this.logger.Debug("Removed msi with {Command}: {Token}", this.cmd.ToString(), token);
            else
                this.logger.Warning("Removing msi with {Command} failed: {Token}", this.cmd.ToString(), token);
            return token;
        }
    }
}
