namespace Prism.Desktop.Graphics;

// The GPU is gone.
public sealed class GpuLostException(string message) : Exception(message);
