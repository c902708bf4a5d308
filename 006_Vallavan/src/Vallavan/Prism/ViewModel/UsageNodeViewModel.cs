/*
 * Tree nodes for usage search results, with an abstract base and a module node. The base shares
 * pinning and acceptance bookkeeping with its context: pinned nodes enter and leave the context's
 * Pinned set. Visibility depends on the pinned, accepted and descendant flags, and the setters
 * keep it current by raising change notices for IsPathAccepted. Name matching, expansion,
 * navigation and find-usages are delegated to the link and to helper functions from
 * UsageSearchResults.
 */
using ModuleDefinition = global::Vallavan.Workspace.Module;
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
using static Vallavan.Prism.ViewModel.UsageSearchResults;
using RefKey=Vallavan.Prism.UsageForest.Key;
using Vallavan.Base;

namespace Vallavan.Prism.ViewModel {

    using Vallavan.Prism.Mvvm.ViewModels.Tree;
	/// <summary>
	///  Represents the node of UsageSearchResultViewModel for Project Tree
	/// </summary>
	[Serializable]
	public abstract partial class UsageNodeViewModel:TreeNodeViewModel {
		internal IUsageViewModelContext context;
		internal bool isUsage;
		internal bool isPinned;
		internal bool isIncludedStep;
		internal bool hasSearchText;
		internal bool isAccepted;
		internal bool hasPinnedDescendantOrAcceptedUsageDescendant;
		internal ICollectionView childrenView;
		public abstract RefKey Key{get;}
		public abstract FSharpOption<Link>? Link {get;}
		public abstract string GetClipboardLine (bool isDiagnostic);
		/// <summary>
		/// Joins the user text of each flag that CodeUsageFlagsModule.enumerate yields, comma
		/// separated, so two flags read "A, B" and no flags give an empty string.
		/// </summary>
		public string CodeUsageFlagsCollectionString=>string.Join(", ",CodeUsageFlagsModule.enumerate(CodeUsageFlags).Select(a=>a.ToUserString()));
		public bool IsUsage{set{this.Set(ref isUsage,value,nameof(IsUsage));}}
		public virtual string? Name => Link.Apply(a=>a.TryDeclarationIdentifier).Apply(a=>a.Name);
		public IEnumerable<UsageNodeViewModel> UsageNodeChildren { get { var a=readOnlyChildren; return a.Cast<UsageNodeViewModel>(); } }
		public ICollectionView ChildrenView{set{this.Set(ref childrenView,value,nameof(ChildrenView));}}
		public bool IsPinned{set{
			// Turns IncludeUnpinned on when exactly one node is pinned, before checking whether
			// the value changes; the visibility read before the set lets a newly pinned hidden
			// node trigger InvalidateView.
			if(context.Pinned.Count==1&&!context.IncludeUnpinned){
				context.IncludeUnpinned=true;
			}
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
		public bool HasSearchText{get{return hasSearchText;}internal set{this.Set(ref hasSearchText,value,nameof(HasSearchText));}}
		/// <summary>
		/// IsPathAccepted is derived from these flags, so its change is announced whenever either
		/// of them changes.
		/// </summary>
		public bool IsAccepted{get{return isAccepted;}internal set{
			if(SetAndThen(ref isAccepted,value,nameof(IsAccepted))){ propertyChanged.Trigger(this,new PropertyChangedEventArgs(nameof(IsPathAccepted))); }
		}}
		public bool HasPinnedDescendantOrAcceptedUsageDescendant{get{return hasPinnedDescendantOrAcceptedUsageDescendant;}internal set{
			if(SetAndThen(ref hasPinnedDescendantOrAcceptedUsageDescendant,value,nameof(HasPinnedDescendantOrAcceptedUsageDescendant))){ propertyChanged.Trigger(this,new PropertyChangedEventArgs(nameof(IsPathAccepted))); }
		}}
		public bool IsIncludedStep{set{this.Set(ref isIncludedStep,value,nameof(IsIncludedStep));}}
		/// <summary>
		/// True when the link's declaration identifier name contains the text under the given
		/// comparison, e.g. "OrderLine" and "order" with OrdinalIgnoreCase; when the chain yields
		/// nothing, the result is false.
		/// </summary>
		public virtual bool NodeMatches(string searchText,StringComparison stringComparison)=>Link.Apply(a=>a.TryDeclarationIdentifier).Apply(a=>a.Name.AsSpan().Contains(searchText.AsSpan(),stringComparison))??false;
		public void ApplyExpansion(ExpansionCommand command){UsageSearchResults.applyExpansion(command,null,this,0);}
		public virtual ICommand NavigateCommand => FuncCommand.New(nop<object>(this),canNavigateTo<object>(this));
		public ICommand FindUsagesCommand => new FuncCommand(canFindUsagesTo<object>(this),findUsagesTo<object>(this));
		/// <summary>
		/// Flips through the IsPinned setter so the Pinned set and the view follow.
		/// </summary>
		public ICommand ToggleIsPinnedCommand => FuncCommand.New(FSharpFunc<object,Unit>.FromConverter(_=>{
			IsPinned=!isPinned;
			return (Unit)null;
		}));
	}
	/// <summary>
	///  Represents the node of UsageSearchResultViewModel for module
	/// </summary>
	[Serializable]
	public sealed partial class ModuleUsageNodeViewModel:UsageNodeViewModel {
		internal Guid moduleId;
		internal IUsageViewModelContext context;
		internal ModuleDefinition details;
		/// <summary>
		/// Only writes an informational log line with the module's text.
		/// </summary>
		public override ICommand NavigateCommand => FuncCommand.New(FSharpFunc<object,Unit>.FromConverter(_=>{
			External.RequestService.Client.LogClient.WriteLog(Vallavan.Remoting.LogMessageType.Informational,string.Format("NavigateToModuleRequested Search T M {0}",details.Module.ToString()));
			return (Unit)null;
		}));
		/// <summary>
		/// Gives "[Module] P N" in diagnostic form, else "P N", with P the publisher.
		/// </summary>
		public override string GetClipboardLine(bool isDiagnostic){
			if(isDiagnostic) return $"[Module] {details.Publisher} {Name}";
			else return $"{details.Publisher} {Name}";
		}
	}
}
