using Vallavan.Graph;
using Vallavan.License;

namespace Vallavan.Prism.Reporting;

/// <summary>
/// The reports of a workspace, each with the licence feature that enables it, its display name and
/// the name of the file it is written to. Which outputs a report has is its ReportOutputSpec.
/// </summary>
[Serializable]
public sealed class ReportKind : IEquatable<ReportKind>, IComparable<ReportKind>, IComparable
{
    private ReportKind(int tag, string name, string fileName, PrismFeature feature)
    {
        this.Tag = tag;
        this.Name = name;
        this.FileName = fileName;
        this.Feature = feature;
    }

    public int Tag { get; }

    /// <summary>What the report is called on the reports page.</summary>
    public string Name { get; }

    /// <summary>The name of the file it is written to, without the extension.</summary>
    public string FileName { get; }

    /// <summary>The licence feature that enables it.</summary>
    public PrismFeature Feature { get; }

    public static ReportKind Metrics { get; } = new ReportKind(0, "Solution metrics", "metrics", PrismFeature.SolutionMetricsReport);

    public static ReportKind Dependencies { get; } = new ReportKind(1, "Object dependencies", "dependencies", PrismFeature.ObjectDependenciesReport);

    public static ReportKind CategorizedObjectUsages { get; } = new ReportKind(2, "Categorized object usages", "categorized-object-usages", PrismFeature.CategorizedUsagesReport);

    public static ReportKind UnreferencedObjects { get; } = new ReportKind(3, "Unreferenced objects", "unreferenced-objects", PrismFeature.UnreferencedObjectsReport);

    public static ReportKind OnPremUsages { get; } = new ReportKind(4, "OnPrem usages", "onprem-usages", PrismFeature.OnPremUsagesReport);

    public static ReportKind NameResolution { get; } = new ReportKind(5, "Name resolution", "name-resolution", PrismFeature.NameResolutionReport);

    public static ReportKind NameResolutionMissingSymbols { get; } = new ReportKind(6, "Name resolution (missing symbols)", "name-resolution-missing-symbols", PrismFeature.NameResolutionReport);

    public static ReportKind DeclarationUsages { get; } = new ReportKind(7, "Declaration usages", "declaration-usages", PrismFeature.DeclarationUsagesReport);

    public static ReportKind ParseErrors { get; } = new ReportKind(8, "Parse errors", "parse-errors", PrismFeature.ParseErrorsReport);

    public bool IsMetrics => this.Tag == 0;

    public bool IsDependencies => this.Tag == 1;

    public bool IsCategorizedObjectUsages => this.Tag == 2;

    public bool IsUnreferencedObjects => this.Tag == 3;

    public bool IsOnPremUsages => this.Tag == 4;

    public bool IsNameResolution => this.Tag == 5;

    public bool IsNameResolutionMissingSymbols => this.Tag == 6;

    public bool IsDeclarationUsages => this.Tag == 7;

    public bool IsParseErrors => this.Tag == 8;

    public bool Equals(ReportKind other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => this.Equals(obj as ReportKind);

    public override int GetHashCode() => this.Tag;

    public int CompareTo(ReportKind other) => other is null ? 1 : this.Tag.CompareTo(other.Tag);

    public int CompareTo(object obj) => this.CompareTo(obj as ReportKind);

    public override string ToString() => this.Name;
}

/// <summary>What a report is written as: a CSV, Excel, XML or text file, or rows in the developer database (SQL).</summary>
[Serializable]
public sealed class ReportOutputKind : IEquatable<ReportOutputKind>, IComparable<ReportOutputKind>, IComparable
{
    private ReportOutputKind(int tag, string name, string extension)
    {
        this.Tag = tag;
        this.Name = name;
        this.Extension = extension;
    }

    public int Tag { get; }

    public string Name { get; }

    /// <summary>The file's extension with its dot; empty for the database.</summary>
    public string Extension { get; }

    public static ReportOutputKind Csv { get; } = new ReportOutputKind(0, "Csv", ".csv");

    public static ReportOutputKind Xlsx { get; } = new ReportOutputKind(1, "Xlsx", ".xlsx");

    public static ReportOutputKind Xml { get; } = new ReportOutputKind(2, "Xml", ".xml");

    public static ReportOutputKind Txt { get; } = new ReportOutputKind(3, "Txt", ".txt");

    public static ReportOutputKind Sql { get; } = new ReportOutputKind(4, "Sql", "");

    public bool IsCsv => this.Tag == 0;

    public bool IsXlsx => this.Tag == 1;

    public bool IsXml => this.Tag == 2;

    public bool IsTxt => this.Tag == 3;

    public bool IsSql => this.Tag == 4;

    /// <summary>Written to a file (all but the database).</summary>
    public bool IsFileBased => !this.IsSql;

    public bool Equals(ReportOutputKind other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => this.Equals(obj as ReportOutputKind);

    public override int GetHashCode() => this.Tag;

    public int CompareTo(ReportOutputKind other) => other is null ? 1 : this.Tag.CompareTo(other.Tag);

    public int CompareTo(object obj) => this.CompareTo(obj as ReportOutputKind);

    public override string ToString() => this.Name;
}

/// <summary>The code graph a report needs: a graph service (0) or a specialized one (1), holding at least the detail given.</summary>
[Serializable]
public abstract class GraphKind
{
    private protected GraphKind(int tag, CodeGraphDetail requiresDetail)
    {
        this.Tag = tag;
        this.requiresDetail = requiresDetail;
    }

    public int Tag { get; }

    public CodeGraphDetail requiresDetail { get; }

    public static GraphKind NewGraphService(CodeGraphDetail requiresDetail) => new GraphService(requiresDetail);

    public static GraphKind NewSpecializedGraphService(CodeGraphDetail requiresDetail) => new SpecializedGraphService(requiresDetail);

    public bool IsGraphService => this.Tag == 0;

    public bool IsSpecializedGraphService => this.Tag == 1;

    [Serializable]
    public sealed class GraphService : GraphKind
    {
        internal GraphService(CodeGraphDetail requiresDetail) : base(0, requiresDetail)
        {
        }
    }

    [Serializable]
    public sealed class SpecializedGraphService : GraphKind
    {
        internal SpecializedGraphService(CodeGraphDetail requiresDetail) : base(1, requiresDetail)
        {
        }
    }
}

/// <summary>One output a report offers: its kind, whether only developers may use it, and the code graph it needs, if any.</summary>
[Serializable]
public sealed class ReportOutputSpec
{
    public ReportOutputSpec(ReportOutputKind kind, bool requiresDeveloperFeature, Microsoft.FSharp.Core.FSharpOption<GraphKind> requiresGraph)
    {
        this.Kind = kind;
        this.RequiresDeveloperFeature = requiresDeveloperFeature;
        this.RequiresGraph = requiresGraph;
    }

    public ReportOutputKind Kind { get; }

    public bool RequiresDeveloperFeature { get; }

    public Microsoft.FSharp.Core.FSharpOption<GraphKind> RequiresGraph { get; }

    public override string ToString() => this.Kind.Name;
}
