namespace Prism.UI;

// Know how to produce a texture from a filesystem path. Per-backend;
// Prism.Core uses the interface so that it can stay agnostic about
// raster vs GPU image loading.
public interface IUiTextureProvider
{
	/// <summary>
	/// Produces the texture for a path; Unload is keyed by the same path.
	/// </summary>
	UiTexture Load(string path);

	// Release a texture the provider handed out. Backends that own
	// native resources (GPU images, GDI bitmaps) must implement this;
	// the default no-op is correct for purely managed providers that
	// leave reclamation to the GC.
	void Unload(string path) { }
}
