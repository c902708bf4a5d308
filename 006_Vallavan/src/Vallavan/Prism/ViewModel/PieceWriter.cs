namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Accumulates pieces while tracking a horizontal x position, so each new piece can be placed after
/// the previous ones.
/// </summary>
[System.Serializable]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
internal partial class PieceWriter
{
    /// <summary>
    /// Collected pieces.
    /// </summary>
    internal System.Collections.Generic.List<Piece> pieces;

    /// <summary>
    /// The current x coordinate.
    /// </summary>
    internal double x;
}
