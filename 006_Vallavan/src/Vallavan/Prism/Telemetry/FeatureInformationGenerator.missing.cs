using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Services.FeatureTelemetry;

// The document builders the help cards are written with (doc, para, lists, "read more" and "see
// also" lines) and the click of their links. Each call makes new WPF elements, so no element has
// two parents.
public sealed partial class FeatureInformationGenerator
{
    public FeatureInformationGenerator(IDialogService dialogService)
    {
        this.dialogService = dialogService;
    }

    /// <summary>The card's long description: the blocks in a read-only document viewer.</summary>
    internal UIElement doc(params Block[] blocks)
    {
        var document = new FlowDocument();
        document.Blocks.AddRange(blocks);
        return new FlowDocumentScrollViewer { Document = document, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
    }

    internal Paragraph para(string text) => new Paragraph(new Run(text));

    internal Paragraph bold(Paragraph paragraph)
    {
        paragraph.FontWeight = FontWeights.Bold;
        return paragraph;
    }

    internal ListItem li(params Block[] blocks)
    {
        var item = new ListItem();
        item.Blocks.AddRange(blocks);
        return item;
    }

    internal List ul(params ListItem[] items) => list(TextMarkerStyle.Disc, items);

    internal List ol(params ListItem[] items) => list(TextMarkerStyle.Decimal, items);

    internal Paragraph readMore(params Hyperlink[] links) => linkLine("Read more: ", links);

    internal Paragraph seeAlso(params Hyperlink[] links) => linkLine("See also: ", links);

    static List list(TextMarkerStyle marker, ListItem[] items)
    {
        var list = new List { MarkerStyle = marker };
        list.ListItems.AddRange(items);
        return list;
    }

    /// <summary>The heading followed by the links, separated by commas.</summary>
    static Paragraph linkLine(string heading, Hyperlink[] links)
    {
        var paragraph = new Paragraph(new Run(heading));
        for (int i = 0; i < links.Length; i++)
        {
            if (i > 0)
            {
                paragraph.Inlines.Add(new Run(", "));
            }
            paragraph.Inlines.Add(links[i]);
        }
        return paragraph;
    }

    /// <summary>Opens the link's page in the browser, through the dialog service the generator was made with.</summary>
    internal void followLink(Hyperlink hyperlink) => this.dialogService.Browse(hyperlink.NavigateUri);
}
