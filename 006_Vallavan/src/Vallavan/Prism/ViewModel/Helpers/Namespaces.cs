/*
 * Reports whether the workspace symbol table lists at least one object under a given namespace.
 */
using Microsoft.FSharp.Collections;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel.Helpers
{
    static class Namespaces
    {
        internal static bool HasMemberInNamespace(NamespacesPageViewModel self, NamespaceName ns)
        {
            // Only emptiness of the returned sequence is checked; the listed objects themselves
            // are not inspected.
            return !SeqModule.IsEmpty(self.workspaceService.Symbols.Namespaces.Objects(ns));
        }
    }
}
