/*
 * Holds the closures behind an object reference view model's commands. These cover a page layout
 * visualizer, navigation to page elements, a search for other pages that show a field, path
 * copying, module selection, table relation and field transfer dialogs, link following, bookmarks
 * and AST saving. Each closure captures the view model and reaches the workspace through its
 * context. Two async chains run in a fixed order: BindResolvedFactBoxes waits for the fact boxes
 * and then runs ShowResolvedLayout, and CopyPathCommand delays CopyPathBody, which binds
 * BindNodePath to CopyResolvedPath. ReloadPageLayout hands itself back to the visualizer, so every
 * reload keeps the first set of callbacks.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Vallavan.Prism.ViewModel;

namespace h.ae
{
internal static partial class Container
{
  internal sealed partial class ShowResolvedLayout : FSharpFunc<Vallavan.Services.WorkspaceQuery.FactBox[], FSharpAsync<Unit>>
  {
    /// <summary>
    /// Only stores the view model, the base object symbol, the optional table symbol and the
    /// unresolved layout; all the work waits until the resolved fact boxes arrive in Invoke.
    /// </summary>
    internal ShowResolvedLayout(ObjectReferenceViewModel @this, int baseSym, FSharpOption<int> tableSymOpt, Vallavan.Services.WorkspaceQuery.PageLayout layout) { this.@this = @this; this.baseSym = baseSym; this.tableSymOpt = tableSymOpt; this.layout = layout; }
    public override FSharpAsync<Unit> Invoke(
      Vallavan.Services.WorkspaceQuery.FactBox[] resolvedFBArr)
    {
      // Builds a new layout that keeps every part of the captured one except the fact boxes, which
      // are replaced by the resolved array converted to a list; the captured layout value is left
      // as it was.
      Vallavan.Services.WorkspaceQuery.PageLayout layout2 =
        new Vallavan.Services.WorkspaceQuery.PageLayout(layout.Kind,
        layout.HeaderTabs, layout.ContentTabs, layout.FooterTabs,
        layout.Repeater, layout.RepeaterColumns, layout.Actions,
        ArrayModule.ToList(resolvedFBArr));
      // The navigation and field-usage callbacks are created once and also handed to the reload
      // callback, so views reopened through a reload use these same instances.
      FSharpFunc<Tuple<int, string>, Unit> navigate =
        new Container.NavigateToPageElement(@this);
      FSharpFunc<string, FSharpList<Tuple<string, string>>>
        onFindFieldUsages = new Container.FindFieldUsages(@this, baseSym, tableSymOpt);
      FSharpFunc<Tuple<string, Vallavan.Services.WorkspaceQuery.PageLayout>,
        Unit> onReload = new Container.ReloadPageLayout(@this, navigate,
        onFindFieldUsages);
      // Opens the visualizer under the view model's name with all three callbacks set to Some and
      // the context window as owner.
      Vallavan.Prism.Vm.PageLayoutVisualizer.show(@this.name, layout2,
        FSharpOption<FSharpFunc<Tuple<int, string>, Unit>>.Some(navigate),
        FSharpOption<FSharpFunc<string, FSharpList<Tuple<string, string>>>>.Some(
        onFindFieldUsages),
        FSharpOption<FSharpFunc<Tuple<string, Vallavan.Services.WorkspaceQuery.PageLayout>,
        Unit>>.Some(onReload), FSharpOption<Window>.Some(@this.context.Window));
      // The show call above runs synchronously, so the async step only needs to finish with unit.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class BindResolvedFactBoxes :
    FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public ObjectReferenceViewModel @this;

    public int baseSym;

    public FSharpOption<int> tableSymOpt;

    public Vallavan.Services.WorkspaceQuery.PageLayout layout;

    /// <summary>
    /// The pending fact-box computation is hidden from the debugger view; it is consumed once, when
    /// Invoke binds it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Vallavan.Services.WorkspaceQuery.FactBox[]>
      computation;
    internal BindResolvedFactBoxes(ObjectReferenceViewModel @this, int baseSym, FSharpOption<int> tableSymOpt, Vallavan.Services.WorkspaceQuery.PageLayout layout, FSharpAsync<Vallavan.Services.WorkspaceQuery.FactBox[]> computation) { this.@this = @this; this.baseSym = baseSym; this.tableSymOpt = tableSymOpt; this.layout = layout; this.computation = computation; }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Binds the fact-box computation within the current async activation, so ShowResolvedLayout
      // runs only after the array has been produced.
      return AsyncPrimitives.Bind(ctxt, computation,
        new Container.ShowResolvedLayout(@this, baseSym, tableSymOpt, layout));
    }
  }

  [Serializable]
  internal sealed partial class NavigateToPageElement :
    FSharpFunc<Tuple<int, string>, Unit>
  {
    public ObjectReferenceViewModel @this;
    internal NavigateToPageElement(ObjectReferenceViewModel @this) { this.@this = @this; }
    /// <summary>
    /// Resolves an (object symbol, element name) pair to a link, first match wins: a page control
    /// with that name, then a page action, then the object itself through its navigation path. For
    /// example, a name that matches no control but does match an action navigates to the action; if
    /// all three lookups give None, nothing happens.
    /// </summary>
    public override Unit Invoke(Tuple<int, string> tupledArg)
    {
      int objectSym = tupledArg.Item1;
      string elementName = tupledArg.Item2;
      FSharpOption<Vallavan.Semantics.Link> link;
      FSharpOption<Vallavan.Index.Symbol.IPageControlSymbolNode<Vallavan.Index.Symbol.SymbolContext>> pageControl =
        @this.context.Symbols.Object(objectSym).TryGetPageControl(elementName);
      // An F# option None is null at runtime, so these null checks test for None.
      if (pageControl != null)
      { Vallavan.Index.Symbol.IPageControlSymbolNode<Vallavan.Index.Symbol.SymbolContext> value =
          pageControl.Value;
        // The control link carries no second identifier (ValueNone) and is globalized against
        // objectSym and the workspace symbols before use.
        link = FSharpOption<Vallavan.Semantics.Link>.Some(Vallavan.Semantics.Link.NewPageControlLink(value.Identifier,
          FSharpValueOption<Vallavan.Syntax.Identifier>.ValueNone).Globalize(objectSym, @this.context.Symbols));
      }
      else
      { link = null; }
      // The action lookup runs only when no control produced a link, so a control and an action
      // sharing a name resolve to the control.
      if (link == null)
      { FSharpOption<Vallavan.Index.Symbol.IPageActionSymbolNode<Vallavan.Index.Symbol.SymbolContext>> pageAction =
          @this.context.Symbols.Object(objectSym).TryGetPageAction(elementName);
        if (pageAction != null)
        { Vallavan.Index.Symbol.IPageActionSymbolNode<Vallavan.Index.Symbol.SymbolContext> value2 =
            pageAction.Value;
          link = FSharpOption<Vallavan.Semantics.Link>.Some(Vallavan.Semantics.Link.NewPageActionLink(value2.Identifier).Globalize(objectSym, @this.context.Symbols));
        }
      }
      // Falls back to the object's own navigation path, whose TryLink may itself give None.
      if (link == null)
      { link =
          Vallavan.Prism.WorkspaceSession.NavigationPath.OfObjectSymbol(@this.context.Symbols,
          objectSym).TryLink(@this.context.Symbols);
      }
      if (link != null)
      { Vallavan.Semantics.Link value3 = link.Value;
        // Both extra navigation options are passed as null.
        @this.context.Navigator.GoTo(new Vallavan.Prism.LinkNavigationOptions(value3, null,
          null));
      }
      // Null is the runtime value of F# unit.
      return null;
    }
  }

  [Serializable]
  internal sealed partial class FindFieldUsages :
    FSharpFunc<string, FSharpList<Tuple<string, string>>>
  {
    public ObjectReferenceViewModel @this;

    public int baseSym;

    public FSharpOption<int> tableSymOpt;
    internal FindFieldUsages(ObjectReferenceViewModel @this, int baseSym, FSharpOption<int> tableSymOpt) { this.@this = @this; this.baseSym = baseSym; this.tableSymOpt = tableSymOpt; }
    /// <summary>
    /// Gives an empty list when no table symbol was captured. Otherwise it scans every object
    /// symbol, keeps the candidate pages, turns each one that shows the field into a (page name,
    /// "Standard") pair, and sorts the pairs by page name.
    /// </summary>
    public override FSharpList<Tuple<string, string>> Invoke(
      string fieldName)
    {
      if (tableSymOpt == null)
      { return FSharpList<Tuple<string, string>>.Empty; }
      int tableSym = tableSymOpt.Value;
      // Reads from the inside out: filter the workspace object symbols, choose the pages that
      // match, build a list, then sort it.
      return ListModule.SortBy<Tuple<string, string>, string>(UsageSortKey.Instance,
        SeqModule.ToList(SeqModule.Choose<int, Tuple<string, string>>(new PageUsageOfField(@this, fieldName,
        tableSym), SeqModule.Filter<int>(new IsCandidatePage(@this, baseSym),
        @this.context.Symbols.ObjectSymbols))));
    }
  }

  [Serializable]
  internal sealed partial class IsCandidatePage :
    FSharpFunc<int, bool>
  {
    public ObjectReferenceViewModel @this;

    public int baseSym;
    internal IsCandidatePage(ObjectReferenceViewModel @this, int baseSym) { this.@this = @this; this.baseSym = baseSym; }
    /// <summary>
    /// True only for a symbol other than the base one whose object type is Page; any other type,
    /// and the base symbol itself, give false.
    /// </summary>
    public override bool Invoke(int s)
    {
      if (s != baseSym)
      { Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols =
          @this.context.Symbols;
        if (symbols.Object(s).ObjectType == Vallavan.Syntax.ObjectType.Page)
        { symbols = @this.context.Symbols;
          return !(symbols.Object(s).ObjectType == Vallavan.Syntax.ObjectType.PageExtension);
        }
      }
      return false;
    }
  }

  [Serializable]
  internal sealed partial class PageUsageOfField :
    FSharpFunc<int, FSharpOption<Tuple<string, string>>>
  {
    public ObjectReferenceViewModel @this;

    public string fieldName;

    public int tableSym;
    internal PageUsageOfField(ObjectReferenceViewModel @this, string fieldName, int tableSym) { this.@this = @this; this.fieldName = fieldName; this.tableSym = tableSym; }
    /// <summary>
    /// Maps a page to Some(page name, "Standard") when its SourceTable resolves to the captured
    /// table and it has a control named after the field; in every other case it gives None.
    /// </summary>
    public override FSharpOption<Tuple<string, string>> Invoke(int s)
    {
      FSharpOption<int> sourceTable;
      // The SourceTable reference is resolved relative to page s. A missing property or an
      // unresolved reference leaves sourceTable as None, which can never equal Some(tableSym).
      FSharpOption<Vallavan.Syntax.ObjectReference> objectReferenceProperty =
        @this.context.Symbols.Object(s).TryGetObjectReferenceProperty("SourceTable");
      if (objectReferenceProperty != null)
      { Vallavan.Syntax.ObjectReference value =
          objectReferenceProperty.Value;
        FSharpValueOption<int> declarationSymbol =
          @this.context.Symbols.TryObjectSymbol(s, value);
        if (declarationSymbol.IsSome)
        { sourceTable = FSharpOption<int>.Some(declarationSymbol.Item); }
        else
        { sourceTable = null; }
      }
      else
      { sourceTable = null; }
      // Compares the options structurally, so only a resolved source table with the same symbol
      // value passes; None is null and fails the comparison.
      if (object.Equals(sourceTable, FSharpOption<int>.Some(tableSym)))
      { string pageName = @this.context.Symbols.Name(s);
        // The field name is looked up as a page control name, so a page on the right table that
        // does not place the field yields None.
        if (@this.context.Symbols.Object(s).TryGetPageControl(fieldName) != null)
        { return FSharpOption<Tuple<string, string>>.Some(new Tuple<string, string>(pageName,
            "Standard")); }
        return null;
      }
      return null;
    }
  }

  /// <summary>
  /// Sort key for usage pairs: the page name. F# list sorting on string keys is a stable ordinal
  /// sort, so "Zeta" sorts before "alpha".
  /// </summary>
  [Serializable]
  internal sealed class UsageSortKey : FSharpFunc<Tuple<string, string>, string>
  {
    [DebuggerNonUserCode]
    internal UsageSortKey()
    {

    }

    public override string Invoke(Tuple<string, string> tupledArg)
    {
      return tupledArg.Item1;
    }

    /// <summary>
    /// Holds no state, so a single shared instance serves every sort.
    /// </summary>
    internal static readonly UsageSortKey Instance = new UsageSortKey();
  }

  [Serializable]
  internal sealed partial class ReloadPageLayout :
    FSharpFunc<Tuple<string, Vallavan.Services.WorkspaceQuery.PageLayout>, Unit>
  {
    public ObjectReferenceViewModel @this;

    public FSharpFunc<Tuple<int, string>, Unit> navigate;

    public FSharpFunc<string, FSharpList<Tuple<string, string>>>
      onFindFieldUsages;
    internal ReloadPageLayout(ObjectReferenceViewModel @this, FSharpFunc<Tuple<int, string>, Unit> navigate, FSharpFunc<string, FSharpList<Tuple<string, string>>> onFindFieldUsages) { this.@this = @this; this.navigate = navigate; this.onFindFieldUsages = onFindFieldUsages; }
    /// <summary>
    /// Reopens the visualizer with the name and layout the visualizer supplies, and passes this
    /// same object as the reload callback so reloads can repeat. The field-usage callback stays
    /// bound to the base and table symbols of the first view.
    /// </summary>
    public override Unit Invoke(
      Tuple<string, Vallavan.Services.WorkspaceQuery.PageLayout> tupledArg)
    {
      Vallavan.Prism.Vm.PageLayoutVisualizer.show(tupledArg.Item1,
        tupledArg.Item2,
        FSharpOption<FSharpFunc<Tuple<int, string>, Unit>>.Some(navigate),
        FSharpOption<FSharpFunc<string, FSharpList<Tuple<string, string>>>>.Some(
        onFindFieldUsages),
        FSharpOption<FSharpFunc<Tuple<string, Vallavan.Services.WorkspaceQuery.PageLayout>,
        Unit>>.Some(this), FSharpOption<Window>.Some(@this.context.Window));
      return null;
    }
  }

  /// <summary>
  /// The command argument is ignored, and Delay defers CopyPathBody until the async runs, so the
  /// declaration reference is read at run time rather than when the command is built.
  /// </summary>
  [Serializable]
  internal sealed class CopyPathCommand<TArg> : FSharpFunc<TArg, FSharpAsync<Unit>>
  {
    public ObjectReferenceViewModel _;

    [DebuggerNonUserCode]
    internal CopyPathCommand(ObjectReferenceViewModel _)
    {
      this._ = _;
    }

    public override FSharpAsync<Unit> Invoke(TArg argument)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new CopyPathBody(_));
    }
  }

  [Serializable]
  internal sealed class CopyPathBody : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public ObjectReferenceViewModel _;

    [DebuggerNonUserCode]
    internal CopyPathBody(ObjectReferenceViewModel _)
    {
      this._ = _;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // When the declaration reference resolves to None, the async finishes without touching the
      // clipboard.
      FSharpOption<Vallavan.Semantics.DeclarationReference> declarationReferenceOption =
        _.declarationReference.Value;
      if (declarationReferenceOption == null)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      FSharpOption<Vallavan.Semantics.DeclarationReference> value = declarationReferenceOption;
      Vallavan.Semantics.DeclarationReference item = value.Value;
      // The context is cast to IMemoryUnsafeWorkspaceService to get the node path lookup; a
      // context that does not implement that interface makes the cast throw InvalidCastException.
      FSharpAsync<FSharpValueOption<Vallavan.Semantics.NodePath>> computation =
        ((Vallavan.Prism.IMemoryUnsafeWorkspaceService)_.context).TryNodePathAsync(item);

      // MakeAsync wraps BindNodePath, so the node path lookup and the copy run as one async
      // computation.
      return AsyncPrimitives.MakeAsync(new BindNodePath(_, computation));
    }
  }

  [Serializable]
  internal sealed class CopyResolvedPath :
    FSharpFunc<FSharpValueOption<Vallavan.Semantics.NodePath>, FSharpAsync<Unit>>
  {
    public ObjectReferenceViewModel _;

    [DebuggerNonUserCode]
    internal CopyResolvedPath(ObjectReferenceViewModel _)
    {
      this._ = _;
    }

    /// <summary>
    /// Does nothing when no node path was found. Otherwise it converts the path to a qualified
    /// prism path, puts its URI string on the clipboard and raises a copied-to-clipboard
    /// notification.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(FSharpValueOption<Vallavan.Semantics.NodePath> nodePathOption)
    {
      if (!nodePathOption.IsSome)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      Vallavan.Semantics.NodePath nodePath = nodePathOption.Item;

      Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols = _.context.Symbols;

      Vallavan.Syntax.PrismPath.PrismPath prismPath =
        Vallavan.Semantics.PrismPath.PrismPathResolution.nodePathToPrismPath(nodePath,
          Vallavan.Semantics.PrismPath.QNaming.Qualified, symbols);

      string uriString = prismPath.UriString;

      Clipboard.SetText(uriString);

      // Both extra arguments to the notification helper are null, and the returned notification is
      // not used here.
      Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationViewModel notification =
        Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.CopiedToClipboard(_.context.Notifications,
          null, null);

      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed class BindNodePath : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public ObjectReferenceViewModel _;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<FSharpValueOption<Vallavan.Semantics.NodePath>> computation;

    [DebuggerNonUserCode]
    internal BindNodePath(ObjectReferenceViewModel _,
      FSharpAsync<FSharpValueOption<Vallavan.Semantics.NodePath>> computation)
    {
      this._ = _;
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Runs the node path lookup within the current async activation and passes its result to
      // CopyResolvedPath.
      return AsyncPrimitives.Bind(ctxt, computation,
        new CopyResolvedPath(_));
    }
  }

  [Serializable]
  internal sealed class SelectModuleCommand : FSharpFunc<object, Unit>
  {
    public ObjectReferenceViewModel _;

    [DebuggerNonUserCode]
    internal SelectModuleCommand(ObjectReferenceViewModel _)
    {
      this._ = _;
    }

    /// <summary>
    /// The command argument is ignored; the module is selected by the id of the view model's module
    /// definition.
    /// </summary>
    public override Unit Invoke(object argument)
    {
      _.context.SelectModule(_.moduleDefinition.Id);
      return null;
    }
  }

  [Serializable]
  internal sealed class CanExploreTableRelations<TArg> :
    FSharpFunc<TArg, Vallavan.Prism.CommandArgumentStatus>
  {
    public ObjectReferenceViewModel _;

    [DebuggerNonUserCode]
    internal CanExploreTableRelations(ObjectReferenceViewModel _)
    {
      this._ = _;
    }

    /// <summary>
    /// Checks run in order, and the first failure reports its reason. A reference with no module
    /// gives "unknown module" even if the object is not a table; a known module on a table enables
    /// the command.
    /// </summary>
    public override Vallavan.Prism.CommandArgumentStatus Invoke(
      TArg argument)
    {
      FSharpValueOption<Guid> moduleOption = _.qualifiableObjectRef.Module;
      if (!moduleOption.IsSome)
      {
        return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure(
          "unknown module");
      }

      if (_.qualifiableObjectRef.Object.Type != Vallavan.Syntax.ObjectType.Table)
      {
        return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure(
          "object is not a table");
      }

      return Vallavan.Prism.CommandArgumentStatus.Enabled;
    }
  }

  [Serializable]
  internal sealed class ExploreTableRelations<TArg> : FSharpFunc<TArg, Unit>
  {
    public ObjectReferenceViewModel _;

    [DebuggerNonUserCode]
    internal ExploreTableRelations(ObjectReferenceViewModel _)
    {
      this._ = _;
    }

    public override Unit Invoke(TArg argument)
    {
      // An unresolved symbol leaves nothing to explore, and the command does nothing. The
      // can-execute check does not test whether the symbol resolves.
      FSharpValueOption<int> symbolOption = _.lazySymbol.Value;
      if (!symbolOption.IsSome)
      {
        return null;
      }
      // The resolved symbol is handed to the dialog service, which opens the table relations
      // dialog.
      _.context.WorkspaceDialogService.ExploreTableRelations(symbolOption.Item);
      return null;
    }
  }

  [Serializable]
  internal sealed class CanTransferFields<TArg> : FSharpFunc<TArg, Vallavan.Prism.CommandArgumentStatus>
  {
    public ObjectReferenceViewModel _;

    [DebuggerNonUserCode]
    internal CanTransferFields(ObjectReferenceViewModel _)
    {
      this._ = _;
    }

    /// <summary>
    /// Same module and table checks as for exploring relations, plus a third check that the lazy
    /// symbol resolves. TransferFields depends on this last check when it reads the symbol without
    /// testing it.
    /// </summary>
    public override Vallavan.Prism.CommandArgumentStatus Invoke(
      TArg argument)
    {
      FSharpValueOption<Guid> moduleOption = _.qualifiableObjectRef.Module;
      if (!moduleOption.IsSome)
      {
        return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure(
          "unknown module");
      }

      if (_.qualifiableObjectRef.Object.Type != Vallavan.Syntax.ObjectType.Table)
      {
        return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure(
          "object is not a table");
      }

      FSharpValueOption<int> symbolOption = _.lazySymbol.Value;
      if (!symbolOption.IsSome)
      {
        return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure(
          "object not found");
      }

      return Vallavan.Prism.CommandArgumentStatus.Enabled;
    }
  }

  [Serializable]
  internal sealed class TransferFields<TArg> : FSharpFunc<TArg, Unit>
  {
    public ObjectReferenceViewModel _;

    [DebuggerNonUserCode]
    internal TransferFields(ObjectReferenceViewModel _)
    {
      this._ = _;
    }

    public override Unit Invoke(TArg argument)
    {
      // Assumes the symbol resolved, as CanTransferFields requires; invoking the command without
      // that check would make Value throw on ValueNone.
      int s = _.lazySymbol.Value.Value;
      FSharpFunc<int, bool> sourceTableFilter = new IsOtherTable(_, s);

      // The picker is titled "Select source table", limited by the filter, and given null for its
      // last argument; cancelling returns ValueNone and the command stops.
      FSharpValueOption<int> srcpkOption =
        _.context.WorkspaceDialogService.OpenObjectPicker(
          "Select source table", FSharpOption<FSharpFunc<int, bool>>.Some(sourceTableFilter), null);

      if (!srcpkOption.IsSome)
      {
        return null;
      }

      // The picked source table comes first and the current table, the target, comes second.
      _.context.WorkspaceDialogService.OpenTransferFieldsDialog(srcpkOption.Item, s, null);
      return null;
    }
  }

  [Serializable]
  internal sealed class IsOtherTable : FSharpFunc<int, bool>
  {
    public ObjectReferenceViewModel _;

    public int targetTable;

    [DebuggerNonUserCode]
    internal IsOtherTable(ObjectReferenceViewModel _, int targetTable)
    {
      this._ = _;
      this.targetTable = targetTable;
    }

    /// <summary>
    /// Keeps only tables other than the target. For example, with target 42, table 7 passes while
    /// table 42 and any page fail.
    /// </summary>
    public override bool Invoke(int candidateObject)
    {
      if (_.context.Symbols.Object(candidateObject).ObjectType == Vallavan.Syntax.ObjectType.Table)
      {
        return candidateObject != targetTable;
      }

      return false;
    }
  }

  [Serializable]
  internal sealed partial class FollowLink : FSharpFunc<object, Unit>
  {
    public ObjectReferenceViewModel @this;
    /// <summary>
    /// Dispatches on the argument's runtime type. A linkable view model with a link and a bare link
    /// view model are dereferenced through DereferenceFrom. A linkable view model without a link
    /// skips the else-if chain and, like every other argument, falls through to dereferencing this
    /// view model with ReloadPolicy.Load.
    /// </summary>
    public override Unit Invoke(object arg)
    {
      if (arg is Vallavan.Prism.ViewModel.DeclarationLinkableViewModel)
      { Vallavan.Prism.ViewModel.DeclarationLinkableViewModel declarationLinkableViewModel =
          (Vallavan.Prism.ViewModel.DeclarationLinkableViewModel)arg;
        Vallavan.Prism.ViewModel.DeclarationLinkViewModel link = declarationLinkableViewModel.link;
        if (link != null)
        { af.ae.Container.DereferenceFrom(@this, declarationLinkableViewModel.link.link);
          return null; }
      }
      else if (arg is Vallavan.Prism.ViewModel.DeclarationLinkViewModel)
      { Vallavan.Prism.ViewModel.DeclarationLinkViewModel declarationLinkViewModel =
          (Vallavan.Prism.ViewModel.DeclarationLinkViewModel)arg;
        af.ae.Container.DereferenceFrom(@this, declarationLinkViewModel.link);
        return null; }
      else if (arg is Vallavan.Prism.ViewModel.ObjectReferenceViewModel)
      { @this.Dereference(Vallavan.Prism.ReloadPolicy.Load, null);
        return null; }
      @this.Dereference(Vallavan.Prism.ReloadPolicy.Load, null);
      return null;
    }
  }

  [Serializable]
  internal sealed partial class ToggleBookmark : FSharpFunc<object, Unit>
  {
    public ObjectReferenceViewModel @this;
    public override Unit Invoke(object argument)
    {
      // Flips the flag, stores it through Set with the property name IsBookmarked, and invalidates
      // the overview ruler before any persistence is attempted.
      bool isBookmarked = !this.@this.isBookmarked;
      this.@this.Set(ref this.@this.isBookmarked, isBookmarked, "IsBookmarked");
      Vallavan.Prism.Mvvm.OverviewRuler.Invalidate();
      FSharpValueOption<int> symbolOption =
        this.@this.lazySymbol.Value;
      // Persistence happens only when the symbol resolves; otherwise the flag changes in the view
      // model alone and no bookmark is added or removed.
      if (symbolOption.IsSome)
      { int value = symbolOption.Item;
        Vallavan.Prism.WorkspaceSession.NavigationPath mayBeFragment =
          Vallavan.Prism.WorkspaceSession.NavigationPath.OfObjectSymbol(this.@this.context.Symbols, value);
        // Reads the flag after the flip: true adds a bookmark for the object's navigation path in
        // the workspace source, false removes it.
        if (this.@this.isBookmarked)
        { this.@this.context.Application.WorkspaceMetadataManager.AddBookmark(this.@this.context.WorkspaceSource,
            mayBeFragment);
          return null; }
        this.@this.context.Application.WorkspaceMetadataManager.RemoveBookmark(this.@this.context.WorkspaceSource,
          mayBeFragment);
        return null; }
      return null;
    }
  }

  [Serializable]
  internal sealed partial class SaveObjectAst<TArg> : FSharpFunc<TArg, Unit>
  {
    public ObjectReferenceViewModel @this;

    /// <summary>
    /// An unresolved symbol makes the command do nothing; a resolved one opens the save dialog with
    /// the symbol wrapped in Some.
    /// </summary>
    public override Unit Invoke(TArg argument)
    {
      FSharpValueOption<int> symbolOption =
        this.@this.lazySymbol.Value;

      if (!symbolOption.IsSome)
      {
        return null;
      }

      int value = symbolOption.Item;
      this.@this.context.WorkspaceDialogService.SaveObjectAstDialog(
        FSharpOption<int>.Some(value));

      return null;
    }
  }

  [Serializable]
  internal sealed class DefaultXamlPath : FSharpFunc<Unit, Vallavan.Basis.XamlPath.XamlPath>
  {
    [DebuggerNonUserCode]
    internal DefaultXamlPath()
    {
    }

    /// <summary>
    /// Holds no state and delegates to ElementPath; the shared Instance is used instead of new
    /// allocations.
    /// </summary>
    public override Vallavan.Basis.XamlPath.XamlPath Invoke(Unit a)
    {
      return af.ae.Container.ElementPath();
    }

    internal static readonly DefaultXamlPath Instance = new DefaultXamlPath();
  }
}
}
