namespace Vallavan.Prism
{
  public static partial class WorkspaceSourceView
  {
    /// <summary>Whether the position is a character of a source of the length given (0 to length - 1).</summary>
    internal static bool positionInSource(int sourceLength, int position) => position >= 0 && position < sourceLength;
  }
}
