/*
 * One test writes a temporary workspace with an app.json and one source file, then loads it with
 * WorkspaceSymbolIndex.LoadFolder. It resolves the page that a page extension extends, runs
 * OutlineQuery over that page, and turns the outline into a layout. It then checks field order,
 * data type, field class, visibility, fact box caption and rendered text.
 */
using Vallavan.Index.Symbol;
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Library.Tests;

public sealed class PageLayoutTests
{
    [Fact]
    public async Task APageExtensionIsLaidOutAsItsPageWithItsTableFieldsAndWhatItsExtensionsAdd()
    {
        // The folder is deleted in the finally block, so a failed assertion still removes it.
        var root = Directory.CreateTempSubdirectory("vallavan-layout-");
        try
        {
            File.WriteAllText(Path.Combine(root.FullName, "app.json"),
                """{ "id": "6f2b1a4e-2c2d-4c8e-9d0f-1a2b3c4d5e6f", "name": "Test", "publisher": "Me", "version": "1.0.0.0" }""");
            File.WriteAllText(Path.Combine(root.FullName, "Objects.al"), """
                table 50100 Cust
                {
                    fields
                    {
                        field(1; "No."; Code[20]) { }
                        field(2; Balance; Decimal) { FieldClass = FlowField; CalcFormula = sum(Cust."No."); }
                    }
                }
                page 50100 "Cust Card"
                {
                    PageType = Card;
                    SourceTable = Cust;
                    layout
                    {
                        area(Content)
                        {
                            group(General)
                            {
                                field("No."; Rec."No.") { }
                                field(Balance; Rec.Balance) { Importance = Additional; }
                            }
                        }
                        area(FactBoxes)
                        {
                            part(Stats; "Cust Card") { Caption = 'Statistics'; }
                        }
                    }
                    actions
                    {
                        area(Processing) { action(Post) { Caption = 'Post'; } }
                    }
                }
                pageextension 50101 "Cust Ext" extends "Cust Card"
                {
                    layout
                    {
                        addafter("No.") { field(Extra; Rec.Balance) { } }
                    }
                }
                """);
            var symbols = WorkspaceSymbolIndex.LoadFolder(root.FullName);
            var extension = symbols.Objects.Single(o => o.Name == "Cust Ext");
            // pageOf maps the extension's symbol to the page it extends; the layout is built for
            // that page, since kindOf gives null for the extension itself.
            var page = symbols.Object(PageLayoutQuery.pageOf(symbols, extension.Symbol));

            var outline = await OutlineQuery.run(new OutlineQueryOptions(symbols, page.Symbol, true, true, CancellationToken.None));
            var layout = PageLayoutQuery.computeFromOutline(outline.Trees, PageLayoutQuery.kindOf(page.Object).Value).Value;
            var fields = layout.ContentTabs.Single().Items.SelectMany(i => i.LayoutFields).ToList();

            // The extension's addafter("No.") puts Extra between the page's own two fields.
            Assert.Equal(new[] { "No.", "Extra", "Balance" }, fields.Select(f => f.Name));
            Assert.Equal("Code[20]", fields[0].DataType.Value);
            // Balance's FieldClass comes from the table's field declaration, not from the page
            // control.
            Assert.Equal(Vallavan.Syntax.FieldClass.FlowField, fields[2].FieldClass.Value);
            // The page control's Importance = Additional becomes FieldVisibility.Additional.
            Assert.Equal(FieldVisibility.Additional, fields[2].Visibility);
            Assert.True(fields[1].IsFromExtension);
            Assert.Equal("Statistics", layout.FactBoxes.Single().Caption.Value);
            // The renderer writes the Post action as a "- Post" line.
            Assert.Contains("- Post", PageLayoutRenderer.render("Page Cust Card", layout));
            Assert.Null(PageLayoutQuery.kindOf(extension.Object));
        }
        finally
        {
            root.Delete(recursive: true);
        }
    }
}
