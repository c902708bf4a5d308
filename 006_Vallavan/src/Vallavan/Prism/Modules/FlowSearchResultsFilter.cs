/*
 * Supplies predicates that match flow filter mode view models against the search scenario or one
 * exact mode, and writes a NodeLabelCounter into a PrettyTextBuilder as two headed, scoped
 * sections: the per-label counts first, then three other counters.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Modules;

static class FlowSearchResultsFilter {
	internal static bool delegateeAnyFlowMode(FlowOptions searchOptions, FlowFilterModeViewModel x) {
		return x.IsApplicable(searchOptions.Scenario);
	}
	internal static bool flowMode(FlowFilterMode mode, FlowFilterModeViewModel x) {
		return x.mode.Equals(mode, LanguagePrimitives.GenericEqualityComparer);
	}
	internal static Unit printable(NodeLabelCounter @this, PrettyTextBuilder sb) {
		sb.AppendLine("NodeLabel Counts");
		sb.Scope(FuncConvert.FromFunc<Unit, Unit>(delegate(Unit unitVar0) {
			int index = 0;
			while (index < @this.counters.Length) {
				var count = @this.counters[index];
				// Zero counts are skipped, so counters of [0, 4] write a single line for the label
				// whose numeric value is 1, with count 4.
				if (count > 0) {
					NodeLabel label = (NodeLabel)index;
					sb.AppendLine($"{label} = {count}");
				}
				++index;
			}
			return null;
		}), null);
		sb.AppendLine("Other Counts");
		sb.Scope(FuncConvert.FromFunc<Unit, Unit>(delegate(Unit unitVar0) {
			sb.AppendLine($"{"EventPublisherCount"} = {@this.eventPublisherCount}");
			sb.AppendLine($"{"RimdCount"} = {@this.rimdCount}");
			sb.AppendLine($"{"UserActionCount"} = {@this.userActionCount}");
			return null;
		}), null);
		return null;
	}
}
