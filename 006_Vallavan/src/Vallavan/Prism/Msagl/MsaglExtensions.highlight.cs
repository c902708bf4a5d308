using System.Reflection;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;

namespace Vallavan.Prism.Msagl
{
  public static partial class MsaglExtensions
  {
    /// <summary>
    /// Highlights an object as the viewer does under the mouse: it becomes the viewer's object under
    /// the mouse cursor (the setter is non-public) and stays so until the pointer moves elsewhere.
    /// </summary>
    public static void highlight(GraphViewer viewer, IViewerObject viewerObject)
    {
      typeof(GraphViewer).GetProperty("ObjectUnderMouseCursor", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?.GetSetMethod(true)
        ?.Invoke(viewer, new object[] { viewerObject });
    }
  }
}
