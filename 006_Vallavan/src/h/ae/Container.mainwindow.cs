using Vallavan.Prism.ViewModel;

namespace h.ae
{
    internal static partial class Container
    {
        // The main window's release page closure (Container.cs) keeps the view model its
        // constructor is given, as the other main window closures there do.
        internal sealed partial class BrowseReleaseNotes
        {
            public MainWindowViewModel _;
        }
    }
}
