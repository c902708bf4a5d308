namespace Vallavan.Prism.ViewModel;

using Vallavan.Prism.Mvvm.ViewModels.Pages;

// The attribute's constructor and the Kind that PrismPages reads (the other piece holds the field).
public partial class PrismPageAttribute
{
  public PrismPageAttribute(PrismPageKind kind)
  {
    this.kind = kind;
  }

  public PrismPageKind Kind => this.kind;
}
