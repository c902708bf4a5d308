/*
 * View models for the details of how one namespace uses another: a collection holds rows that pair
 * a source object with a target object. Each row can open the usages window for its target object,
 * restricted to its source object. The collection keeps an observable list and a default
 * collection view over it. Filtering the view therefore leaves the list whole, and the difference
 * shows up as IsFiltered.
 */
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using static Vallavan.Prism.UsageForest;
using Microsoft.FSharp.Collections;
using System.Collections.ObjectModel;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using System.Windows.Data;

namespace Vallavan.Prism.ViewModel {
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
	[Serializable]
	public sealed class NamespaceUsageObjectDetailsViewModel:ViewModel{
		internal IMemorySafeWorkspaceService workspaceService;
		internal ObjectReferenceViewModel targetObject;
		internal ObjectReferenceViewModel sourceObject;
		internal NamespaceUsageDetailsCollectionViewModel collection;
              /// <summary>
              /// The source symbol becomes the usage search's object filter.
              /// </summary>
              internal int sourceObjectSymbol;
              internal int targetObjectSymbol;
		public NamespaceUsageDetailsCollectionViewModel Collection => collection;
		public ObjectReferenceViewModel SourceObject => sourceObject;
		public ObjectReferenceViewModel TargetObject => targetObject;
		/// <summary>
		/// Finds the usages of the target object in the source object: the workspace's usage search
		/// for the target's declaration, with its object filter set to the source object.
		/// </summary>
		public FeatureCommand FindUsagesCommand => FeatureCommand.New(Vallavan.License.PrismFeature.FindObjectUsages,FSharpFunc<object,Unit>.FromConverter(_=>{
			// When the target has no declaration reference nothing opens; otherwise the search
			// targets that single declaration and accepts any link.
			var target=targetObject.declarationReference.Value;
			if(target!=null){
				workspaceService.WorkspaceDialogService.UsagesWindow(new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(target.Value),FSharpValueOption<int>.ValueNone,SearchObjectFilter.NewSingle(sourceObjectSymbol),FSharpValueOption<bool>.ValueNone,h.ae.Container.AcceptAnyLink.Instance),null);
			}
			return (Unit)null;
		}),null,null,null);
	}
	[Serializable]
	public sealed class NamespaceUsageDetailsCollectionViewModel:ViewModel{
		/// <summary>The rows start empty (the dialog adds them); the view shows them unsorted.</summary>
		public NamespaceUsageDetailsCollectionViewModel(){
			items=new ObservableCollection<NamespaceUsageObjectDetailsViewModel>();
			// The default view wraps the same items, so the view's count drops below Items.Count
			// when a filter hides rows.
			itemsView=(ListCollectionView)CollectionViewSource.GetDefaultView(items);
		}
		internal NamespaceViewModel target;
		internal NamespaceViewModel source;
		internal string searchExpression;
		internal ObjectFilterEvaluator searchFilter;
		internal ObservableCollection<NamespaceUsageObjectDetailsViewModel> items;
		internal ListCollectionView itemsView;
		internal NamespaceUsageObjectDetailsViewModel selectedItem;
		public NamespaceViewModel Source => source;
		public NamespaceViewModel Target => target;
		public ObservableCollection<NamespaceUsageObjectDetailsViewModel> Items => items;
		public ListCollectionView ItemsView => itemsView;
		public int UnfilteredCount => items.Count;
		/// <summary>
		/// For example, 10 items with 4 passing the view's filter give UnfilteredCount 10 and
		/// IsFiltered true.
		/// </summary>
		public bool IsFiltered => items.Count!=itemsView.Count;
		public NamespaceUsageObjectDetailsViewModel? SelectedItem{get{return selectedItem;}set{this.Set(ref selectedItem,value,nameof(SelectedItem));}}
		public string? SearchExpression=>searchExpression;
	}
}
