/*
 * Byte-backed ids for every style property, numbered from zero in declaration order, so any id can
 * index an array of length Count directly.
 */
namespace Prism.UI;

//* Every style property a panel can carry. Count is one past the last real id, for sizing
// per-element override tables.
//
// Keep this in the same order as the block in ui.css that routes these properties to the record
public enum StyleProperty : byte
{
  /// <summary>
  /// Display is id zero. Ids are implicit, so inserting, removing or moving a name renumbers every
  /// id after it.
  /// </summary>
  Display, Position, Left, Top, Right, Bottom,
  Width, Height, MinWidth, MinHeight, MaxWidth, MaxHeight,
  MarginLeft, MarginTop, MarginRight, MarginBottom,
  PaddingLeft, PaddingTop, PaddingRight, PaddingBottom,
  BorderLeftWidth, BorderTopWidth, BorderRightWidth, BorderBottomWidth,
  FlexDirection, FlexWrap, FlexGrow, FlexShrink, FlexBasis,
  JustifyContent, AlignItems, AlignSelf, AlignContent,
  RowGap, ColumnGap, AspectRatio, OverflowX, OverflowY, ZIndex,
  GridTemplateColumns, GridTemplateRows, GridTemplateAreas,
  GridAutoColumns, GridAutoRows, GridAutoFlow,
  GridColumnStart, GridColumnEnd, GridRowStart, GridRowEnd,
  JustifyItems, JustifySelf,
  /// <summary>
  /// Background size and position are split into separate X and Y longhands, each with its own id.
  /// </summary>
  Opacity, BackgroundColor, BackgroundImage, BackgroundSizeX, BackgroundSizeY,
  BackgroundPositionX, BackgroundPositionY, BackgroundRepeat, BackgroundTint,
  BorderLeftColor, BorderTopColor, BorderRightColor, BorderBottomColor,
  /// <summary>
  /// Corner radii run clockwise from the top-left corner. This differs from the left, top, right,
  /// bottom order of the edge groups above.
  /// </summary>
  BorderTopLeftRadius, BorderTopRightRadius, BorderBottomRightRadius, BorderBottomLeftRadius,
  BoxShadow,
  Transform, TransformOriginX, TransformOriginY,
  BackdropFilter, Filter,
  /// <summary>
  /// The mask group repeats the background group's split into X and Y longhands for size and
  /// position.
  /// </summary>
  MaskImage, MaskSizeX, MaskSizeY, MaskPositionX, MaskPositionY, MaskRepeat, MaskMode,
  MixBlendMode, Isolation,
  ScrollbarWidth, ScrollbarThumbColor, ScrollbarTrackColor, ScrollbarGutter,
  FontColor, FontFamily, FontSize, FontWeight, FontStyle, TextAlign, TextShadow,
  WhiteSpace, TextTransform, LetterSpacing, LineHeight, TextOverflow,
  PointerEvents, Cursor, SoundIn, SoundOut,
  Content, BorderStyle, OutlineWidth, OutlineColor, OutlineOffset, OutlineStyle,
  BoxSizing, ObjectFit, ObjectPositionX, ObjectPositionY, ImageRendering,
  Order,
  BorderImageSource, BorderImageSlice, BorderImageWidth, BorderImageOutset, BorderImageRepeat,
  BorderImageTint,
  OverscrollBehaviorX, OverscrollBehaviorY, ScrollBehavior,
  TextDecorationLine, TextDecorationColor, TextDecorationStyle,
  TextDecorationThickness, TextUnderlineOffset,
  TextStrokeWidth, TextStrokeColor,
  WordBreak, WordSpacing, FontVariantNumeric,
  CaretColor,
  Transition,
  AnimationName, AnimationDuration, AnimationDelay, AnimationIterationCount,
  AnimationDirection, AnimationFillMode, AnimationTimingFunction, AnimationPlayState,
  /// <summary>
  /// Count must stay last. With a byte base type, at most 255 real ids fit before Count itself
  /// overflows.
  /// </summary>
  Count
}
