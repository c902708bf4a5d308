/*
 * Tests whether the workspace's symbols list any objects under a namespace, and wraps that test,
 * identity mappings, a navigation-item kind test, a path lookup and a window-opening action as
 * FSharpFunc objects. HasObjects reads the view model's workspace service, and the two predicates
 * return its result or its negation for the view model stored in their field. OpenNamespacesWindow
 * builds a new namespaces page view model from its owner's workspace service and path resolver,
 * places it in a navigation window and shows that window.
 */
namespace h.ae;

using System.Windows;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;

internal static class Namespaces {
    /// <summary>
    /// Returns true once the namespace's object sequence yields at least one element, so an unknown
    /// or empty namespace gives false.
    /// </summary>
    internal static bool HasObjects(NamespacesPageViewModel @this, NamespaceName ns) {
        var a = @this;
        var b = a.workspaceService.Symbols.Namespaces.Objects(ns);
        return !SeqModule.IsEmpty<int>(b);
    }

    internal sealed class HasObjectsPredicate : FSharpFunc<NamespaceName, bool> {
        /// <summary>
        /// Public field with no constructor, so it must be assigned before Invoke runs.
        /// </summary>
        public NamespacesPageViewModel @this;

        public override bool Invoke(NamespaceName ns) {
            return HasObjects(this.@this, ns);
        }
    }

    internal sealed class NoObjectsPredicate : FSharpFunc<NamespaceName, bool> {
        public NamespacesPageViewModel @this;

        public override bool Invoke(NamespaceName ns) {
            return !HasObjects(this.@this, ns);
        }
    }

    /// <summary>
    /// Returns its argument unchanged; the object keeps no state, so the shared Instance can be
    /// reused.
    /// </summary>
    internal sealed class NamespaceIdentity : FSharpFunc<NamespaceName, NamespaceName> {
        internal NamespaceIdentity() {
        }

        public override NamespaceName Invoke(NamespaceName x) {
            return x;
        }

        internal static readonly NamespaceIdentity Instance = new NamespaceIdentity();
    }

    internal sealed class PathResolver {
        public NamespacesPageViewModel @this;

        /// <summary>
        /// Forwards the property to the stored view model's resolvePath function.
        /// </summary>
        internal string Invoke(ObjectIndexProperty delegateArg0) {
            return this.@this.resolvePath.Invoke(delegateArg0);
        }
    }

    internal sealed class NamespaceIdentityAlt : FSharpFunc<NamespaceName, NamespaceName> {
        internal NamespaceIdentityAlt() {
        }

        public override NamespaceName Invoke(NamespaceName x) {
            return x;
        }

        internal static readonly NamespaceIdentityAlt Instance = new NamespaceIdentityAlt();
    }

    internal sealed class PageKindMatcher : FSharpFunc<PageNavigationItemViewModel, bool> {
        public PrismPageKind kind;

        internal PageKindMatcher(PrismPageKind kind) {
            this.kind = kind;
        }

        /// <summary>
        /// Matches items whose PageKind equals the kind fixed at construction.
        /// </summary>
        public override bool Invoke(PageNavigationItemViewModel x) {
            return x.PageKind == kind;
        }
    }

    internal sealed class OpenNamespacesWindow : FSharpFunc<object, Unit> {
        public NamespacesPageViewModel OwnerViewModel;

        internal OpenNamespacesWindow(NamespacesPageViewModel ownerViewModel) {
            this.OwnerViewModel = ownerViewModel;
        }

        /// <summary>
        /// The argument is ignored. The owner and DataContext are set before Show so the window
        /// opens with both in place.
        /// </summary>
        public override Unit Invoke(object _arg1) {
            IWindowService a = OwnerViewModel.workspaceService.Application.WindowService;
            var b = new NamespacesPageViewModel(OwnerViewModel.workspaceService, OwnerViewModel.resolvePath);
            b.AddDefaultPages();
            var c = new NavigationWindowViewModel(PageNavigationItems.Provider, PrismSettings.Instance, "Namespaces");
            c.Pages.Add(PageNavigationItems.Create(PrismPageKind.Namespaces, FSharpOption<bool>.Some(true), FSharpOption<object>.Some(b)));
            Window d = a.GetWindow(PrismWindowKind.Navigation);
            d.Owner = ApplicationWindowExtensions.nht(Application.Current);
            d.DataContext = c;
            d.Show();
            // Null is how the F# unit value is represented.
            return null;
        }
    }
}
