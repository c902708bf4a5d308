/*
 * View models that expose workspace data to the UI: a package cache path setting, a module
 * dependency with its resolution flags, and a version constraint. The constraint factories turn a
 * workspace constraint into a version plus a display symbol. The option overload treats an absent
 * constraint (null) as a separate case with no version or symbol. Each command property builds a
 * fresh command object on every read.
 */
using System;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
  [Serializable]
  public sealed class PackageCachePathSettingViewModel : ViewModel
  {
    internal string relativePath;

    internal string physicalPath;

    internal PackagePathSettingResolutionKind kind;

    /// <summary>
    /// A new FuncCommand is created on every read, pairing a can-execute function with an execute
    /// function that captures this instance.
    /// </summary>
    public ICommand RevealInExplorerCommand => new FuncCommand(Container.CanRevealInExplorer<object>(), Container.RevealInExplorer<object>(this));
  }

  [Serializable]
  public class CommonModuleDependencyViewModel : ViewModel
  {
    internal WorkspaceViewModel workspace;

    internal string publisher;

    internal string name;

    internal Guid id;

    internal bool isResolved;

    internal bool isUnresolvedWorkspaceDependency;

    internal bool isUnresolvedNonWorkspaceDependency;

    public Guid Id => id;

    public string Publisher => publisher;

    public string Name => name;

    public bool IsResolved => isResolved;

    /// <summary>
    /// True when either unresolved flag is set. For example, a workspace dependency that failed to
    /// resolve (isUnresolvedWorkspaceDependency true, the other false) still reports true here.
    /// </summary>
    public bool IsUnresolvedStatusDependency
    {
      get
      {
        if (isUnresolvedNonWorkspaceDependency)
        {
          return true;
        }

        return isUnresolvedWorkspaceDependency;
      }
    }

    public bool IsUnresolvedNonWorkspaceDependency => isUnresolvedNonWorkspaceDependency;

    public bool IsUnresolvedWorkspaceDependency => isUnresolvedWorkspaceDependency;

    /// <summary>
    /// A new command wrapping a closure over this dependency is built on each read, so bindings
    /// that compare command instances see a different object every time.
    /// </summary>
    public ICommand SelectModuleCommand => FuncCommand.New(new Container.SelectDependencyModule(this));
  }

  [Serializable]
  public sealed partial class VersionConstraintViewModel
  {
    internal System.Version version;

    internal string @operator;

    internal string error;

    public static VersionConstraintViewModel Create(Vallavan.Workspace.VersionConstraint versionConstraint)
    {
      var version = versionConstraint.Version;
      string symbol;
      // Only the AtLeast case maps to "≥"; every other constraint case falls through to "=".
      if (versionConstraint is VersionConstraint.AtLeast)
      {
        symbol = "≥";
      }
      else
      {
        symbol = "=";
      }

      return new VersionConstraintViewModel(version, symbol, null);
    }

    public static VersionConstraintViewModel Create(FSharpOption<Vallavan.Workspace.VersionConstraint> versionConstraint)
    {
      // An F# option value of None is represented as null, so this check is how the absent case is
      // detected.
      if (versionConstraint == null)
      {
        return new VersionConstraintViewModel(null, null, "");
      }

      // From here on the option is known to be Some, and the same symbol mapping as the other
      // overload is applied to its value.
      var value = versionConstraint.Value;
      var version = value.Version;
      string symbol;
      if (value is VersionConstraint.AtLeast)
      {
        symbol = "≥";
      }
      else
      {
        symbol = "=";
      }

      return new VersionConstraintViewModel(version, symbol, null);
    }

    public bool HasError => string.IsNullOrEmpty(error) == false;
  }
}
