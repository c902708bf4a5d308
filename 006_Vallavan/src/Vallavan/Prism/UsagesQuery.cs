/*
 * Supports the usages search over object references. sortObjects orders objects by kind rank and
 * then by TextQueryModule.objectIdSortKey, with the same ranking as the text query, so both
 * queries walk the objects in the same order. SearchClosure carries what the search steps share:
 * options, progress sink and logger, an array of usage lists in which each list holds link and
 * string pairs, and a sinkLock object. searchParallelism forwards
 * j.UsagesQueryValues.searchParallelism.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Serilog;
using Vallavan.Semantics;
using Vallavan.Syntax;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Vallavan.Prism
{
    [RequireQualifiedAccess]
    public static partial class UsagesQuery
    {
        internal static int searchParallelism
        {
            // Read on every access, not cached in this class.
            get { return j.UsagesQueryValues.searchParallelism; }
        }

        /// <summary>
        /// Sort references by object kind
        /// </summary>
        internal static FSharpList<ObjectReference> sortObjects(
            IEnumerable<ObjectReference> objects)
        {
            // SortBy is a stable sort, so objects with equal keys keep their input order.
            var arg00 =
                SeqModule.SortBy(
                    ObjectSortKey.Instance,
                    objects);
            return SeqModule.ToList(arg00);
        }

        internal static int objectKindOrder(ObjectReference oref)
        {
            // Gives the same mapping as TextQueryModule.objectKindOrder: tags 1 to 8 rank as
            // themselves and any other tag ranks as 0, so tag-0 references come first.
            switch (oref.Tag)
            {
                case (1):
                    return 1;
                case (2):
                    return 2;
                case (3):
                    return 3;
                case (4):
                    return 4;
                case (5):
                    return 5;
                case (6):
                    return 6;
                case (7):
                    return 7;
                case (8):
                    return 8;
                default:
                    return 0;
            }
        }

        [Serializable]
        internal sealed class ObjectSortKey : FSharpFunc<ObjectReference, Tuple<int, int>>
        {
            [DebuggerNonUserCode]
            internal ObjectSortKey()
            {
            }

            /// <summary>
            /// Orders by kind rank, then by the value from TextQueryModule.objectIdSortKey within the same kind.
            /// </summary>
            public override Tuple<int, int> Invoke(ObjectReference oref)
            {
                // The kind rank decides first, so e.g. (2, 0) sorts after (1, 9).
                return new Tuple<int, int>(objectKindOrder(oref), TextQueryModule.objectIdSortKey(oref));
            }

            /// <summary>
            /// Holds no state, so one shared instance serves every sort.
            /// </summary>
            internal static readonly ObjectSortKey Instance = new ObjectSortKey();
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SearchClosure
        {
            public UsagesQueryOptions options;
            public UsagesQueryProgressSink sink;
            public ILogger logger;

            /// <summary>
            /// The constructor stores the array reference it is given, so every holder of this
            /// closure reads and writes the same array.
            /// </summary>
            public FSharpList<Tuple<Vallavan.Semantics.Link, string>>[] perObjectUsages;
            /// <summary>
            /// Stored as given; every holder of this closure refers to the same object instance.
            /// </summary>
            public object sinkLock;

            public SearchClosure(UsagesQueryOptions options, UsagesQueryProgressSink sink, ILogger logger, FSharpList<Tuple<Vallavan.Semantics.Link, string>>[] perObjectUsages, object sinkLock)
            {
                this.options = options;
                this.sink = sink;
                this.logger = logger;

                this.perObjectUsages = perObjectUsages;
                this.sinkLock = sinkLock;
            }
        }
     }
}
