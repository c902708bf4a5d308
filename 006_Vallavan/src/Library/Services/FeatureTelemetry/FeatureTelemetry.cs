// The WPF app's own library (issue 11): feature telemetry as the app's callers name it. Events go
// to the app's telemetry (Vallavan.Prism.Telemetry.Telemetry), which hands them to its collector;
// the feature catalogue is read from the FeatureId and FeatureGroup attributes of FeatureEventKind.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Workspace;
using Telemetry = Vallavan.Prism.Telemetry.Telemetry;

namespace Vallavan.Services.FeatureTelemetry
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class FeatureTelemetry
    {
        internal static FSharpOption<Ulid> workspaceOf(FSharpOption<WorkspaceId> workspace) =>
            workspace is null ? null : FSharpOption<Ulid>.Some(workspace.Value.Item);

        /// <summary>Records one use of a feature, in the workspace and on the object given (each optional).</summary>
        public static void Trigger(TelemetryEventKind kind, FSharpOption<WorkspaceId> workspace, FSharpOption<int> @object, FSharpOption<object> arguments) =>
            Telemetry.Trigger(kind, workspaceOf(workspace), @object, arguments);

        /// <summary>Records how a feature's search ended when it gave no results.</summary>
        public static void TriggerOutcome(TelemetryEventKind kind, SearchOutcome outcome, FSharpOption<WorkspaceId> workspace) =>
            Telemetry.Trigger(kind, workspaceOf(workspace), null, FSharpOption<object>.Some(outcome));

        /// <summary>
        /// Watches the running workflow's cancellation: when it is cancelled, the Cancelled outcome is
        /// recorded. Disposing the result stops watching (the workflow ended by itself).
        /// </summary>
        public static FSharpAsync<IDisposable> TriggerOutcomeOnCancel(TelemetryEventKind kind, FSharpOption<WorkspaceId> workspace) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                FSharpAsync.CancellationToken,
                FuncConvert.FromFunc<CancellationToken, FSharpAsync<IDisposable>>(token =>
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Return<IDisposable>(
                        token.Register(() => TriggerOutcome(kind, SearchOutcome.Cancelled, workspace)))));

        /// <summary>Stops checking that event arguments serialize, until the result is disposed.</summary>
        public static IDisposable SuspendSerializationCheck() => Telemetry.SuspendSerializationCheck();
    }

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
