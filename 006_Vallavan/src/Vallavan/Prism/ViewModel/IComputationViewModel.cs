namespace Vallavan.Prism.ViewModel
{
    /// <summary>A computation's view model whose value is an object (the async and lazy view models).</summary>
    public interface IComputationViewModel : IComputationViewModel<object>
    {
    }
}
