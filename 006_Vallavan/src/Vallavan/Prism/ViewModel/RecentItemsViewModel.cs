/*
 * Holds the recent workspace list for the UI. It keeps an observable collection of item view
 * models, a ListCollectionView over that collection for display, and a search expression. Setting
 * a new SearchExpression stores the text and runs refresh on the UI thread. ItemsVisibility
 * collapses the list whenever the collection is empty.
 */
namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;

    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
	using Vallavan.Basis;
	using Vallavan.Prism.Mvvm.ViewModels;
	using Vallavan.Prism.Mvvm.ViewModels.Recent;
	using Vallavan.Workspace;


	/// <summary>ViewModel of the workspaces known from earlier sessions.</summary>
	[Serializable()]
	public sealed partial class RecentItemsViewModel : ViewModel
	{
		internal IRecentItemOpenContext openContext;
		internal FSharpFunc<WorkspaceSourceRef, bool> isOpen;
		internal FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpList<WorkspaceInfo>> getRecentItems;

		internal static Trace<RecentItemsViewModel> trace;
		internal ObservableCollection<RecentItemViewModel> recentItems;
		internal ListCollectionView<RecentItemViewModel, ObservableCollection<RecentItemViewModel>> recentItemsView;
		internal string recentSearchExpression;


		public ObservableCollection<RecentItemViewModel> Items
		{
			get => this.recentItems;
		}

		public ICollectionView ItemsView
		{
			get => this.recentItemsView;
		}

		public Visibility ItemsVisibility
		{
			get => this.recentItems.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
		}

		public string SearchExpression
		{
			get => this.recentSearchExpression;
			set
			{
				// Null is stored as the empty string, so once a value is set the getter returns ""
				// rather than null.
				var text = value ?? "";
				// The comparison is ordinal, so setting the same text again, or null after "",
				// skips the refresh, but a case-only change such as "a" to "A" still triggers one.
				if (string.Equals(text, this.recentSearchExpression, StringComparison.Ordinal))
					return;

				this.recentSearchExpression = text;
				// refresh is wrapped as an F# function returning Unit and handed to
				// UIThread.Invoke to run on the UI thread.
				UIThread.Invoke<Microsoft.FSharp.Core.Unit>(FuncConvert.FromAction(() => this.refresh()), null);
			}
		}
	}
}
