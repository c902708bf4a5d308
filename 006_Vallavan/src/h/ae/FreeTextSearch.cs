/*
 * Runs the free-text search panel through small F# function objects that the view model uses as
 * command predicates and actions, event adapters, asynchronous steps, sort paths and sequences. A
 * job given to StartSearchJob runs under a busy cursor and a new CancellationTokenSource, and
 * TryRunJob filters its exceptions. The search run chains these steps: RunSearch, RegisterCancel,
 * ResetAndStartSearch on the UI thread, StartDataflow on the thread pool, then FinishDataflow back
 * on the UI thread. The preview chain runs LoadPreview, LoadPreviewBody, then UpdatePreview; it
 * reuses cachedSource when the object matches and rewrites the preview only while its captured
 * version still equals previewVersion. All shared state sits on the view model captured as @this.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.ViewModel.FreeTextSearch;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Syntax;
using Vallavan.Workspace;
using XamlPath = Vallavan.Basis.XamlPath.XamlPath;
using CodePreviewLine = Vallavan.Prism.ViewModel.FreeTextSearch.CodePreviewLine;
using ObjectTypeChipViewModel = Vallavan.Prism.ViewModel.FreeTextSearch.ObjectTypeChipViewModel;
using SearchScopeEnum = Vallavan.Prism.ViewModel.SearchScopeEnum;
using SearchScopeOption = Vallavan.Prism.ViewModel.SearchScopeOption;
using Key = System.Windows.Input.Key;

namespace h.ae;

static partial class FreeTextSearch
{
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal static int initState;

  /// <summary>
  /// Runs once before the class is first used. It fills the shared scope list and the view model's
  /// trace, then publishes values with volatile writes so that a reader of those init fields does
  /// not see them ahead of the assignments made before them.
  /// </summary>
  static FreeTextSearch()
  {
    // The nested Cons calls give the order This, Filtered, All. Each tooltip names the Ctrl+digit
    // shortcut that SearchScopeKeyBindings registers for the same scope, so changing one without
    // the other makes them disagree.
    SearchScopeOption.all =
      FSharpList<SearchScopeOption>.Cons(
        new SearchScopeOption
        (
          "This",
          "The object open in the workspace (Ctrl+3)",
          SearchScopeEnum.CurrentObject
        ),
        FSharpList<SearchScopeOption>.Cons(
          new SearchScopeOption
          (
            "Filtered",
            "The objects the object index shows (Ctrl+2)",
            SearchScopeEnum.CurrentObjectFilter
          ),
          FSharpList<SearchScopeOption>.Cons(
            new SearchScopeOption
            (
              "All",
              "Every object in the workspace (Ctrl+1)",
              SearchScopeEnum.AllObjects
            ),
            FSharpList<SearchScopeOption>.Empty
          )
        )
      );

    // Writes 3 only after SearchScopeOption.all is assigned; the volatile write keeps that
    // assignment from moving after it.
    Volatile.Write(ref SearchScopeOption.init, 3);

    // One trace for every FreeTextSearchViewModel, built on PrismActivitySources.activitySource.
    FreeTextSearchViewModel.trace = new Trace<FreeTextSearchViewModel>(PrismActivitySources.activitySource);

    // Same publication pattern as above, this time for initStage, once trace is in place.
    Volatile.Write(ref FreeTextSearchViewModel.initStage, 3);
  }

  [global::System.Serializable]
  internal sealed partial class CanNavigateToLink<TArg>
    : FSharpFunc<TArg, bool>
  {
    public FtsDataViewModel @this;

    /// <summary>
    /// Navigation is possible only when Link holds a value. An F# option that is None is null at
    /// run time, so the null test is the None test. The command argument is ignored.
    /// </summary>
    public override bool Invoke(TArg _) => @this.Link != null;
  }

  [global::System.Serializable]
  internal sealed partial class NavigateToLink<TArg>
    : FSharpFunc<TArg, FSharpAsync<Unit>>
  {
    public FtsDataViewModel @this;

    /// <summary>
    /// Delay builds the body only when the async runs, so each run reads Link and the navigator at
    /// that moment rather than when the command was created.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(TArg _) =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>)new NavigateToLinkBody(@this));
  }

  [global::System.Serializable]
  internal sealed partial class NavigateToLinkBody
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FtsDataViewModel @this;
      internal NavigateToLinkBody(FtsDataViewModel @this) { this.@this = @this; }

    /// <summary>
    /// Reads Link.Value, which throws when Link is None; CanNavigateToLink guards against that for
    /// the command. The result first awaits GoToAsync and then switches the workspace page.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      // Only the link is given; the two other option values are left null.
      LinkNavigationOptions options =
        new LinkNavigationOptions(@this.Link.Value, null, null);

      // The navigation is built here but not started; it runs only when the async below is run.
      FSharpAsync<Unit> goToAsync = @this.workspace.Navigator.GoToAsync(options);

      // NavigateThenSelectPage makes the page switch a continuation of goToAsync, so the page
      // changes only after navigation finishes. If navigation fails, the continuation never runs.
      return
        AsyncPrimitives.MakeAsync<Unit>
        (
          (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new NavigateThenSelectPage(@this, goToAsync)
        );
    }
  }

  [global::System.Serializable]
  internal sealed partial class SelectPageAfterNavigation
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FtsDataViewModel @this;
      internal SelectPageAfterNavigation(FtsDataViewModel @this) { this.@this = @this; }

    /// <summary>
    /// Runs after navigation has completed. It returns an already finished async, which ends the
    /// chain.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      // Shows the designer page once the navigator is done.
      @this.workspace.SelectPage(PrismPageKind.DesignerPage);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [global::System.Serializable]
  internal sealed partial class NavigateThenSelectPage
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FtsDataViewModel @this;
    /// <summary>
    /// The navigation async whose success triggers the page switch.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
      internal NavigateThenSelectPage(FtsDataViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }

    /// <summary>
    /// Bind starts computation in the given activation context and hands its Unit result to
    /// SelectPageAfterNavigation. Exceptions and cancellation go straight to the context, so they
    /// skip the page switch.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)new SelectPageAfterNavigation(@this));
  }

  [global::System.Serializable]
  internal sealed partial class CanFindUsages<TArg>
    : FSharpFunc<TArg, bool>
  {
    public FtsDataViewModel @this;

    public override bool Invoke(TArg _)
    {
      FSharpOption<DeclarationReference> fsOption = @this.DeclarationReference;

      // A usage search needs a declaration reference, and IsUsageSearchable must accept it. The &&
      // keeps Value from being read when the option is None, which is null.
      return fsOption != null && DeclarationReferenceSearchExtensions.IsUsageSearchable(fsOption.Value);
    }
  }

  [global::System.Serializable]
  internal sealed partial class FindUsages<TArg>
    : FSharpFunc<TArg, Unit>
  {
    public FtsDataViewModel @this;

    /// <summary>
    /// Opens the usages window for the one declaration in DeclarationReference. Reading Value
    /// throws when the option is None, so this relies on CanFindUsages having returned true.
    /// </summary>
    public override Unit Invoke(TArg _)
    {
      // Targets only that declaration, searches all objects through SearchObjectFilter.All, leaves
      // both optional values unset and accepts every link through AcceptAnyLink.
      var options =
        new DeclarationReferenceSearchOptions
        (
          DeclarationTarget.NewSingle(@this.DeclarationReference.Value),
          FSharpValueOption<int>.ValueNone,
          SearchObjectFilter.All,
          FSharpValueOption<bool>.ValueNone,
          (FSharpFunc<Vallavan.Semantics.Link, bool>)AcceptAnyLink.Instance
        );

      // The second argument to UsagesWindow is passed as null.
      @this.workspace.WorkspaceDialogService.UsagesWindow(options, null);
      // null is the F# Unit value; every Unit-returning function object in this class ends this
      // way.
      return null;
    }
  }

  /// <summary>
  /// Link predicate that returns true for every link. It holds no state, so one shared instance
  /// serves every caller.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AcceptAnyLink
    : FSharpFunc<Vallavan.Semantics.Link, bool>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal AcceptAnyLink()
    {
    }

    public override bool Invoke(Vallavan.Semantics.Link _) => true;

    internal static readonly AcceptAnyLink Instance = new AcceptAnyLink();
  }

  /// <summary>
  /// Click handler for a module row that selects that module in the workspace.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SelectModuleOnClick
    : FSharpFunc<object, Unit>
  {
    public ModuleFtsDataViewModel moduleViewModel;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal SelectModuleOnClick(ModuleFtsDataViewModel moduleViewModel) => this.moduleViewModel = moduleViewModel;

    public override Unit Invoke(object args)
    {
      // Selects the module only when CommandArgs.isItemSelected reports false for the click
      // arguments; otherwise the click does nothing. Both paths return Unit.
      if (!CommandArgs.isItemSelected(args))
      {
        moduleViewModel.workspace.SelectModule(moduleViewModel.details.Id);
        return null;
      }
      return null;
    }
  }

  /// <summary>
  /// Converts a character offset into a line number with lineOfPosition, always against the one
  /// source string captured at construction.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SourcePositionMapper
    : FSharpFunc<int, int>
  {
    public string source;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal SourcePositionMapper(string source) => this.source = source;

    public override int Invoke(int pos) =>
      FreeTextSearchModule.lineOfPosition(source, pos);
  }

  /// <summary>
  /// Attaches a handler to the filterChanged event of the captured filter view model. Together with
  /// RemoveFilterChangedHandler and CreateFilterChangedHandler, it forms the add, remove and
  /// create-delegate trio that adapts that F# event.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AddFilterChangedHandler
    : FSharpFunc<FSharpHandler<FreeTextSearchFilterChanged>, Unit>
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FreeTextSearchFilterViewModel eventTarget;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal AddFilterChangedHandler(FreeTextSearchFilterViewModel eventTarget) =>
      this.eventTarget = eventTarget;

    /// <summary>
    /// Casting Publish to IDelegateEvent gives direct access to AddHandler. To detach later, the
    /// same delegate instance must be passed to RemoveHandler.
    /// </summary>
    public override Unit Invoke(FSharpHandler<FreeTextSearchFilterChanged> eventDelegate)
    {
      ((IDelegateEvent<FSharpHandler<FreeTextSearchFilterChanged>>)eventTarget.filterChanged.Publish).AddHandler(eventDelegate);
      return null;
    }
  }

  /// <summary>
  /// Detaches a handler that was added through AddFilterChangedHandler. Removal matches the
  /// delegate, so a different delegate wrapping the same callback stays attached.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RemoveFilterChangedHandler
    : FSharpFunc<FSharpHandler<FreeTextSearchFilterChanged>, Unit>
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FreeTextSearchFilterViewModel eventTarget;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal RemoveFilterChangedHandler(FreeTextSearchFilterViewModel eventTarget) =>
      this.eventTarget = eventTarget;

    public override Unit Invoke(FSharpHandler<FreeTextSearchFilterChanged> eventDelegate)
    {
      ((IDelegateEvent<FSharpHandler<FreeTextSearchFilterChanged>>)eventTarget.filterChanged.Publish).RemoveHandler(eventDelegate);
      return null;
    }
  }

  /// <summary>
  /// Adapts a curried F# callback to the (sender, args) shape that an FSharpHandler delegate needs.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class FilterChangedInvoker
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<FreeTextSearchFilterChanged, Unit>> callback;

    public FilterChangedInvoker(FSharpFunc<object, FSharpFunc<FreeTextSearchFilterChanged, Unit>> callback) =>
      this.callback = callback;

    /// <summary>
    /// InvokeFast applies sender and args in one call. Applying them one at a time would first
    /// create an intermediate function.
    /// </summary>
    internal void Invoke(object sender, FreeTextSearchFilterChanged args) =>
      FSharpFunc<object, FreeTextSearchFilterChanged>.InvokeFast<Unit>(callback, sender, args);
  }

  /// <summary>
  /// Makes an FSharpHandler delegate for a callback. Each call creates a new FilterChangedInvoker,
  /// so two delegates made from the same callback are distinct, and removal needs the exact
  /// delegate returned here.
  /// </summary>
  [global::System.Serializable]
  internal sealed class CreateFilterChangedHandler
    : FSharpFunc<FSharpFunc<object, FSharpFunc<FreeTextSearchFilterChanged, Unit>>, FSharpHandler<FreeTextSearchFilterChanged>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal CreateFilterChangedHandler()
    {
    }

    public override FSharpHandler<FreeTextSearchFilterChanged> Invoke(FSharpFunc<object, FSharpFunc<FreeTextSearchFilterChanged, Unit>> callback) =>
      new FSharpHandler<FreeTextSearchFilterChanged>(new FilterChangedInvoker(callback).Invoke);

    internal static readonly CreateFilterChangedHandler Instance = new CreateFilterChangedHandler();
  }

  [global::System.Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed partial class OnFilterChanged
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Handles a filter change. When the event's tag is 1, the contents view is rebuilt with
    /// Refresh; any other tag only calls UpdateBindings.
    /// </summary>
    internal void Invoke(FreeTextSearchFilterChanged ev)
    {
      switch (ev.Tag)
      {
        case 1:
          @this.@this.contents.Refresh();
          break;
        default:
          @this.@this.contents.UpdateBindings();
          break;
      }
    }
  }

  /// <summary>
  /// Matches a type chip of the captured object type that is not checked. A checked chip, or a chip
  /// of another type, fails.
  /// </summary>
  [global::System.Serializable]
  internal sealed class IsUncheckedChipOfType
    : FSharpFunc<ObjectTypeChipViewModel, bool>
  {
    public ObjectType objectType;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal IsUncheckedChipOfType(ObjectType objectType) => this.objectType = objectType;

    public override bool Invoke(ObjectTypeChipViewModel c) =>
      c.objectType == objectType && !c.isChecked;
  }

  /// <summary>
  /// Matches any unchecked chip, whatever its type. It holds no state, so one shared instance is
  /// used.
  /// </summary>
  [global::System.Serializable]
  internal sealed class IsUncheckedChip
    : FSharpFunc<ObjectTypeChipViewModel, bool>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal IsUncheckedChip()
    {
    }

    public override bool Invoke(ObjectTypeChipViewModel c) => !c.isChecked;

    internal static readonly IsUncheckedChip Instance = new IsUncheckedChip();
  }

  /// <summary>
  /// Maps a tree node to the result of findLineNode; a None result is null.
  /// </summary>
  [global::System.Serializable]
  internal sealed class NodeResolver
    : FSharpFunc<ObservableTreeNode, FSharpOption<ObservableTreeNode>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal NodeResolver()
    {
    }

    public override FSharpOption<ObservableTreeNode> Invoke(ObservableTreeNode node) =>
      FreeTextSearchModule.findLineNode(node);

    internal static readonly NodeResolver Instance = new NodeResolver();
  }

  [global::System.Serializable]
  internal sealed class IsObjectNode
    : FSharpFunc<TreeNodeView<FtsDataViewModel>, bool>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal IsObjectNode()
    {
    }

    /// <summary>
    /// Uses a type test on Data, so null Data gives false and subclasses of ObjectFtsDataViewModel
    /// give true.
    /// </summary>
    public override bool Invoke(TreeNodeView<FtsDataViewModel> v)
    {
      var view = v.Data;

      return view is ObjectFtsDataViewModel;
    }

    internal static readonly IsObjectNode Instance = new IsObjectNode();
  }

  /// <summary>
  /// Lazy sequence of the positions in a result subtree, driven by pc. The node's own position
  /// comes first when its Data is a line. Then, for each child in order, it yields every value that
  /// collectHighlightLines gives for that child. Example: a line node at position 7 whose two
  /// children give [12] and [] yields 7, then 12.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class LinePositionSequence
    : GeneratedSequenceBase<int>
  {
    /// <summary>
    /// Root of the walk; it is kept so that GetFreshEnumerator can start over from it.
    /// </summary>
    public TreeNodeView<FtsDataViewModel> v;
    /// <summary>
    /// Enumerator over v.Children; it is open in states 2 to 4 and disposed on leaving them.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public IEnumerator<TreeNodeView<FtsDataViewModel>> children;
    /// <summary>
    /// Enumerator over the current child's positions; it is open in states 3 and 4.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public IEnumerator<int> positions;
    /// <summary>
    /// States: 0 at start, 1 about to open children, 2 advance to the next child, 3 and 4 draining
    /// positions, 5 finished.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int pc;
    /// <summary>
    /// The value that LastGenerated returns; it is set back to 0 when the sequence ends.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int current;

    public LinePositionSequence(TreeNodeView<FtsDataViewModel> v, IEnumerator<TreeNodeView<FtsDataViewModel>> children, IEnumerator<int> positions, int pc, int current)
    {
      this.v = v;
      this.children = children;
      this.positions = positions;
      this.pc = pc;
      this.current = current;
    }

    /// <summary>
    /// Returns 1 when current holds a new value and 0 when the sequence is over. It loops through
    /// the states that yield nothing until one of those happens. next is never assigned, so no
    /// nested sequence is handed back.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<int> next)
    {
      while (true)
      {
        switch (pc)
        {
          case 0:
            // pc advances before the yield, so the next call resumes at state 1 whether or not
            // this node was a line.
            pc = 1;
            if (v.Data is LineFtsDataViewModel line)
            {
              current = line.Position;
              return 1;
            }
            break;
          case 1:
            // The children are opened only after the node's own position, so a line node reports
            // itself before its descendants.
            children = v.Children.GetEnumerator();
            pc = 2;
            break;
          case 2:
            if (children.MoveNext())
            {
              // Deeper levels are reached through collectHighlightLines for each child, not by
              // looping here.
              positions = FreeTextSearchModule.collectHighlightLines(children.Current).GetEnumerator();
              pc = 3;
            }
            else
            {
              // No children are left. pc is set to the final state before Dispose, so even a
              // throwing Dispose leaves the sequence finished.
              pc = 5;
              children?.Dispose();
              children = null;
            }
            break;
          case 3:
          case 4:
            // State 4 is entered after a child's first yield; both states resume the same
            // MoveNext.
            if (positions.MoveNext())
            {
              pc = 4;
              current = positions.Current;
              return 1;
            }
            // The child is used up: go back to state 2 and release its enumerator before taking
            // the next child.
            pc = 2;
            positions?.Dispose();
            positions = null;
            break;
          default:
            // Final state: clear current and report the end.
            current = 0;
            return 0;
        }
      }
    }

    /// <summary>
    /// Releases any open enumerators when enumeration stops early. Each case sets pc before calling
    /// Dispose, so when a Dispose throws, the loop resumes from the later state and still disposes
    /// the rest. Once pc reaches 5, the last exception caught is rethrown.
    /// </summary>
    public override void Close()
    {
      Exception error = null;
      while (pc != 5)
      {
        try
        {
          switch (pc)
          {
            case 3:
            case 4:
              // While positions are being drained, positions is disposed first and then children,
              // the reverse of the order they were opened.
              pc = 2;
              positions?.Dispose();
              pc = 5;
              children?.Dispose();
              break;
            // Between children, only the children enumerator is open.
            case 2:
              pc = 5;
              children?.Dispose();
              break;
          }
          // States 0, 1 and 5 fall through to here with nothing open to release.
          pc = 5;
          current = 0;
        }
        catch (Exception ex)
        {
          error = ex;
        }
      }
      if (error != null)
        throw error;
    }

    /// <summary>
    /// True only in states 2, 3 and 4, the only states with an enumerator open, so Close has work
    /// to do only then.
    /// </summary>
    public override bool CheckClose
    {
      get
      {
        switch (pc)
        {
          case 0:
          case 1:
          case 5:
            return false;
          default:
            return true;
        }
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int LastGenerated => current;

    /// <summary>
    /// A fresh enumerator starts at state 0 from v with nothing open, so every enumeration walks
    /// the subtree again.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override IEnumerator<int> GetFreshEnumerator() =>
      new LinePositionSequence(v, null, null, 0, 0);
  }

  [global::System.Serializable]
  internal sealed partial class LogPreviewError
    : FSharpFunc<global::System.Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    /// <summary>
    /// Handles a failed preview load. It logs the exception with the line's Link and then continues
    /// with an empty async, so a failed preview ends without failing whoever ran it.
    /// </summary>
    public FreeTextSearchViewModel @this;
    public LineFtsDataViewModel line;
      internal LogPreviewError(FreeTextSearchViewModel @this, LineFtsDataViewModel line) { this.@this = @this; this.line = line; }

    public override FSharpOption<FSharpAsync<Unit>> Invoke(global::System.Exception ex)
    {
      // Link is read through the FtsDataViewModel type and passed as the structured {Link} value
      // of the message.
      LoggerErrorExtensions.LogError(@this.logger, ex, "Error loading the code preview for {Link}.", new object[] { ((FtsDataViewModel)line).Link });
      // Returning Some marks the exception as handled and continues with the given async; None
      // would rethrow it.
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }

  [global::System.Serializable]
  internal sealed partial class LoadPreviewGuarded
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FreeTextSearchViewModel @this;
    public LineFtsDataViewModel line;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
      internal LoadPreviewGuarded(FreeTextSearchViewModel @this, LineFtsDataViewModel line, FSharpAsync<Unit> computation) { this.@this = @this; this.line = line; this.computation = computation; }

    /// <summary>
    /// TryWith runs computation and routes any exception it raises to LogPreviewError.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.TryWith<Unit>(ctxt, computation, (FSharpFunc<global::System.Exception, FSharpOption<FSharpAsync<Unit>>>)new LogPreviewError(@this, line));
  }

  [global::System.Serializable]
  internal sealed partial class LoadPreview
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    /// <summary>
    /// Values captured for the whole preview chain: the line to show, the version the request
    /// belongs to, the title to display, and the other positions passed on to
    /// CodePreviewLine.Around.
    /// </summary>
    public FreeTextSearchViewModel @this;
    public LineFtsDataViewModel line;
    public int version;
    public string title;
    public FSharpList<int> others;

    /// <summary>
    /// Start of the preview chain. LoadPreviewBody is delayed so its work happens only when the
    /// async runs. LoadPreviewGuarded wraps the whole body, so an exception while reading or
    /// showing the source is logged.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      FSharpAsync<Unit> impl = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>)new LoadPreviewBody(@this, line, version, title, others));

      return
        AsyncPrimitives.MakeAsync<Unit>
        (
          (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new LoadPreviewGuarded(@this, line, impl)
        );
    }
  }

  [global::System.Serializable]
  internal sealed partial class LoadPreviewBody
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public LineFtsDataViewModel line;
    public int version;
    public string title;
    public FSharpList<int> others;
      internal LoadPreviewBody(FreeTextSearchViewModel @this, LineFtsDataViewModel line, int version, string title, FSharpList<int> others) { this.@this = @this; this.line = line; this.version = version; this.title = title; this.others = others; }

    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      var objectSymbol = line.objectSymbol;

      // cachedSource pairs an object symbol with that object's source text, so it holds at most
      // one object's text at a time.
      var fsOption = @this.cachedSource;

      // If the cache holds this line's object, its text is returned at once; otherwise
      // LocateSource finds the object's source file and reads it. Example: with object 42 cached,
      // a line of object 42 reuses the text, while a line of object 17 starts a read.
      FSharpAsync<string> readOperationAsync =
        fsOption != null &&
        fsOption.Value.Item1 == objectSymbol
          ? AsyncPrimitives.MakeAsync<string>
              (
                (FSharpFunc<AsyncActivation<string>, AsyncReturn>)new ReturnCachedSource(fsOption.Value.Item2)
              )
          : ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<string>((FSharpFunc<Unit, FSharpAsync<string>>)new LocateSource(@this, objectSymbol));

      // Whichever way the text is obtained, it is bound into ShowPreviewSource together with the
      // captured request values.
      return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindSourceThenShowPreview(@this, line, version, title, others, objectSymbol, readOperationAsync));
    }
  }

  /// <summary>
  /// Completes at once with text already in memory; used on a cache hit.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ReturnCachedSource
    : FSharpFunc<AsyncActivation<string>, AsyncReturn>
  {
    public string text;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ReturnCachedSource(string text) => this.text = text;

    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) =>
      AsyncActivation<string>.Success(ctxt, text);
  }

  [global::System.Serializable]
  internal sealed partial class LocateSource
    : FSharpFunc<Unit, FSharpAsync<string>>
  {
    public FreeTextSearchViewModel @this;
    public int objectSymbol;
      internal LocateSource(FreeTextSearchViewModel @this, int objectSymbol) { this.@this = @this; this.objectSymbol = objectSymbol; }

    /// <summary>
    /// Looks up the source file of objectSymbol through the workspace symbols, then binds the
    /// result to ReadSourceText to get the file's text.
    /// </summary>
    public override FSharpAsync<string> Invoke(Unit _)
    {
      // Built here but not started until the MakeAsync wrapper below runs.
      FSharpAsync<SourceFileInfo> computation = Vallavan.Workspace.ObjectLookup.SourceFileInfoAsync(@this.workspaceService.Symbols, objectSymbol);

      return
        AsyncPrimitives.MakeAsync<string>
        (
          (FSharpFunc<AsyncActivation<string>, AsyncReturn>)new BindSourceFile(computation)
        );
    }
  }

  [global::System.Serializable]
  internal sealed class ReadSourceText
    : FSharpFunc<SourceFileInfo, FSharpAsync<string>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ReadSourceText()
    {
    }

    /// <summary>
    /// Reads the file text and passes it through ReturnText, so this step yields the plain string.
    /// </summary>
    public override FSharpAsync<string> Invoke(SourceFileInfo info)
    {
      FSharpAsync<string> computation = info.Source.ReadTextAsync();
      return
        AsyncPrimitives.MakeAsync<string>
        (
          (FSharpFunc<AsyncActivation<string>, AsyncReturn>)
          new BindReadText(computation)
        );
    }

    internal static readonly ReadSourceText Instance = new ReadSourceText();
  }

  /// <summary>
  /// Turns a string into an async that completes with that string. It holds no state, so one shared
  /// instance is used.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ReturnText
    : FSharpFunc<string, FSharpAsync<string>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ReturnText()
    {
    }

    public override FSharpAsync<string> Invoke(string text) =>
      AsyncPrimitives.MakeAsync<string>
      (
        (FSharpFunc<AsyncActivation<string>, AsyncReturn>)new ReturnTextBody(text)
      );

    internal static readonly ReturnText Instance = new ReturnText();
  }

  [global::System.Serializable]
  internal sealed class ReturnTextBody
    : FSharpFunc<AsyncActivation<string>, AsyncReturn>
  {
    public string text;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ReturnTextBody(string text) => this.text = text;

    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) =>
      AsyncActivation<string>.Success(ctxt, text);
  }

  /// <summary>
  /// Runs the text read, then returns its result through ReturnText.
  /// </summary>
  [global::System.Serializable]
  internal sealed class BindReadText
    : FSharpFunc<AsyncActivation<string>, AsyncReturn>
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<string> computation;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal BindReadText(FSharpAsync<string> computation) => this.computation = computation;

    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) =>
      AsyncPrimitives.Bind<string, string>(ctxt, this.computation, (FSharpFunc<string, FSharpAsync<string>>)ReturnText.Instance);
  }

  /// <summary>
  /// Runs the source-file lookup, then continues with ReadSourceText on the file it finds.
  /// </summary>
  [global::System.Serializable]
  internal sealed class BindSourceFile
    : FSharpFunc<AsyncActivation<string>, AsyncReturn>
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<SourceFileInfo> computation;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal BindSourceFile(FSharpAsync<SourceFileInfo> computation) => this.computation = computation;

    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) =>
      AsyncPrimitives.Bind<string, SourceFileInfo>(ctxt, this.computation, (FSharpFunc<SourceFileInfo, FSharpAsync<string>>)ReadSourceText.Instance);
  }

  [global::System.Serializable]
  internal sealed partial class ShowPreviewSource
    : FSharpFunc<string, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public LineFtsDataViewModel line;
    public int version;
    public string title;
    public FSharpList<int> others;
    public int objectSymbol;
      internal ShowPreviewSource(FreeTextSearchViewModel @this, LineFtsDataViewModel line, int version, string title, FSharpList<int> others, int objectSymbol) { this.@this = @this; this.line = line; this.version = version; this.title = title; this.others = others; this.objectSymbol = objectSymbol; }

    /// <summary>
    /// Receives the source text, switches to the UI thread and then runs UpdatePreview.
    /// UpdatePreview changes the previewLines collection and raises property changes, so it runs
    /// only after that switch.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(string source)
    {
      FSharpAsync<Unit> part1 = UIThreadExtensions.switchToUI();

      return
        AsyncPrimitives.MakeAsync<Unit>
        (
          (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindThreadThenUpdatePreview(@this, line, version, title, others, objectSymbol, source, part1)
        );
    }
  }

  [global::System.Serializable]
  internal sealed partial class UpdatePreview
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public LineFtsDataViewModel line;
    public int version;
    public string title;
    public FSharpList<int> others;
    public int objectSymbol;
    public string source;
      internal UpdatePreview(FreeTextSearchViewModel @this, LineFtsDataViewModel line, int version, string title, FSharpList<int> others, int objectSymbol, string source) { this.@this = @this; this.line = line; this.version = version; this.title = title; this.others = others; this.objectSymbol = objectSymbol; this.source = source; }

    /// <summary>
    /// Stores the text in the cache, then fills the preview only if this request is still the
    /// current one.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      // The cache is updated even for a stale request, so a later preview of the same object can
      // skip the read.
      this.@this.cachedSource = FSharpOption<Tuple<int, string>>.Some(new Tuple<int, string>(objectSymbol, source));

      // version was captured when the request began. If previewVersion now differs, the lines and
      // title are left as they are. Example: a request made with version 3 that arrives after
      // previewVersion became 4 only updates the cache.
      if (version.Equals(this.@this.previewVersion))
      {
        // Old lines are cleared before new ones are added, so the preview never mixes lines from
        // two requests.
        this.@this.previewLines.Clear();

        // The loop adds, one at a time through AddPreviewLine, each line that
        // CodePreviewLine.Around yields for the line's position, the other positions and
        // previewContextLines.
        FSharpAsync<Unit> part2 =
          ExtraTopLevelOperators.DefaultAsyncBuilder.For<CodePreviewLine>(CodePreviewLine.Around(source, line.Position, others, this.@this.previewContextLines), (FSharpFunc<CodePreviewLine, FSharpAsync<Unit>>)new AddPreviewLine(@this));

        FSharpAsync<Unit> computation2 =
          ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>)new SetPreviewTitle(@this, title));

        // The title step is wrapped as a continuation so that BindThen runs it only after every
        // line has been added.
        FSharpFunc<Unit, FSharpAsync<Unit>> part1 = new ThenComputation(computation2);

        return AsyncPrimitives.MakeAsync<Unit>(new BindThen(part2, part1));
      }
      // Stale request: nothing more to do.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [global::System.Serializable]
  internal sealed partial class BindThreadThenUpdatePreview
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FreeTextSearchViewModel @this;
    public LineFtsDataViewModel line;
    public int version;
    public string title;
    public FSharpList<int> others;
    public int objectSymbol;
    public string source;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
      internal BindThreadThenUpdatePreview(FreeTextSearchViewModel @this, LineFtsDataViewModel line, int version, string title, FSharpList<int> others, int objectSymbol, string source, FSharpAsync<Unit> computation) { this.@this = @this; this.line = line; this.version = version; this.title = title; this.others = others; this.objectSymbol = objectSymbol; this.source = source; this.computation = computation; }

    /// <summary>
    /// Runs the thread switch, then UpdatePreview with all the captured values and the text.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)new UpdatePreview(@this, line, version, title, others, objectSymbol, source));
  }

  [global::System.Serializable]
  internal sealed partial class BindSourceThenShowPreview
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FreeTextSearchViewModel @this;
    public LineFtsDataViewModel line;
    public int version;
    public string title;
    public FSharpList<int> others;
    public int objectSymbol;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<string> computation;
      internal BindSourceThenShowPreview(FreeTextSearchViewModel @this, LineFtsDataViewModel line, int version, string title, FSharpList<int> others, int objectSymbol, FSharpAsync<string> computation) { this.@this = @this; this.line = line; this.version = version; this.title = title; this.others = others; this.objectSymbol = objectSymbol; this.computation = computation; }

    /// <summary>
    /// Runs the source read, then ShowPreviewSource with the resulting text.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, string>(ctxt, this.computation, (FSharpFunc<string, FSharpAsync<Unit>>)new ShowPreviewSource(@this, line, version, title, others, objectSymbol));
  }

  [global::System.Serializable]
  internal sealed partial class AddPreviewLine
    : FSharpFunc<CodePreviewLine, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
      internal AddPreviewLine(FreeTextSearchViewModel @this) { this.@this = @this; }

    /// <summary>
    /// Appends one preview line; it is the loop body used in UpdatePreview.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(CodePreviewLine previewLine)
    {
      this.@this.previewLines.Add(previewLine);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Continuation that ignores its Unit argument and returns the prepared computation, so Bind can
  /// run two Unit asyncs one after the other.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ThenComputation
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ThenComputation(FSharpAsync<Unit> computation2) => this.computation2 = computation2;

    public override FSharpAsync<Unit> Invoke(Unit _) => computation2;
  }

  /// <summary>
  /// Runs computation1, then the async that part2 returns; in UpdatePreview this places the title
  /// after the lines.
  /// </summary>
  [global::System.Serializable]
  internal sealed class BindThen
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal BindThen(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
    {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
  }

  [global::System.Serializable]
  internal sealed partial class SetPreviewTitle
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public string title;
      internal SetPreviewTitle(FreeTextSearchViewModel @this, string title) { this.@this = @this; this.title = title; }

    /// <summary>
    /// Sets the title, then raises change notifications for PreviewTitle and HasPreview together.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      this.@this.previewTitle = title;
      this.@this.OnPropertiesChanged("PreviewTitle", "HasPreview");
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Defers to the view model's matches function for each node view.
  /// </summary>
  [global::System.Serializable]
  internal sealed class MatchNode
    : FSharpFunc<TreeNodeView<FtsDataViewModel>, NodeMatch>
  {
    public FreeTextSearchViewModel viewModel;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal MatchNode(FreeTextSearchViewModel viewModel) => this.viewModel = viewModel;

    public override NodeMatch Invoke(TreeNodeView<FtsDataViewModel> view) =>
      viewModel.matches(view);
  }

  [global::System.Serializable]
  internal sealed partial class FinishSearch
    : FSharpFunc<Unit, Unit>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;

    /// <summary>
    /// Decides how the search ended and updates the panel. isTruncated is checked first, so a
    /// truncated result counts as LimitReached even when cancellation was requested. Otherwise a
    /// cancelled token gives Stopped with a searched percentage, and anything else gives Completed.
    /// </summary>
    public override Unit Invoke(Unit _)
    {
      FreeTextSearchEnd r;
      if (this.@this.isTruncated)
        r = FreeTextSearchEnd.LimitReached;
      else if (cancellationToken.IsCancellationRequested)
      {
        // The percentage comes from the running dataflow's searched-object count and its candidate
        // count; with no running search it is 0.
        FSharpOption<FreeTextSearchDataflow> fsOption = this.@this.runningSearch;
        if (fsOption != null)
        {
          FSharpOption<FreeTextSearchDataflow> fsOption1 = fsOption;
          // Example: 30 objects searched out of 120 candidates passes 30 and 120 to
          // searchedPercent.
          r =
            FreeTextSearchEnd.NewStopped
            (
              FreeTextSearchStatus.searchedPercent
              (
                fsOption1.Value.inner.SearchedObjectCount,
                ((IReadOnlyCollection<int>)fsOption1.Value.inner.SortedCandidateObjects).Count
              )
            );
        }
        else
          r = FreeTextSearchEnd.NewStopped(0);
      }
      else
        r = FreeTextSearchEnd.Completed;

      FreeTextSearchEnd results = r;
      // Results are projected into the tree first and the stopwatch stops afterwards, so the
      // elapsed time shown includes the projection.
      this.@this.ProjectFlatResultsIntoTreeAndShow();
      this.@this.stopwatch.Stop();
      // ResetAndStartSearch clears searchEnd and the code just below sets it, so outcome telemetry
      // is sent only on the first finish after a reset, even if finishing runs again for the same
      // search.
      if (this.@this.searchEnd == null)
      {
        FreeTextSearchEnd freeTextSearchEnd = results;
        // A completed search reports Nothing only when it found no lines. A stopped search reports
        // Cancelled. LimitReached reports no outcome.
        if (freeTextSearchEnd is FreeTextSearchEnd._Completed)
        {
          if (this.@this.lineCount == 0)
            FeatureTelemetry.TriggerOutcome
            (
              TelemetryEventKind.FreeTextSearch,
              SearchOutcome.Nothing,
              FSharpOption<WorkspaceId>.Some(this.@this.workspaceService.Id)
            );
        }
        else if (freeTextSearchEnd is FreeTextSearchEnd.Stopped)
          FeatureTelemetry.TriggerOutcome
          (
            TelemetryEventKind.FreeTextSearch,
            SearchOutcome.Cancelled,
            FSharpOption<WorkspaceId>.Some(this.@this.workspaceService.Id)
          );
      }

      // Recorded after the telemetry check, which is what makes later finishes skip it.
      this.@this.searchEnd = FSharpOption<FreeTextSearchEnd>.Some(results);

      // The status text is built from the end kind, the line, object and module counts, and the
      // elapsed time.
      this.@this.SetStatusText
      (
        FreeTextSearchStatus.text
        (
          results,
          this.@this.lineCount,
          this.@this.objectCount,
          this.@this.moduleCount,
          this.@this.stopwatch.Elapsed
        )
      );

      // Leaves the searching state, then refreshes the limit-related state and the bindings.
      this.@this.IsSearching = false;
      this.@this.OnLimitChanged();
      this.@this.UpdateBindings();
      return null;
    }
  }

  [global::System.Serializable]
  internal sealed partial class SwitchThenReset
    : FSharpFunc<IDisposable, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
      internal SwitchThenReset(FreeTextSearchViewModel @this, CancellationToken cancellationToken) { this.@this = @this; this.cancellationToken = cancellationToken; }

    /// <summary>
    /// Runs once the cancel registration is in place: switches to the UI thread, then resets the
    /// view model and starts the search.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(IDisposable _)
    {
      FSharpAsync<Unit> part2 = UIThreadExtensions.switchToUI();

      return
        AsyncPrimitives.MakeAsync<Unit>
        (
          (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindThreadThenReset(@this, cancellationToken, part2)
        );
    }
  }

  [global::System.Serializable]
  internal sealed partial class UseCancelRegistration
    : FSharpFunc<IDisposable, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
      internal UseCancelRegistration(FreeTextSearchViewModel @this, CancellationToken cancellationToken) { this.@this = @this; this.cancellationToken = cancellationToken; }

    /// <summary>
    /// Using disposes the OnCancel registration when the rest of the run finishes or fails, so
    /// OnSearchCancelled can fire only while this run is active.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(IDisposable registration) =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IDisposable, Unit>(registration, (FSharpFunc<IDisposable, FSharpAsync<Unit>>)new SwitchThenReset(@this, cancellationToken));
  }

  [global::System.Serializable]
  internal sealed partial class BindCancelRegistration
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<IDisposable> computation;
      internal BindCancelRegistration(FreeTextSearchViewModel @this, CancellationToken cancellationToken, FSharpAsync<IDisposable> computation) { this.@this = @this; this.cancellationToken = cancellationToken; this.computation = computation; }

    /// <summary>
    /// Obtains the registration, then continues in UseCancelRegistration with it.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, IDisposable>(ctxt, computation, (FSharpFunc<IDisposable, FSharpAsync<Unit>>)new UseCancelRegistration(@this, cancellationToken));
  }

  [global::System.Serializable]
  internal sealed partial class RegisterCancel
    : FSharpFunc<CancellationToken, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
      internal RegisterCancel(FreeTextSearchViewModel @this) { this.@this = @this; }

    /// <summary>
    /// Registers OnSearchCancelled through Async.OnCancel, so cancelling the running async finishes
    /// the search with this same token.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(CancellationToken cancellationToken)
    {
      // The registration is only described here; BindCancelRegistration runs it.
      FSharpAsync<IDisposable> part4 = FSharpAsync.OnCancel((FSharpFunc<Unit, Unit>)new OnSearchCancelled(@this, cancellationToken));

      return
        AsyncPrimitives.MakeAsync<Unit>
        (
          (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindCancelRegistration(@this, cancellationToken, part4)
        );
    }
  }

  [global::System.Serializable]
  internal sealed partial class BindCancellationToken
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FreeTextSearchViewModel @this;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<CancellationToken> computation;
      internal BindCancellationToken(FreeTextSearchViewModel @this, FSharpAsync<CancellationToken> computation) { this.@this = @this; this.computation = computation; }

    /// <summary>
    /// Reads the async cancellation token first, so every later step captures the same token.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, CancellationToken>(ctxt, computation, (FSharpFunc<CancellationToken, FSharpAsync<Unit>>)new RegisterCancel(@this));
  }

  [global::System.Serializable]
  internal sealed partial class RunSearch
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Start of a search run. The run reads the token, registers the cancel handler, switches to
    /// the UI thread and resets, switches to the thread pool and runs the dataflow, then switches
    /// back to the UI thread and finishes.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      // The token of whatever runs this async, such as the source created in RunJobWithBusyCursor
      // when started through StartJob.
      FSharpAsync<CancellationToken> part2 = FSharpAsync.CancellationToken;

      return
        AsyncPrimitives.MakeAsync<Unit>
        (
          (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindCancellationToken(@this, part2)
        );
    }
  }

  [global::System.Serializable]
  internal sealed partial class OnSearchCancelled
    : FSharpFunc<Unit, Unit>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
      internal OnSearchCancelled(FreeTextSearchViewModel @this, CancellationToken cancellationToken) { this.@this = @this; this.cancellationToken = cancellationToken; }

    /// <summary>
    /// Finishes the search through finishSearch with the captured token. FinishDataflow makes the
    /// same call on normal completion.
    /// </summary>
    public override Unit Invoke(Unit _)
    {
      FreeTextSearchModule.finishSearch(@this, cancellationToken);
      return null;
    }
  }

  [global::System.Serializable]
  internal sealed partial class ResetAndStartSearch
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
      internal ResetAndStartSearch(FreeTextSearchViewModel @this, CancellationToken cancellationToken) { this.@this = @this; this.cancellationToken = cancellationToken; }

    /// <summary>
    /// Clears every result, counter and end marker before a new search, then moves to the thread
    /// pool. It runs after the switch to the UI thread because it changes collections and
    /// properties the UI binds to.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      this.@this.LineCount = 0;
      // Progress starts again at 0 with no known total.
      this.@this.Progress = new ProgressIndex(0U, FSharpValueOption<uint>.ValueNone);
      this.@this.forest.rootNodes.Clear();
      this.@this.flatResults.Clear();
      this.@this.typeChips.Clear();
      this.@this.objectCount = 0;
      this.@this.moduleCount = 0;
      this.@this.isTruncated = false;
      // Clearing searchEnd lets FinishSearch send outcome telemetry once for this new run.
      this.@this.searchEnd = null;
      // Cleared so that a finish before the new dataflow exists reports Stopped with 0 percent.
      this.@this.runningSearch = null;
      // The old preview is cleared along with the results.
      this.@this.ClearPreview();
      this.@this.SetStatusText("Searching…");
      // Restart sets the elapsed time to zero and starts timing, so the status covers only this
      // run.
      this.@this.stopwatch.Restart();
      this.@this.IsSearching = true;
      this.@this.OnLimitChanged();
      this.@this.OnPropertyChanged("HasResults");
      this.@this.UpdateBindings();
      // The dataflow is built and started from the thread pool, which keeps that work off the UI
      // thread.
      FSharpAsync<Unit> part1 = FSharpAsync.SwitchToThreadPool();

      return
        AsyncPrimitives.MakeAsync<Unit>
        (
          (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindThreadPoolThenStart(@this, cancellationToken, part1)
        );
    }
  }

  [global::System.Serializable]
  internal sealed partial class BindThreadThenReset
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
      internal BindThreadThenReset(FreeTextSearchViewModel @this, CancellationToken cancellationToken, FSharpAsync<Unit> computation) { this.@this = @this; this.cancellationToken = cancellationToken; this.computation = computation; }

    /// <summary>
    /// Runs the UI switch, then ResetAndStartSearch.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)new ResetAndStartSearch(@this, cancellationToken));
  }

  [global::System.Serializable]
  internal sealed partial class StartDataflow
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
      internal StartDataflow(FreeTextSearchViewModel @this, CancellationToken cancellationToken) { this.@this = @this; this.cancellationToken = cancellationToken; }

    /// <summary>
    /// Creates the dataflow, records it as runningSearch and starts a UI timer that reports
    /// progress while the dataflow runs.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      // The options carry the pattern and case setting from filter, IsInScope as the object
      // predicate, the line limit plus one, the token and the logger. With maxLineCount at 1000,
      // the dataflow receives 1001.
      FreeTextSearchDataflow dataflow =
        new FreeTextSearchDataflow
        (
          new FreeTextSearchOptions
          (
            this.@this.workspaceService,
            this.@this.filter.LinePattern,
            this.@this.filter.isCaseSensitive,
            (FSharpFunc<int, bool>)new IsInScope(@this),
            this.@this.maxLineCount + 1,
            cancellationToken,
            this.@this.logger
          )
        );
      // Stored before the start, so FinishSearch can read the searched and candidate counts if the
      // run is cancelled.
      this.@this.runningSearch = FSharpOption<FreeTextSearchDataflow>.Some(dataflow);

      // Ticks every 0.1 seconds and is observed on the UI synchronization context, so progressTick
      // runs on the UI thread about ten times a second.
      IDisposable uiTimer =
        Observable.Interval(TimeSpan.FromSeconds(0.1))
        .ObserveOn(UIThreadSynchronizationContext.Current)
        .Subscribe(new global::System.Action<long>(new OnProgressTick(@this, cancellationToken).Invoke))
        ;

      // Using disposes the timer subscription once the rest of the chain, including the finish,
      // has run or failed.
      return
        ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IDisposable, Unit>(uiTimer, (FSharpFunc<IDisposable, FSharpAsync<Unit>>)new StartAndAwaitDataflow(@this, cancellationToken, dataflow));
    }
  }

  [global::System.Serializable]
  internal sealed partial class BindThreadPoolThenStart
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
      internal BindThreadPoolThenStart(FreeTextSearchViewModel @this, CancellationToken cancellationToken, FSharpAsync<Unit> computation) { this.@this = @this; this.cancellationToken = cancellationToken; this.computation = computation; }

    /// <summary>
    /// Runs the thread-pool switch, then StartDataflow.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)new StartDataflow(@this, cancellationToken));
  }

  [global::System.Serializable]
  internal sealed partial class IsInScope
    : FSharpFunc<int, bool>
  {
    public FreeTextSearchViewModel @this;
      internal IsInScope(FreeTextSearchViewModel @this) { this.@this = @this; }

    /// <summary>
    /// Defers to the view model's objectScope for each object id it is given.
    /// </summary>
    public override bool Invoke(int candidateObject) =>
      this.@this.objectScope(candidateObject);
  }

  [global::System.Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed partial class OnProgressTick
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
      internal OnProgressTick(FreeTextSearchViewModel @this, CancellationToken cancellationToken) { this.@this = @this; this.cancellationToken = cancellationToken; }

    /// <summary>
    /// Receives the timer's tick count and passes it to progressTick along with the view model and
    /// the token.
    /// </summary>
    internal void Invoke(long obj) =>
      FreeTextSearchModule.progressTick<long>(@this, cancellationToken, obj);
  }

  [global::System.Serializable]
  internal sealed partial class StartAndAwaitDataflow
    : FSharpFunc<IDisposable, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
    public FreeTextSearchDataflow dataflow;

    /// <summary>
    /// Starts the dataflow and waits on its Completion task. If that task fails, the failure is
    /// raised into this async and the steps bound after it do not run.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(IDisposable _)
    {
      dataflow.inner.Start();
      FSharpAsync<Unit> part3 = FSharpAsync.AwaitTask(dataflow.inner.Completion);

      return
        AsyncPrimitives.MakeAsync<Unit>
        (
          (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindCompletionThenSwitch(@this, cancellationToken, dataflow, part3)
        );
    }
  }

  [global::System.Serializable]
  internal sealed partial class SwitchAfterDataflow
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
    public FreeTextSearchDataflow dataflow;
      internal SwitchAfterDataflow(FreeTextSearchViewModel @this, CancellationToken cancellationToken, FreeTextSearchDataflow dataflow) { this.@this = @this; this.cancellationToken = cancellationToken; this.dataflow = dataflow; }

    /// <summary>
    /// After the dataflow completes, switches back to the UI thread before FinishDataflow.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      FSharpAsync<Unit> part2 = UIThreadExtensions.switchToUI();

      return
        AsyncPrimitives.MakeAsync<Unit>
        (
          (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindThreadThenFinish(@this, cancellationToken, dataflow, part2)
        );
    }
  }

  [global::System.Serializable]
  internal sealed partial class FinishDataflow
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
    public FreeTextSearchDataflow dataflow;
      internal FinishDataflow(FreeTextSearchViewModel @this, CancellationToken cancellationToken, FreeTextSearchDataflow dataflow) { this.@this = @this; this.cancellationToken = cancellationToken; this.dataflow = dataflow; }

    /// <summary>
    /// Runs on the UI thread because of the preceding switch.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      // Copies the dataflow's final progress before finishing, so the last value shown is the
      // final one and not the last timer tick.
      this.@this.Progress = dataflow.inner.Progress;
      FreeTextSearchModule.finishSearch(this.@this, cancellationToken);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [global::System.Serializable]
  internal sealed partial class BindThreadThenFinish
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
    public FreeTextSearchDataflow dataflow;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
      internal BindThreadThenFinish(FreeTextSearchViewModel @this, CancellationToken cancellationToken, FreeTextSearchDataflow dataflow, FSharpAsync<Unit> computation) { this.@this = @this; this.cancellationToken = cancellationToken; this.dataflow = dataflow; this.computation = computation; }

    /// <summary>
    /// Runs the UI switch, then FinishDataflow.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)new FinishDataflow(@this, cancellationToken, dataflow));
  }

  [global::System.Serializable]
  internal sealed partial class BindCompletionThenSwitch
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public FreeTextSearchViewModel @this;
    public CancellationToken cancellationToken;
    public FreeTextSearchDataflow dataflow;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
      internal BindCompletionThenSwitch(FreeTextSearchViewModel @this, CancellationToken cancellationToken, FreeTextSearchDataflow dataflow, FSharpAsync<Unit> computation) { this.@this = @this; this.cancellationToken = cancellationToken; this.dataflow = dataflow; this.computation = computation; }

    /// <summary>
    /// Waits for the dataflow, then continues with SwitchAfterDataflow.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)new SwitchAfterDataflow(@this, cancellationToken, dataflow));
  }

  [global::System.Serializable]
  internal sealed partial class StartSearchJob
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public FSharpAsync<Unit> job;

    /// <summary>
    /// Wraps a search job. It sends a telemetry trigger, shows a busy cursor for the job's lifetime
    /// and runs the job under a new cancellation source.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      FSharpValueOption<int> currentObjectSymbol = this.@this.workspaceService.CurrentObjectSymbol;

      // The current object symbol is included only when the workspace has one; ValueNone becomes a
      // null option.
      FeatureTelemetry.Trigger
      (
        TelemetryEventKind.FreeTextSearch,
        FSharpOption<WorkspaceId>.Some(this.@this.workspaceService.Id),
        currentObjectSymbol.IsSome ? FSharpOption<int>.Some(currentObjectSymbol.Item) : null,
        (FSharpOption<object>)null
      );

      // The busy cursor starts here, before the job does.
      IDisposable busyCursor = BusyCursor.Start(null);

      // Using disposes the busy cursor when the job finishes, fails or is cancelled.
      return
        ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IDisposable, Unit>
        (busyCursor,
        (FSharpFunc<IDisposable, FSharpAsync<Unit>>)new RunJobWithBusyCursor(@this, job));
    }
  }

  [global::System.Serializable]
  internal sealed partial class RunJobWithBusyCursor
    : FSharpFunc<IDisposable, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public FSharpAsync<Unit> job;
      internal RunJobWithBusyCursor(FreeTextSearchViewModel @this, FSharpAsync<Unit> job) { this.@this = @this; this.job = job; }

    public override FSharpAsync<Unit> Invoke(IDisposable _)
    {
      // A new source for each run, replacing the previous one; CanCancel reads this field, so it
      // always refers to the newest run.
      this.@this.cancellationTokenSource = new CancellationTokenSource();

      FSharpAsync<Unit> myJob =
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>)new StartJob(@this, job));

      // The delayed job runs inside TryRunJob, so an exception for which Ex.isCancel is true ends
      // the job quietly.
      return AsyncPrimitives.MakeAsync<Unit>(new TryRunJob(myJob));
    }
  }

  [global::System.Serializable]
  internal sealed class IgnoreCancellation
    : FSharpFunc<global::System.Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal IgnoreCancellation()
    {
    }

    /// <summary>
    /// Returns an empty async when Ex.isCancel accepts the exception. Otherwise it rethrows through
    /// ExceptionDispatchInfo, which keeps the original stack trace.
    /// </summary>
    public override FSharpOption<FSharpAsync<Unit>> Invoke(global::System.Exception ex)
    {
      FSharpAsync<Unit> doOnEx;

      if (Ex.isCancel(ex))
        doOnEx = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      else
      {
        ExceptionDispatchInfo.Capture(ex).Throw();
        doOnEx = null;
      }

      return FSharpOption<FSharpAsync<Unit>>.Some(doOnEx);
    }

    internal static readonly IgnoreCancellation Instance = new IgnoreCancellation();
  }

  /// <summary>
  /// Applies TryWith with IgnoreCancellation as the handler.
  /// </summary>
  [global::System.Serializable]
  internal sealed class TryRunJob
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal TryRunJob(FSharpAsync<Unit> computation) => this.computation = computation;

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.TryWith<Unit>(ctxt, computation, (FSharpFunc<global::System.Exception, FSharpOption<FSharpAsync<Unit>>>)IgnoreCancellation.Instance);
  }

  /// <summary>
  /// Completes at once with Unit.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ReturnUnit
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ReturnUnit()
    {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncActivation<Unit>.Success(ctxt, (Unit)null);

    internal static readonly ReturnUnit Instance = new ReturnUnit();
  }

  /// <summary>
  /// Continuation that ignores the job's result and completes with Unit.
  /// </summary>
  [global::System.Serializable]
  internal sealed class CompleteJob
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal CompleteJob()
    {
    }

    public override FSharpAsync<Unit> Invoke(Unit _) =>
      AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)ReturnUnit.Instance);

    internal static readonly CompleteJob Instance = new CompleteJob();
  }

  /// <summary>
  /// Awaits computation, then continues with CompleteJob.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AwaitJob
    : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal AwaitJob(FSharpAsync<Unit> computation) => this.computation = computation;

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
      AsyncPrimitives.Bind<Unit, Unit>
      (
        ctxt,
        this.computation,
        (FSharpFunc<Unit, FSharpAsync<Unit>>)CompleteJob.Instance
      );
  }

  [global::System.Serializable]
  internal sealed partial class StartJob
    : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;
    public FSharpAsync<Unit> job;
      internal StartJob(FreeTextSearchViewModel @this, FSharpAsync<Unit> job) { this.@this = @this; this.job = job; }

    public override FSharpAsync<Unit> Invoke(Unit _)
    {
      // Starts job as a task with the token of the source stored just before, then awaits that
      // task, so this async ends only when the task does.
      FSharpAsync<Unit> impl = FSharpAsync.AwaitTask<Unit>(FSharpAsync.StartAsTask<Unit>(job, null, FSharpOption<CancellationToken>.Some(this.@this.cancellationTokenSource.Token)));
      return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new AwaitJob(impl));
    }
  }

  /// <summary>
  /// Sets the sort order for one level of the result tree view. Existing sort descriptions are
  /// cleared first, so calling it again for the same view replaces the order instead of adding to
  /// it.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SortResultNodes
    : FSharpFunc<ListCollectionViewNode<object>, Unit>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal SortResultNodes()
    {
    }

    public override Unit Invoke(ListCollectionViewNode<object> viewNode)
    {
      ((CollectionView)viewNode.View).SortDescriptions.Clear();

      // Root level: modules are sorted descending by the TopologicalSortOrder of their data.
      if (viewNode is ListCollectionViewNode<object>.Root)
      {
        ListCollectionViewNode<object>.Root root = (ListCollectionViewNode<object>.Root)viewNode;

        FSharpFunc<XamlPath, XamlPath> path1 = ModuleOrderPath.Instance;

        WpfHelperExtensions.AddSortDescription(root._view, ListSortDirection.Descending, path1);

        return null;
      }

      ListCollectionViewNode<object>.Node node = (ListCollectionViewNode<object>.Node)viewNode;
      ListCollectionView view = node._view;
      TreeNodeView<object> data = node._node;

      // Inside a module, objects are sorted by type order and then by name, both ascending; the
      // order of the two calls decides which key sorts first.
      if (data.Data is ModuleFtsDataViewModel)
      {
        FSharpFunc<XamlPath, XamlPath> path2 = ObjectTypeOrderPath.Instance;

        WpfHelperExtensions.AddSortDescription(view, ListSortDirection.Ascending, path2);

        WpfHelperExtensions.AddSortDescription(view, ListSortDirection.Ascending, ObjectNamePath.Instance);

        return null;
      }

      // Inside an object, declarations are sorted by LocalKey.
      if (data.Data is ObjectFtsDataViewModel)
      {
        WpfHelperExtensions.AddSortDescription(view, ListSortDirection.Ascending, DeclarationKeyPath.Instance);

        return null;
      }

      // Inside a declaration, nested declarations are also sorted by LocalKey.
      if (data.Data is DeclarationFtsDataViewModel)
      {
        WpfHelperExtensions.AddSortDescription(view, ListSortDirection.Ascending, NestedDeclarationKeyPath.Instance);

        return null;
      }

      // Line nodes, and any other data, keep their insertion order because no description is
      // added.
      if (data.Data is LineFtsDataViewModel)
        return null;

      return null;
    }

    internal static readonly SortResultNodes Instance = new SortResultNodes();
  }

  [global::System.Serializable]
  internal sealed class ModuleOrderPath
    : FSharpFunc<XamlPath, XamlPath>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ModuleOrderPath()
    {
    }

    /// <summary>
    /// Builds the path Data, then TopologicalSortOrder, used by the module sort at the root.
    /// </summary>
    public override XamlPath Invoke(XamlPath path)
    {
      XamlPath xamlPath1 =
        path.Property<ObservableTreeNode>((FSharpFunc<ObservableTreeNode, string>)ModuleOrderDataProperty.Instance);

      return
        xamlPath1.Property<ModuleFtsDataViewModel>((FSharpFunc<ModuleFtsDataViewModel, string>)ModuleOrderProperty.Instance);
    }

    internal static readonly ModuleOrderPath Instance = new ModuleOrderPath();
  }

  [global::System.Serializable]
  internal sealed class ModuleOrderDataProperty
    : FSharpFunc<ObservableTreeNode, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ModuleOrderDataProperty()
    {
    }

    /// <summary>
    /// The node argument only fixes the type; the property name is returned as a literal.
    /// </summary>
    public override string Invoke(ObservableTreeNode x) => "Data";

    internal static readonly ModuleOrderDataProperty Instance = new ModuleOrderDataProperty();
  }

  [global::System.Serializable]
  internal sealed class ModuleOrderProperty
    : FSharpFunc<ModuleFtsDataViewModel, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ModuleOrderProperty()
    {
    }

    public override string Invoke(ModuleFtsDataViewModel x) => "TopologicalSortOrder";

    internal static readonly ModuleOrderProperty Instance = new ModuleOrderProperty();
  }

  [global::System.Serializable]
  internal sealed class ObjectTypeOrderPath
    : FSharpFunc<XamlPath, XamlPath>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ObjectTypeOrderPath()
    {
    }

    /// <summary>
    /// Builds the path Data, then TypeSortOrder, the first key inside a module.
    /// </summary>
    public override XamlPath Invoke(XamlPath path)
    {
      XamlPath xamlPath1 =
        path.Property<ObservableTreeNode>((FSharpFunc<ObservableTreeNode, string>)ObjectTypeOrderDataProperty.Instance);

      return
        xamlPath1.Property<ObjectFtsDataViewModel>((FSharpFunc<ObjectFtsDataViewModel, string>)ObjectTypeOrderProperty.Instance);
    }

    internal static readonly ObjectTypeOrderPath Instance = new ObjectTypeOrderPath();
  }

  [global::System.Serializable]
  internal sealed class ObjectTypeOrderDataProperty
    : FSharpFunc<ObservableTreeNode, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ObjectTypeOrderDataProperty()
    {
    }

    public override string Invoke(ObservableTreeNode x) => "Data";

    internal static readonly ObjectTypeOrderDataProperty Instance = new ObjectTypeOrderDataProperty();
  }

  [global::System.Serializable]
  internal sealed class ObjectTypeOrderProperty
    : FSharpFunc<ObjectFtsDataViewModel, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ObjectTypeOrderProperty()
    {
    }

    public override string Invoke(ObjectFtsDataViewModel x) => "TypeSortOrder";

    internal static readonly ObjectTypeOrderProperty Instance = new ObjectTypeOrderProperty();
  }

  [global::System.Serializable]
  internal sealed class ObjectNamePath
    : FSharpFunc<XamlPath, XamlPath>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ObjectNamePath()
    {
    }

    /// <summary>
    /// Builds the path Data, then Name, the second key inside a module.
    /// </summary>
    public override XamlPath Invoke(XamlPath path)
    {
      XamlPath xamlPath1 =
        path.Property<ObservableTreeNode>((FSharpFunc<ObservableTreeNode, string>)ObjectNameDataProperty.Instance);

      return
        xamlPath1.Property<ObjectFtsDataViewModel>((FSharpFunc<ObjectFtsDataViewModel, string>)ObjectNameProperty.Instance);
    }

    internal static readonly ObjectNamePath Instance = new ObjectNamePath();
  }

  [global::System.Serializable]
  internal sealed class ObjectNameDataProperty
    : FSharpFunc<ObservableTreeNode, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ObjectNameDataProperty()
    {
    }

    public override string Invoke(ObservableTreeNode x) => "Data";

    internal static readonly ObjectNameDataProperty Instance = new ObjectNameDataProperty();
  }

  [global::System.Serializable]
  internal sealed class ObjectNameProperty
    : FSharpFunc<ObjectFtsDataViewModel, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ObjectNameProperty()
    {
    }

    public override string Invoke(ObjectFtsDataViewModel x) => "Name";

    internal static readonly ObjectNameProperty Instance = new ObjectNameProperty();
  }

  [global::System.Serializable]
  internal sealed class DeclarationKeyPath
    : FSharpFunc<XamlPath, XamlPath>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal DeclarationKeyPath()
    {
    }

    /// <summary>
    /// Builds the path Data, then LocalKey, for declarations under an object.
    /// </summary>
    public override XamlPath Invoke(XamlPath path)
    {
      XamlPath xamlPath1 =
        path.Property<ObservableTreeNode>((FSharpFunc<ObservableTreeNode, string>)DeclarationKeyDataProperty.Instance);

      return
        xamlPath1.Property<DeclarationFtsDataViewModel>((FSharpFunc<DeclarationFtsDataViewModel, string>)DeclarationKeyProperty.Instance);
    }

    internal static readonly DeclarationKeyPath Instance = new DeclarationKeyPath();
  }

  [global::System.Serializable]
  internal sealed class DeclarationKeyDataProperty
    : FSharpFunc<ObservableTreeNode, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal DeclarationKeyDataProperty()
    {
    }

    public override string Invoke(ObservableTreeNode x) => "Data";

    internal static readonly DeclarationKeyDataProperty Instance = new DeclarationKeyDataProperty();
  }

  [global::System.Serializable]
  internal sealed class DeclarationKeyProperty
    : FSharpFunc<DeclarationFtsDataViewModel, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal DeclarationKeyProperty()
    {
    }

    public override string Invoke(DeclarationFtsDataViewModel x) => "LocalKey";

    internal static readonly DeclarationKeyProperty Instance = new DeclarationKeyProperty();
  }

  [global::System.Serializable]
  internal sealed class NestedDeclarationKeyPath
    : FSharpFunc<XamlPath, XamlPath>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal NestedDeclarationKeyPath()
    {
    }

    /// <summary>
    /// Builds the same Data, then LocalKey, path for declarations nested inside a declaration.
    /// </summary>
    public override XamlPath Invoke(XamlPath path)
    {
      XamlPath xamlPath1 =
        path.Property<ObservableTreeNode>((FSharpFunc<ObservableTreeNode, string>)NestedDeclarationKeyDataProperty.Instance);

      return
        xamlPath1.Property<DeclarationFtsDataViewModel>((FSharpFunc<DeclarationFtsDataViewModel, string>)NestedDeclarationKeyProperty.Instance);
    }

    internal static readonly NestedDeclarationKeyPath Instance = new NestedDeclarationKeyPath();
  }

  [global::System.Serializable]
  internal sealed class NestedDeclarationKeyDataProperty
    : FSharpFunc<ObservableTreeNode, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal NestedDeclarationKeyDataProperty()
    {
    }

    public override string Invoke(ObservableTreeNode x) => "Data";

    internal static readonly NestedDeclarationKeyDataProperty Instance = new NestedDeclarationKeyDataProperty();
  }

  [global::System.Serializable]
  internal sealed class NestedDeclarationKeyProperty
    : FSharpFunc<DeclarationFtsDataViewModel, string>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal NestedDeclarationKeyProperty()
    {
    }

    public override string Invoke(DeclarationFtsDataViewModel x) => "LocalKey";

    internal static readonly NestedDeclarationKeyProperty Instance = new NestedDeclarationKeyProperty();
  }

  [global::System.Serializable]
  internal sealed class ObjectTypeRank
    : FSharpFunc<KeyValuePair<ObjectType, int>, int>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ObjectTypeRank()
    {
    }

    /// <summary>
    /// Ranks a type-and-count pair by the SortOrder of its object type. The count is ignored, so
    /// two pairs of the same type rank equal.
    /// </summary>
    public override int Invoke(KeyValuePair<ObjectType, int> kv) =>
      Vallavan.Syntax.ObjectTypeExtensions.SortOrder(kv.Key);

    internal static readonly ObjectTypeRank Instance = new ObjectTypeRank();
  }

  [global::System.Serializable]
  internal sealed partial class RefreshResults
    : FSharpFunc<Unit, Unit>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Refreshes the results and ignores its Unit argument.
    /// </summary>
    public override Unit Invoke(Unit _)
    {
      this.@this.Refresh();
      return null;
    }
  }

  [global::System.Serializable]
  internal sealed partial class CanSearch<TArg>
    : FSharpFunc<TArg, bool>
  {
    public FreeTextSearchViewModel @this;
      internal CanSearch(FreeTextSearchViewModel @this) { this.@this = @this; }

    /// <summary>
    /// Search is allowed only when no search is running and the search expression contains
    /// something other than whitespace. Null, empty and blank expressions are refused.
    /// </summary>
    public override bool Invoke(TArg _) => !this.@this.isSearching && !String.IsNullOrWhiteSpace(this.@this.filter.searchExpression);
  }

  [global::System.Serializable]
  internal sealed partial class Search<TArg>
    : FSharpFunc<TArg, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Returns the view model's SearchAsync.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(TArg _) => this.@this.SearchAsync;
  }

  [global::System.Serializable]
  internal sealed partial class CanCancel<TArg>
    : FSharpFunc<TArg, bool>
  {
    public FreeTextSearchViewModel @this;
      internal CanCancel(FreeTextSearchViewModel @this) { this.@this = @this; }

    /// <summary>
    /// Cancel is offered only while searching and before the current source has been cancelled, so
    /// it is not offered twice for one run.
    /// </summary>
    public override bool Invoke(TArg _) => this.@this.isSearching && !this.@this.cancellationTokenSource.IsCancellationRequested;
  }

  [global::System.Serializable]
  internal sealed partial class CancelSearch<TArg>
    : FSharpFunc<TArg, Unit>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Delegates to the view model's Cancel.
    /// </summary>
    public override Unit Invoke(TArg _)
    {
      this.@this.Cancel();
      return null;
    }
  }

  [global::System.Serializable]
  internal sealed partial class CanSearchAgain<TArg>
    : FSharpFunc<TArg, bool>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Offered only when idle and the view model reports IsSearchAgainOffered.
    /// </summary>
    public override bool Invoke(TArg _) => !this.@this.isSearching && this.@this.IsSearchAgainOffered;
  }

  [global::System.Serializable]
  internal sealed partial class SearchAgain<TArg>
    : FSharpFunc<TArg, FSharpAsync<Unit>>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Raises the line limit to the value that nextLimit finds in maxLineCounts for the current
    /// limit, then searches again. When nextLimit gives None, nothing changes and an empty async is
    /// returned.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(TArg _)
    {
      FSharpOption<int> fsOption = FreeTextSearchStatus.nextLimit((IEnumerable<int>)(object)this.@this.maxLineCounts, this.@this.maxLineCount);

      if (fsOption != null)
      {
        FSharpOption<int> fsOption1 = fsOption;
        int num = fsOption1.Value;
        // Set before the search starts, so StartDataflow later reads the raised limit.
        this.@this.MaxLineCount = num;
        return this.@this.SearchAsync;
      }
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [global::System.Serializable]
  internal sealed partial class IsIdle<TArg>
    : FSharpFunc<TArg, bool>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Enabled whenever no search is running.
    /// </summary>
    public override bool Invoke(TArg _) => !this.@this.isSearching;
  }

  [global::System.Serializable]
  internal sealed partial class ChangeSearchScope
    : FSharpFunc<SearchScopeEnum, Unit>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Sets the filter's scope from the command parameter; the Ctrl+digit bindings pass one of the
    /// three SearchScopeEnum values.
    /// </summary>
    public override Unit Invoke(SearchScopeEnum scope)
    {
      this.@this.filter.SearchScope = scope;
      return null;
    }
  }

  /// <summary>
  /// Wraps a tree node as a TreeNodeView for FtsDataViewModel data.
  /// </summary>
  [global::System.Serializable]
  internal sealed class CreateNodeView
    : FSharpFunc<ObservableTreeNode, TreeNodeView<FtsDataViewModel>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal CreateNodeView()
    {
    }

    public override TreeNodeView<FtsDataViewModel> Invoke(ObservableTreeNode node) =>
      new TreeNodeView<FtsDataViewModel>(node);

    internal static readonly CreateNodeView Instance = new CreateNodeView();
  }

  /// <summary>
  /// Appends a visible node and its subtree to the text builder. Children are reached only inside
  /// the visible branch, so a hidden node is skipped together with all its descendants.
  /// </summary>
  [global::System.Serializable]
  internal sealed class CopyNodeToClipboard
    : OptimizedClosures.FSharpFunc<Unit, TreeNodeView<FtsDataViewModel>, Unit>
  {
    public PrettyTextBuilder sb;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal CopyNodeToClipboard(PrettyTextBuilder sb) => this.sb = sb;

    public override Unit Invoke(Unit state, TreeNodeView<FtsDataViewModel> node)
    {
      if (node.node.IsVisible)
      {
        // Scope writes the node's clipboard line and copies the children inside it, so the
        // children come out nested under their parent.
        sb.Scope(node.Data.GetClipboardLine(false), (FSharpFunc<Unit, Unit>)new CopyChildrenToClipboard(this, node));
        return null;
      }
      return null;
    }
  }

  [global::System.Serializable]
  internal sealed class CopyChildrenToClipboard
    : FSharpFunc<Unit, Unit>
  {
    /// <summary>
    /// The node copier itself; it is handed back to copyNodes so the recursion keeps using the same
    /// builder.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpFunc<TreeNodeView<FtsDataViewModel>, Unit>> loop;
    public TreeNodeView<FtsDataViewModel> node;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal CopyChildrenToClipboard(FSharpFunc<Unit, FSharpFunc<TreeNodeView<FtsDataViewModel>, Unit>> loop, TreeNodeView<FtsDataViewModel> node)
    {
      this.loop = loop;
      this.node = node;
    }

    public override Unit Invoke(Unit _)
    {
      // Copies the node's children with that same copier.
      FreeTextSearchModule.copyNodes(this.loop, node.Children, null);
      return null;
    }
  }

  [global::System.Serializable]
  internal sealed partial class ApplyExpansion
    : FSharpFunc<ExpansionCommand, Unit>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Applies the given ExpansionCommand through SetExpansion.
    /// </summary>
    public override Unit Invoke(ExpansionCommand command)
    {
      this.@this.SetExpansion(command);
      return null;
    }
  }

  [global::System.Serializable]
  internal sealed partial class HasVisibleResults<TArg>
    : FSharpFunc<TArg, bool>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// True when the root view of the result tree has at least one item.
    /// </summary>
    public override bool Invoke(TArg _) => !this.@this.forest.rootNodesView.IsEmpty;
  }

  [global::System.Serializable]
  internal sealed partial class CopyResults<TArg>
    : FSharpFunc<TArg, Unit>
  {
    public FreeTextSearchViewModel @this;

    /// <summary>
    /// Copies the results to the clipboard.
    /// </summary>
    public override Unit Invoke(TArg _)
    {
      this.@this.CopyToClipboard();
      return null;
    }
  }

  [global::System.Serializable]
  internal sealed partial class ViewModelCallback
    : FSharpFunc<Unit, Unit>
  {
    /// <summary>
    /// The view model captured for a Unit callback.
    /// </summary>
    public FreeTextSearchViewModel viewModel;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ViewModelCallback(FreeTextSearchViewModel viewModel) => this.viewModel = viewModel;
  }

  [global::System.Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed partial class SearchScopeKeyBindings
    : GeneratedSequenceBase<KeyBinding>
  {
    public FreeTextSearchViewModel @this;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int pc;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public KeyBinding current;
      internal SearchScopeKeyBindings(FreeTextSearchViewModel @this, int pc, KeyBinding current) { this.@this = @this; this.pc = pc; this.current = current; }

    /// <summary>
    /// Yields three key bindings in order: Ctrl+1 for all objects, Ctrl+2 for the filtered objects
    /// and Ctrl+3 for the current object. Each binding sends its scope to ChangeSearchScopeCommand
    /// as the command parameter. pc counts the bindings produced; state 3 ends the sequence and
    /// moves to 4.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<KeyBinding> next)
    {
      switch (this.pc)
      {
        case 0:
          this.pc = 1;
          // Bindings are created when the sequence is enumerated, so each enumeration builds new
          // KeyBinding objects.
          current =
            new KeyBinding
            (this.@this.ChangeSearchScopeCommand, Key.D1, ModifierKeys.Control)
            { CommandParameter = SearchScopeEnum.AllObjects };
          return 1;
        case 1:
          this.pc = 2;
          current =
            new KeyBinding
            (this.@this.ChangeSearchScopeCommand, Key.D2, ModifierKeys.Control)
            { CommandParameter = SearchScopeEnum.CurrentObjectFilter };
          return 1;
        case 2:
          this.pc = 3;
          current =
            new KeyBinding
            (this.@this.ChangeSearchScopeCommand, Key.D3, ModifierKeys.Control)
            { CommandParameter = SearchScopeEnum.CurrentObject };
          return 1;
        case 3:
          this.pc = 4;
          // End reached: current is cleared and 0 reports that no value was produced.
          current = null;
          return 0;
        default:
          current = null;
          return 0;
      }
    }

    /// <summary>
    /// Closing only jumps to the end state; there is nothing to dispose.
    /// </summary>
    public override void Close() => pc = 4;

    /// <summary>
    /// Always false, as no resources are held.
    /// </summary>
    public override bool CheckClose => false;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override KeyBinding LastGenerated => current;

    /// <summary>
    /// Starts again from state 0 for the same view model.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override IEnumerator<KeyBinding> GetFreshEnumerator() =>
      new SearchScopeKeyBindings(this.@this, 0, null);
  }

  internal sealed partial class StartAndAwaitDataflow
    : FSharpFunc<IDisposable, FSharpAsync<Unit>>
  {
  /// <summary>
  /// Captures the view model, the token and the dataflow that StartAndAwaitDataflow starts and
  /// waits on.
  /// </summary>
  internal StartAndAwaitDataflow(FreeTextSearchViewModel @this, CancellationToken cancellationToken, FreeTextSearchDataflow dataflow) { this.@this = @this; this.cancellationToken = cancellationToken; this.dataflow = dataflow; }
  }
}
