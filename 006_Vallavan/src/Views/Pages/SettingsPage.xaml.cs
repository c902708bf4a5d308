using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.AppSettings)]
public partial class SettingsPage : Page, ISettingsCatalog
{
    public SettingsPage()
    {
        this.InitializeComponent();
        // The settings the search palette lists: each page's labelled controls, check boxes and named
        // buttons, read here (on the UI thread) once, so that any thread can list them.
        this.Settings = this.Pages.Items.OfType<TabItem>()
            .SelectMany(page => Descendants(page).Select(element => Entry(element, (string)page.Header)))
            .Where(entry => entry != null)
            .ToList();
    }

    public IReadOnlyList<SettingEntry> Settings { get; }

    static IEnumerable<DependencyObject> Descendants(DependencyObject parent) =>
        LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>().SelectMany(child => Descendants(child).Prepend(child));

    static SettingEntry Entry(DependencyObject element, string page) => element switch
    {
        Label { Content: string title } label when BindingOperations.GetBinding(label, Label.TargetProperty) is { ElementName: { } name } => new SettingEntry(title, page, name),
        ButtonBase { Name: { Length: > 0 } name, Content: string title } => new SettingEntry(title, page, name),
        _ => null,
    };
}
