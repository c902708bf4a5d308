using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
  internal sealed partial class DescribeAnalysisResult
  {
    internal DescribeAnalysisResult(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, RimdPlus operation) { this.symbols = symbols; this.operation = operation; }

    /// <summary>
    /// The name of the table a data operation insight works on, when its operation is the one
    /// asked for; None for other operations and other insights.
    /// </summary>
    public override FSharpOption<string> Invoke(StaticAnalysisResult result) =>
      result is StaticAnalysisResult.Rimd { Item: var rimd }
        && NodeLabelClassificationExtensions.TryRimdClassification(rimd.DiscoveryType) is { Value: var classification }
        && classification.Item1.Equals(operation)
        ? FSharpOption<string>.Some(symbols.Name(rimd.DiscoveryObjectSymbol))
        : null;
  }
}
