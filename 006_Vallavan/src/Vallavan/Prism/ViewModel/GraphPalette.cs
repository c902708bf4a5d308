/*
 * Supplies the colors and template objects used to draw the relation graph. Every public property
 * re-reads a static member of Startup.ExploreTableRelations on each access, so no palette state is
 * held here. Brushes returns WPF brushes, while Colors and StyleTemplateObjects return MSAGL types
 * for the graph itself. toMsaglColor converts a WPF brush's color into an MSAGL color.
 */
using Microsoft.FSharp.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Microsoft.Msagl.Drawing; // Needed for Node, Edge, Graph, Color in palette.
using Node = Microsoft.Msagl.Drawing.Node;
using Color = Microsoft.Msagl.Drawing.Color;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// The GraphPalette module holds the colors and brushes used to draw the relation graph.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class GraphPalette
    {
        /// <summary>
        /// Converts by reading only the brush's Color, so brush-level settings such as Opacity are
        /// not carried over. For example, a brush whose color is #80FF0000 becomes an MSAGL color
        /// with alpha 128, red 255, green 0 and blue 0. It is internal, so it is visible only
        /// inside this assembly.
        /// </summary>
        internal static Microsoft.Msagl.Drawing.Color toMsaglColor(System.Windows.Media.SolidColorBrush brush) {
            var sysColor = brush.Color;
            // The MSAGL constructor takes alpha first, matching the A, R, G, B order used here;
            // passing R first would shift every channel.
            return new Microsoft.Msagl.Drawing.Color(sysColor.A, sysColor.R, sysColor.G, sysColor.B);
        }

        /// <summary>
        /// Each brush getter is expression-bodied, so a read returns whatever ExploreTableRelations
        /// exposes at that moment rather than a value captured once here.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
        public static class Brushes
        {
            /// <summary>
            /// Default color of an unselected node
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static SolidColorBrush DefaultNode => global::Vallavan.Prism.Startup.ExploreTableRelations.DefaultNodeBrush;

            /// <summary>
            /// Default color of an unselected edge
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static SolidColorBrush DefaultEdge => global::Vallavan.Prism.Startup.ExploreTableRelations.DefaultEdgeBrush;

            /// <summary>
            /// Color of an edge under the mouse cursor
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static SolidColorBrush EdgeUnderCursor => global::Vallavan.Prism.Startup.ExploreTableRelations.EdgeUnderCursorBrush;

            /// <summary>
            /// Color of a context node
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static SolidColorBrush ContextNode => global::Vallavan.Prism.Startup.ExploreTableRelations.ContextNodeBrush;

            /// <summary>
            /// Default fill color of a historic node
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static SolidColorBrush HistoricNodeFill => global::Vallavan.Prism.Startup.ExploreTableRelations.HistoricNodeFillBrush;

            /// <summary>
            /// WPF-brush form of the transparent node styling; Colors.TransparentNode reads a
            /// separate member, so the two are not tied together in this code.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static SolidColorBrush TransparentNode => global::Vallavan.Prism.Startup.ExploreTableRelations.TransparentNodeBrush;
        }

        /// <summary>
        /// Holds values already in MSAGL's Color type, for graph attributes that take an MSAGL
        /// color rather than a WPF brush.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
        public static class Colors
        {
            /// <summary>
            /// Forwards to ExploreTableRelations.TransparentNodeColor on every read.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static Microsoft.Msagl.Drawing.Color TransparentNode => global::Vallavan.Prism.Startup.ExploreTableRelations.TransparentNodeColor;
        }
    }

    /// <summary>
    /// Exposes a template node and edge from ExploreTableRelations for use in styling the graph.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class StyleTemplateObjects
    {
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static Microsoft.Msagl.Drawing.Node Node => global::Vallavan.Prism.Startup.ExploreTableRelations.TemplateNode;

        /// <summary>
        /// Forwards to ExploreTableRelations.TemplateEdge on every read, like Node above.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static Microsoft.Msagl.Drawing.Edge Edge => global::Vallavan.Prism.Startup.ExploreTableRelations.TemplateEdge;
    }
}
