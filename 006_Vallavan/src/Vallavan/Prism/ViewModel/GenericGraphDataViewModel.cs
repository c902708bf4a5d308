/*
 * Presents one generic graph node to the UI by reading its optional link, name, label and step
 * position. The F# value options are turned into nullable values, or into null for binding. The
 * link drives navigation, the local key and the declaration path, which resolves the link against
 * the workspace symbols through context. Step fields place the node in a numbered flow: stepNumber
 * is a fixed value, while stepTotal is a function called on each read. Dispatch nodes also get a
 * trigger classification and a shortened label.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Semantics;
using Vallavan.Workspace;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[Sealed]
public sealed partial class GenericGraphDataViewModel : GraphDataViewModel
{
  /// <summary>
  /// Held as a function rather than a value, so StepTotal and IsLastStep call it on every read and
  /// nothing is cached.
  /// </summary>
  internal FSharpValueOption<FSharpFunc<Unit, int>> stepTotal;
  internal FSharpValueOption<int> stepNumber;
  internal int nodeId;
  internal FSharpValueOption<string> name;
  internal FSharpValueOption<Link> link;
  internal NodeLabel label;
  internal bool isPublisher;
  internal FSharpOption<object> descriptor;
  internal IGraphNodeViewModelContext context;
  public override object VisualNodePath
  {
    get
    {
      FSharpValueOption<int> symbolId;
      FSharpValueOption<Link> l = link;
      if (l.IsSome)
      {
        // The symbol id comes from the link as given, resolved against the workspace symbol index.
        symbolId = l.Item.TryContextFreeObjectSymbol(context.Workspace.Symbols);
      }
      else
      {
        symbolId = FSharpValueOption<int>.ValueNone;
      }
      FSharpValueOption<int> localKey;
      FSharpValueOption<Link> l2 = link;
      FSharpValueOption<Link> localizedLink;
      if (l2.IsSome)
      {
        // The local key, by contrast, is taken from the localized link. The LocalKey property
        // below reads the unlocalized link instead.
        localizedLink = FSharpValueOption<Link>.NewValueSome(l2.Item.Localize);
      }
      else
      {
        localizedLink = FSharpValueOption<Link>.ValueNone;
      }
      FSharpValueOption<Link> l3 = localizedLink;
      FSharpValueOption<int> key;
      if (l3.IsSome)
      {
        key = l3.Item.LocalKey;
      }
      else
      {
        key = FSharpValueOption<int>.ValueNone;
      }
      localKey = key;
      object declarationPathUiAsync;
      // Both parts are required: if the link is absent or either lookup yields nothing, the path
      // is null. The cast of the workspace to IMemoryUnsafeWorkspaceService throws
      // InvalidCastException if the workspace does not implement that interface.
      if (symbolId.IsSome && localKey.IsSome)
      {
        declarationPathUiAsync = AsyncValueViewModelTypeExtensions.ToAsyncValueViewModel<object>(((IMemoryUnsafeWorkspaceService)context.Workspace).GetDeclarationPathUiAsync(symbolId.Item, localKey.Item, FSharpOption<bool>.Some(false)), null);
      }
      else
      {
        declarationPathUiAsync = null;
      }
      return declarationPathUiAsync;
    }
  }

  public int? StepNumber
  {
    get
    {
      FSharpValueOption<int> s = stepNumber;
      int? nullable;
      if (s.IsSome)
      {
        nullable = new int?(s.Item);
      }
      else
      {
        nullable = new int?();
      }
      return nullable;
    }
  }

  public int? StepTotal
  {
    get
    {
      FSharpValueOption<FSharpFunc<Unit, int>> stepTotal = this.stepTotal;
      FSharpValueOption<int> total;
      if (stepTotal.IsSome)
      {
        FSharpFunc<Unit, int> stepTotal2 = stepTotal.Item;
        total = FSharpValueOption<int>.NewValueSome(stepTotal2.Invoke(null));
      }
      else
      {
        total = FSharpValueOption<int>.ValueNone;
      }
      FSharpValueOption<int> v = total;
      int? nullable;
      if (v.IsSome)
      {
        nullable = new int?(v.Item);
      }
      else
      {
        nullable = new int?();
      }
      return nullable;
    }
  }

  public override bool? IsFirstStep
  {
    get
    {
      FSharpValueOption<bool> tag;
      FSharpValueOption<int> s = stepNumber;
      FSharpValueOption<bool> tag2;
      if (s.IsSome)
      {
        // Steps are numbered from 1. A stepNumber of 1 gives true, a stepNumber of 3 gives false,
        // and no step number gives null.
        if (s.Item == 1)
        {
          tag2 = FSharpValueOption<bool>.NewValueSome(true);
        }
        else
        {
          tag2 = FSharpValueOption<bool>.NewValueSome(false);
        }
      }
      else
      {
        tag2 = FSharpValueOption<bool>.ValueNone;
      }
      tag = tag2;
      bool? nullable;
      if (tag.IsSome)
      {
        nullable = new bool?(tag.Item);
      }
      else
      {
        nullable = new bool?();
      }
      return nullable;
    }
  }

  public override bool? IsLastStep
  {
    get
    {
      FSharpValueOption<bool> tag;
      FSharpValueOption<int> s = stepNumber;
      FSharpValueOption<FSharpFunc<Unit, int>> stepTotal = this.stepTotal;
      FSharpValueOption<bool> tag2;
      // Needs both values. With stepNumber 5 and a total of 5 the result is true; with stepNumber
      // 4 and a total of 5 it is false.
      if (s.IsSome && stepTotal.IsSome)
      {
        FSharpFunc<Unit, int> stepTotal2 = stepTotal.Item;
        int stepNumber = s.Item;
        tag2 = FSharpValueOption<bool>.NewValueSome(stepNumber == stepTotal2.Invoke(null));
      }
      else
      {
        tag2 = FSharpValueOption<bool>.ValueNone;
      }
      tag = tag2;
      bool? nullable;
      if (tag.IsSome)
      {
        nullable = new bool?(tag.Item);
      }
      else
      {
        nullable = new bool?();
      }
      return nullable;
    }
  }

  public bool? CanCodeTrigger
  {
    get
    {
      bool? nullable;
      // Null for non-dispatch nodes. Otherwise true only when the label field is a dispatch label
      // that is not user-triggered.
      if (IsDispatch)
      {
        NodeLabel label = this.label;
        nullable = new bool?(NodeLabelClassification.isDispatch(label) && !NodeLabelClassification.IsUserTriggered(label));
      }
      else
      {
        nullable = new bool?();
      }
      return nullable;
    }
  }

  public bool? CanUserTrigger
  {
    get
    {
      bool? nullable;
      if (IsDispatch)
      {
        nullable = new bool?(NodeLabelClassification.IsUserTriggered(label));
      }
      else
      {
        nullable = new bool?();
      }
      return nullable;
    }
  }

  public override ICommand NavigateCommand
  {
    get
    {
      FSharpValueOption<Link> l = link;
      // Without a link the getter returns null, so no navigation command is bound. The link is
      // copied into a local, so the command keeps the link as it was read at this moment.
      if (l.IsSome)
      {
        Link link = l.Item;
        return Command.Async<Object>(delegate(Object parameter)
        {
          return navigateToLinkAsync(context.Workspace, link, context.SearchOptions, context.UxState);
        }, null);
      }
      return null;
    }
  }

  public string FriendlyLabel
  {
    get
    {
      string result;
      result = label.ToString();
      if (IsDispatch)
      {
        string s = result;
        int count = s.Length - 8;
        // Dispatch labels lose their last 8 characters. A 20-character label keeps its first 12,
        // and a label of 8 characters or fewer becomes an empty string.
        result = count > 0 ? s.Substring(0, count) : string.Empty;
      }
      return result;
    }
  }

  public string Name
  {
    get
    {
      FSharpValueOption<string> n = name;
      string result;
      if (n.IsSome)
      {
        result = n.Item;
      }
      else
      {
        result = null;
      }
      return result;
    }
  }

  public int? LocalKey
  {
    get
    {
      FSharpValueOption<int> v;
      FSharpValueOption<Link> l = link;
      if (l.IsSome)
      {
        // Null when there is no link or when the link carries no local key.
        v = l.Item.LocalKey;
      }
      else
      {
        v = FSharpValueOption<int>.ValueNone;
      }
      FSharpValueOption<int> fSharpValueOption = v;
      int? nullable;
      if (fSharpValueOption.IsSome)
      {
        nullable = new int?(fSharpValueOption.Item);
      }
      else
      {
        nullable = new int?();
      }
      return nullable;
    }
  }
}
