/*
 * Supplies a predicate closure that matches page navigation items by page kind.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Pages;

namespace Vallavan.Prism.ViewModel.Closures;

static class PageCollectionViewModel
{
    [Serializable]
    internal sealed class HasKind
        : FSharpFunc<PageNavigationItemViewModel, bool>
    {
        public PrismPageKind kind;

        [System.Diagnostics.DebuggerNonUserCode]
        internal HasKind(PrismPageKind kind)
        {
            this.kind = kind;
        }

        /// <summary>
        /// Compares against the kind captured at construction, so each instance tests for one kind
        /// only.
        /// </summary>
        public override bool Invoke(PageNavigationItemViewModel x) =>
            x.kind == kind;
    }
}
