/*
 * Checks fuzzy name matching. Every term of the query must be found in the name in order, and
 * positions gives the matched character indexes. score is None when a name fails to match, higher
 * when letters fall on word starts, and 0 for a blank query.
 */
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Library.Tests;

public sealed class FuzzyScoreTests
{
    [Fact]
    public void ANameMatchesWhenEveryTermIsFoundInOrderAndWordStartsScoreHigher()
    {
        var query = FuzzyQuery.Parse("sl");

        Assert.Equal(new[] { 0, 5 }, FuzzyScore.positions(query, "SalesLine"));
        Assert.True(FuzzyScore.score(query, "SalesLine").Item > FuzzyScore.score(query, "Sell").Item);
        Assert.True(FuzzyScore.score(FuzzyQuery.Parse("line"), "SalesLine").Item > FuzzyScore.score(FuzzyQuery.Parse("line"), "Lxixnxe").Item);

        Assert.True(FuzzyScore.score(FuzzyQuery.Parse("ba"), "ab").IsNone);
        Assert.True(FuzzyScore.score(FuzzyQuery.Parse("sales xyz"), "SalesLine").IsNone);
        Assert.Empty(FuzzyScore.positions(FuzzyQuery.Parse("q"), "SalesLine"));
        Assert.Equal(0, FuzzyScore.score(FuzzyQuery.Parse("  "), "anything").Item);
    }
}
