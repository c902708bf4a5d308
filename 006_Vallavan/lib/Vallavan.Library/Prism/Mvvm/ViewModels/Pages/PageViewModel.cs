namespace Vallavan.Prism.Mvvm.ViewModels.Pages;

/// <summary>Base of the view models a navigation window shows as a page.</summary>
[Serializable]
public abstract class PageViewModel : ViewModel
{
}
