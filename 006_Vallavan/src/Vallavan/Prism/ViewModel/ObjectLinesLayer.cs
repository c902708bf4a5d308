using Vallavan.Syntax;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.Mvvm.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using ClickOption = Microsoft.FSharp.Core.FSharpValueOption<
  Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>;
using MenuOption = Microsoft.FSharp.Core.FSharpValueOption<
  Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.Controls.ContextMenu>>;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[AllowNullLiteral]
public partial class ObjectLinesLayer:
  FrameworkElement, IDrawnLines, IAutomationLines
{
  /// <summary>
  /// These stay set as the ToolTip and ContextMenu between openings, so the opening events keep
  /// firing; the real tooltip or menu is swapped in only when a piece offers one.
  /// </summary>
  internal static object toolTipPlaceholder;
  internal static ContextMenu menuPlaceholder;
  internal static double pillWidth;
  internal static double pillHeight;
  /// <summary>
  /// Used by DrawIcon: the icon is scaled by iconScale, centred on the line using iconSize, then
  /// moved down by iconDrop.
  /// </summary>
  internal static double iconSize;
  internal static double iconScale;
  internal static double iconDrop;

  internal DrawingVisual backgroundLayer;
  internal DrawingVisual textLayer;
  internal List<UIElement> hosted;
  internal List<AutomationLineStandIn> standIns;
  /// <summary>
  /// Lays keyed weakly by the row object, so a row that is collected takes its lay with it; Reset
  /// clears them all.
  /// </summary>
  internal global::System.Runtime.CompilerServices.ConditionalWeakTable<
    Object, LinePieces> pieces;
  internal Dictionary<string, TextBlock> blocks;
  internal DrawnLine[] lines;
  /// <summary>
  /// Index of the line under the mouse, or -1; a change redraws the background.
  /// </summary>
  internal int hover;
  /// <summary>
  /// The (line, piece) pair last pointed at, (-1, -1) for none; it is compared in Point to tell
  /// when the pointer moves onto another piece.
  /// </summary>
  internal global::System.ValueTuple<int, int> target;
  internal ListView owner;
  /// <summary>
  /// The width of the last arrange, used by SlotOf for the width of every slot.
  /// </summary>
  internal double width;
  /// <summary>
  /// Set whenever the lines or their lays change; ArrangeOverride redraws the text only while it is
  /// set.
  /// </summary>
  internal bool textStale;

  /// <summary>
  /// The handlers are built once here, so Loaded and Unloaded add and remove the very same
  /// delegates, and a reload subscribes again after an unload dropped them.
  /// </summary>
  protected override void OnInitialized(EventArgs e) {
    base.OnInitialized(e);
    base.AddVisualChild(backgroundLayer);
    base.AddVisualChild(textLayer);
    base.ToolTip = toolTipPlaceholder;
    base.ContextMenu = menuPlaceholder;
    base.Focusable = false;
    var changed = new PropertyChangedEventHandler(this.Restructure);
    var handler =
      new System.Windows.Controls.SelectionChangedEventHandler(
        this.Resynchronize
      );
    // On load the nearest ListView ancestor is found and its selection and view model are watched;
    // Reset then relays every line against the current options.
    Loaded += (sender, args) => {
      this.owner = this.FindAncestor<ListView>();
      if (!(this.owner is null))
      {
        this.owner.SelectionChanged += handler;
        if (this.owner.DataContext is INotifyPropertyChanged model)
        { model.PropertyChanged += changed; }
      }
      Reset();
    };
    Unloaded += (sender, args) => {
      if (!(this.owner is null))
      {
        this.owner.SelectionChanged -= handler;
        if (this.owner.DataContext is INotifyPropertyChanged model)
        { model.PropertyChanged -= changed; }
      }
      this.owner = null;
    };
  }

  /// <summary>
  /// The code font's line height clamped between the chunk view's minimum and maximum line heights;
  /// with a minimum of 20, a maximum of 30 and a font height of 18, the pitch is 20.
  /// </summary>
  public double Pitch =>
    Math.Max(
      (double) GetValue(CodeChunkView.LineMinHeightProperty),
      Math.Min((double) GetValue(CodeChunkView.LineMaxHeightProperty), lineHeight())
    );
  internal static ICommand? Command(FeatureCommand? command) =>
    command == null ? null : command;

  /// <summary>
  /// Label properties are tested before the general property case, and that case then admits only
  /// the exact PropertyViewModel type, so other property subclasses and overwritten properties are
  /// not drawn here; a top row is drawn only when it is not inherited.
  /// </summary>
  internal static bool Draws(Object item) {
    return item switch {
      VariableViewModel _ => true,
      ParameterViewModel _ => true,
      UsedGlobalVariableViewModel _ => true,
      Spacer _ => true,
      SuperViewModel _ => true,
      TopViewModel top => top.InheritedFrom is null,
      LabelPropertyViewModel label => !label.IsOverwritten,
      PropertyViewModel { } property =>
        property.GetType() == typeof(PropertyViewModel)
          && !property.IsOverwritten,
      _ => false
    };
  }

  // Whether a line's lay depends on the property values being shown (a property)
  // or on the types being shown (any other declaration).
  internal static bool LaidFor(Object item) {
    // The result is stored with each lay; PiecesOf compares it with the current value, so
    // switching ShowTypes from true to false relays a variable whose kept lay says true. Rows that
    // are neither properties nor declarations always give false, so their lays are kept until
    // Reset.
    return item switch {
      PropertyViewModel property =>
        property.context.objectViewSettings.ShowPropertyValues,
      DeclarationViewModel declaration =>
        declaration.context.objectViewSettings.ShowTypes,
      _ => false
    };
  }

  // Drop every laid line and blank the stale ones, so each line is laid against
  // the options that are now current.
  internal void Reset() {
    // Clearing the lays and marking the text stale makes the next layout lay and draw every line
    // again; hover and target go back to none.
    pieces.Clear();
    textStale = true;
    hover = -1;
    target = new global::System.ValueTuple<int, int>(-1, -1);
    // Inside an ObjectLinesPanel the panel is told to invalidate its lines; otherwise only this
    // layer is rearranged.
    DependencyObject? owner = VisualTreeHelper.GetParent(this);
    if (owner is ObjectLinesPanel panel) { panel.InvalidateLines(); }
    else { InvalidateArrange(); }
  }

  // A text block dressed by the style found under the key, built once per key.
  internal TextBlock Block(string key) {
    TextBlock? cached = null;
    // A cached block is returned as it stands, so the style is looked up only the first time a key
    // is asked for.
    if (blocks.TryGetValue(key, out cached)) { return cached; }
    TextBlock adorned = new TextBlock();
    // When no resource is found, the block keeps a null style.
    adorned.Style = (Style) TryFindResource(key);
    blocks[key] = adorned;
    return adorned;
  }

  // The block as a piece: its text measured at its own style, between its
  // margin and padding.
  internal void WriteText(PieceWriter w, TextBlock block, Offered offer) {
    // The margin and padding on both sides move w.x around the text. Empty text adds no piece but
    // still takes up its margin and padding; with a left margin of 2 and padding of 3, the text
    // starts 5 past the previous piece.
    w.x += block.Margin.Left + block.Padding.Left;
    if (block.Text.Length > 0) {
      FormattedText text = Pieces.text(this, block, block.Text);
      w.Add(
        new PieceShape.Text(text), text.WidthIncludingTrailingWhitespace, offer
        );
    } else {
    }
    w.x += block.Margin.Right + block.Padding.Right;
  }

  /// <summary>
  /// Writes the style-keyed block with the given offer held fixed for the piece.
  /// </summary>
  internal void WriteBlock(PieceWriter w, string key, PieceOffer offer) {
    WriteText(w, Block(key), Offered.NewFixed(offer));
  }

  // A line laid as a TextBlock with the row as its data context, with the style
  // given or, without one, the style found for text blocks.
  internal TextBlock TextBlockOf(
    Style? style, Object line, string text
  ) {
    // The row object becomes the block's data context, so bindings in the style resolve against
    // the row.
    TextBlock block = new TextBlock();
    block.Text = text;
    block.DataContext = line;
    block.Style = style ?? (
      TryFindResource(typeof(TextBlock)) is Style found ? found : null
    );
    return block;
  }

  // Writes text as a run at the style, offering what the offer holds.
  internal void WriteRun(
    PieceWriter w, string content, Style? style, PieceOffer offer
  ) {
    // Empty content writes no piece and adds no spacing.
    if (content.Length > 0)
    {
      Run run = new Run(content);
      run.Style = style;
      FormattedText text = Pieces.text(this, run, content);
      w.Add(
        new PieceShape.Text(text), text.WidthIncludingTrailingWhitespace,
        Offered.NewFixed(offer)
        );
    } else {
    }
  }

  // A style or brush found where the layer stands, else the skin's (the Fluent theme's caption style and
  // brushes, while no theme gives them).
  internal Style? Style(string key) =>
    (TryFindResource(key) ?? SkinResources.tryLookup(key)) is Style found ? found : null;

  /// <summary>
  /// The menu found under the key is the same object on every call; only its DataContext is pointed
  /// at the row, so the last row asked for owns it. The Unit argument is not used.
  /// </summary>
  internal ContextMenu? RowMenu(
    string key, Object? row, Unit unitVar3
  ) {
    if (TryFindResource(key) is ContextMenu found)
    {
      found.DataContext = row;
      return found;
    } else {
      return null;
    }
  }

  // Writes the name under a hand cursor: a click runs the usages command, and the
  // menu under the key is offered for the row.
  internal void WriteName(
    PieceWriter w, DeclarationViewModel row, string name, Style? style,
    string menuKey, ICommand? usages
  ) {
    // The click closure captures the row and runs the usages command with it, if there is one; it
    // returns null as the F# unit value. The menu is looked up only when it is opened.
    WriteRun(w, name, style, new PieceOffer(
      row.VisualNodePath, Cursors.Hand,
      ClickOption.NewValueSome(FSharpFunc<Unit, Unit>.FromConverter(_ => {
        usages?.Execute(row);
        return null;
      })),
      MenuOption.NewValueSome(FSharpFunc<Unit, ContextMenu>.FromConverter(_ =>
        RowMenu(menuKey, row, null)
      ))
      ));
  }

  // Writes the type after its colon, when the types are shown.
  internal void WriteType(
    PieceWriter w, DeclarationViewModel row, TypeDefinitionViewModel typeModel
  ) {
    // With types hidden, nothing is written, not even the colon.
    if (row.context.objectViewSettings.ShowTypes)
    {
      WriteBlock(w, "TypeColonOperatorTextBlockStyle",
        new PieceOffer(null, null, ClickOption.ValueNone, MenuOption.ValueNone));
      Pieces.writeContents(this, w, TypeLeadContents());
      Pieces.writeContents(this, w, typeModel.GetTextContents());
    } else {
    }
  }

  // Laid ahead of a line whose row comes in through an extension: the extension
  // mark, which jumps to the inherited import when clicked.
  internal void WriteExtensionGlyph(PieceWriter w, DeclarationLinkableViewModel row) {
    // Only rows whose context is a visual extension import get the glyph; the click runs the row's
    // jump command with no parameter.
    if (row.context.IsVisualExtensionImport)
    {
      WriteBlock(w, "ExtensionInlinedSymbolTextBlockStyle",
          new PieceOffer(row.VisualNodePath, Cursors.Hand,
            ClickOption.NewValueSome(FSharpFunc<Unit, Unit>.FromConverter(_ => {
              row.JumpToInheritedImportCommand?.Execute(null);
              return null;
            })),
            MenuOption.ValueNone));
    }
  }

  // The line laid whole, as pieces that the line keeps once it is drawn and
  // hit-tested.
  internal LinePieces Lay(Object item)
  {
    // The cases follow the row kinds that Draws admits. A Spacer has no case, so it lays as no
    // pieces and zero width.
    PieceWriter w = new PieceWriter();
    switch (item) {
      case VariableViewModel variable:
        WriteExtensionGlyph(w, variable);
        // The access modifier, with its tooltip, when it is shown.
        if (variable.AccessModifierVisibility == Visibility.Visible)
        {
          WriteRun(w, variable.AccessModifierText, Style("CodeKeywordTextElementStyle"),
              new PieceOffer(variable.AccessModifierTooltipText, null, ClickOption.ValueNone, MenuOption.ValueNone));
          // A fixed gap of 6 separates the access modifier from the name.
          w.x += 6.0;
        } else {
        }
        WriteName(w, variable, Vallavan.Syntax.Extensions.Text(variable.identifier), variable.Style,
          "VariableRowMenu", Command(variable.FindUsagesCommand));
        WriteType(w, variable, variable.varType);
      break;
      case ParameterViewModel parameter:
        // A by-reference parameter writes its keyword first.
        if (parameter.paramEval.Tag == 1)
        {
          WriteRun(w, "var",
              Style("CodeKeywordTextElementStyle"),
              new PieceOffer(parameter.IsByReferenceTooltipText, null, ClickOption.ValueNone, MenuOption.ValueNone));
          // A fixed gap of 4 follows the keyword.
          w.x += 4.0;
        } else {
        }
        WriteName(w, parameter, Vallavan.Syntax.Extensions.Text(parameter.identifier), KnownStyles.GetParameterStyle(parameter.paramType.TypeDefinition.Tag == 37), "ParameterRowMenu", Command(parameter.FindUsagesCommand));
        WriteType(w, parameter, parameter.paramType);
      break;
      case UsedGlobalVariableViewModel global:
        WriteName(w, global, Vallavan.Syntax.Extensions.Text(global.identifier), global.Style,
          "UsedGlobalVariableRowMenu", Command(global.FindLocalUsagesCommand));
        WriteType(w, global, global.varType);
      break;
      case PropertyViewModel property:
        WriteExtensionGlyph(w, property);
        // The name is laid as a TextBlock whose offer is read from the block itself
        // (Offered.From), so its tooltip, the node path, is resolved each time the pointer asks.
        TextBlock name = TextBlockOf(Style(
          item is LabelPropertyViewModel
          ? "MiscLabelPropertyIdentifierTextElementStyle"
          : "MiscExtendedPropertyIdentifierTextElementStyle"
        ), property, property.name);
        name.ToolTip = property.VisualNodePath;
        WriteText(w, name, Offered.NewFrom(name));
        // The value, when the property values are shown.
        if (property.context.objectViewSettings.ShowPropertyValues)
        {
          WriteBlock(w, "MiscEqualsOperatorTextBlockStyle",
            new PieceOffer(null, null, ClickOption.ValueNone, MenuOption.ValueNone));
          // The value element comes fresh from NewUI on every lay; Host adopts hosted elements
          // only while they have no parent.
          Pieces.writeElement(this, w, property.NewUI());
        } else {
        }
      break;
      case TopViewModel top:
        // The glyph is drawn in the Codicon font when that resource is found, otherwise in the
        // block's default font.
        TextBlock icon = TextBlockOf(null, top, "\uEB86");
        icon.Margin = new Thickness(0.0, 0.0, 8.0, 0.0);
        icon.FontSize = 14.0;
        if (TryFindResource("Codicon") is FontFamily family)
        { icon.FontFamily = family; }
        WriteText(w, icon, Offered.NewFixed(
          new PieceOffer(null, null, ClickOption.ValueNone, MenuOption.ValueNone)));
        TextBlock title = TextBlockOf(null, top, top.fmtName);
        title.FontSize = 14.0;
        title.FontWeight = FontWeights.SemiBold;
        title.Foreground = this.Brush("AccentTextFillColorTertiaryBrush");
        WriteText(w, title, Offered.NewFixed(
          new PieceOffer(null, null, ClickOption.ValueNone, MenuOption.ValueNone)));
      break;
      // The caption uses the caption style, with the tertiary text brush set over it.
      case SuperViewModel spacer:
        TextBlock caption = TextBlockOf(Style("CaptionTextBlockStyle"), spacer, spacer.Name);
        caption.Foreground = this.Brush("TextFillColorTertiaryBrush");
        WriteText(w, caption, Offered.NewFixed(
          new PieceOffer(null, null, ClickOption.ValueNone, MenuOption.ValueNone)));
      break;
    }
    bool laid = LaidFor(item);
    // The width is where the writer's x ended, margins included; no record is attached yet, since
    // PiecesOf adds one.
    return new LinePieces(w.pieces.ToArray(), w.x, laid, null);
  }

  // The lay of a line, kept per item while the options it was laid against hold.
  internal LinePieces PiecesOf(Object item)
  {
    // The kept lay is reused only when it was laid for the same option value as now; otherwise the
    // row is laid again, recorded, and stored over the old entry.
    bool laid = LaidFor(item);
    LinePieces? kept = null;
    if (pieces.TryGetValue(item, out kept) && kept.laidFor == laid) { return kept; }
    LinePieces fresh = Lay(item);
    LinePieces recorded = new LinePieces(fresh.pieces, fresh.width, fresh.laidFor, this.Record(fresh));
    pieces.AddOrUpdate(item, recorded);
    return recorded;
  }

  /// <summary>
  /// Rows that are not object elements have no margin.
  /// </summary>
  internal Thickness MarginOf(Object item) =>
    item is ObjectElementViewModel { } el ? el.LineMargin : default;

  /// <summary>
  /// Rows that are not tree nodes start at 0.
  /// </summary>
  internal double IndentOf(Object item) =>
    item is TreeNodeViewModel node ? node.Indent.Left : 0.0;

  // The slot of a line: below its top margin, across the layer, a pitch high.
  internal Rect SlotOf(DrawnLine line) =>
    new Rect(
      0.0, line.Top + MarginOf((Object) line.Item).Top, width, this.Pitch);

  /// <summary>
  /// Centres the code font's line height in the slot; with a line top of 100, a top margin of 2, a
  /// pitch of 24 and a line height of 18, the slot starts at 102 and the text at 105.
  /// </summary>
  internal double ContentTop(DrawnLine line)
  {
    Rect slot = SlotOf(line);
    return slot.Top + (slot.Height - lineHeight()) / 2.0;
  }

  // The index of the line containing y, or -1.
  internal int LineAt(double y)
  {
    for (int i = 0; i < lines.Length; i++)
    {
      DrawnLine l = lines[i];
      if (y >= l.Top && y < l.Top + l.Height) { return i; }
    }
    return -1;
  }

  // The piece at a point in a line, or -1.
  internal int PieceAt(int i, Point p)
  {
    // Only the band one line height high, from ContentTop, can hit a piece. x is made relative to
    // the row's indent, so with an indent of 16 and a piece spanning 10 to 40, a point at x = 30
    // hits it and one at x = 60 does not.
    if (i < 0) { return -1; } else {
      DrawnLine line = lines[i];
      double top = ContentTop(line);
      if (p.Y < top || p.Y >= top + lineHeight()) { return -1; } else {
        double x = p.X - IndentOf((Object) line.Item);
        Piece[] pieces = PiecesOf((Object) line.Item).pieces;
        for (int ordinal = 0; ordinal < pieces.Length; ordinal++)
        {
          if (x >= pieces[ordinal].x && x < pieces[ordinal].x + pieces[ordinal].width)
          { return ordinal; }
        }
        return -1;
      }
    }
  }

  /// <summary>
  /// A From offer is read from its element at this moment; a Fixed offer is returned as it was
  /// laid.
  /// </summary>
  internal FSharpValueOption<PieceOffer> OfferAt(Point p)
  {
    int line = LineAt(p.Y);
    int ordinal = PieceAt(line, p);
    switch (ordinal) {
      case -1: return FSharpValueOption<PieceOffer>.ValueNone;
      default:
        Offered offered = PiecesOf((Object) lines[line].Item).pieces[ordinal].offer;
        return offered is Offered.From from
          ? FSharpValueOption<PieceOffer>.NewValueSome(Pieces.offerOf(from.item))
          : FSharpValueOption<PieceOffer>.NewValueSome(((Offered.Fixed) offered).item);
    }
  }

  /// <summary>
  /// Like Style: the resource where the layer stands wins, then the skin's; anything that is not a
  /// Brush gives null.
  /// </summary>
  internal Brush? Brush(string key) =>
    (TryFindResource(key) ?? SkinResources.tryLookup(key)) is Brush found ? found : null;

  // The node glyph of an object type: its neutral, accent and modifier layers,
  // each drawn at its own brush.
  internal void DrawIcon(
    DrawingContext dc, ObjectType objectType, double x, double top
  ) {
    // Translating first and scaling second means the icon's own coordinates are scaled, while its
    // position stays in layer units. The two pops undo the two pushes.
    dc.PushTransform(new TranslateTransform(x, top + (this.lineHeight() - iconSize) / 2.0 + iconDrop));
    dc.PushTransform(new ScaleTransform(iconScale, iconScale));
    ObjectTypeIcons.drawLayer(this, objectType, dc, "Neutral", this.Brush("TextFillColorTertiaryBrush"));
    ObjectTypeIcons.drawLayer(this, objectType, dc, "Accent", Brush("ObjectTypeIcon." + objectType.ToString() + ".AccentBrush"));
    ObjectTypeIcons.drawLayer(this, objectType, dc, "Modifier", Brush("TextFillColorPrimaryBrush"));
    dc.Pop();
    dc.Pop();
  }

  // Adopts the visuals of the pieces drawn in this layout, releases those no
  // line asked for any longer.
  internal bool Host()
  {
    // Collects every hosted element in the current lays, which lays lines that have none yet.
    HashSet<UIElement> wanted = new HashSet<UIElement>();
    foreach (DrawnLine line in lines)
    {
      foreach (Piece piece in PiecesOf((Object) line.Item).pieces)
      {
        if (piece.shape is PieceShape.Hosted shape) { wanted.Add(shape.Item); }
      }
    }
    bool changed = false;
    // Walking backwards keeps RemoveAt from shifting elements that have not been checked yet.
    for (int index = hosted.Count - 1; index >= 0; index--)
    {
      if (!wanted.Contains(hosted[index]))
      {
        this.RemoveVisualChild(hosted[index]);
        hosted.RemoveAt(index);
        changed = true;
      }
    }
    foreach (UIElement item in wanted)
    {
      // Only parentless elements are adopted; ones already hosted here have this layer as parent
      // and are skipped.
      if (VisualTreeHelper.GetParent(item) == null)
      {
        hosted.Add(item);
        this.AddVisualChild(item);
        changed = true;
      }
    }
    // True when the set of visual children changed, so Show asks for a new measure instead of only
    // an arrange.
    return changed;
  }

  protected override int VisualChildrenCount =>
    2 + hosted.Count + standIns.Count;

  /// <summary>
  /// With 3 hosted elements, index 4 is hosted[2] and index 5 is standIns[0].
  /// </summary>
  protected override Visual GetVisualChild(int index) =>
    index == 0
    ? backgroundLayer
    : index == 1
    ? textLayer
    : index - 2 < hosted.Count
    ? hosted[index - 2]
    : standIns[index - 2 - hosted.Count];

  protected override Size MeasureOverride(Size available)
  {
    hosted.ForEach(
      item => item.Measure(
        new Size(
          double.PositiveInfinity, double.PositiveInfinity
        )
      )
    );
    standIns.ForEach(
      item => ((UIElement) item).Measure(
        new Size(double.PositiveInfinity, Pitch)
      )
    );
    return new Size(0.0, 0.0);
  }

  protected override Size ArrangeOverride(Size finalSize)
  {
    width = finalSize.Width;
    foreach (DrawnLine line in lines)
    {
      double indent = IndentOf((Object) line.Item);
      double top = ContentTop(line);
      foreach (Piece piece in PiecesOf((Object) line.Item).pieces)
      {
        // Each hosted element sits at its piece's x after the indent, centred vertically in the
        // line's text band.
        if (piece.shape is PieceShape.Hosted shape && this.hosted.Contains(shape.Item))
        {
          UIElement item = shape.Item;
          Size desired = item.DesiredSize;
          item.Arrange(new Rect(indent + piece.x,
            top + (lineHeight() - desired.Height) / 2.0,
            desired.Width, desired.Height));
        }
      }
    }
    for (int i = 0; i <= standIns.Count - 1; i++)
    {
      DrawnLine line = lines[i];
      double indent = IndentOf((Object) line.Item);
      Rect slot = SlotOf(line);
      standIns[i].Arrange(new Rect(indent, slot.Top, Math.Max(0.0, finalSize.Width - indent), this.Pitch));
    }
    // The text is redrawn only when stale; the background is redrawn on every arrange because
    // hover may have moved.
    if (textStale)
    {
      textStale = false;
      DrawText();
    }
    DrawBackground();
    return finalSize;
  }

  protected override void OnRenderSizeChanged(SizeChangedInfo info)
  {
    base.OnRenderSizeChanged(info);
    // The background follows the new size.
    DrawBackground();
  }

  // The layer is hit only where a line lies.
  protected override HitTestResult? HitTestCore(PointHitTestParameters parameters) =>
    LineAt(parameters.HitPoint.Y) >= 0
      ? new PointHitTestResult(this, parameters.HitPoint)
      : null;

  /// <summary>
  /// A change of line redraws the hover background. A change of piece closes any open tooltip and
  /// restores the placeholder, so the next opening resolves the new piece, and takes the cursor
  /// from the piece's offer, or the default when it offers none.
  /// </summary>
  internal void Point(Point p)
  {
    int line = LineAt(p.Y);
    if (line != hover) {
      hover = line;
      DrawBackground();
    } else {
    }
    global::System.ValueTuple<int, int> at =
      new global::System.ValueTuple<int, int>(line, PieceAt(line, p));
    if (!at.Equals(target))
    {
      target = at;
      if (ToolTip is System.Windows.Controls.ToolTip open)
      { open.IsOpen = false; }
      base.ToolTip = toolTipPlaceholder;
      FSharpValueOption<PieceOffer> found = OfferAt(p);
      Cursor = found.IsSome ? found.Value.Cursor : null;
    } else {
    }
  }

  protected override void OnMouseMove(MouseEventArgs e)
  {
    base.OnMouseMove(e);
    Point(e.GetPosition(this));
  }

  /// <summary>
  /// Leaving clears hover and target, so the hover background is no longer drawn.
  /// </summary>
  protected override void OnMouseLeave(MouseEventArgs e)
  {
    base.OnMouseLeave(e);
    hover = -1;
    target = new global::System.ValueTuple<int, int>(-1, -1);
    DrawBackground();
  }

  // A click on a piece runs what the piece offers for a click.
  protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
  {
    base.OnMouseLeftButtonUp(e);
    FSharpValueOption<PieceOffer> found = OfferAt(e.GetPosition(this));
    if (found.IsSome && found.Value.Click.IsSome)
    { found.Value.Click.Value.Invoke(null); }
  }

  /// <summary>
  /// With no tooltip offered, marking the event handled keeps an empty tooltip from opening.
  /// </summary>
  protected override void OnToolTipOpening(ToolTipEventArgs e)
  {
    base.OnToolTipOpening(e);
    FSharpValueOption<PieceOffer> found = OfferAt(Mouse.GetPosition(this));
    if (found.IsSome && found.Value.ToolTip != null)
    {
      System.Windows.Controls.ToolTip tip = new System.Windows.Controls.ToolTip();
      tip.Content = found.Value.ToolTip;
      this.ToolTip = tip;
      return;
    }
    e.Handled = true;
  }

  /// <summary>
  /// A piece's own menu comes first; otherwise the row's line menu, but only for an object element
  /// whose TryPosition is set. With neither, the opening is cancelled.
  /// </summary>
  protected override void OnContextMenuOpening(ContextMenuEventArgs e)
  {
    base.OnContextMenuOpening(e);
    global::System.Windows.Point point = Mouse.GetPosition(this);
    FSharpValueOption<PieceOffer> found = OfferAt(point);
    ContextMenu? menu;
    if (found.IsSome && found.Value.Menu.IsSome)
    {
      menu = found.Value.Menu.Value.Invoke(null);
    }
    else
    {
      int line = LineAt(point.Y);
      menu = line != -1
        && lines[line].Item is ObjectElementViewModel { TryPosition: not null } element
        ? RowMenu("ObjectLineContextMenu", element, null)
        : null;
    }
    if (menu == null) { e.Handled = true; }
    else { this.ContextMenu = menu; }
  }

  protected override void OnContextMenuClosing(ContextMenuEventArgs e)
  {
    base.OnContextMenuClosing(e);
    // Puts the placeholder back so the next opening fires again.
    ContextMenu = menuPlaceholder;
  }

  /// <summary>
  /// True only for the same row objects in the same order, by reference.
  /// </summary>
  internal bool SameItems(DrawnLine[] next) =>
    next.Length == lines.Length
    && global::System.Linq.Enumerable.All(
      global::System.Linq.Enumerable.Range(0, next.Length),
      ordinal => ReferenceEquals(
        next[ordinal].Item, lines[ordinal].Item
      )
    );

  internal void DropStandIns()
  {
    standIns.ForEach(item => this.RemoveVisualChild((Visual) item));
    standIns.Clear();
  }

  // One invisible stand-in per line, so that automation sees the lines as elements.
  public void RealizeAutomationLines()
  {
    if (standIns.Count == 0 && lines.Length > 0)
    {
      foreach (DrawnLine line in lines)
      {
        AutomationLineStandIn standIn = new AutomationLineStandIn();
        standIn.Content = line.Item;
        standIn.DataContext = line.Item;
        standIn.Opacity = 0.0;
        standIn.IsHitTestVisible = false;
        if (line.Item is ObjectElementViewModel { TryPosition: not null } element)
        { standIn.ContextMenu = RowMenu("ObjectLineContextMenu", element, null); }
        standIns.Add(standIn);
        AddVisualChild(standIn);
      }
      InvalidateMeasure();
      UpdateLayout();
    } else {
    }
  }

  void global::Vallavan.Prism.Mvvm.Interfaces.IAutomationLines.RealizeAutomationLines() =>
    this.RealizeAutomationLines();

  FrameworkElement? global::Vallavan.Prism.Mvvm.Interfaces.IAutomationLines.SelectedLineElement =>
    owner is ListView @this
      ? standIns.FindIndex(item => object.ReferenceEquals(item.DataContext, @this.SelectedItem))
        is int standIn and >= 0 ? standIns[standIn] : null
      : null;

  bool global::Vallavan.Prism.Mvvm.Interfaces.IDrawnLines.Draws(Object item) => ObjectLinesLayer.Draws(item);

  /// <summary>
  /// A Spacer takes the minimum line height and no margins; any other row takes one pitch plus its
  /// top and bottom margins, so a pitch of 24 with margins of 2 and 4 gives 30.
  /// </summary>
  double global::Vallavan.Prism.Mvvm.Interfaces.IDrawnLines.HeightOf(Object item)
  {
    if (item is Spacer)
    { return (double) GetValue(CodeChunkView.LineMinHeightProperty); }
    Thickness margin = this.MarginOf(item);
    return this.Pitch + margin.Top + margin.Bottom;
  }

  /// <summary>
  /// Lays the row if it is not cached, so a later Show finds the lay ready.
  /// </summary>
  double global::Vallavan.Prism.Mvvm.Interfaces.IDrawnLines.Prepare(Object item) => this.IndentOf(item) + this.PiecesOf(item).width;

  double global::Vallavan.Prism.Mvvm.Interfaces.IDrawnLines.Show(IReadOnlyList<DrawnLine> shown)
  {
    DrawnLine[] laid = shown.ToArray();
    if (standIns.Count > 0 && !this.SameItems(laid))
    { this.DropStandIns(); } else {}
    lines = laid;
    hover = -1;
    textStale = true;
    if (this.Host()) { this.InvalidateMeasure(); }
    else { this.InvalidateArrange(); }
    // The widest row, indent included, is returned to the caller.
    double widest = 0.0;
    foreach (DrawnLine line in lines)
    {
      widest = Math.Max(widest, this.IndentOf((Object) line.Item) + this.PiecesOf((Object) line.Item).width);
    }
    return widest;
  }

  // A line's height is the code font's.
  internal double lineHeight() => CodeFont.Current.LineHeight;
}
