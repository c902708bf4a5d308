namespace Prism.Layout;

/// <summary>The layout pass.</summary>
internal static partial class Engine
{
    public static void CalculateRoot(LayoutNode root, float width, float height)
    {
    }
}
