/*
 * Debounces a repeated request. Schedule restarts a dispatcher timer, so each call pushes the
 * deadline back. FireNow stops the timer, cancels and disposes the previous token source, and
 * raises OnFire with a new one, which becomes the in-flight token. CancelAndReset and Dispose stop
 * the timer and drop the token without firing. HasInFlight and these methods share only
 * currentCts.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class SearchDebouncer : IDisposable
{
    private readonly DispatcherTimer timer;
    private readonly FSharpEvent<CancellationTokenSource> onFire;

    public event FSharpHandler<CancellationTokenSource> OnFire
    {
        add => onFire.Publish.AddHandler(value);
        remove => onFire.Publish.RemoveHandler(value);
    }

    /// <summary>
    /// True only between a FireNow and the next cancelExisting, unless the issued token source has
    /// been cancelled elsewhere in the meantime.
    /// </summary>
    public bool HasInFlight
    {
        get
        {
            var current = currentCts;
            if (current != null)
            {
                var cts = current.Value;
                return !cts.IsCancellationRequested;
            }
            else
            {
                return false;
            }
        }
    }

    private FSharpOption<CancellationTokenSource> currentCts;

    public void Schedule()
    {
        // Stopping before starting resets the elapsed time, so the interval counts from the last
        // call and not the first.
        this.timer.Stop();
        this.timer.Start();
    }

    public void CancelAndReset()
    {
        var _this = this;
        this.timer.Stop();
        _this.cancelExisting();
    }

    public void FireNow()
    {
        var _this = this;
        this.timer.Stop();
        _this.cancelExisting();

        var cts = new CancellationTokenSource();
        // The token is stored before Trigger, so handlers that query HasInFlight or call
        // CancelAndReset see the new token.
        currentCts = FSharpOption<CancellationTokenSource>.Some(cts);
        onFire.Trigger(cts);
    }

    void IDisposable.Dispose()
    {
        var _this = this;
        this.timer.Stop();
        _this.cancelExisting();
    }

    internal void cancelExisting()
    {
        var current = currentCts;
        if (current != null)
        {
            var prev = current.Value;
            // Cancel and Dispose are guarded separately, so a throw from one still lets the other
            // run and the field be cleared.
            try
            {
                prev.Cancel();
            }
            catch (Exception)
            {
            }
            try
            {
                prev.Dispose();
            }
            catch (Exception)
            {
            }
            currentCts = null;
        }
    }
}
