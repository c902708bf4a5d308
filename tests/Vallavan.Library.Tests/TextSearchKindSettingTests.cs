using Vallavan.Basis;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Library.Tests;

public sealed class TextSearchKindSettingTests
{
    /// <summary>The outline filter saves the chosen search syntax as its label and reads it back from that label.</summary>
    [Fact]
    public void EachSearchSyntaxIsReadBackFromTheLabelItIsSavedAs()
    {
        foreach (var kind in new[] { TextSearchKind.StringWithWildcards, TextSearchKind.SubstringWithWildcards, TextSearchKind.CharacterSequence })
            Assert.Equal(kind, TextSearchKindSetting.parseOrDefault(TextSearchKindSetting.toString(kind)));
    }
}
