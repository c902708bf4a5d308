using System;
using System.Collections;

namespace Vallavan.Prism
{
    /// <summary>
    /// The rest of the field-by-field comparisons of the object sweep's records: each goes on from
    /// the field its caller compared last (a result that is not 0 is the answer) in declaration order.
    /// A comparer given is used for the fields, else each field's own ordering.
    /// </summary>
    internal static class RecordComparisonHelpers
    {
        static int compare<T>(T x, T y, IComparer comparer) where T : IComparable<T> =>
            comparer == null ? x.CompareTo(y) : comparer.Compare(x, y);

        /// <summary>ObjectSweepOptions after Sample: SystemInfo, Git, LogLines, RowCosts.</summary>
        internal static int CompareOptionsRemainder(ObjectSweepOptions x, ObjectSweepOptions y, int sampleResult, IComparer comparer)
        {
            if (sampleResult != 0)
                return sampleResult;
            int r = compare(x._systemInfo, y._systemInfo, comparer);
            if (r != 0) return r;
            r = compare(x._git, y._git, comparer);
            if (r != 0) return r;
            r = compare(x._logLines, y._logLines, comparer);
            if (r != 0) return r;
            return compare(x._rowCosts, y._rowCosts, comparer);
        }

        /// <summary>ObjectSweepOptions from Sample on.</summary>
        internal static int CompareOptionsRemainderStructural(ObjectSweepOptions x, ObjectSweepOptions y, IComparer comparer) =>
            CompareOptionsRemainder(x, y, compare(x._sample, y._sample, comparer), comparer);

        /// <summary>ObjectSweepRowSample after RowType: Milliseconds, Elements, Inlines.</summary>
        internal static int CompareRowSampleRemainder(ObjectSweepRowSample x, ObjectSweepRowSample y, int rowTypeResult, IComparer comparer)
        {
            if (rowTypeResult != 0)
                return rowTypeResult;
            int r = compare(x._milliseconds, y._milliseconds, comparer);
            if (r != 0) return r;
            r = compare(x._elements, y._elements, comparer);
            if (r != 0) return r;
            return compare(x._inlines, y._inlines, comparer);
        }

        /// <summary>ObjectSweepRowSample field by field, the row type ordinally.</summary>
        internal static int CompareRowSampleStructural(IComparer comp, ObjectSweepRowSample x, ObjectSweepRowSample y, IComparer comparer) =>
            CompareRowSampleRemainder(x, y, string.CompareOrdinal(x._rowType, y._rowType), comparer ?? comp);
    }
}
