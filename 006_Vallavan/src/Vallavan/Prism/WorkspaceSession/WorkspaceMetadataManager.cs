/*
 * Holds the manager's state: a static trace, a modified flag, a mailbox agent that takes Manager
 * messages, and an event for AfterSave subscribers.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism.WorkspaceSession
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class WorkspaceMetadataManager
    {
        internal static Trace<WorkspaceMetadataManager> trace;
        internal bool modified;
        internal FSharpEvent<Unit> afterSave;
        internal FSharpMailboxProcessor<Manager.Message> agent;

        /// <summary>
        /// Adding or removing a handler goes straight to the published F# event held in afterSave.
        /// </summary>
        public event FSharpHandler<Unit> AfterSave
        {
            add
            {
                ((IDelegateEvent<FSharpHandler<Unit>>)this.afterSave.Publish).AddHandler(value);
            }
            remove
            {
                ((IDelegateEvent<FSharpHandler<Unit>>)this.afterSave.Publish).RemoveHandler(value);
            }
        }
    }
}
