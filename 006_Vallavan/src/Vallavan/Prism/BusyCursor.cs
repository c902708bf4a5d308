/*
 * Shows the wait cursor while at least one session is open, counting sessions in a shared counter
 * guarded by a shared lock. Opening the first session sets the wait cursor, either directly on the
 * dispatcher thread or through UIThread.InvokeAsync. Disposing the session that brings the count
 * to zero clears the cursor with a synchronous dispatcher call at the stop priority. That call
 * checks the count again under the lock.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism
{
    /// <summary>
    /// BusyCursor.Start() supports try...finally, as in
    ///   using (BusyCursor.Start(null)) { LongRunningWork(); }   // even if it throws, the cursor is restored
    ///
    /// var it = BusyCursor.Start(null);
    /// if (BusyCursor.IsBusy)
    ///   Console.WriteLine($"There are {BusyCursor.BusyCount} active sessions");
    /// </summary>
    [Serializable]
    public sealed class BusyCursor
    {
        /// <summary>
        /// Guards counter, and also guards the final clear, so a session opened during disposal
        /// keeps the wait cursor.
        /// </summary>
        internal static readonly Lock gate = new Lock();
        /// <summary>
        /// Number of open sessions; zero means the cursor is not overridden.
        /// </summary>
        internal static int counter;

        private BusyCursor()
        {
        }

        public static int BusyCount => counter;

        public static bool IsBusy => counter > 0;

        public static IDisposable Start([OptionalArgument] FSharpOption<DispatcherPriority> stopPriority)
        {
            // Start(null) clears the cursor at Background priority.
            var priority = stopPriority != null ? stopPriority.Value : DispatcherPriority.Background;
            lock (gate)
            {
                counter = counter + 1;
                // Only the step from 0 to 1 sets the cursor; a nested Start raises the count to 2
                // and changes nothing visible.
                if (counter == 1)
                {
                    // Mouse.OverrideCursor is set from the dispatcher's thread, so other threads
                    // hand wait over at Send priority.
                    if (UIThread.Dispatcher.CheckAccess())
                    {
                        wait();
                    }
                    else
                    {
                        UIThread.InvokeAsync<Unit>(
                            FuncConvert.FromAction(new Action(wait)),
                            FSharpOption<DispatcherPriority>.Some(DispatcherPriority.Send));
                    }
                }
                return Basis.Cleanup.Disposable.Sync(FuncConvert.FromAction(() =>
                {
                    bool last;
                    lock (gate)
                    {
                        // last is decided under the lock, but the dispatcher call below runs
                        // outside it.
                        counter = counter - 1;
                        last = counter == 0;
                    }
                    if (last)
                    {
                        // This runs synchronously after the gate is released; the cursor is cleared
                        // only if no session was opened in the meantime.
                        UIThread.Dispatcher.Invoke(new Action(() =>
                        {
                            lock (gate)
                            {
                                if (counter == 0)
                                {
                                    idle();
                                }
                            }
                        }), priority);
                    }
                }));
            }
        }

        public static void Cycle()
        {
            // If no other session is open, this sets the wait cursor and clears it again at
            // Background priority.
            Start(FSharpOption<DispatcherPriority>.Some(DispatcherPriority.Background)).Dispose();
        }

        internal static void wait()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        internal static void idle()
        {
            Mouse.OverrideCursor = null;
        }
    }
}
