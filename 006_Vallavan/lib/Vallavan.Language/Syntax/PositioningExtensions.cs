namespace Vallavan.Syntax
{
    /// <summary>The placement's arrow, read off the placement itself.</summary>
    public static class PositioningExtensions
    {
        public static char Arrow(this Positioning positioning) => Extensions.PositioningArrow(positioning);
    }
}
