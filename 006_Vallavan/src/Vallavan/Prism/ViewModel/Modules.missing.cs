using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
  public sealed partial class ModuleDefinitionViewModel
  {
    /// <summary>An address the app.json may leave out: null when it does.</summary>
    internal static string uriStr(FSharpOption<string> uri) => uri?.Value;
  }
}
