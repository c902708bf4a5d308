/*
 * Flashes a node card's back-edge rows that match a given source and optional name, and turns
 * left-button presses on the card into selection toggles. BackEdgeHighlightHandler lowercases its
 * inputs into keys and paints every row that IsFieldMatch accepts with rowFlashBrush. When at
 * least one row is painted, it starts a 900 ms DispatcherTimer whose first Tick runs ClearRowFlash
 * with the same keys, which stops the timer and clears those rows. The subscribe, unsubscribe and
 * handler-factory classes wrap DispatcherTimer.Tick and Border.PreviewMouseLeftButtonDown as F#
 * events. CardMouseDown consumes presses that did not start on a clickable control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph
{
  public static partial class NodeCardFactory
  {
    internal sealed partial class BackEdgeHighlightHandler : FSharpFunc<Tuple<string, FSharpOption<string>>, Unit>
    {
      /// <summary>
      /// Pulses the card on every call, whether or not any row matched; returns null as the Unit
      /// value.
      /// </summary>
      public override Unit Invoke(Tuple<string, FSharpOption<string>> tupledArg)
      {
        string source = tupledArg.Item1;
        FSharpOption<string> name = tupledArg.Item2;
        // A missing or empty name becomes None (null) rather than Some of an empty string; for
        // example, Some "OrderId" becomes Some "orderid".
        FSharpOption<string> nameKey =
          name != null && !string.IsNullOrEmpty(name.Value)
            ? FSharpOption<string>.Some(name.Value.ToLowerInvariant())
            : null;
        // A null source becomes an empty key, so IsFieldMatch never gets a null source from here.
        string srcKey = source == null ? "" : source.ToLowerInvariant();
        // Records whether any row matched, so a timer is only created when there is a highlight to
        // clear.
        bool flashed = false;
        // With no rows, or when data.IsCollapsed is set, nothing is flashed, but the pulse below still
        // runs.
        if (backEdgeRows.Count > 0 && !data.IsCollapsed)
        {
          foreach (Tuple<Panel, string, string> row in backEdgeRows)
          {
            Panel panel = row.Item1;
            string rowName = row.Item2;
            string rowSource = row.Item3;
            if (IsFieldMatch(nameKey, srcKey, rowName, rowSource))
            {
              panel.Background = rowFlashBrush;
              flashed = true;
            }
          }

          if (flashed)
          {
            // Each call that flashes rows gets its own timer, so overlapping highlights clear on
            // separate schedules.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(900.0);
            // CreateEvent turns the Tick add and remove closures into an F# event, and
            // AddToObservable attaches ClearRowFlash to it. ClearRowFlash is given the keys
            // computed above so it tests the rows with the same keys used for the flash.
            CommonExtensions.AddToObservable<EventArgs>(
              RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                new TimerTickSubscribe(timer),
                new TimerTickUnsubscribe(timer),
                TimerTickHandlerFactory.Instance),
              new ClearRowFlash(backEdgeRows, nameKey, srcKey, timer));
            // Started only after the handler is attached, so the first Tick reaches ClearRowFlash.
            timer.Start();
          }
        }

        PulseCard(root, pulseEffect, null);
        return null;
      }
    }

    /// <summary>
    /// Add half of the Tick event passed to CreateEvent; TimerTickUnsubscribe is the matching
    /// remove half for the same timer.
    /// </summary>
    internal sealed class TimerTickSubscribe : FSharpFunc<EventHandler, Unit>
    {
      public DispatcherTimer timer;

      internal TimerTickSubscribe(DispatcherTimer timer)
      {
        this.timer = timer;
      }

      public override Unit Invoke(EventHandler eventDelegate)
      {
        timer.Tick += eventDelegate;
        return null;
      }
    }

    internal sealed class TimerTickUnsubscribe : FSharpFunc<EventHandler, Unit>
    {
      public DispatcherTimer timer;

      internal TimerTickUnsubscribe(DispatcherTimer timer)
      {
        this.timer = timer;
      }

      public override Unit Invoke(EventHandler eventDelegate)
      {
        timer.Tick -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a curried F# callback to the (sender, EventArgs) delegate shape; InvokeFast applies
    /// both arguments in one call.
    /// </summary>
    internal sealed class TimerTickHandler
    {
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public TimerTickHandler(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, EventArgs e)
      {
        FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
      }
    }

    /// <summary>
    /// Wraps each callback in a new TimerTickHandler and returns its Invoke as an EventHandler. The
    /// factory holds no state, so the single Instance is shared.
    /// </summary>
    internal sealed class TimerTickHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
    {
      internal TimerTickHandlerFactory()
      {
      }

      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
      {
        return new EventHandler(new TimerTickHandler(callback).Invoke);
      }

      internal static readonly TimerTickHandlerFactory Instance = new TimerTickHandlerFactory();
    }

    /// <summary>
    /// Tick handler that undoes one flash. It keeps the row list, the keys and the timer from the
    /// call that started it.
    /// </summary>
    internal sealed class ClearRowFlash : FSharpFunc<EventArgs, Unit>
    {
      public List<Tuple<Panel, string, string>> backEdgeRows;

      public FSharpOption<string> nameKey;

      public string srcKey;

      public DispatcherTimer timer;

      internal ClearRowFlash(List<Tuple<Panel, string, string>> backEdgeRows, FSharpOption<string> nameKey, string srcKey, DispatcherTimer timer)
      {
        this.backEdgeRows = backEdgeRows;
        this.nameKey = nameKey;
        this.srcKey = srcKey;
        this.timer = timer;
      }

      public override Unit Invoke(EventArgs _arg10)
      {
        // Stopping first makes the clear happen once; otherwise the timer would tick again every
        // 900 ms.
        timer.Stop();
        foreach (Tuple<Panel, string, string> row in backEdgeRows)
        {
          Panel panel = row.Item1;
          string rowName = row.Item2;
          string rowSource = row.Item3;
          if (IsFieldMatch(nameKey, srcKey, rowName, rowSource))
          {
            // ClearValue removes the local brush, so the background goes back to whatever value
            // applied before the flash instead of being replaced by a new fixed brush.
            panel.ClearValue(Panel.BackgroundProperty);
          }
        }

        return null;
      }
    }

    /// <summary>
    /// Add half of the Border's tunnelling PreviewMouseLeftButtonDown event, so the handler sees
    /// presses before the elements inside the card.
    /// </summary>
    internal sealed class RootMouseDownSubscribe : FSharpFunc<MouseButtonEventHandler, Unit>
    {
      public Border root;

      internal RootMouseDownSubscribe(Border root)
      {
        this.root = root;
      }

      public override Unit Invoke(MouseButtonEventHandler eventDelegate)
      {
        root.PreviewMouseLeftButtonDown += eventDelegate;
        return null;
      }
    }

    internal sealed class RootMouseDownUnsubscribe : FSharpFunc<MouseButtonEventHandler, Unit>
    {
      public Border root;

      internal RootMouseDownUnsubscribe(Border root)
      {
        this.root = root;
      }

      public override Unit Invoke(MouseButtonEventHandler eventDelegate)
      {
        root.PreviewMouseLeftButtonDown -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Same adapter as TimerTickHandler, for MouseButtonEventArgs.
    /// </summary>
    internal sealed class MouseDownHandler
    {
      public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;

      public MouseDownHandler(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, MouseButtonEventArgs e)
      {
        FSharpFunc<object, MouseButtonEventArgs>.InvokeFast<Unit>(callback, sender, e);
      }
    }

    /// <summary>
    /// Builds a MouseButtonEventHandler per callback; the single Instance is shared because the
    /// factory holds no state.
    /// </summary>
    internal sealed class MouseDownHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>
    {
      internal MouseDownHandlerFactory()
      {
      }

      public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
      {
        return new MouseButtonEventHandler(new MouseDownHandler(callback).Invoke);
      }

      internal static readonly MouseDownHandlerFactory Instance = new MouseDownHandlerFactory();
    }

    /// <summary>
    /// Decides whether a left-button press on the card selects it or goes to the control under the
    /// pointer.
    /// </summary>
    internal sealed class CardMouseDown : FSharpFunc<MouseButtonEventArgs, Unit>
    {
      public NodeCardData data;

      internal CardMouseDown(NodeCardData data)
      {
        this.data = data;
      }

      public override Unit Invoke(MouseButtonEventArgs e)
      {
        DependencyObject source = e.OriginalSource as DependencyObject;
        // When IsClickableControl accepts the original source, the event is left unhandled so that element can
        // use it.
        if (source != null && IsClickableControl(source))
        {
          return null;
        }

        // Marking the press handled stops the rest of its route from acting on it.
        e.Handled = true;
        FSharpFunc<bool, Unit> func = data.ToggleSelection;
        // The Shift state is read at click time and passed on to data.ToggleSelection.
        return func.Invoke(Keyboard.Modifiers.HasFlag(ModifierKeys.Shift));
      }
    }
  }
}
