using System;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Control;

namespace Vallavan.Prism.ViewModel;

public sealed partial class SearchDebouncer
{
    /// <summary>
    /// A debouncer that fires once input has been quiet for the interval (its timer runs on the
    /// thread that makes it, the UI thread).
    /// </summary>
    public SearchDebouncer(TimeSpan interval)
    {
        this.onFire = new FSharpEvent<CancellationTokenSource>();
        this.timer = new DispatcherTimer { Interval = interval };
        this.timer.Tick += this.onTimerTick;
    }
}
