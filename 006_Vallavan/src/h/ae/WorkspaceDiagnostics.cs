/*
 * Supplies two F# function values. One is a unit command that asks an IPrismService to copy a
 * script to the clipboard. The other is a selector that maps a required-module entry to its
 * resolution order, for use as a sort or ordering key.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Workspace;

namespace h.ae;

internal static class WorkspaceDiagnostics
{
    [Serializable]
    internal sealed class CopyDefenderScriptCommand : FSharpFunc<Unit, Unit>
    {
        /// <summary>
        /// The service is captured at construction and used on every invocation.
        /// </summary>
        public IPrismService objectArg;

        internal CopyDefenderScriptCommand(IPrismService objectArg)
        {
            this.objectArg = objectArg;
        }

        public override Unit Invoke(Unit unit)
        {
            objectArg.CopyWindowsDefenderScriptToClipboard();
            return null;
        }
    }

    [Serializable]
    internal sealed class ResolutionOrderSelector : FSharpFunc<KeyValuePair<ModuleRef, RequiredModuleStatus>, uint>
    {
        /// <summary>
        /// One shared instance is enough because the selector holds no state.
        /// </summary>
        internal static readonly ResolutionOrderSelector Instance = new ResolutionOrderSelector();

        internal ResolutionOrderSelector()
        {
        }

        public override uint Invoke(KeyValuePair<ModuleRef, RequiredModuleStatus> entry)
        {
            // Resolution is read through Value without a check, so only entries whose resolution
            // is present should be passed. For example, an entry resolved with ResolutionOrder 3
            // yields 3.
            FSharpValueOption<ResolvedModule> resolution = entry.Value.Resolution;
            return resolution.Value.ResolutionOrder;
        }
    }
}
