/*
 * Checks that saved feature counts survive a trip through JSON. ToJson writes each kind under its
 * stable id rather than its enum name, and Parse maps ids back to kinds, dropping ids no kind has.
 * Of with no saved value, and Parse of an empty object, both give an empty map.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Library.Tests;

public sealed class FeatureDashboardDataTests
{
    [Fact]
    public void SavedCountsStandUnderTheFeaturesStableIdAndUnknownIdsAreSkipped()
    {
        var data = new FeatureDashboardData(MapModule.OfSeq(new[]
        {
            Tuple.Create(FeatureEventKind.GoToShortcut, new FeatureUsageData(3, false)),
            Tuple.Create(FeatureEventKind.ModuleGraph, new FeatureUsageData(0, true)),
        }));

        var json = data.ToJson();
        // GoToShortcut's stable id is "GoToDeclGroup": a renamed kind keeps its counts.
        Assert.Contains("\"GoToDeclGroup\"", json);
        Assert.DoesNotContain("GoToShortcut", json);

        // Splices an entry with an unknown id into the front of the features object, which relies
        // on ToJson opening with exactly this prefix; the count of 2 below shows the entry was
        // dropped.
        var withRetired = json.Replace("{\"features\":{", "{\"features\":{\"RetiredFeature\":{\"usage\":9,\"dismissed\":false},");
        var loaded = FeatureDashboardData.Parse(withRetired);

        Assert.Equal(2, loaded.features.Count);
        Assert.Equal(3, loaded.features[FeatureEventKind.GoToShortcut].usage);
        Assert.False(loaded.features[FeatureEventKind.GoToShortcut].dismissed);
        Assert.True(loaded.features[FeatureEventKind.ModuleGraph].dismissed);
    }

    [Fact]
    public void NothingSavedYetGivesNoCounts()
    {
        Assert.True(FeatureDashboardData.Of(FSharpOption<FeatureDashboardData>.None).features.IsEmpty);
        Assert.True(FeatureDashboardData.Parse("{}").features.IsEmpty);
    }
}
