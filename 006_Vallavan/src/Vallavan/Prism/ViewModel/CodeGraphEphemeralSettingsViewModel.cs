/*
 * Holds the ephemeral graph settings shown to the user: a read-only list of graph-detail choices,
 * the chosen item and an auto-build flag. FullFlowDetail is a boolean view of the chosen item, and
 * writing it goes through FlowDetail so that both properties raise change notifications.
 */
namespace Vallavan.Prism.ViewModel
{
	using global::Vallavan.Graph;
	using global::Vallavan.Prism;
	using global::System.Collections.ObjectModel;
	using global::System.Collections.Immutable;
	using global::Vallavan.Prism.Mvvm.ViewModels;
	
	[global::System.Serializable]
	[global::Microsoft.FSharp.Core.SealedAttribute]
	[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
	public sealed partial class CodeGraphEphemeralSettingsViewModel : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel
	{
		internal global::System.Collections.ObjectModel.ReadOnlyObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.ListItemViewModel<global::Vallavan.Graph.CodeGraphDetail>> flowDetails;
		
		internal global::Vallavan.Prism.Mvvm.ViewModels.ListItemViewModel<global::Vallavan.Graph.CodeGraphDetail> flowDetail;
		
		internal global::System.Boolean autoBuildGraph;
		
		public global::System.Collections.ObjectModel.ReadOnlyObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.ListItemViewModel<global::Vallavan.Graph.CodeGraphDetail>> FlowDetails
		{
			get
			{
				return flowDetails;
			}
		}
		
		public global::Vallavan.Prism.Mvvm.ViewModels.ListItemViewModel<global::Vallavan.Graph.CodeGraphDetail> FlowDetail
		{
			get
			{
				return flowDetail;
			}
			set
			{
				// FullFlowDetail is derived from flowDetail, so its change is raised by hand
				// whenever SetAndThen reports that the selection changed.
				if (this.SetAndThen<global::Vallavan.Prism.Mvvm.ViewModels.ListItemViewModel<global::Vallavan.Graph.CodeGraphDetail>>(ref this.flowDetail, value, "FlowDetail"))
				{
					this.OnPropertyChanged("FullFlowDetail");
				}
			}
		}
		
		public global::System.Boolean FullFlowDetail
		{
			get
			{
				// flowDetail must be set before this is read; any detail other than
				// CodeGraphDetail.Full reads as false.
				return this.flowDetail.Value.Equals(global::Vallavan.Graph.CodeGraphDetail.Full);
			}
			set
			{
				var self = this;
				// true picks flowDetails[1] and false picks flowDetails[0], so the list needs at
				// least two items, and item 1 must hold Full for the getter to read back true.
				self.FlowDetail = (value ? flowDetails[1] : flowDetails[0]);
			}
		}
		
		public global::System.Boolean AutoBuildGraph
		{
			get
			{
				return autoBuildGraph;
			}
			set
			{
				this.Set<System.Boolean>(ref this.autoBuildGraph, value, "AutoBuildGraph");
			}
		}
	}
}
