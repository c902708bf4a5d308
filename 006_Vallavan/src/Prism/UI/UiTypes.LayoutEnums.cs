/*
 * Declares byte-backed layout enums for display, flex direction, alignment, box sizing and grid
 * flow, each starting at zero.
 */
namespace Prism.UI;

public enum DisplayMode : byte
{
    Flex, None, Contents, Block, Grid,
}

public enum FlexDirection : byte
{
    Column, ColumnReverse, Row, RowReverse,
}

public enum Align : byte
{
    Auto, FlexStart, Center, FlexEnd, Stretch, Baseline, SpaceBetween, SpaceAround, SpaceEvenly,
}

public enum BoxSizingMode : byte { BorderBox, ContentBox }

public enum GridAutoFlow : byte
{
    Row, Column, RowDense, ColumnDense,
}
