/*
 * Turns a captured IPrismService into an F# function that ignores its argument and opens the
 * in-memory log, so it can be passed wherever an FSharpFunc<object, Unit> is expected.
 */
#nullable disable warnings
using System;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
namespace DialogActions
{
    static class LogFunctions
    {
        [Serializable]
        internal sealed class OpenInMemoryLogHandler : FSharpFunc<object, Unit>
        {
            public IPrismService prismService;
            [System.Diagnostics.DebuggerNonUserCode]
            internal OpenInMemoryLogHandler(IPrismService prismService)
            {
                this.prismService = prismService;
            }
            public override Unit Invoke(object _)
            {
                // The service is read from the stored field on each call, and null is passed to
                // OpenInMemoryLog.
                prismService.LogService.OpenInMemoryLog(null);
                // Null is how the F# unit value is represented, so the caller gets no meaningful
                // result.
                return null;
            }
        }
    }
}
