/*
 * Builds the WPF visual for one node card in the table-relations graph from a NodeCardData record,
 * returning a fixed-size Border ready to place. The card lays out left to right: an optional kind
 * badge, then the name row with its markers and fields toggle, optional subtitle and relationship
 * rows, then optional direction buttons. Colours come from brushOr, which is given a key and a
 * fallback colour for each brush. Clicks are passed back through the callbacks on the data (card,
 * field link, fields toggle, direction). Selection changes and field hovers arrive as events after
 * creation and change the border, the row backgrounds and the card effect.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph;

public static partial class NodeCardFactory
{
    /// <summary>
    /// Everything is built in one pass; the only lasting state is what the event handlers capture:
    /// the card, its brushes, the original effect and the row panel list.
    /// </summary>
    public static System.Windows.FrameworkElement create(NodeCardData data)
    {
        // White is kept as a Color so the border and secondary-text fallbacks can reuse its RGB
        // with their own alpha (96 and 176 of 255).
        System.Windows.Media.Color white = System.Windows.Media.Colors.White;
        System.Windows.Media.Brush cardBrush   = brushOr("CardBackgroundFillColorDefaultBrush", System.Windows.Media.Color.FromArgb(255, 59, 59, 66));
        System.Windows.Media.Brush borderBrush = brushOr("CardStrokeColorDefaultBrush", System.Windows.Media.Color.FromArgb(96, white.R, white.G, white.B));
        System.Windows.Media.Brush text        = brushOr("TextFillColorPrimaryBrush", System.Windows.Media.Colors.White);
        System.Windows.Media.Brush subText     = brushOr("TextFillColorSecondaryBrush", System.Windows.Media.Color.FromArgb(176, white.R, white.G, white.B));
        // A fresh brush of the node kind's colour is shared by the badge, accent border, origin
        // marker and row bullets, and is the source of the hover highlight colour.
        System.Windows.Media.Brush kindAccent  = new System.Windows.Media.SolidColorBrush(data.KindColor);
        // recommended/origin get the accent border; everything else keeps the neutral one.
        System.Windows.Media.Brush cardBorderBrush = (data.IsRecommended || data.IsOrigin) ? kindAccent : borderBrush;

        // recommended/origin cards float with an accent-tinted glow;
        // everything else keeps a soft resting shadow.
        System.Windows.Media.Effects.Effect cardEffect;
        // When the system turns client-area animation off, the card gets no drop shadow at all,
        // whatever its role.
        if (!System.Windows.SystemParameters.ClientAreaAnimation)
        {
            cardEffect = null;
        }
        else if (data.IsOrigin || data.IsRecommended)
        {
            // The glow colour is only read from the accent brush if that brush is a
            // SolidColorBrush; any other brush type falls back to the same RGB used as brushOr's
            // fallback.
            System.Windows.Media.Brush accentBrush = brushOr("AccentFillColorDefaultBrush", System.Windows.Media.Color.FromRgb(96, 205, 255));
            System.Windows.Media.Color accent =
                accentBrush is System.Windows.Media.SolidColorBrush solidAccent
                    ? solidAccent.Color
                    : System.Windows.Media.Color.FromRgb(96, 205, 255);
            // A ShadowDepth of zero centres the shadow under the card, so it reads as an even glow
            // rather than an offset shadow.
            cardEffect = new System.Windows.Media.Effects.DropShadowEffect
            {
                Color         = accent,
                BlurRadius    = 22.0,
                ShadowDepth   = 0.0,
                Opacity       = 0.85,
                RenderingBias = System.Windows.Media.Effects.RenderingBias.Performance
            };
        }
        else
        {
            // these cards fill the canvas and stack, so the shadow stays light.
            cardEffect = new System.Windows.Media.Effects.DropShadowEffect
            {
                Color         = System.Windows.Media.Colors.Black,
                BlurRadius    = 10.0,
                ShadowDepth   = 1.5,
                Opacity       = 0.22,
                RenderingBias = System.Windows.Media.Effects.RenderingBias.Performance
            };
        }

        // Both the rounded outline and the effect live on this Border; rebuildBorder and the hover
        // handler later change it through the captured card variable.
        System.Windows.Controls.Border card = new System.Windows.Controls.Border
        {
            Background          = cardBrush,
            BorderBrush         = cardBorderBrush,
            BorderThickness     = new System.Windows.Thickness(1.5),
            CornerRadius        = new System.Windows.CornerRadius(8.0),
            Padding             = new System.Windows.Thickness(12.0, 6.0, 14.0, 6.0),
            SnapsToDevicePixels = true,
            Effect              = cardEffect
        };

        // kind badge | name + meta + relationship rows | direction buttons
        System.Windows.Controls.StackPanel outer = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };

        // kind badge
        if (data.ShowBadge)
        {
            // The badge's own right margin supplies the 10-unit gap to the name column, so no gap
            // appears when ShowBadge is false.
            System.Windows.Controls.Border badge = new System.Windows.Controls.Border
            {
                Background        = kindAccent,
                CornerRadius      = new System.Windows.CornerRadius(4.0),
                Padding           = new System.Windows.Thickness(6.0, 2.0, 6.0, 2.0),
                Margin            = new System.Windows.Thickness(0.0, 0.0, 10.0, 0.0),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Child             = new System.Windows.Controls.TextBlock
                {
                    Text       = data.BadgeText,
                    Foreground = System.Windows.Media.Brushes.White,
                    FontWeight = System.Windows.FontWeights.Bold,
                    FontSize   = 11.0,
                    FontFamily = new System.Windows.Media.FontFamily("Consolas, Cascadia Mono, Segoe UI")
                }
            };
            outer.Children.Add(badge);
        }

        // Holds the name row, the optional subtitle and, when expanded, the relationship list
        // stacked vertically.
        System.Windows.Controls.StackPanel nameMeta = new System.Windows.Controls.StackPanel
        {
            Orientation       = System.Windows.Controls.Orientation.Vertical,
            VerticalAlignment = System.Windows.VerticalAlignment.Center
        };

        // name row with origin / explored markers
        System.Windows.Controls.StackPanel nameRow = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
        // A null or empty name shows "(unknown)"; the same fallback is repeated in the card
        // tooltip further down.
        System.Windows.Controls.TextBlock nameText = new System.Windows.Controls.TextBlock
        {
            Text              = string.IsNullOrEmpty(data.Name) ? "(unknown)" : data.Name,
            Foreground        = text,
            FontWeight        = System.Windows.FontWeights.SemiBold,
            FontSize          = 14.0,
            TextWrapping      = System.Windows.TextWrapping.NoWrap,
            TextTrimming      = System.Windows.TextTrimming.None,
            VerticalAlignment = System.Windows.VerticalAlignment.Center
        };
        nameRow.Children.Add(nameText);
        // Only one marker is shown: the origin house glyph takes priority over the explored dot,
        // so an origin that is also explored shows just the house.
        if (data.IsOrigin)
        {
            System.Windows.Controls.TextBlock origin = new System.Windows.Controls.TextBlock
            {
                Text              = "⌂",
                Foreground        = kindAccent,
                FontSize          = 12.0,
                Margin            = new System.Windows.Thickness(6.0, 0.0, 0.0, 0.0),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                ToolTip           = "Origin (the object you started exploring from)"
            };
            nameRow.Children.Add(origin);
        }
        else if (data.IsExplored)
        {
            // A small, faded dot in the secondary-text colour marks a node that has already been
            // explored from.
            System.Windows.Shapes.Ellipse opened = new System.Windows.Shapes.Ellipse
            {
                Width             = 5.0,
                Height            = 5.0,
                Fill              = subText,
                Opacity           = 0.6,
                Margin            = new System.Windows.Thickness(6.0, 0.0, 0.0, 0.0),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                ToolTip           = "You've already explored from this node."
            };
            nameRow.Children.Add(opened);
        }

        nameMeta.Children.Add(nameRow);
        // The subtitle line is skipped entirely when it is null or empty, so no empty gap is left
        // under the name.
        if (!string.IsNullOrEmpty(data.Subtitle))
        {
            System.Windows.Controls.TextBlock kind = new System.Windows.Controls.TextBlock
            {
                Text              = data.Subtitle,
                Foreground        = subText,
                FontSize          = 11.0,
                Margin            = new System.Windows.Thickness(0.0, 1.0, 0.0, 0.0),
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };
            nameMeta.Children.Add(kind);
        }

        // (row panel, lower-cased field text, lower-cased target object) for hover highlighting
        List<Tuple<System.Windows.Controls.Panel, string, string>> rowPanels = new List<Tuple<System.Windows.Controls.Panel, string, string>>();

        // relationship list below the name/kind rows
        if (!data.Rows.IsEmpty)
        {
            // The list is always built and its rows recorded for hover highlighting, even when
            // FieldsCollapsed later keeps it out of the visual tree.
            System.Windows.Controls.StackPanel relList = new System.Windows.Controls.StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Vertical,
                Margin      = new System.Windows.Thickness(0.0, 6.0, 0.0, 0.0)
            };
            // Collects every row's main text block so they can all be given one common width after
            // the loop.
            List<System.Windows.Controls.TextBlock> bodyChildren = new List<System.Windows.Controls.TextBlock>();
            // Starts as null so the first row never counts as a group change and so never gets a
            // header above it.
            RowGroup previousGroup = null;
            bool isFirstRow = true;
            // Field links use the accent text brush; incoming rows use a fixed amber bullet
            // instead of the kind colour.
            System.Windows.Media.Brush linkBrush = brushOr("AccentTextFillColorPrimaryBrush", System.Windows.Media.Color.FromRgb(96, 205, 255));
            System.Windows.Media.Brush incomingBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(240, 197, 74));

            // Rows are drawn in list order, so grouping depends on rows of the same group being
            // adjacent; if group A comes back after B, it gets its header again.
            foreach (RelatedFieldRow row in data.Rows)
            {
                // Relies on the group's Equals, so two separately built but equal group values
                // count as the same group. Example: groups A, A, B give false, false, true.
                bool groupChanged = previousGroup != null && !previousGroup.Equals(row.Group);
                // Each group case maps to its header text; any other case gives null, which
                // suppresses the header but still counts as a group change.
                string groupHeader = row.Group switch
                {
                    RowGroup.Extension extension    => extension.Name,
                    RowGroup.Inbound inbound        => $"← {inbound.SourceName}",
                    RowGroup.DataItem dataItem      => dataItem.Name,
                    RowGroup.TableElement element   => $"{element.ElementName} → {element.TableName}",
                    _                               => null
                };

                // a header only renders when the group changes from the previous row
                if (groupChanged && groupHeader != null)
                {
                    // The header's own 6-unit top margin provides the spacing before a new group.
                    relList.Children.Add(new System.Windows.Controls.TextBlock
                    {
                        Text       = groupHeader,
                        Foreground = subText,
                        FontSize   = 10.0,
                        FontStyle  = System.Windows.FontStyles.Italic,
                        Opacity    = 0.85,
                        Margin     = new System.Windows.Thickness(0.0, 6.0, 0.0, 1.0)
                    });
                }

                // Example: the first row gets 0; a row right under a new header gets 0 because the
                // header already adds space; every other row, including one after a header-less
                // group change, gets 1.
                double rowTop = isFirstRow ? 0.0 : (groupChanged && groupHeader != null) ? 0.0 : 1.0;
                System.Windows.Controls.StackPanel rowPanel = new System.Windows.Controls.StackPanel
                {
                    Orientation = System.Windows.Controls.Orientation.Horizontal,
                    Margin      = new System.Windows.Thickness(0.0, rowTop, 0.0, 0.0)
                };
                // A 5-unit bullet whose colour shows direction: amber for incoming rows, kind
                // colour otherwise.
                rowPanel.Children.Add(new System.Windows.Shapes.Ellipse
                {
                    Width             = 5.0,
                    Height            = 5.0,
                    Fill              = row.IsIncoming ? incomingBrush : kindAccent,
                    Margin            = new System.Windows.Thickness(0.0, 0.0, 6.0, 0.0),
                    VerticalAlignment = System.Windows.VerticalAlignment.Center
                });

                // The main text takes one of four looks: a self-reference, a clickable on-canvas
                // link, a faded off-canvas link, or plain text when the row has no navigation
                // target.
                System.Windows.Controls.TextBlock subhead;
                // An F# option that is None is null at runtime, so this null check is the "has a
                // target" test and makes .Value below safe.
                if (row.NavTarget != null)
                {
                    FieldNavTarget target = row.NavTarget.Value;
                    // A target naming this same table, compared ignoring case, is shown as plain
                    // text with a "this table" tooltip instead of as a link.
                    if (StringComparer.OrdinalIgnoreCase.Equals(target.TargetObject, data.Name))
                    {
                        subhead = new System.Windows.Controls.TextBlock
                        {
                            Text              = row.Text,
                            Foreground        = text,
                            FontSize          = 11.0,
                            TextWrapping      = System.Windows.TextWrapping.NoWrap,
                            TextTrimming      = System.Windows.TextTrimming.None,
                            VerticalAlignment = System.Windows.VerticalAlignment.Center,
                            ToolTip           = PanelTooltip(row.Kind, row.IsIncoming, FSharpOption<string>.Some($"→ this table  ({data.Name})"))
                        };
                    }
                    else if (target.IsOnCanvas)
                    {
                        // The tooltip adds ".field" only when the target names a specific field.
                        string linkTip = target.TargetField != null
                            ? $"→ {target.TargetObject}.{target.TargetField.Value}"
                            : $"→ {target.TargetObject}";
                        System.Windows.Controls.TextBlock link = new System.Windows.Controls.TextBlock
                        {
                            Text              = row.Text,
                            Foreground        = linkBrush,
                            FontSize          = 11.0,
                            Cursor            = System.Windows.Input.Cursors.Hand,
                            TextWrapping      = System.Windows.TextWrapping.NoWrap,
                            TextTrimming      = System.Windows.TextTrimming.None,
                            VerticalAlignment = System.Windows.VerticalAlignment.Center,
                            ToolTip           = PanelTooltip(row.Kind, row.IsIncoming, FSharpOption<string>.Some(linkTip))
                        };
                        // Marking the event handled stops it bubbling up to the card's own
                        // MouseLeftButtonDown, so a link click does not also fire OnCardClick.
                        link.MouseLeftButtonDown += (sender, e) =>
                        {
                            data.OnFieldClick?.Invoke(target);
                            e.Handled = true;
                        };
                        // The underline is added on enter and removed on leave, which gives the
                        // usual hyperlink hover cue without a Hyperlink element.
                        link.MouseEnter += (sender, e) => link.TextDecorations = System.Windows.TextDecorations.Underline;
                        link.MouseLeave += (sender, e) => link.TextDecorations = null;
                        subhead = link;
                    }
                    else
                    {
                        // Targets not on the canvas keep the link colour at 55% opacity and have
                        // no click handler, so they look related but can't be followed.
                        string offCanvasTip = target.TargetField != null
                            ? $"→ {target.TargetObject}.{target.TargetField.Value}  (not on canvas)"
                            : $"→ {target.TargetObject}  (not on canvas)";
                        subhead = new System.Windows.Controls.TextBlock
                        {
                            Text              = row.Text,
                            Foreground        = linkBrush,
                            Opacity           = 0.55,
                            FontSize          = 11.0,
                            TextWrapping      = System.Windows.TextWrapping.NoWrap,
                            TextTrimming      = System.Windows.TextTrimming.None,
                            VerticalAlignment = System.Windows.VerticalAlignment.Center,
                            ToolTip           = PanelTooltip(row.Kind, row.IsIncoming, FSharpOption<string>.Some(offCanvasTip))
                        };
                    }
                }
                else
                {
                    // With no target, PanelTooltip gets null, which for an F# option argument
                    // means None.
                    subhead = new System.Windows.Controls.TextBlock
                    {
                        Text              = row.Text,
                        Foreground        = text,
                        FontSize          = 11.0,
                        TextWrapping      = System.Windows.TextWrapping.NoWrap,
                        TextTrimming      = System.Windows.TextTrimming.None,
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        ToolTip           = PanelTooltip(row.Kind, row.IsIncoming, null)
                    };
                }

                // Only the main text goes into the width list; the detail text that follows keeps
                // its natural width.
                bodyChildren.Add(subhead);
                rowPanel.Children.Add(subhead);
                rowPanel.Children.Add(new System.Windows.Controls.TextBlock
                {
                    Text              = row.Detail,
                    Foreground        = subText,
                    FontSize          = 10.0,
                    FontFamily        = new System.Windows.Media.FontFamily("Consolas, Cascadia Mono, Segoe UI"),
                    Margin            = new System.Windows.Thickness(16.0, 0.0, 0.0, 0.0),
                    VerticalAlignment = System.Windows.VerticalAlignment.Center
                });
                relList.Children.Add(rowPanel);

                // Rows without a target record an empty target string; since the hover test below
                // first needs a non-empty hovered name, an empty target can never match.
                string targetLower = row.NavTarget != null ? row.NavTarget.Value.TargetObject.ToLowerInvariant() : "";
                // Text and target are lower-cased once here so the hover handler can compare them
                // against the lower-cased hovered values with plain ==.
                rowPanels.Add(new Tuple<System.Windows.Controls.Panel, string, string>(rowPanel, row.Text.ToLowerInvariant(), targetLower));
                previousGroup = row.Group;
                isFirstRow = false;
            }

            // Collapsed cards keep the rows in rowPanels and width-equalised, but only the
            // expanded card puts the list on screen.
            if (!data.FieldsCollapsed)
            {
                nameMeta.Children.Add(relList);
            }

            // single equal width for the row texts, from their unwrapped widths
            try
            {
                // Example: main text widths 80, 120 and 95 all become 120, so the detail column
                // starts at the same x for every row.
                double maxW = 0.0;
                foreach (System.Windows.Controls.TextBlock tb in bodyChildren)
                {
                    // Measuring with infinite space gives each block's natural single-line width,
                    // which is meaningful because wrapping and trimming are off.
                    tb.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                    if (tb.DesiredSize.Width > maxW)
                    {
                        maxW = tb.DesiredSize.Width;
                    }
                }
                // If every width measures 0 the blocks are left at automatic width rather than
                // being fixed at zero.
                if (maxW > 0.0)
                {
                    foreach (System.Windows.Controls.TextBlock tb in bodyChildren)
                    {
                        tb.Width = maxW;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // expand/collapse toggle next to the name, only when there are rows
        if (!data.Rows.IsEmpty)
        {
            // The glyph shows the state the rows are in (▸ collapsed, ▾ expanded) and the tooltip
            // names the action a click will take.
            string chevron = data.FieldsCollapsed ? "▸" : "▾";
            string hint    = data.FieldsCollapsed ? "Expand fields" : "Collapse fields";
            System.Windows.Controls.TextBlock glyph = new System.Windows.Controls.TextBlock
            {
                Text                = chevron,
                Foreground          = subText,
                FontSize            = 12.0,
                VerticalAlignment   = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            };
            // The transparent background makes the whole padded area hit-testable, not just the
            // glyph's ink, giving a larger click target.
            System.Windows.Controls.Border hit = new System.Windows.Controls.Border
            {
                Background = System.Windows.Media.Brushes.Transparent,
                Padding    = new System.Windows.Thickness(8.0, 4.0, 8.0, 4.0),
                Margin     = new System.Windows.Thickness(4.0, 0.0, 0.0, 0.0),
                Cursor     = System.Windows.Input.Cursors.Hand,
                ToolTip    = hint,
                Child      = glyph
            };
            // Handled stops the toggle click from also reaching the card and firing OnCardClick;
            // redrawing in the new state is left to whatever OnToggleFields does.
            hit.MouseLeftButtonDown += (sender, e) =>
            {
                data.OnToggleFields?.Invoke();
                e.Handled = true;
            };
            // Hovering brightens the chevron from the secondary-text brush to the primary one and
            // restores it on leave.
            hit.MouseEnter += (sender, e) => glyph.Foreground = text;
            hit.MouseLeave += (sender, e) => glyph.Foreground = subText;
            nameRow.Children.Add(hit);
        }

        outer.Children.Add(nameMeta);

        // direction buttons, only for directions that have something unexplored
        if (data.CanExplore)
        {
            // Direction buttons need both CanExplore and at least one unexplored count above zero;
            // otherwise no button panel or margin is added.
            bool any = data.UnexploredIn > 0 || data.UnexploredOut > 0;
            if (any)
            {
                System.Windows.Controls.StackPanel panel = new System.Windows.Controls.StackPanel
                {
                    Orientation       = System.Windows.Controls.Orientation.Horizontal,
                    Margin            = new System.Windows.Thickness(10.0, 0.0, 0.0, 0.0),
                    VerticalAlignment = System.Windows.VerticalAlignment.Center
                };
                // The secondary fill brush's colour is read only if it is a SolidColorBrush, so
                // other brush types fall back to this fixed colour for the hover shade.
                System.Windows.Media.Color buttonFallback = System.Windows.Media.Color.FromArgb(255, 58, 58, 66);
                System.Windows.Media.Brush buttonBrush = brushOr("SubtleFillColorSecondaryBrush", buttonFallback);
                System.Windows.Media.Color buttonColor =
                    buttonBrush is System.Windows.Media.SolidColorBrush solidButton ? solidButton.Color : buttonFallback;
                // Hover raises alpha by 32, capped at 255. Example: alpha 40 gives 72, while the
                // opaque fallback stays at 255, so only the alpha changes.
                int hoverAlpha = Math.Min(255, buttonColor.A + 32);
                System.Windows.Media.Brush hoverBg = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb((byte)hoverAlpha, buttonColor.R, buttonColor.G, buttonColor.B));
                // Each direction gets its own button only when its count is positive, so a card
                // can show in only, out only, or both.
                if (data.UnexploredIn > 0)
                {
                    panel.Children.Add(
                        directionButton(data, text, kindAccent, buttonBrush, hoverBg, "←", data.UnexploredIn,
                            $"Explore {data.UnexploredIn} unexplored incoming relation(s) -- click to load",
                            Vallavan.Prism.ViewModel.GraphControl.DirectionChoice.In));
                }
                if (data.UnexploredOut > 0)
                {
                    panel.Children.Add(
                        directionButton(data, text, kindAccent, buttonBrush, hoverBg, "→", data.UnexploredOut,
                            $"Explore {data.UnexploredOut} unexplored outgoing relation(s) -- click to load",
                            Vallavan.Prism.ViewModel.GraphControl.DirectionChoice.Out));
                }

                outer.Children.Add(panel);
            }
        }

        card.Child = outer;

        // Same "(unknown)" fallback as the name text, so the tooltip and the card agree.
        string displayName = string.IsNullOrEmpty(data.Name) ? "(unknown)" : data.Name;
        string tooltipText = data.ShowBadge
            ? $"{data.BadgeText} {data.ObjectType} -- {displayName}\nUnexplored in: {data.UnexploredIn}   Unexplored out: {data.UnexploredOut}"
            : $"{data.ObjectType} -- {displayName}\nUnexplored in: {data.UnexploredIn}   Unexplored out: {data.UnexploredOut}";

        // The whole-card tooltip gives type, name and both unexplored counts on two lines, and
        // prefixes the badge text only when the badge is visible.
        card.ToolTip = tooltipText;

        // Sets the starting border without a selection source, so the card has a border before it
        // is loaded or when there is no selection model.
        rebuildBorder(data, kindAccent, cardBorderBrush, card, null);

        // live selection recolor while the card is loaded
        if (data.SelectionSource != null)
        {
            // The option is unwrapped once here; the handler and the load/unload lambdas share
            // this one model reference.
            System.ComponentModel.INotifyPropertyChanged model = data.SelectionSource.Value;
            // One delegate instance is kept so the same object can be both added and removed; a
            // fresh lambda would not unsubscribe.
            System.ComponentModel.PropertyChangedEventHandler handler =
                (sender, e) => rebuildBorder(data, kindAccent, cardBorderBrush, card, data.SelectionSource);
            // The subscription follows the card's Loaded/Unloaded lifetime, so the model's event
            // list holds the card only while it is loaded, and each load refreshes the border to
            // catch selection changes missed while unloaded.
            card.Loaded += (sender, e) =>
            {
                model.PropertyChanged += handler;
                rebuildBorder(data, kindAccent, cardBorderBrush, card, data.SelectionSource);
            };
            // Removing the handler on unload means a later Loaded adds it back exactly once rather
            // than stacking copies.
            card.Unloaded += (sender, e) => model.PropertyChanged -= handler;
        }

        // hover highlighting of the rows that point at the hovered object
        if (data.FieldHover != null)
        {
            // The event carries (object name, optional field name); every card with a FieldHover
            // source listens to it and restyles its own rows.
            IEvent<FSharpHandler<Tuple<string, FSharpOption<string>>>, Tuple<string, FSharpOption<string>>> hoverEvent = data.FieldHover.Value;
            // The highlight colour follows the kind brush, which is always the SolidColorBrush
            // made above, so the fallback RGB is only a type-check default.
            System.Windows.Media.Color highlightColor =
                kindAccent is System.Windows.Media.SolidColorBrush solidKind
                    ? solidKind.Color
                    : System.Windows.Media.Color.FromRgb(96, 205, 255);
            // Alpha 85 of 255 gives the matched rows a translucent tint in the kind colour, so
            // their text stays readable.
            System.Windows.Media.Brush highlightBrush = new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromArgb(85, highlightColor.R, highlightColor.G, highlightColor.B));
            // The glow is created once with zero opacity and reused by every hover; the handler
            // only changes its opacity and swaps it in.
            System.Windows.Media.Effects.DropShadowEffect hoverGlow = new System.Windows.Media.Effects.DropShadowEffect
            {
                Color       = highlightColor,
                BlurRadius  = 18.0,
                ShadowDepth = 0.0,
                Opacity     = 0.0
            };
            // Runs on every hover change; each call recomputes all row backgrounds, so rows
            // matched by a previous hover are cleared.
            hoverEvent.AddHandler(new FSharpHandler<Tuple<string, FSharpOption<string>>>((sender, hovered) =>
            {
                // A missing or null object name becomes "", which the match test treats as no
                // hover and uses to clear everything.
                string hoveredObject = hovered?.Item1 == null ? "" : hovered.Item1.ToLowerInvariant();
                // The field stays null when the field option is None or its value is null;
                // otherwise it is lower-cased like the stored row text.
                string hoveredField = hovered?.Item2 == null ? null : hovered.Item2.Value?.ToLowerInvariant();
                // Field-name matches only count when the hovered object is this card's own table,
                // compared ignoring case.
                bool isThisNode = hoveredObject.Length > 0 && StringComparer.OrdinalIgnoreCase.Equals(hoveredObject, data.Name);
                bool anyMatch = false;
                foreach (Tuple<System.Windows.Controls.Panel, string, string> rowPanel in rowPanels)
                {
                    // Example: hovering ("Orders", "CustomerId") lights rows here whose target is
                    // "orders" and, if this card is Orders, also the row whose text is
                    // "customerid".
                    bool match = hoveredObject.Length > 0
                        && (rowPanel.Item3 == hoveredObject || (isThisNode && hoveredField != null && rowPanel.Item2 == hoveredField));
                    // Unmatched rows get a null background so earlier highlights are cleared.
                    rowPanel.Item1.Background = match ? highlightBrush : null;
                    anyMatch = anyMatch || match;
                }
                // When nothing matches, the card goes back to the effect chosen at creation, which
                // may be null when animations are off.
                hoverGlow.Opacity = anyMatch ? 0.85 : 0.0;
                card.Effect = anyMatch ? hoverGlow : cardEffect;
            }));
        }

        // This handler is not marked handled; inner controls that do mark theirs handled (links,
        // toggle) keep it from firing.
        card.MouseLeftButtonDown += (sender, e) => data.OnCardClick?.Invoke();

        // A final unconstrained measure gives the card's natural size with every part in place,
        // including the equalised row widths.
        card.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
        // Width and Height are fixed to that size, at least 1 each, so the card has a definite
        // size as soon as it is returned, even before layout.
        card.Width = Math.Max(1.0, card.DesiredSize.Width);
        card.Height = Math.Max(1.0, card.DesiredSize.Height);

        // The caller gets only the Border; its handlers stay attached to it and to the hover and
        // selection sources.
        return card;
    }
}
