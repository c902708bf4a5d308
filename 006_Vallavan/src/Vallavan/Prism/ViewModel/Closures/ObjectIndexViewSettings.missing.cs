/*
 * Constructors that bind the index level's sorting and move-up and move-down command closures to
 * the IndexLevelViewModel they act on.
 */
namespace Vallavan.Prism.ViewModel.Closures;

// The constructors the index level's command closures are made with (selectSorting, canMoveUp,
// moveUp, canMoveDown, moveDown).
static partial class ObjectIndexViewSettings
{
    internal sealed partial class SelectSorting<T>
    {
        /// <summary>
        /// Storing the level here is what lets the closure's Invoke act on that one level.
        /// </summary>
        internal SelectSorting(IndexLevelViewModel @this) => this.@this = @this;
    }

    internal sealed partial class CanMoveUp<T>
    {
        internal CanMoveUp(IndexLevelViewModel @this) => this.@this = @this;
    }

    internal sealed partial class MoveUp<T>
    {
        internal MoveUp(IndexLevelViewModel @this) => this.@this = @this;
    }

    internal sealed partial class CanMoveDown<T>
    {
        internal CanMoveDown(IndexLevelViewModel @this) => this.@this = @this;
    }

    internal sealed partial class MoveDown<T>
    {
        internal MoveDown(IndexLevelViewModel @this) => this.@this = @this;
    }
}
