using Microsoft.FSharp.Core;
using Vallavan.License;

namespace Vallavan.Prism
{
    public static partial class Command
    {
        /// <summary>Whether developer commands may run: the licence has the developer feature (asked on each check).</summary>
        [System.Serializable]
        internal sealed class DeveloperModeCheck : FSharpFunc<Unit, bool>
        {
            internal readonly ILicenseService service;

            internal DeveloperModeCheck(ILicenseService service)
            {
                this.service = service;
            }

            public override bool Invoke(Unit _arg1) => this.service.HasDeveloperFeature;
        }
    }
}
