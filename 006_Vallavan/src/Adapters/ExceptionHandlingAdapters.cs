using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Adapters;

internal static class ExceptionHandlingAdapters
{
    /// <summary>
    /// Wraps the exception test's torvalio as a one-argument function from object to string, so it
    /// can be passed where an F# function value is expected.
    /// </summary>
    [Serializable]
    internal sealed class ExceptionTorvalioAdapter : FSharpFunc<object, string>
    {
        public ExceptionHandlingTestException ExceptionTest;

        [DebuggerNonUserCode]
        internal ExceptionTorvalioAdapter(ExceptionHandlingTestException exceptionTest)
        {
            ExceptionTest = exceptionTest;
        }

        public override string Invoke(object argument)
        {
            // ExceptionTest must be set, because a null here throws on the first call.
            return ExceptionTest.torvalio<object>(argument);
        }
    }
}
