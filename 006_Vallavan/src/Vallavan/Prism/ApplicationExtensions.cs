/*
 * Looks up an application resource by key and returns it as an F# option of type T. Each step is
 * logged at verbose level and any exception at error level. A null return is F# None, given for a
 * missing key, a null resource, a value not castable to T, or an exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;

namespace Vallavan.Prism {
    public static class ApplicationExtensions {
        public static FSharpOption<T> TryGetResource<T>(Application @this, string resourceName, FSharpOption<ILogger> logger) {
            // An absent logger option is null, so it falls back to the global Serilog logger.
            ILogger ilogger = logger is null ? Serilog.Log.Logger : logger.Value;
            try {
                ilogger.Verbose("{descriptor:l}.TryGetResource(name={name})", "Application", resourceName);
                if (!@this.Resources.Contains(resourceName)) {
                    ilogger.Verbose("{descriptor:l} could not find resource {name}", "Application", resourceName);
                    return null;
                }

                ilogger.Verbose("{descriptor:l} found resource {name}", "Application", resourceName);
                // The key is checked on @this, but the value is fetched through
                // Application.Current.
                object obj = Application.Current.TryFindResource(resourceName);
                if (obj is null) {
                    ilogger.Verbose("{descriptor:l} could not find resource {name}", "Application", resourceName);
                    return null;
                }

                FSharpValueOption<T> cast = TypeOperations.tryCastAs<T>(obj);
                // Tag 1 means ValueSome, so a failed cast gives None instead of throwing.
                return cast.Tag == 1 ? FSharpOption<T>.Some(cast.Item) : null;
            }
            catch (Exception ex) {
                if (ex is RuntimeWrappedException)
                    ex = (Exception) ((RuntimeWrappedException) ex).WrappedException;
                Exception exception = (Exception) ex;
                ilogger.Error(exception, "{descriptor:l} error getting resource by {name}", "Application", resourceName);
                return null;
            }
        }
    }
}
