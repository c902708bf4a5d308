/*
 * Abstract base for XmlPort node view models that link to a declaration; each subclass supplies
 * its child nodes through SubNodes, which forms a tree.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.AbstractClassAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public abstract class XmlPortNodeViewModel : Vallavan.Prism.ViewModel.DeclarationLinkableViewModel
{
    public abstract System.Collections.Generic.IEnumerable<XmlPortNodeViewModel> SubNodes { get; }
}
