using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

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
}

/// <summary>
/// The invisible element that stands for one drawn line in the automation tree: its content is the
/// line's item, so automation reads and clicks the line through it.
/// </summary>
public class AutomationLineStandIn : ContentPresenter
{
    protected override AutomationPeer OnCreateAutomationPeer() => new FrameworkElementAutomationPeer(this);
}
