#pragma warning disable IDE0070

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using System;
using System.Diagnostics;

namespace Prism.Core {
    internal static class StaticAnalysis {
        internal static void WithTargetDeclaration(ObjectStaticAnalysisViewModel @this, Vallavan.Services.WorkspaceQuery.StaticAnalysisResult result, FSharpFunc<DeclarationStaticAnalysisViewModel, Unit> action) {
            var key = result.NavigationKey(@this.workspace.Symbols);
            // The dictionary lookup is turned into a value option so the not-found branch and the
            // invoke share one check.
            var analysis = @this.analyses.TryGetValue(key, out var value) ? FSharpValueOption<DeclarationStaticAnalysisViewModel>.NewValueSome(value) : FSharpValueOption<DeclarationStaticAnalysisViewModel>.ValueNone;
            // A missing key is logged, counted and traced, then the action is dropped; the caller
            // gets no error and cannot tell the action never ran.
            if (analysis.IsValueNone) {
                PrismCoreMetrics.TargetDeclarationNotFound.Add(1);

                @this.logger.Error("{descriptor:l}: Target declaration not found for key {Key}", @this.descriptor, key.ToString());

                // The trace event carries each part of the navigation key as a tag so the missing
                // target can be found from the trace alone.
                OTelExtensions.AddEvent<object>(
                    Activity.Current,
                    "StaticAnalysisTargetNotFound",
                    ListModule.OfArray(new[] {
                        Tuple.Create<string, object>("module.id", key.ModuleId),
                        Tuple.Create<string, object>("object.type", key.ObjectReference.Object.Type),
                        Tuple.Create<string, object>("object.reference", key.ObjectReference.Object.Reference.DebuggerDisplay),
                        Tuple.Create<string, object>("local_key", key.LocalKey),
                        Tuple.Create<string, object>("label", key.Label)
                    }));
                return;
            }
            action.Invoke(analysis.Value);
        }

        /// <summary>
        /// Passes the certainty taken from the node label to the trigger view.
        /// </summary>
        internal static void AddNodeCertainty(NodeLabel dispatch, RimdStaticAnalysisViewModel vm, FSharpValueOption<Certainty> tupledArg1) {
            var certainty = NodeLabelClassificationExtensions.TryCertainty(dispatch);
            // A label with no certainty adds nothing to the trigger view. The tupledArg1 argument
            // is never read.
            if (certainty.IsValueNone) {
                return;
            }

            vm.AddTriggerCertainty(certainty.Item);
        }

#if OTHER_VERSION // nothing calls these; their closures (h.ae.StaticAnalysis) stand nowhere: the static analysis view models build these functions themselves
        internal static FSharpFunc<T, bool> MatchesResult<T>(DeclarationStaticAnalysisViewModel @this) => new h.ae.StaticAnalysis.evo<T>(@this);

        internal static FSharpFunc<T, bool> MatchesVertex<T>(DeclarationStaticAnalysisViewModel @this) => new h.ae.StaticAnalysis.evq<T>(@this);

        internal static FSharpFunc<T, bool> MatchesEdge<T>(DeclarationStaticAnalysisViewModel @this) => new h.ae.StaticAnalysis.evv<T>(@this);

        internal static FSharpFunc<T, Unit> HighlightVertex<T>(DeclarationStaticAnalysisViewModel @this) => new h.ae.StaticAnalysis.evw<T>(@this);

        internal static FSharpFunc<T, bool> MatchesHighlightedEdge<T>(DeclarationStaticAnalysisViewModel @this) => new h.ae.StaticAnalysis.ewh<T>(@this);
#endif

        internal static bool HasAcceptedRimd(ProceduralRimdWindowViewModel @this, RimdDetailViewModel vm, FSharpList<RimdPlus> list) {
            // Walks the F# list cell by cell: the empty list is the cell whose tail is null, so an
            // empty list returns false without reading a head.
            while ((object)list.TailOrNull != null) {
                var rimd = list.HeadOrDefault;
                // Both conditions must hold; an item that is set but not in acceptedRimd, or
                // accepted but not set, is skipped. Stops at the first match, so later items are
                // not checked.
                if (vm.IsSet(rimd) && @this.acceptedRimd.Contains(rimd)) {
                    return true;
                }

                list = list.TailOrNull;
            }
            return false;
        }

#if OTHER_VERSION // nothing calls these; their closures (h.ae.StaticAnalysis) stand nowhere: the static analysis view models build these functions themselves
        internal static FSharpFunc<T, bool> DefaultPredicate<T>() => h.ae.StaticAnalysis.ewu<T>.lyi;

        internal static FSharpFunc<T, Unit> DefaultAction<T>() => h.ae.StaticAnalysis.ewv<T>.lyj;

        internal static FSharpFunc<T, bool> DefaultFilter<T>() => h.ae.StaticAnalysis.ewy<T>.lyl;

        internal static FSharpFunc<T, Unit> AddTriggeringRimd<T>(RimdDetailViewModel @this) => new h.ae.StaticAnalysis.ewz<T>(@this);
#endif
    }
}
