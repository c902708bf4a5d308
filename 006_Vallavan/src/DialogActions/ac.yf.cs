/*
 * Wraps an ExceptionHandlingTestException as an F# function from object to string, so code that
 * expects an FSharpFunc can call the wrapped object's torvalio method.
 */
#nullable disable warnings
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
namespace DialogActions
{
    static class ExceptionHandlingTestHelpers
    {
        [Serializable]
        internal sealed class ExceptionTestTorvalio : FSharpFunc<object, string>
        {
            public ExceptionHandlingTestException exceptionTest;
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExceptionTestTorvalio(ExceptionHandlingTestException exceptionTest)
            {
                this.exceptionTest = exceptionTest;
            }
            public override string Invoke(object argument)
            {
                // The type argument is fixed to object, so each argument goes straight through and
                // the string result is returned unchanged.
                return exceptionTest.torvalio<object>(argument);
            }
        }
    }
}
