using System.Numerics;

namespace Prism.UI;

/// <summary>Per-panel stacking state gathered while walking the tree in Panel.Children order.
/// Entries are deferred here for later painting.</summary>
internal sealed class StackingScope
{
    /// <summary>
    /// Entries stay in the order Defer was called, which follows Panel.Children order during the
    /// walk.
    /// </summary>
    public readonly List<Entry> Entries = [];

    /// <summary>
    /// ClipRadii defaults to all zero, which gives a clip whose corners have zero radius.
    /// </summary>
    public void Defer(Panel panel, float z, Matrix3x2 transform, bool hasTransform,
        float opacity, bool pointerEvents, bool deleting, Vector4 clip, Vector4 clipRadii = default) =>
        Entries.Add(new Entry
        {
            Panel = panel, Z = z, Transform = transform, HasTransform = hasTransform,
            Opacity = opacity, PointerEvents = pointerEvents, Deleting = deleting, Clip = clip,
            ClipRadii = clipRadii,
        });

    internal struct Entry
    {
        public Panel Panel;
        public float Z;
        public Matrix3x2 Transform;
        public bool HasTransform;
        public float Opacity;
        public bool PointerEvents;
        // See Panel.IsDeleting.
        public bool Deleting;
        /// <summary>
        /// Clip is stored as given; its component layout is set by the callers of Defer.
        /// </summary>
        public Vector4 Clip;
        // Per-corner radii matching Clip.
        public Vector4 ClipRadii;
    }
}
