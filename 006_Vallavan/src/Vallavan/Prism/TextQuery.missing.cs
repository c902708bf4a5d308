using System;
using Vallavan.Syntax;

namespace j
{
    /// <summary>The text query's module values: how many objects its scan reads at once.</summary>
    internal static class TextQueryValues
    {
        internal static readonly int scanParallelism = Environment.ProcessorCount;
    }

    /// <summary>The usages query's module values: how many objects its search reads at once.</summary>
    internal static class UsagesQueryValues
    {
        internal static readonly int searchParallelism = Environment.ProcessorCount;
    }
}

namespace Vallavan.Prism
{
    public static partial class TextQueryModule
    {
        /// <summary>
        /// The second sort key of an object within its kind: its id when it is referenced by id;
        /// objects referenced by name share 0 and keep the order they came in.
        /// </summary>
        internal static int objectIdSortKey(ObjectReference oref) =>
            oref.Reference is Reference.IdReference id ? id.Item : 0;
    }
}
