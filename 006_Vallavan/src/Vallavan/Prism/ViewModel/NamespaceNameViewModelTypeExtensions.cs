/*
 * Maps a parsed qualified name to a namespace view model. The model holds the identifier parts,
 * the dotted full name, the namespace identity and its global flag, plus a command that selects
 * that namespace in the workspace.
 */
using CommunityToolkit.Mvvm.Input;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System.Linq;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Syntax;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

[AutoOpen]
public static class NamespaceNameViewModelTypeExtensions
{
	public static NamespaceNameViewModel CreateNamespaceNameViewModel(IWorkspaceService workspaceService, QualifiedName qname)
	{
		var names = ImmutableArray.CreateRange(qname.Identifiers.Select(_ => _.Name));
		// For identifiers A, B and C, Names is [A, B, C] and FullName is "A.B.C".
		var fullName = string.Join('.', names);
		var nsName = NamespaceName.Of(qname);
		// nsName is captured by the navigate command, which ignores its parameter and always
		// selects this namespace when run.
		return new NamespaceNameViewModel {
			QualifiedName = qname,
			FullName = fullName,
			Names = names,
			NamespaceName = NamespaceName.Of(qname),
			IsGlobal = nsName.IsGlobal,
			NavigateCommand = new RelayCommand<object>(FuncConvert.FromAction<object>(_ => workspaceService.SelectNamespace(nsName)), null)
		};
	}
}
