/*
 * Helpers for a namespace-name view model: one joins identifier names with dots for display, and
 * one gives a command action that selects the namespace in the workspace service.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

internal static class NamespaceNameModule
{
    internal static IEnumerable<string> names(IEnumerable<Identifier> x) => x.Select(identifier => identifier.Name);

    /// <summary>
    /// The Unit argument is ignored. The view model's names are read and joined on each call, so
    /// ["Sys","Io"] gives "Sys.Io".
    /// </summary>
    internal static FSharpFunc<Unit, string> ns(NamespaceNameViewModel x)
        => FuncConvert.FromFunc<Unit, string>(_ => string.Join('.', (IEnumerable<string>)x.names));

    internal static FSharpFunc<object, Unit> link(NamespaceNameViewModel viewModel)
        => FuncConvert.FromAction<object>(_ => viewModel.workspaceService.SelectNamespace(viewModel.nsName));
}
