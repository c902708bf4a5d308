using Microsoft.FSharp.Collections;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;

namespace af.ae
{
    /// <summary>The namespaces page's test of a namespace (h.ae.Namespaces' filters call it).</summary>
    internal static class Namespaces
    {
        /// <summary>Whether any object of the workspace is in the namespace.</summary>
        internal static bool NamespaceHasObjects(NamespacesPageViewModel @this, NamespaceName ns)
        {
            return !SeqModule.IsEmpty<int>(@this.workspaceService.Symbols.Namespaces.Objects(ns));
        }
    }
}
