using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    // From IViewModel.cs: the interfaces and card that name the object, namespace and feature view models
    // (they build with those; the rest of IViewModel.cs does not wait for them).
    using Vallavan.Prism.Mvvm.ViewModels.Notification;
    using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

    public interface INamespaceElementViewModel
    {
        NamespaceViewModel Namespace { get; }
    }

    /// <summary>
    /// Pairs a card with one group, so a feature in two groups shows up as two of these.
    /// </summary>
    public sealed partial class GroupedFeatureCardViewModel : ViewModel
    {
        internal Vallavan.Services.FeatureTelemetry.FeatureGroup group;
        internal FeatureCardViewModel card;

        public GroupedFeatureCardViewModel(Vallavan.Services.FeatureTelemetry.FeatureGroup group, FeatureCardViewModel card)
        {
            this.group = group;
            this.card = card;
        }
    }
}
