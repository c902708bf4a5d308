using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Vallavan.Prism
{
    /// <summary>Walks of the visual tree.</summary>
    public static class TreeHelper
    {
        /// <summary>The elements of type T below the root in the visual tree, depth first, parents before their children.</summary>
        public static IEnumerable<T> VisualDescendants<T>(DependencyObject root) where T : DependencyObject
        {
            var pending = new Stack<DependencyObject>();
            pending.Push(root);
            while (pending.Count > 0)
            {
                DependencyObject element = pending.Pop();
                int count = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(element) : 0;
                for (int i = count - 1; i >= 0; i--)
                    pending.Push(VisualTreeHelper.GetChild(element, i));
                if (!ReferenceEquals(element, root) && element is T match)
                    yield return match;
            }
        }
    }
}
