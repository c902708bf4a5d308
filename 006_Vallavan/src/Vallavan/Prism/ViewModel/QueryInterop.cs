/*
 * Exposes each drawn line of a CodeChunkView to UI Automation as its own peer, and defines what a
 * drawn piece of code can show and offer. The view's peer builds one line peer per entry in
 * owner.DrawnLines, and each line peer converts that line's bounds from the owner's coordinates to
 * screen coordinates. A piece's shape is formatted text, an ObjectType icon or a hosted UIElement,
 * and PieceOffer bundles its tool tip, cursor and optional F# click and menu callbacks.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    internal partial class CodeLineAutomationPeer
        (CodeChunkView owner, string text, Rect bounds) : AutomationPeer
    {
        internal string text = text;
        internal CodeChunkView owner = owner;
        internal Rect bounds = bounds;
        /// <summary>
        /// The point sits one unit inside the left edge, halfway down the line, so it falls within
        /// the line's text.
        /// </summary>
        protected override Point GetClickablePointCore() =>
            owner.PointToScreen(new Point(bounds.X + 1, bounds.Y + bounds.Height / 2));

        protected override Rect GetBoundingRectangleCore()
        {
            // PointToScreen throws when the visual has no PresentationSource, so a detached view
            // reports an empty rectangle.
            var source = PresentationSource.FromVisual(owner);
            if (source is null)
                return Rect.Empty;
            return new Rect(owner.PointToScreen(bounds.TopLeft), owner.PointToScreen(bounds.BottomRight));
        }
    }
    public partial class CodeChunkViewAutomationPeer : FrameworkElementAutomationPeer
    {
        internal CodeChunkView owner;
        protected override List<AutomationPeer> GetChildrenCore()
        {
            var peers = new List<AutomationPeer> { };
            // Fresh peers are built on every request, so they follow the currently drawn lines.
            foreach (var line in owner.DrawnLines)
            {
                var (text, bounds) = line;
                peers.Add(new CodeLineAutomationPeer(owner, text, bounds));
            }
            return peers;
        }
    }
    internal abstract partial class PieceShape
    {
        internal class Text(FormattedText item) : PieceShape
        {
            internal FormattedText Item { get => item; }
        }
        internal class Icon(ObjectType item) : PieceShape
        {
            internal ObjectType Item { get => item; }
        }
        internal partial class Hosted(UIElement item) : PieceShape
        {
            internal UIElement Item { get => item; }
        }
    }
    internal sealed class PieceOffer
    {
        internal object toolTip;
        internal Cursor cursor;
        /// <summary>
        /// ValueNone here means the piece has no click action.
        /// </summary>
        internal FSharpValueOption<FSharpFunc<Unit, Unit>> click;
        internal FSharpValueOption<FSharpFunc<Unit, ContextMenu>> menu;
        internal PieceOffer(object toolTip, Cursor cursor,
            FSharpValueOption<FSharpFunc<Unit, Unit>> click,
            FSharpValueOption<FSharpFunc<Unit, ContextMenu>> menu)
        {
            this.toolTip = toolTip;
            this.cursor = cursor;
            this.click = click;
            this.menu = menu;
        }
        internal object ToolTip => toolTip;
        internal Cursor Cursor => cursor;
        internal FSharpValueOption<FSharpFunc<Unit, Unit>> Click => click;
        internal FSharpValueOption<FSharpFunc<Unit, ContextMenu>> Menu => menu;
        /// <summary>
        /// Each read returns a new instance with no tool tip, cursor, click or menu.
        /// </summary>
        internal static PieceOffer Nothing =>
            new PieceOffer(null,null,
                    FSharpValueOption<FSharpFunc<Unit,Unit>>.ValueNone,
                    FSharpValueOption<FSharpFunc<Unit, ContextMenu>>.ValueNone);
    }
}
