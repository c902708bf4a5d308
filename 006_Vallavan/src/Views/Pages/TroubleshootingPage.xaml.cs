/*
 * Page code-behind with no page-kind tag; its constructor only loads markup.
 */
using System.Windows.Controls;

namespace Vallavan.Prism.Views;

public partial class TroubleshootingPage : Page
{
    public TroubleshootingPage() => this.InitializeComponent();
}
