using System;
using Microsoft.FSharp.Core;
using Vallavan.Services.WorkspaceQuery;
using LoadedObject = Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    internal sealed partial class ReturnLoadedObject
    {
        /// <summary>The loaded object and its colour spans (or why it could not be loaded) the step returns.</summary>
        internal readonly FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string> value;
    }
}
