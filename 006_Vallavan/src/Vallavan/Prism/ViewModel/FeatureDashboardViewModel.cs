using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Msagl.Core.Geometry.Curves;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.Layout.Layered;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Cleanup = Vallavan.Basis.Cleanup;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;
using Vallavan.Services.FeatureTelemetry;
using Serilog;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed partial class FeatureDashboardViewModel : WindowViewModel, IFeatureMetricsService, IRecipient<FeatureTelemetryPrismMessage>
    {
        internal LocalApplicationDataMirror mirror;
        internal ILogger logger;
        internal IDialogService dialogService;
        internal int version = 0;
        internal int savedVersion = 0;

        internal GroupedFeatureCardViewModel selectedItem;
        internal bool hasTriedSelectingItem = false;
        internal string filterExpression;
        internal bool hasFilterExpression;
        internal bool filterNewFeatures;
        internal bool filterUpdatedFeatures;
        internal bool filterUnusedNonDismissedFeatures = false;

        internal FSharpList<FeatureCardViewModel> cards = FSharpList<FeatureCardViewModel>.Empty;
        internal Dictionary<FeatureEventKind, FeatureCardViewModel> cardsByFeatureEventKind = [];
        internal ObservableCollection<GroupedFeatureCardViewModel> groupedCards = [];
        internal ReadOnlyObservableCollection<GroupedFeatureCardViewModel> groupedCardsReadOnly = null;
        internal ListCollectionView<GroupedFeatureCardViewModel, ReadOnlyObservableCollection<GroupedFeatureCardViewModel>> groupedCardsReadOnlyView;

        public void LoadCards(IPrismService app)
        {
            // All three collections are cleared first, so calling this again rebuilds from scratch
            // and does not duplicate cards.
            cardsByFeatureEventKind.Clear();
            groupedCards.Clear();
            cards = FSharpList<FeatureCardViewModel>.Empty;

            var generator = new FeatureInformationGenerator(dialogService);

            foreach (var t in Enum.GetValues<FeatureEventKind>())
            {
                // This skips enum members that share a value with one already seen, so each kind
                // gets one card and one dictionary entry.
                if (cardsByFeatureEventKind.ContainsKey(t))
                    continue;

                var card = FeatureCardViewModelMapExtensions.FeatureCardViewModel(app, t, generator.Generate(t));
                cardsByFeatureEventKind[t] = card;
                // Cons prepends, so the list is built reversed and flipped once at the end. The
                // cards then follow enum order in linear time.
                cards = FSharpList<FeatureCardViewModel>.Cons(card, cards);

                foreach (var g in card.Groups)
                {
                    groupedCards.Add(new GroupedFeatureCardViewModel { Card = card, Group = g });
                }
            }

            cards = ListModule.Reverse(cards);
        }

        public async Task<Unit> InitializeAsync(IPrismService app)
        {
            if (app == null)
            {
                // This returns F# unit, which is represented as null.
                return null;
            }

            // The usage statistic is sent before any cards exist. A failure here propagates, and
            // cards are not built.
#if OTHER_VERSION // the usage statistic of another version: IPrismService.RemoteLogging and KnownViews stand nowhere
            await app.RemoteLogging.SendUsageStatisticsAsync(KnownViews.FeatureDashboard);
#endif

            LoadCards(app);

            // A failed load only logs a warning. Cards keep their default metrics, and Start still
            // runs so telemetry and autosave continue.
            try
            {
                await LoadAsync();
            }
            catch (Exception e)
            {
                logger.Warning(e, "Count not load feature data.");
            }

            Start();

            return null;
        }

        public ReadOnlyObservableCollection<GroupedFeatureCardViewModel> Metrics => groupedCardsReadOnly;
        public ListCollectionView<GroupedFeatureCardViewModel, ReadOnlyObservableCollection<GroupedFeatureCardViewModel>> MetricsView => groupedCardsReadOnlyView;

        public GroupedFeatureCardViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                // The flag is raised only for a non-null selection and is never cleared here, so
                // clearing the selection keeps it set.
                if (SetAndThen(ref selectedItem, value, nameof(SelectedItem)) && value != null)
                {
                    HasTriedSelectingItem = true;
                }
            }
        }

        public bool HasTriedSelectingItem { get => hasTriedSelectingItem; internal set => Set(ref hasTriedSelectingItem, value); }

        public string FilterExpression
        {
            get => filterExpression;
            set
            {
                if (SetAndThen(ref filterExpression, value, nameof(FilterExpression)))
                {
                    // A whitespace-only expression counts as no filter.
                    hasFilterExpression = !string.IsNullOrWhiteSpace(filterExpression);
                    OnAfterMetricsChanged();
                }
            }
        }

        public bool FilterNewFeatures
        {
            get => filterNewFeatures;
            set
            {
                if (SetAndThen(ref filterNewFeatures, value, nameof(FilterNewFeatures)))
                {
                    OnAfterMetricsChanged();
                }
            }
        }
        public bool FilterUpdatedFeatures
        {
            get => filterUpdatedFeatures;
            set
            {
                if (SetAndThen(ref filterUpdatedFeatures, value, nameof(FilterUpdatedFeatures)))
                {
                    OnAfterMetricsChanged();
                }
            }
        }
        public bool FilterUnusedNonDismissedFeatures
        {
            get => filterUnusedNonDismissedFeatures;
            set
            {
                if (SetAndThen(ref filterUnusedNonDismissedFeatures, value, nameof(FilterUnusedNonDismissedFeatures)))
                {
                    OnAfterMetricsChanged();
                }
            }
        }

        public bool CanFilterUnusedNonDismissedFeatures
        {
            // This stays true while the filter is on, so the user can still switch it off after
            // the last unused feature is used or dismissed.
            get => filterUnusedNonDismissedFeatures || HasUnusedNonDismissedFeatures;
        }

        public bool HasMatchingFeatures => !groupedCardsReadOnlyView.IsEmpty;

        public int FeatureCount => FeatureEventKindMetadata.Count;
        public int NewFeaturesCount => FeatureEventKindMetadata.NewCount;
        public int UpdatedFeaturesCount => FeatureEventKindMetadata.UpdatedCount;
        public int NewOrUpdatedFeaturesCount => FeatureEventKindMetadata.NewOrUpdatedCount;
        /// <summary>
        /// Each of these counts walks the whole card list on every read.
        /// </summary>
        public int UsedFeaturesCount => cards.Count(c => c.Metric.Usage > 0);
        public int UsedOrDismissedFeaturesCount => cards.Count(c => c.Metric.Usage > 0 || c.Metric.Dismissed);
        public int DismissedFeaturesCount => cards.Count(c => c.Metric.Dismissed);
        public int UnusedFeaturesCount => cards.Count(c => c.Metric.Usage == 0);
        public int UnusedNonDismissedFeaturesCount => cards.Count(c => c.Metric.Usage == 0 && c.Metric.Dismissed == false);
        public bool HasUnsavedChanges => savedVersion != version;
        public int CompletionPercentage => (int)(CompletionFactor * 100.0);
        /// <summary>
        /// For example, 7 used or dismissed out of 20 features gives 0.35, shown as 35 percent. The
        /// cast truncates, so 0.999 shows as 99 and 100 is reached only when every feature is
        /// explored.
        /// </summary>
        public double CompletionFactor => UsedOrDismissedFeaturesCount == 0 ? 0.0 : UsedOrDismissedFeaturesCount / (double)FeatureEventKindMetadata.Count;
        public double InverseCompletionFactor => 1.0 - CompletionFactor;
        public string CompletionText => UsedOrDismissedFeaturesCount switch
        {
            0 => "0 features explored",
            1 => "1 feature explored",
            _ => UsedOrDismissedFeaturesCount.ToString(CultureInfo.InvariantCulture) + " features explored"
        };
        /// <summary>
        /// Zero yields an empty string, so no dismissed text is shown.
        /// </summary>
        public string DismissedText => DismissedFeaturesCount switch
        {
            0 => "",
            1 => "1 dismissed",
            _ => DismissedFeaturesCount.ToString(CultureInfo.InvariantCulture) + " dismissed"
        };

        public bool HasNewFeatures => FeatureEventKindMetadata.NewCount > 0;
        public bool HasUpdatedFeatures => FeatureEventKindMetadata.UpdatedCount > 0;
        public bool HasUsedFeatures => UsedFeaturesCount > 0;
        public bool HasUsedOrDismissedFeatures => UsedOrDismissedFeaturesCount > 0;
        public bool HasUnusedFeatures => UnusedFeaturesCount > 0;
        public bool HasUnusedNonDismissedFeatures => UnusedNonDismissedFeaturesCount > 0;

        public IDisposable Start([OptionalArgument] FSharpOption<TimeSpan> autosaveInterval = null)
        {
            // The interval defaults to three minutes when no value is passed. Finally runs one
            // more autosave when the subscription ends or is disposed, so changes made since the
            // last tick are written out. Errors from the timer are logged and do not reach the
            // caller.
            var token1 = Observable.Interval(autosaveInterval != null ? autosaveInterval.Value : TimeSpan.FromMinutes(3))
                .Finally(Autosave)
                .Subscribe(_ => Autosave(), err => logger.Warning(err, "Could not perform autosave of feature dashboard data."), () => { });

            FeatureTelemetryMessenger.Default.Register(this);

            logger.Debug("Started subscribing to feature metrics");

            // The returned handle wraps only the autosave subscription; the messenger registration
            // above is not part of it.
            return Cleanup.Disposable.Combine(token1);
        }
        public FeatureMetricsSnapshot ToSnapshot()
        {
            // Metrics are taken in card order, which is enum order.
            return new FeatureMetricsSnapshot(new(cards.Select(c => c.Metric).ToImmutableArray()));
        }

        public async Task LoadAsync([OptionalArgument] FSharpOption<CancellationToken> cancellationToken = null)
        {
            var data = FeatureDashboardData.Of(await mirror.LoadAsync<FeatureDashboardData>(cancellationToken != null ? cancellationToken.Value : CancellationToken.None));
            foreach (var (feature, _) in data.features)
            {
                // The indexer throws for a stored kind that has no card, so LoadCards must run
                // before loading. Stored values overwrite the card metrics, they are not added to
                // them.
                var card = cardsByFeatureEventKind[feature];

                card.Metric.Usage = data.features[feature].usage;
                card.Metric.Dismissed = data.features[feature].dismissed;
            }

            OnAfterMetricsChanged();
        }

        public async Task SaveAsync([OptionalArgument] FSharpOption<CancellationToken> cancellationToken = null)
        {
            // The version is bumped before writing and savedVersion is set only after the write
            // succeeds. If the save throws, the two stay apart and HasUnsavedChanges remains true.
            version++;

            var dict = MapModule.Empty<FeatureEventKind, FeatureUsageData>();

            foreach (var card in cards)
            {
                dict = dict.Add(card.Feature, new(card.Metric.Usage, card.Metric.Dismissed));
            }

            var data = new FeatureDashboardData(dict);

            await mirror.SaveAsync(data, cancellationToken != null ? cancellationToken.Value : CancellationToken.None);

            savedVersion = version;
        }

        internal void Autosave()
        {
            AutosaveAsync().GetAwaiter().GetResult();
        }

        internal Task AutosaveAsync()
        {
            // Failures are logged and swallowed, so autosave never throws to the timer or to
            // Finally.
            async Task SaveSafelyAsync()
            {
                try
                {
                    await SaveAsync();
                }
                catch (Exception e)
                {
                    logger.Warning(e, "Could not perform autosave of feature dashboard data.");
                }
            }

            // When there is no synchronization context and the default scheduler is current, the
            // save starts inline. Otherwise it goes to the thread pool, so that Autosave, which
            // blocks on the result, does not wait on a context it is itself holding, such as the
            // UI thread.
            if (SynchronizationContext.Current is null && ReferenceEquals(TaskScheduler.Current, TaskScheduler.Default))
                return SaveSafelyAsync();

            return Task.Run(() => SaveSafelyAsync());
        }

        internal FSharpValueOption<FeatureEventKind> featureKind(TelemetryEventKind ev)
        {
            // This yields ValueNone when the union case carries no feature telemetry attribute.
            var attribute = Vallavan.Basis.Reflection.tryGetUnionCaseAttribute<TelemetryEventKind, Vallavan.Services.FeatureTelemetry.FeatureTelemetryAttribute>(ev);

            if (attribute is null)
                return FSharpValueOption<FeatureEventKind>.ValueNone;

            return FSharpValueOption<FeatureEventKind>.NewValueSome(attribute.Value.Metric);
        }

        public void Reset()
        {
            foreach (var card in cards)
            {
                card.Reset();
            }

            // Bumping the version marks the reset as unsaved until the next successful save.
            version++;

            OnAfterMetricsChanged();
        }

        public void Dismiss()
        {
            foreach (var card in cards)
            {
                card.Dismiss();
            }

            // Bumping the version marks the bulk dismissal as unsaved until the next successful
            // save.
            version++;

            OnAfterMetricsChanged();
        }

        public IRelayCommand<object> ResetCommand => Command.Sync<object>(_ => Reset());
        public IRelayCommand<object> DismissCommand => Command.Sync<object>(_ => Dismiss());
#if OTHER_VERSION // the other version, on a process starter that stands nowhere; the built one opens the page in the browser
        public IRelayCommand<object> SuggestFeatureCommand => Command.Sync<object>(sender => Vallavan.Basis.Reflection.System.String.Start("https://support.example/servicedesk/customer/portal/3/group/5"));
#else
        public IRelayCommand<object> SuggestFeatureCommand => Command.Sync<object>(sender => dialogService.Browse(new Uri("https://support.example/servicedesk/customer/portal/3/group/5")));
#endif
        public IRelayCommand<object> ShowReleaseNotesCommand => Command.Sync<object>(_ => dialogService.ShowReleaseNotes());
#if OTHER_VERSION // the other version, on a details panel that stands nowhere; the built one's details are the selected card's, closed by deselecting it
        public IRelayCommand<object> CloseDetailsCommand => Command.Sync<object>(_ => Details.CloseAsync());
#else
        public IRelayCommand<object> CloseDetailsCommand => Command.Sync<object>(_ => SelectedItem = null);
#endif

        void IRecipient<FeatureTelemetryPrismMessage>.Receive(FeatureTelemetryPrismMessage message)
        {
            var payload = message.Payload;

            // Only payloads without an outcome count as a use, so each event with an outcome is
            // ignored and not counted twice.
            if (payload.Outcome.IsValueSome)
                return;

            var ev = featureKind(payload.Kind);

            // Telemetry kinds without a feature attribute do not map to a card and are dropped.
            if (ev.IsValueNone)
                return;

            var kind = ev.Value;

            // The message can arrive on any thread, so the card metric is changed on the UI
            // thread, where bindings read it; the card and the dashboard's counts tell the change.
            UIThread.Safe(() =>
            {
                var card = cardsByFeatureEventKind[kind];

                card.Trigger();
                OnAfterMetricsChanged();
            });
        }

        /// <summary>
        /// Subscribing through the interface starts a new timer and registration on each call.
        /// </summary>
        IDisposable IFeatureMetricsService.SubscribeToTelemetry() => Start();
        int IFeatureMetricsService.FeatureCount => FeatureEventKindMetadata.Count;
        int IFeatureMetricsService.NewFeaturesCount => FeatureEventKindMetadata.NewCount;
        int IFeatureMetricsService.UpdatedFeaturesCount => FeatureEventKindMetadata.UpdatedCount;
        int IFeatureMetricsService.NewOrUpdatedFeaturesCount => FeatureEventKindMetadata.NewOrUpdatedCount;
        int IFeatureMetricsService.UnchangedFeaturesCount => FeatureEventKindMetadata.UnchangedCount;
        int IFeatureMetricsService.UnusedNonDismissedFeaturesCount => UnusedNonDismissedFeaturesCount;
        int IFeatureMetricsService.UsedFeaturesCount => UsedFeaturesCount;
        int IFeatureMetricsService.UsedOrDismissedFeaturesCount => UsedOrDismissedFeaturesCount;
        int IFeatureMetricsService.DismissedFeaturesCount => DismissedFeaturesCount;
        int IFeatureMetricsService.UnusedFeaturesCount => UnusedFeaturesCount;
        bool IFeatureMetricsService.HasUnsavedChanges => savedVersion != version;
        int IFeatureMetricsService.CompletionPercentage => CompletionPercentage;
        TelemetryEventKindMetric IFeatureMetricsService.GetMetric(FeatureEventKind feature) => cardsByFeatureEventKind[feature].Metric;
        Task IFeatureMetricsService.LoadAsync([OptionalArgument] FSharpOption<CancellationToken> cancellationToken) => LoadAsync(cancellationToken);
        Task IFeatureMetricsService.SaveAsync([OptionalArgument] FSharpOption<CancellationToken> cancellationToken) => SaveAsync(cancellationToken);
    }
}
