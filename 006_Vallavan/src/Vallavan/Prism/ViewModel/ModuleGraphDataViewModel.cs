/*
 * Represents a module node in the graph, identified by a node id and a module Guid, with its
 * details kept alongside the shared context.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Semantics;
using Vallavan.Workspace;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[Sealed]
public sealed partial class ModuleGraphDataViewModel : GraphDataViewModel
{
  internal int nodeId;
  internal Guid moduleId;
  internal IGraphNodeViewModelContext context;
  internal Module details;
  public override ICommand NavigateCommand
  {
    get
    {
      // Each read yields a new synchronous command that forwards the command parameter to
      // Navigate.
      return Command.Sync<Object>(delegate(Object o)
      {
        Navigate(o);
      }, null);
    }
  }
}
