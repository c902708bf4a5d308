using System;

namespace Prism.UI;

/// <summary>
/// The clipboard hooks, which the host supplies; while one is unset, copying or
/// pasting through it does nothing.
/// </summary>
public static class UiClipboard
{
    /// <summary>
    /// Returns null or empty when there is nothing to paste; paste then does nothing.
    /// </summary>
    public static Func<string?>? Get { get; set; }

    public static Action<string>? Set { get; set; }
}
