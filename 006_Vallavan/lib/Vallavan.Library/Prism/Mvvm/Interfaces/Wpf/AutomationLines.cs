using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

namespace Vallavan.Prism.Mvvm.Interfaces;

/// <summary>
/// An element that draws its lines itself and, for UI automation, can make one invisible stand-in
/// element per line on demand.
/// </summary>
public interface IAutomationLines
{
    /// <summary>Makes the stand-ins, once.</summary>
    void RealizeAutomationLines();

    /// <summary>The stand-in of the selected line; null when none is selected or realised.</summary>
    FrameworkElement SelectedLineElement { get; }

    /// <summary>The stand-ins made so far (the element's visual children that stand for lines), in line order.</summary>
    IEnumerable<FrameworkElement> LineElements => this is Visual visual
        ? Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(visual)).Select(i => VisualTreeHelper.GetChild(visual, i)).OfType<AutomationLineStandIn>()
        : Enumerable.Empty<FrameworkElement>();
}

/// <summary>
/// The invisible element that stands for one drawn line in the automation tree: its content is the
/// line's item, so automation reads and clicks the line through it.
/// </summary>
public class AutomationLineStandIn : ContentPresenter
{
    protected override AutomationPeer OnCreateAutomationPeer() => new FrameworkElementAutomationPeer(this);
}
