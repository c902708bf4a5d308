/*
 * User control code-behind whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Vallavan.Prism.Views;

public partial class ObjectIndexFilterView : UserControl
{
    public ObjectIndexFilterView() => this.InitializeComponent();
}
