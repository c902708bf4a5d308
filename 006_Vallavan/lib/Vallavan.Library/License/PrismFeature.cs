/*
 * Holds each licence feature as one shared instance in the cases array, built from the caseNames
 * table so that a case's tag is its index there. The static properties hand out those instances by
 * index, the Tags constants repeat the same numbers for switches, and ToString maps a tag back
 * through caseNames. Equality, hashing and ordering all go by the tag, so a profile that keeps its
 * features in an F# set lists them in tag order, and TryFindFlowsDirection turns a tag range into
 * a flow direction. The name table, the property indexes, the union-case numbers and the Tags
 * constants must stay in step.
 */
using System.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.License;

/// <summary>
/// A feature the licence enables, one case per feature. Tag is the case's number: the callers switch
/// on it (FeatureCommand's default names go by tag ranges: 7 to 32 are the usage searches of one kind
/// of declaration, 33 to 42 the inbound and 43 to 46 the outbound flow searches), and SortOrder is the
/// case order. Cases marked with FindFlowsFeatureAttribute need the code graph.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class PrismFeature : IEquatable<PrismFeature>, IComparable<PrismFeature>, IComparable, IStructuralEquatable, IStructuralComparable
{
    /// <summary>
    /// The case number, 0 to 69 for the shared instances; every comparison, hash and name lookup
    /// reads it.
    /// </summary>
    internal readonly int _tag;

    /// <summary>
    /// Internal, so only this assembly makes cases; a tag outside 0 to 69 would make ToString throw
    /// IndexOutOfRangeException, since it indexes caseNames with the tag.
    /// </summary>
    internal PrismFeature(int tag) => this._tag = tag;

    /// <summary>
    /// Read by the callers' switches; the same number as SortOrder and as the index into caseNames.
    /// </summary>
    public int Tag => this._tag;

    /// <summary>Features sort in the order they are declared.</summary>
    public int SortOrder => this._tag;

    /// <summary>
    /// The names in tag order: the entry at index n is the name of tag n, so index 5 is
    /// FindObjectUsages, the case UsedByFeature tests. Its 70 entries fix how many cases exist; a
    /// new feature needs its name at the position of its new tag, and inserting one in the middle
    /// shifts the tag, sort order and hash of every case after it.
    /// </summary>
    internal static readonly string[] caseNames =
    {
        "Developer", "OfflineUsage", "CodeGraph", "FindShortestPath", "FindUsings", "FindObjectUsages",
        "FindBuiltInFunctionObjectUsages", "FindFieldUsages", "FindKeyUsages", "FindVariableUsages", "FindParameterUsages", "FindReturnUsages",
        "FindProcedureUsages", "FindTriggerUsages", "FindDatabaseTriggerEventUsages", "FindPageTriggerEventUsages", "FindTextConstantUsages", "FindEnumValueUsages",
        "FindDotNetTypeUsages", "FindPageActionUsages", "FindPageControlUsages", "FindPageViewUsages", "FindAnalysisViewUsages", "FindReportColumnUsages",
        "FindReportDataItemUsages", "FindQueryColumnUsages", "FindQueryDataItemUsages", "FindQueryFilterUsages", "FindXmlPortTableElementUsages", "FindXmlPortTextElementUsages",
        "FindXmlPortTextAttributeUsages", "FindNamespaceUsageDetails", "FindNamespaceToNamespaceObjectUsages", "FindInboundFlowToField", "FindInboundFlowToVariable", "FindInboundFlowToParameter",
        "FindInboundFlowToReturn", "FindInboundFlowToProcedure", "FindInboundFlowToTrigger", "FindInboundFlowToDatabaseTriggerEvent", "FindInboundFlowToPageTriggerEvent", "FindInboundFlowToTextConstant",
        "FindInboundFlowToEnumValue", "FindOutboundFlowFromProcedure", "FindOutboundFlowFromTrigger", "FindOutboundFlowFromDatabaseTriggerEvent", "FindOutboundFlowFromPageTriggerEvent", "ShowInboundProceduralFlowGraph",
        "ShowOutboundProceduralFlowGraph", "ExploreTableRelations", "ExploreTransferFields", "ModuleDependencyGraph", "ExploreWorkspaceDetails", "CopyObjectSourceCodeToClipboard",
        "OpenObjectSourceCodeInTextEditor", "ShowPageLayout", "ShowPageLayoutVisualizer", "GoToLineInVisualStudioCode", "SolutionMetricsReport", "ParseErrorsReport",
        "ObjectDependenciesReport", "UnreferencedObjectsReport", "OnPremUsagesReport", "ModuleScopesReport", "CategorizedUsagesReport", "DeclarationUsagesReport",
        "NameResolutionReport", "ShowInlineTranslations", "McpServer", "McpFindReferences",
    };

    /// <summary>
    /// Builds one instance per name with tag equal to index, so there are 70 and each property
    /// below always returns the same object for its case. It must stay below caseNames: static
    /// field initializers run in textual order, and caseNames would still be null here if it came
    /// later, failing type initialization.
    /// </summary>
    internal static readonly PrismFeature[] cases = Enumerable.Range(0, caseNames.Length).Select(tag => new PrismFeature(tag)).ToArray();

    /// <summary>Every feature, in case order.</summary>
    public static IReadOnlyList<PrismFeature> All => cases;

    /// <summary>
    /// The number in each CompilationMapping attribute equals the index read from cases and the
    /// matching Tags constant; Developer, tag 0, is the one case that
    /// PrismApplicationProfile.ForEdition leaves out of the Trial and Viewer profiles.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static PrismFeature Developer => cases[0];
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static PrismFeature OfflineUsage => cases[1];
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static PrismFeature CodeGraph => cases[2];
    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    public static PrismFeature FindShortestPath => cases[3];
    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    public static PrismFeature FindUsings => cases[4];
    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
    public static PrismFeature FindObjectUsages => cases[5];
    [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
    public static PrismFeature FindBuiltInFunctionObjectUsages => cases[6];
    [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
    public static PrismFeature FindFieldUsages => cases[7];
    [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
    public static PrismFeature FindKeyUsages => cases[8];
    [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
    public static PrismFeature FindVariableUsages => cases[9];
    [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
    public static PrismFeature FindParameterUsages => cases[10];
    [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
    public static PrismFeature FindReturnUsages => cases[11];
    [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
    public static PrismFeature FindProcedureUsages => cases[12];
    [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
    public static PrismFeature FindTriggerUsages => cases[13];
    [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
    public static PrismFeature FindDatabaseTriggerEventUsages => cases[14];
    [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
    public static PrismFeature FindPageTriggerEventUsages => cases[15];
    [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
    public static PrismFeature FindTextConstantUsages => cases[16];
    [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
    public static PrismFeature FindEnumValueUsages => cases[17];
    [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
    public static PrismFeature FindDotNetTypeUsages => cases[18];
    [CompilationMapping(SourceConstructFlags.UnionCase, 19)]
    public static PrismFeature FindPageActionUsages => cases[19];
    [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
    public static PrismFeature FindPageControlUsages => cases[20];
    [CompilationMapping(SourceConstructFlags.UnionCase, 21)]
    public static PrismFeature FindPageViewUsages => cases[21];
    [CompilationMapping(SourceConstructFlags.UnionCase, 22)]
    public static PrismFeature FindAnalysisViewUsages => cases[22];
    [CompilationMapping(SourceConstructFlags.UnionCase, 23)]
    public static PrismFeature FindReportColumnUsages => cases[23];
    [CompilationMapping(SourceConstructFlags.UnionCase, 24)]
    public static PrismFeature FindReportDataItemUsages => cases[24];
    [CompilationMapping(SourceConstructFlags.UnionCase, 25)]
    public static PrismFeature FindQueryColumnUsages => cases[25];
    [CompilationMapping(SourceConstructFlags.UnionCase, 26)]
    public static PrismFeature FindQueryDataItemUsages => cases[26];
    [CompilationMapping(SourceConstructFlags.UnionCase, 27)]
    public static PrismFeature FindQueryFilterUsages => cases[27];
    [CompilationMapping(SourceConstructFlags.UnionCase, 28)]
    public static PrismFeature FindXmlPortTableElementUsages => cases[28];
    [CompilationMapping(SourceConstructFlags.UnionCase, 29)]
    public static PrismFeature FindXmlPortTextElementUsages => cases[29];
    [CompilationMapping(SourceConstructFlags.UnionCase, 30)]
    public static PrismFeature FindXmlPortTextAttributeUsages => cases[30];
    [CompilationMapping(SourceConstructFlags.UnionCase, 31)]
    public static PrismFeature FindNamespaceUsageDetails => cases[31];
    [CompilationMapping(SourceConstructFlags.UnionCase, 32)]
    public static PrismFeature FindNamespaceToNamespaceObjectUsages => cases[32];
    /// <summary>
    /// From here to tag 46 every case carries FindFlowsFeature, and these are exactly the tags
    /// TryFindFlowsDirection gives a direction to; a flow search added later needs both the
    /// attribute and a wider range there, because the range check reads only the tag.
    /// </summary>
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 33)]
    public static PrismFeature FindInboundFlowToField => cases[33];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 34)]
    public static PrismFeature FindInboundFlowToVariable => cases[34];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 35)]
    public static PrismFeature FindInboundFlowToParameter => cases[35];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 36)]
    public static PrismFeature FindInboundFlowToReturn => cases[36];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 37)]
    public static PrismFeature FindInboundFlowToProcedure => cases[37];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 38)]
    public static PrismFeature FindInboundFlowToTrigger => cases[38];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 39)]
    public static PrismFeature FindInboundFlowToDatabaseTriggerEvent => cases[39];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 40)]
    public static PrismFeature FindInboundFlowToPageTriggerEvent => cases[40];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 41)]
    public static PrismFeature FindInboundFlowToTextConstant => cases[41];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 42)]
    public static PrismFeature FindInboundFlowToEnumValue => cases[42];
    /// <summary>
    /// Tag 43 starts the outbound block: TryFindFlowsDirection returns Some Outbound for 43 to 46,
    /// so FindOutboundFlowFromProcedure gives Outbound while FindInboundFlowToEnumValue, tag 42,
    /// still gives Inbound.
    /// </summary>
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 43)]
    public static PrismFeature FindOutboundFlowFromProcedure => cases[43];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 44)]
    public static PrismFeature FindOutboundFlowFromTrigger => cases[44];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 45)]
    public static PrismFeature FindOutboundFlowFromDatabaseTriggerEvent => cases[45];
    [FindFlowsFeature]
    [CompilationMapping(SourceConstructFlags.UnionCase, 46)]
    public static PrismFeature FindOutboundFlowFromPageTriggerEvent => cases[46];
    /// <summary>
    /// ShowInboundProceduralFlowGraph (47) and ShowOutboundProceduralFlowGraph (48) carry no
    /// FindFlowsFeature mark and lie past 46, so TryFindFlowsDirection returns None for them
    /// despite the words in their names.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 47)]
    public static PrismFeature ShowInboundProceduralFlowGraph => cases[47];
    [CompilationMapping(SourceConstructFlags.UnionCase, 48)]
    public static PrismFeature ShowOutboundProceduralFlowGraph => cases[48];
    [CompilationMapping(SourceConstructFlags.UnionCase, 49)]
    public static PrismFeature ExploreTableRelations => cases[49];
    [CompilationMapping(SourceConstructFlags.UnionCase, 50)]
    public static PrismFeature ExploreTransferFields => cases[50];
    [CompilationMapping(SourceConstructFlags.UnionCase, 51)]
    public static PrismFeature ModuleDependencyGraph => cases[51];
    [CompilationMapping(SourceConstructFlags.UnionCase, 52)]
    public static PrismFeature ExploreWorkspaceDetails => cases[52];
    [CompilationMapping(SourceConstructFlags.UnionCase, 53)]
    public static PrismFeature CopyObjectSourceCodeToClipboard => cases[53];
    [CompilationMapping(SourceConstructFlags.UnionCase, 54)]
    public static PrismFeature OpenObjectSourceCodeInTextEditor => cases[54];
    [CompilationMapping(SourceConstructFlags.UnionCase, 55)]
    public static PrismFeature ShowPageLayout => cases[55];
    [CompilationMapping(SourceConstructFlags.UnionCase, 56)]
    public static PrismFeature ShowPageLayoutVisualizer => cases[56];
    [CompilationMapping(SourceConstructFlags.UnionCase, 57)]
    public static PrismFeature GoToLineInVisualStudioCode => cases[57];
    /// <summary>
    /// A profile keeps its features in an FSharpSet, which orders them by their comparison and so
    /// by tag; ToVerboseString therefore prints SolutionMetricsReport (58) before ParseErrorsReport
    /// (59), whatever order the features were passed in.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 58)]
    public static PrismFeature SolutionMetricsReport => cases[58];
    [CompilationMapping(SourceConstructFlags.UnionCase, 59)]
    public static PrismFeature ParseErrorsReport => cases[59];
    [CompilationMapping(SourceConstructFlags.UnionCase, 60)]
    public static PrismFeature ObjectDependenciesReport => cases[60];
    [CompilationMapping(SourceConstructFlags.UnionCase, 61)]
    public static PrismFeature UnreferencedObjectsReport => cases[61];
    [CompilationMapping(SourceConstructFlags.UnionCase, 62)]
    public static PrismFeature OnPremUsagesReport => cases[62];
    [CompilationMapping(SourceConstructFlags.UnionCase, 63)]
    public static PrismFeature ModuleScopesReport => cases[63];
    [CompilationMapping(SourceConstructFlags.UnionCase, 64)]
    public static PrismFeature CategorizedUsagesReport => cases[64];
    [CompilationMapping(SourceConstructFlags.UnionCase, 65)]
    public static PrismFeature DeclarationUsagesReport => cases[65];
    [CompilationMapping(SourceConstructFlags.UnionCase, 66)]
    public static PrismFeature NameResolutionReport => cases[66];
    [CompilationMapping(SourceConstructFlags.UnionCase, 67)]
    public static PrismFeature ShowInlineTranslations => cases[67];
    [CompilationMapping(SourceConstructFlags.UnionCase, 68)]
    public static PrismFeature McpServer => cases[68];
    /// <summary>
    /// McpFindReferences, tag 69, is the last case; a case appended after it takes tag 70 and needs
    /// its name at caseNames index 70, a property reading cases[70] with union-case number 70, and
    /// a Tags constant of 70.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 69)]
    public static PrismFeature McpFindReferences => cases[69];

    /// <summary>
    /// Constant copies of the tags for switch statements and case labels, which cannot use the
    /// properties because those are not compile-time constants; each value must equal the index of
    /// the same name in caseNames.
    /// </summary>
    public static class Tags
    {
        public const int Developer = 0;
        public const int OfflineUsage = 1;
        public const int CodeGraph = 2;
        public const int FindShortestPath = 3;
        public const int FindUsings = 4;
        public const int FindObjectUsages = 5;
        public const int FindBuiltInFunctionObjectUsages = 6;
        public const int FindFieldUsages = 7;
        public const int FindKeyUsages = 8;
        public const int FindVariableUsages = 9;
        public const int FindParameterUsages = 10;
        public const int FindReturnUsages = 11;
        public const int FindProcedureUsages = 12;
        public const int FindTriggerUsages = 13;
        public const int FindDatabaseTriggerEventUsages = 14;
        public const int FindPageTriggerEventUsages = 15;
        public const int FindTextConstantUsages = 16;
        public const int FindEnumValueUsages = 17;
        public const int FindDotNetTypeUsages = 18;
        public const int FindPageActionUsages = 19;
        public const int FindPageControlUsages = 20;
        public const int FindPageViewUsages = 21;
        public const int FindAnalysisViewUsages = 22;
        public const int FindReportColumnUsages = 23;
        public const int FindReportDataItemUsages = 24;
        public const int FindQueryColumnUsages = 25;
        public const int FindQueryDataItemUsages = 26;
        public const int FindQueryFilterUsages = 27;
        public const int FindXmlPortTableElementUsages = 28;
        public const int FindXmlPortTextElementUsages = 29;
        public const int FindXmlPortTextAttributeUsages = 30;
        public const int FindNamespaceUsageDetails = 31;
        public const int FindNamespaceToNamespaceObjectUsages = 32;
        /// <summary>
        /// This 33, with 42 at FindInboundFlowToEnumValue and 43 to 46 below, bounds the ranges
        /// that TryFindFlowsDirection writes as literals rather than through these constants, so
        /// moving a flow case means editing both places.
        /// </summary>
        public const int FindInboundFlowToField = 33;
        public const int FindInboundFlowToVariable = 34;
        public const int FindInboundFlowToParameter = 35;
        public const int FindInboundFlowToReturn = 36;
        public const int FindInboundFlowToProcedure = 37;
        public const int FindInboundFlowToTrigger = 38;
        public const int FindInboundFlowToDatabaseTriggerEvent = 39;
        public const int FindInboundFlowToPageTriggerEvent = 40;
        public const int FindInboundFlowToTextConstant = 41;
        public const int FindInboundFlowToEnumValue = 42;
        public const int FindOutboundFlowFromProcedure = 43;
        public const int FindOutboundFlowFromTrigger = 44;
        public const int FindOutboundFlowFromDatabaseTriggerEvent = 45;
        public const int FindOutboundFlowFromPageTriggerEvent = 46;
        public const int ShowInboundProceduralFlowGraph = 47;
        public const int ShowOutboundProceduralFlowGraph = 48;
        public const int ExploreTableRelations = 49;
        public const int ExploreTransferFields = 50;
        public const int ModuleDependencyGraph = 51;
        public const int ExploreWorkspaceDetails = 52;
        public const int CopyObjectSourceCodeToClipboard = 53;
        public const int OpenObjectSourceCodeInTextEditor = 54;
        public const int ShowPageLayout = 55;
        public const int ShowPageLayoutVisualizer = 56;
        public const int GoToLineInVisualStudioCode = 57;
        public const int SolutionMetricsReport = 58;
        public const int ParseErrorsReport = 59;
        public const int ObjectDependenciesReport = 60;
        public const int UnreferencedObjectsReport = 61;
        public const int OnPremUsagesReport = 62;
        public const int ModuleScopesReport = 63;
        public const int CategorizedUsagesReport = 64;
        public const int DeclarationUsagesReport = 65;
        public const int NameResolutionReport = 66;
        public const int ShowInlineTranslations = 67;
        public const int McpServer = 68;
        /// <summary>
        /// The highest tag, one less than caseNames.Length of 70.
        /// </summary>
        public const int McpFindReferences = 69;
    }

    /// <summary>
    /// Reads the name by tag, so FindUsings (tag 4) prints "FindUsings"; this text is also what
    /// ToVerboseString lists and what the message of LicenseManager.Assert shows for a feature that
    /// is not enabled.
    /// </summary>
    public override string ToString() => caseNames[this._tag];

    /// <summary>
    /// The direction of a flow search feature: inbound for tags 33 to 42, outbound for 43 to 46;
    /// none for the other features.
    /// </summary>
    public FSharpOption<FlowDirection> TryFindFlowsDirection =>
        this._tag >= 33 && this._tag <= 42 ? FSharpOption<FlowDirection>.Some(FlowDirection.Inbound)
        : this._tag >= 43 && this._tag <= 46 ? FSharpOption<FlowDirection>.Some(FlowDirection.Outbound)
        : null;

    /// <summary>
    /// Equal when the tags match, so a case built by the internal constructor with tag 5 equals
    /// FindObjectUsages even as a different object; null is never equal.
    /// </summary>
    public bool Equals(PrismFeature other) => other is not null && other._tag == this._tag;

    public override bool Equals(object obj) => obj is PrismFeature other && this.Equals(other);

    /// <summary>
    /// The comparer is not consulted; structural equality is plain tag equality, as in
    /// ApplicationFeature.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comparer) => this.Equals(obj);

    /// <summary>
    /// The hash is the tag itself, so the 70 cases hash to 0 through 69 without collision and
    /// always agree with Equals.
    /// </summary>
    public override int GetHashCode() => this._tag;

    public int GetHashCode(IEqualityComparer comparer) => this._tag;

    /// <summary>
    /// Orders by tag with null below every case: FindUsings (4) against CodeGraph (2) gives 1, as
    /// does any case against null.
    /// </summary>
    public int CompareTo(PrismFeature other) => other is null ? 1 : this._tag.CompareTo(other._tag);

    /// <summary>
    /// The cast throws InvalidCastException for an object of another type; a null object casts to
    /// null and compares as 1 through the overload above.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo((PrismFeature)obj);

    /// <summary>
    /// Ignores the comparer and orders by tag like the other overloads, which keeps F# structural
    /// comparison of features in declaration order.
    /// </summary>
    public int CompareTo(object obj, IComparer comparer) => this.CompareTo((PrismFeature)obj);
}

/// <summary>Marks the features whose searches run over the code graph (the flow searches).</summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Class)]
public sealed class FindFlowsFeatureAttribute : Attribute
{
}
