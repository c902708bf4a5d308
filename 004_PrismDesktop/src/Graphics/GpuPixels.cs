namespace Prism.Desktop.Graphics;

// Pixel data with its size and format
public sealed record GpuPixels(byte[] Data, int Width, int Height, TextureFormat Format);
