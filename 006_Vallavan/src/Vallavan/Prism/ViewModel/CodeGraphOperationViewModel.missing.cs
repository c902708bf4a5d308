using Vallavan.Prism.Mvvm.ViewModels.Operation;

namespace Vallavan.Prism.ViewModel;

// What the graph service's start and stop operations use and CodeGraphOperationViewModel.cs leaves
// out: the operation's construction (logging to the application's log) and the property notice
// raised again on the UI thread.
public abstract partial class CodeGraphOperationViewModel
{
    protected CodeGraphOperationViewModel() : base(Serilog.Log.ForContext<CodeGraphOperationViewModel>())
    {
    }

    /// <summary>Tells the bindings that the property changed.</summary>
    internal void NotifyProperty(string propertyName) => OnPropertyChanged(propertyName);
}
