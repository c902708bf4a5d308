/*
 * Turns an element of a WPF text tree into what a drawing layer needs. Font values are resolved by
 * walking logical parents, and the FormattedText built from them is used for measuring. The
 * PieceOffer carries a tooltip, a cursor, a click action and a context menu, each taken as the
 * nearest non-null value in the list that lineage returns. The click action replays mouse-up and
 * hyperlink events along that same list.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    internal static partial class Pieces
    {
        /// <summary>屬性係預設或者繼承嚟嗰陣向邏輯父查（樹根改用 layer 的值）。</summary>
        internal static object resolve(FrameworkElement layer, DependencyObject d, DependencyProperty property)
        {
            // Climbs while the value is only inherited or default. For example, a Run whose
            // FontSize comes from its Paragraph returns the Paragraph's value, and reaching a null
            // logical parent returns the layer's value instead.
            for (; ; )
            {
                switch (DependencyPropertyHelper.GetValueSource(d, property).BaseValueSource)
                {
                    case BaseValueSource.Inherited:
                    case BaseValueSource.Default:
                        var parent = LogicalTreeHelper.GetParent(d);
                        if (parent == null) return layer.GetValue(property);
                        d = parent;
                        break;
                    default:
                        return d.GetValue(property);
                }
            }
        }

        /// <summary>翻成 FormattedText 畀塊量度。</summary>
        internal static FormattedText text(FrameworkElement layer, DependencyObject source, string content)
        {
            var t = new Typeface((FontFamily)resolve(layer, source, TextElement.FontFamilyProperty), (FontStyle)resolve(layer, source, TextElement.FontStyleProperty), (FontWeight)resolve(layer, source, TextElement.FontWeightProperty), (FontStretch)resolve(layer, source, TextElement.FontStretchProperty));
            // Uses the current UI culture, left-to-right flow, and the layer's formatting mode and
            // DPI scale, so that measurements follow the layer's rendering settings.
            var ft = new FormattedText(content, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, t, (double)resolve(layer, source, TextElement.FontSizeProperty), (Brush)resolve(layer, source, TextElement.ForegroundProperty), null, TextOptions.GetTextFormattingMode(layer), VisualTreeHelper.GetDpi(layer).PixelsPerDip);
            // 裝飾係該個 inline 自己嘅屬性，唔向父查。
            if (source is Inline i && i.TextDecorations != null && i.TextDecorations.Count > 0)
                ft.SetTextDecorations(i.TextDecorations);
            return ft;
        }

        /// <summary>元素自己嘅懸停說明。</summary>
        internal static object toolTipOf(DependencyObject d)
        {
            switch (d)
            {
                // Only framework elements and framework content elements carry these values. Any
                // other object yields null, which firstSome treats as absent and moves on.
                case FrameworkContentElement fce: return fce.ToolTip;
                case FrameworkElement fe: return fe.ToolTip;
                default: return null;
            }
        }

        internal static Cursor cursorOf(DependencyObject d)
        {
            switch (d)
            {
                case FrameworkContentElement fce: return fce.Cursor;
                case FrameworkElement fe: return fe.Cursor;
                default: return null;
            }
        }

        internal static ContextMenu menuOf(DependencyObject d)
        {
            switch (d)
            {
                case FrameworkContentElement fce: return fce.ContextMenu;
                case FrameworkElement fe: return fe.ContextMenu;
                default: return null;
            }
        }

        internal static void click(FSharpList<DependencyObject> chain)
        {
            while (!chain.IsEmpty)
            {
                // Elements that are not input elements are skipped, and a Hyperlink passes both
                // checks, so it receives the mouse-up event as well as Click.
                var head = chain.Head;
                // 逐個（自身→祖先）人手射 MouseLeftButtonUp。
                if (head is IInputElement ii)
                    ii.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left) { RoutedEvent = UIElement.MouseLeftButtonUpEvent });

                if (head is Hyperlink link)
                {
                    // Hyperlink 嘅 Click 同 Command 要人手射。
                    link.RaiseEvent(new RoutedEventArgs(Hyperlink.ClickEvent, link));
                    var cmd = link.Command;
                    // The command runs only when CanExecute accepts the parameter, and only after
                    // Click has been raised.
                    if (cmd != null && cmd.CanExecute(link.CommandParameter)) cmd.Execute(link.CommandParameter);
                }

                chain = chain.Tail;
            }
        }

        /// <summary>由自身同祖先揀最近嘅說明、指標同選單。</summary>
        internal static PieceOffer offerOf(DependencyObject d)
        {
            // The list is computed once and shared by the three lookups and by the click closure,
            // which walks it again each time it is invoked.
            var chain = lineage(d);
            object tip = firstSome(toolTipOf, chain);
            Cursor cur = firstSome(cursorOf, chain);
            // A click action is offered even when nothing in the chain reacts to clicks.
            var click = FSharpValueOption<FSharpFunc<Unit, Unit>>.NewValueSome(FSharpFunc<Unit, Unit>.FromConverter(_ => { Pieces.click(chain); return null; }));
            ContextMenu found = firstSome(menuOf, chain);
            // ValueNone tells the caller there is no menu to open, and the closure returns the
            // same menu instance on every call.
            var menu = found != null
                ? FSharpValueOption<FSharpFunc<Unit, ContextMenu>>.NewValueSome(FSharpFunc<Unit, ContextMenu>.FromConverter(_ => found))
                : FSharpValueOption<FSharpFunc<Unit, ContextMenu>>.ValueNone;
            return new PieceOffer(tip, cur, click, menu);
        }

        /// <summary>由近至遠（自身→祖先）首個揀出嚟就收。</summary>
        static T firstSome<T>(Func<DependencyObject, T> chooser, FSharpList<DependencyObject> list) where T : class
        {
            // An empty list, or one where every choice is null, gives null.
            for (; !list.IsEmpty; list = list.Tail)
            {
                var hit = chooser(list.Head);
                if (hit != null) return hit;
            }
            return null;
        }
    }
}
