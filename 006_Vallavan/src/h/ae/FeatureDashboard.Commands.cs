/*
 * Supplies the function objects behind the feature dashboard's card filtering, commands, autosave
 * hooks and feature-trigger handling. Most of them hold a FeatureDashboardViewModel in a field and
 * read or change its state when invoked; the stateless ones are shared through a static Instance.
 * The Create* methods build generic checks and actions that ignore their argument: they test for
 * dismissed features or unused cards, or they reset or dismiss usage and then publish a short
 * notification. FeatureFilterPredicate runs each card through the view model's new/updated, unused
 * and expression filters, one after another. FeatureTriggerAction records one use of a feature,
 * bumps the view model's version counter, runs its metrics-changed handling, and congratulates the
 * user when Usages reads 1.
 */
#nullable disable warnings
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Services;
using Vallavan.Services.FeatureTelemetry;
namespace h.ae
{
    static partial class FeatureDashboard
    {
        /// <summary>
        /// T is only the argument type the caller supplies; the returned function never reads its
        /// argument and checks whether the dismissed-feature count is above zero.
        /// </summary>
        internal static FSharpFunc<T, bool> CreateHasDismissedFeatures<T>(FeatureDashboardViewModel _this)
        {
            return new HasDismissedFeatures<T>(_this);
        }
        /// <summary>
        /// The returned action ignores its argument, resets usage on the view model and then
        /// publishes a notification.
        /// </summary>
        internal static FSharpFunc<T, Unit> CreateResetUsage<T>(FeatureDashboardViewModel _this)
        {
            return new ResetUsageAction<T>(_this);
        }
        /// <summary>
        /// The returned check ignores its argument and scans the view model's cards for any that
        /// are neither used nor dismissed.
        /// </summary>
        internal static FSharpFunc<T, bool> CreateHasUnusedCards<T>(FeatureDashboardViewModel _this)
        {
            return new HasUnusedCards<T>(_this);
        }
        /// <summary>
        /// The returned action ignores its argument, calls Dismiss on the view model and then
        /// publishes a notification.
        /// </summary>
        internal static FSharpFunc<T, Unit> CreateDismissAll<T>(FeatureDashboardViewModel _this)
        {
            return new DismissAllAction<T>(_this);
        }
        [Serializable]
        internal sealed class FeatureFilterPredicate : FSharpFunc<GroupedFeatureCardViewModel, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FeatureDashboardViewModel _this;
            public override bool Invoke(GroupedFeatureCardViewModel grouped)
            {
                FeatureCardViewModel card = grouped.Card;
                bool passesNewFilter;
                // First stage: with no new/updated flag set, every card passes; with the new flag
                // set, IsNew decides; with only the updated flag set, this stage fails and the
                // next stage decides.
                if (!_this.filterNewFeatures && !_this.filterUpdatedFeatures)
                {
                    passesNewFilter = true;
                }
                else if (_this.filterNewFeatures)
                {
                    passesNewFilter = card.IsNew;
                }
                else
                {
                    passesNewFilter = false;
                }
                // The two stages together give: no flags → all cards pass, new only → IsNew,
                // updated only → IsUpdated, both → IsNew or IsUpdated. For example, with both
                // flags set, an updated card that is not new fails stage one and passes stage two.
                bool passesNewOrUpdatedFilter;
                if (passesNewFilter)
                {
                    passesNewOrUpdatedFilter = true;
                }
                else if (_this.filterUpdatedFeatures)
                {
                    passesNewOrUpdatedFilter = card.IsUpdated;
                }
                else
                {
                    passesNewOrUpdatedFilter = false;
                }
                if (passesNewOrUpdatedFilter)
                {
                    // When the unused filter is on, it keeps only cards that are neither used nor
                    // dismissed; when it is off, every card gets through.
                    bool filterEnabled = _this.filterUnusedNonDismissedFeatures;
                    bool cardMatches = !card.IsUsedOrDismissed;
                    bool passesUnusedFilter;
                    if (filterEnabled)
                    {
                        passesUnusedFilter = cardMatches;
                    }
                    else
                    {
                        passesUnusedFilter = true;
                    }
                    if (passesUnusedFilter)
                    {
                        // The two locals are reused for the expression filter. MatchesExpression
                        // runs before the flag is checked, so it is called for every card that
                        // reaches this point, even when no expression is set.
                        filterEnabled = _this.hasFilterExpression;
                        cardMatches = card.MatchesExpression(_this.filterExpression);
                        if (filterEnabled)
                        {
                            return cardMatches;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                // Reached when a card fails the new/updated stage or the unused stage.
                return false;
            }
        }
        [Serializable]
        internal sealed class UsedFeaturePredicate : FSharpFunc<FeatureCardViewModel, bool>
        {
            internal static readonly UsedFeaturePredicate Instance = new UsedFeaturePredicate();
            [System.Diagnostics.DebuggerNonUserCode]
            internal UsedFeaturePredicate()
            {
            }
            public override bool Invoke(FeatureCardViewModel card)
            {
                return card.IsUsed;
            }
        }
        [Serializable]
        internal sealed class UsedOrDismissedPredicate : FSharpFunc<FeatureCardViewModel, bool>
        {
            internal static readonly UsedOrDismissedPredicate Instance = new UsedOrDismissedPredicate();
            [System.Diagnostics.DebuggerNonUserCode]
            internal UsedOrDismissedPredicate()
            {
            }
            public override bool Invoke(FeatureCardViewModel x)
            {
                // IsDismissed is read only when the card is not used.
                if (x.IsUsed)
                {
                    return true;
                }
                return x.IsDismissed;
            }
        }
        [Serializable]
        internal sealed class DismissedUnusedPredicate : FSharpFunc<FeatureCardViewModel, bool>
        {
            internal static readonly DismissedUnusedPredicate Instance = new DismissedUnusedPredicate();
            [System.Diagnostics.DebuggerNonUserCode]
            internal DismissedUnusedPredicate()
            {
            }
            public override bool Invoke(FeatureCardViewModel x)
            {
                // True only for a card that is dismissed and not used; a used card gives false
                // whether or not it was dismissed.
                if (x.IsDismissed)
                {
                    return !x.IsUsed;
                }
                return false;
            }
        }
        [Serializable]
        internal sealed class NotUsedPredicate : FSharpFunc<FeatureCardViewModel, bool>
        {
            internal static readonly NotUsedPredicate Instance = new NotUsedPredicate();
            [System.Diagnostics.DebuggerNonUserCode]
            internal NotUsedPredicate()
            {
            }
            public override bool Invoke(FeatureCardViewModel x)
            {
                return !x.IsUsed;
            }
        }
        [Serializable]
        internal sealed class NotUsedOrDismissedPredicate : FSharpFunc<FeatureCardViewModel, bool>
        {
            internal static readonly NotUsedOrDismissedPredicate Instance = new NotUsedOrDismissedPredicate();
            [System.Diagnostics.DebuggerNonUserCode]
            internal NotUsedOrDismissedPredicate()
            {
            }
            public override bool Invoke(FeatureCardViewModel x)
            {
                // Uses the card's own IsUsedOrDismissed property rather than testing the two flags
                // separately.
                return !x.IsUsedOrDismissed;
            }
        }
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class AutosaveCallback
        {
            public FeatureDashboardViewModel _this;
            internal void Invoke()
            {
                _this.Autosave();
            }
        }
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class AutosaveLongCallback
        {
            public FeatureDashboardViewModel _this;
            /// <summary>
            /// The tick value is ignored, so each value received causes exactly one Autosave call.
            /// </summary>
            internal void Invoke(long tick)
            {
                _this.Autosave();
            }
        }
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class AutosaveErrorLogger
        {
            public FeatureDashboardViewModel _this;
            internal void Invoke(Exception ex)
            {
                // Logs the failure at error level with the exception attached; nothing is rethrown
                // here.
                _this.logger.Error(ex, "Error auto-saving feature metrics");
            }
        }
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class AutosaveStoppedLogger
        {
            public FeatureDashboardViewModel _this;
            internal void Invoke()
            {
                // Logs at verbose level only, with no state change.
                _this.logger.Verbose("Stopped auto-save of feature metrics");
            }
        }
        [Serializable]
        internal sealed class MetricSelector : FSharpFunc<FeatureCardViewModel, TelemetryEventKindMetric>
        {
            internal static readonly MetricSelector Instance = new MetricSelector();
            [System.Diagnostics.DebuggerNonUserCode]
            internal MetricSelector()
            {
            }
            /// <summary>
            /// Projects a card to its telemetry metric; it holds no state and is shared as a single
            /// instance.
            /// </summary>
            public override TelemetryEventKindMetric Invoke(FeatureCardViewModel card)
            {
                return card.Metric;
            }
        }
        [Serializable]
        internal sealed partial class HasDismissedFeatures<T> : FSharpFunc<T, bool>
        {
            public FeatureDashboardViewModel _this;
            public override bool Invoke(T _)
            {
                // A count of zero gives false, and any positive count gives true.
                return _this.DismissedFeaturesCount > 0;
            }
        }
        [Serializable]
        internal sealed partial class ResetUsageAction<T> : FSharpFunc<T, Unit>
        {
            public FeatureDashboardViewModel _this;
            public override Unit Invoke(T _)
            {
                // Reset runs before the notification is published, so if Reset throws, no message
                // is shown.
                _this.Reset();
                // The notification has a fixed two-second TimeSpan and Some(true) in its fourth
                // position; the returned notification is not used afterwards.
                NotificationViewModel notification = _this.Notifications.Publish("Using measured feature usage", null, null, FSharpOption<bool>.Some(true), FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2.0)), null, null);
                return null;
            }
        }
        [Serializable]
        internal sealed class UnusedNotDismissedPredicate : FSharpFunc<FeatureCardViewModel, bool>
        {
            internal static readonly UnusedNotDismissedPredicate Instance = new UnusedNotDismissedPredicate();
            [System.Diagnostics.DebuggerNonUserCode]
            internal UnusedNotDismissedPredicate()
            {
            }
            public override bool Invoke(FeatureCardViewModel x)
            {
                // A used card falls through the empty branch to false, so only cards that are
                // neither used nor dismissed return true.
                if (x.IsUsed)
                {
                }
                else
                {
                    return !x.IsDismissed;
                }
                return false;
            }
        }
        [Serializable]
        internal sealed partial class HasUnusedCards<T> : FSharpFunc<T, bool>
        {
            public FeatureDashboardViewModel _this;
            public override bool Invoke(T _)
            {
                FSharpList<FeatureCardViewModel> cards = _this.cards;
                FSharpFunc<FeatureCardViewModel, bool> predicate = UnusedNotDismissedPredicate.Instance;
                IEnumerable<FeatureCardViewModel> sequence = cards;
                // SeqModule.Length fully walks the filtered sequence, so every card is checked
                // even when the first one already matches; an empty card list gives false.
                return Microsoft.FSharp.Collections.SeqModule.Length<FeatureCardViewModel>(Microsoft.FSharp.Collections.SeqModule.Filter<FeatureCardViewModel>(predicate, sequence)) > 0;
            }
        }
        [Serializable]
        internal sealed partial class DismissAllAction<T> : FSharpFunc<T, Unit>
        {
            public FeatureDashboardViewModel _this;
            public override Unit Invoke(T _)
            {
                // Dismiss runs before the confirmation is published, so the message appears only
                // after Dismiss returns normally.
                _this.Dismiss();
                NotificationViewModel notification = _this.Notifications.Publish("Ok, assuming all features have been used", null, null, FSharpOption<bool>.Some(true), FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2.0)), null, null);
                return null;
            }
        }
        [Serializable]
        internal sealed class FeedbackRequestSender : FSharpFunc<object, Unit>
        {
            internal static readonly FeedbackRequestSender Instance = new FeedbackRequestSender();
            [System.Diagnostics.DebuggerNonUserCode]
            internal FeedbackRequestSender()
            {
            }
            public override Unit Invoke(object _)
            {
                // The request goes out on the application-wide messenger, with the feedback tuple
                // left null, so it carries no preset feature kind or Thumbs value.
                PrismMessenger messenger = PrismMessenger.Application;
                (FeatureEventKind, Thumbs)? feedback;
                feedback = default((FeatureEventKind, Thumbs)?);
                messenger.Send<FeedbackRequestMessage>(new FeedbackRequestMessage(feedback));
                return null;
            }
        }
        [Serializable]
        internal sealed class ReleaseNotesOpener : FSharpFunc<object, Unit>
        {
            public FeatureDashboardViewModel viewModel;
            [System.Diagnostics.DebuggerNonUserCode]
            internal ReleaseNotesOpener(FeatureDashboardViewModel viewModel)
            {
                this.viewModel = viewModel;
            }
            public override Unit Invoke(object _)
            {
                // Opens the current site's release-notes address through the view model's dialog
                // service; the argument is ignored.
                viewModel.dialogService.Browse(VallavanSite.Current.ReleaseNotes);
                return null;
            }
        }
        [Serializable]
        internal sealed class ClearSelectionAction : FSharpFunc<object, Unit>
        {
            public FeatureDashboardViewModel _this;
            public override Unit Invoke(object _)
            {
                // Setting SelectedItem to null clears the dashboard selection, whatever the
                // argument.
                _this.SelectedItem = null;
                return null;
            }
        }
        [Serializable]
        internal sealed class FeatureTriggerAction : FSharpFunc<Unit, Unit>
        {
            public FeatureDashboardViewModel _this;
            /// <summary>
            /// The feature kind is fixed when the action is built, so each feature needs its own
            /// instance.
            /// </summary>
            public FeatureEventKind feature;
            public override Unit Invoke(Unit unit)
            {
                // The card is looked up by the stored feature kind in the view model's map.
                FeatureCardViewModel card = _this.cardsByFeatureEventKind[feature];
                card.Trigger();
                // Interlocked.Increment bumps the shared version atomically, so concurrent
                // triggers never lose an increment; the returned value is not used.
                int newVersion = Interlocked.Increment(ref _this.version);
                // Runs only after the card has been triggered and the version bumped, so the
                // metrics-changed handling sees both changes.
                _this.OnAfterMetricsChanged();
                // The congratulation appears only when Usages is exactly 1 after Trigger; any
                // other count, including 0, returns with no notification.
                if (card.Usages == 1)
                {
                    NotificationViewModel notification = _this.Notifications.Publish("Feature explored", FSharpOption<string>.Some("Congratulations, you tried the '" + card.Name + "' feature!"), null, null, null, null, null);
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
