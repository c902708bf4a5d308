using System.Collections;
using System.Collections.Generic;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The file-level start of OutlineNodeTypes (its static constructor marks here that the kinds'
/// fields have all been set), the plural suffix of its labels and its kinds in declaration order.
/// </summary>
internal static class OutlineNodeTypesSupport
{
    internal static int init;

    /// <summary>The suffix a label takes when it is pluralized; nothing otherwise.</summary>
    internal static string Suffix<T>(bool pluralized, T suffix) => pluralized ? suffix.ToString() : "";

    /// <summary>
    /// Each kind that took a bit of its own, in the order the kinds are declared (bit 1 first, up
    /// to the last bit taken), starting after the given step.
    /// </summary>
    internal sealed class DeclarationOrderSequence : IEnumerable<OutlineNodeTypes>
    {
        private readonly int step;
        private readonly OutlineNodeTypes start;

        internal DeclarationOrderSequence(int step, OutlineNodeTypes start)
        {
            this.step = step;
            this.start = start;
        }

        public IEnumerator<OutlineNodeTypes> GetEnumerator()
        {
            for (int bit = this.step + 1; bit <= OutlineNodeTypes.highestBit; bit++)
                yield return this.start | OutlineNodeTypes.createWithBit(bit);
        }

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}

public static partial class OutlineNodeTypesHelper
{
    /// <summary>
    /// Whether <paramref name="node"/> carries every bit of <paramref name="kind"/>: the subset rule
    /// of the 128-bit kinds' matches, on the 192-bit node types.
    /// </summary>
    public static bool Matches(OutlineNodeTypes kind, OutlineNodeTypes node) => node.Contains(kind);
}
