using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.Resources;
using Vallavan.Prism.ViewModel.TableRelationsGraph;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The layer's missing pieces: its state, the answers to its list's changes, and the drawing of the
/// laid lines (the text recorded once per lay, the background of the selected and hovered lines).
/// </summary>
public partial class ObjectLinesLayer
{
  static ObjectLinesLayer()
  {
    // A tooltip and a menu must be set for WPF to raise their opening events; the real ones are
    // made for the piece under the pointer when they open.
    toolTipPlaceholder = string.Empty;
    menuPlaceholder = new ContextMenu();
    iconSize = 16.0;
    iconScale = 1.0;
    iconDrop = 0.0;
    pillWidth = 28.0;
    pillHeight = 18.0;
  }

  public ObjectLinesLayer()
  {
    backgroundLayer = new DrawingVisual();
    textLayer = new DrawingVisual();
    hosted = new List<UIElement>();
    standIns = new List<AutomationLineStandIn>();
    pieces = new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, LinePieces>();
    blocks = new Dictionary<string, TextBlock>();
    lines = Array.Empty<DrawnLine>();
    hover = -1;
    target = new ValueTuple<int, int>(-1, -1);
    textStale = true;
  }

  /// <summary>The nearest visual ancestor of the given type, or null.</summary>
  internal T? FindAncestor<T>() where T : DependencyObject
  {
    DependencyObject? at = VisualTreeHelper.GetParent(this);
    while (at != null && at is not T)
      at = VisualTreeHelper.GetParent(at);
    return at as T;
  }

  /// <summary>The list's model changed (its items or the options they are shown with): every line is laid again.</summary>
  internal void Restructure(object? sender, PropertyChangedEventArgs e) => Reset();

  /// <summary>The list's selection moved: the selected line's background follows it.</summary>
  internal void Resynchronize(object sender, SelectionChangedEventArgs e) => DrawBackground();

  /// <summary>Nothing leads a type after its colon beyond the colon's own spacing.</summary>
  internal IEnumerable<TextContent> TypeLeadContents() => Array.Empty<TextContent>();

  /// <summary>The drawn pieces of a lay (text and icons) recorded once, at the line's content origin; hosted elements are live children instead.</summary>
  internal Drawing Record(LinePieces laid)
  {
    var drawing = new DrawingGroup();
    using (DrawingContext dc = drawing.Open())
    {
      foreach (Piece piece in laid.pieces)
      {
        switch (piece.shape)
        {
          case PieceShape.Text text:
            dc.DrawText(text.Item, new Point(piece.x, 0.0));
            break;
          case PieceShape.Icon icon:
            DrawIcon(dc, icon.Item, piece.x, 0.0);
            break;
        }
      }
    }
    drawing.Freeze();
    return drawing;
  }

  /// <summary>Draws each shown line's recorded pieces at its indent and content top.</summary>
  internal void DrawText()
  {
    using DrawingContext dc = textLayer.RenderOpen();
    foreach (DrawnLine line in lines)
    {
      Drawing? drawing = PiecesOf(line.Item).drawing;
      if (drawing == null) continue;
      dc.PushTransform(new TranslateTransform(IndentOf(line.Item), ContentTop(line)));
      dc.DrawDrawing(drawing);
      dc.Pop();
    }
  }

  /// <summary>Shades the list's selected line and the line under the pointer across the layer.</summary>
  internal void DrawBackground()
  {
    using DrawingContext dc = backgroundLayer.RenderOpen();
    object? selected = owner?.SelectedItem;
    for (int i = 0; i < lines.Length; i++)
    {
      if (selected != null && ReferenceEquals(lines[i].Item, selected))
        dc.DrawRectangle(Brush("CodeLineSelectedBrush"), null, SlotOf(lines[i]));
      if (i == hover)
        dc.DrawRectangle(Brush("CodeLineHoverBrush"), null, SlotOf(lines[i]));
    }
  }
}

/// <summary>
/// The object type glyphs the lines draw: a badge in three layers, each at its own brush — the
/// neutral outline, the accent fill and the modifier (the kind's three-letter code).
/// </summary>
internal static class ObjectTypeIcons
{
  internal static void drawLayer(ObjectLinesLayer layer, ObjectType objectType, DrawingContext dc, string part, Brush? brush)
  {
    if (brush == null) return;
    double size = ObjectLinesLayer.iconSize;
    var badge = new Rect(0.5, 0.5, size - 1.0, size - 1.0);
    switch (part)
    {
      case "Neutral":
        dc.DrawRoundedRectangle(null, new Pen(brush, 1.0), badge, 3.0, 3.0);
        break;
      case "Accent":
        dc.DrawRoundedRectangle(brush, null, badge, 3.0, 3.0);
        break;
      case "Modifier":
        var label = new FormattedText(NodeCardFactory.kindLabel(objectType).Substring(0, 1),
          System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
          new Typeface("Segoe UI"), size * 0.6, brush, VisualTreeHelper.GetDpi(layer).PixelsPerDip);
        dc.DrawText(label, new Point((size - label.Width) / 2.0, (size - label.Height) / 2.0));
        break;
    }
  }
}

/// <summary>
/// The items panel of an object's lines: the rows its layer draws (IDrawnLines.Draws) stand at the
/// height the layer gives them and are drawn by the layer, which lies over the whole panel; every
/// other row is its own container, stacked between them.
/// </summary>
public class ObjectLinesPanel : Panel
{
  readonly ObjectLinesLayer layer = new ObjectLinesLayer();
  readonly List<Rect> slots = new List<Rect>();

  public ObjectLinesPanel()
  {
    AddVisualChild(layer);
    AddLogicalChild(layer);
  }

  /// <summary>The lines' widths or heights may have changed: lay the panel out again.</summary>
  internal void InvalidateLines() => InvalidateMeasure();

  protected override int VisualChildrenCount => base.VisualChildrenCount + 1;

  protected override Visual GetVisualChild(int index) =>
    index == base.VisualChildrenCount ? layer : base.GetVisualChild(index);

  object itemOf(UIElement container)
  {
    object item = ItemsControl.GetItemsOwner(this)?.ItemContainerGenerator.ItemFromContainer(container);
    return item == null || item == DependencyProperty.UnsetValue
      ? (container as FrameworkElement)?.DataContext ?? container
      : item;
  }

  protected override Size MeasureOverride(Size available)
  {
    IDrawnLines drawn = layer;
    var shown = new List<DrawnLine>();
    slots.Clear();
    double top = 0.0, width = 0.0;
    foreach (UIElement child in InternalChildren)
    {
      object item = itemOf(child);
      if (drawn.Draws(item))
      {
        double height = drawn.HeightOf(item);
        width = Math.Max(width, drawn.Prepare(item));
        shown.Add(new DrawnLine(item, top, height));
        // The container keeps its place (selection, focus, automation) but draws nothing of its own.
        child.Measure(new Size(0.0, 0.0));
        slots.Add(new Rect(0.0, top, 0.0, 0.0));
        top += height;
      }
      else
      {
        child.Measure(new Size(available.Width, double.PositiveInfinity));
        slots.Add(new Rect(0.0, top, child.DesiredSize.Width, child.DesiredSize.Height));
        width = Math.Max(width, child.DesiredSize.Width);
        top += child.DesiredSize.Height;
      }
    }
    width = Math.Max(width, drawn.Show(shown));
    layer.Measure(new Size(width, top));
    return new Size(double.IsInfinity(available.Width) ? width : Math.Max(width, 0.0), top);
  }

  protected override Size ArrangeOverride(Size finalSize)
  {
    UIElementCollection children = InternalChildren;
    for (int i = 0; i < children.Count && i < slots.Count; i++)
    {
      Rect slot = slots[i];
      children[i].Arrange(slot.Width > 0.0 ? new Rect(0.0, slot.Top, finalSize.Width, slot.Height) : slot);
    }
    layer.Arrange(new Rect(finalSize));
    return finalSize;
  }
}
