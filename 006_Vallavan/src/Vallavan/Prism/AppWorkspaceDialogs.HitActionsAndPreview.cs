/*
 * Builds the action lists and previews for search palette hits, and tracks hover and context-menu
 * state for the relation graph. PaletteHitActions dispatches on a hit's target and sends paths
 * through PathActions, which resolves the path and then picks ObjectHitActions or PathHitActions.
 * PreviewText and PreviewStyleSpans share the previewOrigins dictionary: PreviewText records where
 * a resolved hit points, and PreviewStyleSpans colours a preview only once that entry exists. The
 * graph helpers leave at most one of NodeUnderCursor and EdgeUnderCursor set on the view model.
 * PaletteAction is the union of commands a palette hit can carry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Vallavan;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Services.WorkspaceQuery.CodeColoring;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Syntax.PrismPath;
using Vallavan.Semantics.PrismPath;

namespace Vallavan.Prism
{
  public static partial class AppWorkspaceDialogs
  {
    /// <summary>
    /// Returns Open first, then an optional Find Usages entry, then Copy Prism Path. For example,
    /// if resolved is Ok(Some decl), the target is present, the declaration kind is supported and
    /// the feature is enabled, the list is [Open, Find Usages, Copy Prism Path]. If any of those
    /// checks fails, the list is [Open, Copy Prism Path]. The work is synchronous, so the result
    /// comes back as an already completed task.
    /// </summary>
    internal static Task<IReadOnlyList<SearchPaletteHit>> PathHitActions(
      AppWorkspaceDialogContext ctx,
      SearchPaletteHit openAction,
      PrismPath path,
      Microsoft.FSharp.Core.FSharpOption<ObjectReference> target,
      Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<DeclarationReference>, PrismPathResolutionError> resolved,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit> palette;

      // Tag 0 is the Ok case of the F# result, and a null option is None. Find Usages therefore
      // needs a resolved declaration and a known target object. It also needs the declaration's
      // location to pass isSupported and the active profile's UsedByFeature to equal Enabled under
      // F# generic equality.
      if (resolved.Tag == 0 && resolved.ResultValue is Microsoft.FSharp.Core.FSharpOption<DeclarationReference> declOption && declOption is not null
        && target is Microsoft.FSharp.Core.FSharpOption<ObjectReference> targetOption && targetOption is not null
        && Vallavan.Semantics.FindUsages.isSupported(declOption.Value.Localize)
        && ctx.App.Application.ActiveProfile.UsedByFeature.Equals(ApplicationFeature.Enabled, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
      {
        // The search is scoped with UsesWithin.LocalScope to the single resolved declaration, and
        // it carries the target object as its owner.
        DeclarationReferenceSearch search =
          new DeclarationReferenceSearch(
            Microsoft.FSharp.Core.FSharpOption<ObjectReference>.Some(targetOption.Value),
            UsesWithin.LocalScope.Instance,
            Microsoft.FSharp.Collections.FSharpList<DeclarationReference>.Cons(
              declOption.Value,
              Microsoft.FSharp.Collections.FSharpList<DeclarationReference>.Empty),
            true);
        palette =
          Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Cons(
            new SearchPaletteHit("Find Usages", "", "Actions", new int[]{}, PaletteAction.NewFindUsages(search), null),
            Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Empty);
      }
      else
      {
        // Without Find Usages, only the Open and Copy Prism Path entries are added below.
        palette = Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Empty;
      }

      Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit> ext = palette;
      // Puts openAction at the head of the optional list and appends Copy Prism Path at the end.
      // The copy entry's second field shows the path with a "prism:" prefix, and its action
      // carries the path itself.
      Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit> withPath =
        Microsoft.FSharp.Core.Operators.op_Append(
          Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Cons(openAction, ext),
          Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Cons(
            new SearchPaletteHit(
              "Copy Prism Path",
              string.Concat("prism:", path.ToString()),
              "Actions",
              new int[]{},
              PaletteAction.NewCopyPath(path),
              null),
            Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Empty));

      return Task.FromResult<IReadOnlyList<SearchPaletteHit>>(new List<SearchPaletteHit>(withPath));
    }

    /// <summary>
    /// Turns a path into its action list. If the path names an object but resolves to no
    /// declaration, it falls back to the object's own actions.
    /// </summary>
    internal static Task<IReadOnlyList<SearchPaletteHit>> PathActions(
      AppWorkspaceDialogContext ctx,
      WorkspaceSymbolIndex symbols,
      ObjectIndexStore store,
      SearchPaletteHit openAction,
      PrismPath path)
    {
      // objId is None when the path yields no object reference; otherwise it is whatever
      // symbols.IdReference returns for that reference.
      Microsoft.FSharp.Core.FSharpOption<ObjectReference> objId =
        PrismPathResolution.tryObjectReference(path) is Microsoft.FSharp.Core.FSharpOption<ObjectReference> opt && opt is not null
          ? symbols.IdReference(opt.Value)
          : null;

      Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<DeclarationReference>, PrismPathResolutionError> resolved =
        PrismPathResolution.resolve(path, store, symbols);

      Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<DeclarationReference>, PrismPathResolutionError> resolved2;

      // An Ok result holding None means the path resolved but points at no declaration. In that
      // case, if an object is known, the object actions replace the path actions.
      if (resolved.Tag == 0 && resolved.ResultValue is null && objId is not null)
      {
        return ObjectHitActions(ctx, symbols, openAction, objId.Value);
      }
      else
      {
        resolved2 = resolved;
      }

      // Every other outcome goes to PathHitActions, including resolution errors and a missing
      // object. Those hits still get Open and Copy Prism Path.
      return PathHitActions(ctx, openAction, path, objId, resolved2, null);
    }

    /// <summary>
    /// True only for an Ok result that holds a declaration. Both a resolution error and Ok(None)
    /// give false.
    /// </summary>
    internal static bool IsPathResolvable(WorkspaceSymbolIndex symbols, ObjectIndexStore store, PrismPath path)
    {
      Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<DeclarationReference>, PrismPathResolutionError> resolved;
      resolved = PrismPathResolution.resolve(path, store, symbols);

      if (resolved.Tag == 0)
      {
        if (resolved.ResultValue is not null)
          return true;
        else
          return false;
      }
      else
        return false;
    }

    /// <summary>
    /// Dispatches on the hit's target type. An ObjectReference or a PrismPath gets the full action
    /// set. A recent entry without an object, or any other target, gets an empty list with no Open
    /// entry at all.
    /// </summary>
    internal static Task<IReadOnlyList<SearchPaletteHit>> PaletteHitActions(
      AppWorkspaceDialogContext ctx,
      WorkspaceSymbolIndex symbols,
      ObjectIndexStore store,
      SearchPaletteHit hit,
      System.Threading.CancellationToken cancellationToken)
    {
      // The Open action reuses the hit's own target, so opening it behaves like picking the hit
      // directly.
      SearchPaletteHit openAction = new SearchPaletteHit("Open", "", "Actions", new int[]{}, hit.Target, null);
      IReadOnlyList<SearchPaletteHit> hits;
      object target = hit.Target;

      if (target is ObjectReference)
      {
        return ObjectHitActions(ctx, symbols, openAction, (ObjectReference)target);
      }
      else if (target is Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteRecent recent)
      {
        if (recent.Object is not null)
        {
          // recent.Item must hold a boxed Guid, because the unboxing cast throws
          // InvalidCastException otherwise. A missing history entry comes back as None (null).
          Microsoft.FSharp.Core.FSharpOption<HistoryLink> entry =
            ctx.App.Navigator.GetById((Guid)(object)recent.Item);

          if (entry is not null)
          {
            HistoryLink link = entry.Value;

            // Only local links are turned into a path. Non-local links, and entries missing from
            // history, fall through to the object actions of recent.Object.
            if (link.link.Localize.IsLocal)
            {
              // The converter supplies symbols.name, which tryLinkPrismPath uses to turn object
              // references in the link into path text.
              Microsoft.FSharp.Core.FSharpOption<PrismPath> linkPath =
                PrismPathResolution.tryLinkPrismPath(
                  link.link,
                  Microsoft.FSharp.Core.FSharpFunc<ObjectReference, string>.FromConverter(
                    new Converter<ObjectReference, string>(
                      (ObjectReference oref) => symbols.name(oref))),
                  null);

              // The path is used only if it actually resolves to a declaration. This keeps a
              // recent item from offering path actions for a target that is no longer found.
              if (linkPath is not null && IsPathResolvable(symbols, store, linkPath.Value))
              {
                return PathActions(ctx, symbols, store, openAction, linkPath.Value);
              }

              // A local link whose path can't be resolved still offers Open, but nothing else.
              return Task.FromResult<IReadOnlyList<SearchPaletteHit>>(
                new List<SearchPaletteHit>(
                  Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Cons(
                    openAction,
                    Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Empty)));
            }
          }

          return ObjectHitActions(ctx, symbols, openAction, recent.Object);
        }
        else
        {
          // A recent entry with no object yields an empty list.
          hits =
            new List<SearchPaletteHit>(
              Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Empty);
        }
      }
      else if (target is PrismPath)
      {
        return PathActions(ctx, symbols, store, openAction, (PrismPath)target);
      }
      else
      {
        hits =
          new List<SearchPaletteHit>(
            Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit>.Empty);
      }

      return Task.FromResult<IReadOnlyList<SearchPaletteHit>>(hits);
    }

    /// <summary>
    /// Wraps PreviewTokenStyles.loadForSymbol in an F# Lazy, so the object is loaded and styled
    /// only when Value is first read. Later reads return that same result, whether Ok or Error.
    /// </summary>
    internal static Lazy<Microsoft.FSharp.Core.FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>> LazyLoadObject(
      WorkspaceSymbolIndex symbols,
      ObjectIndexStore store,
      ObjectReference oref)
    {
      return Microsoft.FSharp.Control.LazyExtensions.Create(
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>>.FromConverter(
          new Converter<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>>(
            (Microsoft.FSharp.Core.Unit _) =>
              PreviewTokenStyles.loadForSymbol(symbols, store, oref))));
    }

    /// <summary>
    /// Returns the preview text for a hit. As a side effect it stores the hit's origin in
    /// previewOrigins, which PreviewStyleSpans needs before it can colour the preview.
    /// </summary>
    internal static Task<string> PreviewText(
      WorkspaceSymbolIndex symbols,
      ObjectIndexStore store,
      ConcurrentDictionary<SearchPaletteHit, ValueTuple<ObjectReference, int, int, int[]>> previewOrigins,
      SearchPaletteHit hit,
      System.Threading.CancellationToken ct)
    {
      // An ObjectReference gets a path only if the index knows its node, because the node's Name
      // is used to build the path. A PrismPath is used as is, and any other target gives None.
      Microsoft.FSharp.Core.FSharpOption<PrismPath> pathOpt =
        hit.Target switch
        {
          ObjectReference oref =>
            (symbols.Lookup(oref) is Microsoft.FSharp.Core.FSharpOption<Vallavan.Index.ObjectIndexNode.ObjectIndexNode<Microsoft.FSharp.Core.Unit>> lval
            && lval is not null)
              ? PrismPathResolution.tryObjectPrismPath(oref, lval.Value.Name)
              : null,
          PrismPath p => Microsoft.FSharp.Core.FSharpOption<PrismPath>.Some(p),
          _ => null
        };

      // With no path, an empty string is returned at once and no background work is started.
      if (!(pathOpt is Microsoft.FSharp.Core.FSharpOption<PrismPath> pathSome && pathSome is not null))
        return Task.FromResult(string.Empty);

      PrismPath path = pathSome.Value;
      // Resolution and snippet loading run on the thread pool. The token only stops the task if
      // cancellation happens before the task begins.
      return Task.Run(
        new Func<string>(
          () =>
          {
            if (IsPathResolvable(symbols, store, path))
            {
              Microsoft.FSharp.Core.FSharpResult<
                Microsoft.FSharp.Core.FSharpOption<DeclarationReference>,
                PrismPathResolutionError> resolved;
              resolved = PrismPathResolution.resolve(path, store, symbols);

              if (resolved.Tag == 0 && resolved.ResultValue is not null)
              {
                // The origin holds the declaration's object, its line and its column, plus an
                // empty uses-line array. The indexer overwrites any earlier entry for the same
                // hit. The cast requires store.ctx to be a Workspace.
                previewOrigins[hit] =
                  new ValueTuple<ObjectReference, int, int, int[]>(
                    PreviewSelectionTarget.objectReferenceForResolved(
                      resolved.ResultValue,
                      ((Vallavan.Workspace.Workspace)store.ctx).SemanticAnalysis),
                    PreviewSelectionTarget.line(resolved.ResultValue.Value.Localize.Span),
                    PreviewSelectionTarget.column(resolved.ResultValue.Value.Localize.Span),
                    new int[]{});
              }
            }

            // The snippet is built from the path even when resolution failed. An Error result
            // becomes "Preview unavailable: " followed by its message.
            Microsoft.FSharp.Core.FSharpResult<string, string> preview = PreviewSnippet.forSymbolReference(symbols, path);
            return preview.Tag == 0
              ? preview.ResultValue
              : string.Concat("Preview unavailable: ", preview.ErrorValue);
          }),
        ct);
    }

    /// <summary>
    /// Colours the preview for a hit only after PreviewText has recorded the hit's origin. Until
    /// then it returns a completed task whose value is null.
    /// </summary>
    internal static Task<IReadOnlyList<SnippetStyleSpan>> PreviewStyleSpans(
      WorkspaceSymbolIndex symbols,
      ObjectIndexStore store,
      ConcurrentDictionary<SearchPaletteHit, ValueTuple<ObjectReference, int, int, int[]>> previewOrigins,
      ConcurrentDictionary<ObjectReference, Lazy<Microsoft.FSharp.Core.FSharpResult<Tuple<LoadedObject, CodeSpan[]>, string>>> loadedObjects,
      SemaphoreSlim colouring,
      Microsoft.FSharp.Core.FSharpRef<SearchPaletteHit> latestColouring,
      SearchPaletteHit hit,
      System.Threading.CancellationToken ct)
    {
      ValueTuple<ObjectReference, int, int, int[]> value;

      if (previewOrigins.TryGetValue(hit, out value))
      {
        int col = value.Item3;
        int line = value.Item2;
        int[] usesLines = value.Item4;
        ObjectReference oref = value.Item1;
        // The hit is marked as the latest colouring request before the background task starts.
        // paletteStyleSpansForPick receives this reference together with the shared semaphore.
        latestColouring.contents = hit;

        // loadedObjects is passed through, so loaded objects can be shared across picks instead of
        // being reloaded for each hit.
        return
          Task.Run<IReadOnlyList<SnippetStyleSpan>>(
            new Func<IReadOnlyList<SnippetStyleSpan>>(
              () =>
                PreviewSnippet.paletteStyleSpansForPick(
                  symbols,
                  store,
                  loadedObjects,
                  colouring,
                  latestColouring,
                  hit,
                  ct,
                  line,
                  col,
                  usesLines,
                  oref)),
            ct);
      }

      return Task.FromResult<IReadOnlyList<SnippetStyleSpan>>(null);
    }

    /// <summary>
    /// An empty query gives "Search", and "foo" gives "Search: foo". A null query skips the first
    /// branch, and string.Concat treats null as empty, so the title becomes "Search: ".
    /// </summary>
    internal static string SearchTitle(
      Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel viewModel,
      Microsoft.FSharp.Core.Unit unitVar0)
    {
      string q = viewModel.FullQuery;

      if (q != null && q.Length == 0)
      {
        return "Search";
      }
      return string.Concat("Search: ", q);
    }

    /// <summary>
    /// Updates the view model for an edge under the mouse. It always clears NodeUnderCursor, so a
    /// node and an edge are never selected together.
    /// </summary>
    internal static void UpdateEdgeUnderCursor(
      ExploreTableRelationsViewModel graphViewModel,
      Microsoft.Msagl.Drawing.IViewerEdge edge,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      if (edge != null)
      {
        Microsoft.Msagl.Drawing.Edge e = edge.Edge;
        graphViewModel.NodeUnderCursor = null;

        // An edge counts only if both endpoint nodes exist and carry UserData. Otherwise
        // EdgeUnderCursor is cleared instead of keeping a stale edge.
        if (e.SourceNode is not null
          && ((Microsoft.Msagl.Drawing.DrawingObject)e.SourceNode).UserData is not null
          && e.TargetNode is not null
          && ((Microsoft.Msagl.Drawing.DrawingObject)e.TargetNode).UserData is not null)
        {
          graphViewModel.EdgeUnderCursor = e;
        }
        else
        {
          graphViewModel.EdgeUnderCursor = null;
        }
      }
      else
      {
        // With nothing under the cursor, both selections are cleared.
        graphViewModel.NodeUnderCursor = null;
        graphViewModel.EdgeUnderCursor = null;
      }
    }

    /// <summary>
    /// Reads the viewer's object under the mouse cursor. It sets NodeUnderCursor when that object
    /// is a node, and otherwise hands the edge cast to UpdateEdgeUnderCursor.
    /// </summary>
    internal static void UpdateObjectUnderCursor(
      WeakReference<global::Vallavan.Prism.Mvvm.PrismGraphControl> graphControlRef,
      ExploreTableRelationsViewModel graphViewModel,
      Microsoft.FSharp.Core.Unit unitVar0)
    {
      Microsoft.Msagl.WpfGraphControl.GraphViewer viewer =
        MemoryManagement.deref<global::Vallavan.Prism.Mvvm.PrismGraphControl>(graphControlRef).GraphViewer;

      Microsoft.Msagl.Drawing.IViewerNode nodeUnderCursor =
        TypeCasting.castAs<Microsoft.Msagl.Drawing.IViewerNode>(viewer.ObjectUnderMouseCursor);

      Microsoft.Msagl.Drawing.IViewerEdge edgeUnderCursor =
        TypeCasting.castAs<Microsoft.Msagl.Drawing.IViewerEdge>(viewer.ObjectUnderMouseCursor);

      if (nodeUnderCursor is not null)
      {
        // A node under the cursor clears the edge selection first. A node without UserData then
        // leaves both selections empty.
        graphViewModel.EdgeUnderCursor = null;

        if (nodeUnderCursor.Node is not null && ((Microsoft.Msagl.Drawing.DrawingObject)nodeUnderCursor.Node).UserData is not null)
        {
          graphViewModel.NodeUnderCursor = nodeUnderCursor.Node;
        }
        else
        {
          graphViewModel.NodeUnderCursor = null;
        }
      }
      else
      {
        // Also reached when the cursor is over neither a node nor an edge; the edge is then null,
        // so both selections are cleared.
        UpdateEdgeUnderCursor(graphViewModel, edgeUnderCursor, null);
      }
    }

    /// <summary>
    /// Opens the graph's context menu only when the mouse is over some object.
    /// </summary>
    internal static void OpenGraphContextMenu(
      WeakReference<global::Vallavan.Prism.Mvvm.PrismGraphControl> graphControlRef,
      ExploreTableRelationsViewModel graphViewModel,
      System.Windows.Controls.ContextMenu graphContextMenu,
      Microsoft.FSharp.Core.Unit unitVar0)
    {
      Microsoft.Msagl.Drawing.IViewerObject viewerObject =
        MemoryManagement.deref<global::Vallavan.Prism.Mvvm.PrismGraphControl>(graphControlRef).GraphViewer.ObjectUnderMouseCursor;

      if (viewerObject is not null)
      {
        // The under-cursor state is refreshed before BeforeOpenContextMenu and
        // UpdateGraphContextMenu, so both see the object that is under the mouse at this moment.
        // The menu is shown only after it has been updated.
        UpdateObjectUnderCursor(graphControlRef, graphViewModel, null);
        graphViewModel.BeforeOpenContextMenu();
        UpdateGraphContextMenu(graphViewModel, graphContextMenu, null);
        graphContextMenu.IsOpen = true;
      }
    }

    /// <summary>
    /// Runs the F# action on the window's dispatcher thread with Dispatcher.Invoke, which blocks
    /// the caller until the action has finished. The returned value is ignored.
    /// </summary>
    internal static void InvokeOnDispatcher(AppWorkspaceDialogContext ctx, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> action)
    {
      object result;
      result = ((System.Windows.Threading.DispatcherObject)ctx.Window).Dispatcher.Invoke(
        (Delegate)new System.Action(() => action.Invoke(null)),
        Array.Empty<object>());
    }

    [Serializable]
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
    [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType | Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
    internal abstract partial class PaletteAction
    {
      /// <summary>
      /// The constructor is internal, so instances come only from the New... factories, and each
      /// factory builds one case.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(
        System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
          | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
          | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes
          | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes
          | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
          | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties,
        typeof(AppWorkspaceDialogs.PaletteAction))]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PaletteAction()
      {
      }

      /// <summary>
      /// Case 0 carries the line number to go to.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal static AppWorkspaceDialogs.PaletteAction NewGoToLine(int _line)
      {
        return new AppWorkspaceDialogs.PaletteAction.GoToLine(_line);
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool IsGoToLine
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return this is AppWorkspaceDialogs.PaletteAction.GoToLine;
        }
      }

      /// <summary>
      /// Case 1 carries the path that Copy Prism Path puts to use.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal static AppWorkspaceDialogs.PaletteAction NewCopyPath(Vallavan.Syntax.PrismPath.PrismPath _path)
      {
        return new AppWorkspaceDialogs.PaletteAction.CopyPath(_path);
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool IsCopyPath
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return this is AppWorkspaceDialogs.PaletteAction.CopyPath;
        }
      }

      /// <summary>
      /// Case 2 carries the prepared declaration search that PathHitActions attaches to Find
      /// Usages.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal static AppWorkspaceDialogs.PaletteAction NewFindUsages(DeclarationReferenceSearch _search)
      {
        return new AppWorkspaceDialogs.PaletteAction.FindUsages(_search);
      }
    }
  }
}
