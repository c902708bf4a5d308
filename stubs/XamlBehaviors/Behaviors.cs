// Stand-in for Microsoft.Xaml.Behaviors (not served by any registry here): the event trigger the
// WPF app in 006_Vallavan looks for on its elements, with only the members the app calls.
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>A trigger attached to an element, fired by one of the element's events.</summary>
    public abstract class TriggerBase : DependencyObject
    {
    }

    /// <summary>A trigger fired by the routed or CLR event of its element that EventName names.</summary>
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register(nameof(EventName), typeof(string), typeof(EventTrigger), new PropertyMetadata("Loaded"));

        public EventTrigger() { }

        public EventTrigger(string eventName) { EventName = eventName; }

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }
    }

    /// <summary>The triggers attached to one element.</summary>
    public sealed class TriggerCollection : Collection<TriggerBase>
    {
    }

    /// <summary>Holds the triggers attached to elements.</summary>
    public static class Interaction
    {
        static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        /// <summary>The element's triggers; an element that has none gets an empty collection.</summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }
}
