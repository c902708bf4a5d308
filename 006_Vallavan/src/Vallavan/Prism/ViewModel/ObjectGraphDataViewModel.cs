/*
 * Represents a graph node that stands for a qualified object reference. Its id, type and display
 * name are derived from that reference and from the workspace symbol index.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[Sealed]
public sealed partial class ObjectGraphDataViewModel : GraphDataViewModel
{
  internal QualifiedObjectReference qoref;
  internal int nodeId;
  internal IGraphNodeViewModelContext context;
  public int? ObjectId
  {
    get
    {
      // Two lookups run in sequence: the reference is resolved to a context-free symbol, then that
      // symbol to an id. If either lookup gives nothing, the result is null.
      WorkspaceSymbolIndex symbols = context.Workspace.Symbols;
      FSharpValueOption<int> symbol = symbols.TryContextFreeObjectSymbol(qoref);
      FSharpValueOption<int> iD;
      if (symbol.IsSome)
      {
        iD = symbols.Id(symbol.Item);
      }
      else
      {
        iD = FSharpValueOption<int>.ValueNone;
      }
      int? nullable;
      if (iD.IsSome)
      {
        nullable = new int?(iD.Item);
      }
      else
      {
        nullable = new int?();
      }
      return nullable;
    }
  }

  public ObjectType Type
  {
    get
    {
      return qoref.Object.Type;
    }
  }

  public string Name
  {
    get
    {
      QualifiedObjectReference qualifiedObjectReference = qoref;
      ObjectReference objectReference = qualifiedObjectReference.Object;
      string result;
      FSharpValueOption<QualifiedName> qualifiedName = ReferenceExtensions.TryQualifiedName(objectReference.Reference);
      if (qualifiedName.IsSome)
      {
        // Takes the last identifier, so identifiers A, B, C give C; this expects at least one
        // identifier. References without a qualified name give null.
        result = qualifiedName.Item.Identifiers[qualifiedName.Item.Identifiers.Length - 1].Name;
      }
      else
      {
        result = null;
      }
      return result;
    }
  }

  public override ICommand NavigateCommand
  {
    get
    {
      // Each read returns a new asynchronous command that hands the parameter to NavigateAsync.
      return Command.Async<Object>(delegate(Object o)
      {
        return NavigateAsync(o);
      }, null);
    }
  }
}
