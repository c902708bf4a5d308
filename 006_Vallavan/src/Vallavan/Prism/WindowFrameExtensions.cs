using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Vallavan.Prism
{
    /// <summary>Lookups of the elements of the page a window's named frame shows.</summary>
    public static class WindowFrameExtensions
    {
        /// <summary>
        /// The element named <paramref name="elementName"/> in the content of the window's frame named
        /// <paramref name="frameName"/>; null when the frame, its content or the element is not there or
        /// is not a <typeparamref name="T"/>.
        /// </summary>
        public static T FindInFrame<T>(this Window window, string frameName, string elementName) where T : FrameworkElement
        {
            Frame frame = window.FindName(frameName) as Frame
                ?? TreeHelper.VisualDescendants<Frame>(window).FirstOrDefault(candidate => candidate.Name == frameName);
            if (frame?.Content is not FrameworkElement content)
            {
                return null;
            }
            // The page keeps its own name scope, so its names are looked up there first.
            return content.FindName(elementName) as T
                ?? TreeHelper.VisualDescendants<T>(content).FirstOrDefault(element => element.Name == elementName);
        }
    }
}
