using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel
{
    internal static partial class Pieces
    {
        /// <summary>The element and its logical ancestors, nearest first.</summary>
        internal static FSharpList<DependencyObject> lineage(DependencyObject d)
        {
            var chain = new List<DependencyObject>();
            for (var node = d; node != null; node = LogicalTreeHelper.GetParent(node))
                chain.Add(node);
            return ListModule.OfSeq(chain);
        }

        /// <summary>
        /// Writes text contents as pieces: each run measured at its own style, a span's inlines in
        /// turn, and an embedded element (an inline container or a UI content) hosted.
        /// </summary>
        internal static void writeContents(FrameworkElement layer, PieceWriter w, IEnumerable<TextContent> contents)
        {
            foreach (var content in contents)
            {
                switch (content)
                {
                    case TextContent.Inline inline:
                        writeInline(layer, w, inline.Item);
                        break;
                    case TextContent.UI ui:
                        writeElement(layer, w, ui.Item);
                        break;
                }
            }
        }

        internal static void writeInline(FrameworkElement layer, PieceWriter w, Inline inline)
        {
            switch (inline)
            {
                case Run run when run.Text.Length > 0:
                    var text = Pieces.text(layer, run, run.Text);
                    w.Add(PieceShape.NewText(text), text.WidthIncludingTrailingWhitespace, Offered.NewFrom(run));
                    break;
                case Span span:
                    foreach (var child in span.Inlines)
                        writeInline(layer, w, child);
                    break;
                case InlineUIContainer container when container.Child != null:
                    writeElement(layer, w, container.Child);
                    break;
            }
        }

        /// <summary>Writes a live element as a hosted piece as wide as it wants to be.</summary>
        internal static void writeElement(FrameworkElement layer, PieceWriter w, UIElement element)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            w.Add(PieceShape.NewHosted(element), element.DesiredSize.Width, Offered.NewFrom(element));
        }
    }
}
