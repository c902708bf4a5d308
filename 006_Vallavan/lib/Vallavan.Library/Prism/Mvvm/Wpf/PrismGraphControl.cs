using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Msagl.WpfGraphControl;

namespace Vallavan.Prism.Mvvm
{
    /// <summary>A view model that drives a graph control: it is handed the control while the control is loaded.</summary>
    public interface IPrismGraphControlDataContext
    {
        /// <summary>The control is shown; the token is cancelled when it is unloaded.</summary>
        void UseGraphControl(PrismGraphControl control, CancellationToken cancellationToken);
    }

    /// <summary>
    /// The control that shows a graph: it hosts the graph viewer and keeps the viewport (zoom and the
    /// graph point at the centre of the view). When it is loaded it hands itself to its data context
    /// (IPrismGraphControlDataContext) until it is unloaded.
    /// </summary>
    public class PrismGraphControl : ContentControl
    {
        /// <summary>The viewport as it was: the zoom and the graph point at the centre of the view.</summary>
        public sealed class ViewportSnapshot
        {
            public ViewportSnapshot(double zoom, double focusX, double focusY)
            {
                this.Zoom = zoom;
                this.FocusX = focusX;
                this.FocusY = focusY;
            }

            public double Zoom { get; }

            public double FocusX { get; }

            public double FocusY { get; }
        }

        internal CancellationTokenSource loaded;
        internal int transitions;

        public PrismGraphControl()
        {
            this.GraphViewer.LayoutComplete += (_, _) => this.updateVisual();
            this.Loaded += (_, _) => this.handToDataContext();
            this.Unloaded += (_, _) => Interlocked.Exchange(ref this.loaded, null)?.Cancel();
        }

        public GraphViewer GraphViewer { get; } = new GraphViewer();

        public bool EnableAnimations { get; set; }

        public double Zoom { get; set; } = 1.0;

        public double FocusX { get; set; }

        public double FocusY { get; set; }

        /// <summary>Whether a graph is being swapped in: the visual is updated once the transition ends.</summary>
        public bool IsInGraphTransition => this.transitions > 0;

        /// <summary>Raised when the right mouse button is released over the control.</summary>
        public event EventHandler RightMouseUp;

        /// <summary>Raised when the control updates its visual for a new layout.</summary>
        public event EventHandler UpdatingVisual;

        internal void handToDataContext()
        {
            if (this.DataContext is IPrismGraphControlDataContext context)
            {
                var cts = new CancellationTokenSource();
                Interlocked.Exchange(ref this.loaded, cts)?.Cancel();
                context.UseGraphControl(this, cts.Token);
            }
        }

        internal void updateVisual()
        {
            if (!this.IsInGraphTransition)
                this.UpdatingVisual?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            this.RightMouseUp?.Invoke(this, EventArgs.Empty);
        }

        public ViewportSnapshot CaptureViewport() => new ViewportSnapshot(this.Zoom, this.FocusX, this.FocusY);

        /// <summary>Restores the zoom, and the focus unless an anchor point is given to centre instead.</summary>
        public void RestoreViewport(ViewportSnapshot snapshot, double? anchorX, double? anchorY)
        {
            this.Zoom = snapshot.Zoom;
            this.FocusX = anchorX ?? snapshot.FocusX;
            this.FocusY = anchorY ?? snapshot.FocusY;
        }

        /// <summary>Centres the view on the graph point, then runs onCompleted.</summary>
        public void AnimatePanToGraphPoint(double x, double y, Action onCompleted)
        {
            this.FocusX = x;
            this.FocusY = y;
            onCompleted?.Invoke();
        }

        /// <summary>Holds the visual while a graph is swapped in; each Begin is ended by one End.</summary>
        public void BeginGraphTransition() => this.transitions++;

        public void EndGraphTransition()
        {
            if (this.transitions > 0 && --this.transitions == 0)
                this.updateVisual();
        }

        /// <summary>Saves what the control shows as a PNG image, at the scale given.</summary>
        public void SaveToPngFile(string path, Helpers.DpiScale scale)
        {
            int factor = (int)scale;
            int width = Math.Max(1, (int)Math.Ceiling(this.ActualWidth * factor));
            int height = Math.Max(1, (int)Math.Ceiling(this.ActualHeight * factor));
            var bitmap = new RenderTargetBitmap(width, height, 96.0 * factor, 96.0 * factor, PixelFormats.Pbgra32);
            bitmap.Render(this);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using var stream = File.Create(path);
            encoder.Save(stream);
        }
    }
}
