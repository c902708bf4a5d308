/*
 * A search-result node for one matched text line, holding its link, an optional line number, an
 * optional skipped flag and the line text, and formatting them for the clipboard.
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
using Vallavan.Base;

namespace Vallavan.Prism.ViewModel.FreeTextSearch {
	/// <summary>
	///  Represents the node of FreeTextSearchResultViewModel for line
	/// </summary>
	[Serializable]
	public sealed class LineFreeTextSearchResultNodeViewModel:FreeTextSearchResultNodeViewModel {
		internal Link link;
		internal FSharpValueOption<int> lineNo;
		internal RefKey key;
		internal FSharpValueOption<bool> isSkipped;
		internal string? line;
		public override RefKey Key => key;
		public override FSharpOption<Link>? Link => FSharpOption<Link>.Some(link);
		/// <summary>
		/// Position is the CodeLineLink item when the localized link is one, and 0 otherwise.
		/// </summary>
		public int Position => link.Localize is Link.CodeLineLink codeLineLink ? codeLineLink.Item : 0;
		public string? Line => line;
		public int? LineNo => lineNo.IsSome ? lineNo.Item : null;
		public bool IsSkipped=>isSkipped.IsSome&&isSkipped.Item;
		public int LocalKey => key.LocalSortKey;
		public override string GetClipboardLine(bool isDiagnostic){
			if(isDiagnostic){
				var localKey=link.LocalKey;
				if(localKey.IsSome&&lineNo.IsSome&&isSkipped.IsSome){
					if(isSkipped.Item) return $"[Text/L#{lineNo.Item}@{localKey.Item}↷] {line}";
					return $"[Text] {line}";
				}
				if(IsSkipped) return $"[Text/↷] {line}";
				return $"[Text] {line}";
			}
			if(lineNo.IsSome){
				if(IsSkipped) return $"L#{lineNo.Item}↷ {line}";
				return $"L#{lineNo.Item} {line}";
			}
			return line;
		}
	}
}
