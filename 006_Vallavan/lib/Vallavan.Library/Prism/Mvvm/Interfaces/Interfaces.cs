namespace Vallavan.Prism.Mvvm.Interfaces;

/// <summary>A node of a tree that knows its parent; the root's parent is null.</summary>
public interface ITreeNode
{
    ITreeNode Parent { get; set; }
}

/// <summary>A list item that shows several lines, one of which may be selected (-1 when none is).</summary>
public interface ILineItem
{
    int LineCount { get; }

    int SelectedLine { get; }

    /// <summary>How far down the item the selected line starts.</summary>
    double SelectedLineOffset { get; }
}

/// <summary>Something the user can bookmark.</summary>
public interface IBookmarkable
{
    bool IsBookmarked { get; }
}

/// <summary>A view model whose text can be copied to the clipboard as its view shows it.</summary>
public interface IClipboardTextFormattable
{
}

/// <summary>A view model that never changes once made: it is replaced, not updated.</summary>
public interface IUnchanging
{
}

/// <summary>An item a filtered collection view shows only while IncludeInView says so.</summary>
public interface ISupportFiltering<T> where T : ISupportFiltering<T>
{
    bool IncludeInView();
}

/// <summary>Progress that reports steps as they start.</summary>
public interface ICompleteProgress<in T> : IProgress<T>
{
}

/// <summary>A line an IDrawnLines element draws: the item and where it stands.</summary>
public readonly struct DrawnLine
{
    public DrawnLine(object item, double top, double height)
    {
        this.Item = item;
        this.Top = top;
        this.Height = height;
    }

    public object Item { get; }

    public double Top { get; }

    public double Height { get; }
}

/// <summary>
/// An element that draws the lines of a list itself: it says which items it draws and how high each
/// is, measures an item before it is shown (Prepare gives its width), and is handed the lines to show
/// (Show gives the widest line's width).
/// </summary>
public interface IDrawnLines
{
    bool Draws(object item);

    double HeightOf(object item);

    double Prepare(object item);

    double Show(IReadOnlyList<DrawnLine> shown);
}
