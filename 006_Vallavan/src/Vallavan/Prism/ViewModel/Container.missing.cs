using System.Collections.Generic;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

internal static partial class Container
{
    internal sealed partial class ForceTelemetryCollectionHandler
    {
        public MainWindowViewModel @_;
    }

    internal sealed partial class ClearPackageCacheBody
    {
        internal ClearPackageCacheBody(MainWindowViewModel @this) => this.@this = @this;
    }

    internal sealed partial class WipeCleanStep
    {
        internal WipeCleanStep(MainWindowViewModel @this, List<string> skipped)
        {
            this.@this = @this;
            this.skipped = skipped;
        }
    }

    internal sealed partial class UseSubscription
    {
        internal UseSubscription(MainWindowViewModel @this, List<string> skipped)
        {
            this.@this = @this;
            this.skipped = skipped;
        }
    }

    internal sealed partial class BindSubscription
    {
        internal BindSubscription(MainWindowViewModel @this, List<string> skipped, FSharpAsync<System.IDisposable> computation)
        {
            this.@this = @this;
            this.skipped = skipped;
            this.computation = computation;
        }
    }

    internal sealed partial class ReportSkippedPackages
    {
        internal ReportSkippedPackages(MainWindowViewModel @this, List<string> skipped)
        {
            this.@this = @this;
            this.skipped = skipped;
        }
    }

    internal sealed partial class BindWipeClean
    {
        internal BindWipeClean(MainWindowViewModel @this, List<string> skipped, FSharpAsync<Unit> computation)
        {
            this.@this = @this;
            this.skipped = skipped;
            this.computation = computation;
        }
    }

    internal sealed partial class DiscoveredModuleSelector
    {
        /// <summary>The discoveries' view sorts them by path.</summary>
        public override string Invoke(DiscoveredModuleViewModel module) => "Path";
    }
}
