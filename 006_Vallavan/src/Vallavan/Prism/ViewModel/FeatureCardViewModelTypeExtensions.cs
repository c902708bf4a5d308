/*
 * Builds a FeatureCardViewModel for one feature kind. It combines metadata looked up for that
 * kind, the caller's FeatureInformation text and tags, and a list of groups. The groups come from
 * FeatureGroupSequence, a resumable sequence that reads the FeatureGroupAttribute on the kind's
 * enum member. It yields that attribute's groups, or FeatureGroup.Unknown when the member has no
 * such attribute.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;
using Vallavan.Prism.Site.FeatureTelemetry;

namespace Vallavan.Prism.ViewModel;

[AutoOpen]
[CompilationMapping(SourceConstructFlags.Module)]
public static class FeatureCardViewModelTypeExtensions
{
    public static FeatureCardViewModel CreateFeatureCard(IPrismService prism, FeatureEventKind feature, FeatureInformation info)
    {
        FeatureEventKind featureEventKind = feature;
        // Enumerates the sequence once and copies the results. An attribute whose Groups is empty
        // gives an empty array, not Unknown.
        var groups = ImmutableArray.CreateRange<FeatureGroup>(new FeatureGroupSequence(featureEventKind, 0, default(FeatureGroup)));
        var featureInfo = FeatureEventKindMetadata.find(feature);
        FeatureCardViewModel obj = new(prism.DialogService);
        obj.Id = featureInfo.Id;
        // Feature is taken from the looked-up metadata's Kind rather than from the feature
        // argument.
        obj.Feature = featureInfo.Kind;
        obj.Groups = groups;
        obj.Name = info.Name;
        obj.ShortDescription = info.ShortDescription;
        obj.LongDescription = info.LongDescription;
        // Tags become a set, so a tag listed twice in info.Tags appears once.
        obj.Tags = ImmutableHashSet.ToImmutableHashSet<string>(info.Tags);
        obj.IntroducedInVersion = featureInfo.IntroducedInVersion;
        FeatureCardViewModel obj2 = obj;
        FSharpValueOption<Version> updatedInVersion = featureInfo.UpdatedInVersion;
        // ValueNone maps to null, and ValueSome gives its version.
        obj2.UpdatedInVersion = updatedInVersion.IsSome ? updatedInVersion.Item : null;
        obj.Freshness = featureInfo.Freshness;
        return obj;
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class FeatureGroupSequence : GeneratedSequenceBase<FeatureGroup>
    {
        public FeatureEventKind feature;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int ResumeState;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FeatureGroup current;

        public FeatureGroupSequence(FeatureEventKind feature, int resumeState, FeatureGroup current)
        {
            this.feature = feature;
            ResumeState = resumeState;
            this.current = current;
        }

        /// <summary>
        /// The return codes follow GeneratedSequenceBase: 0 stops, 1 yields current, and 2 splices
        /// in the sequence placed in next. ResumeState 0 runs the lookup, states 1 and 2 mean a
        /// yield or splice has finished and move to 3, and state 3 stops at once. For example, with
        /// no attribute the first call yields Unknown and sets state 1, and the second call sets
        /// state 3 and returns 0, giving [Unknown].
        /// </summary>
        public override int GenerateNext(ref IEnumerable<FeatureGroup> next)
        {
            switch (ResumeState - 1)
            {
                default:
                    FSharpOption<FeatureGroupAttribute> fSharpOption = Reflection.tryGetEnumMemberAttribute<FeatureGroupAttribute>(feature);
                    // A null option is F#'s None, meaning the member carries no
                    // FeatureGroupAttribute.
                    if (fSharpOption == null)
                    {
                        ResumeState = 1;
                        current = FeatureGroup.Unknown;
                        return 1;
                    }

                    FeatureGroupAttribute value = fSharpOption.Value;
                    ResumeState = 2;
                    next = value.Groups;
                    return 2;
                case 0:
                case 1:
                    ResumeState = 3;
                    break;
                case 2:
                    break;
            }

            // Clearing current on stop leaves LastGenerated at the default value once the sequence
            // has ended.
            current = default(FeatureGroup);
            return 0;
        }

        /// <summary>
        /// Setting state 3 makes any later GenerateNext return 0.
        /// </summary>
        public override void Close()
        {
            ResumeState = 3;
        }

        public override bool CheckClose
        {
            get
            {
                // Returning false reports that disposal need not call Close, since nothing here
                // needs releasing.
                return false;
            }
        }

        public override FeatureGroup LastGenerated
        {
            [DebuggerNonUserCode]
            get
            {
                return current;
            }
        }

        [DebuggerNonUserCode]
        public override IEnumerator<FeatureGroup> GetFreshEnumerator()
        {
            // A fresh copy starts at state 0 with the same feature, so each new enumeration
            // repeats the attribute lookup.
            return new FeatureGroupSequence(feature, 0, default(FeatureGroup));
        }
    }
}
