namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    using System;

    using CommunityToolkit.Mvvm.Input;
    using Vallavan.Basis;
    using Vallavan.Prism.Mvvm.ViewModels;


    /// <summary>View model for the startup window.</summary>
    [Serializable()]
    public sealed class StartupViewModel : ViewModel
    {
        internal ProgressIndex progress;
        internal string status;
        internal bool isPackageCacheInitializationSlow;

        /// <summary>
        /// Set raises change notification so the startup window bound to it picks up each new value.
        /// </summary>
        public ProgressIndex Progress
        {
            get => progress;
            set => Set(ref progress, value, nameof(Progress));
        }

        public string Status
        {
            get => status;
            set => Set(ref status, value, nameof(Status));
        }

        /// <summary>
        /// Set by the startup code so the window can say that package cache initialization is
        /// taking longer than usual.
        /// </summary>
        public bool IsPackageCacheInitializationSlow
        {
            get => isPackageCacheInitializationSlow;
            set => Set(ref isPackageCacheInitializationSlow, value, nameof(IsPackageCacheInitializationSlow));
        }
    }
}
