using Vallavan.Graph;

namespace Vallavan.Prism
{
    /// <summary>
    /// The label groups the search matrix (SearchMatrix.tryFeature and its chain) dispatches on:
    /// the subscribers to a table's database trigger events, and those to a page's (its controls')
    /// trigger events.
    /// </summary>
    public static class DispatchActivePatterns
    {
        /// <summary>A database trigger event: a table trigger event or a subscriber to one.</summary>
        public static bool IsDatabaseTriggerEvent(NodeLabel label) =>
            label is NodeLabel.TableTriggerEvtSubr or NodeLabel.TriggerEvent;

        /// <summary>A page trigger event: a subscriber to a page control's trigger, or the trigger's method.</summary>
        public static bool IsPageTriggerEvent(NodeLabel label) =>
            label is NodeLabel.ControlTriggerEvtSubr or NodeLabel.ControlTriggerMethod;
    }

    /// <summary>The page element label group: page controls (parts, user controls, system parts); user actions are IsUserAction.</summary>
    public static class NodeLabelActivePatterns
    {
        /// <summary>A page control.</summary>
        public static bool IsPageControl(NodeLabel label) =>
            label is NodeLabel.PagePartControl or NodeLabel.PageUserControl or NodeLabel.SystemPartControl or NodeLabel.Controls;
    }
}
