/*
 * Finds the registry uninstall entry whose display name matches a fixed product name, and builds
 * the async workflow that begins removing an MSI by product code. installedProductCode scans the
 * 32-bit Uninstall subkeys with IsPrismEntry as the predicate and turns any registry error into
 * None. removeMsi returns a delayed async: when it runs, RemoveMsiBody logs, BindCancellationToken
 * reads the workflow's cancellation token, and the token, code and logger go on to
 * RemoveWithCancellation. SequentialBind, ReturnComputation and RunCommand are further closure
 * types that carry state for later async steps: a unit step followed by a continuation, a prebuilt
 * async, and a CliWrap command with its logger and token.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Win32;
using CliWrap;
using Serilog;
using System.Threading;
using Vallavan.Basis;

namespace Vallavan.Prism;

/// <summary>Provides a handler for removing an msi</summary>
[RequireQualifiedAccess]
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class MsiHandler
{
    /// <summary>
    /// The result is the name of the matching subkey, not its display name; under this key MSI
    /// installs are usually listed by product code.
    /// </summary>
    public static FSharpOption<string> installedProductCode()
    {
        FSharpOption<string> msiProductCode;
        try
        {
            // Only the WOW6432Node view is read, so only entries registered there are searched.
            var uninstall = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall");
            var subKeyNames = uninstall.GetSubKeyNames();
            // TryFind checks names in the order GetSubKeyNames returns them and yields the first
            // match, or None if nothing matches.
            msiProductCode = ArrayModule.TryFind(new IsPrismEntry(uninstall), subKeyNames);
        }
        catch (Exception ex)
        {
            // A null FSharpOption is None, so any failure reads to callers like "not installed". A
            // missing Uninstall key makes OpenSubKey return null, and the NullReferenceException
            // from the next call also ends here.
            msiProductCode = null;
        }
        return msiProductCode;
    }

    /// <summary>
    /// Nothing runs until the async is started; the log line and the token lookup happen on every
    /// run, not when removeMsi is called.
    /// </summary>
    public static FSharpAsync<ProcessToken> removeMsi(string productCode, ILogger logger)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new RemoveMsiBody(productCode, logger));
    }

    internal static bool isPrism(RegistryKey uninstall, string key)
    {
        var subKey = uninstall.OpenSubKey(key);
        // Subkeys with no DisplayName value fall back to an empty string, which never matches.
        var displayName = subKey.GetValue("DisplayName", string.Empty).ToString();
        // string.Equals with two strings is ordinal and case-sensitive, so a name differing only
        // in case or spacing does not match.
        return string.Equals(displayName, "Prism for AL Standard Edition (SE)");
    }

    /// <summary>
    /// Wraps isPrism as an F# function so ArrayModule.TryFind can use it; it keeps the opened
    /// Uninstall key open for every call.
    /// </summary>
    [Serializable]
    internal sealed class IsPrismEntry : FSharpFunc<string, bool>
    {
        public RegistryKey uninstall;

        internal IsPrismEntry(RegistryKey uninstall)
        {
            this.uninstall = uninstall;
        }

        public override bool Invoke(string key)
        {
            return MsiHandler.isPrism(uninstall, key);
        }
    }

    /// <summary>
    /// The delayed body of removeMsi, invoked once each time the returned async is started.
    /// </summary>
    [Serializable]
    internal sealed class RemoveMsiBody : FSharpFunc<Unit, FSharpAsync<ProcessToken>>
    {
        public string productCode;

        public ILogger logger;

        internal RemoveMsiBody(string productCode, ILogger logger)
        {
            this.productCode = productCode;
            this.logger = logger;
        }

        public override FSharpAsync<ProcessToken> Invoke(Unit unitVar)
        {
            logger.Debug("Attempting to remove msi {productCode}", productCode);
            // FSharpAsync.CancellationToken returns the token the running workflow was started
            // with, so cancelling the caller's async reaches the removal steps.
            FSharpAsync<CancellationToken> a = FSharpAsync.CancellationToken;
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new BindCancellationToken(productCode, logger, a));
        }
    }

    /// <summary>
    /// Runs the token-reading async and hands its result, the cancellation token, to a new
    /// RemoveWithCancellation for this product code and logger.
    /// </summary>
    [Serializable]
    internal sealed class BindCancellationToken : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<ProcessToken>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public string productCode;

        public ILogger logger;

        public FSharpAsync<CancellationToken> computation;

        internal BindCancellationToken(string productCode, ILogger logger, FSharpAsync<CancellationToken> computation)
        {
            this.productCode = productCode;
            this.logger = logger;
            this.computation = computation;
        }

        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<ProcessToken> ctxt)
        {
            return Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation, new RemoveWithCancellation(productCode, logger));
        }
    }

    [Serializable]
    internal sealed partial class RemoveWithCancellation : FSharpFunc<CancellationToken, FSharpAsync<ProcessToken>>
    {
        public string productCode;

        public ILogger logger;

        internal RemoveWithCancellation(string productCode, ILogger logger)
        {
            this.productCode = productCode;
            this.logger = logger;
        }
    }

    /// <summary>
    /// Runs computation1 for its effect, then continues with part2 given unit. This is how a
    /// unit-returning step is sequenced before a step that returns a ProcessToken.
    /// </summary>
    [Serializable]
    internal sealed class SequentialBind : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<ProcessToken>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public FSharpAsync<Unit> computation1;

        public FSharpFunc<Unit, FSharpAsync<ProcessToken>> part2;

        internal SequentialBind(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ProcessToken>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<ProcessToken> ctxt)
        {
            return Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation1, part2);
        }
    }

    /// <summary>
    /// Ignores its unit argument and returns the same prebuilt async each time, letting an existing
    /// computation serve as the second part of a SequentialBind.
    /// </summary>
    [Serializable]
    internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<ProcessToken>>
    {
        public FSharpAsync<ProcessToken> computation2;

        internal ReturnComputation(FSharpAsync<ProcessToken> computation2)
        {
            this.computation2 = computation2;
        }

        public override FSharpAsync<ProcessToken> Invoke(Unit unitVar0)
        {
            return this.computation2;
        }
    }

    [Serializable]
    internal sealed partial class RunCommand : FSharpFunc<Unit, FSharpAsync<ProcessToken>>
    {
        public ILogger logger;

        public CancellationToken cancellationToken;

        public CliWrap.Command cmd;

        internal RunCommand(ILogger logger, CancellationToken cancellationToken, CliWrap.Command cmd)
        {
            this.logger = logger;
            this.cancellationToken = cancellationToken;
            this.cmd = cmd;
        }
    }
}
