using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;

namespace Vallavan.Prism.Msagl
{
  public static partial class MsaglActivePatterns
  {
    /// <summary>
    /// ValueSome with the user data of the viewer object's drawing object (the view model behind
    /// a node or edge), ValueNone for a null object or one without user data.
    /// </summary>
    public static FSharpValueOption<object> tryViewerUserData(IViewerObject viewerObject) =>
      UserData(viewerObject?.DrawingObject);

    /// <summary>ValueSome only when the object is a viewer node.</summary>
    public static FSharpValueOption<IViewerNode> tryViewerNode(IViewerObject viewerObject) =>
      ViewerNode(viewerObject);
  }
}
