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

    /// <summary>Written by the outline view model's type initializer, so this type's runs first.</summary>
    internal static int initializationTrigger;

    /// <summary>
    /// The expansion walk over an outline: expanding or collapsing all sets every node from this
    /// one down; the index's kinds of expansion (modules, objects, pinned) leave an outline as it is.
    /// </summary>
    internal static void OnExpand(ExpansionCommand command, OutlineViewModel parent, OutlineViewModel node, int depth)
    {
        switch (command)
        {
            case ExpansionCommand.ExpandAll:
                node.IsExpanded = true;
                break;
            case ExpansionCommand.CollapseAll:
                node.IsExpanded = false;
                break;
            default:
                return;
        }
        foreach (var child in node.outlines)
            OnExpand(command, node, child, depth + 1);
    }

    /// <summary>Expands a collapsed outline node, collapses an expanded one.</summary>
    [System.Serializable]
    internal sealed class ToggleExpansion : FSharpFunc<object, Unit>
    {
        public OutlineViewModel @this;

        internal ToggleExpansion(OutlineViewModel @this) => this.@this = @this;

        public override Unit Invoke(object _)
        {
            @this.IsExpanded = !@this.IsExpanded;
            return null;
        }
    }
}
