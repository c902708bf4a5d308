/*
 * These tests write one workspace folder per test instance and load it into a
 * WorkspaceSymbolIndex. From that index the constructor builds the palette's object index and then
 * its member index, which needs the object array. The search helper follows the palette's path: it
 * drops a token still being typed, splits filter tokens from search text, and parses the text. It
 * then runs the object and member searches with the filter's scope and acceptance checks, each
 * capped at 50 hits. Other tests call the filter, narrowing, completion and preview functions
 * directly, and Dispose deletes the folder.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics.PrismPath;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Library.Tests;

public sealed class PaletteTests : IDisposable
{
    readonly DirectoryInfo root = Directory.CreateTempSubdirectory("vallavan-palette-");
    readonly WorkspaceSymbolIndex symbols;
    readonly PaletteObject[] objects;
    readonly PaletteMember[] members;

    public PaletteTests()
    {
        File.WriteAllText(Path.Combine(this.root.FullName, "app.json"),
            """{ "id": "0c7a52d1-7f4e-4b43-8f7b-2d6a1f0c9e11", "name": "Sales App", "publisher": "Me", "version": "1.0.0.0" }""");
        File.WriteAllText(Path.Combine(this.root.FullName, "Objects.al"), """
            namespace Contoso.Sales.Posting;

            table 18 Customer
            {
                fields
                {
                    field(1; "No."; Code[20]) { }
                    field(2; "Credit Limit"; Decimal) { ObsoleteState = Pending; ObsoleteReason = 'gone'; }
                }
                keys { key(PK; "No.") { Clustered = true; } }
            }
            tableextension 50100 "Customer Ext" extends Customer
            {
                fields { field(50100; Rating; Integer) { } }
            }
            codeunit 80 "Sales-Post"
            {
                SingleInstance = true;
                procedure PostSalesLine() begin end;
                local procedure CheckCustomer() begin end;
                [IntegrationEvent(false, false)]
                procedure OnAfterPostSalesDoc() begin end;
            }
            codeunit 50101 "Sales Tests"
            {
                Subtype = Test;
                procedure TestPostSales() begin end;
            }
            page 21 "Customer Card"
            {
                PageType = Card;
                SourceTable = Customer;
            }
            """);
        this.symbols = WorkspaceSymbolIndex.LoadFolder(this.root.FullName);
        this.objects = PaletteObjectIndex.build(this.symbols);
        // The member index is built from the object array, so objects must be filled first.
        this.members = PaletteMemberIndex.build(this.symbols, this.objects, CancellationToken.None);
    }

    public void Dispose() => this.root.Delete(true);

    (IEnumerable<string> objects, IEnumerable<string> members) search(string query)
    {
        // dropUnfinishedToken runs before split, so a half-typed token such as "k:tab" never
        // reaches the filter.
        var (filter, text) = PaletteFilterModule.split(PaletteFilterModule.dropUnfinishedToken(query));
        var parsed = ParsedQueryModule.parse(text);
        // A query made only of filter tokens leaves no text; it falls back to a fuzzy query on the
        // empty string, so for example "is:local" still lists CheckCustomer.
        var asFuzzy = parsed.IsEmpty ? ParsedQuery.NewFuzzy(FuzzyQuery.Parse("")) : parsed;
        // The in-view test accepts every object here, so only the filter's other tokens narrow the
        // scope.
        var scope = PaletteFilterModule.objectScope(FuncConvert.FromFunc<PaletteObject, bool>(_ => true), filter);
        // wantsObjects and wantsMembers decide which lists are searched at all; a member-only
        // filter such as "is:local" gives an empty object list.
        var objectHits = PaletteFilterModule.wantsObjects(filter)
            ? PaletteObjectSearch.runWithin(this.objects, null, FuncConvert.FromFunc<PaletteObject, bool>(o => scope.Invoke(o) && PaletteFilterModule.acceptsObject(filter, o)), asFuzzy, 50, CancellationToken.None).Item1.Select(h => h.Object.Name)
            : [];
        var memberHits = PaletteFilterModule.wantsMembers(filter)
            ? PaletteMemberSearch.runWithin(this.members, null, FuncConvert.FromFunc<PaletteMember, bool>(m => scope.Invoke(m.Object) && PaletteFilterModule.acceptsMember(filter, m)), asFuzzy, 50, CancellationToken.None).Item1.Select(h => h.Member.Name)
            : [];
        return (objectHits.ToList(), memberHits.ToList());
    }

    [Fact]
    public void TheQueryFindsObjectsAndMembersByTheirNamesBestMatchFirst()
    {
        var (objects, members) = search("cust");

        // The three objects come back in ranking order, not in the order they are written.
        Assert.Equal(new[] { "Customer", "Customer Ext", "Customer Card" }, objects);
        Assert.Equal("CheckCustomer", Assert.Single(members));
        var (_, posting) = search("post sales");
        // Both words must match, in any position: TestPostSales and OnAfterPostSalesDoc match as
        // well as PostSalesLine.
        Assert.Equal(new[] { "PostSalesLine", "TestPostSales", "OnAfterPostSalesDoc" }, posting);
    }

    [Fact]
    public void FilterTokensNarrowByKindModuleNamespaceFlagsAndPlace()
    {
        // AssertFound checks both lists, so each query also proves the other list is empty.
        AssertFound(new[] { "Customer" }, new string[0], "k:table cust");
        AssertFound(new string[0], new[] { "CheckCustomer" }, "is:local");
        AssertFound(new string[0], new[] { "OnAfterPostSalesDoc" }, "is:publisher");
        AssertFound(new[] { "Sales-Post" }, new string[0], "is:singleinstance");
        AssertFound(new[] { "Sales Tests" }, new[] { "TestPostSales" }, "subtype:test");
        // ext:off removes extension objects from the hits.
        Assert.DoesNotContain("Customer Ext", search("ext:off cust").objects);
        Assert.Equal(new[] { "Credit Limit" }, search("is:obsolete").members);
        // of:Customer lists the table's fields and key in the order they are written; Rating
        // belongs to the table extension and is not among them.
        Assert.Equal(new[] { "No.", "Credit Limit", "PK" }, search("of:Customer").members);
        Assert.Empty(search("m:Other cust").objects);
        Assert.NotEmpty(search("m:\"Sales App\" ns:Contoso.Sales from:app cust").objects);
        // A namespace token cut in the middle of a segment matches nothing, while the full
        // namespace above does.
        Assert.Empty(search("ns:Contoso.Sal cust").objects);
        // The workspace has no dependencies, so from:deps leaves nothing.
        Assert.Empty(search("from:deps cust").objects);
        // The dialogs ask the same of the index's nodes.
        var customer = this.symbols.Objects.Single(o => o.Name == "Customer");
        var inView = FuncConvert.FromFunc<ObjectSymbolIndexNode, bool>(_ => false);
        // This overload takes the symbol index and an index node, as the dialogs use it.
        Assert.True(PaletteFilterModule.objectScope(this.symbols, inView, PaletteFilterModule.split("m:\"Sales App\" ns:Contoso from:app").Item1, customer));
        // in:view consults the view predicate, which rejects every object here.
        Assert.False(PaletteFilterModule.objectScope(this.symbols, inView, PaletteFilterModule.split("in:view").Item1, customer));

        // A token being typed does not filter yet; one not understood is reported, not searched for.
        Assert.Equal("cust", PaletteFilterModule.dropUnfinishedToken("cust k:tab"));
        // A token whose value is complete is kept.
        Assert.Equal("cust k:table", PaletteFilterModule.dropUnfinishedToken("cust k:table"));
        Assert.Equal("cust", PaletteFilterModule.dropUnfinishedToken("cust of:\"Sales Li"));
        // An unknown kind value goes to Invalid, while the prism: token is left in the search
        // text.
        var (filter, text) = PaletteFilterModule.split("k:nothing prism:/Table/Customer");
        Assert.Equal("k:nothing", Assert.Single(filter.Invalid));
        Assert.Equal("prism:/Table/Customer", text);
    }

    /// <summary>
    /// Both lists are compared in order.
    /// </summary>
    void AssertFound(string[] objects, string[] members, string query)
    {
        var found = search(query);
        Assert.Equal(objects, found.objects);
        Assert.Equal(members, found.members);
    }

    [Fact]
    public void IdsRangesWildcardsQuotesAndObjectTypesAreMatched()
    {
        // The names are sorted because only the set of hits is under test; "18|21" names either
        // id.
        Assert.Equal(new[] { "Customer", "Customer Card" }, search("18|21").objects.OrderBy(n => n));
        // A range matches the object ids 50100 and 50101 that fall within it.
        Assert.Equal(new[] { "Customer Ext", "Sales Tests" }, search("50000..59999").objects.OrderBy(n => n));
        Assert.Equal(new[] { "Sales Tests", "Sales-Post" }, search("Sales*").objects.OrderBy(n => n));
        // "cu" narrows to codeunits and 80 to the id.
        Assert.Equal(new[] { "Sales-Post" }, search("cu 80").objects);
        Assert.Equal(new[] { "Customer" }, search("t18").objects);
        Assert.Equal(new[] { "Customer Card" }, search("page cust").objects);
        // The quoted phrase matches as written with its space, so only Sales Tests is found and no
        // member name matches it.
        Assert.Equal(new[] { "Sales Tests" }, search("\"s t\"").objects);
        Assert.Empty(search("\"s t\"").members);
    }

    [Fact]
    public void APastedPathOfANamespacedMemberNamesItsObjectAsTheIndexDoes()
    {
        // Copy Prism path names the object with its namespace; the palette's prism path search splits
        // the pasted path at '/' and matches its object segment and member steps against the index's paths.
        var path = PrismPathModule.parseUriString("prism:Codeunit/Sales-Post/Procedure/PostSalesLine", true);
        // RunSynchronously is given no timeout and no cancellation token, and the resolution
        // result is unwrapped directly.
        var nodePath = FSharpAsync.RunSynchronously(PrismPathResolution.resolveAsync(path, this.symbols), null, null).ResultValue.Value;
        // After "prism:" is stripped and the rest split at '/', parts[0] is the kind, parts[1] the
        // object and the rest the member steps.
        var parts = PrismPathResolution.nodePathToPrismPath(nodePath, QNaming.Qualified, this.symbols).UriString.Substring("prism:".Length).Split('/');
        var post = this.members.Single(m => m.Name == "PostSalesLine");

        // The qualified object segment carries the namespace, with the name's quotes encoded as
        // %22.
        Assert.Equal("Contoso.Sales.Posting.%22Sales-Post%22", parts[1]);
        // The member's object header path ends in the same segment, so a pasted path and the index
        // agree on the object.
        Assert.EndsWith("/" + parts[1], SymbolsQuery.qualifiedObjectHeaderPath(post.Object.Node).UriString);
        Assert.EndsWith("/" + string.Join("/", parts.Skip(2)), post.Path.UriString);
    }

    [Fact]
    public void TheNextKeystrokeSearchesOnlyTheLastMatches()
    {
        var accept = FuncConvert.FromFunc<PaletteMember, bool>(_ => true);
        var first = PaletteMemberSearch.runWithin(this.members, null, accept, ParsedQueryModule.parse("post"), 50, CancellationToken.None);
        // This stands for the palette's last result: filter key "|None", text "post", no object
        // matches, and the member array with the indices from the first search.
        var last = FSharpOption<PaletteMatches>.Some(new PaletteMatches("|None", "post", FSharpValueOption<(PaletteObject[], int[])>.ValueNone,
            FSharpValueOption<(PaletteMember[], int[])>.NewValueSome((this.members, first.Item3))));

        // "posts" extends "post" under the same filter key and the same member array, so the last
        // indices are reused as the candidates.
        var candidates = PaletteNarrowing.memberCandidates(last, "|None", "posts", this.members);
        Assert.Equal(first.Item3, candidates);
        var narrowed = PaletteMemberSearch.runWithin(this.members, candidates, accept, ParsedQueryModule.parse("posts"), 50, CancellationToken.None);
        var full = PaletteMemberSearch.runWithin(this.members, null, accept, ParsedQueryModule.parse("posts"), 50, CancellationToken.None);
        // Searching only the candidates gives the same hits, in the same order, as a full search.
        Assert.Equal(full.Item1.Select(h => h.Member.Name), narrowed.Item1.Select(h => h.Member.Name));
        // Item2 of the full search for "posts" is 3.
        Assert.Equal(3, full.Item2);

        // Other filters, text that does not extend the last, or another index start over.
        Assert.Null(PaletteNarrowing.memberCandidates(last, "k:field|None", "posts", this.members));
        // "pos" does not extend "post", so no candidates are offered.
        Assert.Null(PaletteNarrowing.memberCandidates(last, "|None", "pos", this.members));
        // ToArray makes a new array, so even with equal contents it counts as another index.
        Assert.Null(PaletteNarrowing.memberCandidates(last, "|None", "posts", this.members.ToArray()));
    }

    [Fact]
    public void CompletionsOfferTheValuesOfTheKeyBeingTyped()
    {
        // "k:dataitem" shows that a kind is offered when it contains "ta", not only when it starts
        // with it; 12 caps the list.
        var kinds = PaletteFilterModule.completions(this.objects, "cust k:ta", 12).Select(c => c.Token);
        Assert.Equal(new[] { "k:table", "k:tableextension", "k:dataitem" }, kinds);
        // The module name holds a space, so its completion is quoted.
        Assert.Equal("m:\"Sales App\"", Assert.Single(PaletteFilterModule.completions(this.symbols, "m:sal", 12)).Token);
        // Only the page types used in the workspace are offered, here just Card.
        Assert.Equal(new[] { "pagetype:Card" }, PaletteFilterModule.completions(this.objects, "pagetype:", 12).Select(c => c.Token));
        // A trailing space ends the token, so nothing is offered.
        Assert.Empty(PaletteFilterModule.completions(this.objects, "k:ta ", 12));
    }

    [Fact]
    public void APreviewMovesTheLinesAfterTheFirstLeftByTheirCommonIndentation()
    {
        // The lines after the first are indented 8, 12, 0 and 8 characters; the empty line does
        // not count toward the common indentation.
        var window = "procedure Post()\n        var\n            x: Integer;\n\n        begin";

        // Each following line is moved left by the common indentation of 8, and the first line and
        // the empty line by nothing.
        Assert.Equal(new[] { 0, 8, 8, 0, 8 }, PalettePreview.dedentedColumns(window));
        // The x line keeps the 4 characters it had beyond the common 8.
        Assert.Equal("procedure Post()\nvar\n    x: Integer;\n\nbegin", PalettePreview.dedentFollowingLines(window));
    }
}
