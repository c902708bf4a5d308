using System.Windows;
using System.Windows.Controls;

namespace Vallavan.Prism.Mvvm
{
    /// <summary>
    /// What views attach to their elements, as the app's callers name it (AttachedProperties.X):
    /// the style spans of a code snippet, and an element's tooltip and context menu as automation
    /// realizes them.
    /// </summary>
    public static class AttachedProperties
    {
        /// <summary>
        /// A piece of a snippet drawn in one skin style: its line and column in the snippet (from 0),
        /// its length and the key of the style.
        /// </summary>
        [Serializable]
        public sealed record SnippetStyleSpan(int Line, int Column, int Length, string StyleKey);

        /// <summary>An element's tooltip, as it would open.</summary>
        public static class DeferredToolTipService
        {
            /// <summary>The tooltip the element carries (its content or a ToolTip), or null.</summary>
            public static object Realize(FrameworkElement element) => element?.ToolTip;
        }

        /// <summary>An element's context menu, as it would open.</summary>
        public static class DeferredContextMenuService
        {
            /// <summary>The context menu the element carries, or null.</summary>
            public static ContextMenu Realize(FrameworkElement element) => element?.ContextMenu;
        }
    }
}
