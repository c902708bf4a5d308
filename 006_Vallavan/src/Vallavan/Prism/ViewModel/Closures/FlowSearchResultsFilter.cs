/*
 * Builds a text report of node label counts and filters flow filter mode view models.
 * WriteCountsClosure writes a "NodeLabel Counts" heading and a scoped block filled by
 * WriteNodeLabelCountsClosure, then an "Other Counts" heading and a block filled by
 * WriteOtherCountsClosure. The outer closure hands its NodeLabelCounter and PrettyTextBuilder to
 * both inner closures, so all three read the same counter and write to the same builder.
 * IsApplicableFilterMode and HasFilterMode are predicates over FlowFilterModeViewModel. The first
 * tests each mode against a scenario, and the second matches one given FlowFilterMode.
 */
using System;
using System.Linq;
using System.Collections.Immutable;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Semantics;
using Vallavan.Graph;
using Vallavan.Workspace;
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.ViewModel.Closures
{
    internal static partial class FlowSearchResultsFilter
    {
        /// <summary>
        /// Writes the whole counts report. Because it takes and returns Unit, it fits wherever an
        /// FSharpFunc&lt;Unit, Unit&gt; action is expected, and it returns null as the Unit value.
        /// </summary>
        [global::System.Serializable]
        internal sealed class WriteCountsClosure : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Counter read by this closure and passed unchanged to both inner closures.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.NodeLabelCounter @this;

            public global::Vallavan.Basis.PrettyTextBuilder sb;

            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unit)
            {
                // Each heading is appended before its Scope call, so it comes before its block;
                // the closure passed as doit writes the lines inside that scope.
                global::Vallavan.Basis.PrettyTextBuilder sb = this.sb;
                sb.AppendLine(preferredValue: "NodeLabel Counts");
                sb.Scope(doit: new global::Vallavan.Prism.ViewModel.Closures.FlowSearchResultsFilter.WriteNodeLabelCountsClosure(@this: this.@this, sb: sb), label: null);
                sb.AppendLine(preferredValue: "Other Counts");
                sb.Scope(doit: new global::Vallavan.Prism.ViewModel.Closures.FlowSearchResultsFilter.WriteOtherCountsClosure(@this: this.@this, sb: sb), label: global::Microsoft.FSharp.Core.FSharpOption<global::System.String>.None);
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class WriteNodeLabelCountsClosure : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.NodeLabelCounter @this;

            public global::Vallavan.Basis.PrettyTextBuilder sb;

            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unit)
            {
                // index and position always hold the same value, so the slot being read is also
                // the number cast to NodeLabel.
                int index = 0;
                int position = 0;
                int[] counters = @this.counters;
                while (position < counters.Length)
                {
                    int count = counters[position];
                    // Zero counts are skipped, so labels that were never counted add no line. For
                    // counters = [0, 3], only one line is written: the name of NodeLabel value 1,
                    // then " = 3".
                    if (count > 0)
                    {
                        // The cast treats the array position as a NodeLabel value; ToString gives
                        // the member name, or the plain number if no member has that value.
                        NodeLabel label = (NodeLabel)index;
                        PrettyTextBuilder builder = sb;
                        NodeLabel labelValue = label;
                        builder.AppendLine(preferredValue: string.Concat(new string[3]
                        {
                            labelValue.ToString(),
                            " = ",
                            count.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture)
                        }));
                    }
                    // Both counters move to position + 1, and the loop stops at counters.Length,
                    // so an empty array writes nothing.
                    position = (index = position + 1);
                }
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class WriteOtherCountsClosure : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.NodeLabelCounter @this;

            public global::Vallavan.Basis.PrettyTextBuilder sb;

            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unit)
            {
                global::Vallavan.Basis.PrettyTextBuilder sb = this.sb;
                // Writes three fixed lines, for eventPublisherCount, rimdCount and userActionCount
                // in that order. Unlike the label counts, a line is written even when the count is
                // zero; for example, a rimdCount of 5 gives "RimdCount = 5".
                string eventPublisherLabel = "EventPublisherCount";
                string eventPublisherSeparator = " = ";
                int count = @this.eventPublisherCount;
                sb.AppendLine(preferredValue: eventPublisherLabel + eventPublisherSeparator + count.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture));
                PrettyTextBuilder rimdBuilder = sb;
                string rimdLabel = "RimdCount";
                string rimdSeparator = " = ";
                count = @this.rimdCount;
                rimdBuilder.AppendLine(preferredValue: rimdLabel + rimdSeparator + count.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture));
                PrettyTextBuilder userActionBuilder = sb;
                string userActionLabel = "UserActionCount";
                string userActionSeparator = " = ";
                count = @this.userActionCount;
                userActionBuilder.AppendLine(preferredValue: userActionLabel + userActionSeparator + count.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture));
                return null;
            }
        }

        /// <summary>
        /// Predicate that keeps filter modes whose IsApplicable accepts the scenario in the
        /// captured options.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IsApplicableFilterMode : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.FlowFilterModeViewModel, bool>
        {
            public global::Vallavan.Prism.FlowOptions searchOptions;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IsApplicableFilterMode(global::Vallavan.Prism.FlowOptions searchOptions)
            {
                this.searchOptions = searchOptions;
            }

            /// <summary>
            /// searchOptions.Scenario is read each time the predicate runs, not once at
            /// construction.
            /// </summary>
            public override bool Invoke(global::Vallavan.Prism.ViewModel.FlowFilterModeViewModel x)
            {
                // The options are captured at construction, so the predicate sees the scenario
                // they held then.
                return x.IsApplicable(searchOptions.Scenario);
            }
        }

        /// <summary>
        /// Keeps filter mode view models whose mode equals the captured mode.
        /// </summary>
        [global::System.Serializable]
        internal sealed class HasFilterMode : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.FlowFilterModeViewModel, bool>
        {
            public global::Vallavan.Prism.FlowFilterMode mode;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal HasFilterMode(global::Vallavan.Prism.FlowFilterMode mode)
            {
                this.mode = mode;
            }

            public override bool Invoke(global::Vallavan.Prism.ViewModel.FlowFilterModeViewModel x)
            {
                // F# generic equality compares structurally, so two mode values with equal
                // contents match even if they are different instances.
                return x.mode.Equals(mode, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }
    }
}
