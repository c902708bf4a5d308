// The WPF app's own library: a view model that stands for an object of the object
// graph. Here beside the app because the node is the language model's ObjectGraphNode.
namespace Vallavan.Prism.Mvvm.Interfaces
{
    /// <summary>Provides the node of the object graph that a view model stands for.</summary>
    public interface IObjectGraphNodeProvider
    {
        Vallavan.Index.ObjectGraphNode Node { get; }
    }
}
