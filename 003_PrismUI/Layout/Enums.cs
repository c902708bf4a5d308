namespace Prism.Layout;

// The numbers of these enums are the ones Prism.UI's stylesheet parser stores for each keyword
// (Styles.ParseEnum), so a stored value is cast straight to the engine's enum.

/// <summary>The writing direction a layout pass runs in.</summary>
public enum Direction : byte { LTR }

/// <summary>How a node takes part in layout: flex container, hidden, replaced by its children,
/// block container or grid container.</summary>
public enum Display : byte { Flex, None, Contents, Block, Grid }

/// <summary>Static and Relative stay in flow (Relative shifts by its offsets); Absolute is placed
/// in its parent's padding box, Fixed in the root's.</summary>
public enum PositionType : byte { Static, Relative, Absolute, Fixed }

/// <summary>The main axis of a flex container.</summary>
public enum FlexDirection : byte { Column, ColumnReverse, Row, RowReverse }

/// <summary>Whether flex items break onto several lines.</summary>
public enum Wrap : byte { NoWrap, Wrap, WrapReverse }

/// <summary>justify-content: how free space on the main axis is shared.</summary>
public enum Justify : byte { FlexStart, Center, FlexEnd, SpaceBetween, SpaceAround, SpaceEvenly, Stretch }

/// <summary>align-items, align-self, align-content, justify-items and justify-self.</summary>
public enum Align : byte { Auto, FlexStart, Center, FlexEnd, Stretch, Baseline, SpaceBetween, SpaceAround, SpaceEvenly }

/// <summary>Whether width and height set the border box or the content box.</summary>
public enum BoxSizing : byte { BorderBox, ContentBox }

/// <summary>A node's overflow; a node that does not show its overflow may shrink below its content.</summary>
public enum Overflow : byte { Visible, Hidden, Scroll }

/// <summary>The direction grid items without a definite place are placed in, densely or not.</summary>
public enum GridAutoFlow : byte { Row, Column, RowDense, ColumnDense }

/// <summary>An edge of a style's margin, padding, border or position.</summary>
public enum Edge : byte { Left, Top, Right, Bottom }

/// <summary>An edge of a computed layout.</summary>
public enum PhysicalEdge : byte { Left, Top, Right, Bottom }

/// <summary>The gap between columns or between rows.</summary>
public enum Gutter : byte { Column, Row }

/// <summary>How a measure function's width or height constrains it: not at all, exactly, as a
/// most, or to the narrowest the content allows.</summary>
public enum MeasureMode : byte { Undefined, Exactly, AtMost, MinContent }
