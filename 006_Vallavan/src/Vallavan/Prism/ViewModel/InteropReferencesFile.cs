/*
 * Exports the interop page's results as a titled table, in an Excel workbook or a Word document.
 * The view model captures the export time and its current filters as two records. Each of the
 * three export methods turns its data into column names plus one object array per line. Write then
 * picks the format from the file extension and writes the same header lines above the table in
 * both formats.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Where and when an interop report was made: the workspace's source and the time of the export.
/// </summary>
public sealed record InteropReport(string Workspace, DateTime Generated);

/// <summary>
/// The page's filters at the time of the export, printed at the head of each report so a reader
/// knows which part of the scan it shows.
/// </summary>
public sealed record InteropReportOptions(string Search, string Kinds, string ObjectTypes, string ObjectIds, string Risk);

public partial class InteropReferencesViewModel
{
  /// <summary>
  /// The time is local (DateTime.Now); a missing context gives an empty workspace.
  /// </summary>
  internal InteropReport report() => new InteropReport(this.context?.Source ?? "", DateTime.Now);

  internal InteropReportOptions ReportOptions()
  {
    // Joins the names of the switches that are on, with ", ". For example, only DotNet and OCX on
    // gives "DotNet, OCX", and nothing on gives an empty string.
    static string Switched(params (bool on, string name)[] switches) =>
      string.Join(", ", switches.Where(s => s.on).Select(s => s.name));
    // Null search text, object number filter or risk become empty strings, so the Length checks in
    // HeaderLines never meet null.
    return new InteropReportOptions(
      this.searchText ?? "",
      Switched((this.includeDotNet, "DotNet"), (this.includeAutomation, "Automation"), (this.includeOCX, "OCX")),
      Switched((this.includeTables, "Table"), (this.includeForms, "Form"), (this.includePages, "Page"), (this.includeReports, "Report"),
        (this.includeCodeunits, "Codeunit"), (this.includeQueries, "Query"), (this.includeXmlPorts, "XmlPort"),
        (this.includeDataports, "Dataport"), (this.includeMenuSuites, "MenuSuite")),
      this.objectIdFilter ?? "",
      this.riskFilter == null ? "" : this.riskFilter.Value.Label);
  }
}

/// <summary>
/// The interop page's exports: the types, the per-object plan and the rows, each as one table in
/// an Excel workbook, or in a Word document when the file name ends in .docx.
/// </summary>
public static class InteropReferencesFile
{
  /// <summary>One line per type the view shows (in its order) that passes <paramref name="include"/>, under its risk heading.</summary>
  public static void export(string fileName, ICollectionView types, Func<TypeGroup, bool> include, Func<TypeGroup, bool> isNativeCom,
    Func<TypeGroup, string> heading, InteropReport report, InteropReportOptions options)
  {
    string[] columns = ["Risk", "Type", "Kind", "Assembly", "Version", "Runs on", "Objects", "Variables", "Usages", "Unused", "Events", "Native COM", "Replacement"];
    // Lazy: the groups are read in the view's current order only when Write enumerates the rows. A
    // null AssemblyDisplayName falls back to the raw assembly.
    var rows = types.Cast<TypeGroup>().Where(include).Select(group => new object[] {
      heading(group), group.typeName, group.KindName, group.AssemblyDisplayName ?? group.assembly, group.version, group.runOnSummary,
      group.objectCount, group.variableCount, group.usageCount, group.unusedCount, group.hasEvents ? "Yes" : "", isNativeCom(group) ? "Yes" : "",
      AiStatus.alReplacement(group) ?? "" });
    Write(fileName, "Interop references", report, options, columns, rows);
  }

  /// <summary>One line per object of the plan and, beneath it, one per dependency it has to lose.</summary>
  public static void exportPlan(string fileName, FSharpList<Tuple<ObjectPlan, FSharpList<ObjectDependency>>> plans, InteropReport report, InteropReportOptions options)
  {
    string[] columns = ["Object type", "Id", "Name", "Verdict", "Risk", "Type", "Variables", "Unused", "Summary"];
    // Each plan yields an object line with an empty Type cell, then one line per dependency with
    // the first five cells blank, so dependencies read as indented under their object.
    var rows = plans.SelectMany(pair =>
      new[] { new object[] { pair.Item1.objectType, pair.Item1.objectId, pair.Item1.objectName, pair.Item1.VerdictLabel, pair.Item1.RiskLabel, "",
                             pair.Item1.variableCount, pair.Item1.unusedCount, pair.Item1.summary } }
      .Concat(pair.Item2.Select(dependency => new object[] { "", "", "", "", "", dependency.group.typeName,
                             dependency.uses.variables.Length, dependency.uses.unusedCount, dependency.summary })));
    Write(fileName, "Interop reference plan", report, options, columns, rows);
  }

  /// <summary>One line per dependency row: the object, the variable and the type it uses.</summary>
  public static void exportDetail(string fileName, IEnumerable<ExternalDependencyRow> rows, InteropReport report, InteropReportOptions options)
  {
    string[] columns = ["Object type", "Id", "Name", "Variable", "Declared in", "Type", "Kind", "Assembly", "Version", "Runs on", "With events", "Usages"];
    // A null usage count becomes an empty cell rather than 0.
    var lines = rows.Select(row => new object[] {
      row.objectType, row.objectId, row.objectName, row.variableName, row.declaredIn, row.typeName, row.kind.ToString(), row.assembly,
      row.version, row.runOn, row.withEvents ? "Yes" : "", row.usageCount == null ? "" : row.usageCount.Value });
    Write(fileName, "Interop references detail", report, options, columns, lines);
  }

  /// <summary>
  /// Kinds and Object types are always printed, even when empty; Search, Object numbers and Risk
  /// appear only when they are set.
  /// </summary>
  static IEnumerable<string> HeaderLines(InteropReport report, InteropReportOptions options)
  {
    yield return $"Workspace: {report.Workspace}";
    yield return $"Generated: {report.Generated:yyyy-MM-dd HH:mm}";
    if (options.Search.Length > 0) yield return $"Search: {options.Search}";
    yield return $"Kinds: {options.Kinds}";
    yield return $"Object types: {options.ObjectTypes}";
    if (options.ObjectIds.Length > 0) yield return $"Object numbers: {options.ObjectIds}";
    if (options.Risk.Length > 0) yield return $"Risk: {options.Risk}";
  }

  static void Write(string fileName, string title, InteropReport report, InteropReportOptions options, string[] columns, IEnumerable<object[]> rows)
  {
    // The extension test ignores case, so "plan.DOCX" becomes a Word document. Any other
    // extension, or none, produces a workbook.
    if (string.Equals(Path.GetExtension(fileName), ".docx", StringComparison.OrdinalIgnoreCase))
      WriteDocument(fileName, title, HeaderLines(report, options), columns, rows);
    else
      WriteWorkbook(fileName, title, HeaderLines(report, options), columns, rows);
  }

  static void WriteWorkbook(string fileName, string title, IEnumerable<string> header, string[] columns, IEnumerable<object[]> rows)
  {
    using var workbook = new XLWorkbook();
    // Excel limits sheet names to 31 characters; the longest title here, "Interop references
    // detail" (25), is kept whole.
    var sheet = workbook.Worksheets.Add(title.Length > 31 ? title[..31] : title);
    // Layout: title in row 1, then the header lines, then one blank row, then the bold column row,
    // then the data. With 5 header lines they take rows 2–6, row 7 stays blank, and the columns
    // land in row 8.
    var line = 1;
    sheet.Cell(line++, 1).Value = title;
    foreach (var text in header)
      sheet.Cell(line++, 1).Value = text;
    line++;
    for (var c = 0; c < columns.Length; c++)
      sheet.Cell(line, c + 1).Value = columns[c];
    sheet.Row(line).Style.Font.Bold = true;
    foreach (var row in rows)
    {
      line++;
      for (var c = 0; c < row.Length; c++)
        sheet.Cell(line, c + 1).Value = row[c] is int n ? n : XLCellValue.FromObject(row[c]?.ToString() ?? "");
    }
    // Widths are fitted only after every cell is written, so the fit covers the longest value.
    sheet.Columns().AdjustToContents();
    workbook.SaveAs(fileName);
  }

  static void WriteDocument(string fileName, string title, IEnumerable<string> header, string[] columns, IEnumerable<object[]> rows)
  {
    // The using disposes the package when the method returns, after the main part and body have
    // been attached.
    using var document = WordprocessingDocument.Create(fileName, WordprocessingDocumentType.Document);
    var body = new Body();
    body.Append(Line(title, bold: true));
    foreach (var text in header)
      body.Append(Line(text, bold: false));
    // Single lines of size 4 (eighths of a point) on the top, bottom and inside edges; no left or
    // right border is set.
    var table = new Table(new TableProperties(new TableBorders(
      new TopBorder { Val = BorderValues.Single, Size = 4 }, new BottomBorder { Val = BorderValues.Single, Size = 4 },
      new InsideHorizontalBorder { Val = BorderValues.Single, Size = 4 }, new InsideVerticalBorder { Val = BorderValues.Single, Size = 4 })));
    table.Append(Row(columns, bold: true));
    foreach (var row in rows)
      table.Append(Row(row.Select(cell => cell?.ToString() ?? ""), bold: false));
    body.Append(table);
    document.AddMainDocumentPart().Document = new Document(body);
  }

  /// <summary>
  /// Preserve keeps leading and trailing spaces that Word would otherwise trim.
  /// </summary>
  static Paragraph Line(string text, bool bold) =>
    new(new Run(bold ? new RunProperties(new Bold()) : new RunProperties(), new Text(text) { Space = SpaceProcessingModeValues.Preserve }));

  /// <summary>
  /// Each cell gets one paragraph, because an OOXML table cell must contain at least one paragraph.
  /// </summary>
  static TableRow Row(IEnumerable<string> cells, bool bold) =>
    new(cells.Select(cell => new TableCell(Line(cell, bold))));
}
