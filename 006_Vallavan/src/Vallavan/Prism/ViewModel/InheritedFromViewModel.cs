/*
 * Pairs an object reference view model with a namespace name view model in two internal fields;
 * the sealed class adds no behaviour.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute(true)]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class InheritedFromViewModel
{
    internal Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectRef;

    internal Vallavan.Prism.Mvvm.ViewModels.Al.Object.NamespaceNameViewModel namespaceName;
}
