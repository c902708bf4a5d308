/*
 * Closure objects for an ObjectStoreLoaderViewModel's cancel command, sharing its cancelRequested
 * flag: one answers whether cancelling is allowed, the other performs the cancel once and notifies
 * bindings.
 */
using Microsoft.FSharp.Core;
using System;

namespace Vallavan.Prism;

internal static class ObjectStoreLoading
{
    [Serializable]
    internal sealed class CanCancel : FSharpFunc<object, bool>
    {
        public ObjectStoreLoaderViewModel @this;

        /// <summary>
        /// Stays true until the first cancel request, after which the command is disabled.
        /// </summary>
        public override bool Invoke(object _arg1) {
            return !this.@this.cancelRequested;
        }
    }

    [Serializable]
    internal sealed class RequestCancel : FSharpFunc<object, Unit>
    {
        public ObjectStoreLoaderViewModel @this;

        public override Unit Invoke(object _arg2) {
            // A repeated request does nothing, so the cancel callback runs only once while the
            // flag stays set.
            if (this.@this.cancelRequested) {
            } else {
                // The flag is set before the callback, so CanCancel already reports false while it
                // runs.
                this.@this.cancelRequested = true;
                this.@this.cancel.Invoke(null);
                // These notifications make bindings re-query the command and its text.
                this.@this.OnPropertyChanged("CancelCommand");
                this.@this.OnPropertyChanged("CancelCommandText");
                return null;
            }
            return null;
        }
    }
}
