/*
 * Holds a root panel, a scale factor, a text engine and a texture provider together as one
 * read-only value, each set once by the constructor.
 */
using Prism.Layout;

namespace Prism.UI;

    public readonly struct PaintContext
    {
        public PaintContext(RootPanel root, float scale, ITextEngine text, IUiTextureProvider textures)
        {
            Root = root;
            Scale = scale;
            Text = text;
            Textures = textures;
        }

        public RootPanel Root { get; }
        public float Scale { get; }
        public ITextEngine Text { get; }
        public IUiTextureProvider Textures { get; }
    }
