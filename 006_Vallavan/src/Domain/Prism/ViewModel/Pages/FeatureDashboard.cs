/*
 * Loads and saves a feature dashboard's usage metrics to a local application data file, and
 * supplies the filter predicates and command bodies its view model uses. The version and
 * savedVersion fields hold the shared state: triggering a feature increments version, saving
 * records the version that was captured, and autosave writes only when the two differ. Loading
 * marks the loaded state as saved. The closure classes carry the view model in a field so that
 * card filters, timer callbacks and commands can reach its cards, logger, notifications and
 * dialogs.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using Vallavan.Services.FeatureTelemetry;
namespace Domain.Prism.ViewModel.Pages;

using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Services;

using D = Vallavan.Prism.ViewModel.FeatureDashboardViewModel;

static class FeatureDashboard
{
  public static async Task LoadAsync(this D @this, FSharpOption<CancellationToken> cancellationToken)
  {
    var filePath = @this.mirror.GetFileName(LocalApplicationDataFile.FeatureMetrics);
    // When no metrics file exists yet, nothing is loaded and savedVersion keeps its current value.
    if (File.Exists(filePath))
    {
      var snapshotOrNull = await FeatureMetricsSnapshot.LoadAsync(filePath, cancellationToken);
      var snapshot = snapshotOrNull!;
      @this.Update(snapshot);
      // Marks the state just loaded as saved, so the next autosave skips until a feature is
      // triggered.
      @this.savedVersion = @this.version;
      @this.logger.Debug("Loaded feature metrics");
    }
  }

  public static async Task SaveAsync(this D @this, FSharpOption<CancellationToken> cancellationToken)
  {
    var filePath = @this.mirror.GetFileName(LocalApplicationDataFile.FeatureMetrics);

    // The version is read before the snapshot is built. If a trigger raises version from 5 to 6
    // during the save, savedVersion ends at 5, and the next autosave writes again.
    var snapshotVersion = @this.version;
    var snapshot = @this.ToSnapshot();
    await snapshot.SaveAsync(filePath, cancellationToken);
    @this.savedVersion = snapshotVersion;
    @this.logger.Debug("Saved feature metrics");
    // The mirror is notified only after the file write has completed.
    @this.mirror.HandleFeatureMetricsUpdated();
  }

  public static async Task AutosaveAsync(this D @this)
  {
    if (@this.savedVersion == @this.version)
    {
      //  skip saving because there are no changes
      return;
    }

    // A failed save is logged and swallowed, and savedVersion is not updated. The next autosave
    // tick therefore tries again.
    try
    {
      // Null passes no cancellation token.
      await @this.SaveAsync(null);
    }
    catch (Exception ex)
    {
      @this.logger.Warning(ex, "Error saving feature usage metrics");
    }
  }

  [Serializable]
  internal sealed class IsCardVisible : FSharpFunc<GroupedFeatureCardViewModel, bool>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public D @this;
    public override sealed bool Invoke(GroupedFeatureCardViewModel grouped)
    {
      var card = grouped.Card;
      // The new and updated filters combine as OR, and when neither is set every card passes. For
      // example, with only filterNewFeatures on, a card that is new but not updated passes this
      // check.
      if (!@this.filterNewFeatures && !@this.filterUpdatedFeatures || @this.filterNewFeatures && card.IsNew || @this.filterUpdatedFeatures && card.IsUpdated)
      {
        // When the unused-non-dismissed filter is on, it hides any card that is used or dismissed.
        if (!@this.filterUnusedNonDismissedFeatures || !card.IsUsedOrDismissed)
        {
          // The text expression is applied only when hasFilterExpression is set. Otherwise the
          // card is visible.
          return !@this.hasFilterExpression || card.MatchesExpression(@this.filterExpression);
        }
      }
      // Any card that fails the new/updated or the used/dismissed check is hidden.
      return default;
    }
  }

  [Serializable]
  internal sealed class IsUsed : FSharpFunc<FeatureCardViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal IsUsed()
    {
    }

    public override sealed bool Invoke(FeatureCardViewModel card)
    {
      return card.IsUsed;
    }

    internal static readonly IsUsed Instance = new IsUsed();
  }

  [Serializable]
  internal sealed class IsUsedOrDismissed : FSharpFunc<FeatureCardViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal IsUsedOrDismissed()
    {
    }

    public override sealed bool Invoke(FeatureCardViewModel x)
    {
      // This returns true when the card is used, or when it is unused but dismissed.
      if (!x.IsUsed)
      {
        return x.IsDismissed;
      }
      return true;
    }

    internal static readonly IsUsedOrDismissed Instance = new IsUsedOrDismissed();
  }

  [Serializable]
  internal sealed class IsDismissedUnused : FSharpFunc<FeatureCardViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal IsDismissedUnused()
    {
    }

    public override sealed bool Invoke(FeatureCardViewModel x)
    {
      // This is true only for a card that is dismissed and was never used.
      if (x.IsDismissed)
      {
        return !x.IsUsed;
      }
      return false;
    }

    internal static readonly IsDismissedUnused Instance = new IsDismissedUnused();
  }

  [Serializable]
  internal sealed class IsUnused : FSharpFunc<FeatureCardViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal IsUnused()
    {
    }

    public override sealed bool Invoke(FeatureCardViewModel x)
    {
      return !x.IsUsed;
    }

    internal static readonly IsUnused Instance = new IsUnused();
  }

  [Serializable]
  internal sealed class IsNotUsedOrDismissed : FSharpFunc<FeatureCardViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal IsNotUsedOrDismissed()
    {
    }

    public override sealed bool Invoke(FeatureCardViewModel x)
    {
      return !x.IsUsedOrDismissed;
    }

    internal static readonly IsNotUsedOrDismissed Instance = new IsNotUsedOrDismissed();
  }

  [Serializable]
  internal sealed class AutosaveTick
  {
    public D @this;
    /// <summary>
    /// The tick value is ignored, and each tick requests an autosave.
    /// </summary>
    internal void Invoke(long tick)
    {
      @this.Autosave();
    }
  }

  [Serializable]
  internal sealed class AutosaveError
  {
    public D @this;
    internal void Invoke(Exception ex)
    {
      @this.logger.Error(ex, "Error auto-saving feature metrics");
    }
  }

  [Serializable]
  internal sealed class AutosaveStopped
  {
    public D @this;
    internal void Invoke()
    {
      @this.logger.Verbose("Stopped auto-save of feature metrics");
    }
  }

  [Serializable]
  internal sealed class GetMetric : FSharpFunc<FeatureCardViewModel, TelemetryEventKindMetric>
  {
    [DebuggerNonUserCode]
    internal GetMetric()
    {
    }

    public override sealed TelemetryEventKindMetric Invoke(FeatureCardViewModel card)
    {
      return card.Metric;
    }

    internal static readonly GetMetric Instance = new GetMetric();
  }

  [Serializable]
  internal sealed class CanRestoreDismissed<T> : FSharpFunc<T, bool>
  {
    public D @this;
    public override sealed bool Invoke(T parameter)
    {
      // Restoring is offered only when at least one feature is dismissed.
      return @this.DismissedFeaturesCount > 0;
    }
  }

  [Serializable]
  internal sealed class RestoreDismissed<T> : FSharpFunc<T, Unit>
  {
    public D @this;
    public override sealed Unit Invoke(T parameter)
    {
      // The notification below is shown after Reset returns.
      @this.Reset();
      NotificationViewModel notification = NotificationViewModelMapExtensions.Show(@this.Notifications, "Dismissed features restored", null, null, FSharpOption<bool>.Some(true), FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2)), null, null);
      return null;
    }
  }

  [Serializable]
  internal sealed class CanMarkAllExplored<T> : FSharpFunc<T, bool>
  {
    public D @this;
    public override sealed bool Invoke(T parameter)
    {
      // The whole card sequence is filtered and counted, so the command is enabled when at least
      // one card is unexplored.
      return SeqModule.Length<FeatureCardViewModel>(SeqModule.Filter<FeatureCardViewModel>(FeatureDashboard.IsUnexplored.Instance, @this.cards)) > 0;
    }
  }

  [Serializable]
  internal sealed class IsUnexplored : FSharpFunc<FeatureCardViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal IsUnexplored()
    {
    }

    public override sealed bool Invoke(FeatureCardViewModel x)
    {
      // A card counts as unexplored only when it is neither used nor dismissed.
      if (!x.IsUsed)
      {
        return !x.IsDismissed;
      }
      return false;
    }

    internal static readonly IsUnexplored Instance = new IsUnexplored();
  }

  [Serializable]
  internal sealed class MarkAllExplored<T> : FSharpFunc<T, Unit>
  {
    public D @this;
    public override sealed Unit Invoke(T parameter)
    {
      // The count is formatted with the invariant culture, so the digits do not depend on the
      // user's locale.
      var message = string.Concat("Mark all ", @this.UnusedNonDismissedFeaturesCount.ToString(CultureInfo.InvariantCulture), " unexplored features as explored?\n\n", "Use this when you already know Prism, for example on a new computer. ", "Restore dismissed features undoes it.");
      // Dismiss runs only if the user confirms. Declining leaves every card unchanged and shows no
      // notification.
      if (@this.dialogService.ConfirmDialog("Mark all as explored", message))
      {
        @this.Dismiss();
        NotificationViewModel notification = NotificationViewModelMapExtensions.Show(@this.Notifications, "All features marked as explored", null, null, FSharpOption<bool>.Some(true), FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2)), null, null);
        return null;
      }
      return null;
    }
  }

  [Serializable]
  internal sealed class RequestFeedback : FSharpFunc<object, Unit>
  {
    [DebuggerNonUserCode]
    internal RequestFeedback()
    {
    }

    public override sealed Unit Invoke(object parameter)
    {
      // The feature and thumbs pair is left empty, so the request is not tied to any feature.
      PrismMessenger.Application.Send<FeedbackRequestMessage>(new FeedbackRequestMessage(default((FeatureEventKind, Thumbs)?)));
      return null;
    }

    internal static readonly RequestFeedback Instance = new RequestFeedback();
  }

  [Serializable]
  internal sealed class BrowseReleaseNotes : FSharpFunc<object, Unit>
  {
    public D viewModel;
    [DebuggerNonUserCode]
    internal BrowseReleaseNotes(D viewModel)
    {
      this.viewModel = viewModel;
    }

    public override sealed Unit Invoke(object parameter)
    {
      viewModel.dialogService.Browse(VallavanSite.Current.ReleaseNotes);
      return null;
    }
  }

  [Serializable]
  internal sealed class ClearSelection : FSharpFunc<object, Unit>
  {
    public D @this;
    public override sealed Unit Invoke(object parameter)
    {
      // Setting SelectedItem to null clears the dashboard's current selection.
      @this.SelectedItem = null;
      return null;
    }
  }

  [Serializable]
  internal sealed class TriggerFeature : FSharpFunc<Unit, Unit>
  {
    public D @this;
    public FeatureEventKind feature;

    public override sealed Unit Invoke(Unit unitVar0)
    {
      // The dictionary indexer throws KeyNotFoundException if no card exists for this feature.
      var card = @this.cardsByFeatureEventKind[feature];
      card.Trigger();
      // The atomic increment makes the next autosave see a change, even if a save is running on
      // another thread.
      var value = Interlocked.Increment(ref @this.version);
      @this.OnAfterMetricsChanged();
      // The congratulation appears only when Usages is exactly 1 after Trigger. Triggers that
      // leave a count of 2 or more show nothing.
      if (card.Usages == 1)
      {
        var notification = NotificationViewModelMapExtensions.Show(@this.Notifications, "Feature explored", FSharpOption<string>.Some(string.Concat("Congratulations, you tried the '", card.Name, "' feature!")), null, null, null, null, null);
        return null;
      }
      return null;
    }
  }
}
