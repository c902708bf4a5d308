using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>Sequence helpers.</summary>
public static class Seq
{
    /// <summary>The values of the options that are Some, in order; the Nones are left out.</summary>
    public static IEnumerable<T> require<T>(IEnumerable<FSharpOption<T>> source)
    {
        foreach (FSharpOption<T> item in source)
        {
            if (FSharpOption<T>.get_IsSome(item))
                yield return item.Value;
        }
    }
}
