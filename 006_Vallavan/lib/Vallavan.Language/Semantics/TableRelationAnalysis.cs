using System;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Semantics
{
    /// <summary>
    /// A table relation as its links name it in the object: the related table's identifier as
    /// written, and the related field's when the relation names one.
    /// </summary>
    [Serializable]
    public sealed record TableRelationAnalysis(Identifier LocalTableId, FSharpValueOption<Identifier> LocalFieldId);
}
