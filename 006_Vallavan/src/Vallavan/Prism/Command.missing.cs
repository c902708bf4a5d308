using System;
using Microsoft.FSharp.Core;
using Vallavan.License;

namespace Vallavan.Prism
{
    // The developer-mode check that Command.Configure installs (Services/FeatureTelemetry/control.cs).
    public static partial class Command
    {
        /// <summary>
        /// True while the licence service's active profile has the developer feature; asked on each
        /// CanExecute of a developer command, so a licence change is seen at the next query.
        /// </summary>
        [Serializable]
        internal sealed class DeveloperModeCheck : FSharpFunc<Unit, bool>
        {
            internal readonly ILicenseService service;

            internal DeveloperModeCheck(ILicenseService service) => this.service = service;

            public override bool Invoke(Unit _) => this.service.HasDeveloperFeature;
        }
    }
}
