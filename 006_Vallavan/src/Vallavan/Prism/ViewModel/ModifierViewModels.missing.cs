using System;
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
}
