/*
 * Locates things inside the application's WPF windows for a screen capture and measures where they
 * sit. It finds and sizes windows, finds open popups, searches the visual tree for elements,
 * texts, list rows, runs and hyperlinks, and realises automation lines so their rows exist. Most
 * searches are lazy recursive walks that skip invisible branches. capture collapses chosen
 * elements and replaces chosen texts, calls captureLaidOut, then puts every change back in a
 * finally block. Screen rectangles in device pixels are turned into canvas DIPs, text edges are
 * moved so a horizontal cut misses text, and bitmap edges that are not fully opaque are trimmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Vallavan.Prism.Mvvm.Interfaces;

namespace Vallavan.Prism
{
  public static partial class WindowCapture
  {
    /// <summary>
    /// Native visibility of an HWND, read by openPopups apart from WPF's own IsVisible.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
    public static extern bool IsWindowVisible(nint hWnd);

    /// <summary>
    /// An exact case-insensitive title match wins, and the last such window in Windows order is
    /// chosen; otherwise the first window whose title contains the text, ignoring case. For titles
    /// "Main" and "Main - Details", "main" gives "Main" and "det" gives "Main - Details".
    /// </summary>
    public static FSharpOption<Window> tryFindWindow(string titleSubstring)
    {
      var visibleWindows = Application.Current.Windows.Cast<Window>().Where(w => w.IsVisible).ToList();
      var exact = visibleWindows.LastOrDefault(w => string.Equals(w.Title, titleSubstring, StringComparison.OrdinalIgnoreCase));
      if (exact != null)
        return FSharpOption<Window>.Some(exact);
      var partial = visibleWindows.FirstOrDefault(w => w.Title.Contains(titleSubstring, StringComparison.OrdinalIgnoreCase));
      // A null FSharpOption is F# None, so no match gives None.
      return partial == null ? null : FSharpOption<Window>.Some(partial);
    }

    public static void setSize(double width, double height, Window window)
    {
      // A maximized window ignores new bounds on screen, so it is made Normal before sizing.
      window.WindowState = WindowState.Normal;
      window.Width = width;
      window.Height = height;
      var workArea = SystemParameters.WorkArea;
      // Centres the window in the work area. With a 1920x1040 work area at the origin and a
      // 1200x800 size, Left is 360 and Top is 120. A size larger than the work area gets offset 0
      // and is pinned to its top-left.
      window.Left = workArea.Left + Math.Max(0.0, (workArea.Width - width) / 2.0);
      window.Top = workArea.Top + Math.Max(0.0, (workArea.Height - height) / 2.0);
      // Forces layout now, so that later measurements see the new size.
      window.UpdateLayout();
    }

    /// <summary>
    /// Returns the horizontal device scale, for example 1.5 at 144 DPI. Callers use it for both
    /// axes. Gives 1.0 when the visual has no presentation source.
    /// </summary>
    internal static double deviceScaleOf(Visual visual)
    {
      var source = PresentationSource.FromVisual(visual);
      if (source == null)
        return 1.0;
      return source.CompositionTarget.TransformToDevice.M11;
    }

    /// <summary>
    /// All four corners are mapped to the screen and their min/max taken, so the result is the
    /// axis-aligned box in device pixels even under a rotating or flipping transform. PointToScreen
    /// throws for an element that is not connected to a presentation source.
    /// </summary>
    internal static Rect screenRectOf(FrameworkElement element)
    {
      var corners = new[]
      {
        new Point(0.0, 0.0),
        new Point(element.ActualWidth, 0.0),
        new Point(0.0, element.ActualHeight),
        new Point(element.ActualWidth, element.ActualHeight)
      }.Select(point => element.PointToScreen(point)).ToList();
      return new Rect(
        new Point(corners.Min(point => point.X), corners.Min(point => point.Y)),
        new Point(corners.Max(point => point.X), corners.Max(point => point.Y)));
    }

    /// <summary>
    /// Keeps each HwndSource that is undisposed, natively visible and not rooted in a Window, with
    /// a visible root of nonzero width whose screen box meets windowRect. Each is paired with that
    /// box, in the order CurrentSources lists them.
    /// </summary>
    internal static FSharpList<Tuple<FrameworkElement, Rect>> openPopups(Rect windowRect)
    {
      var popups = new List<Tuple<FrameworkElement, Rect>>();
      foreach (var source in PresentationSource.CurrentSources.Cast<PresentationSource>())
      {
        if (source is HwndSource hwnd && !hwnd.IsDisposed && IsWindowVisible(hwnd.Handle))
        {
          // a window, not a popup
          if (hwnd.RootVisual is Window)
            continue;
          if (hwnd.RootVisual is FrameworkElement root && root.IsVisible && root.ActualWidth > 0.0)
          {
            var rect = screenRectOf(root);
            if (rect.IntersectsWith(windowRect))
              popups.Add(Tuple.Create(root, rect));
          }
        }
      }
      return ListModule.OfSeq(popups);
    }

    /// <summary>
    /// Id forms: "text:" matches a TextBlock whose full text contains the rest, ordinal and
    /// case-sensitive, so "text:Save" finds "Save all". "text=" needs the trimmed text to equal the
    /// rest. "type:" compares the runtime type's short name. Any other id must equal the automation
    /// id or the Name.
    /// </summary>
    internal static IEnumerable<FrameworkElement> findElements(FSharpList<FrameworkElement> roots, string id)
    {
      Func<FrameworkElement, bool> matches;
      if (id.StartsWith("text:", StringComparison.Ordinal))
        matches = textMatches(text => text.Contains(id.Substring(5), StringComparison.Ordinal));
      else if (id.StartsWith("text=", StringComparison.Ordinal))
        matches = textMatches(text => string.Equals(text.Trim(), id.Substring(5)));
      else if (id.StartsWith("type:", StringComparison.Ordinal))
        matches = element => string.Equals(element.GetType().Name, id.Substring(5));
      else
        matches = element =>
          string.Equals(AutomationProperties.GetAutomationId(element), id)
          || string.Equals(element.Name, id);
      // Lazy: the search runs again each time the result is enumerated. Through
      // matchingDescendants, invisible branches are skipped and a match's own subtree is not
      // searched.
      return roots.SelectMany(root => matchingDescendants(matches, root));
    }

    /// The distinct, non-empty text of every visible TextBlock.
    public static FSharpList<string> visibleTexts(FSharpList<FrameworkElement> roots)
    {
      return ListModule.OfSeq(
        findElements(roots, "type:TextBlock")
          .Select(element =>
          {
            // The text comes from a TextRange over the whole content, so text held in inlines is
            // included. Blanks are dropped and duplicates removed, keeping the first order.
            var block = (TextBlock)element;
            return new TextRange(block.ContentStart, block.ContentEnd).Text.Trim();
          })
          .Where(text => !string.IsNullOrEmpty(text))
          .Distinct());
    }

    /// Realises the automation lines of an element and of its visible descendants.
    internal static void realizeLines(DependencyObject visual)
    {
      // A hidden element stops the walk for its whole subtree.
      if (visual is FrameworkElement element && !element.IsVisible)
        return;
      // The first IAutomationLines on a branch is realised and its descendants are left alone.
      if (visual is IAutomationLines lines)
      {
        lines.RealizeAutomationLines();
        return;
      }
      int count = VisualTreeHelper.GetChildrenCount(visual);
      for (int i = 0; i < count; i++)
        realizeLines(VisualTreeHelper.GetChild(visual, i));
    }

    /// <summary>
    /// Depth-first in child order, the visual itself first; returns the first IAutomationLines or
    /// None. Unlike realizeLines it ignores visibility.
    /// </summary>
    internal static FSharpOption<IAutomationLines> tryFindLines(DependencyObject visual)
    {
      if (visual is IAutomationLines lines)
        return FSharpOption<IAutomationLines>.Some(lines);
      int count = VisualTreeHelper.GetChildrenCount(visual);
      for (int i = 0; i < count; i++)
      {
        var found = tryFindLines(VisualTreeHelper.GetChild(visual, i));
        if (found != null)
          return found;
      }
      return null;
    }

    /// <summary>
    /// Yields the outermost IAutomationLines on each branch, in depth-first order, without looking
    /// inside one once found and without any visibility check.
    /// </summary>
    internal static IEnumerable<IAutomationLines> allLines(DependencyObject visual)
    {
      if (visual is IAutomationLines lines)
      {
        yield return lines;
        yield break;
      }
      int count = VisualTreeHelper.GetChildrenCount(visual);
      for (int i = 0; i < count; i++)
        foreach (var found in allLines(VisualTreeHelper.GetChild(visual, i)))
          yield return found;
    }

    /// The stand-in a line has inside this element, once the line has been realised.
    public static FSharpOption<FrameworkElement> standInOf(FrameworkElement list, object item)
    {
      // Each lines object is realised before its LineElements are read, so lines later in the tree
      // stay unrealised once a match is found.
      foreach (var lines in allLines(list))
      {
        lines.RealizeAutomationLines();
        // Reference equality: an equal but distinct data object does not match.
        var line = lines.LineElements.FirstOrDefault(candidate => ReferenceEquals(candidate.DataContext, item));
        if (line != null)
          return FSharpOption<FrameworkElement>.Some(line);
      }
      return null;
    }

    /// The element showing a selector's selected item: its container, or the line standing for
    /// the item where the container holds automation lines.
    internal static FSharpOption<FrameworkElement> trySelectedRow(FrameworkElement list)
    {
      // Without a Selector or a selection the result is None.
      if (list is Selector selector && selector.SelectedItem != null)
      {
        var container = selector.ItemContainerGenerator.ContainerFromItem(selector.SelectedItem);
        if (container is FrameworkElement element)
        {
          if (!element.IsVisible)
            return null;
          var lines = tryFindLines(element);
          if (lines == null)
            return FSharpOption<FrameworkElement>.Some(element);
          // The lines are realised before SelectedLineElement is read; if that is null, the
          // container itself is used.
          lines.Value.RealizeAutomationLines();
          var line = lines.Value.SelectedLineElement;
          return FSharpOption<FrameworkElement>.Some(line ?? element);
        }
        if (container == null)
          return standInOf(list, selector.SelectedItem);
        return null;
      }
      return null;
    }

    internal static IEnumerable<TextBlock> visibleTextBlocks(DependencyObject visual)
    {
      if (visual is FrameworkElement element && !element.IsVisible)
        yield break;
      // A zero-height block is not yielded, but its children are still walked.
      if (visual is TextBlock block && block.ActualHeight > 0.0)
        yield return block;
      int count = VisualTreeHelper.GetChildrenCount(visual);
      for (int i = 0; i < count; i++)
        foreach (var found in visibleTextBlocks(VisualTreeHelper.GetChild(visual, i)))
          yield return found;
    }

    internal static IEnumerable<Tuple<FrameworkElement, string>> shownTexts(DependencyObject visual)
    {
      if (visual is FrameworkElement element && !element.IsVisible)
        yield break;
      // A text box yields its Text once and ends the walk there, so nothing in its template is
      // reported. A zero-height box yields nothing.
      if (visual is TextBox box)
      {
        if (box.ActualHeight > 0.0)
          yield return Tuple.Create((FrameworkElement)box, box.Text);
        yield break;
      }
      if (visual is TextBlock block && block.ActualHeight > 0.0)
        yield return Tuple.Create((FrameworkElement)block, new TextRange(block.ContentStart, block.ContentEnd).Text);
      int count = VisualTreeHelper.GetChildrenCount(visual);
      for (int i = 0; i < count; i++)
        foreach (var found in shownTexts(VisualTreeHelper.GetChild(visual, i)))
          yield return found;
    }

    /// Every visible ListBoxItem / DataGridRow, in the order the tree walk visits them.
    internal static IEnumerable<FrameworkElement> visibleRows(DependencyObject visual)
    {
      if (visual is FrameworkElement element && !element.IsVisible)
        yield break;
      // A yielded row is still walked into, so rows nested inside it follow their parent.
      if (visual is ListBoxItem item && item.ActualHeight > 0.0)
        yield return item;
      else if (visual is DataGridRow row && row.ActualHeight > 0.0)
        yield return row;
      int count = VisualTreeHelper.GetChildrenCount(visual);
      for (int i = 0; i < count; i++)
        foreach (var found in visibleRows(VisualTreeHelper.GetChild(visual, i)))
          yield return found;
    }

    /// Every inline element, hyperlinks inside spans included.
    internal static IEnumerable<Inline> allInlines(InlineCollection items)
    {
      foreach (var item in items)
      {
        // Pre-order: a Span, and so a Hyperlink or Bold, comes before its own inlines.
        yield return item;
        if (item is Span span)
          foreach (var inner in allInlines(span.Inlines))
            yield return inner;
      }
    }

    /// The Run and Hyperlink elements whose text contains `text`, each with the TextBlock holding it.
    public static IEnumerable<Tuple<TextBlock, Inline>> findInlines(FSharpList<FrameworkElement> roots, string text)
    {
      // Containment is ordinal and case-sensitive on each inline's own text. A Hyperlink and a Run
      // inside it can both match, with the Hyperlink first.
      return roots
        .SelectMany(root => visibleTextBlocks(root))
        .SelectMany(block => allInlines(block.Inlines)
          .Where(item =>
            (item is Run || item is Hyperlink)
            && new TextRange(item.ContentStart, item.ContentEnd).Text.Contains(text, StringComparison.Ordinal))
          .Select(item => Tuple.Create(block, item)));
    }

    /// The Hyperlink elements with that automation id, each with the TextBlock holding it.
    internal static IEnumerable<Tuple<TextBlock, Inline>> findHyperlinks(FSharpList<FrameworkElement> roots, string id)
    {
      // Only hyperlinks inside visible TextBlocks of nonzero height are found, by exact automation
      // id.
      return roots
        .SelectMany(root => visibleTextBlocks(root))
        .SelectMany(block => allInlines(block.Inlines)
          .Where(item => item is Hyperlink && string.Equals(AutomationProperties.GetAutomationId(item), id))
          .Select(item => Tuple.Create(block, item)));
    }

    /// The screen rectangle of a Run or Hyperlink. WPF has no rectangle for one, so it is the union
    /// of those of its first and last character, scaled to the device of its TextBlock.
    public static Rect inlineScreenRect(TextBlock block, Inline item)
    {
      // ContentStart forward is the first character and ContentEnd backward the last; both
      // rectangles are in the block's local DIPs.
      var local = Rect.Union(item.ContentStart.GetCharacterRect(LogicalDirection.Forward), item.ContentEnd.GetCharacterRect(LogicalDirection.Backward));
      var scale = deviceScaleOf(block);
      // PointToScreen already gives device pixels for the corner, but the size is still in DIPs,
      // so it is scaled. A width of 40 at scale 1.5 becomes 60 pixels.
      return new Rect(block.PointToScreen(local.TopLeft), new Size(local.Width * scale, local.Height * scale));
    }

    /// Runs a capture with elements collapsed and texts replaced, restoring everything afterwards.
    public static WindowCaptureResult capture(WindowCaptureOptions options, Window window)
    {
      var windowRoots = FSharpList<FrameworkElement>.Cons(window, FSharpList<FrameworkElement>.Empty);
      // Each id's matches are materialised before Distinct, and every element's current Visibility
      // is kept for restoring.
      var hidden = options.HideElements
        .SelectMany(id => findElements(windowRoots, id).ToList())
        .Distinct()
        .Select(element => Tuple.Create(element, element.Visibility))
        .ToList();
      // Each entry is (target, property, old text, new text). The old text is read before anything
      // changes, so a duplicate id still restores the original.
      var setterBindings = new List<Tuple<DependencyObject, DependencyProperty, string, string>>();
      foreach (var setter in options.SetterBindings)
      {
        var id = setter.Item1;
        var text = setter.Item2;
        // An id that finds nothing is skipped. The throw below comes before any change is applied,
        // so nothing needs restoring then.
        var found = tryFindElement(windowRoots, id);
        if (found == null)
          continue;
        switch (found.Value)
        {
          case TextBlock block:
            setterBindings.Add(Tuple.Create((DependencyObject)block, TextBlock.TextProperty, block.Text, text));
            break;
          case TextBox box:
            setterBindings.Add(Tuple.Create((DependencyObject)box, TextBox.TextProperty, box.Text, text));
            break;
          default:
            throw new Exception($"'{id}' is neither a text block nor a text box, so its text cannot be replaced");
        }
      }
      // A text box's binding is cleared while its text is replaced, and set again afterwards.
      var bindings = setterBindings
        .Select(setter => Tuple.Create(setter.Item1, setter.Item2, BindingOperations.GetBindingBase(setter.Item1, setter.Item2)))
        .Where(binding => binding.Item3 != null && binding.Item1 is TextBox)
        .ToList();
      // Order of changes: collapse, clear text box bindings, set the texts, then capture.
      try
      {
        foreach (var element in hidden)
          element.Item1.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Collapsed);
        foreach (var binding in bindings)
          BindingOperations.ClearBinding(binding.Item1, binding.Item2);
        foreach (var setter in setterBindings)
          setter.Item1.SetCurrentValue(setter.Item2, setter.Item4);
        return captureLaidOut(options, window);
      }
      finally
      {
        foreach (var setter in setterBindings)
          setter.Item1.SetCurrentValue(setter.Item2, setter.Item3);
        foreach (var binding in bindings)
          BindingOperations.SetBinding(binding.Item1, binding.Item2, binding.Item3);
        foreach (var element in hidden)
          element.Item1.SetCurrentValue(UIElement.VisibilityProperty, element.Item2);
      }
    }

    /// The ScrollContentPresenters above an element, nearest first.
    internal static FSharpList<FrameworkElement> scrollContentPresenters(DependencyObject visual)
    {
      // Nearest presenter first, then those above it, found by recursing from each presenter;
      // empty when there is none.
      var parent = VisualTreeHelper.GetParent(visual);
      while (parent != null)
      {
        if (parent is ScrollContentPresenter presenter)
          return FSharpList<FrameworkElement>.Cons(presenter, scrollContentPresenters(presenter));
        parent = VisualTreeHelper.GetParent(parent);
      }
      return FSharpList<FrameworkElement>.Empty;
    }

    internal static Func<FrameworkElement, bool> textMatches(Func<string, bool> test)
    {
      // Anything other than a TextBlock never matches.
      return element => element is TextBlock block && test(new TextRange(block.ContentStart, block.ContentEnd).Text);
    }

    /// The visible elements that match, searched from `visual` down; a match's own descendants are not searched.
    internal static IEnumerable<FrameworkElement> matchingDescendants(Func<FrameworkElement, bool> matches, DependencyObject visual)
    {
      // Visuals that are not FrameworkElements are never tested, but they are walked through.
      if (visual is FrameworkElement element)
      {
        if (!element.IsVisible)
          yield break;
        if (matches(element))
        {
          yield return element;
          yield break;
        }
      }
      int count = VisualTreeHelper.GetChildrenCount(visual);
      for (int i = 0; i < count; i++)
        foreach (var found in matchingDescendants(matches, VisualTreeHelper.GetChild(visual, i)))
          yield return found;
    }

    /// Whether a rectangle is cut by the horizontal line at `edge`.
    internal static Func<Rect, bool> straddles(double edge)
    {
      // The 0.5 margin ignores slight overlaps. At edge 100 a rect from 99.6 to 120 is not cut,
      // but one from 99 to 120 is.
      return rect => rect.Top < edge - 0.5 && rect.Bottom > edge + 0.5;
    }

    /// The edge moved up until it cuts none of the texts.
    internal static double edgeClearAbove(FSharpList<Rect> texts, double edge)
    {
      // A new edge can cut a taller text, so the loop repeats. For texts 90–110 and 80–95, edge
      // 100 moves to 90, then to 80. Each step moves the edge up by more than 0.5.
      while (true)
      {
        var cut = texts.Where(straddles(edge)).ToList();
        if (cut.Count == 0)
          return edge;
        edge = cut.Min(rect => rect.Top);
      }
    }

    /// The edge moved down until it cuts none of the texts.
    internal static double edgeClearBelow(FSharpList<Rect> texts, double edge)
    {
      // Mirror of edgeClearAbove. For texts 90–110 and 105–130, edge 100 moves to 110, then to
      // 130.
      while (true)
      {
        var cut = texts.Where(straddles(edge)).ToList();
        if (cut.Count == 0)
          return edge;
        edge = cut.Max(rect => rect.Bottom);
      }
    }

    internal static Rect screenToCanvasDip(double deviceScale, Rect canvas, Rect screenRect)
    {
      // Moves the origin to the canvas and divides by the scale. At scale 1.25 with canvas X 100,
      // a rect at X 350 that is 50 wide becomes X 200 and 40 wide.
      return new Rect((screenRect.X - canvas.X) / deviceScale, (screenRect.Y - canvas.Y) / deviceScale, screenRect.Width / deviceScale, screenRect.Height / deviceScale);
    }

    internal static bool popupHolds(string id, FSharpList<Tuple<FrameworkElement, Rect>> list)
    {
      // True when tryFindElement finds the id under any popup's root.
      return list.Any(popup => tryFindElement(FSharpList<FrameworkElement>.Cons(popup.Item1, FSharpList<FrameworkElement>.Empty), id) != null);
    }

    /// Whether every alpha byte from `i` on is fully opaque.
    internal static bool allOpaque(Tuple<int, byte>[] array, int len, int i)
    {
      for (; i < len; i++)
      {
        // Items are (byte index, value); index mod 4 equal to 3 is the alpha byte of a 4-byte BGRA
        // pixel.
        if (array[i].Item1 % 4 == 3 && array[i].Item2 != 255)
          return false;
      }
      return true;
    }

    internal static bool isOpaqueStrip(RenderTargetBitmap full, Int32Rect strip)
    {
      var pixels = new byte[strip.Width * strip.Height * 4];
      // Stride is 4 bytes per pixel. The strip must lie inside the bitmap, or CopyPixels throws.
      full.CopyPixels(strip, pixels, strip.Width * 4, 0);
      var indexed = pixels.Select((value, index) => Tuple.Create(index, value)).ToArray();
      return allOpaque(indexed, indexed.Length, 0);
    }

    /// The canvas without up to two not fully opaque columns at its right and rows at its bottom.
    internal static Int32Rect opaqueRegion(Int32Rect canvasPixels, RenderTargetBitmap full)
    {
      int width = canvasPixels.Width;
      int height = canvasPixels.Height;
      // At most two columns go and at least one stays; columns are checked right to left over the
      // full height. Sizes come from canvasPixels, but strips are read from the bitmap's origin.
      while (width > canvasPixels.Width - 3 && width > 1 && !isOpaqueStrip(full, new Int32Rect(width - 1, 0, 1, height)))
        width--;
      // Rows use the already narrowed width, so trimmed columns cannot make a row fail.
      while (height > canvasPixels.Height - 3 && height > 1 && !isOpaqueStrip(full, new Int32Rect(0, height - 1, width, 1)))
        height--;
      return new Int32Rect(0, 0, width, height);
    }

    internal static IEnumerable<Rect> runRects(double deviceScale, Rect canvas, FSharpList<FrameworkElement> roots, string text)
    {
      return findInlines(roots, text).Select(found => screenToCanvasDip(deviceScale, canvas, inlineScreenRect(found.Item1, found.Item2)));
    }

    internal static IEnumerable<Rect> occurrenceRects(FSharpFunc<Rect, Rect> toCanvasDip, FSharpList<FrameworkElement> roots, string id)
    {
      // Element rects come first, then hyperlinks with the same id. Cache makes repeat enumeration
      // reuse results rather than walk the tree again.
      return SeqModule.Cache(
        findElements(roots, id)
          .Select(element => shownScreenRectOf(element))
          .Where(rect => !rect.IsEmpty)
          .Concat(findHyperlinks(roots, id).Select(found => inlineScreenRect(found.Item1, found.Item2)))
          .Select(rect => toCanvasDip.Invoke(rect)));
    }

    /// The canvas rectangle of an id - `run:` text, a `node:` caption or an element - preferring one
    /// inside the region; `id#n` takes the n-th occurrence.
    internal static FSharpOption<Rect> tryFindRect(double deviceScale, Rect canvas, FSharpFunc<Rect, Rect> toCanvasDip, FSharpList<FrameworkElement> roots, Rect regionDip, string id)
    {
      IEnumerable<Rect> rects;
      // Greedy: "a#1#2" has base "a#1" and occurrence 2.
      var numbered = Regex.Match(id, "^(.+)#(\\d+)$");
      var baseId = numbered.Success ? numbered.Groups[1].Value : id;
      if (baseId.StartsWith("run:", StringComparison.Ordinal))
      {
        // Cached because rects may be enumerated twice below.
        rects = SeqModule.Cache(runRects(deviceScale, canvas, roots, baseId.Substring(4)));
      }
      else if (baseId.StartsWith("node:", StringComparison.Ordinal))
      {
        var cards = graphNodeCards(roots, baseId.Substring(5));
        rects = SeqModule.Cache(
          cards
            .Select(card => shownScreenRectOf(card))
            .Where(rect => !rect.IsEmpty)
            .Select(rect => toCanvasDip.Invoke(rect)));
      }
      else
      {
        rects = occurrenceRects(toCanvasDip, roots, baseId);
      }
      if (numbered.Success)
      {
        // "#2" becomes the zero-based index 1.
        int index = int.Parse(numbered.Groups[2].Value) - 1;
        var occurrences = rects;
        // The n-th occurrence inside the region; a null (None) result falls back to the n-th
        // overall.
        return SeqModule.TryItem(index, occurrences.Where(rect => rect.IntersectsWith(regionDip)))
          ?? SeqModule.TryItem(index, occurrences);
      }
      // Without a number, the first rect inside the region, else the first overall, else None.
      foreach (var rect in rects)
      {
        if (rect.IntersectsWith(regionDip))
          return FSharpOption<Rect>.Some(rect);
      }
      return SeqModule.TryHead(rects);
    }
  }
}
