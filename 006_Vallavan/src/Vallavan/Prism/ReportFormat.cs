/*
 * Formats a timestamp as a compact, colon-free string of digits plus offset.
 */
namespace Vallavan.Prism;

using System;
using Microsoft.FSharp.Core;

[RequireQualifiedAccess]
public static class ReportFormat
{
    /// <summary>
    /// Stripping colons turns an offset like +05:30 into +0530, keeping its sign.
    /// </summary>
    public static string fileTimestamp(DateTimeOffset dateTimeOffset) =>
        dateTimeOffset.ToString("yyyyMMddHHmmsszzz").Replace(":", "");
}
