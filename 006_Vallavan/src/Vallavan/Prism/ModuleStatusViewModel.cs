/*
 * Presents one module entry, held as a ModuleDataModel, as bindable properties for a status list:
 * group and sort keys, publisher, name and version texts with their brushes, error state, and up
 * to three progress values. Every getter reads the current fields on each access and branches on
 * whether the entry is Agent or Unresolved. Unresolved entries get placeholder text and report no
 * progress. Several getters run through safe, which logs the property name with any exception and
 * then rethrows it. CheckProgressUpdate refreshes progress only for Agent entries.
 */
using Vallavan.Prism.Mvvm.ViewModels;
using System;
using Microsoft.FSharp.Core;
using ModuleDataModel = Vallavan.Prism.ModuleDataModel;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using WorkspaceModule = Vallavan.Workspace.IWorkspaceModule;
using ILogger = Serilog.ILogger;
using ExceptionDispatchInfo = System.Runtime.ExceptionServices.ExceptionDispatchInfo;
using LogEventLevel = Serilog.Events.LogEventLevel;
using Vallavan.Basis;
using Unit = Microsoft.FSharp.Core.Unit;
using Vallavan.Workspace;

namespace Vallavan.Prism;

[global::System.Serializable]
[global::Microsoft.FSharp.Core.SealedAttribute]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed partial class ModuleStatusViewModel : Mvvm.ViewModels.ViewModel
{
  internal ILogger logger;
  /// <summary>
  /// Decides the case that every getter branches on; an Unresolved value makes most getters return
  /// placeholders, false or null.
  /// </summary>
  internal ModuleDataModel data;
  internal ProgressIndex progress;
  /// <summary>
  /// ValueNone means the phase has nothing to show; the Has... getters below test Tag == 1, which
  /// is ValueSome.
  /// </summary>
  internal FSharpValueOption<ProgressIndex> extractionProgress;
  internal FSharpValueOption<ProgressIndex> symbolPartitioningProgress;

  /// <summary>
  /// Splits the list into two groups by case alone, whether or not an Agent module has a
  /// resolution.
  /// </summary>
  public string Group => this.data is ModuleDataModel.Unresolved ? "UNRESOLVED" : "RESOLVED";

  public int ResolutionOrder
  {
    get
    {
      ModuleDataModel data = this.data;
      if (!(data is ModuleDataModel.Unresolved))
      {
        FSharpValueOption<ResolvedModule> resolution = ((ModuleDataModel.Agent) data)._agent.Module.Resolution;
        // An Agent with a resolution uses its order, an Agent without one gets 1000, and
        // Unresolved gets 1001. With real orders below 1000, an ascending sort places resolved
        // modules first, then agents lacking a resolution, then unresolved references, e.g. 3,
        // 1000, 1001.
        return resolution.Tag == 1 ? (int) resolution.Item.ResolutionOrder : 1000;
      }
      return 1001;
    }
  }

  public int Sort1
  {
    get
    {
      ModuleStatusViewModel moduleStatusViewModel = this;
      return moduleStatusViewModel.ResolutionOrder;
    }
  }

  public string Sort2
  {
    get
    {
      ModuleStatusViewModel moduleStatusViewModel = this;
      // Secondary key: Agent entries sort by name, while Unresolved entries use Version, which is
      // the fixed text UNRESOLVED for them, so they tie on this key.
      if (!(moduleStatusViewModel.data is ModuleDataModel.Unresolved))
        return moduleStatusViewModel.Name;
      string str = moduleStatusViewModel.Version;
      return str;
    }
  }

  public string Publisher
  {
    get
    {
      ModuleStatusViewModel moduleStatusViewModel = this;
      // Unresolved entries have no module to ask, so they get placeholder text; for an Agent,
      // errors from reading the module are logged under this property's name.
      return moduleStatusViewModel.safe<string>("Publisher", FSharpFunc<Unit, string>.FromConverter(_ => moduleStatusViewModel.data is ModuleDataModel.Unresolved ? "UNRESOLVED" : ((ModuleDataModel.Agent) moduleStatusViewModel.data)._agent.Module.Publisher));
    }
  }

  public SolidColorBrush PublisherForeground
  {
    get
    {
      ModuleStatusViewModel moduleStatusViewModel = this;
      // The packed numbers go straight to Helpers.FromArgbPacked; the two cases get different
      // packed values.
      return moduleStatusViewModel.safe<SolidColorBrush>("PublisherForeground", FSharpFunc<Unit, SolidColorBrush>.FromConverter(_ => moduleStatusViewModel.data is ModuleDataModel.Unresolved ? Helpers.FromArgbPacked(4284111450U) : Helpers.FromArgbPacked(4280391411U)));
    }
  }

  public string Name
  {
    get
    {
      ModuleStatusViewModel moduleStatusViewModel = this;
      return moduleStatusViewModel.safe<string>("Name", FSharpFunc<Unit, string>.FromConverter(_ => moduleStatusViewModel.data is ModuleDataModel.Unresolved ? ((ModuleDataModel.Unresolved) moduleStatusViewModel.data)._moduleRef.Reference.Name : ((ModuleDataModel.Agent) moduleStatusViewModel.data)._agent.Module.ModuleInfo.Name));
    }
  }

  public SolidColorBrush NameForeground
  {
    get
    {
      ModuleStatusViewModel moduleStatusViewModel = this;
      return moduleStatusViewModel.safe<SolidColorBrush>("NameForeground", FSharpFunc<Unit, SolidColorBrush>.FromConverter(_ => moduleStatusViewModel.data is ModuleDataModel.Unresolved ? Helpers.FromArgbPacked(4284111450U) : Helpers.FromArgbPacked(4279243044U)));
    }
  }

  public string Version
  {
    get
    {
      ModuleStatusViewModel moduleStatusViewModel = this;
      return moduleStatusViewModel.safe<string>("Version", FSharpFunc<Unit, string>.FromConverter(_ => moduleStatusViewModel.data is ModuleDataModel.Unresolved ? "UNRESOLVED" : ((ModuleDataModel.Agent) moduleStatusViewModel.data)._agent.Module.ModuleInfo.Version.ToString()));
    }
  }

  public SolidColorBrush VersionForeground
  {
    get
    {
      ModuleStatusViewModel moduleStatusViewModel = this;
      return moduleStatusViewModel.safe<SolidColorBrush>("VersionForeground", FSharpFunc<Unit, SolidColorBrush>.FromConverter(_ => moduleStatusViewModel.data is ModuleDataModel.Unresolved ? Helpers.FromArgbPacked(4282664004U) : Helpers.FromArgbPacked(4282664004U)));
    }
  }

  public ProgressIndex Progress => this.progress;

  /// <summary>
  /// Only Agent entries carry a progress value worth showing.
  /// </summary>
  public bool HasProgress => !(this.data is ModuleDataModel.Unresolved);

  public bool HasWorkingProgress
  {
    get
    {
      // True while an Agent's progress has not completed; always false for Unresolved.
      if (!(this.data is ModuleDataModel.Unresolved))
        return !this.progress.HasCompleted;
      return false;
    }
  }

  public bool HasAgentError
  {
    get
    {
      ModuleDataModel data = this.data;
      if (!(data is ModuleDataModel.Unresolved))
      {
        WorkspaceModule agent = ((ModuleDataModel.Agent) data)._agent;
        return agent.Completion.IsFaulted || agent.Completion.IsCanceled;
      }
      return false;
    }
  }

  public string AgentError
  {
    get
    {
      ModuleDataModel data = this.data;
      if (!(data is ModuleDataModel.Unresolved))
      {
        WorkspaceModule agent = ((ModuleDataModel.Agent) data)._agent;
        // A faulted completion gives its exception's message, a canceled one gives a fixed text,
        // any other Agent state gives an empty string, and Unresolved gives null.
        return agent.Completion.IsFaulted ? agent.Completion.Exception.Message : (agent.Completion.IsCanceled ? "Operation canceled" : "");
      }
      return (string) null;
    }
  }

  public bool HasErrorText => this.data is ModuleDataModel.Unresolved;

  public string ErrorText => this.data is ModuleDataModel.Unresolved ? "Unresolved" : (string) null;

  public ProgressIndex ExtractionProgress
  {
    get
    {
      FSharpValueOption<ProgressIndex> extractionProgress = this.extractionProgress;
      // When the phase has no value, a fresh ProgressIndex(0, ValueNone) is returned, so bindings
      // always receive an object.
      ProgressIndex defaultValue = new ProgressIndex(0U, FSharpValueOption<uint>.ValueNone);
      return extractionProgress.Tag == 1 ? extractionProgress.Item : defaultValue;
    }
  }

  public bool HasExtractionProgress => this.extractionProgress.Tag == 1;

  public bool HasWorkingExtractionProgress
  {
    get
    {
      // Value is read only after the Tag check has confirmed ValueSome.
      return this.extractionProgress.Tag == 1 && !this.extractionProgress.Value.HasCompleted;
    }
  }

  public ProgressIndex SymbolPartitioningProgress
  {
    get
    {
      FSharpValueOption<ProgressIndex> partitioningProgress = this.symbolPartitioningProgress;
      ProgressIndex defaultValue = new ProgressIndex(0U, FSharpValueOption<uint>.ValueNone);
      return partitioningProgress.Tag == 1 ? partitioningProgress.Item : defaultValue;
    }
  }

  public bool HasSymbolPartitioningProgress => this.symbolPartitioningProgress.Tag == 1;

  public bool HasWorkingSymbolPartitioningProgress
  {
    get
    {
      return this.symbolPartitioningProgress.Tag == 1 && !this.symbolPartitioningProgress.Value.HasCompleted;
    }
  }

  public double CacheProgressBarHeight
  {
    get
    {
      bool flag1 = this.extractionProgress.Tag == 1;
      bool flag2 = this.symbolPartitioningProgress.Tag == 1;
      // Height is 5 when both phases are present, 10 when only one is, and 0 when neither is.
      return flag1 & flag2 ? 5.0 : (flag1 | flag2 ? 10.0 : 0.0);
    }
  }

  public bool IsCacheTextVisible
  {
    get
    {
      // Shown only while extraction is present and unfinished and this logger has Debug enabled.
      return this.extractionProgress.Tag == 1 && !this.extractionProgress.Value.HasCompleted && this.logger.IsEnabled(LogEventLevel.Debug);
    }
  }

  public string CacheText
  {
    get
    {
      ModuleDataModel data = this.data;
      if (!(data is ModuleDataModel.Unresolved))
      {
        FSharpOption<IPackageCacheModuleAgent> cache = ((ModuleDataModel.Agent) data)._agent.Cache;
        // A null FSharpOption is None, so an Agent without a cache yields null text, as Unresolved
        // does.
        if (cache != null)
          return cache.Value.ToString();
      }
      return (string) null;
    }
  }

  public void CheckProgressUpdate()
  {
    ModuleStatusViewModel moduleStatusViewModel = this;
    moduleStatusViewModel.safe<Unit>("CheckProgressUpdate", FSharpFunc<Unit, Unit>.FromConverter(_ =>
    {
      // Only the Agent case is passed on to UpdateProgress; for Unresolved this does nothing.
      if (!(moduleStatusViewModel.data is ModuleDataModel.Unresolved))
        moduleStatusViewModel.UpdateProgress((ModuleDataModel.Agent) moduleStatusViewModel.data);
      return (Unit) null;
    }));
  }

  [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] {1, 1})]
  internal T safe<T>(string membr, FSharpFunc<Unit, T> gen)
  {
    T obj;
    try
    {
      obj = gen.Invoke((Unit) null);
    }
    catch (Exception ex)
    {
      LoggerErrorExtensions.LogError(this.logger, ex, "{member} member raised error", new object[1]
      {
        membr
      });
      ExceptionDispatchInfo.Capture(ex).Throw();
      // Never reached, because Throw does not return; it lets the catch block end without
      // assigning obj.
      throw new Exception("Unreachable code detected.");
    }
    return obj;
  }
}
