/*
 * Holds the F# function objects used by the namespaces page view model. NamespaceMatches and
 * NamespaceDoesNotMatch are opposite filters built on af.ae.Namespaces.NamespaceHasObjects. Two
 * stateless identity functions each share one static instance. Other closures forward path
 * resolution, test a navigation item's page kind, and open a second namespaces window. The
 * closures that capture a NamespacesPageViewModel read its workspaceService and resolvePath when
 * they run, not when they are created.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Syntax;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using PageNavigationItems = Vallavan.Prism.ViewModel.PageNavigationItems;

namespace h.ae {
    static class Namespaces {
        [Serializable]
        internal sealed class NamespaceMatches : FSharpFunc<NamespaceName, bool>
        {
            /// <summary>
            /// This type has no constructor; whoever creates it assigns this field before Invoke is
            /// called.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.NamespacesPageViewModel @this;

            /// <summary>
            /// Delegates to af.ae.Namespaces.NamespaceHasObjects with the captured view model, so it matches
            /// exactly the namespaces that NamespaceHasObjects accepts.
            /// </summary>
            public override bool Invoke(Vallavan.Syntax.NamespaceName ns)
            {
                return af.ae.Namespaces.NamespaceHasObjects(@this, ns);
            }
        }


        [Serializable]
        internal sealed class NamespaceDoesNotMatch : FSharpFunc<NamespaceName, bool>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.NamespacesPageViewModel @this;

            /// <summary>
            /// This is the exact negation of NamespaceMatches for the same view model, so between
            /// them the two filters put each namespace on exactly one side.
            /// </summary>
            public override bool Invoke(Vallavan.Syntax.NamespaceName ns)
            {
                return !af.ae.Namespaces.NamespaceHasObjects(@this, ns);
            }
        }


        [Serializable]
        internal sealed class NamespaceIdentity : FSharpFunc<NamespaceName, NamespaceName>
        {
            /// <summary>
            /// The closure holds no state, so callers use the shared Instance instead of
            /// constructing new ones.
            /// </summary>
            internal NamespaceIdentity() {
            }

            public override NamespaceName Invoke(NamespaceName x)
            {
                return x;
            }

            internal static readonly NamespaceIdentity Instance = new NamespaceIdentity();
        }


        [Serializable]
        internal sealed class ResolvePathClosure
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.NamespacesPageViewModel @this;

            internal string Invoke(ObjectIndexProperty arg)
            {
                return @this.resolvePath.Invoke(arg);
            }
        }


        /// <summary>
        /// Behaves the same as NamespaceIdentity: it returns its argument unchanged and is shared
        /// through a single static Instance.
        /// </summary>
        [Serializable]
        internal sealed class NamespaceIdentityOther : FSharpFunc<NamespaceName, NamespaceName>
        {
            internal NamespaceIdentityOther() {
            }

            public override NamespaceName Invoke(NamespaceName x)
            {
                return x;
            }

            internal static readonly NamespaceIdentityOther Instance = new NamespaceIdentityOther();
        }


        [Serializable]
        internal sealed class PageKindMatches : FSharpFunc<PageNavigationItemViewModel, bool>
        {
            public Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind kind;

            internal PageKindMatches(Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind kind) {
                this.kind = kind;
            }
            
            public override bool Invoke(PageNavigationItemViewModel x)
            {
                // Returns true only for items whose PageKind equals the kind captured at
                // construction.
                return x.PageKind == kind;
            }
            
        }


        [Serializable]
        internal sealed class OpenNamespacesWindow : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            public Vallavan.Prism.ViewModel.NamespacesPageViewModel @_;

            internal OpenNamespacesWindow(Vallavan.Prism.ViewModel.NamespacesPageViewModel @_) {
                this.@_ = @_;
            }
            
            /// <summary>
            /// Builds a separate namespaces page with its own view model, reusing only the captured
            /// workspace service and path resolver, then shows it in a navigation window of its own.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(object _arg1)
            {
                    // The new window reuses the application's window service from the captured
                    // workspace, so the window comes from the same service as the rest of the
                    // application.
                    IWindowService windowService = @_.workspaceService.Application.WindowService;
                    NamespacesPageViewModel viewModel = new NamespacesPageViewModel(@_.workspaceService, @_.resolvePath);
                    // The default pages are added before the view model is placed in the
                    // navigation item.
                    viewModel.AddDefaultPages();
                    NavigationWindowViewModel vm = new NavigationWindowViewModel(PageNavigationItems.Provider, PrismSettings.Instance, "Namespaces");
                    vm.Pages.Add(PageNavigationItems.Create(PrismPageKind.Namespaces, FSharpOption<bool>.Some(true), FSharpOption<object>.Some(viewModel)));
                    // F# represents its unit value as null, so returning null is the normal F#
                    // result for a command with no value.
                    Microsoft.FSharp.Core.Unit unit = null;
                    System.Windows.Window window = windowService.GetWindow(PrismWindowKind.NavigationWindow);
                    // getParentWindow returns an F# option. When it is None, the value is null,
                    // the null-conditional yields null, and the window is shown without an owner.
                    window.Owner = Vallavan.Prism.ApplicationWindowExtensions.getParentWindow(System.Windows.Application.Current)?.Value;
                    // The data context is assigned before Show, so the window's bindings already
                    // have their view model when it first appears.
                    window.DataContext = vm;
                    window.Show();
                    return unit;
                
            }
        }
        

    }
}
