using System.Numerics;

namespace Prism.UI;

//* Measure callback for a panel with intrinsic content: returns the content size for the given
// width and height under their constraints
public delegate Vector2 PanelMeasureFunction(float width, MeasureConstraint widthMode, float height, MeasureConstraint heightMode);
