/*
 * Holds one ModuleDependency record in the dependency field and exposes its parts as settable
 * properties. A setter never changes the record in place: it stores a copy made with `with`, with
 * one member replaced. Any earlier reference to the record therefore keeps its old values.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

// The dependency's app.json entry as the module page shows it; each member reads and writes the
// wrapped dependency.
public sealed partial class ModuleDependencyViewModel
{
  /// <summary>
  /// On the first read with no dependency set, this stores a placeholder dependency with version
  /// 0.0.0.0. Every getter and setter then works on a fresh view model, and a setter that runs
  /// before any read starts from that placeholder.
  /// </summary>
  private ModuleDependency Dependency => this.dependency ??= new ModuleDependency(Guid.Empty, "", "", new Version(0, 0, 0, 0));

  public Guid Id
  {
    get => this.Dependency.Id;
    set => this.dependency = this.Dependency with { Id = value };
  }

  public string Name
  {
    get => this.Dependency.Name;
    set => this.dependency = this.Dependency with { Name = value };
  }

  public string Publisher
  {
    get => this.Dependency.Publisher;
    set => this.dependency = this.Dependency with { Publisher = value };
  }

  public Version Version
  {
    get => this.Dependency.Version;
    set => this.dependency = this.Dependency with { Version = value };
  }

  public FSharpOption<Version> MinVersion
  {
    get => this.Dependency.MinVersion;
    set => this.dependency = this.Dependency with { MinVersion = value };
  }

  public FSharpOption<string> CompatibilityId
  {
    get => this.Dependency.CompatibilityId;
    set => this.dependency = this.Dependency with { CompatibilityId = value };
  }
}
