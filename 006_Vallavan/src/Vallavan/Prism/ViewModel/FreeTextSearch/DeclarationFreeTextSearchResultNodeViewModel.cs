/*
 * A search-result tree node for one declaration: it holds a usage-forest key, a global declaration
 * reference and two links, and fills the base node's Key, Link and DeclarationReference from them,
 * each wrapped as a present option.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using static Vallavan.Prism.ViewModel.FreeTextSearch.FreeTextSearchFSharpUtilities;
using Format=Microsoft.FSharp.Core.PrintfFormat<string,Microsoft.FSharp.Core.Unit,string,string>;
using static Microsoft.FSharp.Core.PrintfModule;
using RefKey = Vallavan.Prism.UsageForest.Key;

namespace Vallavan.Prism.ViewModel.FreeTextSearch {

    using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
	/// <summary>
	///  Represents the node of FreeTextSearchResultViewModel for declaration
	/// </summary>
	[Serializable]
	public sealed class DeclarationFreeTextSearchResultNodeViewModel:FreeTextSearchResultNodeViewModel {
		internal RefKey key;
		internal DeclarationReference globalDeclRef;
		/// <summary>
		/// The local link supplies the displayed Name and Kind, while the separate link field is
		/// what Link exposes.
		/// </summary>
		internal Link local;
		internal Link link;
		public override RefKey Key => key;
		public override FSharpOption<Link>? Link => FSharpOption<Link>.Some(link);
		public HeaderVisualStyle HeaderVisualStyle=>HeaderVisualStyle.Of(globalDeclRef);
		public string? Kind => LinkExtensions.GetKind(local);
		public int LocalKey => key.LocalSortKey;
		public override string Name => local.Name;
		public override FSharpOption<DeclarationReference>? DeclarationReference {get{return FSharpOption<DeclarationReference>.Some(globalDeclRef);}}
		/// <summary>
		/// With isDiagnostic the kind is tagged, as "[Declaration/K] N"; otherwise the line is just
		/// "K N", for kind K and name N.
		/// </summary>
		public override string GetClipboardLine(bool isDiagnostic){
			if(isDiagnostic) return $"[Declaration/{LinkExtensions.GetKind(local)}] {Name}";
			else return $"{LinkExtensions.GetKind(local)} {Name}";
		}
	}
}
