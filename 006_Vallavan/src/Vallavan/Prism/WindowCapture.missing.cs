using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Vallavan.Prism.Mvvm.Interfaces;

namespace Vallavan.Prism
{
  // The element lookups and the capture itself that WindowCapture.cs and the automation commands
  // use: a window's roots (itself and its open popups), an element by id, the part of an element
  // that is shown, and the picture of the window cropped and saved as PNG.
  public static partial class WindowCapture
  {
    /// The window and the popups open over it.
    public static FSharpList<FrameworkElement> rootsOf(Window window)
    {
      var popups = openPopups(screenRectOf(window)).Select(popup => popup.Item1);
      return FSharpList<FrameworkElement>.Cons(window, ListModule.OfSeq(popups));
    }

    /// The first visible element with that id (see findElements) under the roots.
    public static FSharpOption<FrameworkElement> tryFindElement(IEnumerable<FrameworkElement> roots, string id)
    {
      var found = findElements(ListModule.OfSeq(roots), id).FirstOrDefault();
      return found == null ? null : FSharpOption<FrameworkElement>.Some(found);
    }

    /// The stand-in of the n-th line (from 0) of a row that draws its lines itself.
    public static FSharpOption<FrameworkElement> lineOfRow(FrameworkElement row, int line)
    {
      foreach (var lines in allLines(row))
      {
        lines.RealizeAutomationLines();
        var element = lines.LineElements.ElementAtOrDefault(line);
        if (element != null)
          return FSharpOption<FrameworkElement>.Some(element);
      }
      return null;
    }

    /// The screen rectangle of the part of an element that is shown: clipped by the scroll
    /// viewers it is in; empty when it is hidden or scrolled out of sight.
    internal static Rect shownScreenRectOf(FrameworkElement element)
    {
      if (!element.IsVisible || PresentationSource.FromVisual(element) == null)
        return Rect.Empty;
      var rect = screenRectOf(element);
      foreach (var presenter in scrollContentPresenters(element))
        rect.Intersect(screenRectOf(presenter));
      return rect;
    }

    /// The cards of a graph whose caption is the text: the card (the outermost border) around each
    /// text block showing exactly that text.
    internal static IEnumerable<FrameworkElement> graphNodeCards(FSharpList<FrameworkElement> roots, string caption)
    {
      foreach (var text in findElements(roots, "text=" + caption))
      {
        FrameworkElement card = null;
        for (var parent = VisualTreeHelper.GetParent(text); parent != null; parent = VisualTreeHelper.GetParent(parent))
        {
          if (parent is Border border)
            card = border;
          else if (card != null && parent is Panel)
            break;
        }
        if (card != null)
          yield return card;
      }
    }

    /// Draws the window (and the popups over it when asked), crops the picture to the element the
    /// options name, saves it as PNG and tells where the anchors ended up.
    internal static WindowCaptureResult captureLaidOut(WindowCaptureOptions options, Window window)
    {
      window.UpdateLayout();
      var deviceScale = deviceScaleOf(window);
      var windowRect = screenRectOf(window);
      var popups = options.IncludePopups ? openPopups(windowRect) : FSharpList<Tuple<FrameworkElement, Rect>>.Empty;
      var roots = FSharpList<FrameworkElement>.Cons(window, ListModule.OfSeq(popups.Select(popup => popup.Item1)));
      var canvas = windowRect;
      foreach (var popup in popups)
        canvas.Union(popup.Item2);
      var toCanvasDip = FuncConvert.FromFunc<Rect, Rect>(rect => screenToCanvasDip(deviceScale, canvas, rect));
      var canvasDip = new Rect(0.0, 0.0, canvas.Width / deviceScale, canvas.Height / deviceScale);

      // The picture: the window and each popup drawn where they are on screen.
      int pixelWidth = Math.Max(1, (int)Math.Ceiling(canvas.Width));
      int pixelHeight = Math.Max(1, (int)Math.Ceiling(canvas.Height));
      var full = new RenderTargetBitmap(pixelWidth, pixelHeight, 96.0 * deviceScale, 96.0 * deviceScale, PixelFormats.Pbgra32);
      var drawing = new DrawingVisual();
      using (var dc = drawing.RenderOpen())
      {
        foreach (var root in roots)
        {
          var at = toCanvasDip.Invoke(screenRectOf(root));
          dc.DrawRectangle(new VisualBrush(root), null, at);
        }
      }
      full.Render(drawing);

      // The region: the element named by Crop (or the selected row of CropFromSelectedIn), with
      // the margin, the offsets and sizes given; the whole picture without one.
      var region = canvasDip;
      FSharpOption<Rect> target = null;
      if (options.CropFromSelectedIn != null)
      {
        var list = tryFindElement(roots, options.CropFromSelectedIn.Value);
        var row = list == null ? null : trySelectedRow(list.Value);
        if (row != null)
          target = FSharpOption<Rect>.Some(toCanvasDip.Invoke(shownScreenRectOf(row.Value)));
      }
      else if (options.Crop != null)
      {
        target = tryFindRect(deviceScale, canvas, toCanvasDip, roots, canvasDip, options.Crop.Value);
      }
      if (target != null)
      {
        region = target.Value;
        if (options.CropWithPopups)
          foreach (var popup in popups)
            region.Union(toCanvasDip.Invoke(popup.Item2));
        if (!options.CropCutOut)
          region.Inflate(options.CropMargin, options.CropMargin);
        region = new Rect(region.X + options.CropOffsetLeft, region.Y + options.CropOffsetTop,
          options.CropWidth != null ? options.CropWidth.Value : region.Width,
          options.CropHeight != null ? options.CropHeight.Value : region.Height);
        if (options.WholeText)
        {
          // The top and bottom edges move out until they cut no text in half.
          var texts = ListModule.OfSeq(roots.SelectMany(root => shownTexts(root)).Select(text => toCanvasDip.Invoke(shownScreenRectOf(text.Item1))).Where(rect => !rect.IsEmpty));
          var top = edgeClearAbove(texts, region.Top);
          var bottom = edgeClearBelow(texts, region.Bottom);
          region = new Rect(region.X, top, region.Width, Math.Max(0.0, bottom - top));
        }
        region.Intersect(canvasDip);
        if (region.IsEmpty)
          region = canvasDip;
      }
      var pixels = new Int32Rect((int)Math.Floor(region.X * deviceScale), (int)Math.Floor(region.Y * deviceScale),
        Math.Max(1, Math.Min(pixelWidth - (int)Math.Floor(region.X * deviceScale), (int)Math.Ceiling(region.Width * deviceScale))),
        Math.Max(1, Math.Min(pixelHeight - (int)Math.Floor(region.Y * deviceScale), (int)Math.Ceiling(region.Height * deviceScale))));
      var opaque = opaqueRegion(new Int32Rect(0, 0, pixelWidth, pixelHeight), full);
      pixels = new Int32Rect(pixels.X, pixels.Y, Math.Max(1, Math.Min(pixels.Width, opaque.Width - pixels.X)), Math.Max(1, Math.Min(pixels.Height, opaque.Height - pixels.Y)));

      // The picture at the scale asked for (1 = as on screen), saved as PNG.
      BitmapSource picture = new CroppedBitmap(full, pixels);
      var scale = options.Scale > 0.0 ? options.Scale : 1.0;
      if (scale != 1.0)
        picture = new TransformedBitmap(picture, new ScaleTransform(scale, scale));
      var encoder = new PngBitmapEncoder();
      encoder.Frames.Add(BitmapFrame.Create(picture));
      var directory = Path.GetDirectoryName(Path.GetFullPath(options.File));
      if (!string.IsNullOrEmpty(directory))
        Directory.CreateDirectory(directory);
      using (var stream = File.Create(options.File))
        encoder.Save(stream);

      // The anchors, in the saved picture's pixels.
      var croppedDip = new Rect(pixels.X / deviceScale, pixels.Y / deviceScale, pixels.Width / deviceScale, pixels.Height / deviceScale);
      var anchors = new List<Tuple<string, Rect>>();
      var missing = new List<string>();
      foreach (var id in options.Anchors)
      {
        var rect = tryFindRect(deviceScale, canvas, toCanvasDip, roots, croppedDip, id);
        if (rect == null)
        {
          missing.Add(id);
          continue;
        }
        var r = rect.Value;
        anchors.Add(Tuple.Create(id, new Rect((r.X - croppedDip.X) * deviceScale * scale, (r.Y - croppedDip.Y) * deviceScale * scale, r.Width * deviceScale * scale, r.Height * deviceScale * scale)));
      }
      return new WindowCaptureResult(options.File, picture.PixelWidth, picture.PixelHeight, scale, deviceScale,
        canvas.X + pixels.X, canvas.Y + pixels.Y, window.Title, popups.Length,
        ListModule.OfSeq(anchors), ListModule.OfSeq(missing), visibleTexts(roots));
    }
  }
}
