/*
 * Exposes fixed build facts as static read-only values: several timestamps made from raw tick
 * counts, a .NET SDK version string, and, in the nested Git class, branch, commit hash and
 * working-tree status. Every getter returns a literal, so nothing is computed or read from the
 * environment at run time, and there is no shared state or call order to respect. The Day and
 * Month variants are internal companions of the public timestamps.
 */
using System;

namespace Vallavan.Prism
{
    /// <summary>
    /// RequireQualifiedAccess together with the Module mapping makes this an F# module, so F#
    /// callers must write BuildMetadata.Member instead of opening it.
    /// </summary>
    [Microsoft.FSharp.Core.RequireQualifiedAccess()]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class BuildMetadata
    {
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static System.DateTime BuildDateTimeUtc
        {
            get
            {
                // The ticks-only constructor yields a DateTime whose Kind is Unspecified, so the
                // UTC meaning lives only in the name; ToUniversalTime would treat the value as
                // local time and shift it.
                return new DateTime(637434336690849776L);
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string NetSdkVersion
        {
            get
            {
                return "11.0.101";
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static System.DateTime BuildDateTime
        {
            get
            {
                // This tick count is 35,999,998,224 ticks, just under one hour, later than
                // BuildDateTimeUtc, and the sub-second digits of the two differ.
                return new DateTime(637434372690848000L);
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static System.DateTime BuildDateTimeDay
        {
            get
            {
                return new DateTime(637434336000000000L);
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static System.DateTime BuildDateTimeMonth
        {
            get
            {
                // Sits 4,320,000,000,000 ticks (five days) before BuildDateTimeDay; the Month
                // variants of the hard and soft expirations likewise sit four days before their
                // Day variants.
                return new DateTime(637430016000000000L);
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static System.DateTime HardBuildExpirationDateTime
        {
            get
            {
                // Returns the same tick count as HardBuildExpirationDateTimeDay and an earlier one
                // than SoftBuildExpirationDateTime.
                return new DateTime(637544256000000000L);
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static System.DateTime HardBuildExpirationDateTimeDay
        {
            get
            {
                return new DateTime(637544256000000000L);
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static System.DateTime HardBuildExpirationDateTimeMonth
        {
            get
            {
                return new DateTime(637540800000000000L);
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static System.DateTime SoftBuildExpirationDateTime
        {
            get
            {
                // Returns the same tick count as SoftBuildExpirationDateTimeDay.
                return new DateTime(637685184000000000L);
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static System.DateTime SoftBuildExpirationDateTimeDay
        {
            get
            {
                return new DateTime(637685184000000000L);
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static System.DateTime SoftBuildExpirationDateTimeMonth
        {
            get
            {
                return new DateTime(637681728000000000L);
            }
        }

        [Microsoft.FSharp.Core.RequireQualifiedAccess()]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
        public static class Git
        {
            /// <summary>
            /// A const value is copied into each assembly that reads it when that assembly is
            /// compiled, unlike the getter-backed properties, which are read at run time.
            /// </summary>
            [Microsoft.FSharp.Core.LiteralAttribute()]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public const string Branch = "master";

            [Microsoft.FSharp.Core.LiteralAttribute()]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public const string PendingChanges = "";

            [Microsoft.FSharp.Core.LiteralAttribute()]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public const bool HasPendingChanges = false;

            [Microsoft.FSharp.Core.LiteralAttribute()]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public const string Sha = "441d81af690f6048490349c3e2bf0d79b15ada40";

            /// <summary>
            /// The first eight characters of Sha, held as a separate literal, so the two must be
            /// changed together.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static string ShortSha
            {
                get
                {
                    return "441d81af";
                }
            }

            /// <summary>
            /// These three counts are fixed literals and are not calculated from the timestamps
            /// above.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            internal static int BuildDateTimeDifferenceDays
            {
                get
                {
                    return 0;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            internal static int BuildDateTimeDifferenceYears
            {
                get
                {
                    return 1;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            internal static int BuildDateTimeDifferenceMonth
            {
                get
                {
                    return 14;
                }
            }
        }
    }
}
