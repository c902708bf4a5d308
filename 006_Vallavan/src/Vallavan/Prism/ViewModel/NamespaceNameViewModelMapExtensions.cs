/*
 * Builds a NamespaceNameViewModel from a syntax qualified name, filling in its display strings and
 * a command that selects the namespace in the workspace.
 */
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
namespace Vallavan.Prism.ViewModel;
[global::Microsoft.FSharp.Core.AutoOpenAttribute]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class NamespaceNameViewModelMapExtensions
{
    public static NamespaceNameViewModel ofQualifiedName(IMemorySafeWorkspaceService workspaceService, global::Vallavan.Syntax.QualifiedName qname)
    {
        var names = ImmutableArray.CreateRange(qname.Identifiers.Select(identifier => identifier.Name));
        // Identifiers A, B and C give the FullName "A.B.C".
        string fullName = string.Join('.', names);
        var nsName = global::Vallavan.Syntax.NamespaceName.Of(qname);
        // The command captures workspaceService and nsName; executing it calls SelectNamespace and
        // returns null, which stands for F# unit.
        var navigateCommand = Command.Sync<object>(FSharpFunc<object, Unit>.FromConverter(_ =>
        {
            workspaceService.SelectNamespace(nsName);
            return null;
        }), null);
        var viewModel = new NamespaceNameViewModel();
        viewModel.QualifiedName = qname;
        viewModel.FullName = fullName;
        viewModel.Names = names;
        viewModel.NamespaceName = global::Vallavan.Syntax.NamespaceName.Of(qname);
        // A namespace name of length zero marks the global namespace.
        viewModel.IsGlobal = nsName.Length == 0;
        viewModel.NavigateCommand = (global::CommunityToolkit.Mvvm.Input.IRelayCommand)navigateCommand;
        return viewModel;
    }
}
