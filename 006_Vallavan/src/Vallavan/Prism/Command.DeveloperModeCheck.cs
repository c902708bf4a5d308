using Microsoft.FSharp.Core;
using Vallavan.License;

namespace Vallavan.Prism
{
    public static partial class Command
    {
        /// <summary>Whether the developer commands may run: the licence's developer feature, asked on each check.</summary>
        internal sealed class DeveloperModeCheck : FSharpFunc<Unit, bool>
        {
            private readonly ILicenseService service;

            internal DeveloperModeCheck(ILicenseService service) => this.service = service;

            public override bool Invoke(Unit _) => this.service.HasDeveloperFeature;
        }
    }
}
