using System;
using System.Windows.Threading;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    /// <summary>
    /// The application's handle on the busy cursor (IApp.BusyCursor): each call hands on to
    /// BusyCursor, whose session count decides when the wait cursor shows.
    /// </summary>
    public sealed class BusyCursorHandler
    {
        /// <summary>Opens a busy session; disposing it closes the session.</summary>
        public IDisposable Start(FSharpOption<DispatcherPriority> stopPriority) => BusyCursor.Start(stopPriority);

        /// <summary>Opens and closes a session at once, so the wait cursor shows until queued UI work has run.</summary>
        public void Cycle(FSharpOption<DispatcherPriority> stopPriority) =>
            BusyCursor.Start(stopPriority ?? FSharpOption<DispatcherPriority>.Some(DispatcherPriority.Background)).Dispose();
    }
}
