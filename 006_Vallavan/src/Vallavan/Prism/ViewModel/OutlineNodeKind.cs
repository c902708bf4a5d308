/*
 * Represents outline node kinds as bits of one 128-bit integer, so kinds can be tested, combined
 * and cleared with bitwise operations. Each named kind is a static value that bit builds from an
 * OutlineNodeKindIndex member, two grouped values union the twenty object-level bits, and public
 * static properties expose them. Instance properties test for any bit shared with one kind, while
 * HasFlag, Has and Clear work on whole bit sets. ToPrettyStringWithAttrs turns a kind plus
 * OutlineNodeAttrs into a display label, and DeclarationOrder yields a fixed sequence of kinds.
 * Equality, hashing and ordering pass the raw value to F# LanguagePrimitives helpers.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Collections;
namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Immutable wrapper around a single UInt128 bitmask. The F# Struct and CompilationMapping
    /// attributes mark it for F# code as a struct object type, and the IStructuralEquatable and
    /// IStructuralComparable members give F# structural equality and comparison something to call.
    /// Because the struct holds only the value field, copying, comparing or hashing a kind costs no
    /// more than the same operation on the 128-bit number itself.
    /// </summary>
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public readonly struct OutlineNodeKind : IEquatable<OutlineNodeKind>, IStructuralEquatable, IComparable<OutlineNodeKind>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Each named kind from here on holds one bit, which bit places at the position given by
        /// its OutlineNodeKindIndex member, so kinds with different indices below 128 never share a
        /// bit and any mix of them fits in one value. Static field initialisers run top to bottom
        /// in the order written, which matters for the grouped values that OR earlier fields
        /// together. The public properties further down only return these fields.
        /// </summary>
        internal static OutlineNodeKind _None = new OutlineNodeKind(bit(OutlineNodeKindIndex.None));
        internal static OutlineNodeKind _TableObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.TableObject));
        internal static OutlineNodeKind _TableExtensionObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.TableExtensionObject));
        internal static OutlineNodeKind _PageObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageObject));
        internal static OutlineNodeKind _PageExtensionObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageExtensionObject));
        internal static OutlineNodeKind _PageCustomizationObject= new OutlineNodeKind(bit(OutlineNodeKindIndex.PageCustomizationObject));
        internal static OutlineNodeKind _EnumObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.EnumObject));
        internal static OutlineNodeKind _EnumExtensionObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.EnumExtensionObject));
        internal static OutlineNodeKind _CodeunitObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.CodeunitObject));
        internal static OutlineNodeKind _InterfaceObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.InterfaceObject));
        internal static OutlineNodeKind _QueryObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.QueryObject));
        internal static OutlineNodeKind _ReportObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportObject));
        internal static OutlineNodeKind _ReportExtensionObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportExtensionObject));
        internal static OutlineNodeKind _XmlPortObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.XmlPortObject));
        internal static OutlineNodeKind _ControlAddInObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.ControlAddInObject));
        internal static OutlineNodeKind _DotNetObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.DotNetObject));
        internal static OutlineNodeKind _ProfileObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.ProfileObject));
        internal static OutlineNodeKind _ProfileExtensionObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.ProfileExtensionObject));
        internal static OutlineNodeKind _PermissionSetObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.PermissionSetObject));
        internal static OutlineNodeKind _PermissionSetExtensionObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.PermissionSetExtensionObject));
        internal static OutlineNodeKind _EntitlementObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.EntitlementObject));
        /// <summary>
        /// Union of the twenty object-level bits declared above, one bit for each kind whose name
        /// ends in Object. Since static initialisers run in textual order, this line has to stay
        /// after every field it combines. If it were moved above them, it would OR values that are
        /// still at their default of zero and would end up holding no bits at all. IsObject reads
        /// this value: a value passes only when all its bits lie inside it.
        /// </summary>
        internal static OutlineNodeKind _AnyObject = _TableObject
                               | _TableExtensionObject
                               | _PageObject
                               | _PageExtensionObject
                               | _PageCustomizationObject
                               | _EnumObject
                               | _EnumExtensionObject
                               | _CodeunitObject
                               | _InterfaceObject
                               | _QueryObject
                               | _ReportObject
                               | _ReportExtensionObject
                               | _XmlPortObject
                               | _ControlAddInObject
                               | _DotNetObject
                               | _ProfileObject
                               | _ProfileExtensionObject
                               | _PermissionSetObject
                               | _PermissionSetExtensionObject
                               | _EntitlementObject;
        internal static OutlineNodeKind _Type = new OutlineNodeKind(bit(OutlineNodeKindIndex.Type));
        internal static OutlineNodeKind _RequestPage = new OutlineNodeKind(bit(OutlineNodeKindIndex.RequestPage));
        internal static OutlineNodeKind _TextConstant = new OutlineNodeKind(bit(OutlineNodeKindIndex.TextConstant));
        internal static OutlineNodeKind _Enum = new OutlineNodeKind(bit(OutlineNodeKindIndex.Enum));
        internal static OutlineNodeKind _EnumExtension = new OutlineNodeKind(bit(OutlineNodeKindIndex.EnumExtension));
        internal static OutlineNodeKind _EnumValue = new OutlineNodeKind(bit(OutlineNodeKindIndex.EnumValue));
        internal static OutlineNodeKind _OptionValue = new OutlineNodeKind(bit(OutlineNodeKindIndex.OptionValue));
        internal static OutlineNodeKind _DotNetAssembly = new OutlineNodeKind(bit(OutlineNodeKindIndex.DotNetAssembly));
        internal static OutlineNodeKind _DotNetType = new OutlineNodeKind(bit(OutlineNodeKindIndex.DotNetType));
        internal static OutlineNodeKind _TableField = new OutlineNodeKind(bit(OutlineNodeKindIndex.TableField));
        internal static OutlineNodeKind _SystemField = new OutlineNodeKind(bit(OutlineNodeKindIndex.SystemField));
        internal static OutlineNodeKind _TableFieldModification = new OutlineNodeKind(bit(OutlineNodeKindIndex.TableFieldModification));
        internal static OutlineNodeKind _TableFieldGroup = new OutlineNodeKind(bit(OutlineNodeKindIndex.TableFieldGroup));
        internal static OutlineNodeKind _TableFieldGroupModification = new OutlineNodeKind(bit(OutlineNodeKindIndex.TableFieldGroupModification));
        internal static OutlineNodeKind _TableKey = new OutlineNodeKind(bit(OutlineNodeKindIndex.TableKey));
        internal static OutlineNodeKind _Procedure = new OutlineNodeKind(bit(OutlineNodeKindIndex.Procedure));
        internal static OutlineNodeKind _EventPublisher = new OutlineNodeKind(bit(OutlineNodeKindIndex.EventPublisher));
        internal static OutlineNodeKind _EventSubscriber = new OutlineNodeKind(bit(OutlineNodeKindIndex.EventSubscriber));
        /// <summary>
        /// Holds the same twenty object bits as _AnyObject, in the same order, so the two fields
        /// are equal. They are read in different ways. IsModule accepts any overlap with these
        /// bits, so TableObject alone is a module. ToPrettyStringWithAttrs instead calls
        /// HasFlag(_Module), which needs all twenty bits at once. Like _AnyObject, this line must
        /// stay below every field it ORs.
        /// </summary>
        internal static OutlineNodeKind _Module = _TableObject
                              | _TableExtensionObject
                              | _PageObject
                              | _PageExtensionObject
                              | _PageCustomizationObject
                              | _EnumObject
                              | _EnumExtensionObject
                              | _CodeunitObject
                              | _InterfaceObject
                              | _QueryObject
                              | _ReportObject
                              | _ReportExtensionObject
                              | _XmlPortObject
                              | _ControlAddInObject
                              | _DotNetObject
                              | _ProfileObject
                              | _ProfileExtensionObject
                              | _PermissionSetObject
                              | _PermissionSetExtensionObject
                              | _EntitlementObject;
        /// <summary>
        /// CompilationUnit and the kinds that follow are single bits again. None of them is among
        /// the twenty object bits, so IsModule and IsObject are false for each of them when it
        /// stands on its own.
        /// </summary>
        internal static OutlineNodeKind _CompilationUnit = new OutlineNodeKind(bit(OutlineNodeKindIndex.CompilationUnit));
        internal static OutlineNodeKind _PageView = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageView));
        internal static OutlineNodeKind _PageViewChange = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageViewChange));
        internal static OutlineNodeKind _AddViews = new OutlineNodeKind(bit(OutlineNodeKindIndex.AddViews));
        internal static OutlineNodeKind _ModifyView = new OutlineNodeKind(bit(OutlineNodeKindIndex.ModifyView));
        internal static OutlineNodeKind _MoveViews = new OutlineNodeKind(bit(OutlineNodeKindIndex.MoveViews));
        internal static OutlineNodeKind _AnalysisView = new OutlineNodeKind(bit(OutlineNodeKindIndex.AnalysisView));
        internal static OutlineNodeKind _AnalysisViewChange = new OutlineNodeKind(bit(OutlineNodeKindIndex.AnalysisViewChange));
        internal static OutlineNodeKind _AddAnalysisViews = new OutlineNodeKind(bit(OutlineNodeKindIndex.AddAnalysisViews));
        internal static OutlineNodeKind _ModifyAnalysisView = new OutlineNodeKind(bit(OutlineNodeKindIndex.ModifyAnalysisView));
        internal static OutlineNodeKind _MoveAnalysisViews = new OutlineNodeKind(bit(OutlineNodeKindIndex.MoveAnalysisViews));
        internal static OutlineNodeKind _Parameter = new OutlineNodeKind(bit(OutlineNodeKindIndex.Parameter));
        internal static OutlineNodeKind _Property = new OutlineNodeKind(bit(OutlineNodeKindIndex.Property));
        internal static OutlineNodeKind _TableRelation = new OutlineNodeKind(bit(OutlineNodeKindIndex.TableRelation));
        internal static OutlineNodeKind _Annotation = new OutlineNodeKind(bit(OutlineNodeKindIndex.Annotation));
        internal static OutlineNodeKind _PageControlGroup = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageControlGroup));
        internal static OutlineNodeKind _CueGroup = new OutlineNodeKind(bit(OutlineNodeKindIndex.CueGroup));
        internal static OutlineNodeKind _Fixed = new OutlineNodeKind(bit(OutlineNodeKindIndex.Fixed));
        internal static OutlineNodeKind _Grid = new OutlineNodeKind(bit(OutlineNodeKindIndex.Grid));
        internal static OutlineNodeKind _Group = new OutlineNodeKind(bit(OutlineNodeKindIndex.Group));
        internal static OutlineNodeKind _Repeater = new OutlineNodeKind(bit(OutlineNodeKindIndex.Repeater));
        internal static OutlineNodeKind _PageControlArea = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageControlArea));
        internal static OutlineNodeKind _PageLabel = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageLabel));
        internal static OutlineNodeKind _PagePart = new OutlineNodeKind(bit(OutlineNodeKindIndex.PagePart));
        internal static OutlineNodeKind _PageField = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageField));
        internal static OutlineNodeKind _PageChartPart = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageChartPart));
        internal static OutlineNodeKind _PageSystemPart = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageSystemPart));
        internal static OutlineNodeKind _PageUserControl = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageUserControl));
        internal static OutlineNodeKind _PageControlChange = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageControlChange));
        internal static OutlineNodeKind _AddControls = new OutlineNodeKind(bit(OutlineNodeKindIndex.AddControls));
        internal static OutlineNodeKind _ModifyControl = new OutlineNodeKind(bit(OutlineNodeKindIndex.ModifyControl));
        internal static OutlineNodeKind _MoveControls = new OutlineNodeKind(bit(OutlineNodeKindIndex.MoveControls));
        internal static OutlineNodeKind _PageActionArea = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageActionArea));
        internal static OutlineNodeKind _PageActionGroup = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageActionGroup));
        internal static OutlineNodeKind _PageAction = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageAction));
        internal static OutlineNodeKind _PageActionRef = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageActionRef));
        internal static OutlineNodeKind _PageCustomAction = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageCustomAction));
        internal static OutlineNodeKind _PageSystemAction = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageSystemAction));
        internal static OutlineNodeKind _PageFileUploadAction = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageFileUploadAction));
        internal static OutlineNodeKind _PageActionSeparator = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageActionSeparator));
        internal static OutlineNodeKind _PageActionChange = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageActionChange));
        internal static OutlineNodeKind _AddActions = new OutlineNodeKind(bit(OutlineNodeKindIndex.AddActions));
        internal static OutlineNodeKind _ModifyAction = new OutlineNodeKind(bit(OutlineNodeKindIndex.ModifyAction));
        internal static OutlineNodeKind _MoveActions = new OutlineNodeKind(bit(OutlineNodeKindIndex.MoveActions));
        internal static OutlineNodeKind _ReportDataItem = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportDataItem));
        internal static OutlineNodeKind _ReportColumn = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportColumn));
        internal static OutlineNodeKind _ReportLayout = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportLayout));
        internal static OutlineNodeKind _ReportLabel = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportLabel));
        internal static OutlineNodeKind _ReportSection = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportSection));
        internal static OutlineNodeKind _ReportSectionControl = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportSectionControl));
        internal static OutlineNodeKind _ReportDataItemChange = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportDataItemChange));
        internal static OutlineNodeKind _ReportModifyDataItem = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportModifyDataItem));
        internal static OutlineNodeKind _ReportAddColumns = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportAddColumns));
        internal static OutlineNodeKind _ReportAddDataItems = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportAddDataItems));
        internal static OutlineNodeKind _ReportExtensionRequestPage = new OutlineNodeKind(bit(OutlineNodeKindIndex.ReportExtensionRequestPage));
        internal static OutlineNodeKind _XmlPortNode = new OutlineNodeKind(bit(OutlineNodeKindIndex.XmlPortNode));
        internal static OutlineNodeKind _XmlPortTableElement = new OutlineNodeKind(bit(OutlineNodeKindIndex.XmlPortTableElement));
        internal static OutlineNodeKind _XmlPortFieldAttribute = new OutlineNodeKind(bit(OutlineNodeKindIndex.XmlPortFieldAttribute));
        internal static OutlineNodeKind _XmlPortTextAttribute = new OutlineNodeKind(bit(OutlineNodeKindIndex.XmlPortTextAttribute));
        internal static OutlineNodeKind _XmlPortFieldElement = new OutlineNodeKind(bit(OutlineNodeKindIndex.XmlPortFieldElement));
        internal static OutlineNodeKind _XmlPortTextElement = new OutlineNodeKind(bit(OutlineNodeKindIndex.XmlPortTextElement));
        internal static OutlineNodeKind _Variable = new OutlineNodeKind(bit(OutlineNodeKindIndex.Variable));
        internal static OutlineNodeKind _Trigger = new OutlineNodeKind(bit(OutlineNodeKindIndex.Trigger));
        internal static OutlineNodeKind _TriggerEvent = new OutlineNodeKind(bit(OutlineNodeKindIndex.TriggerEvent));
        internal static OutlineNodeKind _Event = new OutlineNodeKind(bit(OutlineNodeKindIndex.Event));
        internal static OutlineNodeKind _QueryDataItem = new OutlineNodeKind(bit(OutlineNodeKindIndex.QueryDataItem));
        internal static OutlineNodeKind _QueryColumn = new OutlineNodeKind(bit(OutlineNodeKindIndex.QueryColumn));
        internal static OutlineNodeKind _QueryFilter = new OutlineNodeKind(bit(OutlineNodeKindIndex.QueryFilter));
        internal static OutlineNodeKind _Generic = new OutlineNodeKind(bit(OutlineNodeKindIndex.Generic));
        internal static OutlineNodeKind _NamespaceDeclaration = new OutlineNodeKind(bit(OutlineNodeKindIndex.NamespaceDeclaration));
        internal static OutlineNodeKind _UsingDirective = new OutlineNodeKind(bit(OutlineNodeKindIndex.UsingDirective));
        /// <summary>
        /// ObjectExtension, ObjectCustomization and the relationship kinds after them are separate
        /// bits, not object bits. IsExtensionObject, IsCustomization and the Implements, Extends
        /// and Customizes tests read these bits, and ToPrettyStringWithAttrs checks them before any
        /// object kind.
        /// </summary>
        internal static OutlineNodeKind _ObjectExtension = new OutlineNodeKind(bit(OutlineNodeKindIndex.ObjectExtension));
        internal static OutlineNodeKind _ObjectCustomization = new OutlineNodeKind(bit(OutlineNodeKindIndex.ObjectCustomization));
        internal static OutlineNodeKind _ImplementsInterface = new OutlineNodeKind(bit(OutlineNodeKindIndex.ImplementsInterface));
        internal static OutlineNodeKind _ExtendsObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.ExtendsObject));
        internal static OutlineNodeKind _CustomizesObject = new OutlineNodeKind(bit(OutlineNodeKindIndex.CustomizesObject));
        internal static OutlineNodeKind _InterfaceImplementation = new OutlineNodeKind(bit(OutlineNodeKindIndex.InterfaceImplementation));
        /// <summary>
        /// Object is a bit of its own and is not one of the twenty object-level bits. IsObject does
        /// not read it, and no Is property in this type tests it.
        /// </summary>
        internal static OutlineNodeKind _Object = new OutlineNodeKind(bit(OutlineNodeKindIndex.Object));
        internal static OutlineNodeKind _UsedGlobalVariable = new OutlineNodeKind(bit(OutlineNodeKindIndex.UsedGlobalVariable));
        internal static OutlineNodeKind _InterfaceExtendedBy = new OutlineNodeKind(bit(OutlineNodeKindIndex.InterfaceExtendedBy));
        internal static OutlineNodeKind _PageControlDeclaration = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageControlDeclaration));
        internal static OutlineNodeKind _PageActionDeclaration = new OutlineNodeKind(bit(OutlineNodeKindIndex.PageActionDeclaration));
        /// <summary>
        /// All is built like the other kinds, from one index, so it holds a single bit and not the
        /// union of the kinds above. HasFlag(All) and Has(All) therefore test only that one bit.
        /// </summary>
        internal static OutlineNodeKind _All = new OutlineNodeKind(bit(OutlineNodeKindIndex.All));

        /// <summary>
        /// The raw bitmask. Every operator, test and comparison reads only this field. A
        /// default(OutlineNodeKind) has it at zero, which shares no bit with any named kind, so
        /// every Is property is false for it.
        /// </summary>
        internal readonly UInt128 value;

        /// <summary>
        /// Orders kinds by the numeric value of their 128-bit masks. Single-bit kinds therefore
        /// sort by index, and in a combined value the highest set bit dominates. For example, bits
        /// 0 and 3 give 9, which sorts after bit 3 alone (8) and before bit 4 (16).
        /// </summary>
        public int CompareTo(OutlineNodeKind obj) => LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<UInt128>(LanguagePrimitives.GenericComparer, value, obj.value);

        /// <summary>
        /// Unboxes obj before comparing. A null argument throws NullReferenceException and a boxed
        /// value of another type throws InvalidCastException, instead of returning a sign.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((OutlineNodeKind)obj);

        /// <summary>
        /// Same ordering as CompareTo(OutlineNodeKind), but the two UInt128 values are compared
        /// through the IComparer the caller passes in, as F# structural comparison does. The
        /// unboxing cast throws in the same way for null or foreign objects.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var obj2 = (OutlineNodeKind)obj;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<UInt128>(comp, value, obj2.value);
        }

        /// <summary>
        /// Structural hash of the single field, computed through the given comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            var num = 0;
            // Because num starts at 0, both shift terms are zero, so the result is just the
            // field's hash plus the constant. For a field hash of 5 the result is 5 - 1640531527 =
            // -1640531522. Overflow wraps silently, because C# arithmetic is unchecked by default.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<UInt128>(comp, value) + ((num << 6) + (num >> 2)));
            return num;
        }

        /// <summary>
        /// Uses F#'s generic equality comparer, so the plain hash matches the structural one.
        /// Values with the same bits hash the same, which Dictionary and HashSet keys rely on.
        /// </summary>
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Equality of the two raw values under the given comparer, with no logic per kind.
        /// TableObject|Procedure therefore equals Procedure|TableObject, since the order of a union
        /// does not matter.
        /// </summary>
        public bool Equals(OutlineNodeKind obj, IEqualityComparer comp) => LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<UInt128>(comp, value, obj.value);

        /// <summary>
        /// Unlike CompareTo(object), a null or a foreign object makes this return false instead of
        /// throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (obj is OutlineNodeKind kind)
            {
                return Equals(kind, comp);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Accepts any 128-bit pattern, including zero and bits that no named kind uses. Nothing
        /// checks the value, so a caller can build combinations that only the Is properties and
        /// IsObject will interpret.
        /// </summary>
        public OutlineNodeKind(UInt128 value)
        {
            this.value = value;
        }
        /// <summary>
        /// Exposes the raw bits, for example to store a kind and rebuild it later: new
        /// OutlineNodeKind(k.Value) equals k.
        /// </summary>
        public UInt128 Value => value;
        /// <summary>
        /// The public properties below expose the internal fields one for one. Module is the only
        /// one of them that carries more than one bit.
        /// </summary>
        public static OutlineNodeKind None => _None;
        public static OutlineNodeKind All => _All;
        public static OutlineNodeKind TableObject => _TableObject;
        public static OutlineNodeKind TableExtensionObject => _TableExtensionObject;
        public static OutlineNodeKind PageObject => _PageObject;
        public static OutlineNodeKind PageExtensionObject => _PageExtensionObject;
        public static OutlineNodeKind PageCustomizationObject => _PageCustomizationObject;
        public static OutlineNodeKind EnumObject => _EnumObject;
        public static OutlineNodeKind EnumExtensionObject => _EnumExtensionObject;
        public static OutlineNodeKind CodeunitObject => _CodeunitObject;
        public static OutlineNodeKind InterfaceObject => _InterfaceObject;
        public static OutlineNodeKind QueryObject => _QueryObject;
        public static OutlineNodeKind ReportObject => _ReportObject;
        public static OutlineNodeKind ReportExtensionObject => _ReportExtensionObject;
        public static OutlineNodeKind XmlPortObject => _XmlPortObject;
        public static OutlineNodeKind ControlAddInObject => _ControlAddInObject;
        public static OutlineNodeKind DotNetObject => _DotNetObject;
        public static OutlineNodeKind ProfileObject => _ProfileObject;
        public static OutlineNodeKind ProfileExtensionObject => _ProfileExtensionObject;
        public static OutlineNodeKind PermissionSetObject => _PermissionSetObject;
        public static OutlineNodeKind PermissionSetExtensionObject => _PermissionSetExtensionObject;
        public static OutlineNodeKind EntitlementObject => _EntitlementObject;
        public static OutlineNodeKind Type => _Type;
        public static OutlineNodeKind RequestPage => _RequestPage;
        public static OutlineNodeKind ReportExtensionRequestPage => _ReportExtensionRequestPage;
        public static OutlineNodeKind TextConstant => _TextConstant;
        public static OutlineNodeKind Enum => _Enum;
        public static OutlineNodeKind EnumExtension => _EnumExtension;
        public static OutlineNodeKind EnumValue => _EnumValue;
        public static OutlineNodeKind OptionValue => _OptionValue;
        public static OutlineNodeKind DotNetAssembly => _DotNetAssembly;
        public static OutlineNodeKind DotNetType => _DotNetType;
        public static OutlineNodeKind TableField => _TableField;
        public static OutlineNodeKind SystemField => _SystemField;
        public static OutlineNodeKind TableFieldModification => _TableFieldModification;
        public static OutlineNodeKind TableFieldGroup => _TableFieldGroup;
        public static OutlineNodeKind TableFieldGroupModification => _TableFieldGroupModification;
        public static OutlineNodeKind TableKey => _TableKey;
        public static OutlineNodeKind Procedure => _Procedure;
        public static OutlineNodeKind EventPublisher => _EventPublisher;
        public static OutlineNodeKind EventSubscriber => _EventSubscriber;
        /// <summary>
        /// Module is twenty bits. Passed to HasFlag or Has it needs every one of them, while
        /// IsModule on a value needs only one of them.
        /// </summary>
        public static OutlineNodeKind Module => _Module;
        public static OutlineNodeKind CompilationUnit => _CompilationUnit;
        public static OutlineNodeKind PageView => _PageView;
        public static OutlineNodeKind PageViewChange => _PageViewChange;
        public static OutlineNodeKind AddViews => _AddViews;
        public static OutlineNodeKind ModifyView => _ModifyView;
        public static OutlineNodeKind MoveViews => _MoveViews;
        public static OutlineNodeKind AnalysisView => _AnalysisView;
        public static OutlineNodeKind AnalysisViewChange => _AnalysisViewChange;
        public static OutlineNodeKind AddAnalysisViews => _AddAnalysisViews;
        public static OutlineNodeKind ModifyAnalysisView => _ModifyAnalysisView;
        public static OutlineNodeKind MoveAnalysisViews => _MoveAnalysisViews;
        public static OutlineNodeKind Parameter => _Parameter;
        public static OutlineNodeKind Property => _Property;
        public static OutlineNodeKind TableRelation => _TableRelation;
        public static OutlineNodeKind Annotation => _Annotation;
        public static OutlineNodeKind PageControlGroup => _PageControlGroup;
        public static OutlineNodeKind CueGroup => _CueGroup;
        public static OutlineNodeKind Fixed => _Fixed;
        public static OutlineNodeKind Grid => _Grid;
        public static OutlineNodeKind Group => _Group;
        public static OutlineNodeKind Repeater => _Repeater;
        public static OutlineNodeKind PageControlArea => _PageControlArea;
        public static OutlineNodeKind PageLabel => _PageLabel;
        public static OutlineNodeKind PagePart => _PagePart;
        public static OutlineNodeKind PageField => _PageField;
        public static OutlineNodeKind PageChartPart => _PageChartPart;
        public static OutlineNodeKind PageSystemPart => _PageSystemPart;
        public static OutlineNodeKind PageUserControl => _PageUserControl;
        public static OutlineNodeKind PageControlChange => _PageControlChange;
        public static OutlineNodeKind AddControls => _AddControls;
        public static OutlineNodeKind ModifyControl => _ModifyControl;
        public static OutlineNodeKind MoveControls => _MoveControls;
        public static OutlineNodeKind PageActionArea => _PageActionArea;
        public static OutlineNodeKind PageActionGroup => _PageActionGroup;
        public static OutlineNodeKind PageAction => _PageAction;
        public static OutlineNodeKind PageActionRef => _PageActionRef;
        public static OutlineNodeKind PageCustomAction => _PageCustomAction;
        public static OutlineNodeKind PageSystemAction => _PageSystemAction;
        public static OutlineNodeKind PageFileUploadAction => _PageFileUploadAction;
        public static OutlineNodeKind PageActionSeparator => _PageActionSeparator;
        public static OutlineNodeKind PageActionChange => _PageActionChange;
        public static OutlineNodeKind AddActions => _AddActions;
        public static OutlineNodeKind ModifyAction => _ModifyAction;
        public static OutlineNodeKind MoveActions => _MoveActions;
        public static OutlineNodeKind ReportDataItem => _ReportDataItem;
        public static OutlineNodeKind ReportColumn => _ReportColumn;
        public static OutlineNodeKind ReportLayout => _ReportLayout;
        public static OutlineNodeKind ReportLabel => _ReportLabel;
        public static OutlineNodeKind ReportSection => _ReportSection;
        public static OutlineNodeKind ReportSectionControl => _ReportSectionControl;
        public static OutlineNodeKind ReportDataItemChange => _ReportDataItemChange;
        public static OutlineNodeKind ReportModifyDataItem => _ReportModifyDataItem;
        public static OutlineNodeKind ReportAddColumns => _ReportAddColumns;
        public static OutlineNodeKind ReportAddDataItems => _ReportAddDataItems;
        public static OutlineNodeKind XmlPortNode => _XmlPortNode;
        public static OutlineNodeKind XmlPortTableElement => _XmlPortTableElement;
        public static OutlineNodeKind XmlPortFieldAttribute => _XmlPortFieldAttribute;
        public static OutlineNodeKind XmlPortTextAttribute => _XmlPortTextAttribute;
        public static OutlineNodeKind XmlPortFieldElement => _XmlPortFieldElement;
        public static OutlineNodeKind XmlPortTextElement => _XmlPortTextElement;
        public static OutlineNodeKind Variable => _Variable;
        public static OutlineNodeKind Trigger => _Trigger;
        public static OutlineNodeKind TriggerEvent => _TriggerEvent;
        public static OutlineNodeKind Event => _Event;
        public static OutlineNodeKind QueryDataItem => _QueryDataItem;
        public static OutlineNodeKind QueryColumn => _QueryColumn;
        public static OutlineNodeKind QueryFilter => _QueryFilter;
        public static OutlineNodeKind Generic => _Generic;
        public static OutlineNodeKind NamespaceDeclaration => _NamespaceDeclaration;
        public static OutlineNodeKind UsingDirective => _UsingDirective;
        public static OutlineNodeKind ObjectExtension => _ObjectExtension;
        public static OutlineNodeKind ObjectCustomization => _ObjectCustomization;
        public static OutlineNodeKind ImplementsInterface => _ImplementsInterface;
        public static OutlineNodeKind ExtendsObject => _ExtendsObject;
        public static OutlineNodeKind CustomizesObject => _CustomizesObject;
        public static OutlineNodeKind InterfaceImplementation => _InterfaceImplementation;
        public static OutlineNodeKind Object => _Object;
        public static OutlineNodeKind UsedGlobalVariable => _UsedGlobalVariable;
        public static OutlineNodeKind InterfaceExtendedBy => _InterfaceExtendedBy;
        public static OutlineNodeKind PageControlDeclaration => _PageControlDeclaration;
        public static OutlineNodeKind PageActionDeclaration => _PageActionDeclaration;

        // Binary operators
        public static OutlineNodeKind operator |(OutlineNodeKind a, OutlineNodeKind b) => new OutlineNodeKind(a.value | b.value);

        /// <summary>
        /// Intersection keeps only the bits set in both operands. (TableObject|Procedure) &amp;
        /// Procedure gives Procedure, and TableObject &amp; Procedure gives a value with no bits.
        /// The | operator above is the matching union, and it is what builds _AnyObject and
        /// _Module.
        /// </summary>
        public static OutlineNodeKind operator &(OutlineNodeKind a, OutlineNodeKind b) => new OutlineNodeKind(a.value & b.value);

        /// <summary>
        /// Complement is taken by XOR against all 128 ones, so a &amp; !b removes b's bits from a.
        /// That gives the same result as a.Clear(b).
        /// </summary>
        public static OutlineNodeKind operator !(OutlineNodeKind a) => new OutlineNodeKind(UInt128.MaxValue ^ a.value);    // negation will flip current 0 values to 1, but these flipped values are then removed with `&` in all HasFlag comparisions

        // Functions
        public bool HasFlag(OutlineNodeKind other) => (this.value & other.value).Equals(other.value);

        /// <summary>
        /// Performs the same test as HasFlag. It is true only when every bit of other is also set
        /// in this value. (TableObject|Procedure).Has(TableObject) is true, but
        /// TableObject.Has(TableObject|Procedure) is false. An other with no bits always gives
        /// true.
        /// </summary>
        public bool Has(OutlineNodeKind other) => (this.value & other.value).Equals(other.value);

        /// <summary>
        /// Removes other's bits and keeps the rest, never adding any.
        /// (TableObject|Procedure).Clear(Procedure) gives TableObject, and clearing a bit that is
        /// not set leaves the value unchanged.
        /// </summary>
        public OutlineNodeKind Clear(OutlineNodeKind other) => new OutlineNodeKind(this.value & (UInt128.MaxValue ^ other.value));

        /// <summary>
        /// True when at least one object bit is set, whatever else is set. TableObject|Procedure is
        /// a module here, but it fails IsObject.
        /// </summary>
        public bool IsModule => (this.value & _Module.value) != UInt128.Zero;
        /// <summary>
        /// Each Is property from here on tests for any bit shared with one named kind, so it stays
        /// true when other bits are mixed in. For example, PageField|PageControlDeclaration is both
        /// IsPageField and IsPageControlDeclaration. For a single-bit kind this is the same answer
        /// that HasFlag gives.
        /// </summary>
        public bool IsTableObject => (this.value & _TableObject.value) != UInt128.Zero;
        public bool IsTableExtensionObject => (this.value & _TableExtensionObject.value) != UInt128.Zero;
        public bool IsPageObject => (this.value & _PageObject.value) != UInt128.Zero;
        public bool IsPageExtensionObject => (this.value & _PageExtensionObject.value) != UInt128.Zero;
        public bool IsPageCustomizationObject => (this.value & _PageCustomizationObject.value) != UInt128.Zero;
        public bool IsEnumObject => (this.value & _EnumObject.value) != UInt128.Zero;
        public bool IsEnumExtensionObject => (this.value & _EnumExtensionObject.value) != UInt128.Zero;
        public bool IsCodeunitObject => (this.value & _CodeunitObject.value) != UInt128.Zero;
        public bool IsInterfaceObject => (this.value & _InterfaceObject.value) != UInt128.Zero;
        public bool IsQueryObject => (this.value & _QueryObject.value) != UInt128.Zero;
        public bool IsReportObject => (this.value & _ReportObject.value) != UInt128.Zero;
        public bool IsReportExtensionObject => (this.value & _ReportExtensionObject.value) != UInt128.Zero;
        public bool IsXmlPortObject => (this.value & _XmlPortObject.value) != UInt128.Zero;
        public bool IsControlAddInObject => (this.value & _ControlAddInObject.value) != UInt128.Zero;
        public bool IsDotNetObject => (this.value & _DotNetObject.value) != UInt128.Zero;
        public bool IsProfileObject => (this.value & _ProfileObject.value) != UInt128.Zero;
        public bool IsProfileExtensionObject => (this.value & _ProfileExtensionObject.value) != UInt128.Zero;
        public bool IsPermissionSetObject => (this.value & _PermissionSetObject.value) != UInt128.Zero;
        public bool IsPermissionSetExtensionObject => (this.value & _PermissionSetExtensionObject.value) != UInt128.Zero;
        public bool IsEntitlementObject => (this.value & _EntitlementObject.value) != UInt128.Zero;
        /// <summary>
        /// Stricter than IsModule: at least one object bit must be set and no bit outside
        /// _AnyObject may be. TableObject and TableObject|PageObject pass. TableObject|Procedure
        /// fails because Procedure lies outside, and a zero value fails the first check.
        /// </summary>
        public bool IsObject => (this.value & _AnyObject.value) != UInt128.Zero && (this.value & ~_AnyObject.value) == UInt128.Zero;
        public bool IsNamespaceDeclaration => (this.value & _NamespaceDeclaration.value) != UInt128.Zero;
        public bool IsUsingDirective => (this.value & _UsingDirective.value) != UInt128.Zero;
        public bool IsImplementsInterface => (this.value & _ImplementsInterface.value) != UInt128.Zero;
        public bool IsExtendsObject => (this.value & _ExtendsObject.value) != UInt128.Zero;
        public bool IsCustomizesObject => (this.value & _CustomizesObject.value) != UInt128.Zero;
        public bool IsInterfaceImplementation => (this.value & _InterfaceImplementation.value) != UInt128.Zero;
        public bool IsInterfaceExtendedBy => (this.value & _InterfaceExtendedBy.value) != UInt128.Zero;
        /// <summary>
        /// IsCustomization reads ObjectCustomization and IsExtensionObject reads ObjectExtension.
        /// Neither of those is an object bit, so a PageExtensionObject value is not
        /// IsExtensionObject.
        /// </summary>
        public bool IsCustomization => (this.value & _ObjectCustomization.value) != UInt128.Zero;
        public bool IsExtensionObject => (this.value & _ObjectExtension.value) != UInt128.Zero;
        /// <summary>
        /// IsKey reads TableKey.
        /// </summary>
        public bool IsKey => (this.value & _TableKey.value) != UInt128.Zero;
        /// <summary>
        /// IsField reads TableField only. SystemField and PageField have bits of their own, so a
        /// page field or a system field is not IsField, and the IsPrimarily field tests below are
        /// false for them.
        /// </summary>
        public bool IsField => (this.value & _TableField.value) != UInt128.Zero;
        public bool IsSystemField => (this.value & _SystemField.value) != UInt128.Zero;
        public bool IsFieldModification => (this.value & _TableFieldModification.value) != UInt128.Zero;
        public bool IsFieldGroup => (this.value & _TableFieldGroup.value) != UInt128.Zero;
        public bool IsFieldGroupModification => (this.value & _TableFieldGroupModification.value) != UInt128.Zero;
        public bool IsTrigger => (this.value & _Trigger.value) != UInt128.Zero;
        public bool IsTriggerEvent => (this.value & _TriggerEvent.value) != UInt128.Zero;
        public bool IsEventPublisher => (this.value & _EventPublisher.value) != UInt128.Zero;
        public bool IsEventSubscriber => (this.value & _EventSubscriber.value) != UInt128.Zero;
        public bool IsEnumValue => (this.value & _EnumValue.value) != UInt128.Zero;
        public bool IsOptionValue => (this.value & _OptionValue.value) != UInt128.Zero;
        public bool IsDotNetAssembly => (this.value & _DotNetAssembly.value) != UInt128.Zero;
        public bool IsDotNetType => (this.value & _DotNetType.value) != UInt128.Zero;
        public bool IsRequestPage => (this.value & _RequestPage.value) != UInt128.Zero;
        public bool IsPageControlGroup => (this.value & _PageControlGroup.value) != UInt128.Zero;
        public bool IsPageControlArea => (this.value & _PageControlArea.value) != UInt128.Zero;
        public bool IsPageLabel => (this.value & _PageLabel.value) != UInt128.Zero;
        public bool IsPagePart => (this.value & _PagePart.value) != UInt128.Zero;
        public bool IsPageField => (this.value & _PageField.value) != UInt128.Zero;
        public bool IsPageChartPart => (this.value & _PageChartPart.value) != UInt128.Zero;
        public bool IsPageSystemPart => (this.value & _PageSystemPart.value) != UInt128.Zero;
        public bool IsPageControlChange => (this.value & _PageControlChange.value) != UInt128.Zero;
        public bool IsPageUserControl => (this.value & _PageUserControl.value) != UInt128.Zero;
        public bool IsPageControlDeclaration => (this.value & _PageControlDeclaration.value) != UInt128.Zero;
        public bool IsPageActionArea => (this.value & _PageActionArea.value) != UInt128.Zero;
        public bool IsPageActionGroup => (this.value & _PageActionGroup.value) != UInt128.Zero;
        public bool IsPageAction => (this.value & _PageAction.value) != UInt128.Zero;
        public bool IsPageActionRef => (this.value & _PageActionRef.value) != UInt128.Zero;
        public bool IsPageCustomAction => (this.value & _PageCustomAction.value) != UInt128.Zero;
        public bool IsPageSystemAction => (this.value & _PageSystemAction.value) != UInt128.Zero;
        public bool IsPageFileUploadAction => (this.value & _PageFileUploadAction.value) != UInt128.Zero;
        public bool IsPageActionSeparator => (this.value & _PageActionSeparator.value) != UInt128.Zero;
        public bool IsPageActionChange => (this.value & _PageActionChange.value) != UInt128.Zero;
        public bool IsPageActionDeclaration => (this.value & _PageActionDeclaration.value) != UInt128.Zero;
        public bool IsReportDataItem => (this.value & _ReportDataItem.value) != UInt128.Zero;
        public bool IsReportColumn => (this.value & _ReportColumn.value) != UInt128.Zero;
        public bool IsReportLayout => (this.value & _ReportLayout.value) != UInt128.Zero;
        public bool IsReportLabel => (this.value & _ReportLabel.value) != UInt128.Zero;
        public bool IsReportDataItemChange => (this.value & _ReportDataItemChange.value) != UInt128.Zero;
        public bool IsReportExtensionRequestPage => (this.value & _ReportExtensionRequestPage.value) != UInt128.Zero;
        public bool IsQueryDataItem => (this.value & _QueryDataItem.value) != UInt128.Zero;
        public bool IsQueryColumn => (this.value & _QueryColumn.value) != UInt128.Zero;
        public bool IsQueryFilter => (this.value & _QueryFilter.value) != UInt128.Zero;
        public bool IsXmlPortNode => (this.value & _XmlPortNode.value) != UInt128.Zero;
        public bool IsXmlPortTableElement => (this.value & _XmlPortTableElement.value) != UInt128.Zero;
        public bool IsXmlPortFieldAttribute => (this.value & _XmlPortFieldAttribute.value) != UInt128.Zero;
        public bool IsXmlPortTextAttribute => (this.value & _XmlPortTextAttribute.value) != UInt128.Zero;
        public bool IsXmlPortFieldElement => (this.value & _XmlPortFieldElement.value) != UInt128.Zero;
        public bool IsXmlPortTextElement => (this.value & _XmlPortTextElement.value) != UInt128.Zero;
        public bool IsTextConstant => (this.value & _TextConstant.value) != UInt128.Zero;
        /// <summary>
        /// A value counts as a data item for a report data item, a query data item or an xmlport
        /// node. XmlPortTableElement and the other xmlport element kinds are not included.
        /// </summary>
        public bool IsDataItem => IsReportDataItem || IsQueryDataItem || IsXmlPortNode;
        public bool IsVariable => (this.value & _Variable.value) != UInt128.Zero;
        public bool IsUsedGlobalVariable => (this.value & _UsedGlobalVariable.value) != UInt128.Zero;
        public bool IsProcedure => (this.value & _Procedure.value) != UInt128.Zero;
        public bool IsParameter => (this.value & _Parameter.value) != UInt128.Zero;
        public bool IsEvent => (this.value & _Event.value) != UInt128.Zero;
        public bool IsAnnotation => (this.value & _Annotation.value) != UInt128.Zero;
        public bool IsProperty => (this.value & _Property.value) != UInt128.Zero;
        /// <summary>
        /// IsView reads PageView and IsViewChange reads PageViewChange. The analysis-view kinds use
        /// separate bits and their own tests.
        /// </summary>
        public bool IsView => (this.value & _PageView.value) != UInt128.Zero;
        public bool IsViewChange => (this.value & _PageViewChange.value) != UInt128.Zero;
        public bool IsAnalysisView => (this.value & _AnalysisView.value) != UInt128.Zero;
        public bool IsAnalysisViewChange => (this.value & _AnalysisViewChange.value) != UInt128.Zero;

        /// <summary>
        /// True for any of nine kinds: field and field-group modifications, control changes,
        /// AddControls, action changes, view and analysis-view changes, report data item changes
        /// and report extension request pages. Other add, modify and move kinds, such as
        /// AddActions, MoveControls or ModifyControl, are not in the list and give false.
        /// </summary>
        public bool IsExtensionDeclaration => IsFieldModification
                                                   || IsFieldGroupModification
                                                   || IsPageControlChange
                                                   || (this.value & _AddControls.value) != UInt128.Zero
                                                   || IsPageActionChange
                                                   || IsViewChange
                                                   || IsAnalysisViewChange
                                                   || IsReportDataItemChange
                                                   || IsReportExtensionRequestPage;

        /// <summary>
        /// A value counts as a column for either a report column or a query column.
        /// </summary>
        public bool IsColumn => IsReportColumn || IsQueryColumn;
        
        /// <summary>
        /// Combines the kind with separately held OutlineNodeAttrs. True only for a table field
        /// carrying none of Disabled, ObsoletePending or ObsoleteRemoved. A table field with no
        /// attributes is enabled, and one with ObsoletePending is not.
        /// </summary>
        public bool IsPrimarilyEnabledField(OutlineNodeAttrs attrs) => IsField && !attrs.HasFlag(OutlineNodeAttrs.Disabled) && !attrs.HasFlag(OutlineNodeAttrs.ObsoletePending) && !attrs.HasFlag(OutlineNodeAttrs.ObsoleteRemoved);
        
        /// <summary>
        /// Disabled takes precedence over the obsolete flags. A table field with
        /// Disabled|ObsoletePending is primarily disabled, and the two obsolete tests below return
        /// false for it.
        /// </summary>
        public bool IsPrimarilyDisabledField(OutlineNodeAttrs attrs) => IsField && attrs.HasFlag(OutlineNodeAttrs.Disabled);
        
        /// <summary>
        /// True for ObsoletePending without Disabled. Nothing excludes ObsoleteRemoved, so a field
        /// carrying both obsolete flags and no Disabled is pending here and removed in the next
        /// test.
        /// </summary>
        public bool IsPrimarilyObsoletePendingField(OutlineNodeAttrs attrs) => IsField && attrs.HasFlag(OutlineNodeAttrs.ObsoletePending) && !attrs.HasFlag(OutlineNodeAttrs.Disabled);
        
        /// <summary>
        /// True for ObsoleteRemoved without Disabled. Together with the tests above, every table
        /// field falls into at least one of the four groups.
        /// </summary>
        public bool IsPrimarilyObsoleteRemovedField(OutlineNodeAttrs attrs) => IsField && attrs.HasFlag(OutlineNodeAttrs.ObsoleteRemoved) && !attrs.HasFlag(OutlineNodeAttrs.Disabled);

        /// <summary>
        /// Collapses any value carrying the PageControlDeclaration bit to exactly that bit, and
        /// then does the same for PageActionDeclaration. Everything else maps to itself.
        /// PageField|PageControlDeclaration therefore becomes PageControlDeclaration, and a value
        /// with both declaration bits takes the control one, because that bit is checked first.
        /// </summary>
        public OutlineNodeKind CollectionType
            => this.IsPageControlDeclaration
                    ? _PageControlDeclaration
                    : this.IsPageActionDeclaration
                          ? _PageActionDeclaration
                          : this;

        /// <summary>
        /// Maps a page group kind to one of five bits, testing Cue, Fixed, Grid and Group in that
        /// order. Any kind matching none of these four becomes Repeater.
        /// </summary>
        public static OutlineNodeKind OfPageGroupKind(Vallavan.Syntax.PageGroupKind kind)
            => kind.IsCue ? _CueGroup
                  : kind.IsFixed ? _Fixed
                        : kind.IsGrid ? _Grid
                              : kind.IsGroup ? _Group
                                            : _Repeater;

        /// <summary>
        /// Ignores psng and always returns the AddControls bit. The positioning is not part of the
        /// kind, so the "Add Controls" label takes its positioning words from the OutlineNodeAttrs
        /// given to ToPrettyStringWithAttrs.
        /// </summary>
        public static OutlineNodeKind AddControlsTo(Vallavan.Syntax.Positioning psng) => _AddControls;
        
        /// <summary>
        /// The move, action, view and analysis-view helpers follow the same pattern: psng is
        /// unused, and each returns one fixed bit.
        /// </summary>
        public static OutlineNodeKind MoveControlsTo(Vallavan.Syntax.Positioning psng) => _MoveControls;
        
        public static OutlineNodeKind AddActionsTo(Vallavan.Syntax.Positioning psng) => _AddActions;
        
        public static OutlineNodeKind MoveActionsTo(Vallavan.Syntax.Positioning psng) => _MoveActions;
        
        public static OutlineNodeKind AddViewsTo(Vallavan.Syntax.Positioning psng) => _AddViews;
        
        public static OutlineNodeKind MoveViewsTo(Vallavan.Syntax.Positioning psng) => _MoveViews;
        
        public static OutlineNodeKind AddAnalysisViewsTo(Vallavan.Syntax.Positioning psng) => _AddAnalysisViews;
        
        public static OutlineNodeKind MoveAnalysisViewsTo(Vallavan.Syntax.Positioning psng) => _MoveAnalysisViews;
        
        /// <summary>
        /// Returns the ReportAddDataItems bit. As with the other helpers, psng has no effect on the
        /// result.
        /// </summary>
        public static OutlineNodeKind AddDataItemsTo(Vallavan.Syntax.Positioning psng) => _ReportAddDataItems;

        /// <summary>
        /// An iterator that yields single-bit kinds lazily and starts again from the top on every
        /// enumeration. Kinds it never yields, among them None, All, CompilationUnit, Generic,
        /// NamespaceDeclaration, UsingDirective, Object, EnumObject and DotNetType, have no place
        /// in it.
        /// </summary>
        public static IEnumerable<OutlineNodeKind> DeclarationOrder {
            get {
                // The order runs from page control changes and page groups through controls,
                // actions, views, analysis views, and report, query and xmlport members.
                // Declarations, member kinds such as fields and procedures, and relationship kinds
                // come next, and the object kinds close the sequence.
                yield return _AddControls;
                yield return _ModifyControl;
                yield return _MoveControls;
                yield return _CueGroup;
                yield return _Fixed;
                yield return _Grid;
                yield return _Group;
                yield return _Repeater;
                yield return _PageControlGroup;
                yield return _PageControlArea;
                yield return _PageLabel;
                yield return _PageField;
                yield return _PageChartPart;
                yield return _PageSystemPart;
                yield return _PagePart;
                yield return _PageUserControl;
                yield return _PageControlChange;
                yield return _PageActionArea;
                yield return _PageActionGroup;
                yield return _PageAction;
                yield return _PageActionRef;
                yield return _PageCustomAction;
                yield return _PageSystemAction;
                yield return _PageFileUploadAction;
                yield return _PageActionSeparator;
                yield return _AddActions;
                yield return _ModifyAction;
                yield return _MoveActions;
                yield return _PageActionChange;
                yield return _AddViews;
                yield return _ModifyView;
                yield return _MoveViews;
                yield return _PageView;
                yield return _PageViewChange;
                yield return _AddAnalysisViews;
                yield return _ModifyAnalysisView;
                yield return _MoveAnalysisViews;
                yield return _AnalysisView;
                yield return _AnalysisViewChange;
                yield return _ReportDataItem;
                yield return _ReportColumn;
                yield return _ReportLayout;
                yield return _ReportLabel;
                yield return _ReportSection;
                yield return _ReportSectionControl;
                yield return _ReportModifyDataItem;
                yield return _ReportDataItemChange;
                yield return _ReportAddColumns;
                yield return _ReportAddDataItems;
                yield return _QueryDataItem;
                yield return _QueryColumn;
                yield return _QueryFilter;
                yield return _XmlPortNode;
                yield return _XmlPortTableElement;
                yield return _XmlPortFieldAttribute;
                yield return _XmlPortTextAttribute;
                yield return _XmlPortFieldElement;
                yield return _XmlPortTextElement;
                yield return _PageControlDeclaration;
                yield return _PageActionDeclaration;
                yield return _RequestPage;
                yield return _ReportExtensionRequestPage;
                yield return _Parameter;
                yield return _Property;
                yield return _TableRelation;
                yield return _Variable;
                yield return _QueryFilter;
                yield return _Trigger;
                yield return _Event;
                yield return _TriggerEvent;
                yield return _TableKey;
                yield return _EnumValue;
                yield return _OptionValue;
                yield return _TableField;
                yield return _SystemField;
                yield return _TableFieldModification;
                yield return _TableFieldGroup;
                yield return _TableFieldGroupModification;
                yield return _Annotation;
                yield return _ObjectExtension;
                yield return _ObjectCustomization;
                yield return _InterfaceExtendedBy;
                yield return _InterfaceImplementation;
                yield return _ImplementsInterface;
                yield return _ExtendsObject;
                yield return _CustomizesObject;
                yield return _Procedure;
                yield return _EventPublisher;
                yield return _EventSubscriber;
                yield return _Type;
                yield return _UsedGlobalVariable;
                yield return _TextConstant;
                yield return _Enum;
                yield return _EnumExtension;
                // The object kinds come last, starting with TableObject and ending with
                // EntitlementObject.
                yield return _TableObject;
                yield return _TableExtensionObject;
                yield return _PageObject;
                yield return _PageExtensionObject;
                yield return _PageCustomizationObject;
                yield return _CodeunitObject;
                yield return _InterfaceObject;
                yield return _ReportObject;
                yield return _ReportExtensionObject;
                yield return _QueryObject;
                yield return _XmlPortObject;
                yield return _ControlAddInObject;
                yield return _DotNetObject;
                yield return _ProfileObject;
                yield return _ProfileExtensionObject;
                yield return _PermissionSetObject;
                yield return _PermissionSetExtensionObject;
                yield return _EntitlementObject;
            }
        }

        /// <summary>
        /// The options are F# optional parameters. A null (None) option becomes false through
        /// DefaultArg, and attrs is always OutlineNodeAttrs.None. k.ToPrettyString() therefore
        /// gives the singular label with spaces removed, for example "TableRelation" for
        /// TableRelation.
        /// </summary>
        public string ToPrettyString(FSharpOption<bool> spaced = null, FSharpOption<bool> pluralized = null)
            => ToPrettyStringWithAttrs(this, OutlineNodeAttrs.None, Operators.DefaultArg(spaced, false), Operators.DefaultArg(pluralized, false));
        
        /// <summary>
        /// The tests run in order and the first match wins, so a value with several bits takes the
        /// label of the earliest matching test. The "Module" label is only chosen when every
        /// object bit of Module is set, so a single object kind takes its own label below it.
        /// </summary>
        public static string ToPrettyStringWithAttrs(OutlineNodeKind kind, OutlineNodeAttrs attrs, bool spaced, bool pluralized) {
            // Each branch sets fullname exactly once. Most labels add "s" when pluralized is set.
            // Property and DotNet Assembly have irregular plurals, and several labels never
            // change: Namespace, Implements, Extends, Customizes, Extended by, DotNet, the two
            // Request Page labels, the four single Modify labels and Add Columns.
            string fullname;

            // Namespace, using and relationship kinds are tested before the object kinds, so
            // TableObject|ObjectExtension gets "Extension". Later on, UsedGlobalVariable comes
            // before Variable, and EventPublisher and EventSubscriber come before Event.
            // Procedures take Procedure, Local, Protected or Internal from the first scope flag
            // found, checked in that order. Add and move kinds append PositioningText(attrs)
            // whether or not pluralized is set. Several kinds share a label, such as Field, Label
            // and Data Item. When no test passes, the marker string at the end is returned.
            if (kind.IsNamespaceDeclaration) fullname = "Namespace";
            else if (kind.IsUsingDirective) fullname = $"Using{(pluralized ? "s" : "")}";
            
            else if (kind.IsExtensionObject) fullname = $"Extension{(pluralized ? "s" : "")}";
            else if (kind.IsCustomization) fullname = $"Customization{(pluralized ? "s" : "")}";
            else if (kind.IsImplementsInterface) fullname = $"Implements";
            else if (kind.IsExtendsObject) fullname = $"Extends";
            else if (kind.IsCustomizesObject) fullname = $"Customizes";
            else if (kind.IsInterfaceImplementation) fullname = $"Implementation{(pluralized ? "s" : "")}";
            else if (kind.IsInterfaceExtendedBy) fullname = $"Extended by";

            else if (kind.HasFlag(_Module)) fullname = $"Module{(pluralized ? "s" : "")}";
            else if (kind.IsTableObject) fullname = $"Table{(pluralized ? "s" : "")}";
            else if (kind.IsTableExtensionObject) fullname = $"TableExtension{(pluralized ? "s" : "")}";
            else if (kind.IsPageObject) fullname = $"Page{(pluralized ? "s" : "")}";
            else if (kind.IsPageExtensionObject) fullname = $"PageExtension{(pluralized ? "s" : "")}";
            else if (kind.IsPageCustomizationObject) fullname = $"PageCustomization{(pluralized ? "s" : "")}";
            else if (kind.IsEnumObject) fullname = $"Enum{(pluralized ? "s" : "")}";
            else if (kind.IsEnumExtensionObject) fullname = $"EnumExtension{(pluralized ? "s" : "")}";
            else if (kind.IsCodeunitObject) fullname = $"Codeunit{(pluralized ? "s" : "")}";
            else if (kind.IsInterfaceObject) fullname = $"Interface{(pluralized ? "s" : "")}";
            else if (kind.IsQueryObject) fullname = $"Query{(pluralized ? "s" : "")}";
            else if (kind.IsReportObject) fullname = $"Report{(pluralized ? "s" : "")}";
            else if (kind.IsReportExtensionObject) fullname = $"ReportExtension{(pluralized ? "s" : "")}";
            else if (kind.IsXmlPortObject) fullname = $"XmlPort{(pluralized ? "s" : "")}";
            else if (kind.IsControlAddInObject) fullname = $"ControlAddIn{(pluralized ? "s" : "")}";
            else if (kind.IsDotNetObject) fullname = $"DotNet";
            else if (kind.IsProfileObject) fullname = $"Profile{(pluralized ? "s" : "")}";
            else if (kind.IsProfileExtensionObject) fullname = $"ProfileExtension{(pluralized ? "s" : "")}";
            else if (kind.IsPermissionSetObject) fullname = $"PermissionSet{(pluralized ? "s" : "")}";
            else if (kind.IsPermissionSetExtensionObject) fullname = $"PermissionSetExtension{(pluralized ? "s" : "")}";
            else if (kind.IsEntitlementObject) fullname = $"Entitlement{(pluralized ? "s" : "")}";
            else if (kind.IsCompilationUnit) fullname = $"Compilation Unit{(pluralized ? "s" : "")}";

            else if (kind.IsRequestPage) fullname = $"Request Page";
            else if (kind.IsReportExtensionRequestPage) fullname = $"Request Page Extension";
            else if (kind.IsTextConstant) fullname = $"Text Constant{(pluralized ? "s" : "")}";
            else if (kind.IsField) fullname = $"Field{(pluralized ? "s" : "")}";
            else if (kind.IsSystemField) fullname = $"System Field{(pluralized ? "s" : "")}";
            else if (kind.IsFieldModification) fullname = $"Field Modification{(pluralized ? "s" : "")}";
            else if (kind.IsFieldGroup) fullname = $"Field Group{(pluralized ? "s" : "")}";
            else if (kind.IsFieldGroupModification) fullname = $"Field Group Modification{(pluralized ? "s" : "")}";
            else if (kind.IsKey) fullname = $"Key{(pluralized ? "s" : "")}";
            else if (kind.IsProcedure) fullname =
                                              attrs.HasFlag(OutlineNodeAttrs.ScopeGlobal) ? $"Procedure{(pluralized ? "s" : "")}"
                                              : attrs.HasFlag(OutlineNodeAttrs.ScopeLocal) ? $"Local Procedure{(pluralized ? "s" : "")}"
                                              : attrs.HasFlag(OutlineNodeAttrs.ScopeProtected) ? $"Protected Procedure{(pluralized ? "s" : "")}"
                                              : attrs.HasFlag(OutlineNodeAttrs.ScopeInternal) ? $"Internal Procedure{(pluralized ? "s" : "")}"
                                              : $"Procedure{(pluralized ? "s" : "")}";
            else if (kind.IsParameter) fullname = $"Parameter{(pluralized ? "s" : "")}";
            else if (kind.IsAnnotation) fullname = $"Annotation{(pluralized ? "s" : "")}";
            else if (kind.IsProperty) fullname = pluralized ? "Properties" : "Property";
            else if (kind.HasFlag(_TableRelation)) fullname = $"Table Relation{(pluralized ? "s" : "")}";
            
            else if (kind.IsEnumValue) fullname = $"Enum Value{(pluralized ? "s" : "")}";
            else if (kind.IsOptionValue) fullname = $"Option Value{(pluralized ? "s" : "")}";
            else if (kind.IsDotNetAssembly) fullname = pluralized ? "DotNet Assemblies" : "DotNet Assembly";
            else if (kind.IsDotNetType) fullname = $"DotNet Type{(pluralized ? "s" : "")}";
            else if (kind.IsPageControlArea) fullname = $"Control Area{(pluralized ? "s" : "")}";
            else if (kind.IsPageControlGroup) fullname = $"Control Group{(pluralized ? "s" : "")}";
            else if (kind.IsCueGroup) fullname = $"Cue Group{(pluralized ? "s" : "")}";
            else if (kind.IsFixed) fullname = $"Fixed{(pluralized ? "s" : "")}";
            else if (kind.IsGrid) fullname = $"Grid{(pluralized ? "s" : "")}";
            else if (kind.IsGroup) fullname = $"Group{(pluralized ? "s" : "")}";
            else if (kind.IsRepeater) fullname = $"Repeater{(pluralized ? "s" : "")}";
            else if (kind.IsPageLabel) fullname = $"Label{(pluralized ? "s" : "")}";
            else if (kind.IsPageField) fullname = $"Field{(pluralized ? "s" : "")}";
            else if (kind.IsPageChartPart) fullname = $"Chart Part{(pluralized ? "s" : "")}";
            else if (kind.IsPageSystemPart) fullname = $"System Part{(pluralized ? "s" : "")}";
            else if (kind.IsPagePart) fullname = $"Page Part{(pluralized ? "s" : "")}";
            else if (kind.IsPageUserControl) fullname = $"User Control{(pluralized ? "s" : "")}";
            else if (kind.IsPageActionArea) fullname = $"Action Area{(pluralized ? "s" : "")}";
            else if (kind.IsPageActionGroup) fullname = $"Action Group{(pluralized ? "s" : "")}";
            else if (kind.IsPageAction) fullname = $"Action{(pluralized ? "s" : "")}";
            else if (kind.IsPageActionRef) fullname = $"Action Reference{(pluralized ? "s" : "")}";
            else if (kind.IsPageCustomAction) fullname = $"Custom Action{(pluralized ? "s" : "")}";
            else if (kind.IsPageSystemAction) fullname = $"System Action{(pluralized ? "s" : "")}";
            else if (kind.IsPageFileUploadAction) fullname = $"File Upload Action{(pluralized ? "s" : "")}";
            else if (kind.IsPageActionSeparator) fullname = $"Action Separator{(pluralized ? "s" : "")}";
            else if (kind.IsPageControlChange) fullname = $"Control Change{(pluralized ? "s" : "")}";
            else if (kind.IsAddControls) fullname = $"Add Controls {OutlineNodeAttrsModule.PositioningText(attrs)}";
            else if (kind.IsModifyControl) fullname = $"Modify Control";
            else if (kind.IsMoveControls) fullname = $"Move Controls {OutlineNodeAttrsModule.PositioningText(attrs)}";
            else if (kind.IsPageActionChange) fullname = $"Action Change{(pluralized ? "s" : "")}";
            else if (kind.IsAddActions) fullname = $"Add Actions {OutlineNodeAttrsModule.PositioningText(attrs)}";
            else if (kind.IsModifyAction) fullname = $"Modify Action";
            else if (kind.IsMoveActions) fullname = $"Move Actions {OutlineNodeAttrsModule.PositioningText(attrs)}";
            else if (kind.IsView) fullname = $"View{(pluralized ? "s" : "")}";
            else if (kind.IsViewChange) fullname = $"View Change{(pluralized ? "s" : "")}";
            else if (kind.IsAddViews) fullname = $"Add Views {OutlineNodeAttrsModule.PositioningText(attrs)}";
            else if (kind.IsModifyView) fullname = $"Modify View";
            else if (kind.IsMoveViews) fullname = $"Move Views {OutlineNodeAttrsModule.PositioningText(attrs)}";
            else if (kind.IsAnalysisView) fullname = $"Analysis View{(pluralized ? "s" : "")}";
            else if (kind.IsAnalysisViewChange) fullname = $"Analysis View Change{(pluralized ? "s" : "")}";
            else if (kind.IsAddAnalysisViews) fullname = $"Add Analysis Views {OutlineNodeAttrsModule.PositioningText(attrs)}";
            else if (kind.IsModifyAnalysisView) fullname = $"Modify Analysis View";
            else if (kind.IsMoveAnalysisViews) fullname = $"Move Analysis Views {OutlineNodeAttrsModule.PositioningText(attrs)}";
            else if (kind.IsReportDataItem) fullname = $"Data Item{(pluralized ? "s" : "")}";
            else if (kind.IsReportColumn) fullname = $"Column{(pluralized ? "s" : "")}";
            else if (kind.IsReportLayout) fullname = $"Layout{(pluralized ? "s" : "")}";
            else if (kind.IsReportLabel) fullname = $"Label{(pluralized ? "s" : "")}";
            else if (kind.IsReportSection) fullname = $"Section{(pluralized ? "s" : "")}";
            else if (kind.IsReportSectionControl) fullname = $"Section Control{(pluralized ? "s" : "")}";
            else if (kind.IsReportModifyDataItem) fullname = $"Modify Data Item{(pluralized ? "s" : "")}";
            else if (kind.IsReportDataItemChange) fullname = $"Data Item Change{(pluralized ? "s" : "")}";
            else if (kind.IsReportAddColumns) fullname = $"Add Columns";
            else if (kind.IsReportAddDataItems) fullname = $"Add Data Items {OutlineNodeAttrsModule.PositioningText(attrs)}";
            else if (kind.IsXmlPortNode) fullname = $"Xml Node{(pluralized ? "s" : "")}";
            else if (kind.IsXmlPortTableElement) fullname = $"Table Element{(pluralized ? "s" : "")}";
            else if (kind.IsXmlPortFieldAttribute) fullname = $"Field Attribute{(pluralized ? "s" : "")}";
            else if (kind.IsXmlPortTextAttribute) fullname = $"Text Attribute{(pluralized ? "s" : "")}";
            else if (kind.IsXmlPortFieldElement) fullname = $"Field Element{(pluralized ? "s" : "")}";
            else if (kind.IsXmlPortTextElement) fullname = $"Text Element{(pluralized ? "s" : "")}";
            else if (kind.IsUsedGlobalVariable) fullname = $"Used Global Variable{(pluralized ? "s" : "")}";
            else if (kind.IsVariable) fullname = $"Variable{(pluralized ? "s" : "")}";
            else if (kind.IsTrigger) fullname = $"Trigger{(pluralized ? "s" : "")}";
            else if (kind.IsTriggerEvent) fullname = $"Trigger Event{(pluralized ? "s" : "")}";
            else if (kind.IsEventPublisher) fullname = $"Event Publisher{(pluralized ? "s" : "")}";
            else if (kind.IsEventSubscriber) fullname = $"Event Subscriber{(pluralized ? "s" : "")}";
            else if (kind.IsEvent) fullname = $"Event{(pluralized ? "s" : "")}";
            else if (kind.IsQueryDataItem) fullname = $"Data Item{(pluralized ? "s" : "")}";
            else if (kind.IsQueryColumn) fullname = $"Column{(pluralized ? "s" : "")}";
            else if (kind.IsQueryFilter) fullname = $"Filter{(pluralized ? "s" : "")}";
            else if (kind.IsType) fullname = $"Type{(pluralized ? "s" : "")}";
            else fullname = "?UNRECOGNIZED_NODE_TYPE¿";

            // Only in the plural do the two declaration bits override the label from the chain.
            // PageField|PageControlDeclaration gives "Field" in the singular but "Controls" in the
            // plural. The control bit is checked before the action bit.
            string name = pluralized
                  ? kind.IsPageControlDeclaration ? "Controls"
                    : kind.IsPageActionDeclaration ? "Actions"
                    : fullname
                  : fullname;

            // When spaced is false, every space is removed, including those inside any positioning
            // text. "Local Procedure" becomes "LocalProcedure" and "Extended by" becomes
            // "Extendedby". ToPrettyString always takes this path unless spaced is given as true.
            return spaced ? name
                  : name.Replace(" ", "");
        }

        // Internal methods for flags
        internal bool IsCompilationUnit => (this.value & _CompilationUnit.value) != UInt128.Zero;
        /// <summary>
        /// These internal tests follow the same any-shared-bit rule as the public ones and feed the
        /// label chain in ToPrettyStringWithAttrs. IsAddControls reads the same bit that
        /// IsExtensionDeclaration checks inline.
        /// </summary>
        internal bool IsType => (this.value & _Type.value) != UInt128.Zero;
        internal bool IsReportSection => (this.value & _ReportSection.value) != UInt128.Zero;
        internal bool IsReportSectionControl => (this.value & _ReportSectionControl.value) != UInt128.Zero;
        internal bool IsReportModifyDataItem => (this.value & _ReportModifyDataItem.value) != UInt128.Zero;
        internal bool IsReportAddColumns => (this.value & _ReportAddColumns.value) != UInt128.Zero;
        internal bool IsReportAddDataItems => (this.value & _ReportAddDataItems.value) != UInt128.Zero;
        internal bool IsAddControls => (this.value & _AddControls.value) != UInt128.Zero;
        internal bool IsModifyControl => (this.value & _ModifyControl.value) != UInt128.Zero;
        internal bool IsMoveControls => (this.value & _MoveControls.value) != UInt128.Zero;
        internal bool IsAddActions => (this.value & _AddActions.value) != UInt128.Zero;
        internal bool IsModifyAction => (this.value & _ModifyAction.value) != UInt128.Zero;
        internal bool IsMoveActions => (this.value & _MoveActions.value) != UInt128.Zero;
        internal bool IsAddViews => (this.value & _AddViews.value) != UInt128.Zero;
        internal bool IsModifyView => (this.value & _ModifyView.value) != UInt128.Zero;
        internal bool IsMoveViews => (this.value & _MoveViews.value) != UInt128.Zero;
        internal bool IsAddAnalysisViews => (this.value & _AddAnalysisViews.value) != UInt128.Zero;
        internal bool IsModifyAnalysisView => (this.value & _ModifyAnalysisView.value) != UInt128.Zero;
        internal bool IsMoveAnalysisViews => (this.value & _MoveAnalysisViews.value) != UInt128.Zero;
        /// <summary>
        /// The five page group tests match the five kinds that OfPageGroupKind can return.
        /// </summary>
        internal bool IsCueGroup => (this.value & _CueGroup.value) != UInt128.Zero;
        internal bool IsFixed => (this.value & _Fixed.value) != UInt128.Zero;
        internal bool IsGrid => (this.value & _Grid.value) != UInt128.Zero;
        internal bool IsGroup => (this.value & _Group.value) != UInt128.Zero;
        internal bool IsRepeater => (this.value & _Repeater.value) != UInt128.Zero;

        /// <summary>
        /// Shifts one to the index's position, so index 3 gives 8 and index 0 gives 1. Distinct
        /// indices from 0 through 127 give distinct single bits.
        /// </summary>
        internal static UInt128 bit(OutlineNodeKindIndex i) => UInt128.One << (int)i;

        /// <summary>
        /// ORs one bit for each index in an F# list. An empty list gives zero, and duplicate
        /// indices add nothing beyond the first. For example, indices 0 and 3 give 9.
        /// </summary>
        internal static UInt128 bits(FSharpList<OutlineNodeKindIndex> indices) {
            UInt128 result = UInt128.Zero;
            var inds = indices;
            // In an F# list only the terminating empty node has a null tail. The loop therefore
            // reads the head of every real node and stops at the empty one without reading it.
            while (inds.TailOrNull is not null) {
                result |= bit(inds.HeadOrDefault);
                inds = inds.TailOrNull;
            }
            return result;
        }

        /// <summary>
        /// Equal exactly when the two masks hold the same bits. This agrees with GetHashCode and
        /// with CompareTo returning zero.
        /// </summary>
        public bool Equals(OutlineNodeKind obj) => LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<UInt128>(value, obj.value);

        /// <summary>
        /// A null or any non-OutlineNodeKind object gives false. A boxed kind is compared by its
        /// bits.
        /// </summary>
        public override bool Equals(object obj) => obj switch { OutlineNodeKind kind => Equals(kind), _ => false };

        /// <summary>
        /// An explicit static constructor, even an empty one, makes the runtime run the static
        /// field initialisers when the type is first used, in textual order, and not at an earlier
        /// time of its own choosing.
        /// </summary>
        static OutlineNodeKind() { }
    }
}
