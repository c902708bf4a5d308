using Microsoft.FSharp.Core;

namespace Vallavan.Basis.Cleanup;

/// <summary>Disposables made from a function.</summary>
public static class Disposable
{
    internal sealed class SyncDisposable : IDisposable
    {
        internal FSharpFunc<Unit, Unit> dispose;

        internal SyncDisposable(FSharpFunc<Unit, Unit> dispose) => this.dispose = dispose;

        public void Dispose()
        {
            FSharpFunc<Unit, Unit> f = Interlocked.Exchange(ref this.dispose, null);
            f?.Invoke(null);
        }
    }

    /// <summary>A disposable that runs <paramref name="dispose"/> on the calling thread, the first time it is disposed.</summary>
    public static IDisposable Sync(FSharpFunc<Unit, Unit> dispose) => new SyncDisposable(dispose);

    /// <summary>One disposable that disposes each of <paramref name="disposables"/> in turn, the first time it is disposed.</summary>
    public static IDisposable Combine(params IDisposable[] disposables) =>
        new SyncDisposable(FuncConvert.FromAction(() =>
        {
            foreach (IDisposable d in disposables) d?.Dispose();
        }));
}
