/*
 * Defines the vocabulary for feature telemetry. FeatureEventKind lists the trackable features, and
 * each member is tagged with one or more FeatureGroup values through FeatureGroupAttribute, plus a
 * FeatureId naming string and one or two version strings. FeatureTelemetryAttribute ties a code
 * element to a single FeatureEventKind. ITelemetryContext supplies license details, the telemetry
 * switch, and lookups of a workspace's symbol index and source reference by its Ulid. Both enums
 * are byte-backed with explicit numbers, so a member's stored value depends only on its
 * initializer.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;

namespace Vallavan.Services.FeatureTelemetry
{
    /// <summary>
    /// Value 6 is unassigned. Only CodeGraph and SourceGeneration carry a DisplayAttribute with a
    /// spaced display name; the other members have none.
    /// </summary>
    public enum FeatureGroup : byte
    {
        Start = 0,
        Navigation = 1,
        Codelines = 2,
        Usages = 3,
        [Display(Name = "Code Graph")] CodeGraph = 4,
        Search = 5,
        Reports = 7,
        Code = 8,
        [Display(Name = "Source Generation")] SourceGeneration = 9,
        Namespaces = 10,
        Visualization = 11,
        General = 12,
        /// <summary>The group of a feature whose kind names none.</summary>
        Ungrouped = 13,
    }

    /// <summary>
    /// Enum members compile to static fields, so this attribute can be placed on FeatureEventKind
    /// members. AllowMultiple stays at its default of false, so each member holds all of its groups
    /// in one attribute's array.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FeatureGroupAttribute : Attribute
    {
        internal FeatureGroup[] groups;

        /// <summary>
        /// Through params, [FeatureGroup(FeatureGroup.CodeGraph, FeatureGroup.Visualization)]
        /// arrives as a two-element array, and an attribute written with no arguments yields an
        /// empty array.
        /// </summary>
        public FeatureGroupAttribute(params FeatureGroup[] groups)
        {
            this.groups = groups;
        }

        /// <summary>
        /// Returns the stored array itself, the same instance passed to the constructor.
        /// </summary>
        public FeatureGroup[] Groups => this.groups;
    }

    /// <summary>
    /// Numbers cluster by group (Start 0–1, Navigation 5–9, Usages 10–15, CodeGraph 20–26,
    /// Visualization 30–32, Code 40–49, Codelines 60–62, Reports 70–72, Search 80–83, General
    /// 90–94) with gaps between them. Some FeatureId attributes carry one version string and others
    /// carry two.
    /// </summary>
    public enum FeatureEventKind : byte
    {
        [FeatureGroup(FeatureGroup.Start)][FeatureId("OpenWorkspace", "1.0.0")]
        OpenWorkspace = 0,
        [FeatureGroup(FeatureGroup.Start)][FeatureId("OpenFromBc", "4.0.0")]
        OpenFromBc = 1,
        [FeatureGroup(FeatureGroup.Navigation)][FeatureId("GoToObject", "1.0.0")]
        GoToObject = 5,
        [FeatureGroup(FeatureGroup.Navigation)][FeatureId("RemoteNavigation", "1.0.0")]
        RemoteNavigation = 6,
        [FeatureGroup(FeatureGroup.Navigation)][FeatureId("GoToLineInVsCode", "1.3.0")]
        GoToLineInVsCode = 7,
        /// <summary>
        /// The FeatureId string "GoToDeclGroup" differs from the member name, so renaming a member
        /// leaves its id string unchanged, and the two cannot be assumed to match.
        /// </summary>
        [FeatureGroup(FeatureGroup.Navigation)][FeatureId("GoToDeclGroup", "1.0.0")]
        GoToShortcut = 8,
        [FeatureGroup(FeatureGroup.Navigation)][FeatureId("GoToPrismPath", "3.1.0")]
        GoToPrismPath = 9,
        [FeatureGroup(FeatureGroup.Usages)][FeatureId("FindObjectUsages", "1.0.0", "3.1.0")]
        FindObjectUsages = 10,
        [FeatureGroup(FeatureGroup.Usages)][FeatureId("FindDeclarationUsages", "1.0.0", "3.1.0")]
        FindDeclarationUsages = 11,
        [FeatureGroup(FeatureGroup.Usages)][FeatureId("FindBuiltInFunctionObjectUsages", "1.0.0", "3.1.0")]
        FindBuiltInFunctionObjectUsages = 12,
        [FeatureGroup(FeatureGroup.Usages)][FeatureId("UsagesFieldFilterChange", "1.0.0")]
        UsagesFieldFilterChange = 13,
        [FeatureGroup(FeatureGroup.Usages)][FeatureId("UsagesTemporaryFilterChange", "1.0.0")]
        UsagesTemporaryFilterChange = 14,
        [FeatureGroup(FeatureGroup.Usages)][FeatureId("UsagesCopyToClipboard", "1.0.0", "3.1.0")]
        UsagesCopyToClipboard = 15,
        /// <summary>
        /// This member is in the Namespaces group, although its number sits right after the Usages
        /// block.
        /// </summary>
        [FeatureGroup(FeatureGroup.Namespaces)][FeatureId("NamespaceToNamespaceObjectUsages", "4.1.0")]
        NamespaceToNamespaceObjectUsages = 16,
        [FeatureGroup(FeatureGroup.CodeGraph)][FeatureId("FindFlowsTo", "2.0.0", "3.0.0")]
        FindFlowsTo = 20,
        [FeatureGroup(FeatureGroup.CodeGraph)][FeatureId("FindFlowsFrom", "2.0.0", "3.0.0")]
        FindFlowsFrom = 21,
        [FeatureGroup(FeatureGroup.CodeGraph)][FeatureId("FindShortestPath", "2.0.0", "3.0.0")]
        FindShortestPath = 22,
        /// <summary>
        /// This is tagged with two groups. Its id "ProceduralFlowGraphTo" and the outbound member's
        /// id "ProceduralFlowGraph" do not follow the member names.
        /// </summary>
        [FeatureGroup(FeatureGroup.CodeGraph, FeatureGroup.Visualization)][FeatureId("ProceduralFlowGraphTo", "3.1.0")]
        InboundProceduralFlowGraph = 23,
        [FeatureGroup(FeatureGroup.CodeGraph, FeatureGroup.Visualization)][FeatureId("ProceduralFlowGraph", "3.0.0")]
        OutboundProceduralFlowGraph = 24,
        [FeatureGroup(FeatureGroup.CodeGraph)][FeatureId("FindReachableCommitting", "3.0.0")]
        FindReachableCommitting = 25,
        [FeatureGroup(FeatureGroup.CodeGraph)][FeatureId("RimdOverview", "3.0.0")]
        RimdOverview = 26,
        [FeatureGroup(FeatureGroup.Visualization)][FeatureId("ModuleGraph", "1.0.0", "3.0.0")]
        ModuleGraph = 30,
        [FeatureGroup(FeatureGroup.Visualization)][FeatureId("TableRelations", "1.0.0", "3.0.0")]
        TableRelations = 31,
        [FeatureGroup(FeatureGroup.Visualization)][FeatureId("ExploreTableRelationsNode", "1.0.0")]
        ExploreTableRelationsNode = 32,
        [FeatureGroup(FeatureGroup.Code)][FeatureId("DependencyView", "1.1.0")]
        DependencyView = 40,
        [FeatureGroup(FeatureGroup.Code)][FeatureId("SourceView", "1.0.0")]
        SourceView = 41,
        [FeatureGroup(FeatureGroup.Code)][FeatureId("Outline", "1.0.0")]
        Outline = 42,
        [FeatureGroup(FeatureGroup.Code)][FeatureId("OutlineFilterChange", "1.0.0")]
        OutlineFilterChange = 43,
        [FeatureGroup(FeatureGroup.Code)][FeatureId("ViewDocumentation", "1.0.0")]
        ViewDocumentation = 44,
        [FeatureGroup(FeatureGroup.Code)][FeatureId("SelectTranslationLanguage", "2.2.0")]
        SelectTranslationLanguage = 45,
        [FeatureGroup(FeatureGroup.Code)][FeatureId("TransferFields", "1.0.0", "3.0.0")]
        TransferFields = 46,
        [FeatureGroup(FeatureGroup.Code)][FeatureId("TriggerEvent", "1.1.0", "2.7.0")]
        TriggerEvent = 47,
        /// <summary>
        /// The id string here is just "Extension", unlike the member name.
        /// </summary>
        [FeatureGroup(FeatureGroup.Code)][FeatureId("Extension", "1.0.0")]
        ImportedExtensionDeclaration = 49,
        /// <summary>
        /// The id ends in "Generation" while the member name ends in "Generated".
        /// </summary>
        [FeatureGroup(FeatureGroup.SourceGeneration)][FeatureId("EventSubscriberSourceGeneration", "4.0.0")]
        EventSubscriberSourceGenerated = 55,
        [FeatureGroup(FeatureGroup.Codelines)][FeatureId("CodeLineMarking", "1.0.0")]
        CodeLineMarking = 60,
        [FeatureGroup(FeatureGroup.Codelines)][FeatureId("CodelineCopyToClipboard", "1.0.0")]
        CodelineCopyToClipboard = 61,
        [FeatureGroup(FeatureGroup.Codelines)][FeatureId("CodelineCopyToNewWindow", "1.0.0")]
        CodelineCopyToNewWindow = 62,
        [FeatureGroup(FeatureGroup.Reports)][FeatureId("ObjectDependencies", "1.0.0")]
        ObjectDependencies = 70,
        [FeatureGroup(FeatureGroup.Reports)][FeatureId("UnreferencedObjects", "1.0.0")]
        UnreferencedObjects = 71,
        [FeatureGroup(FeatureGroup.Reports)][FeatureId("OnPremProcedureUsages", "2.0.0")]
        OnPremProcedureUsages = 72,
        [FeatureGroup(FeatureGroup.Search)][FeatureId("FreeTextSearch", "1.3.0", "3.1.0")]
        FreeTextSearch = 80,
        [FeatureGroup(FeatureGroup.Search)][FeatureId("FindFields", "1.0.0", "2.7.0")]
        FindFields = 81,
        [FeatureGroup(FeatureGroup.Search)][FeatureId("FindProcedures", "1.0.0", "2.7.0")]
        FindProcedures = 82,
        [FeatureGroup(FeatureGroup.Search)][FeatureId("FindPublishers", "1.4.0", "2.7.0")]
        FindPublishers = 83,
        [FeatureGroup(FeatureGroup.General)][FeatureId("ObjectIndexViewSettings", "1.0.0")]
        ObjectIndexViewSettings = 90,
        [FeatureGroup(FeatureGroup.General)][FeatureId("ViewSettings", "1.0.0")]
        ViewSettings = 91,
        [FeatureGroup(FeatureGroup.General)][FeatureId("ViewPackageCache", "1.0.0")]
        ViewPackageCache = 92,
        [FeatureGroup(FeatureGroup.General)][FeatureId("OptimizePackageCache", "1.0.1", "3.1.0")]
        OptimizePackageCache = 93,
        [FeatureGroup(FeatureGroup.General)][FeatureId("SendFeedback", "1.0.0")]
        SendFeedback = 94,
    }

    /// <summary>
    /// It has no AttributeUsage, so the .NET defaults apply: any target, one instance per element,
    /// and inherited by derived elements.
    /// </summary>
    public sealed class FeatureTelemetryAttribute : Attribute
    {
        internal FeatureEventKind metric;

        public FeatureTelemetryAttribute(FeatureEventKind metric)
        {
            this.metric = metric;
        }

        public FeatureEventKind Metric => this.metric;
    }

    public interface ITelemetryContext
    {
        string LicenseProfile { get; }
        string LicenseMachineCode { get; }
        /// <summary>
        /// The hash is a value option, while the profile and machine code are plain strings.
        /// </summary>
        FSharpValueOption<string> LicenseHash { get; }
        bool IsTelemetryAllowed { get; }
        void ServerDisableTelemetry();

        /// <summary>
        /// Both lookups are keyed by the same Ulid type as IWorkspaceService.Id and return value
        /// options, so a workspace that yields no entry gives ValueNone rather than null.
        /// </summary>
        FSharpValueOption<WorkspaceSymbolIndex> TryFindSymbols(Ulid workspaceId);
        FSharpValueOption<WorkspaceSourceRef> TryFindSourceRef(Ulid workspaceId);
    }
}
