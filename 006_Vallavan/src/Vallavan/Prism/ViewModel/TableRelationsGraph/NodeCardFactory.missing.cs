using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph;

public static partial class NodeCardFactory
{
    /// <summary>
    /// Redraws a card's stroke for its selection state: a selected card gets the accent stroke,
    /// otherwise the base stroke it was built with (none when that is null).
    /// </summary>
    internal static void ApplySelectionStroke(NodeCardData data, Brush accentBr, Brush baseStrokeBr, Border root, Unit _)
    {
        if (data.IsSelected.Invoke(null))
        {
            root.BorderBrush = accentBr;
            root.BorderThickness = new Thickness(2.0);
        }
        else
        {
            root.BorderBrush = baseStrokeBr;
            root.BorderThickness = new Thickness(baseStrokeBr is null ? 0.0 : 1.0);
        }
    }

    /// <summary>
    /// Pulses the card once with the given glow: the effect fades out, then the card's own effect
    /// comes back.
    /// </summary>
    internal static void PulseCard(Border root, DropShadowEffect pulseEffect, Unit _)
    {
        Effect previous = root.Effect;
        DropShadowEffect pulse = pulseEffect.IsFrozen ? pulseEffect.Clone() : pulseEffect;
        root.Effect = pulse;
        var fade = new DoubleAnimation(pulse.Opacity, 0.0, TimeSpan.FromMilliseconds(900.0));
        fade.Completed += (_, _) =>
        {
            if (ReferenceEquals(root.Effect, pulse))
                root.Effect = previous;
        };
        pulse.BeginAnimation(DropShadowEffect.OpacityProperty, fade);
    }
}
