using System;
using System.Diagnostics;
using System.IO;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
  public sealed partial class VersionConstraintViewModel
  {
    /// <summary>An empty constraint: no version, no operator, no error.</summary>
    public VersionConstraintViewModel()
    {
    }

    /// <param name="version">The version the constraint names.</param>
    /// <param name="operator">"≥" for at least, "=" for exactly.</param>
    /// <param name="error">Why the constraint cannot be met; null or empty for none.</param>
    public VersionConstraintViewModel(Version version, string @operator, string error)
    {
      this.version = version;
      this.@operator = @operator;
      this.error = error;
    }
  }

  // The commands of the package cache path setting and of a module dependency row (ModifierViewModels.cs).
  internal static partial class Container
  {
    /// <summary>Whether a path setting can be shown in the explorer: always (the command opens what exists).</summary>
    internal static FSharpFunc<T, bool> CanRevealInExplorer<T>() => FSharpFunc<T, bool>.FromConverter(_ => true);

    /// <summary>Shows the setting's physical path in the explorer: a folder opens, a file is selected in its folder.</summary>
    internal static FSharpFunc<T, Unit> RevealInExplorer<T>(PackageCachePathSettingViewModel setting) =>
      FSharpFunc<T, Unit>.FromConverter(_ =>
      {
        string path = setting.physicalPath;
        if (Directory.Exists(path))
        {
          Process.Start("explorer", "\"" + path + "\"");
        }
        else if (File.Exists(path))
        {
          Process.Start("explorer", "/select,\"" + path + "\"");
        }
        return null;
      });

    /// <summary>Selects the dependency's module in the workspace.</summary>
    [Serializable]
    internal sealed class SelectDependencyModule : FSharpFunc<object, Unit>
    {
      public CommonModuleDependencyViewModel @this;

      internal SelectDependencyModule(CommonModuleDependencyViewModel @this) => this.@this = @this;

      public override Unit Invoke(object _)
      {
        @this.workspace.Context.SelectModule(@this.id);
        return null;
      }
    }
  }
}
