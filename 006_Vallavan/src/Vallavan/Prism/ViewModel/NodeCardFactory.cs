/*
 * Builds the WPF visual for one graph node card from a NodeCardData record. The three kind helpers
 * map an ObjectReference tag to a short pill label, a full word and an accent colour, and the
 * caller packs these, along with exploration counts and callbacks, into NodeCardData. create then
 * assembles a bordered grid holding a kind chip, an id and name body, and optional counter pill
 * buttons, taking theme brushes from brushOr with fixed fallback colours. Selection styling is
 * handed to updateNodeCardAppearance, which runs at build time, on each Loaded, and whenever the
 * optional notifier reports an IsSelected change while the card is loaded. Clicks on the card body
 * call ToggleSelection, clicks on a pill call OnExplore with that pill's direction, and the
 * finished card is fixed to its measured size before it is returned.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// Centralised card rendering for the graph.
///
/// All kind badges, origin markers and exploration-count affordances
/// live here so the graph surfaces stay consistent.
public static partial class NodeCardFactory
{
    /// Short (3-letter) pill text per object kind. Dense enough to show
    /// on a small card.
    public static string kindLabel(ObjectReference oref) =>
        oref.Tag switch
        {
            ObjectReference.Tags.Form => "FRM",
            ObjectReference.Tags.Page => "PAG",
            ObjectReference.Tags.Report => "RPT",
            ObjectReference.Tags.Codeunit => "COD",
            ObjectReference.Tags.Dataport => "DPT",
            ObjectReference.Tags.XmlPort => "XPT",
            ObjectReference.Tags.MenuSuite => "MNU",
            ObjectReference.Tags.Query => "QRY",
            _ => "TBL",
        };

    /// Human-readable `kind` (full word, used in tooltips).
    public static string kindFullLabel(ObjectReference oref) =>
        oref.Tag switch
        {
            ObjectReference.Tags.Form => "Form",
            ObjectReference.Tags.Page => "Page",
            ObjectReference.Tags.Report => "Report",
            ObjectReference.Tags.Codeunit => "Codeunit",
            ObjectReference.Tags.Dataport => "Dataport",
            ObjectReference.Tags.XmlPort => "XmlPort",
            ObjectReference.Tags.MenuSuite => "MenuSuite",
            ObjectReference.Tags.Query => "Query",
            _ => "Table",
        };

    /// Strongly-typed `Color` for a kind.
    public static Color kindAccent(ObjectReference oref) =>
        oref.Tag switch
        {
            ObjectReference.Tags.Form => Color.FromRgb(0x70, 0x70, 0x82),
            ObjectReference.Tags.Page => Color.FromRgb(0x47, 0x9C, 0x6B),
            ObjectReference.Tags.Report => Color.FromRgb(0x8B, 0x5C, 0xC4),
            ObjectReference.Tags.Codeunit => Color.FromRgb(0xC9, 0x73, 0x1C),
            ObjectReference.Tags.Dataport => Color.FromRgb(0x60, 0x60, 0x70),
            ObjectReference.Tags.XmlPort => Color.FromRgb(0x16, 0x95, 0x9A),
            ObjectReference.Tags.MenuSuite => Color.FromRgb(0x80, 0x70, 0x40),
            ObjectReference.Tags.Query => Color.FromRgb(0x8B, 0x57, 0x2A),
            _ => Color.FromRgb(0x42, 0x8B, 0xCA),
        };

    /// Per-card identity & exploration metrics.
    [Serializable]
    public sealed class NodeCardData
    {
        /// <summary>
        /// The dependency keeps every field and property of NodeCardData, public or not, from being
        /// trimmed, because ToString's %+A formatting reads those members by reflection.
        /// </summary>
        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields
            | DynamicallyAccessedMemberTypes.NonPublicFields
            | DynamicallyAccessedMemberTypes.PublicProperties
            | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(NodeCardData))]
        public NodeCardData(
            string id,
            string name,
            string kindLabel,
            string subtitle,
            Color kindAccent,
            int inUnexplored,
            int outUnexplored,
            bool isOrigin,
            bool isContext,
            bool isHistoric,
            bool showCounters,
            bool showKindChip,
            FSharpFunc<DirectionChoice, Unit> onExplore,
            FSharpFunc<Unit, bool> isSelected,
            FSharpFunc<bool, Unit> toggleSelection,
            FSharpOption<INotifyPropertyChanged> selectionNotifier)
        {
            // Values are stored as given, with no checks. A null or empty Name is shown as
            // "(unknown)" by create, an empty Subtitle line is left out, and a null
            // SelectionNotifier (F# None) means no selection subscription.
            Id = id;
            Name = name;
            KindLabel = kindLabel;
            Subtitle = subtitle;
            KindAccent = kindAccent;
            InUnexplored = inUnexplored;
            OutUnexplored = outUnexplored;
            IsOrigin = isOrigin;
            IsContext = isContext;
            IsHistoric = isHistoric;
            ShowCounters = showCounters;
            ShowKindChip = showKindChip;
            OnExplore = onExplore;
            IsSelected = isSelected;
            ToggleSelection = toggleSelection;
            SelectionNotifier = selectionNotifier;
        }

        public string Id { get; }
        public string Name { get; }
        public string KindLabel { get; }
        public string Subtitle { get; }
        public Color KindAccent { get; }
        /// <summary>
        /// Pills appear only for counts above zero, so zero or negative counts produce no pill, yet
        /// the card tooltip always prints both numbers.
        /// </summary>
        public int InUnexplored { get; }
        public int OutUnexplored { get; }
        public bool IsOrigin { get; }
        public bool IsContext { get; }
        public bool IsHistoric { get; }
        public bool ShowCounters { get; }
        public bool ShowKindChip { get; }
        /// <summary>
        /// OnExplore is called from a counter pill click with DirectionChoice.In or Out.
        /// ToggleSelection receives true when Shift is held during the click.
        /// </summary>
        public FSharpFunc<DirectionChoice, Unit> OnExplore { get; }
        public FSharpFunc<Unit, bool> IsSelected { get; }
        public FSharpFunc<bool, Unit> ToggleSelection { get; }
        public FSharpOption<INotifyPropertyChanged> SelectionNotifier { get; }

        /// <summary>
        /// The %+A format prints the record structurally, including non-public members.
        /// </summary>
        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<NodeCardData, string>, Unit, string, string, NodeCardData>("%+A"))
                .Invoke(this);
    }

    /// Resolve a Brush by theme key, falling back to the supplied
    /// `Color` when the lookup fails.
    internal static Brush brushOr(string key, Color fallback)
    {
        // Every exception from the skin lookup is caught, whether the key is missing or the
        // resource is the wrong type, and each call returns its own brush.
        try
        {
            return SkinResources.lookupAs<SolidColorBrush>(key);
        }
        catch (Exception)
        {
            // A new SolidColorBrush is built from the fallback colour, so the card still renders
            // when no theme is loaded.
            return new SolidColorBrush(fallback);
        }
    }

    /// "Same hue, captured alpha."
    internal static Color withAlpha(byte a, Color c) =>
        Color.FromArgb(a, c.R, c.G, c.B);

    /// <summary>
    /// Builds a complete, sized card from data. Its style is chosen in priority order: context
    /// first, then origin, then animation-based shadow, then a plain stroke.
    /// </summary>
    public static FrameworkElement create(NodeCardData data)
    {
        // Theme allocations, resolved at construction time.
        Brush bg = brushOr("CardBackgroundFillColorDefaultBrush", Color.FromArgb(0xF0, 0x2B, 0x2B, 0x32));
        // The fallbacks are built with withAlpha, so for example the stroke becomes white at alpha
        // 0x60, which is ARGB 0x60,0xFF,0xFF,0xFF.
        Brush stroke = brushOr("CardStrokeColorDefaultBrush", withAlpha(0x60, Colors.White));
        Brush primary = brushOr("TextFillColorPrimaryBrush", Colors.White);
        Brush secondary = brushOr("TextFillColorSecondaryBrush", withAlpha(0xB0, Colors.White));
        // Kind accent brush (kind changes are per-card, not theme-reactive).
        Color accent = data.KindAccent;
        Brush accentBr = new SolidColorBrush(accent);
        // Historic cards get a fixed translucent fill in place of the theme background, whatever
        // the theme.
        Brush fillBr = data.IsHistoric
            ? new SolidColorBrush(Color.FromArgb(0x55, 0xFF, 0xC1, 0x07))
            : bg;

        // When client-area animation is on and the card is not highlighted, the card uses a drop
        // shadow instead of a thin outline.
        bool animations = SystemParameters.ClientAreaAnimation;
        bool highlighted = data.IsContext || data.IsOrigin;

        // The stroke brush and thickness are held in FSharpRef cells, so updateNodeCardAppearance
        // receives the cells themselves rather than copies of their values.
        var strokeBr = new FSharpRef<Brush>(null);
        var strokeThk = new FSharpRef<double>(0.0);
        // Context wins over origin: a card that is both gets the 2.0 accent stroke, not the 1.5
        // one.
        if (data.IsContext)
        {
            strokeBr.contents = accentBr;
            strokeThk.contents = 2.0;
        }
        else if (data.IsOrigin)
        {
            strokeBr.contents = accentBr;
            strokeThk.contents = 1.5;
        }
        else if (animations)
        {
            // No border is drawn here, because baseEffect below supplies a shadow in exactly this
            // case.
            strokeBr.contents = null;
            strokeThk.contents = 0.0;
        }
        else
        {
            strokeBr.contents = stroke;
            strokeThk.contents = 1.0;
        }

        // The shadow is created only for animated, non-highlighted cards. Context and origin cards
        // get no base effect and rely on their accent stroke instead.
        Effect baseEffect =
            animations && !highlighted
                ? new DropShadowEffect
                {
                    Color = Colors.Black,
                    BlurRadius = 10.0,
                    ShadowDepth = 1.5,
                    Direction = 270.0,
                    Opacity = 0.22,
                    RenderingBias = RenderingBias.Performance,
                }
                : null;

        var root = new Border
        {
            Background = fillBr,
            BorderBrush = strokeBr.contents,
            BorderThickness = new Thickness(strokeThk.contents),
            CornerRadius = new CornerRadius(6.0),
            Padding = new Thickness(10.0, 5.0, 10.0, 5.0),
            Effect = baseEffect,
            SnapsToDevicePixels = true,
        };

        // Layout — outer 3-column grid:
        //   [kind-chip column (auto)]
        //   [text column (1*)]
        //   [auto]
        var grid = new Grid();
        // Column 0 holds the chip and column 1 holds the body and counters. Row 0 is the body and
        // row 1 is the counter row.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        // Kind chip (left, spans both rows).
        if (data.ShowKindChip)
        {
            // The chip is filled with the accent colour, and its right margin of 8 separates it
            // from the body.
            var chip = new Border
            {
                Background = accentBr,
                CornerRadius = new CornerRadius(3.0),
                Padding = new Thickness(5.0, 1.0, 5.0, 1.0),
                Margin = new Thickness(0.0, 0.0, 8.0, 0.0),
                VerticalAlignment = VerticalAlignment.Center,
            };
            chip.Child = new TextBlock
            {
                Text = data.KindLabel,
                Foreground = Brushes.White,
                FontWeight = FontWeights.Bold,
                FontSize = 10.0,
                FontFamily = new FontFamily("Consolas, Cascadia Mono, Segoe UI"),
            };
            Grid.SetColumn(chip, 0);
            // Spanning both rows keeps the chip vertically centred against the body and the
            // counters together.
            Grid.SetRowSpan(chip, 2);
            grid.Children.Add(chip);
        }

        // Body (middle column, vertically stacked).
        var body = new StackPanel { Orientation = Orientation.Vertical };
        // The title row lines up the muted id, the semibold name and, for origin cards only, a
        // house glyph.
        var titleRow = new StackPanel { Orientation = Orientation.Horizontal };
        titleRow.Children.Add(
            new TextBlock
            {
                Text = data.Id,
                Foreground = secondary,
                FontFamily = new FontFamily("Consolas, Cascadia Mono, Segoe UI"),
                FontSize = 12.0,
                Margin = new Thickness(0.0, 0.0, 6.0, 0.0),
                VerticalAlignment = VerticalAlignment.Center,
            });
        // A null or empty name is shown as "(unknown)", and the tooltip below uses the same
        // substitution.
        titleRow.Children.Add(
            new TextBlock
            {
                Text = string.IsNullOrEmpty(data.Name) ? "(unknown)" : data.Name,
                Foreground = primary,
                FontWeight = FontWeights.SemiBold,
                FontSize = 13.0,
                VerticalAlignment = VerticalAlignment.Center,
            });
        if (data.IsOrigin)
        {
            titleRow.Children.Add(
                new TextBlock
                {
                    Text = "⌂",
                    Foreground = accentBr,
                    FontSize = 12.0,
                    Margin = new Thickness(6.0, 0.0, 0.0, 0.0),
                    VerticalAlignment = VerticalAlignment.Center,
                    ToolTip = "Origin (the object you started exploring from)",
                });
        }
        body.Children.Add(titleRow);
        // The subtitle line is added only when there is text, so cards without one stay a single
        // line shorter.
        if (!string.IsNullOrEmpty(data.Subtitle))
        {
            body.Children.Add(
                new TextBlock
                {
                    Text = data.Subtitle,
                    Foreground = secondary,
                    FontSize = 11.0,
                    Margin = new Thickness(0.0, 1.0, 0.0, 0.0),
                });
        }
        Grid.SetColumn(body, 1);
        Grid.SetRow(body, 0);
        grid.Children.Add(body);

        // Counter pills (below the body, horizontally stacked).
        if (data.ShowCounters && (data.InUnexplored > 0 || data.OutUnexplored > 0))
        {
            // The counter row exists only when counters are enabled and at least one count is
            // positive. For example, In=0 and Out=3 yields a single "→ 3" pill.
            var counterRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0.0, 2.0, 0.0, 0.0),
            };
            if (data.InUnexplored > 0)
            {
                // The left arrow pill asks for incoming connections. Each pill carries its own
                // tooltip text and DirectionChoice.
                counterRow.Children.Add(
                    counterPill(data, secondary, accent, "\u2190", data.InUnexplored,
                        $"Explore {data.InUnexplored} unexplored incoming connection(s) — click to load",
                        DirectionChoice.In));
            }
            if (data.OutUnexplored > 0)
            {
                counterRow.Children.Add(
                    counterPill(data, secondary, accent, "\u2192", data.OutUnexplored,
                        $"Explore {data.OutUnexplored} unexplored outgoing connection(s) — click to load",
                        DirectionChoice.Out));
            }
            // The counters share the body's column but sit in row 1, below the title and subtitle.
            Grid.SetColumn(counterRow, 1);
            Grid.SetRow(counterRow, 1);
            grid.Children.Add(counterRow);
        }
        root.Child = grid;

        // Tooltip surfaces exploration counters so the card stays dense
        // but informative.
        string displayName = string.IsNullOrEmpty(data.Name) ? "(unknown)" : data.Name;
        // The tooltip carries both counts even when ShowCounters is false or both counts are zero,
        // and it starts with the kind label only when the chip is shown.
        root.ToolTip =
            data.ShowKindChip
                ? $"{data.KindLabel} {data.Id} — {displayName}\nUnexplored in: {data.InUnexplored}   Unexplored out: {data.OutUnexplored}"
                : $"{data.Id} — {displayName}\nUnexplored in: {data.InUnexplored}   Unexplored out: {data.OutUnexplored}";

        // The selected outline is never thinner than 2.5. A context card's 2.0 and a shadowed
        // card's 0.0 both become 2.5.
        double selectedStrokeThk = Math.Max(strokeThk.contents, 2.5);

        // Selection highlight glow.
        var selectedGlow = new DropShadowEffect
        {
            Color = accent,
            BlurRadius = 14.0,
            ShadowDepth = 0.0,
            Opacity = 0.75,
        };

        // This local function captures the card's brushes, effects and stroke cells, so every
        // caller applies the same state. It runs at build time, on Loaded, and from the notifier
        // handler.
        void updateAppearance() =>
            updateNodeCardAppearance(
                data, accentBr, baseEffect, root,
                selectedStrokeThk, selectedGlow,
                strokeBr, strokeThk, null);

        // The first call gives the card correct selection visuals even before it is loaded or any
        // notification arrives.
        updateAppearance();

        // Update visuals on selection change without rebuilding the
        // card. The subscription is attached on Loaded and torn down on
        // Unloaded so a recycled notifier doesn't keep the card alive.
        FSharpOption<INotifyPropertyChanged> selectionNotifier = data.SelectionNotifier;
        // F# None is null at runtime, so this test is the Some check.
        if (selectionNotifier != null)
        {
            INotifyPropertyChanged notifier = selectionNotifier.Value;
            PropertyChangedEventHandler handler = (_, args) =>
            {
                // A null PropertyName is the INotifyPropertyChanged signal that all properties
                // changed, so it also triggers a refresh.
                if (args.PropertyName == null || string.Equals(args.PropertyName, "IsSelected"))
                {
                    // The notifier may raise its event on another thread. The update runs inline
                    // only on the card's dispatcher thread and is queued to it otherwise.
                    if (root.Dispatcher.CheckAccess())
                    {
                        updateAppearance();
                    }
                    else
                    {
                        root.Dispatcher.BeginInvoke(new Action(updateAppearance));
                    }
                }
            };
            // Loaded can fire again after Unloaded, so subscribing here pairs with the removal on
            // Unloaded. Refreshing also catches selection changes made while the card was
            // unloaded.
            root.Loaded += (_, _) =>
            {
                notifier.PropertyChanged += handler;
                updateAppearance();
            };
            root.Unloaded += (_, _) =>
            {
                notifier.PropertyChanged -= handler;
            };
        }

        // Clicking any non-button part of the card toggles selection;
        // clicks that land inside a counter pill are left to the pill.
        root.PreviewMouseLeftButtonDown += (_, e) =>
        {
            // Presses anywhere under a Button, meaning a counter pill, are ignored here so that
            // the pill's own Click handler receives them.
            if (e.OriginalSource is DependencyObject source && isInsideButton(source))
            {
                return;
            }
            // Marking the tunnelling event handled stops descendants, and the matching bubbling
            // event, from processing this press.
            e.Handled = true;
            // The flag passed is true when Shift is held, so the callback can tell Shift-clicks
            // apart from plain clicks.
            data.ToggleSelection.Invoke(Keyboard.Modifiers.HasFlag(ModifierKeys.Shift));
        };

        // Measuring with unbounded space gives the card's natural size, which is then fixed as
        // Width and Height. A later change, such as a thicker selected border, does not resize the
        // card.
        root.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        root.Width = root.DesiredSize.Width;
        root.Height = root.DesiredSize.Height;
        return root;
    }

    /// <summary>
    /// Builds one clickable pill whose look comes entirely from a custom template tinted with the
    /// accent colour, so no default button chrome shows.
    /// </summary>
    internal static Button counterPill(NodeCardData data, Brush textSecondary, Color accent,
                                       string icon, int n, string toolTip, DirectionChoice direction)
    {
        // Custom ControlTemplate: rounded border, accent tint, no chrome.
        var tmpl = new ControlTemplate(typeof(Button));
        // The name PillRoot lets the hover trigger's setter address this border through
        // TargetName.
        var factory = new FrameworkElementFactory(typeof(Border), "PillRoot");
        // All tints reuse the accent colour's RGB at different alphas: 0x22 for the fill, 0x66 for
        // the border and 0x55 for the hover fill.
        factory.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x22, accent.R, accent.G, accent.B)));
        factory.SetValue(Border.BorderBrushProperty, new SolidColorBrush(Color.FromArgb(0x66, accent.R, accent.G, accent.B)));
        factory.SetValue(Border.BorderThicknessProperty, new Thickness(1.0));
        factory.SetValue(Border.CornerRadiusProperty, new CornerRadius(8.0));
        factory.SetValue(Border.PaddingProperty, new Thickness(6.0, 0.0, 6.0, 0.0));
        factory.SetValue(UIElement.SnapsToDevicePixelsProperty, true);
        var content = new FrameworkElementFactory(typeof(ContentPresenter));
        content.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
        content.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
        factory.AppendChild(content);
        tmpl.VisualTree = factory;
        // While the mouse is over the pill, the trigger swaps in the stronger 0x55 fill. When the
        // mouse leaves, the template value returns.
        var trigger = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
        trigger.Setters.Add(new Setter
        {
            Property = Border.BackgroundProperty,
            Value = new SolidColorBrush(Color.FromArgb(0x55, accent.R, accent.G, accent.B)),
            TargetName = "PillRoot",
        });
        tmpl.Triggers.Add(trigger);

        var btn = new Button
        {
            Template = tmpl,
            Cursor = Cursors.Hand,
            Margin = new Thickness(0.0, 0.0, 4.0, 0.0),
            ToolTip = toolTip,
            // Don't kick off the parent's hover state with the keyboard.
            Focusable = false,
        };
        btn.Content = new TextBlock
        {
            Text = $"{icon} {n}",
            Foreground = textSecondary,
            FontSize = 10.0,
            FontFamily = new FontFamily("Consolas, Cascadia Mono, Segoe UI"),
        };
        // Marking the click handled keeps it from bubbling further. The pill then reports its
        // fixed direction, In or Out, to OnExplore.
        btn.Click += (_, e) =>
        {
            e.Handled = true;
            data.OnExplore.Invoke(direction);
        };
        return btn;
    }

    /// True when the element or one of its visual ancestors is a Button.
    internal static bool isInsideButton(DependencyObject d)
    {
        // The loop walks up the visual tree until it finds a Button or runs out of parents at the
        // root. For example, the text inside a pill reaches the Button through the
        // ContentPresenter and PillRoot border, so the result is true.
        while (d != null)
        {
            if (d is Button)
            {
                return true;
            }
            d = VisualTreeHelper.GetParent(d);
        }
        return false;
    }
}
