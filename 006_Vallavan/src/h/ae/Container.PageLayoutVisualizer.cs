using System;
using System.Threading;

namespace h.ae;

internal static partial class Container
{
#if OTHER_VERSION // the attribute is on PageLayoutVisualizerBody's piece in Container.SourceAndLayoutCommands.cs
  [System.Serializable]
#endif
  internal sealed partial class PageLayoutVisualizerBody : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    /// <summary>
    /// Invoking with unit builds the lookup workflow but does not run it; PageLayoutVisualizerTryWith receives the delayed
    /// computation.
    /// </summary>
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
    {
      // Delay defers the symbol lookup until the returned async is actually run, not when Invoke
      // is called.
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new Container.ObjectLookupStart(@this));
      return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Container.PageLayoutVisualizerTryWith(@this, computation));
    }
  }
  [System.Serializable]
  internal sealed class ObjectLookupContinuation : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Workspace.ObjectLookupResult, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
    internal ObjectLookupContinuation(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this) { this.@this = @this; }
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Workspace.ObjectLookupResult result)
    {
      Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Syntax.AlObject> body = result.Body;
      Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationViewModel notificationViewModel;
      // ValueOption tag 1 is ValueSome. Any other tag means no AL object was parsed, so the user
      // is notified and nothing more runs.
      if (body.Tag != 1)
      {
        notificationViewModel = Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.WarningTrace(@this.context.Notifications, "Show Page Layout", Microsoft.FSharp.Core.FSharpOption<string>.Some("Page layout preview is not available (no parsed AL object)."), null, null, null, null, null);
        // Zero completes the workflow normally, so a missing object ends with a notification
        // rather than an exception.
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      Vallavan.Syntax.AlObject alObject = body.Item;
      // CancellationToken.None means the outline query cannot be cancelled once it has started.
      // The two true flags are passed straight to OutlineQueryOptions.
      Microsoft.FSharp.Control.FSharpAsync<Vallavan.Services.WorkspaceQuery.OutlineQueryResult> computation = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<Vallavan.Services.WorkspaceQuery.OutlineQueryResult>(Vallavan.Services.WorkspaceQuery.OutlineQuery.run(new Vallavan.Services.WorkspaceQuery.OutlineQueryOptions(@this.context.Symbols, @this.lazySymbol.Value.Value, true, true, CancellationToken.None)));
      // The outline result is handed to OutlineBind together with alObject, because
      // OutlineContinuation needs the object to decide the layout kind.
      return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Container.OutlineBind(@this, alObject, computation));
    }
  }
  [System.Serializable]
  internal sealed class ObjectLookupBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
  {
    public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Control.FSharpAsync<Vallavan.Workspace.ObjectLookupResult> computation;
    internal ObjectLookupBind(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, Microsoft.FSharp.Control.FSharpAsync<Vallavan.Workspace.ObjectLookupResult> computation) { this.@this = @this; this.computation = computation; }
    public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
    {
      // The lookup result goes to ObjectLookupContinuation only after the lookup async completes.
      // A failure there skips the continuation.
      return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Vallavan.Workspace.ObjectLookupResult>(ctxt, computation, new Container.ObjectLookupContinuation(@this));
    }
  }
  [System.Serializable]
  internal sealed class ObjectLookupStart : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
    internal ObjectLookupStart(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this) { this.@this = @this; }
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
    {
      Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols = @this.context.Symbols;
      // The lookup runs against the workspace symbol index for the page's own symbol.
      Microsoft.FSharp.Control.FSharpAsync<Vallavan.Workspace.ObjectLookupResult> computation = Vallavan.Workspace.ObjectLookup.LookupObjectAsync(symbols, @this.lazySymbol.Value.Value);
      return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Container.ObjectLookupBind(@this, computation));
    }
  }
  [System.Serializable]
  internal sealed class OutlineContinuation : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.OutlineQueryResult, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
    public Vallavan.Syntax.AlObject alObject;
    internal OutlineContinuation(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, Vallavan.Syntax.AlObject alObject) { this.@this = @this; this.alObject = alObject; }
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Services.WorkspaceQuery.OutlineQueryResult outline)
    {
      Microsoft.FSharp.Collections.FSharpList<Vallavan.Services.WorkspaceQuery.OutlineTree> trees = outline.Trees;
      Microsoft.FSharp.Core.FSharpOption<Vallavan.Services.WorkspaceQuery.PageLayoutKind> kindOpt = Vallavan.Services.WorkspaceQuery.PageLayoutQuery.kindOf(alObject);
      Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationViewModel notificationViewModel;
      // kindOf returns None for objects that have no page layout kind. The preview stops here
      // before the outline trees are used.
      if (kindOpt == null)
      {
        notificationViewModel = Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.WarningTrace(@this.context.Notifications, "Show Page Layout", Microsoft.FSharp.Core.FSharpOption<string>.Some("Page layout preview is only available for page objects (not extensions or customizations)."), null, null, null, null, null);
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      Vallavan.Services.WorkspaceQuery.PageLayoutKind kind = kindOpt.Value;
      Microsoft.FSharp.Core.FSharpOption<Vallavan.Services.WorkspaceQuery.PageLayout> layoutOpt = Vallavan.Services.WorkspaceQuery.PageLayoutQuery.computeFromOutline(trees, kind);
      // The kind is known, but the outline may still yield no layout. The same notice is shown,
      // and nothing further runs.
      if (layoutOpt == null)
      {
        notificationViewModel = Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.WarningTrace(@this.context.Notifications, "Show Page Layout", Microsoft.FSharp.Core.FSharpOption<string>.Some("Page layout preview is only available for page objects (not extensions or customizations)."), null, null, null, null, null);
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      Vallavan.Services.WorkspaceQuery.PageLayout computed = layoutOpt.Value;
      // The symbol is read once and captured by every mapping closure below, so all links are
      // resolved against the same page.
      int baseSym = @this.lazySymbol.Value.Value;
      // The page's module id is passed to field marking alongside the optional table symbol.
      System.Guid pageModuleId = @this.context.Symbols.ModuleId(baseSym);
      Microsoft.FSharp.Core.FSharpOption<int> tableSymOpt;
      // tableSymOpt stays None when the page has no SourceTable property, or when that reference
      // does not resolve to a symbol. Field marking must then work without a table.
      Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.ObjectReference> sourceTableOpt = @this.context.Symbols.Object(baseSym).TryGetObjectReferenceProperty("SourceTable");
      if (sourceTableOpt != null)
      {
        Vallavan.Syntax.ObjectReference objectReference = sourceTableOpt.Value;
        Microsoft.FSharp.Core.FSharpValueOption<int> tableSym = @this.context.Symbols.TryObjectSymbol(baseSym, objectReference);
        if (tableSym.Tag == 1)
          tableSymOpt = Microsoft.FSharp.Core.FSharpOption<int>.Some(tableSym.Item);
        else
          tableSymOpt = null;
      }
      else
        tableSymOpt = null;
      // markField is used for fields inside sub-groups and grids. Top-level fields call EnrichLayoutField
      // directly with the same arguments.
      Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.LayoutField, Vallavan.Services.WorkspaceQuery.LayoutField> markField = new Container.MarkFieldFunc(@this, baseSym, pageModuleId, tableSymOpt);
      Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.FastTabItem, Vallavan.Services.WorkspaceQuery.FastTabItem> itemMap = new Container.MarkFastTabItemFunc(@this, baseSym, pageModuleId, tableSymOpt, markField);
      Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.FastTab, Vallavan.Services.WorkspaceQuery.FastTab> tabMap = new Container.MarkFastTabFunc(itemMap);
      Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.ActionNode, Vallavan.Services.WorkspaceQuery.ActionNode> nodeMap = new Container.MarkActionNodeFunc(baseSym);
      Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.ActionGroup, Vallavan.Services.WorkspaceQuery.ActionGroup> groupMap = new Container.MarkActionGroupFunc(nodeMap);
      // The content, header and footer tabs pass through the same tabMap, so all of them get field
      // links. The repeater, its columns and the fact boxes are copied through unchanged. The fact
      // boxes are filled in afterwards by the parallel load. Only the actions go through
      // nodeMap.
      Vallavan.Services.WorkspaceQuery.PageLayout withLinks = new Vallavan.Services.WorkspaceQuery.PageLayout(computed.Kind, Microsoft.FSharp.Collections.ListModule.Map<Vallavan.Services.WorkspaceQuery.FastTab, Vallavan.Services.WorkspaceQuery.FastTab>(tabMap, computed.HeaderTabs), Microsoft.FSharp.Collections.ListModule.Map<Vallavan.Services.WorkspaceQuery.FastTab, Vallavan.Services.WorkspaceQuery.FastTab>(tabMap, computed.ContentTabs), Microsoft.FSharp.Collections.ListModule.Map<Vallavan.Services.WorkspaceQuery.FastTab, Vallavan.Services.WorkspaceQuery.FastTab>(tabMap, computed.FooterTabs), computed.Repeater, computed.RepeaterColumns, Microsoft.FSharp.Collections.ListModule.Map<Vallavan.Services.WorkspaceQuery.ActionNode, Vallavan.Services.WorkspaceQuery.ActionNode>(nodeMap, computed.Actions), computed.FactBoxes);
      // A null degree of parallelism puts no limit on concurrency, so every fact box loads at
      // once. Async.Parallel keeps results in the same order as withLinks.FactBoxes, whatever
      // order they finish in. If one load fails, the whole parallel step fails.
      Microsoft.FSharp.Control.FSharpAsync<Vallavan.Services.WorkspaceQuery.FactBox[]> fsharpAsync = Microsoft.FSharp.Control.FSharpAsync.Parallel<Vallavan.Services.WorkspaceQuery.FactBox>(Microsoft.FSharp.Collections.ListModule.Map<Vallavan.Services.WorkspaceQuery.FactBox, Microsoft.FSharp.Control.FSharpAsync<Vallavan.Services.WorkspaceQuery.FactBox>>(new Container.ResolveFactBox(@this), withLinks.FactBoxes), null);
      // BindResolvedFactBoxes receives the linked layout and the not-yet-started fact box computation. The fact
      // boxes load only when it binds that computation.
      return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Container.BindResolvedFactBoxes(@this, baseSym, tableSymOpt, withLinks, fsharpAsync));
    }
  }
  [System.Serializable]
  internal sealed class OutlineBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
  {
    public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
    public Vallavan.Syntax.AlObject alObject;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Control.FSharpAsync<Vallavan.Services.WorkspaceQuery.OutlineQueryResult> computation;
    internal OutlineBind(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, Vallavan.Syntax.AlObject alObject, Microsoft.FSharp.Control.FSharpAsync<Vallavan.Services.WorkspaceQuery.OutlineQueryResult> computation) { this.@this = @this; this.alObject = alObject; this.computation = computation; }
    public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
    {
      // Bind resumes in OutlineContinuation once the outline task finishes.
      return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Vallavan.Services.WorkspaceQuery.OutlineQueryResult>(ctxt, computation, new Container.OutlineContinuation(@this, alObject));
    }
  }
  [System.Serializable]
  internal sealed class MarkFieldFunc : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.LayoutField, Vallavan.Services.WorkspaceQuery.LayoutField>
  {
    public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
    public int baseSym;
    public System.Guid pageModuleId;
    public Microsoft.FSharp.Core.FSharpOption<int> tableSymOpt;
    internal MarkFieldFunc(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, int baseSym, System.Guid pageModuleId, Microsoft.FSharp.Core.FSharpOption<int> tableSymOpt) { this.@this = @this; this.baseSym = baseSym; this.pageModuleId = pageModuleId; this.tableSymOpt = tableSymOpt; }
    public override Vallavan.Services.WorkspaceQuery.LayoutField Invoke(Vallavan.Services.WorkspaceQuery.LayoutField f)
    {
      // Field marking needs the page symbol, its module and the optional source table symbol,
      // which are all captured at layout time.
      return af.ae.Container.EnrichLayoutField(@this, baseSym, pageModuleId, tableSymOpt, f);
    }
  }
  [System.Serializable]
  internal sealed class FormatMoveSourceEntry : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, System.Tuple<int, Vallavan.Services.WorkspaceQuery.ChangeVerb, string>, System.Tuple<string, Microsoft.FSharp.Core.FSharpOption<int>>>
  {
    public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
    public int n;
    internal FormatMoveSourceEntry(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, int n) { this.@this = @this; this.n = n; }
    public override System.Tuple<string, Microsoft.FSharp.Core.FSharpOption<int>> Invoke(int i, System.Tuple<int, Vallavan.Services.WorkspaceQuery.ChangeVerb, string> tupledArg)
    {
      int sym = tupledArg.Item1;
      Vallavan.Services.WorkspaceQuery.ChangeVerb verb = tupledArg.Item2;
      string captionOrName = tupledArg.Item3;
      string glyph;
      // Only verb tags 5 to 8 carry a target caption in the label. Every other verb gets the bare
      // "↕" glyph, and the caption is then ignored.
      switch (verb.Tag)
      {
        case 5:
          glyph = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string, string>("↓ '%s'")).Invoke(captionOrName);
          break;
        case 6:
          glyph = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string, string>("↑ '%s'")).Invoke(captionOrName);
          break;
        case 7:
          glyph = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string, string>("⇑ in '%s'")).Invoke(captionOrName);
          break;
        case 8:
          glyph = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string, string>("⇓ in '%s'")).Invoke(captionOrName);
          break;
        default:
          glyph = "↕";
          break;
      }
      // The format takes the number, the glyph and the symbol name in that order. It yields a
      // curried printf function, which ChangeLabelFormat1 wraps before it is applied.
      Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> format = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>, Microsoft.FSharp.Core.Unit, string, string, Tuple<int, string, string>>("%d. %s  ·  %s"));
      // Entries are numbered from n down, so with n = 5 the entry at index 0 gets "5." and index 4
      // gets "1.". An example label is "5. ↓ 'General'  ·  Customer No.". The symbol is returned
      // with the label so the entry can link back to it.
      return new Tuple<string, Microsoft.FSharp.Core.FSharpOption<int>>(Microsoft.FSharp.Core.FSharpFunc<int, string>.InvokeFast<string, string>(new Container.ChangeLabelFormat1(format), n - i, glyph, @this.context.Symbols.Name(sym)), Microsoft.FSharp.Core.FSharpOption<int>.Some(sym));
    }
  }
  [System.Serializable]
  internal sealed class ChangeLabelFormat3 : Microsoft.FSharp.Core.FSharpFunc<string, string>
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<string, string> inner;
    [System.Diagnostics.DebuggerNonUserCode]
    internal ChangeLabelFormat3(Microsoft.FSharp.Core.FSharpFunc<string, string> inner)
    {
      this.inner = inner;
    }
    /// <summary>
    /// Forwards the final argument of the curried label format and returns the finished string.
    /// </summary>
    public override string Invoke(string arg)
    {
      return this.inner.Invoke(arg);
    }
  }
  [System.Serializable]
  internal sealed class ChangeLabelFormat2 : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> inner;
    [System.Diagnostics.DebuggerNonUserCode]
    internal ChangeLabelFormat2(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> inner)
    {
      this.inner = inner;
    }
    /// <summary>
    /// Each partial application wraps the next stage, so the format can be applied one argument at
    /// a time.
    /// </summary>
    public override Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string arg)
    {
      Microsoft.FSharp.Core.FSharpFunc<string, string> next = this.inner.Invoke(arg);
      return new Container.ChangeLabelFormat3(next);
    }
  }
  [System.Serializable]
  internal sealed class ChangeLabelFormat1 : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> inner;
    [System.Diagnostics.DebuggerNonUserCode]
    internal ChangeLabelFormat1(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> inner)
    {
      this.inner = inner;
    }
    /// <summary>
    /// The first argument is the entry number. The returned stage still expects the glyph and the
    /// name.
    /// </summary>
    public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Invoke(int arg)
    {
      Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> next = this.inner.Invoke(arg);
      return new Container.ChangeLabelFormat2(next);
    }
  }
  [System.Serializable]
  internal sealed class IsExtFieldKindForPage : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Index.ObjectDependencyKind, bool>
  {
    [System.Diagnostics.DebuggerNonUserCode]
    internal IsExtFieldKindForPage()
    {
    }
    public override bool Invoke(Vallavan.Index.ObjectDependencyKind dk)
    {
      // True only for dependencies on table-extension or page-extension fields. All other
      // dependency kinds are filtered out.
      return dk == Vallavan.Index.ObjectDependencyKind.TableExtField || dk == Vallavan.Index.ObjectDependencyKind.PageExtField;
    }

    /// <summary>
    /// The closure captures nothing, so one shared instance serves every call.
    /// </summary>
    internal static readonly Container.IsExtFieldKindForPage Instance = new Container.IsExtFieldKindForPage();
  }
  [System.Serializable]
  internal sealed class IsExtFieldKindForTable : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Index.ObjectDependencyKind, bool>
  {
    [System.Diagnostics.DebuggerNonUserCode]
    internal IsExtFieldKindForTable()
    {
    }
    public override bool Invoke(Vallavan.Index.ObjectDependencyKind dk)
    {
      return dk == Vallavan.Index.ObjectDependencyKind.TableExtField || dk == Vallavan.Index.ObjectDependencyKind.PageExtField;
    }

    /// <summary>
    /// There is one shared instance here too. The predicate matches the same two kinds as IsExtFieldKindForPage.
    /// </summary>
    internal static readonly Container.IsExtFieldKindForTable Instance = new Container.IsExtFieldKindForTable();
  }
  [System.Serializable]
  internal sealed class StringFormat3 : Microsoft.FSharp.Core.FSharpFunc<string, string>
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<string, string> inner;
    [System.Diagnostics.DebuggerNonUserCode]
    internal StringFormat3(Microsoft.FSharp.Core.FSharpFunc<string, string> inner)
    {
      this.inner = inner;
    }
    public override string Invoke(string arg)
    {
      return this.inner.Invoke(arg);
    }
  }
  [System.Serializable]
  internal sealed class StringFormat2 : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> inner;
    [System.Diagnostics.DebuggerNonUserCode]
    internal StringFormat2(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> inner)
    {
      this.inner = inner;
    }
    /// <summary>
    /// Forwards one string and wraps the remaining stage in StringFormat3.
    /// </summary>
    public override Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string arg)
    {
      Microsoft.FSharp.Core.FSharpFunc<string, string> next = this.inner.Invoke(arg);
      return new Container.StringFormat3(next);
    }
  }
  [System.Serializable]
  internal sealed class StringFormat1 : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> inner;
    [System.Diagnostics.DebuggerNonUserCode]
    internal StringFormat1(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> inner)
    {
      this.inner = inner;
    }
    /// <summary>
    /// The first of three string arguments. The next two are applied through StringFormat2 and
    /// StringFormat3.
    /// </summary>
    public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Invoke(string arg)
    {
      Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> next = this.inner.Invoke(arg);
      return new Container.StringFormat2(next);
    }
  }
  [System.Serializable]
  internal sealed class ResolveSymbolName : Microsoft.FSharp.Core.FSharpFunc<int, string>
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    [System.Diagnostics.DebuggerNonUserCode]
    internal ResolveSymbolName(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols)
    {
      this.symbols = symbols;
    }
    public override string Invoke(int symbol)
    {
      // Resolves a symbol to its display name through the captured index.
      return this.symbols.Name(symbol);
    }
  }
  [System.Serializable]
  internal sealed class MarkFastTabItemFunc : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.FastTabItem, Vallavan.Services.WorkspaceQuery.FastTabItem>
  {
    public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
    public int baseSym;
    public System.Guid pageModuleId;
    public Microsoft.FSharp.Core.FSharpOption<int> tableSymOpt;
    public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.LayoutField, Vallavan.Services.WorkspaceQuery.LayoutField> markField;
    internal MarkFastTabItemFunc(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, int baseSym, System.Guid pageModuleId, Microsoft.FSharp.Core.FSharpOption<int> tableSymOpt, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Services.WorkspaceQuery.LayoutField, Vallavan.Services.WorkspaceQuery.LayoutField> markField) { this.@this = @this; this.baseSym = baseSym; this.pageModuleId = pageModuleId; this.tableSymOpt = tableSymOpt; this.markField = markField; }
    public override Vallavan.Services.WorkspaceQuery.FastTabItem Invoke(Vallavan.Services.WorkspaceQuery.FastTabItem other)
    {
      // Tag 0 is a single field and tag 1 is a captioned sub-group. Tag 3 is a grid of cells. Any
      // other item, including tag 2, is returned unchanged and gets no links.
      switch (other.Tag)
      {
        case 0:
          Vallavan.Services.WorkspaceQuery.LayoutField layoutField = ((Vallavan.Services.WorkspaceQuery.FastTabItem.Field) other).Item;
          return Vallavan.Services.WorkspaceQuery.FastTabItem.NewField(af.ae.Container.EnrichLayoutField(@this, baseSym, pageModuleId, tableSymOpt, layoutField));
        case 1:
          Vallavan.Services.WorkspaceQuery.FastTabItem.SubGroup subGroup = (Vallavan.Services.WorkspaceQuery.FastTabItem.SubGroup) other;
          Microsoft.FSharp.Collections.FSharpList<Vallavan.Services.WorkspaceQuery.LayoutField> fields = subGroup.fields;
          // The sub-group keeps its caption, and only its fields are remapped. An empty field list
          // stays empty.
          return Vallavan.Services.WorkspaceQuery.FastTabItem.NewSubGroup(subGroup.caption, Microsoft.FSharp.Collections.ListModule.Map<Vallavan.Services.WorkspaceQuery.LayoutField, Vallavan.Services.WorkspaceQuery.LayoutField>(markField, fields));
        case 3:
          Vallavan.Services.WorkspaceQuery.FastTabItem.Grid grid = (Vallavan.Services.WorkspaceQuery.FastTabItem.Grid) other;
          fields = grid.cells;
          // Grid cells are remapped in order, so the grid shape is preserved.
          return Vallavan.Services.WorkspaceQuery.FastTabItem.NewGrid(Microsoft.FSharp.Collections.ListModule.Map<Vallavan.Services.WorkspaceQuery.LayoutField, Vallavan.Services.WorkspaceQuery.LayoutField>(markField, fields));
        default:
          return other;
      }
    }
  }
}
