using System.Reflection;
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace Basis.Core;

/// <summary>
/// Reads the behaviors-library triggers attached to an element without attaching a new, empty
/// collection (which Interaction.GetTriggers does on first read).
/// </summary>
public static class TriggersEx
{
    static readonly DependencyProperty triggersProperty =
        typeof(Interaction).GetField("TriggersProperty", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as DependencyProperty;

    /// <summary>The element's triggers, or null when none were ever attached.</summary>
    public static Microsoft.Xaml.Behaviors.TriggerCollection GetTriggers(DependencyObject element)
    {
        if (triggersProperty == null)
            return Interaction.GetTriggers(element);
        return element.ReadLocalValue(triggersProperty) as Microsoft.Xaml.Behaviors.TriggerCollection;
    }
}
