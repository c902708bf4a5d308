using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    [RequireQualifiedAccess]
    public static class CardVisuals
    {
        // Dim a brush to a given alpha without mutating frozen theme brushes.
        public static Brush withAlpha(byte alpha, Brush brush)
        {
            if (object.ReferenceEquals(brush, null))
                return null;

            // Solid brushes are rebuilt with the new alpha channel, e.g. alpha 128 on opaque red
            // gives half-transparent red.
            if (brush is SolidColorBrush solid)
            {
                var c = solid.Color;
                return new SolidColorBrush(Color.FromArgb(alpha, c.R, c.G, c.B));
            }

            // Other brushes are cloned and faded through Opacity, alpha / 255.0, so 128 gives
            // about 0.5.
            var clone = brush.CloneCurrentValue();
            clone.Opacity = alpha / 255.0;
            return clone;
        }

        // Same as withAlpha but for a raw color.
        public static Color withAlphaColor(byte alpha, Color c)
        {
            return Color.FromArgb(alpha, c.R, c.G, c.B);
        }

        // Measure-and-arrange a UIElement so MSAGL reads Width/Height without
        // the caller having to run a Window-level layout pass.
        public static FrameworkElement finalizeForMsagl(FrameworkElement element)
        {
            if (object.ReferenceEquals(element, null))
                return null;

            // Infinite available size lets the element report its natural size.
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            var desired = element.DesiredSize;
            // An explicit Width wins over the measured one; both are clamped to at least 1 so a
            // zero-size element still gets a usable box.
            double width =
                double.IsNaN(element.Width)
                    ? Math.Max(1.0, desired.Width)
                    : Math.Max(1.0, element.Width);

            double height =
                double.IsNaN(element.Height)
                    ? Math.Max(1.0, desired.Height)
                    : Math.Max(1.0, element.Height);

            // Writing the sizes back fixes them for later reads.
            element.Width = width;
            element.Height = height;

            element.Arrange(new Rect(0.0, 0.0, width, height));
            return element;
        }
    }
}
