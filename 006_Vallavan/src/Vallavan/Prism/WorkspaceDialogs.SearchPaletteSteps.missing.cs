/*
 * Completes an async coloring load at once with the result given to the constructor, so a result
 * that is already known goes back through the same async path a real load would take.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ColoringResult = Microsoft.FSharp.Core.FSharpResult<System.Tuple<Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject, Vallavan.Services.WorkspaceQuery.CodeSpan[]>, string>;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
        internal sealed partial class ReturnColoringError
        {
            /// <summary>
            /// The result is stored as it is, with no check, and Invoke returns exactly this value.
            /// </summary>
            internal ReturnColoringError(ColoringResult value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<ColoringResult> ctxt)
            {
                // Completes with the Error result that carries the load's message; the caller matches on it.
                return AsyncActivation<ColoringResult>.Success(ctxt, value);
            }
        }
    }
}
