/*
 * A search-result node for a module, keeping the module id, key, context and module definition,
 * with its own navigate command and clipboard text.
 */
using ModuleDefinition = global::Vallavan.Workspace.Module;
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
	///  Represents the node of FreeTextSearchResultViewModel for module
	/// </summary>
	[Serializable]
	public sealed partial class ModuleFreeTextSearchResultNodeViewModel:FreeTextSearchResultNodeViewModel {
		/// <summary>
		/// The context field here is separate from the base class field of the same name.
		/// </summary>
		internal Guid moduleId;
		internal RefKey key;
		internal IFreeTextSearchViewModelContext context;
		internal ModuleDefinition details;
		/// <summary>
		/// This replaces the base command with one that only writes an informational log line
		/// containing the module's text.
		/// </summary>
		public override ICommand NavigateCommand => FuncCommand.New(FSharpFunc<object,Unit>.FromConverter(_=>{
			External.RequestService.Client.LogClient.WriteLog(Vallavan.Remoting.LogMessageType.Informational,string.Format("NavigateToModuleRequested Search T M {0}",details.Module.ToString()));
			return (Unit)null;
		}));
		/// <summary>
		/// The publisher comes first, as "[Module] P N" in diagnostic form or "P N" otherwise, with
		/// N taken from Name.
		/// </summary>
		public override string GetClipboardLine(bool isDiagnostic){
			if(isDiagnostic) return $"[Module] {details.Publisher} {Name}";
			else return $"{details.Publisher} {Name}";
		}
	}
}
