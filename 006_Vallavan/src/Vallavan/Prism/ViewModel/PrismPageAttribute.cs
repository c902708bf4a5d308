/*
 * Attribute that tags a class, at most once, with the kind of Prism page it is.
 */
namespace Vallavan.Prism.ViewModel;

using Vallavan.Prism.Mvvm.ViewModels.Pages;

[System.Serializable]
[System.AttributeUsage (System.AttributeTargets.Class, AllowMultiple = false)]
public partial class PrismPageAttribute : System.Attribute
{
  internal PrismPageKind kind;
}
