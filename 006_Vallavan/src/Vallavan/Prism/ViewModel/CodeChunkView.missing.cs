using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using Vallavan.Prism.Mvvm.Resources;
using Vallavan.Services.WorkspaceQuery;
using CodeRun = Vallavan.Services.WorkspaceQuery.CodeColoring.CodeRun;

namespace Vallavan.Prism.ViewModel
{
    // The drawing of a code chunk that CodeChunkView.cs calls and leaves out: formatting each line's
    // colored runs into a text line (in the code font, each run in the look of its kind's skin style),
    // the line numbers, drawing text and background, and where each run was drawn.
    public partial class CodeChunkView
    {
        /// <summary>A view with no chunk yet: its two drawing layers, no glyphs, stand-ins or formatted lines, no line hovered.</summary>
        public CodeChunkView()
        {
            this.backgroundLayer = new DrawingVisual();
            this.textLayer = new DrawingVisual();
            this.glyphs = new List<Tuple<int, System.Windows.Controls.ContentPresenter>>();
            this.standIns = new List<Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn>();
            this.formatted = Array.Empty<CodeLineText>();
            this.numbers = Array.Empty<FormattedText>();
            this.runBounds = new Dictionary<int, (CodeRun, Rect)[]>();
            this.hoverLine = -1;
            this.target = ChunkTarget.Nothing;
        }

        /// <summary>
        /// Formats the chunk's lines (and, when the settings show them, their numbers, which set the
        /// gutter's width); the runs' bounds are worked out again when asked for.
        /// </summary>
        internal void Format()
        {
            this.DisposeLines();
            CodeLineViewModel[] lines = this.lines();
            TextFormatter formatter = FormatterFor(TextOptions.GetTextFormattingMode(this));
            var paragraph = new CodeParagraphProperties(CodeRunProperties.Of(null));
            var texts = new CodeLineText[lines.Length];
            for (int index = 0; index < lines.Length; index++)
            {
                var source = new CodeRunsTextSource(lines[index].Line.Runs);
                texts[index] = new CodeLineText(formatter.FormatLine(source, 0, 100000d, paragraph, null));
            }
            this.formatted = texts;
            this.runBounds.Clear();

            this.numbers = Array.Empty<FormattedText>();
            this.numberWidth = 0d;
            if (PrismSettings.Instance.ShowCodeLineNumbers && lines.Length > 0)
            {
                var font = CodeFont.Current;
                var typeface = new Typeface(font.Family, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                var brush = SkinResources.lookupAs<Brush>("TextFillColorTertiaryBrush");
                double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
                this.numbers = new FormattedText[lines.Length];
                double widest = 0d;
                for (int index = 0; index < lines.Length; index++)
                {
                    this.numbers[index] = new FormattedText(
                        lines[index].Line.ObjectLineNo.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture,
                        FlowDirection.LeftToRight, typeface, font.Size, brush, pixelsPerDip);
                    widest = Math.Max(widest, this.numbers[index].Width);
                }
                this.numberWidth = widest + numberGap;
            }
        }

        /// <summary>Draws the formatted lines, and their numbers right-aligned in the gutter.</summary>
        internal void DrawText()
        {
            using DrawingContext dc = this.textLayer.RenderOpen();
            for (int index = 0; index < this.formatted.Length; index++)
            {
                TextLine line = this.formatted[index].line;
                if (line == null)
                    continue;
                line.Draw(dc, new Point(this.TextLeft, this.TextTop(index)), InvertAxes.None);
                if (this.ShowsNumbers && index < this.numbers.Length)
                {
                    FormattedText number = this.numbers[index];
                    dc.DrawText(number, new Point(this.MarginLeft - numberGap / 2d - number.Width, this.TextTop(index)));
                }
            }
        }

        /// <summary>Shades the selected line and the line under the mouse across the given width.</summary>
        internal void DrawBackground(double width)
        {
            using DrawingContext dc = this.backgroundLayer.RenderOpen();
            int count = this.formatted.Length;
            CodeChunkViewModel chunkModel = this.chunk;
            if (chunkModel != null && chunkModel.SelectedLine >= 0 && chunkModel.SelectedLine < count)
                dc.DrawRectangle(SkinResources.lookupAs<Brush>("CodeLineSelectedBrush"), null, new Rect(0d, this.SlotTop(chunkModel.SelectedLine), Math.Max(0d, width), this.Pitch));
            if (this.hoverLine >= 0 && this.hoverLine < count)
                dc.DrawRectangle(SkinResources.lookupAs<Brush>("CodeLineHoverBrush"), null, new Rect(0d, this.SlotTop(this.hoverLine), Math.Max(0d, width), this.Pitch));
        }

        /// <summary>The runs of a formatted line with where each was drawn, worked out once a line.</summary>
        internal (CodeRun, Rect)[] RunsOf(int line)
        {
            if (this.runBounds.TryGetValue(line, out var known))
                return known;
            CodeRun[] runs = this.lineAt(line).Line.Runs;
            TextLine text = this.formatted[line].line;
            var result = new List<(CodeRun, Rect)>(runs.Length);
            int at = 0;
            foreach (CodeRun run in runs)
            {
                int length = run.Text.Length;
                if (length > 0 && text != null)
                {
                    IList<TextBounds> bounds = text.GetTextBounds(at, length);
                    if (bounds.Count > 0)
                    {
                        Rect rectangle = bounds[0].Rectangle;
                        rectangle.Offset(this.TextLeft, this.TextTop(line));
                        result.Add((run, rectangle));
                    }
                }
                at += length;
            }
            known = result.ToArray();
            this.runBounds[line] = known;
            return known;
        }
    }

    /// <summary>A line's runs as text to format: each run's characters in the look of its kind.</summary>
    internal sealed class CodeRunsTextSource : TextSource
    {
        private readonly CodeRun[] runs;
        private readonly int[] starts;
        private readonly int length;

        internal CodeRunsTextSource(CodeRun[] runs)
        {
            this.runs = runs ?? Array.Empty<CodeRun>();
            this.starts = new int[this.runs.Length];
            for (int index = 0; index < this.runs.Length; index++)
            {
                this.starts[index] = this.length;
                this.length += this.runs[index].Text.Length;
            }
        }

        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            if (textSourceCharacterIndex >= this.length)
                return new TextEndOfParagraph(1);
            int index = Array.BinarySearch(this.starts, textSourceCharacterIndex);
            if (index < 0)
                index = ~index - 1;
            while (this.runs[index].Text.Length == 0)
                index++;
            CodeRun run = this.runs[index];
            int offset = textSourceCharacterIndex - this.starts[index];
            return new TextCharacters(run.Text, offset, run.Text.Length - offset, CodeRunProperties.Of(run.Kind));
        }

        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit) =>
            new TextSpan<CultureSpecificCharacterBufferRange>(0, new CultureSpecificCharacterBufferRange(CultureInfo.CurrentUICulture, new CharacterBufferRange(string.Empty, 0, 0)));

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex) => textSourceCharacterIndex;
    }

    /// <summary>
    /// How a run of code of a kind is drawn: the code font's family and size, with the style, weight,
    /// brush, decorations and typography of the kind's skin style (CodeLooks).
    /// </summary>
    internal sealed class CodeRunProperties : TextRunProperties
    {
        private readonly CodeLook look;

        private CodeRunProperties(CodeLook look) => this.look = look;

        /// <summary>The properties of a kind's runs; without a kind, the default code style's.</summary>
        internal static CodeRunProperties Of(CodeKind? kind)
        {
            string key = SkinExtensions.StyleKeyOf(kind ?? CodeKind.Default);
            return new CodeRunProperties(CodeLooks.ofStyle(key, SkinResources.lookupAs<Style>(key)));
        }

        public override Typeface Typeface =>
            new Typeface(CodeFont.Current.Family, this.look.Typeface.Style, this.look.Typeface.Weight, this.look.Typeface.Stretch);

        public override double FontRenderingEmSize => CodeFont.Current.Size;

        public override double FontHintingEmSize => CodeFont.Current.Size;

        public override TextDecorationCollection TextDecorations => this.look.Decorations;

        public override Brush ForegroundBrush => this.look.Foreground;

        public override Brush BackgroundBrush => null;

        public override CultureInfo CultureInfo => CultureInfo.CurrentUICulture;

        public override TextEffectCollection TextEffects => null;

        public override TextRunTypographyProperties TypographyProperties => this.look.SetsTypography ? this.look.Typography : null;
    }

    /// <summary>One unwrapped line of code at the code font's line height.</summary>
    internal sealed class CodeParagraphProperties : TextParagraphProperties
    {
        private readonly TextRunProperties defaults;

        internal CodeParagraphProperties(TextRunProperties defaults) => this.defaults = defaults;

        public override FlowDirection FlowDirection => FlowDirection.LeftToRight;

        public override TextAlignment TextAlignment => TextAlignment.Left;

        public override double LineHeight => CodeFont.Current.LineHeight;

        public override bool FirstLineInParagraph => true;

        public override TextRunProperties DefaultTextRunProperties => this.defaults;

        public override TextWrapping TextWrapping => TextWrapping.NoWrap;

        public override TextMarkerProperties TextMarkerProperties => null;

        public override double Indent => 0d;
    }
}
