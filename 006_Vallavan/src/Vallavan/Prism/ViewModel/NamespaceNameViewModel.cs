/*
 * Wraps a qualified name for display as a namespace. The identifier names are copied into an
 * immutable array up front, while the dotted full text is formatted only on first read. A
 * namespace-typed form is kept for IsGlobal and for navigation, and navigating asks the workspace
 * service to select it.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

public sealed class NamespaceNameViewModel : ViewModel {

    internal IMemorySafeWorkspaceService workspaceService;
    internal ImmutableArray<string> names;
    internal Lazy<string> fullName;
    internal NamespaceName nsName;

    internal NamespaceNameViewModel(IMemorySafeWorkspaceService workspaceService, QualifiedName qname) {
        this.workspaceService = workspaceService;
        names = ImmutableArray.CreateRange(qname.Identifiers.Select(id => id.Name)); // not lazy intentionally
        // A name that is not already a NamespaceName is rebuilt from its identifiers, so nsName is
        // always a namespace.
        nsName = qname is NamespaceName namespaceName
            ? namespaceName
            : NamespaceName.Named(qname.Identifiers); // parameter qname could be qualfied name in case of ResourceReference
        fullName = new Lazy<string>(() => qname.ToString());
    }

    public string FullName => fullName.Value;
    public ImmutableArray<string> Names => names;
    /// <summary>
    /// With no identifiers the index is -1, so this expects at least one name.
    /// </summary>
    public string LastName => names[names.Length - 1];
    public NamespaceName NamespaceName => nsName;
    public bool IsGlobal => nsName.IsGlobal;

    public static NamespaceNameViewModel Of(IMemorySafeWorkspaceService workspaceService, QualifiedName qname) {
        return new NamespaceNameViewModel(workspaceService, qname);
    }

    /// <summary>
    /// Each read creates a new command; its parameter is ignored and it always selects nsName.
    /// </summary>
    public ICommand NavigateCommand =>
        FuncCommand.New(FuncConvert.FromAction<object>(_ => workspaceService.SelectNamespace(nsName)));
}
