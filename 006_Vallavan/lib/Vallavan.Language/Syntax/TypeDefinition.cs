/*
 * Models an AL type declaration as a closed union in the style of an F# discriminated union. Every
 * case is a nested sealed subclass identified by an integer from Tags, which it returns through
 * the abstract Tag. Fieldless cases exist once as static singletons. Cases that carry data, such
 * as lengths, option members, object references, element types or label text, are built through
 * NewTypeX factories over internal constructors. The IsTypeX predicates, Equals and GetHashCode
 * all dispatch on Tag. Equality is structural: the same tag, then the case's fields compared one
 * by one, recursing into nested element types.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax
{
    /// <summary>An AL data type as declared (variables, parameters, return values, fields). Cases follow the
    /// order the type formatter switches on; object types carry the referenced object.</summary>
    [Serializable]
    public abstract partial class TypeDefinition : IEquatable<TypeDefinition>
    {
        /// <summary>
        /// Case numbers run from 0 to 126 in declaration order, with no gaps or repeats. Each
        /// nested class returns exactly one of them from Tag. Equals, GetHashCode and every IsTypeX
        /// property switch on these numbers. A new case therefore needs a fresh number here and a
        /// class returning it; if it carries fields, it also needs matching arms in both Equals and
        /// GetHashCode, or its fields are silently ignored.
        /// </summary>
        public static class Tags
        {
            /// <summary>
            /// Tags 0 to 14 are fieldless cases, each backed by one shared instance further down.
            /// </summary>
            public const int TypeAction = 0;
            public const int TypeBlob = 1;
            public const int TypeDate = 2;
            public const int TypeTime = 3;
            public const int TypeInteger = 4;
            public const int TypeBoolean = 5;
            public const int TypeDateTime = 6;
            public const int TypeDecimal = 7;
            public const int TypeByte = 8;
            public const int TypeRecordRef = 9;
            public const int TypeGuid = 10;
            public const int TypeDialog = 11;
            public const int TypeExecutionMode = 12;
            public const int TypeChar = 13;
            public const int TypeDateFormula = 14;
            /// <summary>
            /// Option is the first case with data. Its member list takes part in equality, so two
            /// Option types with different members are different values.
            /// </summary>
            public const int TypeOption = 15;
            /// <summary>
            /// Tags 16 to 32 return to fieldless cases.
            /// </summary>
            public const int TypeTableFilter = 16;
            public const int TypeTransactionType = 17;
            public const int TypeClientType = 18;
            public const int TypeVariant = 19;
            public const int TypeInStream = 20;
            public const int TypeOutStream = 21;
            public const int TypeFieldRef = 22;
            public const int TypeKeyRef = 23;
            public const int TypeFile = 24;
            public const int TypeRecordId = 25;
            public const int TypeBigInteger = 26;
            public const int TypeDuration = 27;
            public const int TypeBigText = 28;
            public const int TypeFilterPageBuilder = 29;
            public const int TypeTextEncoding = 30;
            public const int TypeTableConnectionType = 31;
            public const int TypeReportFormat = 32;
            /// <summary>
            /// Tags 33 to 43 all carry data. Code keeps an int length, Text and SecretText keep an
            /// optional length, and 36 to 43 keep an object reference plus comma positions.
            /// </summary>
            public const int TypeCode = 33;
            public const int TypeText = 34;
            public const int TypeSecretText = 35;
            /// <summary>
            /// Record and TemporaryRecord have separate tags, so a temporary and a non-temporary
            /// record over the same table never compare equal.
            /// </summary>
            public const int TypeRecord = 36;
            public const int TypeTemporaryRecord = 37;
            public const int TypeCodeunit = 38;
            public const int TypeInterface = 39;
            public const int TypeControlAddIn = 40;
            /// <summary>
            /// Page, TestPage and TestRequestPage share ObjectType.Page in TryObjectRef but keep
            /// distinct tags here. That keeps them unequal to each other and lets ToString print
            /// them differently.
            /// </summary>
            public const int TypePage = 41;
            public const int TypeTestPage = 42;
            public const int TypeTestRequestPage = 43;
            /// <summary>
            /// Tags 44 to 51 are fieldless again and sit between the two runs of object-referring
            /// cases.
            /// </summary>
            public const int TypeTestPermissions = 44;
            public const int TypeNotification = 45;
            public const int TypeNotificationScope = 46;
            public const int TypeMedia = 47;
            public const int TypeMediaSet = 48;
            public const int TypeSessionSettings = 49;
            public const int TypeDataClassification = 50;
            public const int TypeVerbosity = 51;
            /// <summary>
            /// Report, XmlPort and Query carry the same reference and comma-position pair as tags
            /// 36 to 43. Only their numbers are set apart.
            /// </summary>
            public const int TypeReport = 52;
            public const int TypeXmlPort = 53;
            public const int TypeQuery = 54;
            /// <summary>
            /// DotNet holds a qualified name and an optional identifier, and both count in
            /// equality.
            /// </summary>
            public const int TypeDotNet = 55;
            /// <summary>
            /// Array stores its dimensions and an element type. The element is itself a
            /// TypeDefinition, so arrays can nest any case.
            /// </summary>
            public const int TypeArray = 56;
            /// <summary>
            /// Enum is the last object-referring case. TryObjectRef reaches ObjectType.Enum through
            /// its fallback arm.
            /// </summary>
            public const int TypeEnum = 57;
            public const int TypeTextConst = 58;
            /// <summary>
            /// SimpleUnspecified keeps raw type text. Equality on it is an ordinal string compare,
            /// so a difference in letter case makes two such types unequal.
            /// </summary>
            public const int TypeSimpleUnspecified = 59;
            /// <summary>
            /// Dictionary, List and Label are the last cases with fields; every tag from 63 to 126
            /// is fieldless.
            /// </summary>
            public const int TypeDictionary = 60;
            public const int TypeList = 61;
            public const int TypeLabel = 62;
            /// <summary>
            /// Tags 63 to 78 cover the Xml names, 79 to 82 the Json names and 83 to 90 the Http
            /// names, all fieldless.
            /// </summary>
            public const int TypeXmlAttribute = 63;
            public const int TypeXmlAttributeCollection = 64;
            public const int TypeXmlCData = 65;
            public const int TypeXmlComment = 66;
            public const int TypeXmlDeclaration = 67;
            public const int TypeXmlDocument = 68;
            public const int TypeXmlDocumentType = 69;
            public const int TypeXmlElement = 70;
            public const int TypeXmlNamespaceManager = 71;
            public const int TypeXmlNameTable = 72;
            public const int TypeXmlNode = 73;
            public const int TypeXmlNodeList = 74;
            public const int TypeXmlProcessingInstruction = 75;
            public const int TypeXmlReadOptions = 76;
            public const int TypeXmlText = 77;
            public const int TypeXmlWriteOptions = 78;
            public const int TypeJsonArray = 79;
            public const int TypeJsonObject = 80;
            public const int TypeJsonToken = 81;
            public const int TypeJsonValue = 82;
            public const int TypeHttpHeaders = 83;
            public const int TypeHttpRequestType = 84;
            public const int TypeHttpRequestMessage = 85;
            public const int TypeHttpResponseMessage = 86;
            public const int TypeTestHttpRequestMessage = 87;
            public const int TypeTestHttpResponseMessage = 88;
            public const int TypeHttpClient = 89;
            public const int TypeHttpContent = 90;
            public const int TypeModuleDependencyInfo = 91;
            public const int TypeModuleInfo = 92;
            public const int TypeTextBuilder = 93;
            public const int TypeVersion = 94;
            public const int TypeWebServiceActionContext = 95;
            public const int TypeWebServiceActionResultCode = 96;
            public const int TypeObjectType = 97;
            public const int TypeDefaultLayout = 98;
            public const int TypeSecurityFilter = 99;
            /// <summary>
            /// Any and Generic are ordinary fieldless cases. Nothing in this type gives them wider
            /// matching, so Any equals only Any.
            /// </summary>
            public const int TypeAny = 100;
            public const int TypeGeneric = 101;
            public const int TypeDataScope = 102;
            public const int TypeErrorInfo = 103;
            public const int TypeErrorType = 104;
            public const int TypeExecutionContext = 105;
            public const int TypeFieldClass = 106;
            public const int TypeFieldType = 107;
            public const int TypePageBackgroundTaskErrorLevel = 108;
            public const int TypeTransactionModel = 109;
            public const int TypeTelemetryScope = 110;
            public const int TypeDataTransfer = 111;
            public const int TypeIsolationLevel = 112;
            public const int TypePromptMode = 113;
            public const int TypeFileUpload = 114;
            public const int TypeCookie = 115;
            public const int TypePageStyle = 116;
            public const int TypeReportLayoutType = 117;
            public const int TypeTestAction = 118;
            public const int TypeTestField = 119;
            public const int TypeTestFilter = 120;
            public const int TypeTestPart = 121;
            public const int TypeRequestPage = 122;
            public const int TypeSecurityOperationResult = 123;
            public const int TypeAuditCategory = 124;
            public const int TypeDataSourceContext = 125;
            /// <summary>
            /// 126 is the highest tag, so a case appended after it would take 127.
            /// </summary>
            public const int TypeTestHandlerContext = 126;
        }

        /// <summary>
        /// Each concrete case overrides this with a constant from Tags. It is the single
        /// discriminator that every predicate and the equality code read.
        /// </summary>
        public abstract int Tag { get; }
        /// <summary>
        /// Each predicate compares Tag with one constant. It is true for every instance of that
        /// case, whether the shared singleton or one built separately, and for no other case.
        /// </summary>
        public bool IsTypeAction => Tag == Tags.TypeAction;
        public bool IsTypeBlob => Tag == Tags.TypeBlob;
        public bool IsTypeDate => Tag == Tags.TypeDate;
        public bool IsTypeTime => Tag == Tags.TypeTime;
        public bool IsTypeInteger => Tag == Tags.TypeInteger;
        public bool IsTypeBoolean => Tag == Tags.TypeBoolean;
        public bool IsTypeDateTime => Tag == Tags.TypeDateTime;
        public bool IsTypeDecimal => Tag == Tags.TypeDecimal;
        public bool IsTypeByte => Tag == Tags.TypeByte;
        public bool IsTypeRecordRef => Tag == Tags.TypeRecordRef;
        public bool IsTypeGuid => Tag == Tags.TypeGuid;
        public bool IsTypeDialog => Tag == Tags.TypeDialog;
        public bool IsTypeExecutionMode => Tag == Tags.TypeExecutionMode;
        public bool IsTypeChar => Tag == Tags.TypeChar;
        public bool IsTypeDateFormula => Tag == Tags.TypeDateFormula;
        /// <summary>
        /// True for any Option type whatever its member list. Cast to TypeOption and read Item1
        /// when the members matter.
        /// </summary>
        public bool IsTypeOption => Tag == Tags.TypeOption;
        public bool IsTypeTableFilter => Tag == Tags.TypeTableFilter;
        public bool IsTypeTransactionType => Tag == Tags.TypeTransactionType;
        public bool IsTypeClientType => Tag == Tags.TypeClientType;
        public bool IsTypeVariant => Tag == Tags.TypeVariant;
        public bool IsTypeInStream => Tag == Tags.TypeInStream;
        public bool IsTypeOutStream => Tag == Tags.TypeOutStream;
        public bool IsTypeFieldRef => Tag == Tags.TypeFieldRef;
        public bool IsTypeKeyRef => Tag == Tags.TypeKeyRef;
        public bool IsTypeFile => Tag == Tags.TypeFile;
        /// <summary>
        /// True only for the RecordId case, which OfSimpleName returns for both "RecordId" and
        /// "RecordID".
        /// </summary>
        public bool IsTypeRecordId => Tag == Tags.TypeRecordId;
        public bool IsTypeBigInteger => Tag == Tags.TypeBigInteger;
        public bool IsTypeDuration => Tag == Tags.TypeDuration;
        public bool IsTypeBigText => Tag == Tags.TypeBigText;
        public bool IsTypeFilterPageBuilder => Tag == Tags.TypeFilterPageBuilder;
        public bool IsTypeTextEncoding => Tag == Tags.TypeTextEncoding;
        public bool IsTypeTableConnectionType => Tag == Tags.TypeTableConnectionType;
        public bool IsTypeReportFormat => Tag == Tags.TypeReportFormat;
        /// <summary>
        /// IsTypeCode, IsTypeText and IsTypeSecretText ignore the length, so Code[10] and Code[20]
        /// both answer true.
        /// </summary>
        public bool IsTypeCode => Tag == Tags.TypeCode;
        public bool IsTypeText => Tag == Tags.TypeText;
        public bool IsTypeSecretText => Tag == Tags.TypeSecretText;
        /// <summary>
        /// False for a temporary record, which has its own tag. IsEntityType_TypeDefinition covers
        /// both kinds.
        /// </summary>
        public bool IsTypeRecord => Tag == Tags.TypeRecord;
        public bool IsTypeTemporaryRecord => Tag == Tags.TypeTemporaryRecord;
        public bool IsTypeCodeunit => Tag == Tags.TypeCodeunit;
        public bool IsTypeInterface => Tag == Tags.TypeInterface;
        public bool IsTypeControlAddIn => Tag == Tags.TypeControlAddIn;
        public bool IsTypePage => Tag == Tags.TypePage;
        /// <summary>
        /// Test pages answer false to IsTypePage, even though TryObjectRef reports them as
        /// ObjectType.Page.
        /// </summary>
        public bool IsTypeTestPage => Tag == Tags.TypeTestPage;
        public bool IsTypeTestRequestPage => Tag == Tags.TypeTestRequestPage;
        public bool IsTypeTestPermissions => Tag == Tags.TypeTestPermissions;
        public bool IsTypeNotification => Tag == Tags.TypeNotification;
        public bool IsTypeNotificationScope => Tag == Tags.TypeNotificationScope;
        public bool IsTypeMedia => Tag == Tags.TypeMedia;
        public bool IsTypeMediaSet => Tag == Tags.TypeMediaSet;
        public bool IsTypeSessionSettings => Tag == Tags.TypeSessionSettings;
        public bool IsTypeDataClassification => Tag == Tags.TypeDataClassification;
        public bool IsTypeVerbosity => Tag == Tags.TypeVerbosity;
        public bool IsTypeReport => Tag == Tags.TypeReport;
        public bool IsTypeXmlPort => Tag == Tags.TypeXmlPort;
        public bool IsTypeQuery => Tag == Tags.TypeQuery;
        public bool IsTypeDotNet => Tag == Tags.TypeDotNet;
        /// <summary>
        /// Says nothing about the element type; read Item2 on the TypeArray for that.
        /// </summary>
        public bool IsTypeArray => Tag == Tags.TypeArray;
        /// <summary>
        /// Like the other object-referring predicates, this only checks the case, not which enum is
        /// referenced.
        /// </summary>
        public bool IsTypeEnum => Tag == Tags.TypeEnum;
        public bool IsTypeTextConst => Tag == Tags.TypeTextConst;
        /// <summary>
        /// True only for the raw-text case, whatever text it holds.
        /// </summary>
        public bool IsTypeSimpleUnspecified => Tag == Tags.TypeSimpleUnspecified;
        /// <summary>
        /// The Dictionary and List predicates likewise ignore their element types.
        /// </summary>
        public bool IsTypeDictionary => Tag == Tags.TypeDictionary;
        public bool IsTypeList => Tag == Tags.TypeList;
        /// <summary>
        /// True for every label whatever its text or attributes.
        /// </summary>
        public bool IsTypeLabel => Tag == Tags.TypeLabel;
        public bool IsTypeXmlAttribute => Tag == Tags.TypeXmlAttribute;
        public bool IsTypeXmlAttributeCollection => Tag == Tags.TypeXmlAttributeCollection;
        public bool IsTypeXmlCData => Tag == Tags.TypeXmlCData;
        public bool IsTypeXmlComment => Tag == Tags.TypeXmlComment;
        public bool IsTypeXmlDeclaration => Tag == Tags.TypeXmlDeclaration;
        public bool IsTypeXmlDocument => Tag == Tags.TypeXmlDocument;
        public bool IsTypeXmlDocumentType => Tag == Tags.TypeXmlDocumentType;
        public bool IsTypeXmlElement => Tag == Tags.TypeXmlElement;
        public bool IsTypeXmlNamespaceManager => Tag == Tags.TypeXmlNamespaceManager;
        public bool IsTypeXmlNameTable => Tag == Tags.TypeXmlNameTable;
        public bool IsTypeXmlNode => Tag == Tags.TypeXmlNode;
        public bool IsTypeXmlNodeList => Tag == Tags.TypeXmlNodeList;
        public bool IsTypeXmlProcessingInstruction => Tag == Tags.TypeXmlProcessingInstruction;
        public bool IsTypeXmlReadOptions => Tag == Tags.TypeXmlReadOptions;
        public bool IsTypeXmlText => Tag == Tags.TypeXmlText;
        public bool IsTypeXmlWriteOptions => Tag == Tags.TypeXmlWriteOptions;
        public bool IsTypeJsonArray => Tag == Tags.TypeJsonArray;
        public bool IsTypeJsonObject => Tag == Tags.TypeJsonObject;
        public bool IsTypeJsonToken => Tag == Tags.TypeJsonToken;
        public bool IsTypeJsonValue => Tag == Tags.TypeJsonValue;
        public bool IsTypeHttpHeaders => Tag == Tags.TypeHttpHeaders;
        public bool IsTypeHttpRequestType => Tag == Tags.TypeHttpRequestType;
        public bool IsTypeHttpRequestMessage => Tag == Tags.TypeHttpRequestMessage;
        public bool IsTypeHttpResponseMessage => Tag == Tags.TypeHttpResponseMessage;
        public bool IsTypeTestHttpRequestMessage => Tag == Tags.TypeTestHttpRequestMessage;
        public bool IsTypeTestHttpResponseMessage => Tag == Tags.TypeTestHttpResponseMessage;
        public bool IsTypeHttpClient => Tag == Tags.TypeHttpClient;
        public bool IsTypeHttpContent => Tag == Tags.TypeHttpContent;
        public bool IsTypeModuleDependencyInfo => Tag == Tags.TypeModuleDependencyInfo;
        public bool IsTypeModuleInfo => Tag == Tags.TypeModuleInfo;
        public bool IsTypeTextBuilder => Tag == Tags.TypeTextBuilder;
        public bool IsTypeVersion => Tag == Tags.TypeVersion;
        public bool IsTypeWebServiceActionContext => Tag == Tags.TypeWebServiceActionContext;
        public bool IsTypeWebServiceActionResultCode => Tag == Tags.TypeWebServiceActionResultCode;
        public bool IsTypeObjectType => Tag == Tags.TypeObjectType;
        public bool IsTypeDefaultLayout => Tag == Tags.TypeDefaultLayout;
        public bool IsTypeSecurityFilter => Tag == Tags.TypeSecurityFilter;
        /// <summary>
        /// IsTypeAny matches only the Any case itself, not every type.
        /// </summary>
        public bool IsTypeAny => Tag == Tags.TypeAny;
        public bool IsTypeGeneric => Tag == Tags.TypeGeneric;
        public bool IsTypeDataScope => Tag == Tags.TypeDataScope;
        public bool IsTypeErrorInfo => Tag == Tags.TypeErrorInfo;
        public bool IsTypeErrorType => Tag == Tags.TypeErrorType;
        public bool IsTypeExecutionContext => Tag == Tags.TypeExecutionContext;
        public bool IsTypeFieldClass => Tag == Tags.TypeFieldClass;
        public bool IsTypeFieldType => Tag == Tags.TypeFieldType;
        public bool IsTypePageBackgroundTaskErrorLevel => Tag == Tags.TypePageBackgroundTaskErrorLevel;
        public bool IsTypeTransactionModel => Tag == Tags.TypeTransactionModel;
        public bool IsTypeTelemetryScope => Tag == Tags.TypeTelemetryScope;
        public bool IsTypeDataTransfer => Tag == Tags.TypeDataTransfer;
        public bool IsTypeIsolationLevel => Tag == Tags.TypeIsolationLevel;
        public bool IsTypePromptMode => Tag == Tags.TypePromptMode;
        public bool IsTypeFileUpload => Tag == Tags.TypeFileUpload;
        public bool IsTypeCookie => Tag == Tags.TypeCookie;
        public bool IsTypePageStyle => Tag == Tags.TypePageStyle;
        public bool IsTypeReportLayoutType => Tag == Tags.TypeReportLayoutType;
        public bool IsTypeTestAction => Tag == Tags.TypeTestAction;
        public bool IsTypeTestField => Tag == Tags.TypeTestField;
        public bool IsTypeTestFilter => Tag == Tags.TypeTestFilter;
        public bool IsTypeTestPart => Tag == Tags.TypeTestPart;
        public bool IsTypeRequestPage => Tag == Tags.TypeRequestPage;
        public bool IsTypeSecurityOperationResult => Tag == Tags.TypeSecurityOperationResult;
        public bool IsTypeAuditCategory => Tag == Tags.TypeAuditCategory;
        public bool IsTypeDataSourceContext => Tag == Tags.TypeDataSourceContext;
        public bool IsTypeTestHandlerContext => Tag == Tags.TypeTestHandlerContext;

        /// <summary>
        /// Fieldless cases are exposed as one shared instance each, created during static
        /// initialisation. BuildSimpleNames reflects over exactly these static TypeDefinition
        /// properties whose names start with Type. The property names therefore double as AL type
        /// names once that prefix is dropped, e.g. TypeDateFormula becomes "DateFormula".
        /// </summary>
        public static TypeDefinition TypeAction { get; } = new _TypeAction();
        public static TypeDefinition TypeBlob { get; } = new _TypeBlob();
        public static TypeDefinition TypeDate { get; } = new _TypeDate();
        public static TypeDefinition TypeTime { get; } = new _TypeTime();
        /// <summary>
        /// Sharing the instance lets Equals return early on the reference check. A separately built
        /// instance of the same class would still compare equal, because fieldless cases fall to
        /// the default arm.
        /// </summary>
        public static TypeDefinition TypeInteger { get; } = new _TypeInteger();
        public static TypeDefinition TypeBoolean { get; } = new _TypeBoolean();
        public static TypeDefinition TypeDateTime { get; } = new _TypeDateTime();
        public static TypeDefinition TypeDecimal { get; } = new _TypeDecimal();
        public static TypeDefinition TypeByte { get; } = new _TypeByte();
        public static TypeDefinition TypeRecordRef { get; } = new _TypeRecordRef();
        public static TypeDefinition TypeGuid { get; } = new _TypeGuid();
        public static TypeDefinition TypeDialog { get; } = new _TypeDialog();
        public static TypeDefinition TypeExecutionMode { get; } = new _TypeExecutionMode();
        public static TypeDefinition TypeChar { get; } = new _TypeChar();
        public static TypeDefinition TypeDateFormula { get; } = new _TypeDateFormula();
        /// <summary>
        /// Cases with data get a factory instead of a singleton. Their constructors are internal,
        /// so outside the assembly these methods are the only way to build them. The Option list
        /// holds one optional identifier per member, and ToString prints a None member as an empty
        /// name, e.g. Option A,,B.
        /// </summary>
        public static TypeDefinition NewTypeOption(FSharpList<FSharpOption<Identifier>> item1) => new TypeOption(item1);
        public static TypeDefinition TypeTableFilter { get; } = new _TypeTableFilter();
        public static TypeDefinition TypeTransactionType { get; } = new _TypeTransactionType();
        public static TypeDefinition TypeClientType { get; } = new _TypeClientType();
        public static TypeDefinition TypeVariant { get; } = new _TypeVariant();
        public static TypeDefinition TypeInStream { get; } = new _TypeInStream();
        public static TypeDefinition TypeOutStream { get; } = new _TypeOutStream();
        public static TypeDefinition TypeFieldRef { get; } = new _TypeFieldRef();
        public static TypeDefinition TypeKeyRef { get; } = new _TypeKeyRef();
        public static TypeDefinition TypeFile { get; } = new _TypeFile();
        /// <summary>
        /// Registered in the simple-name table under "RecordId" and again under "RecordID", both
        /// the same entry.
        /// </summary>
        public static TypeDefinition TypeRecordId { get; } = new _TypeRecordId();
        public static TypeDefinition TypeBigInteger { get; } = new _TypeBigInteger();
        public static TypeDefinition TypeDuration { get; } = new _TypeDuration();
        public static TypeDefinition TypeBigText { get; } = new _TypeBigText();
        public static TypeDefinition TypeFilterPageBuilder { get; } = new _TypeFilterPageBuilder();
        public static TypeDefinition TypeTextEncoding { get; } = new _TypeTextEncoding();
        public static TypeDefinition TypeTableConnectionType { get; } = new _TypeTableConnectionType();
        public static TypeDefinition TypeReportFormat { get; } = new _TypeReportFormat();
        /// <summary>
        /// The Code length is stored as given. ToString prints a length of 0 or less as bare Code,
        /// which is how the simple-name table's plain Code comes out.
        /// </summary>
        public static TypeDefinition NewTypeCode(int item1) => new TypeCode(item1);
        /// <summary>
        /// Text and SecretText take an optional length, with None meaning no length. For example,
        /// NewTypeText(Some 50) prints as Text[50] and NewTypeText(None) as Text.
        /// </summary>
        public static TypeDefinition NewTypeText(FSharpOption<int> item1) => new TypeText(item1);
        public static TypeDefinition NewTypeSecretText(FSharpOption<int> item1) => new TypeSecretText(item1);
        /// <summary>
        /// Each object-reference factory takes the referenced object and an ImmutableArray of comma
        /// positions. Both values take part in Equals and GetHashCode.
        /// </summary>
        public static TypeDefinition NewTypeRecord(Reference reference, ImmutableArray<Position> commaPositions) => new TypeRecord(reference, commaPositions);
        /// <summary>
        /// A temporary record is a separate case, not a flag on TypeRecord. ToString appends "
        /// temporary" after the reference.
        /// </summary>
        public static TypeDefinition NewTypeTemporaryRecord(Reference reference, ImmutableArray<Position> commaPositions) => new TypeTemporaryRecord(reference, commaPositions);
        public static TypeDefinition NewTypeCodeunit(Reference reference, ImmutableArray<Position> commaPositions) => new TypeCodeunit(reference, commaPositions);
        public static TypeDefinition NewTypeInterface(Reference reference, ImmutableArray<Position> commaPositions) => new TypeInterface(reference, commaPositions);
        public static TypeDefinition NewTypeControlAddIn(Reference reference, ImmutableArray<Position> commaPositions) => new TypeControlAddIn(reference, commaPositions);
        /// <summary>
        /// Page, TestPage and TestRequestPage are built from the same two arguments and differ only
        /// in the case chosen.
        /// </summary>
        public static TypeDefinition NewTypePage(Reference reference, ImmutableArray<Position> commaPositions) => new TypePage(reference, commaPositions);
        public static TypeDefinition NewTypeTestPage(Reference reference, ImmutableArray<Position> commaPositions) => new TypeTestPage(reference, commaPositions);
        public static TypeDefinition NewTypeTestRequestPage(Reference reference, ImmutableArray<Position> commaPositions) => new TypeTestRequestPage(reference, commaPositions);
        public static TypeDefinition TypeTestPermissions { get; } = new _TypeTestPermissions();
        public static TypeDefinition TypeNotification { get; } = new _TypeNotification();
        public static TypeDefinition TypeNotificationScope { get; } = new _TypeNotificationScope();
        public static TypeDefinition TypeMedia { get; } = new _TypeMedia();
        public static TypeDefinition TypeMediaSet { get; } = new _TypeMediaSet();
        public static TypeDefinition TypeSessionSettings { get; } = new _TypeSessionSettings();
        public static TypeDefinition TypeDataClassification { get; } = new _TypeDataClassification();
        public static TypeDefinition TypeVerbosity { get; } = new _TypeVerbosity();
        /// <summary>
        /// Report, XmlPort and Query follow the same reference and comma-position shape as the
        /// factories above.
        /// </summary>
        public static TypeDefinition NewTypeReport(Reference reference, ImmutableArray<Position> commaPositions) => new TypeReport(reference, commaPositions);
        public static TypeDefinition NewTypeXmlPort(Reference reference, ImmutableArray<Position> commaPositions) => new TypeXmlPort(reference, commaPositions);
        public static TypeDefinition NewTypeQuery(Reference reference, ImmutableArray<Position> commaPositions) => new TypeQuery(reference, commaPositions);
        /// <summary>
        /// DotNet takes the qualified type name and an optional identifier. ToString prints only
        /// the first, but equality checks both.
        /// </summary>
        public static TypeDefinition NewTypeDotNet(QualifiedName item1, FSharpOption<Identifier> item2) => new TypeDotNet(item1, item2);
        /// <summary>
        /// Array dimensions are an F# list with one int per dimension. For example, dimensions [2;
        /// 3] over Integer print as array[2, 3] of Integer.
        /// </summary>
        public static TypeDefinition NewTypeArray(FSharpList<int> item1, TypeDefinition item2) => new TypeArray(item1, item2);
        /// <summary>
        /// Enum is built like the other object cases, and TryObjectRef classifies it as
        /// ObjectType.Enum.
        /// </summary>
        public static TypeDefinition NewTypeEnum(Reference reference, ImmutableArray<Position> commaPositions) => new TypeEnum(reference, commaPositions);
        /// <summary>
        /// TextConst takes its identifier-string pairs as an F# list, and equality uses that list's
        /// own Equals.
        /// </summary>
        public static TypeDefinition NewTypeTextConst(FSharpList<IdentifierEqualsString> item1) => new TypeTextConst(item1);
        /// <summary>
        /// SimpleUnspecified holds the type text as written, and ToString returns it unchanged.
        /// </summary>
        public static TypeDefinition NewTypeSimpleUnspecified(string item1) => new TypeSimpleUnspecified(item1);
        /// <summary>
        /// Dictionary key and value types are full TypeDefinitions. Nesting such as Dictionary of
        /// [Text, List of [Integer]] is representable and compared recursively.
        /// </summary>
        public static TypeDefinition NewTypeDictionary(TypeDefinition item1, TypeDefinition item2) => new TypeDictionary(item1, item2);
        /// <summary>
        /// The list element type may be any case, including another list.
        /// </summary>
        public static TypeDefinition NewTypeList(TypeDefinition item1) => new TypeList(item1);
        /// <summary>
        /// Label takes its text and optional attributes. The attributes affect equality, but
        /// ToString prints only the text, in single quotes.
        /// </summary>
        public static TypeDefinition NewTypeLabel(string item1, FSharpOption<LabelAttributes> item2) => new TypeLabel(item1, item2);
        /// <summary>
        /// From here to the end of the singletons every case is fieldless again, one shared
        /// instance per tag from 63 up.
        /// </summary>
        public static TypeDefinition TypeXmlAttribute { get; } = new _TypeXmlAttribute();
        public static TypeDefinition TypeXmlAttributeCollection { get; } = new _TypeXmlAttributeCollection();
        public static TypeDefinition TypeXmlCData { get; } = new _TypeXmlCData();
        public static TypeDefinition TypeXmlComment { get; } = new _TypeXmlComment();
        public static TypeDefinition TypeXmlDeclaration { get; } = new _TypeXmlDeclaration();
        public static TypeDefinition TypeXmlDocument { get; } = new _TypeXmlDocument();
        public static TypeDefinition TypeXmlDocumentType { get; } = new _TypeXmlDocumentType();
        public static TypeDefinition TypeXmlElement { get; } = new _TypeXmlElement();
        public static TypeDefinition TypeXmlNamespaceManager { get; } = new _TypeXmlNamespaceManager();
        public static TypeDefinition TypeXmlNameTable { get; } = new _TypeXmlNameTable();
        public static TypeDefinition TypeXmlNode { get; } = new _TypeXmlNode();
        public static TypeDefinition TypeXmlNodeList { get; } = new _TypeXmlNodeList();
        public static TypeDefinition TypeXmlProcessingInstruction { get; } = new _TypeXmlProcessingInstruction();
        public static TypeDefinition TypeXmlReadOptions { get; } = new _TypeXmlReadOptions();
        public static TypeDefinition TypeXmlText { get; } = new _TypeXmlText();
        public static TypeDefinition TypeXmlWriteOptions { get; } = new _TypeXmlWriteOptions();
        /// <summary>
        /// The Json singletons are what OfSimpleName returns for "JsonArray", "JsonObject",
        /// "JsonToken" and "JsonValue", in any letter case.
        /// </summary>
        public static TypeDefinition TypeJsonArray { get; } = new _TypeJsonArray();
        public static TypeDefinition TypeJsonObject { get; } = new _TypeJsonObject();
        public static TypeDefinition TypeJsonToken { get; } = new _TypeJsonToken();
        public static TypeDefinition TypeJsonValue { get; } = new _TypeJsonValue();
        public static TypeDefinition TypeHttpHeaders { get; } = new _TypeHttpHeaders();
        public static TypeDefinition TypeHttpRequestType { get; } = new _TypeHttpRequestType();
        public static TypeDefinition TypeHttpRequestMessage { get; } = new _TypeHttpRequestMessage();
        public static TypeDefinition TypeHttpResponseMessage { get; } = new _TypeHttpResponseMessage();
        public static TypeDefinition TypeTestHttpRequestMessage { get; } = new _TypeTestHttpRequestMessage();
        public static TypeDefinition TypeTestHttpResponseMessage { get; } = new _TypeTestHttpResponseMessage();
        public static TypeDefinition TypeHttpClient { get; } = new _TypeHttpClient();
        public static TypeDefinition TypeHttpContent { get; } = new _TypeHttpContent();
        public static TypeDefinition TypeModuleDependencyInfo { get; } = new _TypeModuleDependencyInfo();
        public static TypeDefinition TypeModuleInfo { get; } = new _TypeModuleInfo();
        public static TypeDefinition TypeTextBuilder { get; } = new _TypeTextBuilder();
        public static TypeDefinition TypeVersion { get; } = new _TypeVersion();
        public static TypeDefinition TypeWebServiceActionContext { get; } = new _TypeWebServiceActionContext();
        public static TypeDefinition TypeWebServiceActionResultCode { get; } = new _TypeWebServiceActionResultCode();
        public static TypeDefinition TypeObjectType { get; } = new _TypeObjectType();
        public static TypeDefinition TypeDefaultLayout { get; } = new _TypeDefaultLayout();
        public static TypeDefinition TypeSecurityFilter { get; } = new _TypeSecurityFilter();
        /// <summary>
        /// Any and Generic are plain singletons with no parameters attached.
        /// </summary>
        public static TypeDefinition TypeAny { get; } = new _TypeAny();
        public static TypeDefinition TypeGeneric { get; } = new _TypeGeneric();
        public static TypeDefinition TypeDataScope { get; } = new _TypeDataScope();
        public static TypeDefinition TypeErrorInfo { get; } = new _TypeErrorInfo();
        public static TypeDefinition TypeErrorType { get; } = new _TypeErrorType();
        public static TypeDefinition TypeExecutionContext { get; } = new _TypeExecutionContext();
        public static TypeDefinition TypeFieldClass { get; } = new _TypeFieldClass();
        public static TypeDefinition TypeFieldType { get; } = new _TypeFieldType();
        public static TypeDefinition TypePageBackgroundTaskErrorLevel { get; } = new _TypePageBackgroundTaskErrorLevel();
        public static TypeDefinition TypeTransactionModel { get; } = new _TypeTransactionModel();
        public static TypeDefinition TypeTelemetryScope { get; } = new _TypeTelemetryScope();
        public static TypeDefinition TypeDataTransfer { get; } = new _TypeDataTransfer();
        public static TypeDefinition TypeIsolationLevel { get; } = new _TypeIsolationLevel();
        public static TypeDefinition TypePromptMode { get; } = new _TypePromptMode();
        public static TypeDefinition TypeFileUpload { get; } = new _TypeFileUpload();
        public static TypeDefinition TypeCookie { get; } = new _TypeCookie();
        public static TypeDefinition TypePageStyle { get; } = new _TypePageStyle();
        public static TypeDefinition TypeReportLayoutType { get; } = new _TypeReportLayoutType();
        public static TypeDefinition TypeTestAction { get; } = new _TypeTestAction();
        public static TypeDefinition TypeTestField { get; } = new _TypeTestField();
        public static TypeDefinition TypeTestFilter { get; } = new _TypeTestFilter();
        public static TypeDefinition TypeTestPart { get; } = new _TypeTestPart();
        public static TypeDefinition TypeRequestPage { get; } = new _TypeRequestPage();
        public static TypeDefinition TypeSecurityOperationResult { get; } = new _TypeSecurityOperationResult();
        public static TypeDefinition TypeAuditCategory { get; } = new _TypeAuditCategory();
        public static TypeDefinition TypeDataSourceContext { get; } = new _TypeDataSourceContext();
        /// <summary>
        /// This is the last singleton; the reflection loop registers it as "TestHandlerContext".
        /// </summary>
        public static TypeDefinition TypeTestHandlerContext { get; } = new _TypeTestHandlerContext();

        /// <summary>
        /// Each fieldless case is an internal sealed class with no state, only a constant Tag.
        /// Callers reach it through the static property. ToString prints the class name without its
        /// leading "_Type". SerializableAttribute is not inherited, so every subclass repeats it.
        /// </summary>
        [Serializable]
        internal sealed class _TypeAction : TypeDefinition { public override int Tag => Tags.TypeAction; }
        [Serializable]
        internal sealed class _TypeBlob : TypeDefinition { public override int Tag => Tags.TypeBlob; }
        [Serializable]
        internal sealed class _TypeDate : TypeDefinition { public override int Tag => Tags.TypeDate; }
        [Serializable]
        internal sealed class _TypeTime : TypeDefinition { public override int Tag => Tags.TypeTime; }
        [Serializable]
        internal sealed class _TypeInteger : TypeDefinition { public override int Tag => Tags.TypeInteger; }
        [Serializable]
        internal sealed class _TypeBoolean : TypeDefinition { public override int Tag => Tags.TypeBoolean; }
        [Serializable]
        internal sealed class _TypeDateTime : TypeDefinition { public override int Tag => Tags.TypeDateTime; }
        [Serializable]
        internal sealed class _TypeDecimal : TypeDefinition { public override int Tag => Tags.TypeDecimal; }
        [Serializable]
        internal sealed class _TypeByte : TypeDefinition { public override int Tag => Tags.TypeByte; }
        [Serializable]
        internal sealed class _TypeRecordRef : TypeDefinition { public override int Tag => Tags.TypeRecordRef; }
        [Serializable]
        internal sealed class _TypeGuid : TypeDefinition { public override int Tag => Tags.TypeGuid; }
        [Serializable]
        internal sealed class _TypeDialog : TypeDefinition { public override int Tag => Tags.TypeDialog; }
        [Serializable]
        internal sealed class _TypeExecutionMode : TypeDefinition { public override int Tag => Tags.TypeExecutionMode; }
        [Serializable]
        internal sealed class _TypeChar : TypeDefinition { public override int Tag => Tags.TypeChar; }
        [Serializable]
        internal sealed class _TypeDateFormula : TypeDefinition { public override int Tag => Tags.TypeDateFormula; }
        [Serializable]
        public sealed partial class TypeOption : TypeDefinition
        {
            /// <summary>
            /// Member names in declaration order, with None for a member that has no name.
            /// </summary>
            internal readonly FSharpList<FSharpOption<Identifier>> _item1;
            /// <summary>
            /// ToString joins these with commas, and Equals and GetHashCode use the list as a
            /// whole.
            /// </summary>
            public FSharpList<FSharpOption<Identifier>> Item1 => _item1;
            /// <summary>
            /// Stores the list as given, with no copy and no validation.
            /// </summary>
            internal TypeOption(FSharpList<FSharpOption<Identifier>> item1)
            {
                this._item1 = item1;
            }
            public override int Tag => Tags.TypeOption;
        }
        /// <summary>
        /// Fieldless classes for tags 16 to 32 follow the same one-line pattern.
        /// </summary>
        [Serializable]
        internal sealed class _TypeTableFilter : TypeDefinition { public override int Tag => Tags.TypeTableFilter; }
        [Serializable]
        internal sealed class _TypeTransactionType : TypeDefinition { public override int Tag => Tags.TypeTransactionType; }
        [Serializable]
        internal sealed class _TypeClientType : TypeDefinition { public override int Tag => Tags.TypeClientType; }
        [Serializable]
        internal sealed class _TypeVariant : TypeDefinition { public override int Tag => Tags.TypeVariant; }
        [Serializable]
        internal sealed class _TypeInStream : TypeDefinition { public override int Tag => Tags.TypeInStream; }
        [Serializable]
        internal sealed class _TypeOutStream : TypeDefinition { public override int Tag => Tags.TypeOutStream; }
        [Serializable]
        internal sealed class _TypeFieldRef : TypeDefinition { public override int Tag => Tags.TypeFieldRef; }
        [Serializable]
        internal sealed class _TypeKeyRef : TypeDefinition { public override int Tag => Tags.TypeKeyRef; }
        [Serializable]
        internal sealed class _TypeFile : TypeDefinition { public override int Tag => Tags.TypeFile; }
        [Serializable]
        internal sealed class _TypeRecordId : TypeDefinition { public override int Tag => Tags.TypeRecordId; }
        [Serializable]
        internal sealed class _TypeBigInteger : TypeDefinition { public override int Tag => Tags.TypeBigInteger; }
        [Serializable]
        internal sealed class _TypeDuration : TypeDefinition { public override int Tag => Tags.TypeDuration; }
        [Serializable]
        internal sealed class _TypeBigText : TypeDefinition { public override int Tag => Tags.TypeBigText; }
        [Serializable]
        internal sealed class _TypeFilterPageBuilder : TypeDefinition { public override int Tag => Tags.TypeFilterPageBuilder; }
        [Serializable]
        internal sealed class _TypeTextEncoding : TypeDefinition { public override int Tag => Tags.TypeTextEncoding; }
        [Serializable]
        internal sealed class _TypeTableConnectionType : TypeDefinition { public override int Tag => Tags.TypeTableConnectionType; }
        [Serializable]
        internal sealed class _TypeReportFormat : TypeDefinition { public override int Tag => Tags.TypeReportFormat; }
        [Serializable]
        public sealed partial class TypeCode : TypeDefinition
        {
            /// <summary>
            /// The declared length. 0 is what the simple-name table uses for Code written without a
            /// length.
            /// </summary>
            internal readonly int _item1;
            public int Item1 => _item1;
            /// <summary>
            /// No range check, so negative lengths are stored and, like 0, print as bare Code.
            /// </summary>
            internal TypeCode(int item1)
            {
                this._item1 = item1;
            }
            public override int Tag => Tags.TypeCode;
        }
        [Serializable]
        public sealed partial class TypeText : TypeDefinition
        {
            /// <summary>
            /// None when the declaration has no length. Equals treats two None values as equal and
            /// None against any Some as unequal.
            /// </summary>
            internal readonly FSharpOption<int> _item1;
            public FSharpOption<int> Item1 => _item1;
            internal TypeText(FSharpOption<int> item1)
            {
                this._item1 = item1;
            }
            public override int Tag => Tags.TypeText;
        }
        [Serializable]
        public sealed partial class TypeSecretText : TypeDefinition
        {
            /// <summary>
            /// Same optional length rule as Text, kept in a distinct case so Text[30] and
            /// SecretText[30] never compare equal.
            /// </summary>
            internal readonly FSharpOption<int> _item1;
            public FSharpOption<int> Item1 => _item1;
            internal TypeSecretText(FSharpOption<int> item1)
            {
                this._item1 = item1;
            }
            public override int Tag => Tags.TypeSecretText;
        }
        [Serializable]
        public sealed partial class TypeRecord : TypeDefinition
        {
            /// <summary>
            /// The referenced table. TryObjectReference returns it, and ToString formats it after
            /// "Record".
            /// </summary>
            internal readonly Reference _reference;
            /// <summary>
            /// Positions of commas recorded with the declaration. They are part of the value, so
            /// they take part in equality and hashing.
            /// </summary>
            internal readonly ImmutableArray<Position> _commaPositions;
            /// <summary>
            /// The lower-case property names are what TryObjectReference and ToString read.
            /// </summary>
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeRecord(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeRecord;
        }
        [Serializable]
        public sealed partial class TypeTemporaryRecord : TypeDefinition
        {
            /// <summary>
            /// Same shape as TypeRecord; only the tag differs.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeTemporaryRecord(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeTemporaryRecord;
        }
        [Serializable]
        public sealed partial class TypeCodeunit : TypeDefinition
        {
            /// <summary>
            /// The referenced codeunit, reported by TryObjectRef as ObjectType.Codeunit.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeCodeunit(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeCodeunit;
        }
        [Serializable]
        public sealed partial class TypeInterface : TypeDefinition
        {
            /// <summary>
            /// The referenced interface, reported as ObjectType.Interface.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeInterface(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeInterface;
        }
        [Serializable]
        public sealed partial class TypeControlAddIn : TypeDefinition
        {
            /// <summary>
            /// The referenced control add-in, reported as ObjectType.ControlAddIn.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeControlAddIn(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeControlAddIn;
        }
        [Serializable]
        public sealed partial class TypePage : TypeDefinition
        {
            /// <summary>
            /// The referenced page, reported as ObjectType.Page.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypePage(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypePage;
        }
        [Serializable]
        public sealed partial class TypeTestPage : TypeDefinition
        {
            /// <summary>
            /// Also reported as ObjectType.Page. ToString recovers "TestPage" from the class name,
            /// so renaming this class would change its printed form.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeTestPage(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeTestPage;
        }
        [Serializable]
        public sealed partial class TypeTestRequestPage : TypeDefinition
        {
            /// <summary>
            /// Also reported as ObjectType.Page and printed as "TestRequestPage" through the same
            /// class-name check as TestPage.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeTestRequestPage(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeTestRequestPage;
        }
        /// <summary>
        /// Fieldless classes for tags 44 to 51.
        /// </summary>
        [Serializable]
        internal sealed class _TypeTestPermissions : TypeDefinition { public override int Tag => Tags.TypeTestPermissions; }
        [Serializable]
        internal sealed class _TypeNotification : TypeDefinition { public override int Tag => Tags.TypeNotification; }
        [Serializable]
        internal sealed class _TypeNotificationScope : TypeDefinition { public override int Tag => Tags.TypeNotificationScope; }
        [Serializable]
        internal sealed class _TypeMedia : TypeDefinition { public override int Tag => Tags.TypeMedia; }
        [Serializable]
        internal sealed class _TypeMediaSet : TypeDefinition { public override int Tag => Tags.TypeMediaSet; }
        [Serializable]
        internal sealed class _TypeSessionSettings : TypeDefinition { public override int Tag => Tags.TypeSessionSettings; }
        [Serializable]
        internal sealed class _TypeDataClassification : TypeDefinition { public override int Tag => Tags.TypeDataClassification; }
        [Serializable]
        internal sealed class _TypeVerbosity : TypeDefinition { public override int Tag => Tags.TypeVerbosity; }
        [Serializable]
        public sealed partial class TypeReport : TypeDefinition
        {
            /// <summary>
            /// The referenced report, reported as ObjectType.Report.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeReport(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeReport;
        }
        [Serializable]
        public sealed partial class TypeXmlPort : TypeDefinition
        {
            /// <summary>
            /// The referenced XmlPort, reported as ObjectType.XmlPort.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeXmlPort(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeXmlPort;
        }
        [Serializable]
        public sealed partial class TypeQuery : TypeDefinition
        {
            /// <summary>
            /// The referenced query, reported as ObjectType.Query.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeQuery(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeQuery;
        }
        [Serializable]
        public sealed partial class TypeDotNet : TypeDefinition
        {
            /// <summary>
            /// The .NET type name, which ToString prints after "DotNet ".
            /// </summary>
            internal readonly QualifiedName _item1;
            /// <summary>
            /// Optional identifier, compared in Equals and hashed, but not printed by ToString.
            /// </summary>
            internal readonly FSharpOption<Identifier> _item2;
            public QualifiedName Item1 => _item1;
            public FSharpOption<Identifier> Item2 => _item2;
            internal TypeDotNet(QualifiedName item1, FSharpOption<Identifier> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.TypeDotNet;
        }
        [Serializable]
        public sealed partial class TypeArray : TypeDefinition
        {
            /// <summary>
            /// One entry per dimension, in order. Equality compares the lists element by element,
            /// so [2; 3] and [3; 2] differ.
            /// </summary>
            internal readonly FSharpList<int> _item1;
            /// <summary>
            /// Element type, compared recursively through Equals.
            /// </summary>
            internal readonly TypeDefinition _item2;
            public FSharpList<int> Item1 => _item1;
            public TypeDefinition Item2 => _item2;
            internal TypeArray(FSharpList<int> item1, TypeDefinition item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.TypeArray;
        }
        [Serializable]
        public sealed partial class TypeEnum : TypeDefinition
        {
            /// <summary>
            /// The referenced enum. It reaches ObjectType.Enum through the fallback arm of
            /// TryObjectRef.
            /// </summary>
            internal readonly Reference _reference;
            internal readonly ImmutableArray<Position> _commaPositions;
            public Reference reference => _reference;
            public ImmutableArray<Position> commaPositions => _commaPositions;
            internal TypeEnum(Reference reference, ImmutableArray<Position> commaPositions)
            {
                this._reference = reference;
                this._commaPositions = commaPositions;
            }
            public override int Tag => Tags.TypeEnum;
        }
        [Serializable]
        public sealed partial class TypeTextConst : TypeDefinition
        {
            /// <summary>
            /// Identifier-string pairs. ToString prints only "TextConst", but equality compares the
            /// whole list.
            /// </summary>
            internal readonly FSharpList<IdentifierEqualsString> _item1;
            public FSharpList<IdentifierEqualsString> Item1 => _item1;
            internal TypeTextConst(FSharpList<IdentifierEqualsString> item1)
            {
                this._item1 = item1;
            }
            public override int Tag => Tags.TypeTextConst;
        }
        [Serializable]
        public sealed partial class TypeSimpleUnspecified : TypeDefinition
        {
            /// <summary>
            /// Raw type text, compared ordinally and printed unchanged.
            /// </summary>
            internal readonly string _item1;
            public string Item1 => _item1;
            internal TypeSimpleUnspecified(string item1)
            {
                this._item1 = item1;
            }
            public override int Tag => Tags.TypeSimpleUnspecified;
        }
        [Serializable]
        public sealed partial class TypeDictionary : TypeDefinition
        {
            /// <summary>
            /// Key type, compared before the value type.
            /// </summary>
            internal readonly TypeDefinition _item1;
            /// <summary>
            /// Value type, compared recursively like the key.
            /// </summary>
            internal readonly TypeDefinition _item2;
            public TypeDefinition Item1 => _item1;
            public TypeDefinition Item2 => _item2;
            internal TypeDictionary(TypeDefinition item1, TypeDefinition item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.TypeDictionary;
        }
        [Serializable]
        public sealed partial class TypeList : TypeDefinition
        {
            /// <summary>
            /// Element type, compared recursively.
            /// </summary>
            internal readonly TypeDefinition _item1;
            public TypeDefinition Item1 => _item1;
            internal TypeList(TypeDefinition item1)
            {
                this._item1 = item1;
            }
            public override int Tag => Tags.TypeList;
        }
        [Serializable]
        public sealed partial class TypeLabel : TypeDefinition
        {
            /// <summary>
            /// Label text, printed between single quotes and compared ordinally.
            /// </summary>
            internal readonly string _item1;
            /// <summary>
            /// Optional attributes, None when the label has none; two None values are equal.
            /// </summary>
            internal readonly FSharpOption<LabelAttributes> _item2;
            public string Item1 => _item1;
            public FSharpOption<LabelAttributes> Item2 => _item2;
            internal TypeLabel(string item1, FSharpOption<LabelAttributes> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.TypeLabel;
        }
        /// <summary>
        /// The Xml fieldless classes for tags 63 to 78 start here.
        /// </summary>
        [Serializable]
        internal sealed class _TypeXmlAttribute : TypeDefinition { public override int Tag => Tags.TypeXmlAttribute; }
        [Serializable]
        internal sealed class _TypeXmlAttributeCollection : TypeDefinition { public override int Tag => Tags.TypeXmlAttributeCollection; }
        [Serializable]
        internal sealed class _TypeXmlCData : TypeDefinition { public override int Tag => Tags.TypeXmlCData; }
        [Serializable]
        internal sealed class _TypeXmlComment : TypeDefinition { public override int Tag => Tags.TypeXmlComment; }
        [Serializable]
        internal sealed class _TypeXmlDeclaration : TypeDefinition { public override int Tag => Tags.TypeXmlDeclaration; }
        [Serializable]
        internal sealed class _TypeXmlDocument : TypeDefinition { public override int Tag => Tags.TypeXmlDocument; }
        [Serializable]
        internal sealed class _TypeXmlDocumentType : TypeDefinition { public override int Tag => Tags.TypeXmlDocumentType; }
        [Serializable]
        internal sealed class _TypeXmlElement : TypeDefinition { public override int Tag => Tags.TypeXmlElement; }
        [Serializable]
        internal sealed class _TypeXmlNamespaceManager : TypeDefinition { public override int Tag => Tags.TypeXmlNamespaceManager; }
        [Serializable]
        internal sealed class _TypeXmlNameTable : TypeDefinition { public override int Tag => Tags.TypeXmlNameTable; }
        [Serializable]
        internal sealed class _TypeXmlNode : TypeDefinition { public override int Tag => Tags.TypeXmlNode; }
        [Serializable]
        internal sealed class _TypeXmlNodeList : TypeDefinition { public override int Tag => Tags.TypeXmlNodeList; }
        [Serializable]
        internal sealed class _TypeXmlProcessingInstruction : TypeDefinition { public override int Tag => Tags.TypeXmlProcessingInstruction; }
        [Serializable]
        internal sealed class _TypeXmlReadOptions : TypeDefinition { public override int Tag => Tags.TypeXmlReadOptions; }
        [Serializable]
        internal sealed class _TypeXmlText : TypeDefinition { public override int Tag => Tags.TypeXmlText; }
        [Serializable]
        internal sealed class _TypeXmlWriteOptions : TypeDefinition { public override int Tag => Tags.TypeXmlWriteOptions; }
        /// <summary>
        /// The Json fieldless classes, tags 79 to 82.
        /// </summary>
        [Serializable]
        internal sealed class _TypeJsonArray : TypeDefinition { public override int Tag => Tags.TypeJsonArray; }
        [Serializable]
        internal sealed class _TypeJsonObject : TypeDefinition { public override int Tag => Tags.TypeJsonObject; }
        [Serializable]
        internal sealed class _TypeJsonToken : TypeDefinition { public override int Tag => Tags.TypeJsonToken; }
        [Serializable]
        internal sealed class _TypeJsonValue : TypeDefinition { public override int Tag => Tags.TypeJsonValue; }
        /// <summary>
        /// The Http fieldless classes, tags 83 to 90.
        /// </summary>
        [Serializable]
        internal sealed class _TypeHttpHeaders : TypeDefinition { public override int Tag => Tags.TypeHttpHeaders; }
        [Serializable]
        internal sealed class _TypeHttpRequestType : TypeDefinition { public override int Tag => Tags.TypeHttpRequestType; }
        [Serializable]
        internal sealed class _TypeHttpRequestMessage : TypeDefinition { public override int Tag => Tags.TypeHttpRequestMessage; }
        [Serializable]
        internal sealed class _TypeHttpResponseMessage : TypeDefinition { public override int Tag => Tags.TypeHttpResponseMessage; }
        [Serializable]
        internal sealed class _TypeTestHttpRequestMessage : TypeDefinition { public override int Tag => Tags.TypeTestHttpRequestMessage; }
        [Serializable]
        internal sealed class _TypeTestHttpResponseMessage : TypeDefinition { public override int Tag => Tags.TypeTestHttpResponseMessage; }
        [Serializable]
        internal sealed class _TypeHttpClient : TypeDefinition { public override int Tag => Tags.TypeHttpClient; }
        [Serializable]
        internal sealed class _TypeHttpContent : TypeDefinition { public override int Tag => Tags.TypeHttpContent; }
        [Serializable]
        internal sealed class _TypeModuleDependencyInfo : TypeDefinition { public override int Tag => Tags.TypeModuleDependencyInfo; }
        [Serializable]
        internal sealed class _TypeModuleInfo : TypeDefinition { public override int Tag => Tags.TypeModuleInfo; }
        [Serializable]
        internal sealed class _TypeTextBuilder : TypeDefinition { public override int Tag => Tags.TypeTextBuilder; }
        [Serializable]
        internal sealed class _TypeVersion : TypeDefinition { public override int Tag => Tags.TypeVersion; }
        [Serializable]
        internal sealed class _TypeWebServiceActionContext : TypeDefinition { public override int Tag => Tags.TypeWebServiceActionContext; }
        [Serializable]
        internal sealed class _TypeWebServiceActionResultCode : TypeDefinition { public override int Tag => Tags.TypeWebServiceActionResultCode; }
        [Serializable]
        internal sealed class _TypeObjectType : TypeDefinition { public override int Tag => Tags.TypeObjectType; }
        [Serializable]
        internal sealed class _TypeDefaultLayout : TypeDefinition { public override int Tag => Tags.TypeDefaultLayout; }
        [Serializable]
        internal sealed class _TypeSecurityFilter : TypeDefinition { public override int Tag => Tags.TypeSecurityFilter; }
        /// <summary>
        /// Any, like every fieldless case, equals only another Any.
        /// </summary>
        [Serializable]
        internal sealed class _TypeAny : TypeDefinition { public override int Tag => Tags.TypeAny; }
        [Serializable]
        internal sealed class _TypeGeneric : TypeDefinition { public override int Tag => Tags.TypeGeneric; }
        [Serializable]
        internal sealed class _TypeDataScope : TypeDefinition { public override int Tag => Tags.TypeDataScope; }
        [Serializable]
        internal sealed class _TypeErrorInfo : TypeDefinition { public override int Tag => Tags.TypeErrorInfo; }
        [Serializable]
        internal sealed class _TypeErrorType : TypeDefinition { public override int Tag => Tags.TypeErrorType; }
        [Serializable]
        internal sealed class _TypeExecutionContext : TypeDefinition { public override int Tag => Tags.TypeExecutionContext; }
        [Serializable]
        internal sealed class _TypeFieldClass : TypeDefinition { public override int Tag => Tags.TypeFieldClass; }
        [Serializable]
        internal sealed class _TypeFieldType : TypeDefinition { public override int Tag => Tags.TypeFieldType; }
        [Serializable]
        internal sealed class _TypePageBackgroundTaskErrorLevel : TypeDefinition { public override int Tag => Tags.TypePageBackgroundTaskErrorLevel; }
        [Serializable]
        internal sealed class _TypeTransactionModel : TypeDefinition { public override int Tag => Tags.TypeTransactionModel; }
        [Serializable]
        internal sealed class _TypeTelemetryScope : TypeDefinition { public override int Tag => Tags.TypeTelemetryScope; }
        [Serializable]
        internal sealed class _TypeDataTransfer : TypeDefinition { public override int Tag => Tags.TypeDataTransfer; }
        [Serializable]
        internal sealed class _TypeIsolationLevel : TypeDefinition { public override int Tag => Tags.TypeIsolationLevel; }
        [Serializable]
        internal sealed class _TypePromptMode : TypeDefinition { public override int Tag => Tags.TypePromptMode; }
        [Serializable]
        internal sealed class _TypeFileUpload : TypeDefinition { public override int Tag => Tags.TypeFileUpload; }
        [Serializable]
        internal sealed class _TypeCookie : TypeDefinition { public override int Tag => Tags.TypeCookie; }
        [Serializable]
        internal sealed class _TypePageStyle : TypeDefinition { public override int Tag => Tags.TypePageStyle; }
        [Serializable]
        internal sealed class _TypeReportLayoutType : TypeDefinition { public override int Tag => Tags.TypeReportLayoutType; }
        [Serializable]
        internal sealed class _TypeTestAction : TypeDefinition { public override int Tag => Tags.TypeTestAction; }
        [Serializable]
        internal sealed class _TypeTestField : TypeDefinition { public override int Tag => Tags.TypeTestField; }
        [Serializable]
        internal sealed class _TypeTestFilter : TypeDefinition { public override int Tag => Tags.TypeTestFilter; }
        [Serializable]
        internal sealed class _TypeTestPart : TypeDefinition { public override int Tag => Tags.TypeTestPart; }
        [Serializable]
        internal sealed class _TypeRequestPage : TypeDefinition { public override int Tag => Tags.TypeRequestPage; }
        [Serializable]
        internal sealed class _TypeSecurityOperationResult : TypeDefinition { public override int Tag => Tags.TypeSecurityOperationResult; }
        [Serializable]
        internal sealed class _TypeAuditCategory : TypeDefinition { public override int Tag => Tags.TypeAuditCategory; }
        [Serializable]
        internal sealed class _TypeDataSourceContext : TypeDefinition { public override int Tag => Tags.TypeDataSourceContext; }
        /// <summary>
        /// The last case class, returning tag 126.
        /// </summary>
        [Serializable]
        internal sealed class _TypeTestHandlerContext : TypeDefinition { public override int Tag => Tags.TypeTestHandlerContext; }

        /// <summary>
        /// Structural equality in three steps: the same instance, then the same tag, then the
        /// fields of that case.
        /// </summary>
        public bool Equals(TypeDefinition other)
        {
            // Shared singletons make this the usual exit for fieldless cases.
            if (ReferenceEquals(this, other)) return true;
            // A tag mismatch means different cases. Once the tags match, the casts below cannot
            // fail, because each tag belongs to one class.
            if (other is null || other.Tag != Tag) return false;
            // Only the 23 cases with fields have arms; every other tag falls to default.
            switch (Tag)
            {
                // The member lists are compared with the F# list's own Equals, element by element,
                // so member order matters.
                case Tags.TypeOption: { var a = (TypeOption)this; var b = (TypeOption)other; return global::System.Collections.Generic.EqualityComparer<FSharpList<FSharpOption<Identifier>>>.Default.Equals(a._item1, b._item1); }
                // Code[10] and Code[20] differ, while two plain Code values built with 0 are
                // equal.
                case Tags.TypeCode: { var a = (TypeCode)this; var b = (TypeCode)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._item1, b._item1); }
                // EqualityComparer handles None stored as null. Two None lengths are equal, and
                // None against Some 30 is not.
                case Tags.TypeText: { var a = (TypeText)this; var b = (TypeText)other; return global::System.Collections.Generic.EqualityComparer<FSharpOption<int>>.Default.Equals(a._item1, b._item1); }
                case Tags.TypeSecretText: { var a = (TypeSecretText)this; var b = (TypeSecretText)other; return global::System.Collections.Generic.EqualityComparer<FSharpOption<int>>.Default.Equals(a._item1, b._item1); }
                // Both the reference and the comma positions must match. ImmutableArray's own
                // equality compares the wrapped array instance, not its elements.
                case Tags.TypeRecord: { var a = (TypeRecord)this; var b = (TypeRecord)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                // Same rule as TypeRecord. The tag check has already kept temporary and
                // non-temporary records apart.
                case Tags.TypeTemporaryRecord: { var a = (TypeTemporaryRecord)this; var b = (TypeTemporaryRecord)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                case Tags.TypeCodeunit: { var a = (TypeCodeunit)this; var b = (TypeCodeunit)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                case Tags.TypeInterface: { var a = (TypeInterface)this; var b = (TypeInterface)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                case Tags.TypeControlAddIn: { var a = (TypeControlAddIn)this; var b = (TypeControlAddIn)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                case Tags.TypePage: { var a = (TypePage)this; var b = (TypePage)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                // A TestPage only ever reaches this arm against another TestPage, because the tag
                // check ran first.
                case Tags.TypeTestPage: { var a = (TypeTestPage)this; var b = (TypeTestPage)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                case Tags.TypeTestRequestPage: { var a = (TypeTestRequestPage)this; var b = (TypeTestRequestPage)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                case Tags.TypeReport: { var a = (TypeReport)this; var b = (TypeReport)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                case Tags.TypeXmlPort: { var a = (TypeXmlPort)this; var b = (TypeXmlPort)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                case Tags.TypeQuery: { var a = (TypeQuery)this; var b = (TypeQuery)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                // Both the qualified name and the optional identifier must match.
                case Tags.TypeDotNet: { var a = (TypeDotNet)this; var b = (TypeDotNet)other; return global::System.Collections.Generic.EqualityComparer<QualifiedName>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpOption<Identifier>>.Default.Equals(a._item2, b._item2); }
                // Dimensions are compared as F# lists, and the element type through
                // EqualityComparer<TypeDefinition>, which calls back into this method. For
                // example, two separately built array[5] of Text[30] values are equal.
                case Tags.TypeArray: { var a = (TypeArray)this; var b = (TypeArray)other; return global::System.Collections.Generic.EqualityComparer<FSharpList<int>>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<TypeDefinition>.Default.Equals(a._item2, b._item2); }
                // Enum uses the same reference and comma-position rule as the other object cases.
                case Tags.TypeEnum: { var a = (TypeEnum)this; var b = (TypeEnum)other; return global::System.Collections.Generic.EqualityComparer<Reference>.Default.Equals(a._reference, b._reference) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._commaPositions, b._commaPositions); }
                // The TextConst pairs are compared through the F# list's Equals.
                case Tags.TypeTextConst: { var a = (TypeTextConst)this; var b = (TypeTextConst)other; return global::System.Collections.Generic.EqualityComparer<FSharpList<IdentifierEqualsString>>.Default.Equals(a._item1, b._item1); }
                // Ordinal, case-sensitive comparison of the raw text.
                case Tags.TypeSimpleUnspecified: { var a = (TypeSimpleUnspecified)this; var b = (TypeSimpleUnspecified)other; return global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item1, b._item1); }
                // Key and value are compared recursively and in order, so Dictionary of [Integer,
                // Text] is not equal to Dictionary of [Text, Integer].
                case Tags.TypeDictionary: { var a = (TypeDictionary)this; var b = (TypeDictionary)other; return global::System.Collections.Generic.EqualityComparer<TypeDefinition>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<TypeDefinition>.Default.Equals(a._item2, b._item2); }
                // Recursive on the element type: List of [Integer] equals any other List of
                // [Integer].
                case Tags.TypeList: { var a = (TypeList)this; var b = (TypeList)other; return global::System.Collections.Generic.EqualityComparer<TypeDefinition>.Default.Equals(a._item1, b._item1); }
                // Label text is compared ordinally, and the attribute option must also match.
                case Tags.TypeLabel: { var a = (TypeLabel)this; var b = (TypeLabel)other; return global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpOption<LabelAttributes>>.Default.Equals(a._item2, b._item2); }
                // Tag equality alone decides fieldless cases, so separately built instances of the
                // same fieldless class are equal.
                default: return true;
            }
        }
        /// <summary>
        /// Any object that is not a TypeDefinition, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj) => obj is TypeDefinition other && Equals(other);
        /// <summary>
        /// Hashes the tag and then exactly the fields Equals compares, so equal values always get
        /// equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            // Including the tag separates cases with identical fields, such as a Record and a Page
            // with the same reference.
            h.Add(Tag);
            switch (Tag)
            {
                // HashCode.Add hashes each field through its default equality comparer, matching
                // the comparers Equals uses. A None option contributes the hash of null.
                case Tags.TypeOption: { var x = (TypeOption)this; h.Add(x._item1); break; }
                case Tags.TypeCode: { var x = (TypeCode)this; h.Add(x._item1); break; }
                case Tags.TypeText: { var x = (TypeText)this; h.Add(x._item1); break; }
                case Tags.TypeSecretText: { var x = (TypeSecretText)this; h.Add(x._item1); break; }
                // The comma positions hash by array instance, in step with how Equals compares
                // them.
                case Tags.TypeRecord: { var x = (TypeRecord)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeTemporaryRecord: { var x = (TypeTemporaryRecord)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeCodeunit: { var x = (TypeCodeunit)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeInterface: { var x = (TypeInterface)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeControlAddIn: { var x = (TypeControlAddIn)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypePage: { var x = (TypePage)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeTestPage: { var x = (TypeTestPage)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeTestRequestPage: { var x = (TypeTestRequestPage)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeReport: { var x = (TypeReport)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeXmlPort: { var x = (TypeXmlPort)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeQuery: { var x = (TypeQuery)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeDotNet: { var x = (TypeDotNet)this; h.Add(x._item1); h.Add(x._item2); break; }
                // The dimension list hashes through the F# list, and the element type recursively
                // through this method.
                case Tags.TypeArray: { var x = (TypeArray)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.TypeEnum: { var x = (TypeEnum)this; h.Add(x._reference); h.Add(x._commaPositions); break; }
                case Tags.TypeTextConst: { var x = (TypeTextConst)this; h.Add(x._item1); break; }
                case Tags.TypeSimpleUnspecified: { var x = (TypeSimpleUnspecified)this; h.Add(x._item1); break; }
                // Key then value, mirroring the order Equals checks them.
                case Tags.TypeDictionary: { var x = (TypeDictionary)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.TypeList: { var x = (TypeList)this; h.Add(x._item1); break; }
                case Tags.TypeLabel: { var x = (TypeLabel)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            // HashCode mixes in a per-process random seed, so these values differ between runs and
            // cannot be stored and compared later.
            return h.ToHashCode();
        }
        /// <summary>
        /// Null-safe: two nulls are equal, a null on only one side is unequal, and otherwise Equals
        /// decides.
        /// </summary>
        public static bool operator ==(TypeDefinition a, TypeDefinition b) => a is null ? b is null : a.Equals(b);
        /// <summary>
        /// Defined as the exact negation of ==, so the two can never disagree.
        /// </summary>
        public static bool operator !=(TypeDefinition a, TypeDefinition b) => !(a == b);
    }
}
