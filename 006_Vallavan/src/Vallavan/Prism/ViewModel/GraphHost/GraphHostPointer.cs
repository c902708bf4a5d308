using System;
using System.Windows;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;

namespace Vallavan.Prism.ViewModel.GraphHost
{
    /// Pointer location in the shared GraphHostContent's coordinate space.
    [Serializable]
    public sealed class GraphHostPointer
    {
        /// <summary>
        /// None means the pointer is over no viewer element.
        /// </summary>
        internal FSharpOption<IViewerObject> viewerObject;
        internal Point position;
        /// <summary>
        /// True when the selection adds to the current one.
        /// </summary>
        internal bool isAdditiveSelection;

        public GraphHostPointer(FSharpOption<IViewerObject> viewerObject, Point position,
            bool isAdditiveSelection)
        {
            this.viewerObject = viewerObject;
            this.position = position;
            this.isAdditiveSelection = isAdditiveSelection;
        }

        public FSharpOption<IViewerObject> ViewerObject => viewerObject;

        public Point Position => position;

        public bool IsAdditiveSelection => isAdditiveSelection;

        /// <summary>
        /// Lists every property by name, so the text shows each field rather than just the type
        /// name.
        /// </summary>
        public override string ToString()
        {
            return "GraphHostPointer { ViewerObject = " + ViewerObject
                + "; Position = " + Position
                + "; IsAdditiveSelection = " + IsAdditiveSelection + " }";
        }
    }
}
