/*
 * Builds a dashboard card for one feature from three sources: the caller's FeatureInformation
 * gives the texts and tags, the catalogue entry for the feature gives id, kind, versions and
 * freshness, and the enum member's FeatureGroupAttribute gives the groups.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.ViewModel
{
    [AutoOpen]
    public static class FeatureCardViewModelMapExtensions
    {
        public static FeatureCardViewModel FeatureCardViewModel(IPrismService prism, FeatureEventKind feature, FeatureInformation info)
        {
            // FeatureGroups is a lazy iterator, and CreateRange runs it once so the card holds a
            // fixed array.
            var groups = ImmutableArray.CreateRange(FeatureGroups(feature));

            var info2 = FeatureEventKindMetadata.find(feature);

            var card = new FeatureCardViewModel(prism.DialogService);
            card.Id = info2.Id;
            card.Feature = info2.Kind;
            card.Groups = groups;
            card.Name = info.Title;
            card.ShortDescription = info.ShortDescription;
            card.LongDescription = info.LongDescription;
            card.Tags = info.Tags.ToImmutableHashSet();
            card.IntroducedInVersion = info2.IntroducedInVersion;
            var updatedInVersion = info2.UpdatedInVersion;
            // An F# option of None is null, so a missing update version becomes a null Version,
            // which the card reads as unchanged.
            card.UpdatedInVersion = updatedInVersion != null ? updatedInVersion.Value : null;
            card.Freshness = info2.Freshness;
            return card;
        }

        private static IEnumerable<FeatureGroup> FeatureGroups(FeatureEventKind feature)
        {
            var attribute = Reflection.tryGetEnumMemberAttribute<FeatureGroupAttribute>(feature);
            // A null option means the member has no attribute, so the card gets Ungrouped as its
            // only group.
            if (attribute == null)
            {
                yield return FeatureGroup.Ungrouped;
            }
            else
            {
                foreach (var group in attribute.Value.Groups)
                {
                    yield return group;
                }
            }
        }
    }
}
