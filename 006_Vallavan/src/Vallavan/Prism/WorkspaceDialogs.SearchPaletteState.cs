/*
 * Bundles the state that the search palette's callbacks need, and routes each callback to a method
 * of WorkspaceDialogs. Most classes keep their captured values in public fields set by the
 * constructor. Their Invoke passes those fields in a fixed order, together with the call's own
 * arguments, to one WorkspaceDialogs method, and returns that method's task or result unchanged.
 * Mutable state is shared by reference: FSharpRef cells such as opened, tornOff, lastMatches and
 * latestColouring, and the concurrent dictionaries used as caches. A change made through one
 * holder is therefore seen by every holder of the same object. The remaining classes turn curried
 * F# callbacks into PropertyChangedEventHandler and EventHandler delegates and attach or detach
 * them on the view model and the window. They retitle the window when the query changes and call
 * kgm when the window closes, a call the tornOff cell can suppress.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using System.ComponentModel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.WpfGraphControl;
using NodePath = Vallavan.Semantics.NodePath;
using Services = Vallavan.Services;
using Index = Vallavan.Index;
using Object = System.Object;
using FSharp = global::Vallavan.Prism;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    internal sealed partial class RunPaletteSearch
    {
        /// <summary>
        /// These are the captured inputs for one search palette. Reference types are stored as
        /// given, not copied, so changes that other holders make to the sets, dictionaries or cells
        /// show up in the next search made through this object.
        /// </summary>
        public WorkspaceDialogContext ctx;
        public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
        /// <summary>
        /// The task is stored, not awaited, so building this object never waits for the members to
        /// load. What a search does with an unfinished task is decided inside searchPaletteResults.
        /// </summary>
        public global::System.Threading.Tasks.Task<Vallavan.Services.WorkspaceQuery.PaletteMember[]> members;
        /// <summary>
        /// FSharpList is immutable, so this field keeps the recent items as they were when the
        /// object was built. Items added to history afterwards are not seen through it.
        /// </summary>
        public global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.History.HistoryItemViewModel> recents;
        /// <summary>
        /// Unlike recents, these are mutable HashSet&lt;int&gt; instances held by reference.
        /// Anything added to or removed from the same sets elsewhere is part of what the next
        /// search receives.
        /// </summary>
        public global::System.Collections.Generic.HashSet<int> bookmarked;
        public global::System.Collections.Generic.HashSet<int> visited;
        public Vallavan.Services.WorkspaceQuery.PaletteUsage usage;
        /// <summary>
        /// Each entry pairs a page kind with a string. The list is immutable, so the set of pages
        /// is fixed for the life of this object.
        /// </summary>
        public global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind, string>> pages;
        /// <summary>
        /// Each entry holds two strings and the WPF MenuItem it belongs to. Holding the MenuItem
        /// references keeps those items reachable for as long as this object is.
        /// </summary>
        public global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string, global::System.Windows.Controls.MenuItem>> commands;
        /// <summary>
        /// This is a second unawaited task, like members. RefreshPaletteOnSettingsLoaded takes a
        /// task of exactly this type.
        /// </summary>
        public global::System.Threading.Tasks.Task<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Pages.SettingEntry>> settings;
        /// <summary>
        /// An F# None is represented as null in .NET, so this field and currentObjectName are null
        /// when no object is current. Test them for null, not with a property read.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<int> currentObject;
        public global::Microsoft.FSharp.Core.FSharpOption<string> currentObjectName;
        /// <summary>
        /// This cache is keyed by a pair of ints. RequestPaletteInsightsAndUsages has fields of the
        /// same three dictionary types. If both classes are given the same instances, entries added
        /// by one are visible to searches run by the other. ConcurrentDictionary allows that adding
        /// and reading to happen from different threads.
        /// </summary>
        public global::System.Collections.Concurrent.ConcurrentDictionary<global::System.ValueTuple<int, int>, Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteInsight>> knownInsights;
        public global::System.Collections.Concurrent.ConcurrentDictionary<global::System.ValueTuple<int, int>, string> knownCycleNames;
        public global::System.Collections.Concurrent.ConcurrentDictionary<string, global::System.ValueTuple<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteUsage, string>> knownUsages;
        /// <summary>
        /// The cell, not its contents, is captured. Any value written into it during one search
        /// call is still there for the next call made through this object, and None is stored as
        /// null inside the cell.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpOption<Vallavan.Services.WorkspaceQuery.PaletteMatches>> lastMatches;

        /// <summary>
        /// Stores every argument unchecked and uncopied, so a null argument only surfaces when
        /// searchPaletteResults uses it.
        /// </summary>
        public RunPaletteSearch(
          WorkspaceDialogContext ctx,
          Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols,
          global::System.Threading.Tasks.Task<Vallavan.Services.
            WorkspaceQuery.PaletteMember[]> members,
          global::Microsoft.FSharp.Collections.FSharpList<
            Vallavan.Prism.Mvvm.ViewModels.History.HistoryItemViewModel>
            recents,
          global::System.Collections.Generic.HashSet<int> bookmarked,
          global::System.Collections.Generic.HashSet<int> visited,
          Vallavan.Services.WorkspaceQuery.PaletteUsage usage,
          global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<
            Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind, string>> pages,
          global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string,
            global::System.Windows.Controls.MenuItem>> commands,
          global::System.Threading.Tasks.Task<
            Microsoft.FSharp.Collections.FSharpList<
              Vallavan.Prism.Mvvm.ViewModels.Pages.SettingEntry>> settings,
          global::Microsoft.FSharp.Core.FSharpOption<int> currentObject,
          global::Microsoft.FSharp.Core.FSharpOption<string>
            currentObjectName,
          global::System.Collections.Concurrent.
            ConcurrentDictionary<global::System.ValueTuple<int, int>,
            Microsoft.FSharp.Collections.FSharpList<
              Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteInsight>>
            knownInsights,
          global::System.Collections.Concurrent.
            ConcurrentDictionary<global::System.ValueTuple<int, int>, string>
            knownCycleNames,
          global::System.Collections.Concurrent.
            ConcurrentDictionary<string, global::System.ValueTuple<
              Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteUsage,
              string>> knownUsages,
          global::Microsoft.FSharp.Core.FSharpRef<
            Microsoft.FSharp.Core.FSharpOption<
              Vallavan.Services.WorkspaceQuery.PaletteMatches>> lastMatches)
        {
            this.ctx = ctx;
            this.symbols = symbols;
            this.members = members;
            this.recents = recents;
            this.bookmarked = bookmarked;
            this.visited = visited;
            this.usage = usage;
            this.pages = pages;
            this.commands = commands;
            this.settings = settings;
            this.currentObject = currentObject;
            this.currentObjectName = currentObjectName;
            this.knownInsights = knownInsights;
            this.knownCycleNames = knownCycleNames;
            this.knownUsages = knownUsages;
            this.lastMatches = lastMatches;
        }

        /// <summary>
        /// Unlike the other Invoke methods here, this one returns the results object itself rather
        /// than a Task, so the whole search finishes before Invoke returns.
        /// </summary>
        internal Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteResults
          Invoke(
            Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteRequest arg1,
            System.Threading.CancellationToken arg2)
        {
            // Passes every captured value plus the request and token straight through. The
            // argument order must match searchPaletteResults' parameter list, since several parameters share a
            // type.
            return WorkspaceDialogs.searchPaletteResults(this.ctx, this.symbols, this.members,
              this.recents, this.bookmarked, this.visited, this.usage,
              this.pages, this.commands, this.settings, this.currentObject,
              this.currentObjectName, this.knownInsights, this.knownCycleNames,
              this.knownUsages, this.lastMatches, arg1, arg2);
        }
    }

    /// <summary>
    /// Opens a chosen hit. goToPrismPath is a curried F# function that returns an
    /// FSharpAsync&lt;bool&gt;, which does nothing until it is started. goToPosition returns its
    /// bool directly.
    /// </summary>
    internal sealed class OpenPaletteHit
    {
        public WorkspaceDialogContext ctx;

        public global::Microsoft.FSharp.Core.
          FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath,
          Microsoft.FSharp.Control.FSharpAsync<bool>> goToPrismPath;

        public global::Microsoft.FSharp.Core.
          FSharpFunc<int, bool> goToPosition;

        /// <summary>
        /// OnPaletteClosed, OnPaletteClosedUnlessTornOff and OpenPalettePin capture a cell of the
        /// same type. Passing one cell to all of them is what lets them agree on its value. Copying
        /// its bool into a plain field would break that link.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpRef<bool>
          opened;

        public OpenPaletteHit(
          WorkspaceDialogContext ctx,
          global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Syntax.
            PrismPath.PrismPath,
            Microsoft.FSharp.Control.FSharpAsync<bool>> goToPrismPath,
          global::Microsoft.FSharp.Core.FSharpFunc<int, bool> goToPosition,
          global::Microsoft.FSharp.Core.FSharpRef<bool> opened)
        {
            this.ctx = ctx;
            this.goToPrismPath = goToPrismPath;
            this.goToPosition = goToPosition;
            this.opened = opened;
        }

        internal global::System.Threading.Tasks.Task Invoke(
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit arg)
        {
            // Returns OpenHitAsync's task without awaiting it, so faults and cancellation reach whoever
            // awaits the result, not this wrapper.
            return WorkspaceDialogs.OpenHitAsync(this.ctx, this.goToPrismPath,
              this.goToPosition, this.opened, arg);
        }
    }

    /// <summary>
    /// Looks up further hits for a given hit. tryMemberSearch is curried: it takes a NodePath, then
    /// a SearchKind, and returns an optional FeatureCommand whose None arrives as null.
    /// </summary>
    internal sealed class PaletteMemberSearchForHit
    {
        public WorkspaceDialogContext ctx;

        public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

        public global::Microsoft.FSharp.Core.FSharpFunc<
          Vallavan.Semantics.NodePath, global::Microsoft.FSharp.Core.
          FSharpFunc<Vallavan.License.SearchKind, Microsoft.FSharp.Core.
          FSharpOption<FeatureCommand>>> tryMemberSearch;

        public PaletteMemberSearchForHit(
          WorkspaceDialogContext ctx,
          Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols,
          global::Microsoft.FSharp.Core.FSharpFunc<
            Vallavan.Semantics.NodePath,
            global::Microsoft.FSharp.Core.FSharpFunc<
              Vallavan.License.SearchKind,
              Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>>
            tryMemberSearch)
        {
            this.ctx = ctx;
            this.symbols = symbols;
            this.tryMemberSearch = tryMemberSearch;
        }

        internal global::System.Threading.Tasks.Task<global::System.
          Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.
          Windows.SearchPaletteHit>> Invoke(
            Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit arg1,
            System.Threading.CancellationToken arg2)
        {
            // Returns kfx's task unawaited, together with the token arg2. Cancellation takes
            // effect only as far as kfx checks that token.
            return WorkspaceDialogs.kfx(this.ctx, this.symbols,
              this.tryMemberSearch, arg1, arg2);
        }
    }

    /// <summary>
    /// Produces the preview text for a hit. previewOrigins is keyed by the SearchPaletteHit object
    /// itself, so finding an entry depends on that type's equality. PreviewPaletteHitColouring
    /// captures a dictionary of the same type.
    /// </summary>
    internal sealed class PreviewPaletteHitText
    {
        public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

        /// <summary>
        /// Each value is three ints and an int[]. Reading the ValueTuple copies the ints, but the
        /// array is shared by reference, so changing its elements after storing changes the stored
        /// entry as well.
        /// </summary>
        public global::System.Collections.Concurrent.
          ConcurrentDictionary<Vallavan.Prism.Mvvm.ViewModels.Windows.
          SearchPaletteHit, global::System.ValueTuple<int, int, int,
          int[]>> previewOrigins;

        public PreviewPaletteHitText(
          Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols,
          global::System.Collections.Concurrent.
            ConcurrentDictionary<Vallavan.Prism.Mvvm.ViewModels.Windows.
            SearchPaletteHit, global::System.ValueTuple<int, int, int,
            int[]>> previewOrigins)
        {
            this.symbols = symbols;
            this.previewOrigins = previewOrigins;
        }

        internal global::System.Threading.Tasks.Task<string> Invoke(
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit arg1,
          System.Threading.CancellationToken arg2)
        {
            // Returns previewText's task as is, and the token is passed along with it.
            return WorkspaceDialogs.previewText(this.symbols, this.previewOrigins,
              arg1, arg2);
        }
    }

    /// <summary>
    /// Starts the insight and usage requests for a list of hits. It carries the same three cache
    /// types as RunPaletteSearch, plus an analyses map and the two pause and limit TimeSpans.
    /// </summary>
    internal sealed class RequestPaletteInsightsAndUsages
    {
        public WorkspaceDialogContext ctx;

        public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

        public global::System.Collections.Concurrent.
          ConcurrentDictionary<global::System.ValueTuple<int, int>,
          Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.
          ViewModels.Windows.SearchPaletteInsight>> knownInsights;

        public global::System.Collections.Concurrent.
          ConcurrentDictionary<global::System.ValueTuple<int, int>, string>
          knownCycleNames;

        public global::System.Collections.Concurrent.
          ConcurrentDictionary<string, global::System.ValueTuple<
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteUsage, string>
          > knownUsages;

        /// <summary>
        /// This is a plain Dictionary, not a ConcurrentDictionary like the three caches above. This
        /// wrapper adds no locking around it.
        /// </summary>
        public global::System.Collections.Generic.Dictionary<
          global::System.ValueTuple<int, int>,
          Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>
          analyses;

        /// <summary>
        /// Both TimeSpans are passed to RequestInsightsAndUsagesAsync unchanged. This wrapper does not check their range.
        /// </summary>
        public global::System.TimeSpan usagesPause;

        /// <summary>
        /// usagesTimeLimit is passed on right after usagesPause. Both are TimeSpan, so swapping
        /// them in the constructor call would compile without any error.
        /// </summary>
        public global::System.TimeSpan usagesTimeLimit;

        public RequestPaletteInsightsAndUsages(
          WorkspaceDialogContext ctx,
          Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols,
          global::System.Collections.Concurrent.
            ConcurrentDictionary<global::System.ValueTuple<int, int>,
            Microsoft.FSharp.Collections.FSharpList<
              Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteInsight>>
            knownInsights,
          global::System.Collections.Concurrent.
            ConcurrentDictionary<global::System.ValueTuple<int, int>, string>
            knownCycleNames,
          global::System.Collections.Concurrent.
            ConcurrentDictionary<string, global::System.ValueTuple<
              Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteUsage,
              string>> knownUsages,
          global::System.Collections.Generic.Dictionary<global::System.ValueTuple<int,
            int>, Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>
            analyses,
          global::System.TimeSpan usagesPause,
          global::System.TimeSpan usagesTimeLimit)
        {
            this.ctx = ctx;
            this.symbols = symbols;
            this.knownInsights = knownInsights;
            this.knownCycleNames = knownCycleNames;
            this.knownUsages = knownUsages;
            this.analyses = analyses;
            this.usagesPause = usagesPause;
            this.usagesTimeLimit = usagesTimeLimit;
        }

        internal global::System.Threading.Tasks.Task Invoke(
          global::System.Collections.Generic.IReadOnlyList<
            Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> arg1,
          System.Threading.CancellationToken arg2)
        {
            // Passes the captured caches, both TimeSpans and the list of hits to RequestInsightsAndUsagesAsync in this
            // order.
            return WorkspaceDialogs.RequestInsightsAndUsagesAsync(this.ctx, this.symbols,
              this.knownInsights, this.knownCycleNames, this.knownUsages,
              this.analyses, this.usagesPause, this.usagesTimeLimit, arg1,
              arg2);
        }
    }

    /// <summary>
    /// Produces colouring spans for a hit's preview. It holds a per-key task cache, a semaphore and
    /// a latest-hit cell, all by reference, so every preview request made through one instance
    /// shares them.
    /// </summary>
    internal sealed class PreviewPaletteHitColouring
    {
        public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

        public global::System.Collections.Concurrent.
          ConcurrentDictionary<Vallavan.Prism.Mvvm.ViewModels.Windows.
          SearchPaletteHit, global::System.ValueTuple<int, int, int,
          int[]>> previewOrigins;

        /// <summary>
        /// Tasks are cached per int key instead of results. A request that arrives while a load is
        /// still running can then await the task already in the cache. The FSharpResult holds
        /// either the loaded object with its code spans or an error string.
        /// </summary>
        public global::System.Collections.Concurrent.
          ConcurrentDictionary<int, global::System.Threading.Tasks.Task<
          Microsoft.FSharp.Core.FSharpResult<global::System.Tuple<Vallavan.
          Services.WorkspaceQuery.CodeColoring.LoadedObject, Vallavan.
          Services.WorkspaceQuery.CodeSpan[]>, string>>> loadedObjects;

        /// <summary>
        /// The initial count of this SemaphoreSlim is set by whoever creates it. That count, not
        /// this class, decides how many colourings may hold it at once.
        /// </summary>
        public global::System.Threading.SemaphoreSlim colouring;

        /// <summary>
        /// The cell holds a single SearchPaletteHit, so each new value written into it replaces the
        /// one before. Only the most recent value is kept.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpRef<Vallavan.
          Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> latestColouring;

        public PreviewPaletteHitColouring(
          Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols,
          global::System.Collections.Concurrent.
            ConcurrentDictionary<Vallavan.Prism.Mvvm.ViewModels.Windows.
            SearchPaletteHit, global::System.ValueTuple<int, int, int, int[]>>
            previewOrigins,
          global::System.Collections.Concurrent.
            ConcurrentDictionary<int, global::System.Threading.Tasks.Task<
              Microsoft.FSharp.Core.FSharpResult<global::System.Tuple<
                Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject,
                Vallavan.Services.WorkspaceQuery.CodeSpan[]>, string>>>
            loadedObjects,
          global::System.Threading.SemaphoreSlim colouring,
          global::Microsoft.FSharp.Core.FSharpRef<
            Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>
            latestColouring)
        {
            this.symbols = symbols;
            this.previewOrigins = previewOrigins;
            this.loadedObjects = loadedObjects;
            this.colouring = colouring;
            this.latestColouring = latestColouring;
        }

        internal global::System.Threading.Tasks.Task<global::System.
          Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.AttachedProperties.
          SnippetStyleSpan>> Invoke(
            Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit arg1,
            System.Threading.CancellationToken arg2)
        {
            // Passes the semaphore and the cell as references, so previewColouring sees and changes the same
            // objects across calls.
            return WorkspaceDialogs.previewColouring(this.symbols, this.previewOrigins,
              this.loadedObjects, this.colouring, this.latestColouring, arg1,
              arg2);
        }
    }

    /// <summary>
    /// Opens a pinned entry. It carries the same four values as OpenPaletteHit plus the tornOff
    /// cell.
    /// </summary>
    internal sealed class OpenPalettePin
    {
        public WorkspaceDialogContext ctx;

        public global::Microsoft.FSharp.Core.
          FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath,
          Microsoft.FSharp.Control.FSharpAsync<bool>> goToPrismPath;

        public global::Microsoft.FSharp.Core.
          FSharpFunc<int, bool> goToPosition;

        public global::Microsoft.FSharp.Core.FSharpRef<bool>
          opened;

        /// <summary>
        /// Shared with the close handler in OnPaletteClosedUnlessTornOff. That handler reads the cell when the window
        /// closes, not when it is built.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpRef<bool>
          tornOff;

        public OpenPalettePin(
          WorkspaceDialogContext ctx,
          global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Syntax.
            PrismPath.PrismPath,
            Microsoft.FSharp.Control.FSharpAsync<bool>> goToPrismPath,
          global::Microsoft.FSharp.Core.FSharpFunc<int, bool> goToPosition,
          global::Microsoft.FSharp.Core.FSharpRef<bool> opened,
          global::Microsoft.FSharp.Core.FSharpRef<bool> tornOff)
        {
            this.ctx = ctx;
            this.goToPrismPath = goToPrismPath;
            this.goToPosition = goToPosition;
            this.opened = opened;
            this.tornOff = tornOff;
        }

        /// <summary>
        /// Returns void, so the caller gets no task to await and cannot observe when the work
        /// started by kgl completes.
        /// </summary>
        internal void Invoke(
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPalettePin obj)
        {
            // Like OpenPaletteHit, but kgl also receives the tornOff cell, so opening a pin can see or set
            // the torn-off state.
            WorkspaceDialogs.kgl(this.ctx, this.goToPrismPath,
              this.goToPosition, this.opened, this.tornOff, obj);
        }
    }

    /// <summary>
    /// Refreshes the view model when the members task is handed to it. Invoke ignores the task it
    /// receives, so a faulted or cancelled load still causes a Refresh.
    /// </summary>
    internal sealed class RefreshPaletteOnMembersLoaded
    {
        public Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
          viewModel;

        public RefreshPaletteOnMembersLoaded(
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
            viewModel)
        {
            this.viewModel = viewModel;
        }

        internal void Invoke(
          global::System.Threading.Tasks.Task<Vallavan.Services.
            WorkspaceQuery.PaletteMember[]> loaded)
        {
            // Refresh runs on whatever thread calls Invoke. Nothing here switches to the
            // dispatcher first.
            this.viewModel.Refresh();
        }
    }

    internal sealed class RefreshPaletteOnSettingsLoaded
    {
        public Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
          viewModel;

        public RefreshPaletteOnSettingsLoaded(
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
            viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// As in RefreshPaletteOnMembersLoaded, the task's outcome is not looked at, so every call refreshes.
        /// </summary>
        internal void Invoke(
          global::System.Threading.Tasks.Task<
            Microsoft.FSharp.Collections.FSharpList<
              Vallavan.Prism.Mvvm.ViewModels.Pages.SettingEntry>> loaded)
        {
            this.viewModel.Refresh();
        }
    }

    /// <summary>
    /// Adds a handler to the view model's PropertyChanged. RemovePalettePropertyChanged is the matching remove.
    /// </summary>
    internal sealed class AddPalettePropertyChanged : global::Microsoft.FSharp.Core.FSharpFunc<
      global::System.ComponentModel.PropertyChangedEventHandler,
      global::Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
          viewModel;

        internal AddPalettePropertyChanged(
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
            viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// F# represents its unit value as null, which is why each of these Invoke overrides
        /// returns null.
        /// </summary>
        public override global::Microsoft.FSharp.Core.Unit Invoke(
          global::System.ComponentModel.PropertyChangedEventHandler
            eventDelegate)
        {
            // Adding the same delegate twice subscribes it twice, and it then runs twice for each
            // change. Each matching remove takes away one of those subscriptions.
            this.viewModel.PropertyChanged += eventDelegate;
            return null!;
        }
    }

    /// <summary>
    /// Removes a handler. It has to be given the same delegate instance that AddPalettePropertyChanged added, because a
    /// fresh delegate around the same callback does not compare equal and is left attached.
    /// </summary>
    internal sealed class RemovePalettePropertyChanged : global::Microsoft.FSharp.Core.FSharpFunc<
      global::System.ComponentModel.PropertyChangedEventHandler,
      global::Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
          viewModel;

        internal RemovePalettePropertyChanged(
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
            viewModel)
        {
            this.viewModel = viewModel;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(
          global::System.ComponentModel.PropertyChangedEventHandler
            eventDelegate)
        {
            this.viewModel.PropertyChanged -= eventDelegate;
            return null!;
        }
    }

    /// <summary>
    /// Wraps a curried F# callback in the method shape (object sender, PropertyChangedEventArgs e)
    /// that PropertyChangedEventHandler requires.
    /// </summary>
    internal sealed class PalettePropertyChangedBridge
    {
        [global::System.Diagnostics.DebuggerBrowsable(
          global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<object,
          global::Microsoft.FSharp.Core.FSharpFunc<
            global::System.ComponentModel.PropertyChangedEventArgs,
            global::Microsoft.FSharp.Core.Unit>> callback;

        public PalettePropertyChangedBridge(
          global::Microsoft.FSharp.Core.FSharpFunc<object,
            global::Microsoft.FSharp.Core.FSharpFunc<
              global::System.ComponentModel.PropertyChangedEventArgs,
              global::Microsoft.FSharp.Core.Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender,
          global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            // InvokeFast passes both arguments in one call, using the callback's two-argument path
            // when it has one. Otherwise it would apply sender and then e as two separate steps.
            global::Microsoft.FSharp.Core.FSharpFunc<object,
              global::System.ComponentModel.PropertyChangedEventArgs>.
              InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback,
                sender, e);
        }
    }

    internal sealed class ToPalettePropertyChangedHandler : global::Microsoft.FSharp.Core.FSharpFunc<
      global::Microsoft.FSharp.Core.FSharpFunc<object,
        global::Microsoft.FSharp.Core.FSharpFunc<
          global::System.ComponentModel.PropertyChangedEventArgs,
          global::Microsoft.FSharp.Core.Unit>>,
      global::System.ComponentModel.PropertyChangedEventHandler>
    {
        /// <summary>
        /// The converter keeps no state, so a single shared instance serves every caller.
        /// </summary>
        internal static readonly WorkspaceDialogs.ToPalettePropertyChangedHandler Instance =
          new WorkspaceDialogs.ToPalettePropertyChangedHandler();

        internal ToPalettePropertyChangedHandler()
        {
        }

        public override global::System.ComponentModel.
          PropertyChangedEventHandler Invoke(
            global::Microsoft.FSharp.Core.FSharpFunc<object,
              global::Microsoft.FSharp.Core.FSharpFunc<
                global::System.ComponentModel.PropertyChangedEventArgs,
                global::Microsoft.FSharp.Core.Unit>> callback)
        {
            // Each call wraps the callback in a new PalettePropertyChangedBridge, so two calls with the same callback give
            // two delegates that are not equal. Detaching must use the exact delegate returned
            // here.
            return new global::System.ComponentModel.
              PropertyChangedEventHandler(new WorkspaceDialogs.PalettePropertyChangedBridge(callback).Invoke);
        }
    }

    /// <summary>
    /// Once attached to the view model's PropertyChanged, this runs for every property change. Only
    /// a change named FullQuery rewrites the window title.
    /// </summary>
    internal sealed class UpdatePaletteWindowTitle : global::Microsoft.FSharp.Core.FSharpFunc<
      global::System.ComponentModel.PropertyChangedEventArgs,
      global::Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
          viewModel;

        public Vallavan.Prism.Mvvm.ViewModels.Windows.NavigationWindowViewModel
          windowViewModel;

        internal UpdatePaletteWindowTitle(
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
            viewModel,
          Vallavan.Prism.Mvvm.ViewModels.Windows.NavigationWindowViewModel
            windowViewModel)
        {
            this.viewModel = viewModel;
            this.windowViewModel = windowViewModel;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(
          global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This is an ordinal comparison with a literal. A notification whose PropertyName is
            // null or empty, which by convention means all properties changed, does not update the
            // title. Renaming the FullQuery property without changing this string would stop title
            // updates without any error.
            if (string.Equals(e.PropertyName, "FullQuery"))
            {
                // SearchWindowTitle receives the view model and null as its second argument. It
                // runs on whatever thread raised PropertyChanged, and its result replaces the
                // window's title outright.
                this.windowViewModel.WindowTitle =
                  WorkspaceDialogs.SearchWindowTitle(this.viewModel, null!);
            }
            return null!;
        }
    }

    /// <summary>
    /// Adds a handler to window.Closed. RemovePaletteWindowClosed removes it and needs the same delegate instance.
    /// </summary>
    internal sealed class AddPaletteWindowClosed : global::Microsoft.FSharp.Core.FSharpFunc<
      global::System.EventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public global::System.Windows.Window window;

        internal AddPaletteWindowClosed(global::System.Windows.Window window)
        {
            this.window = window;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(
          global::System.EventHandler eventDelegate)
        {
            this.window.Closed += eventDelegate;
            return null!;
        }
    }

    /// <summary>
    /// Counterpart of AddPaletteWindowClosed. Removing a delegate that is not currently attached
    /// leaves the event unchanged and throws nothing.
    /// </summary>
    internal sealed class RemovePaletteWindowClosed : global::Microsoft.FSharp.Core.FSharpFunc<
      global::System.EventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public global::System.Windows.Window window;

        internal RemovePaletteWindowClosed(global::System.Windows.Window window)
        {
            this.window = window;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(
          global::System.EventHandler eventDelegate)
        {
            this.window.Closed -= eventDelegate;
            return null!;
        }
    }

    /// <summary>
    /// Same bridge as PalettePropertyChangedBridge, for Closed's EventHandler shape.
    /// </summary>
    internal sealed class PaletteClosedBridge
    {
        [global::System.Diagnostics.DebuggerBrowsable(
          global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<object,
          global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs,
            global::Microsoft.FSharp.Core.Unit>> callback;

        public PaletteClosedBridge(
          global::Microsoft.FSharp.Core.FSharpFunc<object,
            global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs,
              global::Microsoft.FSharp.Core.Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, global::System.EventArgs e)
        {
            global::Microsoft.FSharp.Core.FSharpFunc<object,
              global::System.EventArgs>.
              InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback,
                sender, e);
        }
    }

    /// <summary>
    /// Stateless converter, so Instance is a single shared instance. Each call still makes a new
    /// delegate, so removal must reuse the one returned.
    /// </summary>
    internal sealed class ToPaletteClosedHandler : global::Microsoft.FSharp.Core.FSharpFunc<
      global::Microsoft.FSharp.Core.FSharpFunc<object,
        global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs,
          global::Microsoft.FSharp.Core.Unit>>,
      global::System.EventHandler>
    {
        internal static readonly WorkspaceDialogs.ToPaletteClosedHandler Instance =
          new WorkspaceDialogs.ToPaletteClosedHandler();

        internal ToPaletteClosedHandler()
        {
        }

        public override global::System.EventHandler Invoke(
          global::Microsoft.FSharp.Core.FSharpFunc<object,
            global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs,
              global::Microsoft.FSharp.Core.Unit>> callback)
        {
            return new global::System.EventHandler(
              new WorkspaceDialogs.PaletteClosedBridge(callback).Invoke);
        }
    }

    /// <summary>
    /// Body of the first Closed handler. It logs the view model's paint times and then calls kgm
    /// with the opened cell, whatever the torn-off state.
    /// </summary>
    internal sealed class OnPaletteClosed : global::Microsoft.FSharp.Core.FSharpFunc<
      global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>
    {
        public WorkspaceDialogContext ctx;

        public global::Microsoft.FSharp.Core.FSharpRef<bool> opened;

        public Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
          viewModel;

        internal OnPaletteClosed(
          WorkspaceDialogContext ctx,
          global::Microsoft.FSharp.Core.FSharpRef<bool> opened,
          Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteViewModel
            viewModel)
        {
            this.ctx = ctx;
            this.opened = opened;
            this.viewModel = viewModel;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(
          global::System.EventArgs args)
        {
            // LogPaintTimes runs before kgm, so the timings are logged even if kgm later throws.
            this.viewModel.LogPaintTimes();
            // The opened cell is passed by reference, so whatever kgm writes to it is seen by
            // every other holder, such as OpenPaletteHit and OpenPalettePin.
            WorkspaceDialogs.kgm(this.ctx, this.opened, null!);
            return null!;
        }
    }

    /// <summary>
    /// A second add/remove pair for Closed, separate from AddPaletteWindowClosed and RemovePaletteWindowClosed, so each subscription is
    /// attached and detached on its own.
    /// </summary>
    internal sealed class AddPaletteWindowClosedUnlessTornOff : global::Microsoft.FSharp.Core.FSharpFunc<
      global::System.EventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public global::System.Windows.Window window;

        internal AddPaletteWindowClosedUnlessTornOff(global::System.Windows.Window window)
        {
            this.window = window;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(
          global::System.EventHandler eventDelegate)
        {
            this.window.Closed += eventDelegate;
            return null!;
        }
    }

    /// <summary>
    /// Detaches only the delegate it is given. A subscription made through AddPaletteWindowClosed
    /// stays attached.
    /// </summary>
    internal sealed class RemovePaletteWindowClosedUnlessTornOff : global::Microsoft.FSharp.Core.FSharpFunc<
      global::System.EventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public global::System.Windows.Window window;

        internal RemovePaletteWindowClosedUnlessTornOff(global::System.Windows.Window window)
        {
            this.window = window;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(
          global::System.EventHandler eventDelegate)
        {
            this.window.Closed -= eventDelegate;
            return null!;
        }
    }

    /// <summary>
    /// Same bridge as PaletteClosedBridge, kept separate so the second Closed subscription has its own delegate.
    /// </summary>
    internal sealed class PaletteClosedUnlessTornOffBridge
    {
        [global::System.Diagnostics.DebuggerBrowsable(
          global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<object,
          global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs,
            global::Microsoft.FSharp.Core.Unit>> callback;

        public PaletteClosedUnlessTornOffBridge(
          global::Microsoft.FSharp.Core.FSharpFunc<object,
            global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs,
              global::Microsoft.FSharp.Core.Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, global::System.EventArgs e)
        {
            global::Microsoft.FSharp.Core.FSharpFunc<object,
              global::System.EventArgs>.
              InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback,
                sender, e);
        }
    }

    /// <summary>
    /// Stateless converter like ToPaletteClosedHandler. Instance is shared, but every call makes a new delegate.
    /// </summary>
    internal sealed class ToPaletteClosedUnlessTornOffHandler : global::Microsoft.FSharp.Core.FSharpFunc<
      global::Microsoft.FSharp.Core.FSharpFunc<object,
        global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs,
          global::Microsoft.FSharp.Core.Unit>>,
      global::System.EventHandler>
    {
        internal static readonly WorkspaceDialogs.ToPaletteClosedUnlessTornOffHandler Instance =
          new WorkspaceDialogs.ToPaletteClosedUnlessTornOffHandler();

        internal ToPaletteClosedUnlessTornOffHandler()
        {
        }

        public override global::System.EventHandler Invoke(
          global::Microsoft.FSharp.Core.FSharpFunc<object,
            global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs,
              global::Microsoft.FSharp.Core.Unit>> callback)
        {
            return new global::System.EventHandler(
              new WorkspaceDialogs.PaletteClosedUnlessTornOffBridge(callback).Invoke);
        }
    }

    /// <summary>
    /// Body of the second Closed handler. It calls kgm only while the tornOff cell holds false.
    /// </summary>
    internal sealed class OnPaletteClosedUnlessTornOff : global::Microsoft.FSharp.Core.FSharpFunc<
      global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>
    {
        public WorkspaceDialogContext ctx;

        public global::Microsoft.FSharp.Core.FSharpRef<bool> opened;

        public global::Microsoft.FSharp.Core.FSharpRef<bool> tornOff;

        internal OnPaletteClosedUnlessTornOff(
          WorkspaceDialogContext ctx,
          global::Microsoft.FSharp.Core.FSharpRef<bool> opened,
          global::Microsoft.FSharp.Core.FSharpRef<bool> tornOff)
        {
            this.ctx = ctx;
            this.opened = opened;
            this.tornOff = tornOff;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(
          global::System.EventArgs args)
        {
            // tornOff.contents is read when Closed fires, not when this object is built. For
            // example, the cell is false at construction, any holder of the cell then sets it to
            // true, and the window closes: kgm is not called.
            if (!this.tornOff.contents)
            {
                // Passes the same opened cell and a null third argument as OnPaletteClosed does.
                // If both handlers are attached and tornOff is false, kgm runs once from each when
                // the window closes.
                WorkspaceDialogs.kgm(this.ctx, this.opened, null!);
            }
            return null!;
        }
    }
}
