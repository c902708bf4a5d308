using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    // From IViewModel.cs, whose other interfaces wait for the object view models.
    using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

    public interface IObjectReferenceViewModel
    {
        // index agents require integer object symbols to serve requests and remain object ref agnostic
        // object reference resolvers, i.e. the inverse of index agents are not always object symbol aware but object ref aware
        FSharpValueOption<int> TryObjectSymbol { get; }
        // object index view model asks for this
        ViewModel Module { get; }
        // object index view model asks for this
        int TopologicalSortOrder { get; }
        ViewModel ObjectTypeView { get; }
        string Name { get; }
        string FullFormat { get; }
        /// <summary>
        /// Settable so the index can mark a reference historic after creation, which then affects
        /// ObjectIndexRequiresHistoric filtering.
        /// </summary>
        bool IsHistoric { get; set; }
    }
}
