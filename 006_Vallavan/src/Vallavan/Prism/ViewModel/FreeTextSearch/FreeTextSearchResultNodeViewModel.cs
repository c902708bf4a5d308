/*
 * Base class for nodes in the free-text search result tree; the module, object, declaration and
 * line nodes derive from it. Every node shares a context object that holds the set of pinned
 * nodes, the include-unpinned switch and a view invalidation hook. Each node derives its
 * visibility, IsPathAccepted, from its own pinned flag plus an accepted or descendant flag that
 * other code sets through the internal setters. The navigation, find-usages and pinning commands
 * are built from F# helper functions in FreeTextSearchFSharpUtilities.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using static Vallavan.Prism.ViewModel.FreeTextSearch.FreeTextSearchFSharpUtilities;
using Format=Microsoft.FSharp.Core.PrintfFormat<string,Microsoft.FSharp.Core.Unit,string,string>;
using static Microsoft.FSharp.Core.PrintfModule;
using RefKey = Vallavan.Prism.UsageForest.Key;
using Vallavan.Base;

namespace Vallavan.Prism.ViewModel.FreeTextSearch {

    using Vallavan.Prism.Mvvm.ViewModels.Tree;
	/// <summary>
	///  Represents the node of FreeTextSearchResultViewModel for Project Tree
	/// </summary>
	[Serializable]
	public abstract class FreeTextSearchResultNodeViewModel:TreeNodeViewModel {
		internal IFreeTextSearchViewModelContext context;
		internal bool isPinned;
		internal bool isIncludedStep;
		internal bool isAccepted;
		internal bool hasPinnedDescendantOrAcceptedUsageDescendant;
		internal ICollectionView childrenView;
		public abstract RefKey Key{get;}
		public abstract FSharpOption<Link> Link{get;}
		public abstract string GetClipboardLine (bool isDiagnostic);
		public bool IsResult => this is LineFreeTextSearchResultNodeViewModel;
		public virtual string? Name => Link.Apply(a=>a.TryDeclarationIdentifier).Apply(a=>a.Name);
		public IEnumerable<FreeTextSearchResultNodeViewModel> NodeChildren { get { var a=readOnlyChildren; return a.Cast<FreeTextSearchResultNodeViewModel>(); } }
		public ICollectionView ChildrenView{set{this.Set(ref childrenView,value,nameof(ChildrenView));}}
		public bool IsPinned{set{
			// This runs before the value is compared, so even a set that changes nothing turns
			// IncludeUnpinned on when exactly one node is pinned and the switch was off.
			if(context.Pinned.Count==1&&!context.IncludeUnpinned){
				context.IncludeUnpinned=true;
			}
			// This is read before the flag changes, because IsPathAccepted depends on isPinned; a
			// node that was hidden and becomes pinned makes the context rebuild its view.
			var wasInvisible=!IsPathAccepted;
			if(this.SetAndThen(ref isPinned,value,nameof(IsPinned))){
				propertyChanged.Trigger(this,new PropertyChangedEventArgs(nameof(IsPathAccepted)));
				if(isPinned){
					context.Pinned.Add(this);
				}else{
					var _=context.Pinned.Remove(this);
				}
				if(wasInvisible&&isPinned){
					context.InvalidateView();
				}
			}
		}}
		public bool IsAccepted{get{return isAccepted;}internal set{
			if(SetAndThen(ref isAccepted,value,nameof(IsAccepted))){ propertyChanged.Trigger(this,new PropertyChangedEventArgs(nameof(IsPathAccepted))); }
		}}
		public bool HasPinnedDescendantOrAcceptedUsageDescendant{get{return hasPinnedDescendantOrAcceptedUsageDescendant;}internal set{
			if(SetAndThen(ref hasPinnedDescendantOrAcceptedUsageDescendant,value,nameof(HasPinnedDescendantOrAcceptedUsageDescendant))){ propertyChanged.Trigger(this,new PropertyChangedEventArgs(nameof(IsPathAccepted))); }
		}}
		/// <summary>
		/// Pinned nodes are always visible; line nodes then follow their own accepted flag, and
		/// every other node follows whether a pinned or accepted descendant exists.
		/// </summary>
		public bool IsPathAccepted{get{
			if(isPinned){ return true; }else if(this is LineFreeTextSearchResultNodeViewModel){
				return isAccepted;
			}else{
				return hasPinnedDescendantOrAcceptedUsageDescendant;
			}
		}}
		public bool IsIncludedStep{set{this.Set(ref isIncludedStep,value,nameof(IsIncludedStep));}}
		public void ApplyExpansion(ExpansionCommand command){FreeTextSearchFSharpUtilities.applyExpansion(command,null,this,0);}
		public virtual ICommand NavigateCommand => FuncCommand.New(FreeTextSearchFSharpUtilities.nop<object>(this),canNavigateTo<object>(this));
		public ICommand FindUsagesCommand => new FuncCommand(canFindUsagesTo<object>(this),findUsagesTo<object>(this));
		/// <summary>
		/// This goes through the IsPinned setter rather than the field, so the pinned set and the
		/// view stay in step.
		/// </summary>
		public ICommand ToggleIsPinnedCommand => FuncCommand.New(FSharpFunc<object,Unit>.FromConverter(_=>{
			IsPinned=!isPinned;
			return (Unit)null;
		}));
	}
}
