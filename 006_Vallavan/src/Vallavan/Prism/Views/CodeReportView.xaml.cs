/*
 * A command for the code report view that opens the in-memory log when it is invoked, written as
 * an F# function from a command argument to unit.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Vallavan.Prism;

namespace Vallavan.Prism.Views
{
    internal static class CodeReportViewCommands
    {
        [Serializable]
        internal sealed class OpenInMemoryLogCommand : FSharpFunc<object, Unit>
        {
            public IPrismService prismService;

            [DebuggerNonUserCode]
            internal OpenInMemoryLogCommand(IPrismService prismService)
            {
                this.prismService = prismService;
            }

            public override Unit Invoke(object _arg1)
            {
                // The command argument is ignored, and returning null is how F# represents unit.
                this.prismService.LogService.OpenInMemoryLog(null);
                return null;
            }
        }
    }
}
