namespace Prism.Desktop.Graphics;

/// <summary>The color and depth formats and the sample count a pipeline is created for.</summary>
public readonly record struct RenderTargetInfo(TextureFormat ColorFormat, TextureFormat? DepthFormat, int Samples);
