/*
 * Runs the declaration search window: it holds the search text, the result limit, the scope and
 * three include filters, starts a search and exposes the results as a tree of module nodes.
 * Changes to the filters, and each call to Search, send a telemetry event tagged with the
 * workspace id from context. Search clears the old results and marks the model as searching. It
 * then refreshes the command and enablement bindings through UpdateBindings and hands an
 * IdentifierSearch, together with an empty link list, to an operation started on the workspace's
 * operation service. Every member of the view model first checks initializationState and throws
 * through F#'s FailInit while it is below 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using h.ae;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Serilog;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Syntax;
using Vallavan.Workspace;
using static System.String;

namespace Vallavan.Prism.ViewModel
{
    using DeclarationSearch = h.ae.DeclarationSearch;

    /// <summary>The telemetry payloads of the search window's filter changes: the new value.</summary>
    internal sealed record SearchScopeChangeArgs<T>(T SearchScope);
    /// <summary>
    /// Like SearchScopeChangeArgs, each of these records wraps the new value of one include flag,
    /// and T is bool wherever they are built below.
    /// </summary>
    internal sealed record IncludePublishersChangeArgs<T>(T IncludePublishers);
    internal sealed record IncludeSubscribersChangeArgs<T>(T IncludeSubscribers);
    internal sealed record IncludeNormalProceduresChangeArgs<T>(T IncludeNormalProcedures);

    [Serializable]
    public sealed class DeclarationSearchViewModel : NavigationWindowViewModel
    {
        /// <summary>
        /// Its union tag chooses the filter page, the telemetry event and which include filters are
        /// enabled: tag 0 enables all three, tag 1 enables none, tag 2 enables only publishers.
        /// </summary>
        internal DeclarationSearchKind searchKind;
        internal IMemorySafeWorkspaceService context;
        internal ObservableCollection<ModuleNodeDeclarationSearchViewModel> results;
        internal ImmutableArray<int> limits;
        internal int limit;
        internal bool windowActivated;
        internal int resultCount;
        internal string searchText;
        /// <summary>
        /// Search sets this to true, and both CanInputSearchText and CanSubmitSearch return its
        /// negation.
        /// </summary>
        internal bool searching;
        internal SearchScopeEnum searchScope;
        internal bool includePublishers;
        internal bool includeSubscribers;
        internal bool includeNormalProcedures;
        /// <summary>
        /// IsLimited is derived from this value, so changes should go through the
        /// ExcludedByLimitCount setter to keep both notifications in step.
        /// </summary>
        internal int excludedByLimitCount;
        /// <summary>
        /// Every member below compares this with 1, and any access while it is smaller throws
        /// through FailInit.
        /// </summary>
        internal int initializationState;

        /// <summary>
        /// Bound controls re-read these properties after the notifications. Each command getter
        /// builds a new command with its can-execute predicate, so re-reading is what refreshes
        /// button enablement after searching changes.
        /// </summary>
        internal void UpdateBindings()
        {
            if (this.initializationState < 1)
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            this.OnPropertyChanged("SearchCommand");
            this.OnPropertyChanged("CancelCommand");
            this.OnPropertyChanged("CanInputSearchText");
            this.OnPropertyChanged("CanSubmitSearch");
            this.OnPropertyChanged("SearchCommand");
            this.OnPropertyChanged("CopyToClipboardCommand");
        }

        public bool WindowActivated
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.windowActivated;
            }

            set
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                this.Set(ref this.windowActivated, value, "WindowActivated");
            }
        }

        /// <summary>
        /// The first page depends on the kind tag: tag 2 adds SearchFields, tags 0 and 1 add
        /// SearchFilters, and any other tag adds neither. SearchStatistics is appended in every
        /// case, so tag 0 yields SearchFilters followed by SearchStatistics.
        /// </summary>
        public void AddDefaultPages()
        {
            var a = this;
            if (this.initializationState < 1)
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            if (a.SearchKind.Tag == 2)
                this.Pages.Add(PageNavigationItems.Create(PrismPageKind.SearchFields, FSharpOption<bool>.Some(true), null));
            else if (a.SearchKind.Tag == 0 || a.SearchKind.Tag == 1)
                this.Pages.Add(PageNavigationItems.Create(PrismPageKind.SearchFilters, FSharpOption<bool>.Some(true), null));
            this.Pages.Add(PageNavigationItems.Create(PrismPageKind.SearchStatistics, null, null));
        }

        /// <summary>
        /// Returns the live collection rather than a copy, and Search and CancelSearch clear this
        /// same instance in place.
        /// </summary>
        public ObservableCollection<ModuleNodeDeclarationSearchViewModel> SearchResultsView2
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.results;
            }
        }

        public string SearchText
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.searchText;
            }

            set
            {
                var a = this;
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // UpdateBindings runs only when SetAndThen returns true, so the command and
                // enablement notifications follow real text changes.
                if (!this.SetAndThen(ref this.searchText, value, "SearchText"))
                    return;
                a.UpdateBindings();
            }
        }

        public ImmutableArray<int> Limits
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.limits;
            }
        }

        public int ResultCount
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.resultCount;
            }

            set
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                this.Set(ref this.resultCount, value, "ResultCount");
            }
        }

        public int Limit
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.limit;
            }

            set
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                this.Set(ref this.limit, value, "Limit");
            }
        }

        public SearchScopeEnum SearchScope
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.searchScope;
            }

            set
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Telemetry is sent only when SetAndThen returns true. The payload carries the new
                // scope wrapped in SearchScopeChangeArgs, along with the workspace id.
                if (this.SetAndThen(ref this.searchScope, value, "SearchScope"))
                    FeatureTelemetry.Trigger(TelemetryEventKind.DeclarationSearchChangeFilters,
                        FSharpOption<WorkspaceId>.Some(context.Id), null,
                        FSharpOption<object>.Some(new SearchScopeChangeArgs<SearchScopeEnum>(value)));
            }
        }

        public bool CanInputSearchText
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return !this.searching;
            }
        }

        public bool CanSubmitSearch
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return !this.searching;
            }
        }

        public bool IncludePublishers
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.includePublishers;
            }

            set
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Follows the same pattern as SearchScope, with the flag wrapped in
                // IncludePublishersChangeArgs.
                if (this.SetAndThen(ref this.includePublishers, value, "IncludePublishers"))
                    FeatureTelemetry.Trigger(TelemetryEventKind.DeclarationSearchChangeFilters,
                        FSharpOption<WorkspaceId>.Some(context.Id), null,
                        FSharpOption<object>.Some(new IncludePublishersChangeArgs<bool>(value)));
            }
        }

        public bool IncludeSubscribers
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.includeSubscribers;
            }

            set
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Follows the same pattern, with the flag wrapped in IncludeSubscribersChangeArgs.
                if (this.SetAndThen(ref this.includeSubscribers, value, "IncludeSubscribers"))
                    FeatureTelemetry.Trigger(TelemetryEventKind.DeclarationSearchChangeFilters,
                        FSharpOption<WorkspaceId>.Some(context.Id), null,
                        FSharpOption<object>.Some(new IncludeSubscribersChangeArgs<bool>(value)));
            }
        }

        public bool IncludeNormalProcedures
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.includeNormalProcedures;
            }

            set
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Follows the same pattern, with the flag wrapped in
                // IncludeNormalProceduresChangeArgs.
                if (this.SetAndThen(ref this.includeNormalProcedures, value, "IncludeNormalProcedures"))
                    FeatureTelemetry.Trigger(TelemetryEventKind.DeclarationSearchChangeFilters,
                        FSharpOption<WorkspaceId>.Some(context.Id), null,
                        FSharpOption<object>.Some(new IncludeNormalProceduresChangeArgs<bool>(value)));
            }
        }

        public bool IsIncludePublishersEnabled
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Publishers can be toggled for every kind except tag 1.
                return this.searchKind.Tag != 1;
            }
        }

        public bool IsIncludeSubscribersEnabled
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Subscribers can be toggled only when the kind tag is 0.
                return this.searchKind.Tag == 0;
            }
        }

        public bool IsIncludeNormalProceduresEnabled
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.searchKind.Tag == 0;
            }
        }

        public bool IsLimited
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // True as soon as any result was excluded: a count of 0 gives false, and 1 or more
                // gives true.
                return this.excludedByLimitCount > 0;
            }
        }

        public int ExcludedByLimitCount
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.excludedByLimitCount;
            }

            set
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // IsLimited is also raised because it is computed from this field. For example,
                // going from 0 to 4 notifies ExcludedByLimitCount and then IsLimited.
                if (!this.SetAndThen(ref this.excludedByLimitCount, value, "ExcludedByLimitCount"))
                    return;
                this.OnPropertyChanged("IsLimited");
            }
        }

        public DeclarationSearchKind SearchKind
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.searchKind;
            }
        }

        public bool IsProcedureSearch
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                var a = this.searchKind;
                var b = DeclarationSearchKind.Procedure;
                // Compares against the Procedure case using F# generic equality instead of
                // checking the tag number.
                return a.Equals(b, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        public void Search()
        {
            var m = this;
            if (this.initializationState < 1)
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            // The event follows the kind tag: tag 0 sends FindProcedures, tag 1 sends
            // FindPublishers, and any other tag sends FindFields. The current object's Item is
            // attached only when CurrentObjectSymbol has tag 1; otherwise that argument is null.
            FeatureTelemetry.Trigger(this.searchKind.Tag == 0
                    ? TelemetryEventKind.FindProcedures
                    : this.searchKind.Tag == 1
                        ? TelemetryEventKind.FindPublishers
                        : TelemetryEventKind.FindFields, FSharpOption<WorkspaceId>.Some(context.Id),
                context.CurrentObjectSymbol is { Tag: 1 } currentObjectSymbol
                    ? FSharpOption<int>.Some(currentObjectSymbol.Item)
                    : null,
                null);
            this.results.Clear();
            // Reset through the property rather than the field, so that IsLimited is notified when
            // the previous count was above 0.
            m.ExcludedByLimitCount = 0;
            // Searching must be set before UpdateBindings, so the re-read commands and Can...
            // flags already see the running search.
            this.searching = true;
            m.UpdateBindings();
            BusyCursor.Start(FSharpOption<DispatcherPriority>.Some(System.Windows.Threading.DispatcherPriority.Background))
                .Dispose();
            // Blank input, which covers null, empty or whitespace-only text such as "   ", is
            // replaced by "*". The filter predicate and the three include flags are captured as
            // they are at this moment.
            var b = new IdentifierSearch(
                IsNullOrWhiteSpace(this.searchText) ? "*" : this.searchText,
                new DeclarationSearch.ObjectFilterPredicate(this), this.searchKind,
                this.includePublishers,
                this.includeSubscribers,
                this.includeNormalProcedures);
            // The operation receives this view model, the search and this initially empty list.
            var e = new List<Link>();
            var f = new DeclarationSearch.StartSearchOperation(this, b, e);
            // The operation's title is set on the object that StartOperation returns, and the
            // application's logger is passed in.
            context.Operations.StartOperation(f,
                context.Application.Logger, null, null, null).Title = "Searching for declarations";
        }

        public void CancelSearch()
        {
            var a = this;
            if (this.initializationState < 1)
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Bindings are refreshed first and the results are cleared afterwards.
            a.UpdateBindings();
            this.results.Clear();
        }

        public IRelayCommand<object> SearchCommand
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // A new command is built on every read, and its can-execute is
                // CanSubmitSearchPredicate over this view model.
                return Command.Sync<object>(new DeclarationSearch.SearchCommandHandler(this),
                    FSharpOption<FSharpFunc<object, bool>>.Some(new DeclarationSearch.CanSubmitSearchPredicate(this)));
            }
        }

        public IRelayCommand<object> CancelCommand
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Pairs the cancel handler with IsSearchingPredicate, which is evaluated again
                // each time the property is read.
                return Command.Sync<object>(new DeclarationSearch.CancelSearchHandler(this),
                    FSharpOption<FSharpFunc<object, bool>>.Some(new DeclarationSearch.IsSearchingPredicate(this)));
            }
        }

        public IRelayCommand<object> CopyToClipboardCommand
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // The handler and the can-execute predicate both come from generic factories in
                // DeclarationSearch, instantiated for object.
                return Command.Sync<object>(DeclarationSearch.CreateResultsUpdater<object>(this),
                    FSharpOption<FSharpFunc<object, bool>>.Some(DeclarationSearch.CreateHasResultsPredicate<object>(this)));
            }
        }

        public IRelayCommand<ExpansionCommand> ToggleResultExpanded
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // No can-execute predicate is passed to this command.
                return Command.Sync<ExpansionCommand>(new DeclarationSearch.ExpansionCommandHandler(this), null);
            }
        }
    }
}
