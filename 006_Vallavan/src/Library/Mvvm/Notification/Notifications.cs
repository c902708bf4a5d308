// The WPF app's own library: the pieces of NotificationViewModel and
// NotificationCollectionViewModel that their file (src/Vallavan/NotificationViewModel.cs) leaves
// out: making a notice, marking it shown (and closing a timed one when due), and adding, listing and
// closing notices.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Notification
{
    public sealed partial class NotificationViewModel
    {
        /// <summary>
        /// A notice numbered in the order notices are made. Closing it, by CloseCommand or Close,
        /// records when and raises Closed, once.
        /// </summary>
        public NotificationViewModel(FSharpOption<TimeSpan> closeAfter, FSharpOption<bool> showClosingProgress)
        {
            this.closeAfter = closeAfter;
            this.showClosingProgress = showClosingProgress;
            this.messageId = Interlocked.Increment(ref instanceCounter);
            this.createdAt = DateTimeOffset.Now;
            this.closeEvent = new FSharpEvent<Unit>();
            this.closeCommand = FuncCommand.New(FuncConvert.FromAction<object>(_ =>
            {
                if (this.closedAt is null)
                {
                    this.ClosedAt = DateTimeOffset.Now;
                    this.closeEvent.Trigger(null);
                }
            }));
            this.initCount = 1;
        }

        /// <summary>
        /// Records the first time the notice was shown; the closing progress counts from it. A notice
        /// with CloseAfter closes once that time has passed since (a timer on the UI thread, stopped
        /// when the notice is closed, by it or before).
        /// </summary>
        internal void MarkShown()
        {
            if (this.shownAt is null)
            {
                this.shownAt = DateTimeOffset.Now;
                this.OnPropertiesChanged("ShownAt", "FractionCompleted", "FractionRemaining");
                if (this.closeAfter is not null)
                {
                    var stop = new CancellationTokenSource();
                    var tick = new Internal.Notification.ClosingTick(this, stop);
                    var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
                    timer.Tick += (_, _) =>
                    {
                        if (this.FractionCompleted >= 1)
                            new Internal.Notification.CloseIfOpen(this).Invoke(null);
                        tick.Invoke(null);
                    };
                    stop.Token.Register(timer.Stop);
                    timer.Start();
                }
            }
        }
    }

    public sealed partial class NotificationCollectionViewModel
    {
        public NotificationCollectionViewModel()
        {
            this.items = new ObservableCollection<NotificationViewModel>();
            this.itemsReadOnly = new ReadOnlyObservableCollection<NotificationViewModel>(this.items);
        }

        /// <summary>The notices not closed yet, oldest first.</summary>
        public ReadOnlyObservableCollection<NotificationViewModel> Items => this.itemsReadOnly;

        /// <summary>The notice added last that is still open, or null.</summary>
        public NotificationViewModel Current => this.current;

        /// <summary>Lists the notice until it closes, and makes it the current one.</summary>
        internal NotificationViewModel AddNotification(NotificationViewModel notification)
        {
            this.items.Add(notification);
            notification.Closed.AddHandler((_, _) => this.removeNotification(notification));
            this.Set(ref this.current, notification, nameof(this.Current));
            return notification;
        }

        /// <summary>Runs where the notice was closed: on the UI thread, as its close command does.</summary>
        internal void removeNotification(NotificationViewModel notification)
        {
            this.items.Remove(notification);
            if (ReferenceEquals(this.current, notification))
                this.Set(ref this.current, this.items.LastOrDefault(), nameof(this.Current));
        }

        /// <summary>Closes every open notice whose tag equals the given one.</summary>
        internal void CloseNotificationsWithTag(object tag)
        {
            foreach (var notification in this.items.Where(n => Equals(n.Tag, tag)).ToArray())
                notification.Close();
        }
    }
}
