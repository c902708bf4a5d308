/*
 * A single test checks that AppendTable inside a named Scope writes each row indented under the
 * scope heading, with every column padded to its widest cell.
 */
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Library.Tests;

// A translation unit's notes as its digest writes them (PrettyTextBuilder.AppendTable in a scope).
public sealed class PrettyTextTableTests
{
    [Fact]
    public void RowsAreWrittenAtTheScopeDepthWithColumnsPaddedAndEmptyCellsBlank()
    {
        var sb = new PrettyTextBuilder();
        // A null string and ValueNone are written as blank cells of the column's width, so the
        // columns still line up.
        var rows = new[]
        {
            new TableRow<string, string, string, FSharpValueOption<int>, string>("General", "Developer", null, FSharpValueOption<int>.NewValueSome(2), "Text"),
            new TableRow<string, string, string, FSharpValueOption<int>, string>("Xliff", null, "en-US", FSharpValueOption<int>.ValueNone, "Generator"),
        };
        sb.Scope("Notes", FuncConvert.FromAction(() => sb.AppendTable(rows, null)));

        // Line endings are normalized so the expected text holds whatever newline the builder
        // writes.
        Assert.Equal(
            "Notes\n" +
            "  General  Developer         2  Text\n" +
            "  Xliff               en-US     Generator\n",
            sb.ToString().Replace("\r\n", "\n"));
    }
}
