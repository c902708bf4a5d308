using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace af.ae;

// The object static analysis's refresh that its reader job calls (Vm.StaticAnalysis.cs): the rows
// whose occurrence count grew since the last refresh tell their bindings.
internal static class StaticAnalysis
{
    internal static void NotifyOccurrenceCounts(ObjectStaticAnalysisViewModel @this, Unit _)
    {
        foreach (var declaration in @this.analyses.Values)
            foreach (var result in declaration.results)
                if (!result.occurrenceNotified)
                {
                    result.occurrenceNotified = true;
                    result.OnPropertyChanged(nameof(StaticAnalysisResultViewModel.OccurrenceCount));
                }
    }
}
