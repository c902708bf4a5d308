/*
 * View model that wraps one NavServiceTier with a selection flag; the alias makes the base class
 * the Mvvm ViewModel.
 */
namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    using System;
    using Vallavan.NavAdapter;

    [Serializable]
    public partial class ServiceTierViewModel : ViewModel
    {
        internal NavServiceTier navServiceTier;
        internal bool isSelected;
    }
}
