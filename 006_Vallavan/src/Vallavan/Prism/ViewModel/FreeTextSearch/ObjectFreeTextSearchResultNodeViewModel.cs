/*
 * A search-result node for an application object, exposing its type, a sort order and a short name
 * drawn from its qualified reference.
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
	/// <summary>
	///  Represents the node of FreeTextSearchResultViewModel for object
	/// </summary>
	[Serializable]
	public sealed partial class ObjectFreeTextSearchResultNodeViewModel:FreeTextSearchResultNodeViewModel {
		internal Link link;
		internal RefKey key;
		internal QualifiedObjectReference objectReference;
		public ObjectType Type => objectReference.Object.Type;
		/// <summary>
		/// The ObjectType enum value as an int, so nodes can be sorted by type.
		/// </summary>
		public int TypeSortOrder => (((int)Type));
		/// <summary>
		/// Takes the last identifier of the qualified name, so identifiers A, B, C give "C";
		/// without a qualified name the result is null.
		/// </summary>
		public override string? Name{get{
			var qualifiedName=ReferenceExtensions.TryQualifiedName(objectReference.Object.Reference);
			if(qualifiedName.IsSome){
				var identifiers=qualifiedName.Item.Identifiers;
				return identifiers[identifiers.Length-1].Name;
			}
			return null;
		}}
		/// <summary>
		/// Formats as "[Object] T N" in diagnostic form, or "T N" otherwise.
		/// </summary>
		public override string GetClipboardLine(bool isDiagnostic){
			if(isDiagnostic) return $"[Object] {objectReference.Object.Type} {Name}";
			else return $"{objectReference.Object.Type} {Name}";
		}
	}
}
