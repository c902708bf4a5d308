using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>One row of a table written by PrettyTextBuilder.AppendTable: five cells.</summary>
public sealed record TableRow<T1, T2, T3, T4, T5>(T1 Item1, T2 Item2, T3 Item3, T4 Item4, T5 Item5)
{
    internal string[] Cells() => [PrettyTextTable.Cell(Item1), PrettyTextTable.Cell(Item2), PrettyTextTable.Cell(Item3), PrettyTextTable.Cell(Item4), PrettyTextTable.Cell(Item5)];
}

/// <summary>Tables in indented text: one line a row, the columns padded to their widest cell.</summary>
public static class PrettyTextTable
{
    /// <summary>
    /// Writes the rows (after the header, when one is given) at the builder's depth; an empty
    /// cell (null, or an option without a value) is left blank.
    /// </summary>
    public static void AppendTable<T1, T2, T3, T4, T5>(this PrettyTextBuilder sb, IEnumerable<TableRow<T1, T2, T3, T4, T5>> rows, FSharpOption<string[]> header)
    {
        var lines = new List<string[]>();
        if (header is not null)
            lines.Add(header.Value.Select(h => h ?? "").ToArray());
        lines.AddRange(rows.Select(row => row.Cells()));
        if (lines.Count == 0)
            return;

        int columns = lines.Max(line => line.Length);
        var widths = new int[columns];
        foreach (var line in lines)
            for (int i = 0; i < line.Length; i++)
                widths[i] = System.Math.Max(widths[i], line[i].Length);

        foreach (var line in lines)
            sb.AppendLine(string.Join("  ", line.Select((cell, i) => cell.PadRight(widths[i]))).TrimEnd());
    }

    internal static string Cell<T>(T value)
    {
        if (value is null)
            return "";
        var type = value.GetType();
        // An option without a value is None (null for FSharpOption), so only Some reaches Value.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(FSharpOption<>))
            return type.GetProperty("Value")?.GetValue(value)?.ToString() ?? "";
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(FSharpValueOption<>))
        {
            bool isSome = (bool)(type.GetProperty("IsSome")?.GetValue(value) ?? false);
            return isSome ? type.GetProperty("Value")?.GetValue(value)?.ToString() ?? "" : "";
        }
        return value.ToString() ?? "";
    }
}
