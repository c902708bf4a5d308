/*
 * Tree node that holds one documentation line of text, together with a semantic link and the
 * IAppWorkspace context.
 */
namespace Vallavan.Prism.ViewModel
{
    using Microsoft.FSharp.Core;

    using System;

    using Vallavan.Semantics;
    using Vallavan.Prism.Mvvm;
    using Vallavan.Prism.Mvvm.ViewModels.Tree;

    [Serializable]
    public sealed class DocumentationLineViewModel : TreeNodeViewModel
    {
        internal Semantics.Link link;
        internal string line;
        internal IAppWorkspace context;
    }
}
