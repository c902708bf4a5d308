/*
 * Holds the namespace navigation pages and tracks which one is current. AddDefaultPages fills
 * namespacePages from the workspace's symbol data, and TryFindNamespacePageByKind looks pages up
 * by kind. SelectNamespacePageByKind uses that lookup to hand a page its data and make it current
 * through CurrentNamespacePage, whose setter keeps each page's IsSelected flag in step. The
 * namespace collection is built lazily on the first read of Namespaces.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed partial class NamespacesPageViewModel : global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageViewModel
{
	internal global::Vallavan.Prism.IMemorySafeWorkspaceService workspaceService;

	internal global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectIndexProperty, string> resolvePath;

	internal ObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel> namespacePages;

	internal global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel currentNamespacePage;

	/// <summary>
	/// Created on the first access to Namespaces, then reused.
	/// </summary>
	internal global::System.Lazy<global::Vallavan.Prism.ViewModel.NamespaceCollectionViewModel> namespaces;

	public global::Vallavan.Prism.ViewModel.NamespaceCollectionViewModel Namespaces => namespaces.Value;

	public ObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel> NamespacePages => namespacePages;

	/// <summary>
	/// Adds nothing when the workspace has no namespaces. Otherwise it appends four pages in fixed
	/// order, only the first with an explicit Some(true). Entries are appended without checking
	/// what the collection already holds, so a second call adds another four.
	/// </summary>
	public void AddDefaultPages()
	{
		if (workspaceService.Symbols.Namespaces.All.Count > 0)
		{
			namespacePages.Add(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItems.Create(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.NamespacesNamespaceEvents, global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(true), null));
			namespacePages.Add(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItems.Create(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.NamespacesNamespaceForms, FSharpOption<bool>.None, null));
			namespacePages.Add(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItems.Create(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.NamespacesNamespaceCodeunits, FSharpOption<bool>.None, null));
			namespacePages.Add(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItems.Create(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.NamespacesNamespaceTables, FSharpOption<bool>.None, null));
		}
	}

	public global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel? CurrentNamespacePage
	{
		get
		{
			return currentNamespacePage;
		}
		set
		{
			global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel oldValue = currentNamespacePage;
			// The flags move only when SetAndThen returns true: the old page is deselected and the
			// new one selected. Assigning null clears the old selection without selecting
			// anything.
			if (SetAndThen(ref currentNamespacePage, value, "CurrentNamespacePage"))
			{
				if (oldValue != null)
				{
					oldValue.IsSelected = false;
				}
				if (value != null)
				{
					value.IsSelected = true;
				}
			}
		}
	}

	/// <summary>
	/// Returns the first page, in collection order, that the PageKindMatches predicate accepts for
	/// kind, or None (null) when no page matches.
	/// </summary>
	public FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel> TryFindNamespacePageByKind(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind kind)
	{
		ObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel> list = namespacePages;
		return global::Microsoft.FSharp.Collections.SeqModule.TryFind<global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel>(new global::h.ae.Namespaces.PageKindMatches(kind), list);
	}

	/// <summary>
	/// An unknown kind returns without changing anything. A supplied dataContext is stored on the
	/// page before it becomes current; None leaves the page's existing DataContext in place.
	/// </summary>
	public void SelectNamespacePageByKind(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind kind, [global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<object> dataContext)
	{
		{
			NamespacesPageViewModel namespacesPageViewModel = this;
			FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel> pageOpt = namespacesPageViewModel.TryFindNamespacePageByKind(kind);
			if (pageOpt == null)
			{
				return;
			}
			global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel page = pageOpt.Value;
			if (dataContext != null)
			{
				global::Microsoft.FSharp.Core.FSharpOption<object> dataContextOpt = dataContext;
				page.DataContext = dataContextOpt.Value;
			}
			namespacesPageViewModel.CurrentNamespacePage = page;
		}
	}

	public IRelayCommand<object?> ShowNamespacesWindowCommand
	{
		get
		{
			// A new OpenNamespacesWindow bound to this view model is created on every read of the
			// property and passed to Command.Sync.
			return global::Vallavan.Prism.Command.Sync<object>(new global::h.ae.Namespaces.OpenNamespacesWindow(this), null);
		}
	}
}
