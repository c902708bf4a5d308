using System.Collections.ObjectModel;
using System.Linq;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.ViewModel;

public sealed partial class NamespacesPageViewModel
{
	/// <summary>
	/// The page starts with no sub-pages (AddDefaultPages adds them); its namespace list, every
	/// namespace of the workspace, is built on the first read of Namespaces.
	/// </summary>
	public NamespacesPageViewModel(global::Vallavan.Prism.IMemorySafeWorkspaceService workspaceService, global::Microsoft.FSharp.Core.FSharpFunc<ObjectIndexProperty, string> resolvePath)
	{
		this.workspaceService = workspaceService;
		this.resolvePath = resolvePath;
		this.namespacePages = new ObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel>();
		this.namespaces = new global::System.Lazy<NamespaceCollectionViewModel>(() =>
			new NamespaceCollectionViewModel(workspaceService.Symbols.Namespaces.All
				.Select(name => (INamespaceElementViewModel)new NamespaceViewModel(
					NamespaceNameViewModel.Of(workspaceService, name), null, workspaceService))
				.ToList()));
	}
}
