/*
 * Parses one source holding a page, a report, a query, an xmlport and a dotnet package, then walks
 * down each object's syntax tree to check the nested elements' names, tables and positions.
 * Several bodies hold their lists as pairs of nodes with an empty node, so the helper Items
 * flattens them into a sequence before elements are picked by index.
 */
using Vallavan.Syntax;

namespace Vallavan.Language.Tests;

/// <summary>The bodies of pages, reports, queries, xmlports and dotnet packages, as AlParser reads
/// them from the compiler's tree.</summary>
public class ObjectBodyTests
{
    const string Source =
        "page 50110 \"Demo Card\"\n" +
        "{\n" +
        "    SourceTable = \"Demo Customer\";\n" +
        "    layout\n" +
        "    {\n" +
        "        area(Content)\n" +
        "        {\n" +
        "            group(General)\n" +
        "            {\n" +
        "                field(Name; Rec.Name) { ApplicationArea = All; }\n" +
        "                part(Lines; \"Demo Lines\") { }\n" +
        "            }\n" +
        "        }\n" +
        "    }\n" +
        "    actions\n" +
        "    {\n" +
        "        area(Processing)\n" +
        "        {\n" +
        "            action(Rename) { trigger OnAction() begin end; }\n" +
        "            actionref(Rename_Promoted; Rename) { }\n" +
        "        }\n" +
        "    }\n" +
        "}\n" +
        "report 50111 \"Demo List\"\n" +
        "{\n" +
        "    dataset\n" +
        "    {\n" +
        "        dataitem(Customer; \"Demo Customer\")\n" +
        "        {\n" +
        "            column(No; \"No.\") { }\n" +
        "            dataitem(Ledger; \"Demo Entry\") { column(Amount; Amount) { } }\n" +
        "        }\n" +
        "    }\n" +
        "    rendering { layout(Simple) { Type = RDLC; } }\n" +
        "    labels { Title = 'Customers', Comment = 'Heading'; }\n" +
        "}\n" +
        "query 50112 \"Demo Query\"\n" +
        "{\n" +
        "    elements\n" +
        "    {\n" +
        "        dataitem(Customer; \"Demo Customer\") { column(No; \"No.\") { } filter(Blocked; Blocked) { } }\n" +
        "    }\n" +
        "}\n" +
        "xmlport 50113 \"Demo Port\"\n" +
        "{\n" +
        "    schema { textelement(Root) { tableelement(Customer; \"Demo Customer\") { fieldattribute(No; Customer.\"No.\") { } } } }\n" +
        "}\n" +
        "dotnet\n" +
        "{\n" +
        "    assembly(mscorlib) { type(System.DateTime; MyDateTime) { } }\n" +
        "}\n";

    /// <summary>
    /// Flattens a tree of pairs depth first, left before right: an empty node yields nothing, a
    /// node that pair splits is walked on both halves, and any other node is yielded as it is. For
    /// Pair(Pair(a, Empty), b) it yields a, then b.
    /// </summary>
    static IEnumerable<T> Items<T>(T node, Func<T, (T, T)?> pair, Func<T, bool> isEmpty)
    {
        if (isEmpty(node)) yield break;
        // pair returns null for a node that is not a pair, which makes the pattern fail and sends
        // the node to the else branch.
        if (pair(node) is (var a, var b)) { foreach (var x in Items(a, pair, isEmpty)) yield return x; foreach (var x in Items(b, pair, isEmpty)) yield return x; }
        else yield return node;
    }

    [Fact]
    public void TheBodiesOfPagesReportsQueriesXmlportsAndDotnetPackagesAreRead()
    {
        var unit = AlParser.ParseCompilationUnit(Source, "Demo.al");
        Assert.False(unit.HasErrors);
        var objects = unit.Objects.ToList();

        // The page: one area with a group holding a field (with its source expression and where
        // it is written) and a part; one action area with an action and a reference to it.
        var page = objects[0];
        var area = Assert.IsType<PageControlArea.ControlArea>(page.Layout.Value.Item1);
        Assert.Equal("Content", area.Item1.Name);
        var group = Assert.IsType<ConcretePageControl.PageGroupControl>(Assert.IsType<PageControl.Control>(area.Item2).Item1);
        Assert.True(group.Item1.IsGroup);
        // The group's fourth item holds its controls; each flattened leaf is a PageControl.Control
        // whose Item1 is the concrete control, with the field before the part as written.
        var controls = Items(group.Item4, c => c is PageControl.PageControls p ? (p.Item1, p.Item2) : null, c => c.IsNoControls)
            .Select(c => ((PageControl.Control)c).Item1).ToList();
        var field = Assert.IsType<ConcretePageControl.PageField>(controls[0]);
        Assert.Equal("Name", field.Item1.Name);
        // The field's Item4 is the position of its source expression, which starts at the first
        // occurrence of Rec.Name in the source.
        Assert.Equal(Source.IndexOf("Rec.Name"), field.Item4.StartIndex);
        var part = Assert.IsType<ConcretePageControl.PagePart>(controls[1]);
        // A part's second item is a reference, by name, to the page it shows.
        Assert.Equal(ObjectReference.Of(ObjectType.Page, "Demo Lines"), part.Item2);
        var actionArea = Assert.IsType<PageActionArea.ActionArea>(page.Actions.Value.Item1);
        // Actions pair up under PageActions2 and end in NoActions; the action's second item is its
        // OnAction trigger and the actionref's second item names the action it points to.
        var actions = Items(actionArea.Item2, a => a is PageAction.PageActions2 p ? (p.Item1, p.Item2) : null, a => a.IsNoActions)
            .Select(a => ((PageAction.Action)a).Item1).ToList();
        var action = Assert.IsType<ConcretePageAction.PageAction>(actions[0]);
        Assert.Equal("OnAction", Assert.IsType<Property.TriggerProperty>(action.Item2).Item2.Name);
        Assert.Equal("Rename", Assert.IsType<ConcretePageAction.PageActionRef>(actions[1]).Item2.Name);

        // The report: a data item on its table holding a column and a nested data item, a layout
        // and a label with its comment.
        var report = objects[1];
        var customer = Assert.IsType<ReportDataItems.DataItem>(report.DataSet.Value.Item1);
        Assert.Equal(ObjectReference.Of(ObjectType.Table, "Demo Customer"), customer.Item2);
        // The data item's third item is its element list: the column first, then the nested Ledger
        // data item.
        var elements = Items(customer.Item3, e => e is ReportDataItemElement.DataItemElements p ? (p.Item1, p.Item2) : null, e => e.IsNoDataItemElements)
            .Select(e => ((ReportDataItemElement.Element)e).Item).ToList();
        var column = Assert.IsType<ReportColumns.Column>(Assert.IsType<ReportElement.ColumnElement>(elements[0]).Item);
        Assert.Equal("No", column.Item1.Name);
        var ledger = Assert.IsType<ReportDataItems.DataItem>(Assert.IsType<ReportElement.DataItemElement>(elements[1]).Item);
        Assert.Equal("Ledger", ledger.Item1.Name);
        Assert.Equal("Simple", Assert.IsType<ReportLayout.Layout>(report.Rendering.Value.Item1).Item1.Name);
        var label = Assert.IsType<ReportLabel.Label>(report.Labels.Value.Item1);
        // A label gives its name, its text and its optional properties, here holding the Comment
        // value.
        Assert.Equal(("Title", "Customers", "Heading"), (label.Item1.Name, label.Item2, label.Item3.Value.Comment.Value));

        // The query's data item holds its column and its filter; the xmlport's text element holds
        // a table element with a field attribute; the package's type has its alias.
        var dataItem = Assert.IsType<AbstractQueryElement.QueryDataItem>(Assert.IsType<QueryElement.QueryElementItem>(objects[2].Elements.Value.Item1).Item1);
        // The query's data item holds its two children directly as one pair, so no flattening is
        // needed; the column's name read here is its source field.
        var pair = Assert.IsType<QueryElement.QueryElementPair>(dataItem.Item3);
        Assert.Equal("No.", Assert.IsType<AbstractQueryElement.QueryColumn>(((QueryElement.QueryElementItem)pair.Item1).Item1).Item2.Value.Name);
        Assert.Equal("Blocked", Assert.IsType<AbstractQueryElement.QueryFilter>(((QueryElement.QueryElementItem)pair.Item2).Item1).Item2.Name);
        // The schema and each element's child are single XmlPortNodeItem nodes here, so they are
        // cast directly.
        var root = Assert.IsType<AbstractXmlPortNode.TextElement>(((XmlPortNode.XmlPortNodeItem)objects[3].Schema.Value.Item1).Item1);
        var table = Assert.IsType<AbstractXmlPortNode.TableElement>(((XmlPortNode.XmlPortNodeItem)root.Item2).Item1);
        Assert.Equal("No", Assert.IsType<AbstractXmlPortNode.FieldAttribute>(((XmlPortNode.XmlPortNodeItem)table.Item3).Item1).Item1.Name);
        // With one assembly holding one type, Assemblies and the assembly's types are those single
        // nodes, and the type's third item is its optional alias.
        var assembly = Assert.IsType<DotNetAssembly.Assembly>(objects[4].Assemblies);
        var type = Assert.IsType<DotNetTypeDeclaration.TypeDeclaration>(assembly.Item3);
        Assert.Equal(("mscorlib", "MyDateTime"), (assembly.Item1.Name, type.Item3.Value.Name));
    }
}
