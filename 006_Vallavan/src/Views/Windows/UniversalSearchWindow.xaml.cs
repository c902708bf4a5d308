using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.Views;

public partial class UniversalSearchWindow : Window
{
    public UniversalSearchWindow() => this.InitializeComponent();

    void OnHitKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
            this.Choose((ListBox)sender);
    }

    void OnHitDoubleClick(object sender, MouseButtonEventArgs e) => this.Choose((ListBox)sender);

    /// <summary>
    /// A filter token joins the palette's tokens, an example or prefix becomes the text, "Show more"
    /// asks for more hits; any other hit is opened (the palette's Open) and the palette closes.
    /// </summary>
    void Choose(ListBox hits)
    {
        if (hits.SelectedItem is not SearchPaletteHit hit || this.DataContext is not SearchPaletteViewModel palette)
            return;
        switch (hit.Target)
        {
            case SearchPaletteToken token:
                palette.Tokens = ListModule.Append(palette.Tokens, ListModule.Singleton(token.Token));
                break;
            case SearchPalettePrefix prefix:
                palette.Text = prefix.Prefix;
                break;
            case SearchPaletteShowMore:
                palette.More++;
                break;
            default:
                palette.Open(hit);
                this.Close();
                break;
        }
    }
}
