/*
 * Binds a telemetry generator and a URI into an F# command function; invoking it ignores its
 * parameter, asks the generator's dialog service to browse to the URI, and returns null, which is
 * F# unit.
 */
namespace Prism.Core
{
    using System;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm.ViewModels.Windows;

    internal static class FeatureTelemetry
    {
        [Serializable]
        internal sealed class BrowseCommand : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Vallavan.Services.FeatureTelemetry.FeatureInformationGenerator @this;
            public Uri uri;

            public override Unit Invoke(object parameter)
            {
                this.@this.dialogService.Browse(uri);
                return null;
            }
        }
    }
}
