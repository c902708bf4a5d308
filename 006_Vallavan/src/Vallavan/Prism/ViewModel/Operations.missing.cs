using Vallavan.Prism.Mvvm.ViewModels.Operation;

namespace Vallavan.Prism.ViewModel
{
    public partial class DeveloperOperationsViewModel
    {
        public DeveloperOperationsViewModel(IMemorySafeWorkspaceService workspace)
        {
            this.workspace = workspace;
            this.newOperationTotal = 100;
        }

        /// <summary>A test operation is running: it can be completed, failed or cancelled, and no second one started.</summary>
        public bool HasOperation => operation is not null;

        internal void UpdateCompletionProperties()
        {
            OnPropertyChanged(nameof(HasOperation));
        }
    }
}
