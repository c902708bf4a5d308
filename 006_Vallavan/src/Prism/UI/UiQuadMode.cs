namespace Prism.UI;

//* Which fragment branch of prism.ui.slang a quad record selects - the enum NAME becomes the
// render-state key suffix (Quad.Hot: one "Quad" id, two variants) and the shader's uint mode
// constant (kModeBox..Mode_* in prism.ui.generated.slang), so QuadRecord.Mode below is the packing
// source of truth - no literals on either side
//
// Note: These must stay sequential 0..N - StateCaches.UiQuad dispatch tables are sized by the last one,
// so a gap would force a rebuild of the cache. Also, a new mode needs its handler in the GraphicsLayer.cs render loop and a StateCaches.UiQuad dispatch entry before producers may emit it - both native builds warn on the unhandled enum value
public enum UiQuadMode : byte
{
  Box,
  Shadow,
  InsetShadow,
  Glyph,
  Backdrop,
  LayerBegin,
  /// <summary>
  /// Add new modes after Layer so that existing numbers stay sequential and unchanged.
  /// </summary>
  Layer
}
