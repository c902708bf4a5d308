// Stand-in for Microsoft.Msagl.WpfGraphControl (not served by any registry here): the graph viewer
// that the WPF app in 006_Vallavan hosts, with only the members the app calls. Setting a graph lays
// it out through the served AutomaticGraphLayout package and builds one viewer object per node and
// edge; it draws nothing (a plain stand-in for the renderer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Msagl.Core.Geometry;
using Point = Microsoft.Msagl.Core.Geometry.Point;
using Microsoft.Msagl.Core.Geometry.Curves;
using Microsoft.Msagl.Core.Layout;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.Layout.Layered;
using Microsoft.Msagl.Miscellaneous;
using DrawingEdge = Microsoft.Msagl.Drawing.Edge;
using DrawingNode = Microsoft.Msagl.Drawing.Node;
using GeometryEdge = Microsoft.Msagl.Core.Layout.Edge;
using GeometryNode = Microsoft.Msagl.Core.Layout.Node;

namespace Microsoft.Msagl.WpfGraphControl
{
    public abstract class ViewerObject : IViewerObject
    {
        public abstract DrawingObject DrawingObject { get; }

        public bool MarkedForDragging { get; set; }
    }

    /// <summary>The viewer object of a node. Its two framework elements are read by name through reflection.</summary>
    public class VNode : ViewerObject, IViewerNode
    {
        internal FrameworkElement FrameworkElementOfNodeForLabel;
        internal FrameworkElement BoundaryPath;

        public VNode(DrawingNode node, FrameworkElement labelElement)
        {
            Node = node;
            FrameworkElementOfNodeForLabel = labelElement;
            // In this stub the node's boundary is a bare FrameworkElement with nothing drawn. The
            // WPF graph control builds it as a Path shape with the node's outline.
            BoundaryPath = new FrameworkElement();
        }

        public DrawingNode Node { get; }
        public override DrawingObject DrawingObject => Node;
        public IEnumerable<IViewerEdge> OutEdges => outEdges;
        public IEnumerable<IViewerEdge> InEdges => inEdges;

        internal readonly List<IViewerEdge> outEdges = new List<IViewerEdge>();
        internal readonly List<IViewerEdge> inEdges = new List<IViewerEdge>();
    }

    public class VEdge : ViewerObject, IViewerEdge
    {
        public VEdge(DrawingEdge edge, VNode source, VNode target)
        {
            Edge = edge;
            Source = source;
            Target = target;
        }

        public DrawingEdge Edge { get; }
        public IViewerNode Source { get; }
        public IViewerNode Target { get; }
        public override DrawingObject DrawingObject => Edge;
    }

    /// <summary>Mouse arguments the viewer hands to its MouseDown and MouseUp handlers.</summary>
    public class GvMouseEventArgs : MsaglMouseEventArgs
    {
        readonly MouseEventArgs args;
        readonly Point position;

        public GvMouseEventArgs(MouseEventArgs args, Point position)
        {
            this.args = args;
            this.position = position;
        }

        public override bool RightButtonIsPressed => args?.RightButton == MouseButtonState.Pressed;
        public override int X => (int)position.X;
        public override int Y => (int)position.Y;
    }

    public class GraphViewer
    {
        Graph graph;
        IViewerObject objectUnderMouseCursor;
        readonly List<IViewerObject> entities = new List<IViewerObject>();
        readonly Dictionary<DrawingObject, IViewerObject> viewerObjects = new Dictionary<DrawingObject, IViewerObject>();
        // The app clears this by name through reflection when it swaps graphs.
        readonly IDictionary registeredCreators = new Dictionary<DrawingObject, Func<DrawingObject, FrameworkElement>>();
        CancellationTokenSource layoutCancel;

        public LayoutEditor LayoutEditor { get; } = new LayoutEditor();

        /// <summary>When true the layout runs on a worker thread and LayoutComplete is raised on the
        /// thread that set the graph.</summary>
        public bool RunLayoutAsync { get; set; }

        /// <summary>The popup menu entries last handed in: caption and action.</summary>
        public IReadOnlyList<Tuple<string, VoidDelegate>> PopupMenuItems { get; private set; } = Array.Empty<Tuple<string, VoidDelegate>>();

        public IEnumerable<IViewerObject> Entities => entities;

        public event EventHandler LayoutStarted;
        public event EventHandler LayoutComplete;
        public event EventHandler<MsaglMouseEventArgs> MouseDown;
        public event EventHandler<MsaglMouseEventArgs> MouseUp;
        public event EventHandler<ObjectUnderMouseCursorChangedEventArgs> ObjectUnderMouseCursorChanged;

        public Graph Graph
        {
            get => graph;
            set
            {
                layoutCancel?.Cancel();
                graph = value;
                ClearViewerObjects();
                if (graph != null) StartLayout(graph);
            }
        }

        public IViewerObject ObjectUnderMouseCursor
        {
            get => objectUnderMouseCursor;
            private set
            {
                if (ReferenceEquals(objectUnderMouseCursor, value)) return;
                IViewerObject old = objectUnderMouseCursor;
                objectUnderMouseCursor = value;
                ObjectUnderMouseCursorChanged?.Invoke(this, new ObjectUnderMouseCursorChangedEventArgs(old, value));
            }
        }

        public void PopupMenus(params Tuple<string, VoidDelegate>[] menuItems) => PopupMenuItems = menuItems;

        /// <summary>Makes the object's drawing (a node's card) with the function instead of its label.</summary>
        public void RegisterLabelCreator(DrawingObject drawingObject, Func<DrawingObject, FrameworkElement> creator) =>
            registeredCreators[drawingObject] = creator;

        /// <summary>Redraws one object; nothing is drawn by this stand-in.</summary>
        public void Invalidate(IViewerObject objectToInvalidate) { }

        /// <summary>
        /// This is also empty, whereas the WPF graph control redraws its objects here.
        /// </summary>
        public void Invalidate() { }

        // Reached by the app through reflection to simulate a release of the mouse button.
        void OnMouseUp(MouseButtonEventArgs e)
        {
            // This stub always reports the pointer at 0,0, so X and Y are both 0. The WPF graph
            // control passes the cursor's position from the mouse event.
            MouseUp?.Invoke(this, new GvMouseEventArgs(e, new Point()));
        }

        void ClearViewerObjects()
        {
            registeredCreators.Clear();
            entities.Clear();
            viewerObjects.Clear();
            ObjectUnderMouseCursor = null;
        }

        void StartLayout(Graph g)
        {
            LayoutStarted?.Invoke(this, EventArgs.Empty);
            var cancel = new CancellationTokenSource();
            layoutCancel = cancel;
            if (!RunLayoutAsync)
            {
                Layout(g, cancel.Token);
                FinishLayout(g);
                return;
            }
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() => Layout(g, cancel.Token)).ContinueWith(t =>
            {
                if (t.IsFaulted || cancel.IsCancellationRequested) return;
                if (context != null) context.Post(_ => FinishLayout(g), null);
                else FinishLayout(g);
            }, TaskScheduler.Default);
        }

        void FinishLayout(Graph g)
        {
            if (!ReferenceEquals(g, graph)) return;
            BuildViewerObjects(g);
            LayoutComplete?.Invoke(this, EventArgs.Empty);
        }

        void BuildViewerObjects(Graph g)
        {
            foreach (DrawingNode node in g.Nodes)
            {
                // The label element here is a plain FrameworkElement that carries the label text
                // in Tag, and the creators stored by RegisterLabelCreator are never called. The
                // WPF graph control draws the label and uses a registered creator for that
                // object's drawing.
                var vnode = new VNode(node, new FrameworkElement { Tag = node.LabelText });
                entities.Add(vnode);
                viewerObjects[node] = vnode;
            }
            foreach (DrawingEdge edge in g.Edges)
            {
                var source = (VNode)viewerObjects[edge.SourceNode];
                var target = (VNode)viewerObjects[edge.TargetNode];
                var vedge = new VEdge(edge, source, target);
                source.outEdges.Add(vedge);
                target.inEdges.Add(vedge);
                entities.Add(vedge);
                viewerObjects[edge] = vedge;
            }
        }

        /// <summary>Builds the geometry graph (node boxes sized from their labels) and lays it out
        /// with the graph's settings, or layered settings in its layer direction.</summary>
        static void Layout(Graph g, CancellationToken cancellationToken)
        {
            var geometry = new GeometryGraph();
            var map = new Dictionary<DrawingNode, GeometryNode>();
            foreach (DrawingNode node in g.Nodes)
            {
                // Box sizes are estimated from the number of characters, 7 units each. For
                // example, a five-character label with the default padding of 2 gives a width of
                // max(20, 35 + 4) = 39 and a height of 24. The WPF graph control instead measures
                // the drawn label.
                double width = Math.Max(20, 7 * (node.LabelText?.Length ?? 0) + 2 * node.Attr.Padding);
                double height = 20 + 2 * node.Attr.Padding;
                ICurve boundary = node.Attr.Shape switch
                {
                    Shape.Circle => CurveFactory.CreateCircle(Math.Max(width, height) / 2, new Point()),
                    Shape.Ellipse => CurveFactory.CreateEllipse(width / 2, height / 2, new Point()),
                    Shape.Hexagon => CurveFactory.CreateHexagon(width, height, new Point()),
                    _ => CurveFactory.CreateRectangleWithRoundedCorners(width, height, node.Attr.XRadius, node.Attr.YRadius, new Point()),
                };
                var geometryNode = new GeometryNode(boundary, node);
                geometry.Nodes.Add(geometryNode);
                map[node] = geometryNode;
                node.GeometryNode = geometryNode;
            }
            foreach (DrawingEdge edge in g.Edges)
            {
                geometry.Edges.Add(new GeometryEdge(map[edge.SourceNode], map[edge.TargetNode]) { UserData = edge });
            }
            LayoutAlgorithmSettings settings = g.LayoutAlgorithmSettings ?? LayeredSettings(g.Attr);
            var cancelToken = new Core.CancelToken();
            using (cancellationToken.Register(() => cancelToken.Canceled = true))
            {
                LayoutHelpers.CalculateLayout(geometry, settings, cancelToken, null);
            }
        }

        static SugiyamaLayoutSettings LayeredSettings(GraphAttr attr)
        {
            var settings = new SugiyamaLayoutSettings();
            double angle = attr.LayerDirection switch
            {
                LayerDirection.LR => Math.PI / 2,
                LayerDirection.BT => Math.PI,
                LayerDirection.RL => -Math.PI / 2,
                _ => 0,
            };
            if (angle != 0) settings.Transformation = PlaneTransformation.Rotation(angle);
            return settings;
        }
    }
}
