namespace Vallavan.Prism.ViewModel {
    #nullable enable
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using Microsoft.FSharp.Control;
    using CommunityToolkit.Mvvm.Input;
    using Vallavan.Prism.Mvvm.Interfaces;
    using Vallavan.Prism.Mvvm.Resources;
    using Vallavan.Services.WorkspaceQuery;
    using static Vallavan.Services.WorkspaceQuery.CodeColoring;
    using Vallavan.Services.WorkspaceQuery.Highlighting;
    
    
    [System.SerializableAttribute()]
    [Microsoft.FSharp.Core.AllowNullLiteralAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public partial class CodeChunkView : System.Windows.FrameworkElement, Vallavan.Prism.Mvvm.Interfaces.IAutomationLines {
        
        /// <summary>
        /// Non-null value kept in ToolTip between hovers, so WPF still raises ToolTipOpening, where
        /// the real tooltip is built for the current target.
        /// </summary>
        internal static object @toolTipPlaceholder;
        
        internal static System.Windows.Controls.ContextMenu @menuPlaceholder;
        
        /// <summary>
        /// One TextFormatter per formatting mode, created on first request in FormatterFor and
        /// shared by every instance.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<System.Windows.Media.TextFormattingMode, System.Windows.Media.TextFormatting.TextFormatter> @formatters;
        
        /// <summary>
        /// Width of the clickable marker margin between MarginLeft and TextLeft; TargetAt treats
        /// this band as the margin target.
        /// </summary>
        internal static double @marginWidth;
        
        /// <summary>
        /// Side length of the square marker glyphs, used both to size and to measure them.
        /// </summary>
        internal static double @glyphSize;
        
        internal static double @numberGap;
        
        /// <summary>
        /// Subtracted from the chunk's left indent in MarginLeft, so the margin starts left of the
        /// indent.
        /// </summary>
        internal static double @indentShift;
        
        internal static double @pillWidth;
        
        internal static double @pillHeight;
        
        internal System.Windows.Media.DrawingVisual @backgroundLayer;
        
        internal System.Windows.Media.DrawingVisual @textLayer;
        
        /// <summary>
        /// Pairs of row index and glyph presenter; only rows whose MarkingType is not None get an
        /// entry.
        /// </summary>
        internal System.Collections.Generic.List<System.Tuple<int, System.Windows.Controls.ContentPresenter>> @glyphs;
        
        internal System.Collections.Generic.List<Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn> @standIns;
        
        internal CodeChunkViewModel? @chunk;
        
        /// <summary>
        /// One entry per row; an empty array means nothing is formatted yet, and MeasureOverride
        /// formats again if the chunk has lines.
        /// </summary>
        internal CodeLineText[] @formatted;
        
        internal System.Windows.Media.FormattedText[] @numbers;
        
        /// <summary>
        /// Per-row runs with their hit rectangles; Reset replaces it with an empty dictionary.
        /// </summary>
        internal System.Collections.Generic.Dictionary<int, System.ValueTuple<CodeRun, System.Windows.Rect>[]> @runBounds;
        
        /// <summary>
        /// Row under the pointer, or -1 for none; a change redraws the background.
        /// </summary>
        internal int @hoverLine;
        
        /// <summary>
        /// Last hit-test result; Point compares Keys so cursor and tooltip work happens only when
        /// the target actually changes.
        /// </summary>
        internal ChunkTarget @target;
        
        internal double @numberWidth;
        
        /// <summary>
        /// False after Reset, which makes the next MeasureOverride rebuild the glyphs.
        /// </summary>
        internal bool @glyphsCurrent;
        
        internal static System.Windows.DependencyProperty @lineMinHeightProperty;
        
        internal static System.Windows.DependencyProperty @lineMaxHeightProperty;

        internal System.ComponentModel.PropertyChangedEventHandler @lineHandler;
        
        internal System.ComponentModel.PropertyChangedEventHandler @chunkHandler;

        /// <summary>
        /// Visual children start with the two drawing layers, added here in the fixed order that
        /// GetVisualChild relies on (background at 0, text at 1).
        /// </summary>
        protected override void OnInitialized(System.EventArgs e) {
            base.OnInitialized(e);
            this.AddVisualChild(((System.Windows.Media.Visual)(this.backgroundLayer)));
            this.AddVisualChild(((System.Windows.Media.Visual)(this.textLayer)));
            this.ToolTip = CodeChunkView.toolTipPlaceholder;
            this.ContextMenu = CodeChunkView.menuPlaceholder;
            this.Focusable = false;
            // The handlers are created once here and captured by both lambdas, so Loaded and
            // Unloaded work with the same delegate instances.
            System.ComponentModel.PropertyChangedEventHandler onLinePropertyChanged = new System.ComponentModel.PropertyChangedEventHandler(this.@OnLinePropertyChanged);
            System.ComponentModel.PropertyChangedEventHandler onChunkPropertyChanged = new System.ComponentModel.PropertyChangedEventHandler(this.@OnChunkPropertyChanged);
            this.Loaded += (sender, args) => this.OnLoaded(onLinePropertyChanged, onChunkPropertyChanged);
            this.Unloaded += (sender, args) => this.OnUnloaded(onLinePropertyChanged, onChunkPropertyChanged);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static System.Windows.DependencyProperty LineMinHeightProperty {
            get {
                return CodeChunkView.@lineMinHeightProperty;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static System.Windows.DependencyProperty LineMaxHeightProperty {
            get {
                return CodeChunkView.@lineMaxHeightProperty;
            }
        }
        
        /// <summary>
        /// Attached accessor: works on any DependencyObject, so a parent or style can set row
        /// height limits for the views inside it.
        /// </summary>
        public static double GetLineMinHeight(System.Windows.DependencyObject d) {
            return ((double)(d.GetValue(CodeChunkView.LineMinHeightProperty)));
        }
        
        public static void SetLineMinHeight(System.Windows.DependencyObject d, double value) {
            d.SetValue(CodeChunkView.LineMinHeightProperty, value);
        }
        
        public static double GetLineMaxHeight(System.Windows.DependencyObject d) {
            return ((double)(d.GetValue(CodeChunkView.LineMaxHeightProperty)));
        }
        
        public static void SetLineMaxHeight(System.Windows.DependencyObject d, double value) {
            d.SetValue(CodeChunkView.LineMaxHeightProperty, value);
        }
        
        // Vertical distance between consecutive rows: LineMinHeight is a floor
        // and LineMaxHeight a ceiling around the font's line height.
        public double Pitch {
            get {
                CodeChunkView @this = this;
                double height = @this.lineHeight();
                System.Windows.DependencyObject element = ((System.Windows.DependencyObject)(this));
                double minHeight = ((double)(element.GetValue(CodeChunkView.LineMinHeightProperty)));
                System.Windows.DependencyObject element1 = ((System.Windows.DependencyObject)(this));
                double maxHeight = ((double)(element1.GetValue(CodeChunkView.LineMaxHeightProperty)));
                // Example: a font line height of 17 with the default limits 15 and 25 gives 17; a
                // line height of 30 is capped at 25, and 12 is raised to 15.
                return System.Math.Max(minHeight, System.Math.Min(maxHeight, height));
            }
        }
        
        // Rows are pitch-spaced, not height-spaced; the line content sits
        // centred in its row.
        internal double SlotTop(int line) {
            CodeChunkView @this = this;
            return ((double)(line) * @this.Pitch);
        }
        
        /// <summary>
        /// Top of the content band for a row, centred within the pitch. Example: row 3, pitch 20,
        /// line height 17 gives 60 + 1.5 = 61.5. When the pitch is smaller than the line height,
        /// the offset is negative.
        /// </summary>
        internal double ContentTop(int line) {
            CodeChunkView @this = this;
            return ((double)(line) * @this.Pitch + (@this.Pitch - @this.lineHeight()) / 2d);
        }
        
        /// <summary>
        /// Left indent of the chunk's Indent thickness, or 0 when there is no chunk.
        /// </summary>
        internal double Indent {
            get {
                CodeChunkViewModel? chunkModel = this.chunk;
                if ((object?)chunkModel == null) {
                    return 0d;
                } else {
                    System.Windows.Thickness indent = chunkModel.Indent;
                    return indent.Left;
                }
            }
        }
        
        // True only when the setting is enabled AND there is room to draw them.
        internal bool ShowsNumbers {
            get {
                // Reset sets numberWidth to zero, so after each Reset the gutter stays hidden
                // until numberWidth is set positive again.
                if (PrismSettings.Instance.ShowCodeLineNumbers) {
                    return this.numberWidth > 0d;
                } else {
                    return false;
                }
            }
        }
        
        // Width of the line-number gutter. Collapses to zero whenever numbers
        // are hidden.
        internal double NumberWidth {
            get {
                CodeChunkView @this = this;
                if (@this.ShowsNumbers) {
                    return this.numberWidth;
                } else {
                    return 0d;
                }
            }
        }
        
        /// <summary>
        /// Left edge of the marker margin. Example: indent 40, shift 28, gutter 30 gives 42.
        /// </summary>
        internal double MarginLeft {
            get {
                CodeChunkView @this = this;
                double indent = @this.Indent;
                double shift = ((double)(CodeChunkView.indentShift));
                double gutter = @this.NumberWidth;
                return indent - shift + gutter;
            }
        }
        
        /// <summary>
        /// Left edge of the code text: margin left plus marginWidth, for example 42 + 10 = 52.
        /// </summary>
        internal double TextLeft {
            get {
                CodeChunkView @this = this;
                double marginLeft = @this.MarginLeft;
                double margin = ((double)(CodeChunkView.marginWidth));
                return marginLeft + margin;
            }
        }
        
        /// <summary>
        /// Centres the formatted line within the content band; the row must already be formatted.
        /// Example: content top 61.5, line height 17, formatted height 15 gives 62.5.
        /// </summary>
        internal double TextTop(int line) {
            CodeChunkView @this = this;
            double contentTop = @this.ContentTop(line);
            double height = @this.lineHeight();
            CodeLineText text = this.formatted[line];
            return contentTop + (height - text.line.Height) / 2d;
        }
        
        /// <summary>
        /// Lazily fills the shared cache: the first call for a mode creates a formatter, and later
        /// calls return that same instance.
        /// </summary>
        internal static System.Windows.Media.TextFormatting.TextFormatter FormatterFor(System.Windows.Media.TextFormattingMode mode) {
            System.Windows.Media.TextFormatting.TextFormatter? formatter = null;
            if ((CodeChunkView.formatters.TryGetValue(mode, out formatter) == true)) {
                return formatter;
            } else {
                System.Windows.Media.TextFormatting.TextFormatter created = System.Windows.Media.TextFormatting.TextFormatter.Create(mode);
                CodeChunkView.formatters[mode] = created;
                return created;
            }
        }
        
        /// <summary>
        /// Disposes every formatted line, then empties the array, so row lookups see no rows and
        /// the next measure reformats.
        /// </summary>
        internal void DisposeLines() {
            CodeLineText[] arr = this.formatted;
            for (int index = 0; (index < arr.Length); index = (index + 1)) {
                CodeLineText line = arr[index];
                ((System.IDisposable)(line)).Dispose();
            }
            this.formatted = System.Array.Empty<CodeLineText>();
        }
        
        internal void Reset() {
            CodeChunkView @this = this;
            @this.DisposeLines();
            this.numbers = System.Array.Empty<System.Windows.Media.FormattedText>();
            this.numberWidth = 0d;
            this.runBounds = new System.Collections.Generic.Dictionary<int, System.ValueTuple<CodeRun, System.Windows.Rect>[]>();
            this.hoverLine = -1;
            this.target = ChunkTarget.Nothing;
            this.glyphsCurrent = false;
            System.Collections.Generic.List<Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn> standInList = this.standIns;
            System.Collections.Generic.List<Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn>.Enumerator enumerator = standInList.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn standIn = enumerator.Current;
                    this.RemoveVisualChild(((System.Windows.Media.Visual)(standIn)));
                }
            }
            finally {
                enumerator.Dispose();
            }
            this.standIns.Clear();
            this.InvalidateMeasure();
        }
        
        /// <summary>
        /// Redraws the background at the current ActualWidth, for changes such as hover or resize
        /// that come outside an arrange pass.
        /// </summary>
        internal void DrawBackground() {
            CodeChunkView @this = this;
            @this.DrawBackground(((double)(this.ActualWidth)));
        }
        
        // The margin glyphs track CodeLineViewModel.MarkingType. Glyphs are
        // in-tree visuals.
        internal void UpdateGlyphs() {
            CodeChunkView @this = this;
            // The flag is set before building, so when the converter resource is missing the view
            // keeps no glyphs and does not look again until Reset clears the flag.
            this.glyphsCurrent = true;
            System.Collections.Generic.List<System.Tuple<int, System.Windows.Controls.ContentPresenter>> glyphList = this.glyphs;
            System.Collections.Generic.List<System.Tuple<int, System.Windows.Controls.ContentPresenter>>.Enumerator enumerator = glyphList.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    System.Tuple<int, System.Windows.Controls.ContentPresenter> glyph = enumerator.Current;
                    System.Windows.Controls.ContentPresenter presenter = glyph.Item2;
                    this.RemoveVisualChild(((System.Windows.Media.Visual)(presenter)));
                }
            }
            finally {
                enumerator.Dispose();
            }
            this.glyphs.Clear();
            // The resource must be an IValueConverter that maps a LineMarkingType to a
            // DataTemplate; any other value or a missing resource leaves no glyphs.
            object resource = this.TryFindResource(((object)("CodeLineMarkerTemplates")));
            if ((resource is System.Windows.Data.IValueConverter)) {
                System.Windows.Data.IValueConverter converter = ((System.Windows.Data.IValueConverter)(resource));
                CodeLineViewModel[] arr = @this.lines();
                for (int index = 0; (index < arr.Length); index = (index + 1)) {
                    if ((arr[index].MarkingType != LineMarkingType.None)) {
                        System.Windows.DataTemplate template = ((System.Windows.DataTemplate)(converter.Convert(arr[index].MarkingType, typeof(System.Windows.DataTemplate), null, System.Globalization.CultureInfo.InvariantCulture)));
                        System.Windows.Controls.ContentPresenter presenter = new System.Windows.Controls.ContentPresenter();
                        presenter.ContentTemplate = template;
                        System.Windows.Controls.ContentPresenter widthTarget = presenter;
                        double width = ((double)(CodeChunkView.glyphSize));
                        ((System.Windows.FrameworkElement)(widthTarget)).Width = width;
                        System.Windows.Controls.ContentPresenter heightTarget = presenter;
                        double height = ((double)(CodeChunkView.glyphSize));
                        ((System.Windows.FrameworkElement)(heightTarget)).Height = height;
                        // Glyphs do not take hit tests, so clicks on them reach this element
                        // itself, which the mouse handlers check through OriginalSource.
                        presenter.IsHitTestVisible = false;
                        System.Windows.Controls.ContentPresenter presenter1 = presenter;
                        this.glyphs.Add(new System.Tuple<int, System.Windows.Controls.ContentPresenter>(index, presenter1));
                        this.AddVisualChild(((System.Windows.Media.Visual)(presenter1)));
                    }
                }
            }
        }
        
        // -1 when there are no rows or y lies outside them.
        internal int LineAt(double y) {
            // Maps a y offset to a row by pitch. Example: y 45 with pitch 20 gives Floor(2.25) =
            // 2; a negative y floors below zero, and a y past the last row gives an index out of
            // range, and both return -1.
            CodeChunkView @this = this;
            if ((this.formatted.Length == 0)) {
                return -1;
            } else {
                int line = ((int)(System.Math.Floor(y / @this.Pitch)));
                if (((line < 0) || (line >= this.formatted.Length))) {
                    return -1;
                } else {
                    return line;
                }
            }
        }
        
        /// <summary>
        /// Resolves a point to the most specific target. The margin wins inside the content band
        /// between MarginLeft and TextLeft; otherwise the first run whose rectangle contains the
        /// point and whose line offers an interaction; otherwise the whole row. Points outside all
        /// rows give Nothing.
        /// </summary>
        internal ChunkTarget TargetAt(System.Windows.Point p) {
            CodeChunkView @this = this;
            int li = @this.LineAt(p.Y);
            if ((li == -1)) {
                return ChunkTarget.Nothing;
            } else {
                double slot = @this.ContentTop(li);
                // The margin test uses only the content band, not the whole pitch slot, so the
                // padding above and below a row falls through to the run and line tests.
                if ((((p.Y >= slot) && (p.Y < (slot + @this.lineHeight()))) && (p.X >= @this.MarginLeft))) {
                    double x = p.X;
                    double marginLeft = @this.MarginLeft;
                    double margin = ((double)(CodeChunkView.marginWidth));
                    if ((x < (marginLeft + margin))) {
                        return ChunkTarget.NewMargin(li);
                    }
                }
                CodeLineViewModel cl = @this.lineAt(li);
                // Run rectangles are searched in order and the first match is taken; a run whose
                // interact function returns no value counts as no run, so the row target is used.
                int runIndex = System.Array.FindIndex(@this.RunsOf(li), run => run.Item2.Contains(p));
                FSharpOption<ChunkTarget>? matchValue;
                if ((runIndex < 0)) {
                    matchValue = null;
                } else {
                    CodeRun run = @this.RunsOf(li)[runIndex].Item1;
                    FSharpValueOption<CodeColoringView.RunInteraction> offered = cl.Line.interact.Invoke(run);
                    if (offered.IsSome) {
                        matchValue = FSharpOption<ChunkTarget>.Some(ChunkTarget.NewRun(li, runIndex, offered.Item));
                    } else {
                        matchValue = null;
                    }
                }
                ChunkTarget lineTarget = ChunkTarget.NewLine(li);
                if ((matchValue == null)) {
                    return lineTarget;
                } else {
                    return matchValue.Value;
                }
            }
        }
        
        /// <summary>
        /// Closes an open tooltip and restores the placeholder, so the next hover builds a fresh
        /// tooltip for the new target.
        /// </summary>
        internal void CloseToolTip() {
            object toolTip = this.ToolTip;
            if ((toolTip is System.Windows.Controls.ToolTip)) {
                System.Windows.Controls.ToolTip tip = ((System.Windows.Controls.ToolTip)(toolTip));
                tip.IsOpen = false;
            }
            CodeChunkView @this = this;
            @this.ToolTip = CodeChunkView.toolTipPlaceholder;
        }
        
        /// <summary>
        /// Pointer tracking: the background is redrawn only when the hovered row changes, and the
        /// tooltip and cursor are updated only when the target key changes. This keeps mouse moves
        /// inside one run from redrawing or closing its tooltip.
        /// </summary>
        internal void Point(System.Windows.Point p) {
            CodeChunkView @this = this;
            int li = @this.LineAt(p.Y);
            if ((li != this.hoverLine)) {
                this.hoverLine = li;
                @this.DrawBackground();
            }
            ChunkTarget t = @this.TargetAt(p);
            System.ValueTuple<int, int, int> newKey = t.Key;
            System.ValueTuple<int, int, int> oldKey = this.target.Key;
            if (!newKey.Equals(oldKey)) {
                this.target = t;
                @this.CloseToolTip();
                CodeChunkView view = this;
                // A run uses the cursor its interaction offers and the margin shows a hand; any
                // other target clears the local cursor.
                System.Windows.Input.Cursor? cursor = ((t.IsRun == true) ? (((ChunkTarget.Run)(t))._offered.Cursor) : (((t.IsMargin == true) ? (System.Windows.Input.Cursors.Hand) : (null))));
                view.Cursor = cursor;
            }
        }
        
        protected override int VisualChildrenCount {
            get {
                return ((2 + this.glyphs.Count) + this.standIns.Count);
            }
        }
        
        protected override System.Windows.Media.Visual GetVisualChild(int index) {
            if ((index == 0)) {
                return this.backgroundLayer;
            } else {
                if ((index == 1)) {
                    return this.textLayer;
                } else {
                    if (((index - 2) < this.glyphs.Count)) {
                        return this.glyphs[(index - 2)].Item2;
                    } else {
                        return this.standIns[((index - 2) - this.glyphs.Count)];
                    }
                }
            }
        }
        
        /// <summary>
        /// On a DataContext change, Detach runs first, while chunk still points at the old model,
        /// so its subscriptions are removed; then the new model (or null for any other value) is
        /// attached and all cached layout is reset.
        /// </summary>
        protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {
            CodeChunkView @this = this;
            base.OnPropertyChanged(e);
            if ((e.Property == System.Windows.FrameworkElement.DataContextProperty)) {
                @this.Detach();
                object newValue = e.NewValue;
                if ((newValue is CodeChunkViewModel)) {
                    CodeChunkViewModel chunk = ((CodeChunkViewModel)(newValue));
                    @this.chunk = chunk;
                } else {
                    @this.chunk = null;
                }
                @this.Attach();
                @this.Reset();
            }
        }
        
        /// <summary>
        /// Each read creates a new delegate bound to HandleLinePropertyChanged; Attach stores the
        /// result so Detach unsubscribes the stored delegate.
        /// </summary>
        internal System.ComponentModel.PropertyChangedEventHandler OnLinePropertyChanged {
            get {
                return new System.ComponentModel.PropertyChangedEventHandler(this.HandleLinePropertyChanged);
            }
        }
        
        internal System.ComponentModel.PropertyChangedEventHandler OnChunkPropertyChanged {
            get {
                return new System.ComponentModel.PropertyChangedEventHandler(this.HandleChunkPropertyChanged);
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal System.ComponentModel.PropertyChangedEventHandler LineHandler {
            get {
                return this.@lineHandler;
            }
            set {
                this.@lineHandler = value;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal System.ComponentModel.PropertyChangedEventHandler ChunkHandler {
            get {
                return this.@chunkHandler;
            }
            set {
                this.@chunkHandler = value;
            }
        }

        /// <summary>
        /// Subscribes to every line of the chunk and to the chunk itself; with no chunk, nothing is
        /// subscribed and the handler fields keep their old values.
        /// </summary>
        internal void Attach() {
            CodeChunkView @this = this;
            CodeChunkViewModel? chunk = @this.chunk;
            if ((chunk == null)) {
                return;
            }
            this.@lineHandler = @this.OnLinePropertyChanged;
            this.@chunkHandler = @this.OnChunkPropertyChanged;
            CodeLineViewModel[] lines = chunk.Lines;
            for (int index = 0; (index < lines.Length); index = (index + 1)) {
                CodeLineViewModel line = lines[index];
                System.ComponentModel.INotifyPropertyChanged notifier = line;
                notifier.PropertyChanged += this.@lineHandler;
            }
            System.ComponentModel.INotifyPropertyChanged chunkNotifier = chunk;
            chunkNotifier.PropertyChanged += this.@chunkHandler;
        }
        
        /// <summary>
        /// Removes the handlers stored by Attach from each line of the current chunk and from the
        /// chunk; with no chunk it does nothing.
        /// </summary>
        internal void Detach() {
            CodeChunkView @this = this;
            CodeChunkViewModel? chunk = @this.chunk;
            if ((chunk == null)) {
                return;
            }
            CodeLineViewModel[] lines = chunk.Lines;
            for (int index = 0; (index < lines.Length); index = (index + 1)) {
                CodeLineViewModel line = lines[index];
                System.ComponentModel.INotifyPropertyChanged notifier = line;
                notifier.PropertyChanged -= this.@lineHandler;
            }
            System.ComponentModel.INotifyPropertyChanged chunkNotifier = chunk;
            chunkNotifier.PropertyChanged -= this.@chunkHandler;
        }
        
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize) {
            CodeChunkView @this = this;
            // Lines are formatted lazily, here, only when the chunk has lines and nothing is
            // formatted yet, such as after Reset.
            if (((this.formatted.Length == 0) && (@this.lines().Length > 0))) {
                @this.Format();
            }
            if ((this.glyphsCurrent == false)) {
                @this.UpdateGlyphs();
            }
            System.Collections.Generic.List<System.Tuple<int, System.Windows.Controls.ContentPresenter>> glyphList = this.glyphs;
            System.Collections.Generic.List<System.Tuple<int, System.Windows.Controls.ContentPresenter>>.Enumerator enumerator = glyphList.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    System.Tuple<int, System.Windows.Controls.ContentPresenter> glyph = enumerator.Current;
                    System.Windows.Controls.ContentPresenter presenter = glyph.Item2;
                    double width = ((double)(CodeChunkView.glyphSize));
                    double height = ((double)(CodeChunkView.glyphSize));
                    ((System.Windows.UIElement)(presenter)).Measure(new System.Windows.Size(width, height));
                }
            }
            finally {
                enumerator.Dispose();
            }
            System.Collections.Generic.List<Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn> standInList = this.standIns;
            System.Collections.Generic.List<Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn>.Enumerator enumerator_1 = standInList.GetEnumerator();
            try {
                while (enumerator_1.MoveNext()) {
                    System.Windows.Controls.ContentPresenter standIn = enumerator_1.Current;
                    double pitch = ((double)(@this.Pitch));
                    ((System.Windows.UIElement)(standIn)).Measure(new System.Windows.Size(System.Double.PositiveInfinity, pitch));
                }
            }
            finally {
                enumerator_1.Dispose();
            }
            if (((object?)(@this.chunk)) == null) {
                return default;
            } else {
                CodeChunkViewModel chunk = @this.chunk;
                double linePitch = @this.Pitch;
                // The computed pitch is written back to the view model, so code outside this view
                // can work with the same row spacing.
                chunk.LinePitch = linePitch;
                double widest;
                if ((this.formatted.Length == 0)) {
                    widest = 0d;
                } else {
                    // Trailing whitespace counts toward the width, so lines ending in spaces are
                    // not clipped.
                    widest = System.Linq.Enumerable.Max(this.formatted, text => text.line.WidthIncludingTrailingWhitespace);
                }
                double width = ((double)(widest));
                double minimum = 0d;
                double extent = @this.TextLeft + width;
                return new System.Windows.Size(System.Math.Max(minimum, extent), @this.Pitch * this.formatted.Length);
            }
        }
        
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize) {
            CodeChunkView @this = this;
            double height = @this.lineHeight();
            System.Collections.Generic.List<System.Tuple<int, System.Windows.Controls.ContentPresenter>> glyphList = this.glyphs;
            System.Collections.Generic.List<System.Tuple<int, System.Windows.Controls.ContentPresenter>>.Enumerator enumerator = glyphList.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    System.Tuple<int, System.Windows.Controls.ContentPresenter> glyph = enumerator.Current;
                    System.Windows.Controls.ContentPresenter presenter = glyph.Item2;
                    int line = glyph.Item1;
                    double contentTop = @this.ContentTop(line);
                    double lineHeight = height;
                    double size = ((double)(CodeChunkView.glyphSize));
                    // Each glyph is centred vertically in its row's content band. Example: content
                    // top 61.5, line height 17, glyph 12 gives 61.5 + 2.5 = 64.
                    double slot_top = contentTop + (lineHeight - size) / 2d;
                    System.Windows.Controls.ContentPresenter arranged = presenter;
                    // The glyph sits one unit inside the left edge of the marker margin.
                    double left = @this.MarginLeft + 1d;
                    double top = slot_top;
                    double width = ((double)(CodeChunkView.glyphSize));
                    double glyphHeight = ((double)(CodeChunkView.glyphSize));
                    ((System.Windows.UIElement)(arranged)).Arrange(new System.Windows.Rect(left, top, width, glyphHeight));
                }
            }
            finally {
                enumerator.Dispose();
            }
            System.Collections.Generic.List<Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn> standInList = this.standIns;
            for (int index = 0; (index < standInList.Count); index = (index + 1)) {
                ((System.Windows.UIElement)(standInList[index])).Arrange(new System.Windows.Rect(0d, @this.SlotTop(index), finalSize.Width, @this.Pitch));
            }
            // Text and background are drawn after the children are placed, using the final width
            // for the background.
            @this.DrawText();
            @this.DrawBackground(finalSize.Width);
            return finalSize;
        }
        
        /// <summary>
        /// Redraws the background on resize, which can happen without a new arrange size reaching
        /// the drawing code.
        /// </summary>
        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo info) {
            CodeChunkView @this = this;
            base.OnRenderSizeChanged(info);
            @this.DrawBackground();
        }
        
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e) {
            CodeChunkView @this = this;
            base.OnMouseMove(e);
            @this.Point(e.GetPosition(((System.Windows.IInputElement)(this))));
        }
        
        /// <summary>
        /// Leaving clears hover and target, closes any tooltip, and redraws so no row stays
        /// highlighted.
        /// </summary>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e) {
            CodeChunkView @this = this;
            base.OnMouseLeave(e);
            this.hoverLine = -1;
            this.target = ChunkTarget.Nothing;
            @this.CloseToolTip();
            @this.DrawBackground();
        }
        
        /// <summary>
        /// True only when the event started on this element itself and not on a child visual.
        /// </summary>
        internal bool IsOwnEvent(System.Windows.RoutedEventArgs e) {
            return System.Object.ReferenceEquals(e.OriginalSource, this);
        }

        /// <summary>
        /// A left release acts only when it started on this element. A margin target runs the
        /// line's toggle-marked command if it can execute; a run target calls the run's navigate
        /// action if it offers one; a row target does nothing.
        /// </summary>
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
            CodeChunkView @this = this;
            base.OnMouseLeftButtonUp(e);
            ChunkTarget t = @this.TargetAt(e.GetPosition(((System.Windows.IInputElement)(this))));
            if ((System.Object.ReferenceEquals(e.OriginalSource, this) == true)) {
                ChunkTarget ru = t;
                if (ru.IsMargin) {
                    ChunkTarget.Margin margin = ((ChunkTarget.Margin)(ru));
                    int li = margin._line;
                    CommunityToolkit.Mvvm.Input.IRelayCommand<object>? command = @this.lineAt(li).ToggleMarkedCommand;
                    if (command.CanExecute(null)) {
                        command.Execute(null);
                    }
                } else {
                    if (ru.IsRun) {
                        ChunkTarget.Run runTarget = ((ChunkTarget.Run)(ru));
                        CodeColoringView.RunInteraction o = runTarget._offered;
                        FSharpValueOption<FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>> matchValue = o.Navigate;
                        if (matchValue.IsSome) {
                            FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> navigate = matchValue.Item;
                            navigate.Invoke(null);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The target is computed again from the current mouse position, since the tooltip can open
        /// without a recent move. Setting e.Handled cancels the tooltip, which happens for a
        /// missing margin resource and for any target other than margin or run.
        /// </summary>
        protected override void OnToolTipOpening(System.Windows.Controls.ToolTipEventArgs e) {
            CodeChunkView @this = this;
            base.OnToolTipOpening(e);
            this.target = @this.TargetAt(System.Windows.Input.Mouse.GetPosition(((System.Windows.IInputElement)(this))));
            ChunkTarget ru = this.target;
            if (ru.IsMargin) {
                object content = this.TryFindResource(((object)("CodeLineMarginToolTip")));
                if ((content == null)) {
                    e.Handled = true;
                    return;
                }
                CodeChunkView view = this;
                System.Windows.Controls.ToolTip tip = new System.Windows.Controls.ToolTip();
                tip.Content = content;
                view.ToolTip = tip;
            } else {
                if (ru.IsRun) {
                    ChunkTarget.Run runTarget = ((ChunkTarget.Run)(ru));
                    CodeColoringView.RunInteraction o = runTarget._offered;
                    CodeChunkView view1 = this;
                    System.Windows.Controls.ToolTip tip1 = new System.Windows.Controls.ToolTip();
                    tip1.Content = o.ToolTip;
                    view1.ToolTip = tip1;
                } else {
                    e.Handled = true;
                }
            }
        }
        
        /// <summary>
        /// The menu depends on the target: a margin on a marked row uses the margin menu and an
        /// unmarked row uses the row menu. A run uses its own menu builder when it offers one, else
        /// the row menu, and a plain row uses the row menu. No target, or a null menu, cancels
        /// opening.
        /// </summary>
        protected override void OnContextMenuOpening(System.Windows.Controls.ContextMenuEventArgs e) {
            CodeChunkView @this = this;
            base.OnContextMenuOpening(e);
            ChunkTarget ru = @this.TargetAt(System.Windows.Input.Mouse.GetPosition(((System.Windows.IInputElement)(this))));
            System.Windows.Controls.ContextMenu? menu;
            if (ru.IsMargin) {
                ChunkTarget.Margin margin = ((ChunkTarget.Margin)(ru));
                int li = margin._line;
                // Marked rows get the margin menu resource and unmarked ones the row menu
                // resource, with the row index passed along in both cases.
                if (@this.lineAt(li).IsMarked) {
                    int markedLine = margin._line;
                    menu = ((Vallavan.Prism.Reporting.MenuFrom.ContentMenu(((System.Windows.FrameworkElement)(this)), "CodeLineMarginMenu", markedLine)));
                } else {
                    int unmarkedLine = margin._line;
                    menu = ((Vallavan.Prism.Reporting.MenuFrom.ContentMenu(((System.Windows.FrameworkElement)(this)), "ObjectLineContextMenu", unmarkedLine)));
                }
            } else {
                if (ru.IsRun) {
                    ChunkTarget.Run runTarget = ((ChunkTarget.Run)(ru));
                    CodeColoringView.RunInteraction o = runTarget._offered;
                    if (o.Menu.IsSome) {
                        FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.Controls.ContextMenu> build = o.Menu.Item;
                        menu = build.Invoke(null);
                    } else {
                        int runLine = runTarget._line;
                        menu = ((Vallavan.Prism.Reporting.MenuFrom.ContentMenu(((System.Windows.FrameworkElement)(this)), "ObjectLineContextMenu", runLine)));
                    }
                } else {
                    if (ru.IsLine) {
                        ChunkTarget.Line lineTarget = ((ChunkTarget.Line)(ru));
                        int line = lineTarget._line;
                        menu = ((Vallavan.Prism.Reporting.MenuFrom.ContentMenu(((System.Windows.FrameworkElement)(this)), "ObjectLineContextMenu", line)));
                    } else {
                        menu = null;
                    }
                }
            }
            if ((menu == null)) {
                e.Handled = true;
                return;
            }
            this.ContextMenu = menu;
        }
        
        /// <summary>
        /// The placeholder is put back so the next right-click again raises the opening event and
        /// builds a fresh menu.
        /// </summary>
        protected override void OnContextMenuClosing(System.Windows.Controls.ContextMenuEventArgs e) {
            base.OnContextMenuClosing(e);
            CodeChunkView @this = this;
            @this.ContextMenu = CodeChunkView.menuPlaceholder;
        }
        
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer() {
            return new CodeChunkViewAutomationPeer(this);
        }
        
        // Adds one invisible stand-in per line for UI Automation. Idempotent.
        public void RealizeAutomationLines() {
            CodeChunkView @this = this;
            if (((this.standIns.Count == 0) && (this.formatted.Length > 0))) {
                System.Windows.Controls.ContextMenu rowMenu = ((System.Windows.Controls.ContextMenu)(this.TryFindResource(((object)("ObjectLineContextMenu")))));
                for (int index = 0; (index <= (this.formatted.Length - 1)); index = (index + 1)) {
                    Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn standIn = new Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn();
                    CodeLineViewModel line = @this.lineAt(index);
                    standIn.Content = line;
                    standIn.Opacity = 0d;
                    standIn.IsHitTestVisible = false;
                    standIn.ContextMenu = rowMenu;
                    Vallavan.Prism.Mvvm.Interfaces.AutomationLineStandIn standIn1 = standIn;
                    this.standIns.Add(standIn1);
                    this.AddVisualChild(((System.Windows.Media.Visual)(standIn1)));
                }
                this.InvalidateMeasure();
                this.UpdateLayout();
                // A nested dispatcher frame is pumped until a Loaded-priority operation runs, so
                // queued work at that priority or higher, including rendering, is processed before
                // the caller continues.
                System.Windows.Threading.DispatcherFrame frame = new System.Windows.Threading.DispatcherFrame();
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, ((System.Delegate)(new System.Action(() => frame.Continue = false))));
                System.Windows.Threading.Dispatcher.PushFrame(frame);
            }
        }
        
        void Vallavan.Prism.Mvvm.Interfaces.IAutomationLines.RealizeAutomationLines() {
            CodeChunkView @this = this;
            @this.RealizeAutomationLines();
        }
        
        System.Windows.FrameworkElement Vallavan.Prism.Mvvm.Interfaces.IAutomationLines.SelectedLineElement {
            get {
                CodeChunkViewModel? chunkModel = this.chunk;
                if (((chunkModel != null) && (chunkModel.SelectedLine >= 0)) && (chunkModel.SelectedLine < this.standIns.Count)) {
                    return this.standIns[chunkModel.SelectedLine];
                } else {
                    return null!;
                }
            }
        }

        /// <summary>
        /// The chunk's lines, or an empty array with no chunk, so callers can iterate without a
        /// null check.
        /// </summary>
        internal CodeLineViewModel[] lines() {
            CodeChunkViewModel? chunkModel = this.chunk;
            if ((chunkModel == null)) {
                return System.Array.Empty<CodeLineViewModel>();
            } else {
                return chunkModel.Lines;
            }
        }
        
        /// <summary>
        /// Plain array indexing, so an index outside the chunk's lines throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal CodeLineViewModel lineAt(int i) {
            CodeChunkView @this = this;
            return @this.lines()[i];
        }
        
        /// <summary>
        /// Line height comes from the shared current code font, so every view uses the same value.
        /// </summary>
        internal double lineHeight() {
            return CodeFont.Current.LineHeight;
        }

        static CodeChunkView() {
            CodeChunkView.toolTipPlaceholder = new System.Object();
            // A menu must be set for WPF to raise the opening event; the real one is made for the
            // target under the pointer when it opens (OnContextMenuOpening).
            CodeChunkView.menuPlaceholder = new System.Windows.Controls.ContextMenu();
            CodeChunkView.formatters = (new System.Collections.Generic.Dictionary<System.Windows.Media.TextFormattingMode, 
                System.Windows.Media.TextFormatting.TextFormatter>());
            CodeChunkView.marginWidth = 10d;
            CodeChunkView.glyphSize = 12d;
            CodeChunkView.numberGap = 12d;
            CodeChunkView.indentShift = 28d;
            CodeChunkView.pillWidth = 28d;
            CodeChunkView.pillHeight = 18d;
            // The attached row height limits default to 15 and 25, the floor and ceiling that
            // Pitch applies.
            CodeChunkView.@lineMinHeightProperty = System.Windows.DependencyProperty.RegisterAttached("LineMinHeight", typeof(double), typeof(CodeChunkView), 
                new System.Windows.PropertyMetadata(((object)(15d))));
            CodeChunkView.@lineMaxHeightProperty = System.Windows.DependencyProperty.RegisterAttached("LineMaxHeight", typeof(double), typeof(CodeChunkView), 
                new System.Windows.PropertyMetadata(((object)(25d))));
        }
    }
}
