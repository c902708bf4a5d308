using System;
using System.Collections;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Services.FeatureTelemetry;

namespace h.aa;

internal static class Data
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Version baselineVersion;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Version currentVersion;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ImmutableArray<FeatureEventKindMetadata.FeatureInfo> features;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<FeatureEventKindMetadata.FeatureInfo> featureList;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FrozenDictionary<FeatureEventKind, FeatureEventKindMetadata.FeatureInfo> featuresByKind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FrozenDictionary<string, FeatureEventKindMetadata.FeatureInfo> featuresByName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Version newFeaturesVersion;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly int featureCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ImmutableArray<FeatureEventKindMetadata.FeatureInfo> newFeatures;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ImmutableArray<FeatureEventKindMetadata.FeatureInfo> visibleFeatures;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly int visibleFeatureCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FeatureEventKindMetadata.FeatureInfo, bool> isFirstGroup;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ImmutableArray<FeatureEventKindMetadata.FeatureInfo> firstGroupFeatures;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly IEnumerable<FeatureEventKindMetadata.FeatureInfo> firstGroupSequence;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly int firstGroupCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FeatureEventKindMetadata.FeatureInfo, bool> isSecondGroup;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ImmutableArray<FeatureEventKindMetadata.FeatureInfo> secondGroupFeatures;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly IEnumerable<FeatureEventKindMetadata.FeatureInfo> secondGroupSequence;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly int secondGroupCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FeatureEventKindMetadata.FeatureInfo, bool> isThirdGroup;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ImmutableArray<FeatureEventKindMetadata.FeatureInfo> thirdGroupFeatures;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly IEnumerable<FeatureEventKindMetadata.FeatureInfo> thirdGroupSequence;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly int thirdGroupCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ImmutableArray<Tuple<TelemetryEventKind, FeatureEventKind>> telemetryFeaturePairs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<TelemetryEventKind, FeatureEventKind>> telemetryFeatureList;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FrozenDictionary<TelemetryEventKind, FeatureEventKind> featureByTelemetryKind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FrozenDictionary<string, FeatureEventKind> featureByTelemetryName;

#if OTHER_VERSION // comparison, hashing and equality of another version of TelemetryEventKindMetric (a seven-field record); the built class (Vallavan.Library, FeatureTelemetryValues.cs) holds Usage and Dismissed, and nothing calls these
    /// <summary>
    /// Continues a comparison whose earlier fields gave n. A nonzero n is returned unchanged;
    /// otherwise hex, hey, hez and Dismissed are compared in that order, and the first nonzero result
    /// wins.
    /// </summary>
    internal static int CompareMetricTail(TelemetryEventKindMetric @this, TelemetryEventKindMetric obj, int n, Unit unitVar)
    {
        if (n != 0)
        {
            return n;
        }

        // Uses F#'s generic comparer, so the value-option fields order the same way F# structural
        // comparison does.
        IComparer comparer = LanguagePrimitives.GenericComparer;
        FSharpValueOption<string> thisVersion = @this.hex;
        FSharpValueOption<string> otherVersion = obj.hex;

        int result;
        if ((result = thisVersion.CompareTo((object) otherVersion, comparer)) < 0)
        {
            return result;
        }

        if (result > 0)
        {
            return result;
        }

        // Takes the same comparer again before each field, so every field is compared under
        // identical rules.
        comparer = LanguagePrimitives.GenericComparer;
        FSharpValueOption<DateTimeOffset> thisAt = @this.hey;
        FSharpValueOption<DateTimeOffset> otherAt = obj.hey;

        int result2;
        if ((result2 = thisAt.CompareTo((object) otherAt, comparer)) < 0)
        {
            return result2;
        }

        if (result2 > 0)
        {
            return result2;
        }

        comparer = LanguagePrimitives.GenericComparer;
        thisVersion = @this.hez;
        otherVersion = obj.hez;

        int result3;
        if ((result3 = thisVersion.CompareTo((object) otherVersion, comparer)) < 0)
        {
            return result3;
        }

        if (result3 > 0)
        {
            return result3;
        }

        bool thisDismissed = @this.Dismissed;
        bool otherDismissed = obj.Dismissed;

        // Gives -1, 0 or 1, and a record with Dismissed set sorts after one without it.
        return (thisDismissed ? 1 : 0) - (otherDismissed ? 1 : 0);
    }

    /// <summary>
    /// Keeps the same field order and early return as CompareMetricTail, but uses the caller's
    /// comparer for every field. Keep the two methods in step when fields change.
    /// </summary>
    internal static int CompareMetricTailWith(IComparer comp, TelemetryEventKindMetric @this, TelemetryEventKindMetric objTemp, int n, Unit unitVar)
    {
        if (n != 0)
        {
            return n;
        }

        FSharpValueOption<string> thisVersion = @this.hex;
        FSharpValueOption<string> otherVersion = objTemp.hex;

        int result;
        if ((result = thisVersion.CompareTo((object) otherVersion, comp)) < 0)
        {
            return result;
        }

        if (result > 0)
        {
            return result;
        }

        FSharpValueOption<DateTimeOffset> thisAt = @this.hey;
        FSharpValueOption<DateTimeOffset> otherAt = objTemp.hey;

        int result2;
        if ((result2 = thisAt.CompareTo((object) otherAt, comp)) < 0)
        {
            return result2;
        }

        if (result2 > 0)
        {
            return result2;
        }

        thisVersion = @this.hez;
        otherVersion = objTemp.hez;

        int result3;
        if ((result3 = thisVersion.CompareTo((object) otherVersion, comp)) < 0)
        {
            return result3;
        }

        if (result3 > 0)
        {
            return result3;
        }

        bool thisDismissed = @this.Dismissed;
        bool otherDismissed = objTemp.Dismissed;

        return (thisDismissed ? 1 : 0) - (otherDismissed ? 1 : 0);
    }

    /// <summary>
    /// Covers all seven fields Kind through Dismissed, so records that EqualsMetric calls equal with the
    /// same comparer hash alike.
    /// </summary>
    internal static int HashMetric(IEqualityComparer comp, TelemetryEventKindMetric @this, Unit unitVar)
    {
        // Each step adds the field hash and a fixed constant to the previous hash shifted left 6
        // and right 2. Arithmetic wraps on overflow rather than throwing. With Dismissed true, the first
        // step gives -1640531527 + 1 + 0 = -1640531526.
        int hash = 0;
        // Fields are mixed from Dismissed back to Kind. Changing this order changes every hash value,
        // even though equality stays the same.
        hash = -1640531527 + ((@this.Dismissed ? 1 : 0) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (@this.hez.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (@this.hey.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (@this.hex.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (@this.hew.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        // Usage is an int and is added as-is, with no comparer call.
        hash = -1640531527 + (@this.Usage + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (@this.Kind.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));

        return hash;
    }

    /// <summary>
    /// Compares all seven fields and stops at the first mismatch. This checks more than the
    /// comparison tail does, which covers only hex, hey, hez and Dismissed.
    /// </summary>
    internal static bool EqualsMetric(TelemetryEventKindMetric @this, TelemetryEventKindMetric obj, IEqualityComparer comp, Unit unitVar)
    {
        FSharpValueOption<FeatureEventKind> thisKind = @this.Kind;
        FSharpValueOption<FeatureEventKind> otherKind = obj.Kind;
        // Passes the comparer through so that value options of feature kinds, dates and strings
        // follow the caller's equality rules.
        if (thisKind.Equals((object) otherKind, comp))
        {
            if (@this.Usage == obj.Usage)
            {
                FSharpValueOption<DateTimeOffset> thisAt = @this.hew;
                FSharpValueOption<DateTimeOffset> otherAt = obj.hew;
                if (thisAt.Equals((object) otherAt, comp))
                {
                    FSharpValueOption<string> thisVersion = @this.hex;
                    FSharpValueOption<string> otherVersion = obj.hex;
                    if (thisVersion.Equals((object) otherVersion, comp))
                    {
                        thisAt = @this.hey;
                        otherAt = obj.hey;
                        if (thisAt.Equals((object) otherAt, comp))
                        {
                            thisVersion = @this.hez;
                            otherVersion = obj.hez;
                            if (thisVersion.Equals((object) otherVersion, comp))
                            {
                                // Reached only when every earlier field matched, so Dismissed decides
                                // the result.
                                return @this.Dismissed == obj.Dismissed;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }

            return false;
        }

        return false;
    }
#endif
}
