using System;
using Vallavan.Basis;

namespace Vallavan.Index;

/// <summary>
/// How far loading an object store is: the objects parsed and the objects indexed so far (the
/// loader window shows both counts).
/// </summary>
[Serializable]
public sealed record LoadProgress(ProgressIndex Parsed, ProgressIndex Indexed)
{
    /// <summary>Nothing parsed or indexed yet, totals unknown.</summary>
    public static LoadProgress Initial => new LoadProgress(ProgressIndex.Unknown, ProgressIndex.Unknown);
}
