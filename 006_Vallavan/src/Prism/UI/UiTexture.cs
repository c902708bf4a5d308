namespace Prism.UI;

// Pixel owner for any texture-like thing the core gives to a backend
// to measure or draw. Raster backends allocate their own surface and
// downcast; GPU backends just use `Width`/`Height` to allocate a
// backing texture sized to fit.
public abstract class UiTexture
{
	/// <summary>
	/// Pixel dimensions a backend uses to size its own surface or texture.
	/// </summary>
	public abstract int Width { get; }
	public abstract int Height { get; }
}
