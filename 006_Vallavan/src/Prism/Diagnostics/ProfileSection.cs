using System.Runtime.CompilerServices;

namespace Prism.Diagnostics;

/// <summary>
/// Sections of the hosted UI's tick that frame profiling attributes wall-clock time to.
/// </summary>
public enum ProfileSection
{
    UiTick,
    UiStyles,
    UiLayout,
    UiPaint,
    /// <summary>
    /// The number of real sections, usable as an array length. It must stay last.
    /// </summary>
    Count,
}
