namespace Vallavan.Prism.ViewModel;

internal partial class PieceWriter
{
    internal PieceWriter()
    {
        this.pieces = new System.Collections.Generic.List<Piece>();
    }

    /// <summary>Places a piece of the given width at the current x, then moves x past it.</summary>
    internal void Add(PieceShape shape, double width, Offered offer)
    {
        this.pieces.Add(new Piece(shape, this.x, width, offer));
        this.x += width;
    }
}
