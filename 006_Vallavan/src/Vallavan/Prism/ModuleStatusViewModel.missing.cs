using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Workspace;

namespace Vallavan.Prism;

// A module row's progress as the poll refreshes it from the module's agent: loading done or not,
// and the package cache's extraction and symbol partitioning while they run.
public sealed partial class ModuleStatusViewModel
{
  internal void UpdateProgress(ModuleDataModel.Agent agentData)
  {
    IWorkspaceModule agent = agentData._agent;
    FSharpValueOption<ProgressIndex> extraction = this.extractionProgress;
    FSharpValueOption<ProgressIndex> partitioning = this.symbolPartitioningProgress;
    PackageCacheModuleAgentState state = agent.Cache?.Value.WorkState;
    if (state is PackageCacheModuleAgentState.ProcessingPackage processing)
    {
      switch (processing.Item)
      {
        case PackageCacheProcessingStatus.ExtractingPackageFile file:
          extraction = FSharpValueOption<ProgressIndex>.NewValueSome(file.Item2);
          break;
        case PackageCacheProcessingStatus.PartitioningSymbolFile symbols:
          partitioning = FSharpValueOption<ProgressIndex>.NewValueSome(symbols.Item2);
          break;
      }
    }
    // A ready cache has finished both: each bar shown so far is filled to its total.
    if (state is { IsReady: true })
    {
      extraction = Completed(extraction);
      partitioning = Completed(partitioning);
    }

    this.progress = new ProgressIndex(agent.Completion.IsCompleted ? 1u : 0u, FSharpValueOption<uint>.NewValueSome(1u));
    this.extractionProgress = extraction;
    this.symbolPartitioningProgress = partitioning;
    this.OnPropertiesChanged([
      nameof(Progress), nameof(HasWorkingProgress), nameof(HasAgentError), nameof(AgentError),
      nameof(ExtractionProgress), nameof(HasExtractionProgress), nameof(HasWorkingExtractionProgress),
      nameof(SymbolPartitioningProgress), nameof(HasSymbolPartitioningProgress), nameof(HasWorkingSymbolPartitioningProgress),
      nameof(CacheProgressBarHeight), nameof(IsCacheTextVisible), nameof(CacheText)]);
  }

  static FSharpValueOption<ProgressIndex> Completed(FSharpValueOption<ProgressIndex> shown) =>
    shown.IsValueSome && shown.Value.Total.IsValueSome
      ? FSharpValueOption<ProgressIndex>.NewValueSome(new ProgressIndex(shown.Value.Total.Value, shown.Value.Total))
      : shown;
}
