using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Microsoft.Xaml.Behaviors;
using Mvvm = Vallavan.Prism.Mvvm;

namespace Vallavan.Prism;

// The closures WindowInteraction.ElementLookups.cs builds: tooltip search, tree walks, menu, graph and click
// lookups.
public static partial class WindowInteraction
{
    /// <summary>The tooltip in a visual tree, searched from a depth: findTooltipIn as an option.</summary>
    [Serializable]
    internal sealed class FindToolTip : OptimizedClosures.FSharpFunc<DependencyObject, int, FSharpOption<ToolTip>>
    {
        public override FSharpOption<ToolTip> Invoke(DependencyObject visual, int depth) =>
            findTooltipIn(visual, depth) is { } toolTip ? FSharpOption<ToolTip>.Some(toolTip) : null;

        internal static readonly FindToolTip Instance = new FindToolTip();
    }

    /// <summary>The tooltip search applied to a presentation source's root visual.</summary>
    [Serializable]
    internal sealed class FindToolTipInVisual : OptimizedClosures.FSharpFunc<Visual, int, FSharpOption<ToolTip>>
    {
        public FSharpFunc<DependencyObject, FSharpFunc<int, FSharpOption<ToolTip>>> findToolTip;

        internal FindToolTipInVisual(FSharpFunc<DependencyObject, FSharpFunc<int, FSharpOption<ToolTip>>> findToolTip) =>
            this.findToolTip = findToolTip;

        public override FSharpOption<ToolTip> Invoke(Visual visual, int depth) =>
            FSharpFunc<DependencyObject, int>.InvokeFast(this.findToolTip, visual, depth);
    }

    /// <summary>True for the entry of a tooltip this module opened (and so tracks).</summary>
    [Serializable]
    internal sealed class IsTracked : FSharpFunc<Tuple<ToolTip, SizeChangedEventHandler>, bool>
    {
        public ToolTip toolTip;

        internal IsTracked(ToolTip toolTip) => this.toolTip = toolTip;

        public override bool Invoke(Tuple<ToolTip, SizeChangedEventHandler> entry) => ReferenceEquals(entry.Item1, this.toolTip);
    }

    /// <summary>The visual and every visual descendant, each before its subtree.</summary>
    [Serializable]
    internal sealed class VisualsOfEnumerator : IEnumerable<DependencyObject>
    {
        public DependencyObject visual;

        internal VisualsOfEnumerator(DependencyObject visual, int pc, DependencyObject current) => this.visual = visual;

        public IEnumerator<DependencyObject> GetEnumerator() =>
            new[] { this.visual }.Concat(descendants(this.visual)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    /// <summary>True for a graph node whose label shows the target.</summary>
    [Serializable]
    internal sealed class IsNodeNamed : FSharpFunc<Tuple<Mvvm.PrismGraphControl, IViewerObject, FrameworkElement>, bool>
    {
        public string target;

        internal IsNodeNamed(string target) => this.target = target;

        public override bool Invoke(Tuple<Mvvm.PrismGraphControl, IViewerObject, FrameworkElement> node) =>
            new LabelContainsTarget(this.target).Invoke(node);
    }

    /// <summary>The node and its logical ancestors, nearest first.</summary>
    [Serializable]
    internal sealed class LogicalAncestorsEnumerator : IEnumerable<object>
    {
        public object node;

        internal LogicalAncestorsEnumerator(object node, object parent, object rest, int pc, object current) => this.node = node;

        public IEnumerator<object> GetEnumerator()
        {
            for (object current = this.node; current != null;)
            {
                yield return current;
                current = current is DependencyObject d ? LogicalTreeHelper.GetParent(d) : null;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    /// <summary>The menu item among a menu's items whose header reads as the path segment.</summary>
    [Serializable]
    internal sealed class MenuItemNamed : FSharpFunc<object, FSharpOption<MenuItem>>
    {
        public string segment;

        internal MenuItemNamed(string segment) => this.segment = segment;

        public override FSharpOption<MenuItem> Invoke(object item) =>
            item is MenuItem menuItem && string.Equals(headerText(menuItem), this.segment, StringComparison.Ordinal)
                ? FSharpOption<MenuItem>.Some(menuItem)
                : null;
    }

    /// <summary>True for the edge drawn from one node to the other.</summary>
    [Serializable]
    internal sealed class ArrowBetween : FSharpFunc<IViewerEdge, bool>
    {
        public IViewerObject from;
        public IViewerObject to;

        internal ArrowBetween(IViewerObject from, IViewerObject to)
        {
            this.from = from;
            this.to = to;
        }

        public override bool Invoke(IViewerEdge edge) =>
            ReferenceEquals(edge.Source, this.from) && ReferenceEquals(edge.Target, this.to);
    }

    /// <summary>The viewer object as an edge, when it is one.</summary>
    [Serializable]
    internal sealed class AsEdge : FSharpFunc<IViewerObject, FSharpOption<IViewerEdge>>
    {
        public override FSharpOption<IViewerEdge> Invoke(IViewerObject viewerObject) =>
            viewerObject is IViewerEdge edge ? FSharpOption<IViewerEdge>.Some(edge) : null;

        internal static readonly AsEdge Instance = new AsEdge();
    }

    /// <summary>The select action of an element that automation can select.</summary>
    [Serializable]
    internal sealed class SelectOfAncestor : FSharpFunc<DependencyObject, FSharpOption<FSharpFunc<Unit, Unit>>>
    {
        public override FSharpOption<FSharpFunc<Unit, Unit>> Invoke(DependencyObject candidate) =>
            candidate is UIElement element && UIElementAutomationPeer.CreatePeerForElement(element) is { } peer
                ? selectClickOf(peer, null)
                : null;

        internal static readonly SelectOfAncestor Instance = new SelectOfAncestor();
    }

    /// <summary>The invoke action of an element that automation can invoke.</summary>
    [Serializable]
    internal sealed class InvokeOfAncestor : FSharpFunc<DependencyObject, FSharpOption<FSharpFunc<Unit, Unit>>>
    {
        public override FSharpOption<FSharpFunc<Unit, Unit>> Invoke(DependencyObject candidate) =>
            candidate is UIElement element && UIElementAutomationPeer.CreatePeerForElement(element) is { } peer
                ? invokeClickOf(peer, null)
                : null;

        internal static readonly InvokeOfAncestor Instance = new InvokeOfAncestor();
    }

    /// <summary>True for a behaviour trigger that fires on a left mouse button press or release.</summary>
    [Serializable]
    internal sealed class IsMouseTrigger : FSharpFunc<Microsoft.Xaml.Behaviors.TriggerBase, bool>
    {
        static readonly string[] mouseEvents =
        {
            nameof(UIElement.MouseLeftButtonDown), nameof(UIElement.MouseLeftButtonUp),
            nameof(UIElement.PreviewMouseLeftButtonDown), nameof(UIElement.PreviewMouseLeftButtonUp),
            nameof(UIElement.MouseDown), nameof(UIElement.MouseUp),
        };

        public override bool Invoke(Microsoft.Xaml.Behaviors.TriggerBase trigger) =>
            trigger is Microsoft.Xaml.Behaviors.EventTrigger eventTrigger && mouseEvents.Contains(eventTrigger.EventName);

        internal static readonly IsMouseTrigger Instance = new IsMouseTrigger();
    }

    /// <summary>True for an element whose behaviour triggers listen to the mouse.</summary>
    [Serializable]
    internal sealed class Listens : FSharpFunc<DependencyObject, bool>
    {
        public override bool Invoke(DependencyObject candidate) => hasMouseHandler(candidate);

        internal static readonly Listens Instance = new Listens();
    }

    /// <summary>The candidate itself when it listens.</summary>
    [Serializable]
    internal sealed class ListeningAncestor : FSharpFunc<DependencyObject, FSharpOption<DependencyObject>>
    {
        public FSharpFunc<DependencyObject, bool> listens;

        internal ListeningAncestor(FSharpFunc<DependencyObject, bool> listens) => this.listens = listens;

        public override FSharpOption<DependencyObject> Invoke(DependencyObject candidate) =>
            this.listens.Invoke(candidate) ? FSharpOption<DependencyObject>.Some(candidate) : null;
    }

    /// <summary>A left click on the element: the button press, then its release, as routed events.</summary>
    [Serializable]
    internal sealed class MouseDownAction : FSharpFunc<Unit, Unit>
    {
        public UIElement element;

        internal MouseDownAction(UIElement element) => this.element = element;

        public override Unit Invoke(Unit unitVar)
        {
            foreach (var routedEvent in new[] { UIElement.MouseLeftButtonDownEvent, UIElement.MouseLeftButtonUpEvent })
            {
                this.element.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
                {
                    RoutedEvent = routedEvent,
                    Source = this.element,
                });
            }
            return null;
        }
    }

    /// <summary>
    /// The toggle button a row-like ancestor (list or tree item, expander, headered control) holds
    /// for its label: Some of it, or Some None when that row holds none, so the search stops at the
    /// row. Other ancestors give None and the search goes on.
    /// </summary>
    [Serializable]
    internal sealed class ToggleButtonFor : FSharpFunc<DependencyObject, FSharpOption<FSharpOption<ToggleButton>>>
    {
        public string target;

        internal ToggleButtonFor(string target) => this.target = target;

        public override FSharpOption<FSharpOption<ToggleButton>> Invoke(DependencyObject candidate)
        {
            if (candidate is ToggleButton own)
                return FSharpOption<FSharpOption<ToggleButton>>.Some(FSharpOption<ToggleButton>.Some(own));
            if (candidate is ListBoxItem || candidate is TreeViewItem || candidate is Expander || candidate is HeaderedContentControl)
            {
                var toggle = descendants(candidate).OfType<ToggleButton>().FirstOrDefault();
                return FSharpOption<FSharpOption<ToggleButton>>.Some(toggle == null ? null : FSharpOption<ToggleButton>.Some(toggle));
            }
            return null;
        }
    }
}
