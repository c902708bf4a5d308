using System;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
  partial class SearchDebouncer
  {
    /// Fires once the debounce interval has elapsed: cancels any search still running and
    /// raises the fire event with a fresh cancellation source for the new one.
    private void onTimerTick (object? sender, EventArgs e)
    {
      // Stop first so the tick fires once per burst of typing; the next keystroke restarts the
      // timer.
      timer.Stop ();
      // The previous search is cancelled before a new source exists, so at most one search holds a
      // live token.
      cancelExisting ();
      var cts = new CancellationTokenSource ();
      // Stored before triggering so a handler that starts another search can cancel this one.
      currentCts = FSharpOption<CancellationTokenSource>.Some (cts);
      onFire.Trigger (cts);
    }
  }
}
