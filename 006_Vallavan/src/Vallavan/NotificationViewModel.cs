/*
 * Holds the view-model state for short-lived notifications and the collection that creates them.
 * NotificationViewModel stores one notification's text, status, timestamps and optional auto-close
 * span. It derives a completion fraction from the time since it was shown, and closes through
 * CloseCommand and the Closed event. NotificationCollectionViewModel builds items through Notify*
 * helpers that set a status and default options, then passes each to Notify, which runs the add
 * through UIThread.Safe. Progress stays 0 until shownAt holds a value, and bound progress values
 * only refresh when Tick is called.
 */
namespace Vallavan
{
namespace Prism
{
namespace Mvvm.ViewModels.Notification
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
using global::System;
using global::System.ComponentModel;
using global::System.Windows;
using global::System.Windows.Input;
using global::System.Collections.ObjectModel;
using global::Microsoft.FSharp.Control;
using global::Microsoft.FSharp.Core;
using IntrinsicFunctions = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;

[Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class NotificationViewModel: ViewModel
{
  /// <summary>
  /// Null (no value) makes ShowClosingProgress report true, so progress is shown unless a false is
  /// supplied.
  /// </summary>
  internal FSharpOption<bool> showClosingProgress;
  /// <summary>
  /// Null means no auto-close span; FractionCompleted then stays 0. CloseAfter has no setter, so
  /// this value is only ever supplied through the constructor.
  /// </summary>
  internal FSharpOption<TimeSpan> closeAfter;
  internal static int instanceCounter;
  internal int messageId;
  internal DateTimeOffset createdAt;
  /// <summary>
  /// Stays null until the notification is marked shown; FractionCompleted measures elapsed time
  /// from this instant.
  /// </summary>
  internal DateTimeOffset? shownAt;
  /// <summary>
  /// A non-null value is what makes IsClosed true, so changing it must also raise a change
  /// notification for IsClosed.
  /// </summary>
  internal DateTimeOffset? closedAt;
  internal string title;
  internal string message;
  internal UIElement messageUI;
  internal NotificationStatus? status;
  internal bool mouseDownCloses;
  internal bool focusWindow;
  internal object tag;
  internal FSharpEvent<Unit> closeEvent;
  internal ICommand closeCommand;
  internal static int staticInitCount;
  /// <summary>
  /// Every member checks this first; while it is below 1, FailInit throws instead of exposing
  /// fields that were never set.
  /// </summary>
  internal int initCount;
  public int MessageId
  {
    get {
      // Same guard as in every other member: before initCount reaches 1, the getter throws rather
      // than returning an unset id.
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.messageId;
    }
  }
  public DateTimeOffset CreatedAt
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.createdAt;
    }
  }
  public DateTimeOffset? ShownAt
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.shownAt;
    }
  }
  public double FractionCompleted
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      // Both values are required: with no shown time or no close span, the fraction is simply 0.
      if (this.shownAt is DateTimeOffset shownAt && this.closeAfter is FSharpOption<TimeSpan> closeAfter) {
        long ticks = (DateTimeOffset.Now - shownAt).Ticks;
        TimeSpan value = closeAfter.Value;
        // Example: shown 1 second ago with closeAfter of 4 seconds gives 10,000,000 / 40,000,000 =
        // 0.25. The result is not clamped, so it passes 1 once the span has elapsed. A zero span
        // divides by zero in double arithmetic and gives infinity or NaN rather than throwing.
        return ticks / (double)value.Ticks;
      }
      return 0d;
    }
  }
  public double FractionRemaining
  {
    get {
      NotificationViewModel __ = this;
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      // Example: 0.25 completed gives 0.75 remaining. Because FractionCompleted is unclamped, this
      // goes negative after the span elapses.
      return 1 - __.FractionCompleted;
    }
  }
  public DateTimeOffset? ClosedAt
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.closedAt;
    }
    internal set {
      NotificationViewModel __ = this;
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      // IsClosed has no backing field of its own, so when SetAndThen reports true, a second
      // PropertyChanged is raised for it, keeping bindings on IsClosed in step with ClosedAt.
      if (__.SetAndThen<DateTimeOffset?>(ref this.closedAt, value, "ClosedAt")) {
        this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsClosed"));
      }
    }
  }
  public bool IsClosed
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      // Derived only from closedAt; it has no setter and changes only through the ClosedAt setter.
      return this.closedAt is not null;
    }
  }
  public NotificationStatus? Status
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.status;
    }
    set {
      NotificationViewModel __ = this;
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      __.Set<NotificationStatus?>(ref this.status, value, "Status");
    }
  }
  public string Title
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.title;
    }
    set {
      NotificationViewModel __ = this;
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      __.Set<string>(ref this.title, value, "Title");
    }
  }
  public string Message
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.message;
    }
    set {
      NotificationViewModel __ = this;
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      __.Set<string>(ref this.message, value, "Message");
    }
  }
  public UIElement MessageUI
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.messageUI;
    }
    set {
      NotificationViewModel __ = this;
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      __.Set<UIElement>(ref this.messageUI, value, "MessageUI");
    }
  }
  public bool MouseDownCloses
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.mouseDownCloses;
    }
    set {
      NotificationViewModel __ = this;
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      __.Set<bool>(ref this.mouseDownCloses, value, "MouseDownCloses");
    }
  }
  public FSharpOption<TimeSpan> CloseAfter
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.closeAfter;
    }
  }
  public bool FocusWindow
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.focusWindow;
    }
    set {
      NotificationViewModel __ = this;
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      __.Set<bool>(ref this.focusWindow, value, "FocusWindow");
    }
  }
  public object Tag
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.tag;
    }
    set {
      NotificationViewModel __ = this;
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      __.Set<object>(ref this.tag, value, "Tag");
    }
  }
  public ICommand CloseCommand
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      return this.closeCommand;
    }
  }
  /// <summary>
  /// Closes the notification through its close command.
  /// </summary>
  public void Close()
  {
    if (this.initCount < 1) {
      IntrinsicFunctions.FailInit();
    }
    // Passes a null parameter, so any closing logic lives in the command itself and not in this
    // method.
    this.closeCommand.Execute(null);
  }
  public IEvent<FSharpHandler<Unit>, Unit> Closed
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      // Subscribers get the published side of closeEvent; they can listen but cannot trigger it.
      return this.closeEvent.Publish;
    }
  }
  public bool ShowClosingProgress
  {
    get {
      if (this.initCount < 1) {
        IntrinsicFunctions.FailInit();
      }
      FSharpOption<bool> option = showClosingProgress;
      // No value means the default is true, so progress shows unless a caller explicitly supplies
      // false.
      if (option is null) {
        return true;
      }
      return option.Value;
    }
  }
  /// <summary>
  /// Call when the notification is shown on the window.
  /// </summary>
  public void SetShown()
  {
    if (this.initCount < 1) {
      IntrinsicFunctions.FailInit();
    }
    // MarkShown runs through UIThread.Safe with a null second argument instead of being called
    // directly.
    UIThread.Safe<Unit>(FuncConvert.FromAction(this.MarkShown), null);
  }
  public void Tick()
  {
    NotificationViewModel __ = this;
    if (this.initCount < 1) {
      IntrinsicFunctions.FailInit();
    }
    // Both properties are computed from the clock and have no backing field, so nothing else
    // raises their change notifications. A caller must invoke Tick repeatedly for bound progress
    // to move.
    __.OnPropertiesChanged([ "FractionCompleted", "FractionRemaining" ]);
  }
}
[Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class NotificationCollectionViewModel: ViewModel
{
  internal ObservableCollection<NotificationViewModel> items;
  internal ReadOnlyObservableCollection<NotificationViewModel> itemsReadOnly;
  internal NotificationViewModel current;
  public void CloseWithTag(object tag)
  {
    // The tag is captured in a closure so the removal runs through UIThread.Safe rather than on
    // the calling thread.
    UIThread.Safe<Unit>(FuncConvert.FromAction(() => this.CloseNotificationsWithTag(tag)), null);
  }
  public NotificationViewModel Notify(NotificationViewModel notification)
  {
    // The notification is added inside UIThread.Safe, and whatever AddNotification returns is
    // passed back to the caller.
    return UIThread.Safe<NotificationViewModel>(FuncConvert.FromFunc(() => this.AddNotification(notification)), null);
  }
  public NotificationViewModel NotifySuccess(string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi, [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag)
  {
    NotificationCollectionViewModel __ = this;
    // closeAfter goes to the constructor because CloseAfter has no setter; the second constructor
    // argument is null.
    NotificationViewModel notificationViewModel = new NotificationViewModel(closeAfter, null);
    notificationViewModel.Status = NotificationStatus.Success;
    notificationViewModel.Title = title;
    notificationViewModel.Message = message is null ? null : message.Value;
    notificationViewModel.MessageUI = messageUi is null ? null : messageUi.Value;
    // Defaults when the option is absent: a mouse press does not close the notification, and the
    // window is focused.
    notificationViewModel.MouseDownCloses = mouseDownCloses is null ? false : mouseDownCloses.Value;
    notificationViewModel.FocusWindow = focusWindow is null ? true : focusWindow.Value;
    notificationViewModel.Tag = tag is null ? null : tag.Value;
    // Every Notify* helper differs only in the Status it sets before this hand-off to Notify.
    return __.Notify(notificationViewModel);
  }
  public NotificationViewModel NotifyTip(string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi, [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag)
  {
    NotificationCollectionViewModel __ = this;
    NotificationViewModel notificationViewModel = new NotificationViewModel(closeAfter, null);
    // Same construction as NotifySuccess, with Status set to Tip.
    notificationViewModel.Status = NotificationStatus.Tip;
    notificationViewModel.Title = title;
    notificationViewModel.Message = message is null ? null : message.Value;
    notificationViewModel.MessageUI = messageUi is null ? null : messageUi.Value;
    notificationViewModel.MouseDownCloses = mouseDownCloses is null ? false : mouseDownCloses.Value;
    notificationViewModel.FocusWindow = focusWindow is null ? true : focusWindow.Value;
    notificationViewModel.Tag = tag is null ? null : tag.Value;
    return __.Notify(notificationViewModel);
  }
  public NotificationViewModel NotifyInformation(string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi, [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag)
  {
    NotificationCollectionViewModel __ = this;
    NotificationViewModel notificationViewModel = new NotificationViewModel(closeAfter, null);
    // NotifyShortInfo and NotifyCopiedToClipboard both route through this helper.
    notificationViewModel.Status = NotificationStatus.Information;
    notificationViewModel.Title = title;
    notificationViewModel.Message = message is null ? null : message.Value;
    notificationViewModel.MessageUI = messageUi is null ? null : messageUi.Value;
    notificationViewModel.MouseDownCloses = mouseDownCloses is null ? false : mouseDownCloses.Value;
    notificationViewModel.FocusWindow = focusWindow is null ? true : focusWindow.Value;
    notificationViewModel.Tag = tag is null ? null : tag.Value;
    return __.Notify(notificationViewModel);
  }
  public NotificationViewModel NotifyWarning(string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi, [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag)
  {
    NotificationCollectionViewModel __ = this;
    NotificationViewModel notificationViewModel = new NotificationViewModel(closeAfter, null);
    // Same construction as NotifySuccess, with Status set to Warning.
    notificationViewModel.Status = NotificationStatus.Warning;
    notificationViewModel.Title = title;
    notificationViewModel.Message = message is null ? null : message.Value;
    notificationViewModel.MessageUI = messageUi is null ? null : messageUi.Value;
    notificationViewModel.MouseDownCloses = mouseDownCloses is null ? false : mouseDownCloses.Value;
    notificationViewModel.FocusWindow = focusWindow is null ? true : focusWindow.Value;
    notificationViewModel.Tag = tag is null ? null : tag.Value;
    return __.Notify(notificationViewModel);
  }
  public NotificationViewModel NotifyError(string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<UIElement> messageUi, [OptionalArgument] FSharpOption<bool> mouseDownCloses, [OptionalArgument] FSharpOption<TimeSpan> closeAfter, [OptionalArgument] FSharpOption<bool> focusWindow, [OptionalArgument] FSharpOption<object> tag)
  {
    NotificationCollectionViewModel __ = this;
    NotificationViewModel notificationViewModel = new NotificationViewModel(closeAfter, null);
    // Same construction as NotifySuccess, with Status set to Error.
    notificationViewModel.Status = NotificationStatus.Error;
    notificationViewModel.Title = title;
    notificationViewModel.Message = message is null ? null : message.Value;
    notificationViewModel.MessageUI = messageUi is null ? null : messageUi.Value;
    notificationViewModel.MouseDownCloses = mouseDownCloses is null ? false : mouseDownCloses.Value;
    notificationViewModel.FocusWindow = focusWindow is null ? true : focusWindow.Value;
    notificationViewModel.Tag = tag is null ? null : tag.Value;
    return __.Notify(notificationViewModel);
  }
  public NotificationViewModel NotifyShortInfo(string title, [OptionalArgument] FSharpOption<string> message, [OptionalArgument] FSharpOption<object> tag)
  {
    NotificationCollectionViewModel result = this;
    string title2 = title;
    FSharpOption<string> message2 = message;
    FSharpOption<UIElement> messageUi = null;
    FSharpOption<bool> mouseDownCloses = FSharpOption<bool>.Some(true);
    // Fixed options for a brief message: it closes after 2 seconds, a mouse press closes it, and
    // it does not focus the window.
    FSharpOption<TimeSpan> closeAfter = FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2));
    FSharpOption<bool> focusWindow = FSharpOption<bool>.Some(false);
    object tagValue = tag is null ? null : tag.Value;
    // The tag is always wrapped in Some, even when absent. NotifyInformation then unwraps it, so
    // Tag ends up null either way.
    return result.NotifyInformation(title2, message2, messageUi, mouseDownCloses, closeAfter, focusWindow, FSharpOption<object>.Some(tagValue));
  }
  public NotificationViewModel NotifyCopiedToClipboard([OptionalArgument] FSharpOption<string> title, [OptionalArgument] FSharpOption<object> tag)
  {
    NotificationCollectionViewModel result = this;
    FSharpOption<string> obj = title;
    string x;
    if (obj is null) {
      // Used only when no title option is given; a given title replaces it even if it is empty.
      x = "Copied to clipboard";
    }
    else {
      x = obj.Value;
    }
    // No message text or message UI is set, so only the title is shown; the timing options match
    // NotifyShortInfo.
    FSharpOption<string> message = null;
    FSharpOption<UIElement> messageUi = null;
    FSharpOption<bool> mouseDownCloses = FSharpOption<bool>.Some(true);
    FSharpOption<TimeSpan> closeAfter = FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2));
    FSharpOption<bool> focusWindow = FSharpOption<bool>.Some(false);
    object tagValue = tag is null ? null : tag.Value;
    return result.NotifyInformation(x, message, messageUi, mouseDownCloses, closeAfter, focusWindow, FSharpOption<object>.Some(tagValue));
  }
}
}
}
}
