using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog.Events;
using ObjectDependencyKind = Vallavan.Index.ObjectDependencyKind;

namespace af.ae
{
    /// <summary>
    /// The module's functions under the names the closures of h.ae call them by (the names follow
    /// the functions' order in Container.cs).
    /// </summary>
    internal static partial class Container
    {
        internal static bool MatchesText(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel viewModel, Vallavan.Syntax.ModuleSearchFilter filter, Unit unitVar) =>
            ModuleMatches(viewModel, filter, unitVar);

        internal static bool MatchesModule(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel viewModel, Vallavan.Syntax.ModuleSearchFilter filter, Unit unitVar) =>
            ModuleDefinitionMatches(viewModel, filter, unitVar);
    }
}
