using System.Windows;

namespace Vallavan.Prism
{
    // The constructors of WpfHelperExtensions's mouse-down closures: each holds the element its handler goes on.
    public static partial class WpfHelperExtensions
    {
        internal sealed partial class AddMouseDownHandler
        {
            internal AddMouseDownHandler(UIElement @this) => this.@this = @this;
        }

        internal sealed partial class RemoveMouseDownHandler
        {
            internal RemoveMouseDownHandler(UIElement @this) => this.@this = @this;
        }

        /// <summary>The window shown modally, its result as a PrismDialogResult (the form the view models call).</summary>
        public static Vallavan.Prism.ViewModel.PrismDialogResult ShowPrismDialog(this Window window) => ShowDialogAsPrismResult(window);
    }
}
