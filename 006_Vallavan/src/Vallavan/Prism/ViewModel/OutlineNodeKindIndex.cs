/*
 * Numbers the outline node kinds, running from whole objects through their members, page, report,
 * XmlPort and query parts, to links between objects, and closes with None and All.
 */
namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Values run contiguously from 0 to 122 and read as indices, so inserting a member shifts every
/// later value.
/// </summary>
[System.Serializable]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum OutlineNodeKindIndex : int
{
    /// <summary>
    /// Object-level kinds take 0 to 19, twenty values, one per object type, with extensions and
    /// customizations counted separately.
    /// </summary>
    TableObject = 0,
    TableExtensionObject = 1,
    PageObject = 2,
    PageExtensionObject = 3,
    PageCustomizationObject = 4,
    EnumObject = 5,
    EnumExtensionObject = 6,
    CodeunitObject = 7,
    InterfaceObject = 8,
    QueryObject = 9,
    ReportObject = 10,
    ReportExtensionObject = 11,
    XmlPortObject = 12,
    ControlAddInObject = 13,
    DotNetObject = 14,
    ProfileObject = 15,
    ProfileExtensionObject = 16,
    PermissionSetObject = 17,
    PermissionSetExtensionObject = 18,
    EntitlementObject = 19,
    /// <summary>
    /// Kinds 20 to 28 cover nested declarations: type, request page, text constant, enums and their
    /// values, option values, and .NET assemblies and types.
    /// </summary>
    Type = 20,
    RequestPage = 21,
    TextConstant = 22,
    Enum = 23,
    EnumExtension = 24,
    EnumValue = 25,
    OptionValue = 26,
    DotNetAssembly = 27,
    DotNetType = 28,
    /// <summary>
    /// Table members run from 29 to 34; fields and field groups are each followed by their
    /// modification kind.
    /// </summary>
    TableField = 29,
    SystemField = 30,
    TableFieldModification = 31,
    TableFieldGroup = 32,
    TableFieldGroupModification = 33,
    TableKey = 34,
    Procedure = 35,
    EventPublisher = 36,
    EventSubscriber = 37,
    Module = 38,
    CompilationUnit = 39,
    /// <summary>
    /// Views and analysis views form two parallel runs of five, 40 to 44 and 45 to 49. Each run is
    /// a base kind, a change kind, then add, modify and move.
    /// </summary>
    PageView = 40,
    PageViewChange = 41,
    AddViews = 42,
    ModifyView = 43,
    MoveViews = 44,
    AnalysisView = 45,
    AnalysisViewChange = 46,
    AddAnalysisViews = 47,
    ModifyAnalysisView = 48,
    MoveAnalysisViews = 49,
    Parameter = 50,
    Property = 51,
    TableRelation = 52,
    Annotation = 53,
    /// <summary>
    /// Page controls span 54 to 70 and page actions 71 to 82, and both end with a change kind
    /// followed by add, modify and move, as the views do.
    /// </summary>
    PageControlGroup = 54,
    CueGroup = 55,
    Fixed = 56,
    Grid = 57,
    Group = 58,
    Repeater = 59,
    PageControlArea = 60,
    PageLabel = 61,
    PagePart = 62,
    PageField = 63,
    PageChartPart = 64,
    PageSystemPart = 65,
    PageUserControl = 66,
    PageControlChange = 67,
    AddControls = 68,
    ModifyControl = 69,
    MoveControls = 70,
    PageActionArea = 71,
    PageActionGroup = 72,
    PageAction = 73,
    PageActionRef = 74,
    PageCustomAction = 75,
    PageSystemAction = 76,
    PageFileUploadAction = 77,
    PageActionSeparator = 78,
    PageActionChange = 79,
    AddActions = 80,
    ModifyAction = 81,
    MoveActions = 82,
    /// <summary>
    /// Report kinds take 83 to 93, and XmlPort kinds follow at 94 to 99.
    /// </summary>
    ReportDataItem = 83,
    ReportColumn = 84,
    ReportLayout = 85,
    ReportLabel = 86,
    ReportSection = 87,
    ReportSectionControl = 88,
    ReportDataItemChange = 89,
    ReportModifyDataItem = 90,
    ReportAddColumns = 91,
    ReportAddDataItems = 92,
    ReportExtensionRequestPage = 93,
    XmlPortNode = 94,
    XmlPortTableElement = 95,
    XmlPortFieldAttribute = 96,
    XmlPortTextAttribute = 97,
    XmlPortFieldElement = 98,
    XmlPortTextElement = 99,
    Variable = 100,
    Trigger = 101,
    TriggerEvent = 102,
    Event = 103,
    QueryDataItem = 104,
    QueryColumn = 105,
    QueryFilter = 106,
    Generic = 107,
    /// <summary>
    /// Kinds 108 to 120 cover namespaces, usings, links such as extends, implements and customizes,
    /// and the page control and action declarations.
    /// </summary>
    NamespaceDeclaration = 108,
    UsingDirective = 109,
    ObjectExtension = 110,
    ObjectCustomization = 111,
    ImplementsInterface = 112,
    ExtendsObject = 113,
    CustomizesObject = 114,
    InterfaceImplementation = 115,
    Object = 116,
    UsedGlobalVariable = 117,
    InterfaceExtendedBy = 118,
    PageControlDeclaration = 119,
    PageActionDeclaration = 120,
    /// <summary>
    /// None and All close the enum at 121 and 122, so the concrete kinds fill 0 to 120, 121 values
    /// in all.
    /// </summary>
    None = 121,
    All = 122,
}
