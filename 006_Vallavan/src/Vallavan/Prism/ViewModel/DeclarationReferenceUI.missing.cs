using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

// The members DeclarationReferenceUI.cs leaves out: a reference's tooltip (its declaration path UI, made
// by the workspace when first shown) and the navigation to it.
public sealed partial class DeclarationReferenceUI
{
    public DeclarationReferenceUI(IMemorySafeWorkspaceService workspace, DeclarationReference declRef, FSharpOption<DeclarationReference> secondaryDeclRef)
    {
        this.workspace = workspace;
        this.declRef = declRef;
        this.ui = new AsyncValueViewModel(workspace.GetDeclarationPathUiAsync(declRef, secondaryDeclRef, null));
    }

    /// <summary>Goes to the declaration, coming from the source link when there is one.</summary>
    internal void NavigateToDeclaration(FSharpOption<Link> sourceLink) =>
        this.workspace.Navigator.GoTo(new LinkNavigationOptions(DeclarationReferenceLinkExtensions.ToLink(this.declRef, this.workspace.Symbols), sourceLink, null));
}
