/*
 * Computes structural hashes and equality for NotificationRequest values, and defines small F#
 * function objects that drive a NotificationViewModel through closing. RequestHashCode and both
 * equality methods cover the same nine fields, so equality and hashing stay in step. The
 * comparer-taking pair serves callers that supply their own comparer, while RequestEquals uses
 * F#'s default generic equality and returns false for a null argument. The static constructor sets
 * two NotificationViewModel statics and then creates the shared notificationRequest builder. The
 * closing classes stamp ClosedAt and raise the close event, tick progress and cancel a token once
 * closed, or run CloseCommand only for a still-open notification.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows;
using Microsoft.FSharp.Core;
using System.Reactive.Subjects;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reactive.Concurrency;

namespace Vallavan.Prism.Internal;

internal static class Notification
{
    /// <summary>
    /// The one builder shared by all callers, created by the static constructor after the
    /// NotificationViewModel counters are set.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly NotificationRequestBuilder notificationRequest;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int initializationState;
    /// <summary>
    /// Folds nine field hashes into one int, dismissTag first. Each step computes C + h + (num
    /// &lt;&lt; 6) + (num &gt;&gt; 2) with the same constant C, which mixes the running value into
    /// the next field's hash. Example: if num were 4 and the next field hashed to 5, the step gives
    /// C + 5 + 256 + 1 = C + 262. The sums wrap on overflow unless the build turns on checked
    /// arithmetic.
    /// </summary>
    internal static int RequestHashCode(IEqualityComparer comp, NotificationRequest @this, Unit unitVar)
    {
        int num = 0;
        // num starts at 0 and both shifts of 0 are 0, so this first step is just the constant plus
        // the hash of dismissTag.
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.dismissTag) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.tag) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.focusWindow) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.closeAfter) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.mouseDownCloses) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.status) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.messageUi) + ((num << 6) + (num >> 2)));
        int num2 = -1640531527;
        // The two strings skip comp and use their own GetHashCode, with null counting as 0. This
        // agrees with string.Equals in the equality methods, which treats two null strings as
        // equal.
        string text = @this.message;
        int num3;
        if (text != null)
            num3 = ((object)text).GetHashCode();
        else
            num3 = 0;
        num = num2 + (num3 + ((num << 6) + (num >> 2)));
        int num4 = -1640531527;
        text = @this.title;
        int num5;
        if (text != null)
            num5 = ((object)text).GetHashCode();
        else
            num5 = 0;
        // title is folded in last, while equality tests it first. Order matters only within each
        // method: moving a field in the hash changes every stored hash value, not which requests
        // are equal.
        return num4 + (num5 + ((num << 6) + (num >> 2)));
    }

    /// <summary>
    /// Structural equality under a supplied comparer. The strings title and message are tested first,
    /// then messageUi through dismissTag, and the first mismatch returns false. obj is not checked for null
    /// here, so callers must pass a non-null request.
    /// </summary>
    internal static bool RequestEqualsWithComparer(NotificationRequest @this, NotificationRequest obj, IEqualityComparer comp, Unit unitVar)
    {
        // Static string.Equals is ordinal and case-sensitive, so "Saved" and "saved" titles make
        // two requests unequal.
        if (string.Equals(@this.title, obj.title))
        {
            if (string.Equals(@this.message, obj.message))
            {
                // Every remaining field goes through comp, the same comparer RequestHashCode
                // receives, which keeps hash and equality consistent under one comparer.
                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.messageUi, obj.messageUi))
                {
                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.status, obj.status))
                    {
                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.mouseDownCloses, obj.mouseDownCloses))
                        {
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.closeAfter, obj.closeAfter))
                            {
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.focusWindow, obj.focusWindow))
                                {
                                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.tag, obj.tag))
                                    {
                                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.dismissTag, obj.dismissTag);
                                    }

                                    return false;
                                }

                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }

            return false;
        }

        return false;
    }

    internal static bool RequestEquals(NotificationRequest @this, NotificationRequest obj, Unit unitVar)
    {
        if (obj != null)
        {
            if (string.Equals(@this.title, obj.title))
            {
                if (string.Equals(@this.message, obj.message))
                {
                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.messageUi, obj.messageUi))
                    {
                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.status, obj.status))
                        {
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.mouseDownCloses, obj.mouseDownCloses))
                            {
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.closeAfter, obj.closeAfter))
                                {
                                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.focusWindow, obj.focusWindow))
                                    {
                                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.tag, obj.tag))
                                        {
                                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.dismissTag, obj.dismissTag);
                                        }

                                        return false;
                                    }

                                    return false;
                                }

                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Runs once, before any static member of Notification is first used. It sets
    /// NotificationViewModel.instanceCounter to 0 and staticInitCount to 3, and only then creates
    /// the shared builder.
    /// </summary>
    static Notification()
    {
        NotificationViewModel.instanceCounter = 0;
        NotificationViewModel.staticInitCount = 3;
        notificationRequest = new NotificationRequestBuilder();
    }

    /// <summary>
    /// Ignores its argument. It records the close time and then fires closeEvent with a null
    /// argument, so subscribers already see ClosedAt set when the event arrives.
    /// </summary>
    [Serializable]
    internal sealed class CloseHandler : FSharpFunc<object, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public NotificationViewModel @this;

        public FSharpRef<NotificationViewModel> self;

        public override Unit Invoke(object _arg1)
        {
            // The timestamp is written through the reference cell self, passed through CheckThis,
            // while the event is raised on the separate @this field. Both must be set before
            // Invoke runs.
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis(self.contents).ClosedAt = DateTimeOffset.Now;
            this.@this.closeEvent.Trigger(null);
            return null;
        }
    }

    /// <summary>
    /// One step of a repeating closing routine: it advances the closing progress when that is
    /// enabled, then cancels cts once the notification reports IsClosed.
    /// </summary>
    [Serializable]
    internal sealed class ClosingTick : FSharpFunc<Unit, Unit>
    {
        public NotificationViewModel notification;

        public CancellationTokenSource cts;

        [DebuggerNonUserCode]
        internal ClosingTick(NotificationViewModel notification, CancellationTokenSource cts)
        {
            this.notification = notification;
            this.cts = cts;
        }

        public override Unit Invoke(Unit _arg2)
        {
            // Tick runs before the IsClosed test, so the call that first finds the notification
            // closed still ticks once if ShowClosingProgress is true.
            if (notification.ShowClosingProgress)
            {
                notification.Tick();
            }

            if (notification.IsClosed)
            {
                // Later calls after closing call Cancel again, which has no further effect on an
                // already cancelled CancellationTokenSource.
                cts.Cancel();
                return null;
            }

            return null;
        }
    }

    /// <summary>
    /// Closes the notification by running its CloseCommand with a null parameter. It does nothing
    /// when IsClosed is already true, so a notification closed another way is not closed again.
    /// </summary>
    [Serializable]
    internal sealed class CloseIfOpen : FSharpFunc<Unit, Unit>
    {
        public NotificationViewModel notification;

        [DebuggerNonUserCode]
        internal CloseIfOpen(NotificationViewModel notification)
        {
            this.notification = notification;
        }

        public override Unit Invoke(Unit _arg3)
        {
            if (notification.IsClosed)
            {
            }
            else
            {
                notification.CloseCommand.Execute(null);
                return null;
            }

            return null;
        }
    }

    /// <summary>
    /// Performs the same IsClosed check and CloseCommand call as CloseIfOpen, but as a separate
    /// class, so a change to one does not carry over to the other.
    /// </summary>
    [Serializable]
    internal sealed class CloseIfStillOpen : FSharpFunc<Unit, Unit>
    {
        public NotificationViewModel notification;

        [DebuggerNonUserCode]
        internal CloseIfStillOpen(NotificationViewModel notification)
        {
            this.notification = notification;
        }

        public override Unit Invoke(Unit _arg3)
        {
            if (notification.IsClosed)
            {
            }
            else
            {
                notification.CloseCommand.Execute(null);
                return null;
            }

            return null;
        }
    }
}
