// Stand-in for Microsoft.Msagl.Drawing (not served by any registry here): the drawing-side graph
// model that the WPF app in 006_Vallavan builds (graph, nodes, edges, labels, attributes) with only
// the members the app calls. Geometry comes from the served AutomaticGraphLayout package.
using System;
using System.Collections.Generic;
using System.Linq;
using GeometryNode = Microsoft.Msagl.Core.Layout.Node;

namespace Microsoft.Msagl.Drawing
{
    public delegate void VoidDelegate();

    public enum LayerDirection { TB, LR, BT, RL, None }

    public enum Shape { Box, Ellipse, Circle, Hexagon, Diamond, Plaintext, DrawFromGeometry }

    public enum Style { None, Dashed, Dotted, Bold, Rounded, Filled, Invis }

    public enum ArrowStyle { NonSpecified, None, Normal, Tee, Diamond, ODiamond, Generalization }

    [Flags]
    public enum FontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }

    public struct Color : IEquatable<Color>
    {
        public Color(byte r, byte g, byte b) : this(255, r, g, b) { }

        public Color(byte a, byte r, byte g, byte b)
        {
            A = a; R = r; G = g; B = b;
        }

        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color Transparent => new Color(0, 255, 255, 255);
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);

        public bool Equals(Color other) => A == other.A && R == other.R && G == other.G && B == other.B;
        public override bool Equals(object obj) => obj is Color other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(A, R, G, B);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    /// <summary>Any object of the drawing graph; UserData carries the caller's own value.</summary>
    public abstract class DrawingObject
    {
        public object UserData { get; set; }
    }

    public class AttributeBase
    {
        private protected List<Style> styles = new List<Style>();

        public Color Color { get; set; } = Color.Black;
        public double LineWidth { get; set; } = 1;
        public string Id { get; set; }
        public IEnumerable<Style> Styles => styles;

        public void AddStyle(Style style)
        {
            if (!styles.Contains(style)) styles.Add(style);
        }
    }

    public class NodeAttr : AttributeBase
    {
        public Shape Shape { get; set; } = Shape.Box;
        public Color FillColor { get; set; } = Color.Transparent;
        public double XRadius { get; set; } = 3;
        public double YRadius { get; set; } = 3;
        public double Padding { get; set; } = 2;
        public double LabelWidthToHeightRatio { get; set; } = 1;
        public double ClusterLabelMargin { get; set; } = 1;
        public double LabelMargin { get; set; } = 1;

        public NodeAttr Clone()
        {
            var copy = (NodeAttr)MemberwiseClone();
            copy.styles = new List<Style>(styles);
            return copy;
        }
    }

    public class EdgeAttr : AttributeBase
    {
        public int Separation { get; set; } = 1;
        public int Length { get; set; } = 1;
        public double Weight { get; set; } = 1;
        public double ArrowheadLength { get; set; } = 10;
        public ArrowStyle ArrowheadAtSource { get; set; } = ArrowStyle.NonSpecified;
        public ArrowStyle ArrowheadAtTarget { get; set; } = ArrowStyle.NonSpecified;

        public EdgeAttr Clone()
        {
            var copy = (EdgeAttr)MemberwiseClone();
            copy.styles = new List<Style>(styles);
            return copy;
        }
    }

    public class GraphAttr : AttributeBase
    {
        public LayerDirection LayerDirection { get; set; } = LayerDirection.TB;
        public Color BackgroundColor { get; set; } = Color.Transparent;
        public double Margin { get; set; } = 10;
    }

    public class Label : DrawingObject
    {
        public Label() { }

        public Label(string text) { Text = text; }

        public string Text { get; set; }
        public Color FontColor { get; set; } = Color.Black;
        public FontStyle FontStyle { get; set; } = FontStyle.Regular;
        public double FontSize { get; set; } = 12;
        public DrawingObject Owner { get; set; }

        public override string ToString() => Text;
    }

    public class Node : DrawingObject
    {
        public Node(string id)
        {
            Id = id;
            Label = new Label(id) { Owner = this };
            Attr = new NodeAttr { Id = id };
        }

        public string Id { get; }
        public NodeAttr Attr { get; set; }
        public Label Label { get; set; }

        public string LabelText
        {
            get => Label?.Text;
            set
            {
                if (Label == null) Label = new Label { Owner = this };
                Label.Text = value;
            }
        }

        /// <summary>The node of the geometry graph the last layout placed; null before a layout.</summary>
        public GeometryNode GeometryNode { get; set; }

        internal readonly List<Edge> outEdges = new List<Edge>();
        internal readonly List<Edge> inEdges = new List<Edge>();
        public IEnumerable<Edge> OutEdges => outEdges;
        public IEnumerable<Edge> InEdges => inEdges;
        public IEnumerable<Edge> Edges => outEdges.Concat(inEdges);

        public override string ToString() => Id;
    }

    public class Edge : DrawingObject
    {
        /// <summary>An edge between two node ids that no graph holds yet; AddEdge joins it to nodes.</summary>
        public Edge(string source, string labelText, string target)
        {
            Source = source;
            Target = target;
            Attr = new EdgeAttr();
            if (labelText != null) Label = new Label(labelText) { Owner = this };
        }

        public Edge(Node sourceNode, Node targetNode) : this(sourceNode.Id, null, targetNode.Id)
        {
            SourceNode = sourceNode;
            TargetNode = targetNode;
        }

        public string Source { get; }
        public string Target { get; }
        public Node SourceNode { get; internal set; }
        public Node TargetNode { get; internal set; }
        public EdgeAttr Attr { get; set; }
        public Label Label { get; set; }
        public string LabelText => Label?.Text;

        public override string ToString() => $"{Source} -> {Target}";
    }

    public class Graph : DrawingObject
    {
        readonly Dictionary<string, Node> nodes = new Dictionary<string, Node>();
        readonly List<Edge> edges = new List<Edge>();

        public Graph() : this("") { }

        public Graph(string label)
        {
            Label = new Label(label) { Owner = this };
        }

        public GraphAttr Attr { get; set; } = new GraphAttr();
        public Label Label { get; set; }
        /// <summary>
        /// Starts as null in this stub, whereas MSAGL's Graph starts with layered (Sugiyama)
        /// settings. While it stays null, the stub's viewer makes its own layered settings from
        /// Attr.LayerDirection.
        /// </summary>
        public Core.Layout.LayoutAlgorithmSettings LayoutAlgorithmSettings { get; set; }

        public IEnumerable<Node> Nodes => nodes.Values;
        public IEnumerable<Edge> Edges => edges;
        public int NodeCount => nodes.Count;
        public int EdgeCount => edges.Count;

        public void AddNode(Node node)
        {
            nodes[node.Id] = node;
        }

        public Node AddNode(string id)
        {
            Node node = FindNode(id);
            if (node == null)
            {
                node = new Node(id);
                AddNode(node);
            }
            return node;
        }

        public Node FindNode(string id) => id != null && nodes.TryGetValue(id, out Node node) ? node : null;

        /// <summary>Adds the edge, creating the end nodes its ids name when the graph lacks them.</summary>
        public Edge AddEdge(Edge edge)
        {
            edge.SourceNode ??= AddNode(edge.Source);
            edge.TargetNode ??= AddNode(edge.Target);
            edge.SourceNode.outEdges.Add(edge);
            edge.TargetNode.inEdges.Add(edge);
            edges.Add(edge);
            return edge;
        }

        public Edge AddEdge(string source, string target) => AddEdge(new Edge(source, null, target));

        public Edge AddEdge(string source, string labelText, string target) => AddEdge(new Edge(source, labelText, target));
    }

    /// <summary>An object the viewer shows for a drawing object.</summary>
    public interface IViewerObject
    {
        DrawingObject DrawingObject { get; }
        bool MarkedForDragging { get; set; }
    }

    public interface IViewerNode : IViewerObject
    {
        Node Node { get; }
    }

    public interface IViewerEdge : IViewerObject
    {
        Edge Edge { get; }
        IViewerNode Source { get; }
        IViewerNode Target { get; }
    }

    public class ObjectUnderMouseCursorChangedEventArgs : EventArgs
    {
        public ObjectUnderMouseCursorChangedEventArgs(IViewerObject oldObject, IViewerObject newObject)
        {
            OldObject = oldObject;
            NewObject = newObject;
        }

        public IViewerObject OldObject { get; }
        public IViewerObject NewObject { get; }
    }

    public abstract class MsaglMouseEventArgs : EventArgs
    {
        public abstract bool RightButtonIsPressed { get; }
        public abstract int X { get; }
        public abstract int Y { get; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Tracks which viewer objects are selected for dragging. The app reaches its three selection
    /// methods by name through reflection, so they stay non-public.
    /// </summary>
    public class LayoutEditor
    {
        readonly List<IViewerObject> dragGroup = new List<IViewerObject>();

        public IEnumerable<IViewerObject> DragGroup => dragGroup;

        public void TryToStartDraggingForOurDragObject(IViewerObject obj) => SelectObjectForDragging(obj);

        public void DoNotDragThisObject(IViewerObject obj) => UnselectObjectForDragging(obj);

        void SelectObjectForDragging(IViewerObject obj)
        {
            if (obj.MarkedForDragging) return;
            obj.MarkedForDragging = true;
            dragGroup.Add(obj);
        }

        void UnselectObjectForDragging(IViewerObject obj)
        {
            obj.MarkedForDragging = false;
            dragGroup.Remove(obj);
        }

        void UnselectEverything()
        {
            foreach (IViewerObject obj in dragGroup.ToList()) UnselectObjectForDragging(obj);
        }
    }
}
