// The WPF app's own library: the feature catalogue, read from the FeatureId attributes
// of the app's FeatureEventKind (so here beside the app), apart from the telemetry the features
// report to.
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Services.FeatureTelemetry
{
    /// <summary>The catalogue of features, read from the attributes of FeatureEventKind's members.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class FeatureEventKindMetadata
    {
        /// <summary>One feature: its kind, stable id, the versions it came in and last changed in, and whether that is this version.</summary>
        public sealed record FeatureInfo(
            FeatureEventKind Kind,
            string Id,
            Version IntroducedInVersion,
            FSharpOption<Version> UpdatedInVersion,
            FeatureFreshness Freshness);

        /// <summary>The application's version: features that came in or changed in its major.minor are new or updated.</summary>
        internal static readonly Version currentVersion =
            (Assembly.GetEntryAssembly() ?? typeof(FeatureEventKindMetadata).Assembly).GetName().Version ?? new Version(1, 0);

        internal static bool inCurrent(Version version) =>
            version is not null && version.Major == currentVersion.Major && version.Minor == currentVersion.Minor;

        internal static FeatureInfo info(FeatureEventKind kind)
        {
            var attribute = Reflection.tryGetEnumMemberAttribute<FeatureIdAttribute>(kind)?.Value;
            var introduced = attribute?.IntroducedInVersion ?? new Version(1, 0, 0);
            var updated = attribute?.UpdatedInVersion;
            var freshness = inCurrent(introduced) ? FeatureFreshness.New : inCurrent(updated) ? FeatureFreshness.Updated : FeatureFreshness.Unchanged;
            return new FeatureInfo(kind, attribute?.Id ?? kind.ToString(), introduced, updated is null ? null : FSharpOption<Version>.Some(updated), freshness);
        }

        internal static readonly ImmutableDictionary<FeatureEventKind, FeatureInfo> features =
            Enum.GetValues<FeatureEventKind>().Distinct().ToImmutableDictionary(kind => kind, info);

        public static FeatureInfo Find(FeatureEventKind kind) => features[kind];

        public static FeatureInfo find(FeatureEventKind kind) => Find(kind);

        public static int Count => features.Count;

        public static int NewCount => features.Values.Count(f => f.Freshness == FeatureFreshness.New);

        public static int UpdatedCount => features.Values.Count(f => f.Freshness == FeatureFreshness.Updated);

        public static int NewOrUpdatedCount => NewCount + UpdatedCount;

        public static int UnchangedCount => Count - NewOrUpdatedCount;
    }
}
