/*
 * A tree node that holds a semantic link and the workspace service it was built with. Both are set
 * only by the constructor, which stores them without null checks.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;

    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class LinkNodeDeclarationSearchViewModel : Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel
    {
        /// <summary>
        /// These are internal rather than private, so other code in the same assembly can read
        /// them.
        /// </summary>
        internal Vallavan.Semantics.Link link;
        internal IMemorySafeWorkspaceService context;

        public LinkNodeDeclarationSearchViewModel(IMemorySafeWorkspaceService context, Vallavan.Semantics.Link link)
        {
            this.context = context;
            this.link = link;
        }
    }
}
