/*
 * Gives the four event annotation records their comparer-taking compare, hash and equality
 * members, with the shared two-flag logic in a static helper that three of the records call. When
 * the other object is of another type, or is null, comparison returns 1, so such values sort after
 * the record. Equality with a comparer falls back to each record's own value equality and does not
 * use the comparer.
 */
using System.Collections;

namespace Vallavan.Syntax
{
    // The event annotations compared, hashed and tested for equality with a given comparer, field
    // by field in declaration order (false before true, names ordinally), as an event publisher
    // scenario orders and compares its annotations.

    public sealed partial record BusinessEventAnnotation
    {
        /// <summary>
        /// IncludeSender is compared first and Isolated only on a tie: (true, false) against (true,
        /// true) ties on the first flag, then Comparer.Default gives a negative result for false
        /// against true.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) =>
            obj is BusinessEventAnnotation other ? EventAnnotations.Compare(comp, (IncludeSender, Isolated), (other.IncludeSender, other.Isolated)) : 1;

        public int GetHashCode(IEqualityComparer comp) => EventAnnotations.Hash(comp, IncludeSender, Isolated);

        public bool Equals(object obj, IEqualityComparer comp) => obj is BusinessEventAnnotation other && Equals(other);
    }

    public sealed partial record IntegrationEventAnnotation
    {
        public int CompareTo(object obj, IComparer comp) =>
            obj is IntegrationEventAnnotation other ? EventAnnotations.Compare(comp, (IncludeSender, GlobalVarAccess), (other.IncludeSender, other.GlobalVarAccess)) : 1;

        public int GetHashCode(IEqualityComparer comp) => EventAnnotations.Hash(comp, IncludeSender, GlobalVarAccess);

        public bool Equals(object obj, IEqualityComparer comp) => obj is IntegrationEventAnnotation other && Equals(other);
    }

    public sealed partial record InternalEventAnnotation
    {
        public int CompareTo(object obj, IComparer comp) =>
            obj is InternalEventAnnotation other ? EventAnnotations.Compare(comp, (IncludeSender, Isolated), (other.IncludeSender, other.Isolated)) : 1;

        public int GetHashCode(IEqualityComparer comp) => EventAnnotations.Hash(comp, IncludeSender, Isolated);

        public bool Equals(object obj, IEqualityComparer comp) => obj is InternalEventAnnotation other && Equals(other);
    }

    public sealed partial record ExternalBusinessEventAnnotation
    {
        public int CompareTo(object obj, IComparer comp)
        {
            if (obj is not ExternalBusinessEventAnnotation other) return 1;
            // Names are compared ordinally by string.CompareOrdinal, not through comp, so the
            // comparer decides only the Isolated tie-break.
            int byName = string.CompareOrdinal(Name, other.Name);
            return byName != 0 ? byName : comp.Compare(Isolated, other.Isolated);
        }

        /// <summary>
        /// The comparer's hash of Isolated is folded with the shifted Name hash under a fixed
        /// constant, and a null Name contributes 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) =>
            -1640531527 + (comp.GetHashCode(Isolated) + (((Name?.GetHashCode() ?? 0) << 6) + ((Name?.GetHashCode() ?? 0) >> 2)));

        public bool Equals(object obj, IEqualityComparer comp) => obj is ExternalBusinessEventAnnotation other && Equals(other);
    }

    internal static class EventAnnotations
    {
        /// <summary>
        /// Returns the first nonzero result of comparing the pairs item by item, or 0 when both
        /// items match under comp.
        /// </summary>
        internal static int Compare(IComparer comp, (bool, bool) a, (bool, bool) b)
        {
            int first = comp.Compare(a.Item1, b.Item1);
            return first != 0 ? first : comp.Compare(a.Item2, b.Item2);
        }

        internal static int Hash(IEqualityComparer comp, bool first, bool second)
        {
            int num = 0;
            // The second flag is mixed first, starting from 0, and that intermediate is then
            // shifted left by 6 and right by 2 and added to the first flag's hash.
            num = -1640531527 + (comp.GetHashCode(second) + ((num << 6) + (num >> 2)));
            return -1640531527 + (comp.GetHashCode(first) + ((num << 6) + (num >> 2)));
        }
    }
}
