/*
 * Supports the text query scan over object references. sortObjects fixes the order of the objects
 * by kind rank and then by objectIdSortKey, and ObjectSortKey supplies that pair for each
 * reference. ScanClosure bundles the options, progress sink, cancellation token and logger that
 * the scan steps share, and scanParallelism forwards j.TextQueryValues.scanParallelism.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    [RequireQualifiedAccess]
    public static partial class TextQueryModule
    {
        internal static int scanParallelism
        {
            get
            {
                // Read on every access, not cached in this class.
                return j.TextQueryValues.scanParallelism;
            }
        }

        /// <summary>
        /// Returns the objects ordered first by kind rank and then by the second key from objectIdSortKey, as a
        /// new F# list, so the order is fixed before the scan fans out.
        /// </summary>
        internal static FSharpList<ObjectReference> sortObjects(IEnumerable<ObjectReference> objects)
        {
            var arg00 = SeqModule.SortBy<ObjectReference, Tuple<int, int>>(ObjectSortKey.Instance, objects);
            return SeqModule.ToList<ObjectReference>(arg00);
        }

        internal static int objectKindOrder(ObjectReference oref)
        {
            // The rank equals the union tag for tags 1 to 8 and is 0 for any other tag, so
            // references with tag 0 sort first; the order of the cases does not change the result.
            switch (oref.Tag)
            {
                case (3):
                        return 3;

                case (4):
                        return 4;

                case (2):
                        return 2;

                case (5):
                        return 5;

                case (7):
                        return 7;

                case (1):
                        return 1;

                case (6):
                        return 6;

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

            public override Tuple<int, int> Invoke(ObjectReference oref)
            {
                // Tuples compare item by item, so e.g. (1, 9) sorts before (2, 0): the kind rank
                // always decides first and the second key only breaks ties within one kind.
                return new Tuple<int, int>(objectKindOrder(oref), objectIdSortKey(oref));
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
        internal sealed class ScanClosure
        {
            /// <summary>
            /// Public fields set once by the constructor; every step that captures this instance
            /// sees the same options, sink, token and logger.
            /// </summary>
            public TextQueryOptions options;
            public TextQueryProgressSink sink;
            public CancellationToken ct;
            public ILogger logger;

            public ScanClosure(TextQueryOptions options, TextQueryProgressSink sink, CancellationToken ct, ILogger logger)
            {
                this.options = options;
                this.sink = sink;
                this.ct = ct;
                this.logger = logger;
            }
        }
    }
}
