using System;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    // The pieces of FeatureCommand (FeatureCommandsModule.cs) that its own members call: the
    // constructor from a definition, and the run of the command with its start and stop events.
    public sealed partial class FeatureCommand
    {
        public FeatureCommand(FeatureCommandDef def)
        {
            this.def = def;
            this.canExecuteChanged = new FSharpDelegateEvent<EventHandler>();
        }

        /// <summary>
        /// Runs the command's handler with the argument, without asking CanExecute (ICommand.Execute
        /// asks first). StartedExecuting is raised before the handler, StoppedExecuting after it,
        /// also when it throws; the stop event is kept as LastEvent.
        /// </summary>
        public void Execute(object arg)
        {
            var correlationId = Ulid.NewUlid();
            var shortCorrelationId = Interlocked.Increment(ref lastShortCorrelationId);
            var command = new WeakReference<FeatureCommand>(this);
            var argument = new WeakReference<object>(arg);
            var started = DateTimeOffset.Now;
            startedExecuting.Trigger(new StartedFeatureExecutionEvent(correlationId, shortCorrelationId, command, argument));
            try
            {
                this.def.Execute.Invoke(arg);
            }
            finally
            {
                var stopped = new StoppedFeatureExecutionEvent(correlationId, shortCorrelationId, command, argument, started, DateTimeOffset.Now);
                lastEvent = FSharpOption<StoppedFeatureExecutionEvent>.Some(stopped);
                stoppedExecuting.Trigger(stopped);
            }
        }
    }
}
