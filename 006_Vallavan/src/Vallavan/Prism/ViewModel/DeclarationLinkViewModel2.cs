/*
 * Sealed tree-node view model holding a Link, an IWorkspaceService reference and an integer
 * initState; it adds no methods, so any behavior comes from TreeNodeViewModel.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using op_BarBarBar = Microsoft.FSharp.Collections.ListModule;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Tree;
  [System.Serializable]
  [Microsoft.FSharp.Core.SealedAttribute()]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public sealed class DeclarationLinkViewModel2 : TreeNodeViewModel
  {
    internal Link link;

    internal IWorkspaceService context;

    internal int initState;
  }
}
