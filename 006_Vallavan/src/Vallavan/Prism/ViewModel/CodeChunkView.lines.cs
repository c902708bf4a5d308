using System.ComponentModel;

namespace Vallavan.Prism.ViewModel
{
    // The handlers CodeChunkView.Attach subscribes to its lines and its chunk, which CodeChunkView.cs
    // leaves out.
    public partial class CodeChunkView
    {
        /// <summary>A line's marking moved: the margin glyphs are built again on the next measure.</summary>
        internal void HandleLinePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(CodeLineViewModel.MarkingType))
            {
                this.glyphsCurrent = false;
                this.InvalidateMeasure();
            }
        }

        /// <summary>
        /// The chunk's selected line moved: the background is drawn again, and the line is brought into
        /// view (the list brings a chunk in as it is selected, not a move within the selected chunk).
        /// </summary>
        internal void HandleChunkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(CodeChunkViewModel.SelectedLine))
            {
                this.DrawBackground();
                if (this.chunk is { SelectedLine: >= 0 } selected)
                    this.BringIntoView(new System.Windows.Rect(0d, this.SlotTop(selected.SelectedLine), this.ActualWidth, this.Pitch));
            }
        }
    }
}

namespace Vallavan.Prism.ViewModel
{
    public partial class CodeChunkView
    {
        /// <summary>Back in the visual tree: listens to its chunk and lines again (once).</summary>
        internal void OnLoaded(System.ComponentModel.PropertyChangedEventHandler lineHandler, System.ComponentModel.PropertyChangedEventHandler chunkHandler)
        {
            this.Detach();
            this.Attach();
        }

        /// <summary>Out of the visual tree: stops listening, so a chunk that lives on does not hold the view.</summary>
        internal void OnUnloaded(System.ComponentModel.PropertyChangedEventHandler lineHandler, System.ComponentModel.PropertyChangedEventHandler chunkHandler) =>
            this.Detach();
    }
}
