namespace Vallavan.Prism.ViewModel;

public partial class PropertyViewModel
{
    /// <summary>
    /// The tallest a property's grid row may grow: one line of text. Properties that show a card
    /// or a grid of several rows lift the cap.
    /// </summary>
    public virtual double MaxRowHeight => System.Windows.SystemFonts.MessageFontSize * 2.0;
}
