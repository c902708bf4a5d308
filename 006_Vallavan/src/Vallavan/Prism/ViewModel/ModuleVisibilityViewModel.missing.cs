using System;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

// The internalsVisibleTo entry as the module page shows it; each member reads and writes the
// wrapped entry.
public sealed partial class ModuleVisibilityViewModel
{
  private ModuleVisibility Visibility => this.moduleVisibility ??= new ModuleVisibility(Guid.Empty, "", "");

  public Guid Id
  {
    get => this.Visibility.Id;
    set => this.moduleVisibility = this.Visibility with { Id = value };
  }

  public string Name
  {
    get => this.Visibility.Name;
    set => this.moduleVisibility = this.Visibility with { Name = value };
  }

  public string Publisher
  {
    get => this.Visibility.Publisher;
    set => this.moduleVisibility = this.Visibility with { Publisher = value };
  }
}
