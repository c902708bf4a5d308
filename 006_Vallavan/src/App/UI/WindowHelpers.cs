// Finding a window's named elements: the source view's text box ("SourceTextBox") by its name.
using System.Windows;
using System.Windows.Media;

namespace Vallavan.Prism
{
    public static class WindowHelpers
    {
        /// <summary>The first element below parent (depth first) of type T with the name given, or null.</summary>
        public static T FindVisualChildByName<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T element && element.Name == name)
                    return element;
                T found = FindVisualChildByName<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
