using System.Windows;
using System.Windows.Media;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>The union's case constructors, and the hosted element under the name the layers read.</summary>
    internal abstract partial class PieceShape
    {
        internal static PieceShape NewText(FormattedText item) => new Text(item);

        internal static PieceShape NewIcon(ObjectType item) => new Icon(item);

        internal static PieceShape NewHosted(UIElement item) => new Hosted(item);

        internal partial class Hosted
        {
            internal UIElement item => this.Item;
        }
    }
}
