/*
 * Event data holding the tree node selected before a change and the one selected after, each
 * stored as given in an internal field.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute(true)]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class SelectedNodeChangedEventArgs : System.EventArgs
{
    internal Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode oldValue;

    internal Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode newValue;

    /// <summary>
    /// Stores both arguments without checks, so a null old or new node passes through unchanged.
    /// </summary>
    public SelectedNodeChangedEventArgs(Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode oldValue, Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode newValue)
    {
        this.oldValue = oldValue;
        this.newValue = newValue;
    }
}
