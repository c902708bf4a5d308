using System;

namespace Prism.UI;

//* Which of a transition entry's longhands an entry actually set - 'transition-duration' alone
// gives a list with Transition.Default properties, and a later merge that sets only some of a
// full description's longhands keeps the rest of it
[Flags]
public enum TransitionFields : byte
{
  /// <summary>
  /// For example, setting only transition-duration gives Duration, which is 2. Every field not set
  /// takes Transition.Default.
  /// </summary>
  None = 0,
  Property = 1 << 0,
  Duration = 1 << 1,
  Delay = 1 << 2,
  TimingFunction = 1 << 3
}
