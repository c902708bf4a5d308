namespace Vallavan.Prism.Mvvm.ViewModels.Windows
{
    using System;
    using Vallavan.Prism.ViewModel;

    // The form the go-to-position dialog builds its view model in (WorkspaceDialogs.goToPositionDialog).
    public sealed partial class GoToPositionViewModel
    {
        /// <summary>
        /// Starts at the given position; each position typed into the dialog is handed to goTo, which
        /// moves the source view there.
        /// </summary>
        public GoToPositionViewModel(int position, Func<int, bool> goTo, PrismSettings settings, string title)
            : base(settings, title)
        {
            this.initialPosition = position;
            this.position = position;
            this.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(Position))
                {
                    goTo(this.position);
                }
            };
        }
    }
}
