using System;
using Microsoft.FSharp.Core;
using ReportOutputSpec = Vallavan.Prism.Reporting.ReportOutputSpec;
using ReportOutputKind = Vallavan.Prism.Reporting.ReportOutputKind;

namespace af.ae;

// What the report batch asks of a checked target: whether it can run, and which output it makes.
internal static class Reports
{
    /// <summary>A target can run when its check passed (its result is Ok).</summary>
    internal static bool TargetCanRun<TKind, TValue, TError>(Tuple<TKind, FSharpResult<TValue, TError>> target) => target.Item2.IsOk;

    /// <summary>The output kind of a target whose check passed.</summary>
    internal static ReportOutputKind TargetOutputKind<TError>(FSharpResult<ReportOutputSpec, TError> result) =>
        result.IsOk ? result.ResultValue.Kind : throw new InvalidOperationException("The target failed its check: " + result.ErrorValue);
}
