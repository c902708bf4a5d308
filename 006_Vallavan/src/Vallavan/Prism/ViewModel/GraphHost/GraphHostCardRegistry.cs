using System;
using System.Reflection;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.WpfGraphControl;

namespace Vallavan.Prism.ViewModel.GraphHost;

/// <summary>Helpers for the GraphHost card layer.</summary>
public static class GraphHostCardRegistry
{
    /// <summary>
    /// Clears the card creators registered on the viewer.
    /// Returns false when there is no viewer or nothing could be cleared.
    /// </summary>
    public static bool clearRegisteredCreators(GraphViewer? viewer, FSharpFunc<Exception, Unit> onError)
    {
        if (viewer == null)
        {
            return false;
        }

        try
        {
            var field = viewer.GetType().GetField(
                "registeredCreators",
                BindingFlags.Instance | BindingFlags.NonPublic);

            // The creators are read through a non-public instance field by name, so a viewer type
            // without it, or holding something other than an IDictionary, yields false rather than
            // an error.
            if (field?.GetValue(viewer) is System.Collections.IDictionary creators)
            {
                creators.Clear();
                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            // Any exception from reflection or Clear is handed to the callback, and the method
            // still returns false.
            _ = onError.Invoke(ex);
            return false;
        }
    }
}
