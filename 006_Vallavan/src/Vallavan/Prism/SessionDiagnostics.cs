using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.Win32;
using Serilog;
using Vallavan.Basis;

namespace Vallavan.Prism;

/// <summary>
/// Session diagnostics. Subscribes once to <c>Microsoft.Win32.SystemEvents.SessionSwitch</c>,
/// records every event into a bounded ring buffer, and logs one structured line per event.
/// <c>recentSnapshot</c> exposes the recorded data.
/// </summary>
[RequireQualifiedAccess]
public static class SessionDiagnostics
{
  /// <summary>
  /// The ring keeps at most 32 switches; older entries are overwritten, so counts for long
  /// lookbacks stop growing at 32.
  /// </summary>
  internal const int RingCapacity = 32;

  internal const int SM_REMOTESESSION = 0x1000;

  /// <summary><c>GetSystemMetrics(SM_REMOTESESSION)</c> is queried on demand rather than
  /// captured once.</summary>
  [DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
  internal static extern int GetSystemMetrics(int nIndex);

  /// <summary>1 once <c>subscribe</c> has been called; the handler is registered
  /// exactly once per process.</summary>
  internal static int subscribed = 0;

  /// <summary>Serialises access to <c>ring</c>, <c>ringNext</c> and <c>ringCount</c>.</summary>
  internal static readonly Lock gate = new Lock();

  /// <summary>Bounded ring buffer of (UTC timestamp, reason) tuples.</summary>
  internal static readonly Tuple<DateTimeOffset, SessionSwitchReason>[] ring =
    new Tuple<DateTimeOffset, SessionSwitchReason>[RingCapacity];

  internal static int ringNext = 0;

  internal static int ringCount = 0;

  /// <summary>True iff <c>GetSystemMetrics(SM_REMOTESESSION)</c> returns non-zero, i.e. the
  /// application is running inside a Remote Desktop session at this moment.</summary>
  public static bool isRemoteSession()
  {
    // The P/Invoke can throw, for example where user32.dll cannot be loaded, so any failure is
    // reported as not remote.
    try
    {
      return GetSystemMetrics(SM_REMOTESESSION) != 0;
    }
    catch (Exception)
    {
      // Do not let a failing query block the diagnostics path.
      return false;
    }
  }

  internal static void @record(SessionSwitchReason reason)
  {
    using (gate.EnterScope())
    {
      // Writing then advancing means ringNext always names the oldest slot once the ring is full;
      // with 32 slots the 33rd record lands in slot 0.
      int slot = ringNext;
      ring[slot] = Tuple.Create(DateTimeOffset.UtcNow, reason);
      ringNext = (ringNext + 1) % RingCapacity;

      // ringCount saturates at RingCapacity so snapshots read only slots that have been written.
      if (ringCount < RingCapacity)
      {
        ringCount = ringCount + 1;
      }
    }
  }

  /// <summary>Number of switches within <paramref name="lookback"/>, whether the session is
  /// remote now, and the timestamp and reason of the latest recorded switch.</summary>
  public static Tuple<int, bool, FSharpValueOption<DateTimeOffset>, FSharpValueOption<SessionSwitchReason>> recentSnapshot(TimeSpan lookback)
  {
    // The cutoff is taken before the lock, so time spent waiting for it does not move the window.
    DateTimeOffset cutoff = DateTimeOffset.UtcNow - lookback;

    using (gate.EnterScope())
    {
      int count = 0;
      FSharpValueOption<SessionSwitchReason> latestReason = FSharpValueOption<SessionSwitchReason>.ValueNone;
      FSharpValueOption<DateTimeOffset> latestTs = FSharpValueOption<DateTimeOffset>.ValueNone;

      // Slots are not in time order after wrap-around, so the latest entry is found by comparing
      // timestamps rather than by position.
      for (int i = 0; i < ringCount; i++)
      {
        (DateTimeOffset ts, SessionSwitchReason reason) = ring[i];

        if (ts >= cutoff)
        {
          count = count + 1;

          if (latestTs.IsNone || ts > latestTs.Value)
          {
            latestReason = FSharpValueOption<SessionSwitchReason>.NewValueSome(reason);
            latestTs = FSharpValueOption<DateTimeOffset>.NewValueSome(ts);
          }
        }
      }

      // isRemoteSession is queried live, under the lock, so the remote flag reflects the moment of
      // the snapshot.
      return Tuple.Create(count, isRemoteSession(), latestTs, latestReason);
    }
  }

  /// <summary>Wires <c>Microsoft.Win32.SystemEvents.SessionSwitch</c> into the given
  /// Serilog logger. Idempotent: only the first call takes effect.</summary>
  public static void subscribe(ILogger logger)
  {
    // CompareExchange lets only the first caller, even under concurrent calls, attach the handler;
    // a failed attempt still leaves the flag set, so later calls never retry.
    if (Interlocked.CompareExchange(ref subscribed, 1, 0) == 0)
    {
      try
      {
        ILogger log = logger.ForContext("Component", "SessionDiagnostics");

        log.Information(
          "SessionDiagnostics subscribed; remote session at startup: {Remote}",
          isRemoteSession());

        SystemEvents.SessionSwitch += (sender, args) =>
        {
          // Exceptions are swallowed so a failing record or log call never escapes into the
          // SystemEvents dispatch.
          try
          {
            @record(args.Reason);
            log.Debug("SessionSwitch {Reason}", args.Reason);
          }
          catch (Exception)
          {
          }
        };
      }
      catch (Exception ex)
      {
        // The original logger is used because the failure may have occurred before the contextual
        // logger existed.
        logger.Try_Error(ex, "SessionDiagnostics: failed to subscribe to SystemEvents.SessionSwitch");
      }
    }
  }
}
