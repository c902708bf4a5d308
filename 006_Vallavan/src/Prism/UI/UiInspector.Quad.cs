using System.Numerics;

namespace Prism.UI;

public static partial class UiInspector
{
    /// <summary>Queues a transparent box quad over <paramref name="rect"/> for the caller to fill in.</summary>
    private static ref UiQuad Quad(UiDrawList list, UiRect rect, Matrix3x2 transform)
    {
        ref UiQuad quad = ref list.Add();
        quad.Mode = UiQuadMode.Box;
        quad.Rect = rect;
        quad.Color = UiColor.Transparent;
        quad.Transform = transform;
        return ref quad;
    }
}
