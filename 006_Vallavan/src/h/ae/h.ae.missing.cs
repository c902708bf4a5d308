using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;

namespace h.ae
{
    internal static partial class Container
    {
        // The main window's release notes command (the closure after the Learn link's, BrowseLearnLink): the
        // release page of the version the product update knows.
        internal sealed partial class OpenReleaseNotes
        {
            public override Unit Invoke(object _arg9)
            {
                SharedNavigation.Instance.OpenReleasePage(prismVersion: @_.ProductUpdate.EffectiveVersion.ToString());
                return null;
            }
        }
    }
}
