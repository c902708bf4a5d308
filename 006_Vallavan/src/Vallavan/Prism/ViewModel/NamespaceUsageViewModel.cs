using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using static Vallavan.Prism.UsageForest;
using Microsoft.FSharp.Collections;
using System.Collections.ObjectModel;
using Usages = Vallavan.Prism.NamespaceUsages.ExpandedUsages;
using Vallavan.Prism.NamespaceUsages;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using System.Windows.Data;
using Vallavan.Base;

namespace Vallavan.Prism.ViewModel {
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
	/// <summary>
	/// One row in the list of objects that link two namespaces, holding the source and target
	/// symbols used to start an object-usage search.
	/// </summary>
	[Serializable]
	public sealed class NamespaceUsageObjectDetailsViewModel:ViewModel{
		internal IWorkspaceService workspaceService;
		internal ObjectReferenceViewModel targetObject;
		internal ObjectReferenceViewModel sourceObject;
		internal NamespaceUsageDetailsCollectionViewModel collection;
              internal int sourceObjectSymbol;
              internal int targetObjectSymbol;
		public NamespaceUsageDetailsCollectionViewModel Collection => collection;
		public ObjectReferenceViewModel SourceObject => sourceObject;
		public ObjectReferenceViewModel TargetObject => targetObject;
		public FeatureCommand FindUsagesCommand => FeatureCommand.New(Vallavan.License.PrismFeature.FindObjectUsages,null,null,null,null).SetHandler<object>(FSharpFunc<FSharpOption<object>,Unit>.FromConverter(_=>{
			var client=workspaceService.Client;
			var commonAppRef=client.CommonAppRef;
			var checksum=workspaceService.Checksum;
			// The search runs on a worker task and its result is never awaited or observed, so the
			// command returns at once and any exception stays inside the task.
			Task.Run<ObjectUsage[]>(async()=>{
                                        var options = new ObjectUsageSearchOptions
                                        {
                                              SizeLimit=1000,
                                        };
                                        ObjectUsage?[] searchResults = await client.SearchObjectUsages(commonAppRef,checksum,sourceObjectSymbol,targetObjectSymbol,PrismTracing.Activity.Id,options);
                                        // Each result must convert to the common type; a null
                                        // conversion throws, which faults the task instead of
                                        // returning a partial array.
                                        return searchResults.Apply(result => result.ToCommonResultType(client)??throw new ArgumentException("SyntaxTree cannot be null. Request failed", nameof(result.UsageDetails.SyntaxTree)));
                                  });
			return (Unit)null;
		}));
	}
	[Serializable]
	public sealed class NamespaceUsageDetailsCollectionViewModel:ViewModel{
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
		/// True whenever the view hides at least one item, e.g. 12 items with 9 visible gives true.
		/// </summary>
		public bool IsFiltered => items.Count!=itemsView.Count;
		public NamespaceUsageObjectDetailsViewModel? SelectedItem{get{return selectedItem;}set{this.Set(ref selectedItem,value,nameof(SelectedItem));}}
		public string? SearchExpression=>searchExpression;
	}
}
