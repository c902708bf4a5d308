/*
 * Defers loading the module summary until the step is invoked: Invoke ignores its unit argument
 * and returns LoadModuleSummaryAsync for the stored view model and dictionary.
 */
namespace h.ae
{
    internal static partial class Container
    {
        internal sealed partial class ApplyObjectCountsStep
        {
            internal ApplyObjectCountsStep(Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this, System.Collections.Generic.Dictionary<System.Guid, int[]> metricsByModule)
            {
                this.@this = @this;
                // Stored as given and keyed by module Guid.
                this.metricsByModule = metricsByModule;
            }

            /// <summary>The counted objects (and each module's failed compilation units) become the modules' metrics.</summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) =>
                Vallavan.Prism.ViewModel.Container.LoadModuleSummaryAsync(this.@this, this.metricsByModule);
        }
    }
}
