/*
 * Appends bracketed extra text to orig only when the application has the developer feature, so
 * "Foo" with extra "x" becomes "Foo [x]".
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
namespace Vallavan.Prism.ViewModel;
public static class Developer
{
    public static string Append(string extra, IMemorySafeWorkspaceService workspace, string orig)
    {
        if (workspace.Application.HasDeveloperFeature)
        {
            return orig + " [" + extra + "]";
        }

        return orig;
    }
}
