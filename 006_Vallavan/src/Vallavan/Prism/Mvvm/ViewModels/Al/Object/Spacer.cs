using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;

/// <summary>
/// An empty row of an object's tree, put between two groups of declarations; it is drawn one
/// line high and takes no selection.
/// </summary>
public sealed class Spacer : TreeNodeViewModel
{
    public override bool IsSelectionEnabled => false;
}
