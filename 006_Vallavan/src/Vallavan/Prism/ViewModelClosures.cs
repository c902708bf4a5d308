/*
 * Wraps an ExceptionHandlingTestException as an F# function from object to string, so each Invoke
 * passes its argument to the exception's torvalio method and returns that string.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
    internal static class ViewModelClosures
    {
        [Serializable]
        internal sealed class ExceptionTestTorvalio : FSharpFunc<object, string>
        {
            public ExceptionHandlingTestException exception;

            [DebuggerNonUserCode]
            internal ExceptionTestTorvalio(ExceptionHandlingTestException exception)
            {
                this.exception = exception;
            }

            public override string Invoke(object _arg1) => exception.torvalio(_arg1);
        }
    }
}
