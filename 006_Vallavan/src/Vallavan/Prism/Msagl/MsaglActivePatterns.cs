/*
 * Exposes F# value-option matchers over MSAGL objects. ViewerNode and ViewerEdge test an
 * IViewerObject's runtime type with an as cast, and UserData reads a drawing object's UserData. A
 * mismatch, a null object or null user data gives ValueNone. MsaglExtensions.TryGetUserData builds
 * on UserData.
 */
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;

namespace Vallavan.Prism.Msagl
{
  [AutoOpen]
  public static partial class MsaglActivePatterns
  {
    public static FSharpValueOption<IViewerNode> ViewerNode(
      IViewerObject viewerObject)
    {
      // A null viewerObject also lands in ValueNone here, because the as cast yields null rather
      // than throwing.
      IViewerNode viewerNode = viewerObject as IViewerNode;
      if (viewerNode != null)
      {
        return FSharpValueOption<IViewerNode>.NewValueSome(viewerNode);
      }
      else
        return FSharpValueOption<IViewerNode>.ValueNone;
    }

    public static FSharpValueOption<IViewerEdge> ViewerEdge(
      IViewerObject viewerObject)
    {
      IViewerEdge viewerEdge = viewerObject as IViewerEdge;
      if (viewerEdge != null)
      {
        return FSharpValueOption<IViewerEdge>.NewValueSome(viewerEdge);
      }
      else
        return FSharpValueOption<IViewerEdge>.ValueNone;
    }

    /// <summary>
    /// ValueSome with the object's user data, ValueNone when it has none or the object is null.
    /// </summary>
    public static FSharpValueOption<object> UserData(DrawingObject drawingObject)
    {
      object userData = drawingObject?.UserData;
      return userData != null ? FSharpValueOption<object>.NewValueSome(userData) : FSharpValueOption<object>.ValueNone;
    }
  }
}
