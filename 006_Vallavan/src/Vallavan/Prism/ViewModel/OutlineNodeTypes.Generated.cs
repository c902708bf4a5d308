/*
 * Represents a set of outline node kinds as a readonly value over a 192-bit vector. Each named
 * kind is a single bit, handed out in declaration order by a shared counter, and the group kinds
 * are unions of those bits built by initializers further down. Static getters return the stored
 * flags behind a guard on the init rank field. Values are combined with |, & and ! and tested with
 * Contains, HasFlag and the Is properties, all built on subset tests of the bits. ToPrettyString
 * turns a value into a display label, and equality, hashing and ordering all defer to the bit
 * vector.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism.ViewModel;

[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public readonly struct OutlineNodeTypes : IEquatable<OutlineNodeTypes>, IStructuralEquatable, IComparable<OutlineNodeTypes>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Counter shared by every nextBit call. It starts at 0 and is raised before each use, so the
    /// first flag gets index 1 and bit 0 is never handed out. Once the last single-bit field,
    /// InterfaceImplementation, has been built, it holds 129.
    /// </summary>
    internal static int highestBit = 0;

    /// <summary>
    /// Every getter guard in this type compares this field against a threshold of at most 140. C#
    /// runs static initializers in textual order, so this one runs right after highestBit's. From
    /// then on no guard reached by the initializers below calls FailStaticInit.
    /// </summary>
    internal static int initRank = 141;

    /// <summary>
    /// The empty set: default leaves every part of the bit vector zero. That is why Contains(None)
    /// and HasFlag(None) are true for any value.
    /// </summary>
    internal static OutlineNodeTypes _None = default;

    /// <summary>
    /// First single-bit flag, index 1. Each later nextBit field takes the next index in textual
    /// order. Inserting, deleting or moving one of these lines therefore shifts the index of every
    /// flag after it, which changes their bits, their equality with stored values and their sort
    /// order.
    /// </summary>
    internal static OutlineNodeTypes _TableObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _TableExtensionObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageObject = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 4. The twenty object kinds from here to EntitlementObject take indices 1 to 20 without
    /// a gap.
    /// </summary>
    internal static OutlineNodeTypes _PageExtensionObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageCustomizationObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _EnumObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _EnumExtensionObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _CodeunitObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _InterfaceObject = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 10. Like every object kind, it is in AnyObject, Object and Abstract, so Concrete
    /// strips it from a value.
    /// </summary>
    internal static OutlineNodeTypes _QueryObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportExtensionObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _XmlPortObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ControlAddInObject = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 15. ToPrettyString labels this kind DotNet with no suffix call, so the label stays the
    /// same even when pluralized output is asked for.
    /// </summary>
    internal static OutlineNodeTypes _DotNetObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ProfileObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ProfileExtensionObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PermissionSetObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PermissionSetExtensionObject = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 20, the last of the twenty object kinds that AnyObject gathers.
    /// </summary>
    internal static OutlineNodeTypes _EntitlementObject = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Union of the twenty object kinds declared above, read through their getters. It must stay
    /// below all of them: a getter read before its field's initializer has run returns the zero
    /// default, and the union would quietly lack that bit. Type and Module are not in this set,
    /// unlike in the Object union below.
    /// </summary>
    internal static OutlineNodeTypes _AnyObject = 
        OutlineNodeTypes.TableObject |
        OutlineNodeTypes.TableExtensionObject | 
        OutlineNodeTypes.PageObject |
        OutlineNodeTypes.PageExtensionObject | 
        OutlineNodeTypes.PageCustomizationObject | 
        OutlineNodeTypes.EnumObject |
        OutlineNodeTypes.EnumExtensionObject |
        OutlineNodeTypes.CodeunitObject |
        OutlineNodeTypes.InterfaceObject |       
        OutlineNodeTypes.QueryObject |
        OutlineNodeTypes.ReportObject | 
        OutlineNodeTypes.ReportExtensionObject | 
        OutlineNodeTypes.XmlPortObject |
        OutlineNodeTypes.ControlAddInObject |
        OutlineNodeTypes.DotNetObject |
        OutlineNodeTypes.ProfileObject |
        OutlineNodeTypes.ProfileExtensionObject |
        OutlineNodeTypes.PermissionSetObject |
        OutlineNodeTypes.PermissionSetExtensionObject |
        OutlineNodeTypes.EntitlementObject;

    /// <summary>
    /// Index 21. Numbering resumes right after the union above, because a union does not call
    /// nextBit. Type is in Object but not in Abstract, so Concrete keeps it.
    /// </summary>
    internal static OutlineNodeTypes _Type = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Indices 22 to 25 are the four procedure scopes. OfProcedureScope returns exactly one of
    /// them, and ToPrettyString reads them in a nested switch under the Procedure arm.
    /// </summary>
    internal static OutlineNodeTypes _ScopeGlobal = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 23. OfProcedureScope returns it for tag 0 and for any tag it does not list.
    /// </summary>
    internal static OutlineNodeTypes _ScopeLocal = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ScopeProtected = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ScopeInternal = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Indices 26 to 29 are the four positioning flags. The To factory methods OR one of them into
    /// an add or move kind, and PositioningText reads them back.
    /// </summary>
    internal static OutlineNodeTypes _PositioningBefore = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PositioningAfter = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PositioningFirst = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PositioningLast = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 30. Unlike ReportExtensionRequestPage, this flag is in neither ExtensionConstruct nor
    /// the set tested by IsExtensionDeclaration.
    /// </summary>
    internal static OutlineNodeTypes _RequestPage = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _TextConstant = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 32, a bit separate from EnumObject (index 6). IsEnumObject and the Enum label arm of
    /// ToPrettyString test the object bit, not this one.
    /// </summary>
    internal static OutlineNodeTypes _Enum = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 33, separate from EnumExtensionObject (index 7) in the same way that Enum is separate
    /// from EnumObject.
    /// </summary>
    internal static OutlineNodeTypes _EnumExtension = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _EnumValue = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _OptionValue = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 36. Its plural label is spelled out in ToPrettyString as DotNet Assemblies rather than
    /// built with the suffix helper.
    /// </summary>
    internal static OutlineNodeTypes _DotNetAssembly = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _DotNetType = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 38. IsField and all four IsPrimarily properties key on this bit alone.
    /// </summary>
    internal static OutlineNodeTypes _TableField = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 39. This is a separate bit from TableField, so a value carrying only SystemField
    /// answers false to IsField.
    /// </summary>
    internal static OutlineNodeTypes _SystemField = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 40. It belongs both to the ExtensionConstruct union and to the set
    /// IsExtensionDeclaration tests.
    /// </summary>
    internal static OutlineNodeTypes _TableFieldModification = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _TableFieldGroup = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _TableFieldGroupModification = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _TableKey = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 44. ToPrettyString labels it through the nested scope switch, trying global, local,
    /// protected and internal in that order.
    /// </summary>
    internal static OutlineNodeTypes _Procedure = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _EventPublisher = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _EventSubscriber = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 47. Module is in Abstract, so Concrete strips it. ToPrettyString therefore tests it
    /// with HasFlag on the whole value rather than on the switch value.
    /// </summary>
    internal static OutlineNodeTypes _Module = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _CompilationUnit = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageView = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageViewChange = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _AddViews = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 52. Like the other single modify kinds, its label has no plural suffix and no
    /// placement word.
    /// </summary>
    internal static OutlineNodeTypes _ModifyView = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _MoveViews = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _AnalysisView = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _AnalysisViewChange = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _AddAnalysisViews = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ModifyAnalysisView = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _MoveAnalysisViews = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _Parameter = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 60. Its plural is spelled out as Properties in ToPrettyString instead of using the
    /// suffix helper.
    /// </summary>
    internal static OutlineNodeTypes _Property = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _TableRelation = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _Annotation = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 63, the first of the eight page control declaration bits gathered into
    /// PageControlDeclaration further down.
    /// </summary>
    internal static OutlineNodeTypes _PageControlGroup = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Indices 64 to 68 are CueGroup, Fixed, Grid, Group and Repeater, the values OfPageGroupKind
    /// can return. None of them is in PageControlDeclaration. A value holding only one of these
    /// bits is therefore not IsPageControlDeclaration and gets no Controls override when
    /// pluralized.
    /// </summary>
    internal static OutlineNodeTypes _CueGroup = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _Fixed = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _Grid = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _Group = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _Repeater = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 69. ToPrettyString tests this arm before PageControlGroup, so a value with both bits
    /// reads as Control Area.
    /// </summary>
    internal static OutlineNodeTypes _PageControlArea = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageLabel = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PagePart = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageField = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageChartPart = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageSystemPart = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageUserControl = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 76, the control change kind. It is in ExtensionConstruct and is tested by
    /// IsExtensionDeclaration and IsPageControlChange.
    /// </summary>
    internal static OutlineNodeTypes _PageControlChange = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 77. Of the add and move kinds, this is the only one counted by IsExtensionDeclaration,
    /// and none of them is in the ExtensionConstruct union.
    /// </summary>
    internal static OutlineNodeTypes _AddControls = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ModifyControl = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _MoveControls = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 80, the first of the eight page action declaration bits gathered into
    /// PageActionDeclaration.
    /// </summary>
    internal static OutlineNodeTypes _PageActionArea = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageActionGroup = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageAction = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageActionRef = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageCustomAction = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageSystemAction = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageFileUploadAction = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageActionSeparator = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _PageActionChange = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _AddActions = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ModifyAction = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _MoveActions = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 92. IsDataItem counts it together with QueryDataItem and XmlPortNode, and both data
    /// item kinds print as Data Item.
    /// </summary>
    internal static OutlineNodeTypes _ReportDataItem = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportColumn = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportLayout = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportLabel = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportSection = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportSectionControl = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportDataItemChange = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 99. It belongs to ExtensionConstruct and IsReportDataSetChange, but not to the set
    /// IsExtensionDeclaration tests.
    /// </summary>
    internal static OutlineNodeTypes _ReportModifyDataItem = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportAddColumns = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ReportAddDataItems = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 102, the last of the report kinds. Its getter sits near RequestPage even though the
    /// field is declared here.
    /// </summary>
    internal static OutlineNodeTypes _ReportExtensionRequestPage = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 103. Of the six XmlPort member kinds, only this one counts for IsDataItem.
    /// </summary>
    internal static OutlineNodeTypes _XmlPortNode = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _XmlPortTableElement = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _XmlPortFieldAttribute = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _XmlPortTextAttribute = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _XmlPortFieldElement = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _XmlPortTextElement = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _Variable = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _Trigger = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 111. It is in ExtensionConstruct, and ToPrettyString labels it Trigger Event after
    /// trying the plain Trigger arm.
    /// </summary>
    internal static OutlineNodeTypes _TriggerEvent = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _Event = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _QueryDataItem = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _QueryColumn = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _QueryFilter = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 116, the last flag before the two declaration unions interrupt the numbering.
    /// </summary>
    internal static OutlineNodeTypes _Generic = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 117. IsVirtual is its only test in this type.
    /// </summary>
    internal static OutlineNodeTypes _Virtual = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Union of the eight page control declaration bits, all declared above.
    /// IsPageControlDeclaration tests the same eight flags one by one. CollectionType returns this
    /// whole union for any value carrying one of them.
    /// </summary>
    internal static OutlineNodeTypes _PageControlDeclaration = 
        OutlineNodeTypes.PageControlGroup | 
        OutlineNodeTypes.PageControlArea | 
        OutlineNodeTypes.PageLabel | 
        OutlineNodeTypes.PagePart | 
        OutlineNodeTypes.PageField | 
        OutlineNodeTypes.PageChartPart | 
        OutlineNodeTypes.PageSystemPart | 
        OutlineNodeTypes.PageUserControl;

    /// <summary>
    /// Union of the eight page action declaration bits. IsPageActionDeclaration and CollectionType
    /// use it the same way the control union is used.
    /// </summary>
    internal static OutlineNodeTypes _PageActionDeclaration = 
        OutlineNodeTypes.PageActionArea | 
        OutlineNodeTypes.PageActionGroup | 
        OutlineNodeTypes.PageAction | 
        OutlineNodeTypes.PageActionRef | 
        OutlineNodeTypes.PageCustomAction | 
        OutlineNodeTypes.PageSystemAction | 
        OutlineNodeTypes.PageFileUploadAction | 
        OutlineNodeTypes.PageActionSeparator;

    /// <summary>
    /// Index 118. Numbering continues after the two unions above. Disabled, ObsoletePending and
    /// ObsoleteRemoved are status bits combined with a field kind, and the IsPrimarily properties
    /// rank them.
    /// </summary>
    internal static OutlineNodeTypes _Disabled = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ObsoletePending = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ObsoleteRemoved = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 121. The first arm of ToPrettyString tests it on the whole value, so it decides the
    /// label even when object or member bits are present too.
    /// </summary>
    internal static OutlineNodeTypes _NamespaceDeclaration = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _UsingDirective = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ExtensionImport = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 124. ObjectExtension and ObjectCustomization at 125 are in ExtensionConstruct and have
    /// their own early arms in ToPrettyString.
    /// </summary>
    internal static OutlineNodeTypes _ObjectExtension = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ObjectCustomization = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ImplementsInterface = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _ExtendsObject = OutlineNodeTypes.nextBit();

    internal static OutlineNodeTypes _CustomizesObject = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Index 129, the last single-bit flag. highestBit ends at this value.
    /// </summary>
    internal static OutlineNodeTypes _InterfaceImplementation = OutlineNodeTypes.nextBit();

    /// <summary>
    /// Type, Module and the twenty object kinds: 22 bits in all, a superset of AnyObject. All reads
    /// it through its getter, so it must stay above All.
    /// </summary>
    internal static OutlineNodeTypes _Object = 
        OutlineNodeTypes.Type |
        OutlineNodeTypes.TableObject | 
        OutlineNodeTypes.TableExtensionObject | 
        OutlineNodeTypes.PageObject | 
        OutlineNodeTypes.PageExtensionObject | 
        OutlineNodeTypes.PageCustomizationObject | 
        OutlineNodeTypes.EnumObject | 
        OutlineNodeTypes.EnumExtensionObject | 
        OutlineNodeTypes.CodeunitObject | 
        OutlineNodeTypes.InterfaceObject | 
        OutlineNodeTypes.QueryObject | 
        OutlineNodeTypes.ReportObject | 
        OutlineNodeTypes.ReportExtensionObject | 
        OutlineNodeTypes.XmlPortObject | 
        OutlineNodeTypes.ControlAddInObject | 
        OutlineNodeTypes.DotNetObject | 
        OutlineNodeTypes.Module | 
        OutlineNodeTypes.ProfileObject |
        OutlineNodeTypes.ProfileExtensionObject |
        OutlineNodeTypes.PermissionSetObject |
        OutlineNodeTypes.PermissionSetExtensionObject|
        OutlineNodeTypes.EntitlementObject;

    /// <summary>
    /// Union of fourteen extension and customization flags. It reads ObjectExtension,
    /// ObjectCustomization, TriggerEvent and the report change kinds through their getters, so it
    /// has to stay below all of them for the reason given at AnyObject.
    /// </summary>
    internal static OutlineNodeTypes _ExtensionConstruct = 
        OutlineNodeTypes.ObjectExtension | 
        OutlineNodeTypes.ObjectCustomization | 
        OutlineNodeTypes.TableFieldModification | 
        OutlineNodeTypes.TableFieldGroupModification | 
        OutlineNodeTypes.PageControlChange | 
        OutlineNodeTypes.PageActionChange | 
        OutlineNodeTypes.PageViewChange | 
        OutlineNodeTypes.AnalysisViewChange | 
        OutlineNodeTypes.ReportDataItemChange | 
        OutlineNodeTypes.ReportModifyDataItem | 
        OutlineNodeTypes.ReportAddColumns | 
        OutlineNodeTypes.ReportAddDataItems | 
        OutlineNodeTypes.ReportExtensionRequestPage | 
        OutlineNodeTypes.TriggerEvent;

    /// <summary>
    /// Object plus ExtensionConstruct. Member kinds such as Procedure, TableField or the page
    /// control flags are not part of it, so All is not the union of every flag.
    /// </summary>
    internal static OutlineNodeTypes _All = OutlineNodeTypes.Object | OutlineNodeTypes._ExtensionConstruct;

    /// <summary>
    /// Module plus the twenty object kinds, without Type. Concrete removes exactly these bits, so a
    /// value's Concrete keeps its member kind, scope, placement and status bits.
    /// </summary>
    internal static OutlineNodeTypes _Abstract = OutlineNodeTypes.Module | OutlineNodeTypes._AnyObject;

    /// <summary>
    /// The only instance state. Every operator and test works on this vector, and since the struct
    /// is readonly each operation builds a new value rather than changing this one.
    /// </summary>
    internal readonly BitVector192 bits;

    /// <summary>
    /// Orders by the bit vector using F# GenericComparer. Each flag's bit comes from declaration
    /// order, so the resulting order of flags follows their field order.
    /// </summary>
    public int CompareTo(OutlineNodeTypes obj)
    {
        IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
        
        return bits.CompareTo(obj.bits, comp);
    }

    /// <summary>
    /// Unboxes obj without a type test. A null or a boxed value of another type therefore throws
    /// here instead of returning an order, whereas Equals(object) returns false for the same
    /// inputs.
    /// </summary>
    public int CompareTo(object obj)
    {
        return CompareTo((OutlineNodeTypes)obj);
    }

    /// <summary>
    /// Same unboxing as CompareTo(object), but the comparison uses the comparer the caller passes,
    /// which is how F# structural comparison reaches the bits.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        OutlineNodeTypes _unboxPatternValue1 = (OutlineNodeTypes)obj;
        
        return bits.CompareTo(_unboxPatternValue1.bits, comp);
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        // With num fixed at 0, the term (num << 6) + (num >> 2) is also 0. The result is then just
        // the constant plus the vector's hash under comp, so it depends only on the bits, as the
        // equality methods do.
        int num = 0;
        int num2 = -1640531527 + bits.GetHashCode(comp) + ((num << 6) + (num >> 2));
        return num2;
    }

    public override int GetHashCode()
    {
        // Hashes with F# GenericEqualityComparer, the same comparer the F# runtime uses when it
        // calls the two-argument Equals.
        return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(OutlineNodeTypes obj, IEqualityComparer comp)
    {
        return bits.Equals(obj.bits, comp);
    }

    /// <summary>
    /// Returns false rather than throwing when obj is null or not an OutlineNodeTypes, and
    /// otherwise compares bits with the given comparer.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
        if (obj is OutlineNodeTypes)
        {
            OutlineNodeTypes _unboxPatternValue2 = (OutlineNodeTypes)obj;
            
            return Equals(_unboxPatternValue2, comp);
        }
        return false;
    }

    /// <summary>
    /// Accepts any vector, including bits at indices no named flag uses, such as bit 0. Nothing
    /// here checks the value.
    /// </summary>
    public OutlineNodeTypes(BitVector192 bits)
    {
        this.bits = bits;
    }

    /// <summary>
    /// Guard thresholds do not follow declaration order: this one checks 4, TableObject checks 5
    /// and Type checks 26. Every threshold is still below the 141 that initRank is set to.
    /// </summary>
    public static OutlineNodeTypes None
    {
        get
        {
            if (initRank < 4) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _None;
        }
    }

    /// <summary>
    /// Returns the index-21 flag. Type is in Object but not in AnyObject or Abstract, so Concrete
    /// keeps it and IsObject is false for it.
    /// </summary>
    public static OutlineNodeTypes Type
    {
        get
        {
            if (initRank < 26) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Type;
        }
    }

    /// <summary>
    /// Returns index 22. OfProcedureScope gives it for tag 3, and it is the first scope tried under
    /// the Procedure arm of ToPrettyString.
    /// </summary>
    public static OutlineNodeTypes ScopeGlobal
    {
        get
        {
            if (initRank < 27) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ScopeGlobal;
        }
    }

    public static OutlineNodeTypes ScopeLocal
    {
        get
        {
            if (initRank < 28) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ScopeLocal;
        }
    }

    public static OutlineNodeTypes ScopeProtected
    {
        get
        {
            if (initRank < 29) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ScopeProtected;
        }
    }

    public static OutlineNodeTypes ScopeInternal
    {
        get
        {
            if (initRank < 30) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ScopeInternal;
        }
    }

    /// <summary>
    /// Returns index 26. PositioningText checks this bit first, so a value carrying both Before and
    /// After reads as Before.
    /// </summary>
    public static OutlineNodeTypes PositioningBefore
    {
        get
        {
            if (initRank < 31) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PositioningBefore;
        }
    }

    /// <summary>
    /// Returns index 27. OfPositioning maps tag 0, and any tag outside 0 to 3, to this flag.
    /// </summary>
    public static OutlineNodeTypes PositioningAfter
    {
        get
        {
            if (initRank < 32) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PositioningAfter;
        }
    }

    public static OutlineNodeTypes PositioningFirst
    {
        get
        {
            if (initRank < 33) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PositioningFirst;
        }
    }

    public static OutlineNodeTypes PositioningLast
    {
        get
        {
            if (initRank < 34) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PositioningLast;
        }
    }

    /// <summary>
    /// Returns index 1, the lowest bit any named flag uses.
    /// </summary>
    public static OutlineNodeTypes TableObject
    {
        get
        {
            if (initRank < 5) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TableObject;
        }
    }

    public static OutlineNodeTypes TableExtensionObject
    {
        get
        {
            if (initRank < 6) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TableExtensionObject;
        }
    }

    public static OutlineNodeTypes PageObject
    {
        get
        {
            if (initRank < 7) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageObject;
        }
    }

    public static OutlineNodeTypes PageExtensionObject
    {
        get
        {
            if (initRank < 8) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageExtensionObject;
        }
    }

    public static OutlineNodeTypes PageCustomizationObject
    {
        get
        {
            if (initRank < 9) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageCustomizationObject;
        }
    }

    public static OutlineNodeTypes EnumObject
    {
        get
        {
            if (initRank < 10) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _EnumObject;
        }
    }

    public static OutlineNodeTypes EnumExtensionObject
    {
        get
        {
            if (initRank < 11) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _EnumExtensionObject;
        }
    }

    public static OutlineNodeTypes CodeunitObject
    {
        get
        {
            if (initRank < 12) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _CodeunitObject;
        }
    }

    public static OutlineNodeTypes InterfaceObject
    {
        get
        {
            if (initRank < 13) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _InterfaceObject;
        }
    }

    public static OutlineNodeTypes QueryObject
    {
        get
        {
            if (initRank < 14) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _QueryObject;
        }
    }

    public static OutlineNodeTypes ReportObject
    {
        get
        {
            if (initRank < 15) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportObject;
        }
    }

    public static OutlineNodeTypes ReportExtensionObject
    {
        get
        {
            if (initRank < 16) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportExtensionObject;
        }
    }

    public static OutlineNodeTypes XmlPortObject
    {
        get
        {
            if (initRank < 17) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _XmlPortObject;
        }
    }

    public static OutlineNodeTypes ControlAddInObject
    {
        get
        {
            if (initRank < 18) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ControlAddInObject;
        }
    }

    public static OutlineNodeTypes DotNetObject
    {
        get
        {
            if (initRank < 19) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _DotNetObject;
        }
    }

    public static OutlineNodeTypes ProfileObject
    {
        get
        {
            if (initRank < 20) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ProfileObject;
        }
    }

    public static OutlineNodeTypes ProfileExtensionObject
    {
        get
        {
            if (initRank < 21) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ProfileExtensionObject;
        }
    }

    public static OutlineNodeTypes PermissionSetObject
    {
        get
        {
            if (initRank < 22) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PermissionSetObject;
        }
    }

    public static OutlineNodeTypes PermissionSetExtensionObject
    {
        get
        {
            if (initRank < 23) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PermissionSetExtensionObject;
        }
    }

    public static OutlineNodeTypes EntitlementObject
    {
        get
        {
            if (initRank < 24) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _EntitlementObject;
        }
    }

    /// <summary>
    /// Returns index 30. The request page arm in ToPrettyString has no plural suffix.
    /// </summary>
    public static OutlineNodeTypes RequestPage
    {
        get
        {
            if (initRank < 35) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _RequestPage;
        }
    }

    /// <summary>
    /// Returns index 102, declared far below RequestPage even though its getter sits here. It
    /// counts for ExtensionConstruct and IsExtensionDeclaration, while RequestPage counts for
    /// neither.
    /// </summary>
    public static OutlineNodeTypes ReportExtensionRequestPage
    {
        get
        {
            if (initRank < 107) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportExtensionRequestPage;
        }
    }

    public static OutlineNodeTypes TextConstant
    {
        get
        {
            if (initRank < 36) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TextConstant;
        }
    }

    public static OutlineNodeTypes Enum
    {
        get
        {
            if (initRank < 37) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Enum;
        }
    }

    public static OutlineNodeTypes EnumExtension
    {
        get
        {
            if (initRank < 38) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _EnumExtension;
        }
    }

    public static OutlineNodeTypes EnumValue
    {
        get
        {
            if (initRank < 39) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _EnumValue;
        }
    }

    public static OutlineNodeTypes OptionValue
    {
        get
        {
            if (initRank < 40) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _OptionValue;
        }
    }

    public static OutlineNodeTypes DotNetAssembly
    {
        get
        {
            if (initRank < 41) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _DotNetAssembly;
        }
    }

    public static OutlineNodeTypes DotNetType
    {
        get
        {
            if (initRank < 42) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _DotNetType;
        }
    }

    public static OutlineNodeTypes TableField
    {
        get
        {
            if (initRank < 43) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TableField;
        }
    }

    public static OutlineNodeTypes SystemField
    {
        get
        {
            if (initRank < 44) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _SystemField;
        }
    }

    public static OutlineNodeTypes TableFieldModification
    {
        get
        {
            if (initRank < 45) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TableFieldModification;
        }
    }

    public static OutlineNodeTypes TableFieldGroup
    {
        get
        {
            if (initRank < 46) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TableFieldGroup;
        }
    }

    public static OutlineNodeTypes TableFieldGroupModification
    {
        get
        {
            if (initRank < 47) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TableFieldGroupModification;
        }
    }

    public static OutlineNodeTypes TableKey
    {
        get
        {
            if (initRank < 48) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TableKey;
        }
    }

    public static OutlineNodeTypes Procedure
    {
        get
        {
            if (initRank < 49) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Procedure;
        }
    }

    public static OutlineNodeTypes EventPublisher
    {
        get
        {
            if (initRank < 50) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _EventPublisher;
        }
    }

    public static OutlineNodeTypes EventSubscriber
    {
        get
        {
            if (initRank < 51) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _EventSubscriber;
        }
    }

    public static OutlineNodeTypes Module
    {
        get
        {
            if (initRank < 52) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Module;
        }
    }

    public static OutlineNodeTypes CompilationUnit
    {
        get
        {
            if (initRank < 53) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _CompilationUnit;
        }
    }

    public static OutlineNodeTypes PageView
    {
        get
        {
            if (initRank < 54) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageView;
        }
    }

    public static OutlineNodeTypes PageViewChange
    {
        get
        {
            if (initRank < 55) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageViewChange;
        }
    }

    public static OutlineNodeTypes AddViews
    {
        get
        {
            if (initRank < 56) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _AddViews;
        }
    }

    public static OutlineNodeTypes ModifyView
    {
        get
        {
            if (initRank < 57) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ModifyView;
        }
    }

    public static OutlineNodeTypes MoveViews
    {
        get
        {
            if (initRank < 58) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _MoveViews;
        }
    }

    public static OutlineNodeTypes AnalysisView
    {
        get
        {
            if (initRank < 59) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _AnalysisView;
        }
    }

    public static OutlineNodeTypes AnalysisViewChange
    {
        get
        {
            if (initRank < 60) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _AnalysisViewChange;
        }
    }

    public static OutlineNodeTypes AddAnalysisViews
    {
        get
        {
            if (initRank < 61) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _AddAnalysisViews;
        }
    }

    public static OutlineNodeTypes ModifyAnalysisView
    {
        get
        {
            if (initRank < 62) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ModifyAnalysisView;
        }
    }

    public static OutlineNodeTypes MoveAnalysisViews
    {
        get
        {
            if (initRank < 63) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _MoveAnalysisViews;
        }
    }

    public static OutlineNodeTypes Parameter
    {
        get
        {
            if (initRank < 64) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Parameter;
        }
    }

    public static OutlineNodeTypes Property
    {
        get
        {
            if (initRank < 65) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Property;
        }
    }

    public static OutlineNodeTypes TableRelation
    {
        get
        {
            if (initRank < 66) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TableRelation;
        }
    }

    public static OutlineNodeTypes Annotation
    {
        get
        {
            if (initRank < 67) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Annotation;
        }
    }

    public static OutlineNodeTypes PageControlGroup
    {
        get
        {
            if (initRank < 68) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageControlGroup;
        }
    }

    public static OutlineNodeTypes CueGroup
    {
        get
        {
            if (initRank < 69) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _CueGroup;
        }
    }

    public static OutlineNodeTypes Fixed
    {
        get
        {
            if (initRank < 70) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Fixed;
        }
    }

    public static OutlineNodeTypes Grid
    {
        get
        {
            if (initRank < 71) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Grid;
        }
    }

    /// <summary>
    /// Returns index 67. OfPageGroupKind yields it for tag 3, and it is not one of the eight page
    /// control declaration bits.
    /// </summary>
    public static OutlineNodeTypes Group
    {
        get
        {
            if (initRank < 72) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Group;
        }
    }

    public static OutlineNodeTypes Repeater
    {
        get
        {
            if (initRank < 73) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Repeater;
        }
    }

    public static OutlineNodeTypes PageControlArea
    {
        get
        {
            if (initRank < 74) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageControlArea;
        }
    }

    public static OutlineNodeTypes PageLabel
    {
        get
        {
            if (initRank < 75) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageLabel;
        }
    }

    public static OutlineNodeTypes PagePart
    {
        get
        {
            if (initRank < 76) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PagePart;
        }
    }

    public static OutlineNodeTypes PageField
    {
        get
        {
            if (initRank < 77) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageField;
        }
    }

    public static OutlineNodeTypes PageChartPart
    {
        get
        {
            if (initRank < 78) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageChartPart;
        }
    }

    public static OutlineNodeTypes PageSystemPart
    {
        get
        {
            if (initRank < 79) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageSystemPart;
        }
    }

    /// <summary>
    /// Returns index 76. When pluralized, ToPrettyString gives Control Changes, because the
    /// Controls override applies only to the eight declaration bits.
    /// </summary>
    public static OutlineNodeTypes PageControlChange
    {
        get
        {
            if (initRank < 81) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageControlChange;
        }
    }

    public static OutlineNodeTypes AddControls
    {
        get
        {
            if (initRank < 82) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _AddControls;
        }
    }

    public static OutlineNodeTypes ModifyControl
    {
        get
        {
            if (initRank < 83) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ModifyControl;
        }
    }

    public static OutlineNodeTypes MoveControls
    {
        get
        {
            if (initRank < 84) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _MoveControls;
        }
    }

    /// <summary>
    /// Returns index 75. This is the last of the eight control declaration bits even though its
    /// getter follows the control change kinds.
    /// </summary>
    public static OutlineNodeTypes PageUserControl
    {
        get
        {
            if (initRank < 80) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageUserControl;
        }
    }

    public static OutlineNodeTypes PageActionArea
    {
        get
        {
            if (initRank < 85) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageActionArea;
        }
    }

    public static OutlineNodeTypes PageActionGroup
    {
        get
        {
            if (initRank < 86) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageActionGroup;
        }
    }

    public static OutlineNodeTypes PageAction
    {
        get
        {
            if (initRank < 87) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageAction;
        }
    }

    public static OutlineNodeTypes PageActionRef
    {
        get
        {
            if (initRank < 88) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageActionRef;
        }
    }

    public static OutlineNodeTypes PageCustomAction
    {
        get
        {
            if (initRank < 89) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageCustomAction;
        }
    }

    public static OutlineNodeTypes PageSystemAction
    {
        get
        {
            if (initRank < 90) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageSystemAction;
        }
    }

    public static OutlineNodeTypes PageFileUploadAction
    {
        get
        {
            if (initRank < 91) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageFileUploadAction;
        }
    }

    public static OutlineNodeTypes PageActionSeparator
    {
        get
        {
            if (initRank < 92) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageActionSeparator;
        }
    }

    public static OutlineNodeTypes PageActionChange
    {
        get
        {
            if (initRank < 93) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageActionChange;
        }
    }

    public static OutlineNodeTypes AddActions
    {
        get
        {
            if (initRank < 94) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _AddActions;
        }
    }

    public static OutlineNodeTypes ModifyAction
    {
        get
        {
            if (initRank < 95) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ModifyAction;
        }
    }

    public static OutlineNodeTypes MoveActions
    {
        get
        {
            if (initRank < 96) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _MoveActions;
        }
    }

    public static OutlineNodeTypes ReportDataItem
    {
        get
        {
            if (initRank < 97) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportDataItem;
        }
    }

    public static OutlineNodeTypes ReportColumn
    {
        get
        {
            if (initRank < 98) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportColumn;
        }
    }

    public static OutlineNodeTypes ReportLayout
    {
        get
        {
            if (initRank < 99) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportLayout;
        }
    }

    public static OutlineNodeTypes ReportLabel
    {
        get
        {
            if (initRank < 100) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportLabel;
        }
    }

    public static OutlineNodeTypes ReportSection
    {
        get
        {
            if (initRank < 101) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportSection;
        }
    }

    public static OutlineNodeTypes ReportSectionControl
    {
        get
        {
            if (initRank < 102) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportSectionControl;
        }
    }

    public static OutlineNodeTypes ReportDataItemChange
    {
        get
        {
            if (initRank < 103) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportDataItemChange;
        }
    }

    public static OutlineNodeTypes ReportModifyDataItem
    {
        get
        {
            if (initRank < 104) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportModifyDataItem;
        }
    }

    public static OutlineNodeTypes ReportAddColumns
    {
        get
        {
            if (initRank < 105) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportAddColumns;
        }
    }

    public static OutlineNodeTypes ReportAddDataItems
    {
        get
        {
            if (initRank < 106) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ReportAddDataItems;
        }
    }

    public static OutlineNodeTypes XmlPortNode
    {
        get
        {
            if (initRank < 108) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _XmlPortNode;
        }
    }

    public static OutlineNodeTypes XmlPortTableElement
    {
        get
        {
            if (initRank < 109) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _XmlPortTableElement;
        }
    }

    public static OutlineNodeTypes XmlPortFieldAttribute
    {
        get
        {
            if (initRank < 110) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _XmlPortFieldAttribute;
        }
    }

    public static OutlineNodeTypes XmlPortTextAttribute
    {
        get
        {
            if (initRank < 111) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _XmlPortTextAttribute;
        }
    }

    public static OutlineNodeTypes XmlPortFieldElement
    {
        get
        {
            if (initRank < 112) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _XmlPortFieldElement;
        }
    }

    public static OutlineNodeTypes XmlPortTextElement
    {
        get
        {
            if (initRank < 113) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _XmlPortTextElement;
        }
    }

    public static OutlineNodeTypes Variable
    {
        get
        {
            if (initRank < 114) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Variable;
        }
    }

    public static OutlineNodeTypes Trigger
    {
        get
        {
            if (initRank < 115) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Trigger;
        }
    }

    public static OutlineNodeTypes TriggerEvent
    {
        get
        {
            if (initRank < 116) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _TriggerEvent;
        }
    }

    public static OutlineNodeTypes Event
    {
        get
        {
            if (initRank < 117) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Event;
        }
    }

    public static OutlineNodeTypes QueryDataItem
    {
        get
        {
            if (initRank < 118) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _QueryDataItem;
        }
    }

    public static OutlineNodeTypes QueryColumn
    {
        get
        {
            if (initRank < 119) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _QueryColumn;
        }
    }

    public static OutlineNodeTypes QueryFilter
    {
        get
        {
            if (initRank < 120) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _QueryFilter;
        }
    }

    public static OutlineNodeTypes Generic
    {
        get
        {
            if (initRank < 121) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Generic;
        }
    }

    public static OutlineNodeTypes Virtual
    {
        get
        {
            if (initRank < 122) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Virtual;
        }
    }

    /// <summary>
    /// Returns the eight-bit union itself. To ask whether a value is a page control declaration,
    /// use IsPageControlDeclaration: HasFlag on this union needs all eight bits and is false for a
    /// single control kind.
    /// </summary>
    public static OutlineNodeTypes PageControlDeclaration
    {
        get
        {
            if (initRank < 138) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageControlDeclaration;
        }
    }

    /// <summary>
    /// Returns the eight-bit action union. As with the control union, HasFlag on it needs every
    /// action bit, so IsPageActionDeclaration is the membership test.
    /// </summary>
    public static OutlineNodeTypes PageActionDeclaration
    {
        get
        {
            if (initRank < 139) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _PageActionDeclaration;
        }
    }

    public static OutlineNodeTypes Disabled
    {
        get
        {
            if (initRank < 123) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Disabled;
        }
    }

    public static OutlineNodeTypes ObsoletePending
    {
        get
        {
            if (initRank < 124) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ObsoletePending;
        }
    }

    public static OutlineNodeTypes ObsoleteRemoved
    {
        get
        {
            if (initRank < 125) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ObsoleteRemoved;
        }
    }

    public static OutlineNodeTypes NamespaceDeclaration
    {
        get
        {
            if (initRank < 126) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _NamespaceDeclaration;
        }
    }

    public static OutlineNodeTypes UsingDirective
    {
        get
        {
            if (initRank < 127) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _UsingDirective;
        }
    }

    public static OutlineNodeTypes ExtensionImport
    {
        get
        {
            if (initRank < 128) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ExtensionImport;
        }
    }

    public static OutlineNodeTypes ObjectExtension
    {
        get
        {
            if (initRank < 129) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ObjectExtension;
        }
    }

    public static OutlineNodeTypes ObjectCustomization
    {
        get
        {
            if (initRank < 130) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ObjectCustomization;
        }
    }

    public static OutlineNodeTypes ImplementsInterface
    {
        get
        {
            if (initRank < 131) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ImplementsInterface;
        }
    }

    public static OutlineNodeTypes ExtendsObject
    {
        get
        {
            if (initRank < 132) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _ExtendsObject;
        }
    }

    public static OutlineNodeTypes CustomizesObject
    {
        get
        {
            if (initRank < 133) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _CustomizesObject;
        }
    }

    public static OutlineNodeTypes InterfaceImplementation
    {
        get
        {
            if (initRank < 134) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _InterfaceImplementation;
        }
    }

    /// <summary>
    /// Returns the 22-bit union. HasFlag(Object) on a single object kind is false because it needs
    /// all 22 bits; IsObject, built on AnyObject, is the membership test.
    /// </summary>
    public static OutlineNodeTypes Object
    {
        get
        {
            if (initRank < 135) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Object;
        }
    }

    /// <summary>
    /// HasFlag(All) needs every bit of Object and ExtensionConstruct, so it is true only for a
    /// value that carries all of them.
    /// </summary>
    public static OutlineNodeTypes All
    {
        get
        {
            if (initRank < 137) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _All;
        }
    }

    /// <summary>
    /// The set Concrete removes. This getter and Concrete share threshold 140, the highest in the
    /// type.
    /// </summary>
    public static OutlineNodeTypes Abstract
    {
        get
        {
            if (initRank < 140) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _Abstract;
        }
    }

    /// <summary>
    /// Exposes the vector so callers can inspect it beyond the operators here. Being a struct
    /// property, it hands back a copy of the value.
    /// </summary>
    public BitVector192 Bits
    {
        get
        {
            return bits;
        }
    }

    /// <summary>
    /// For TableObject | ScopeLocal the result is ScopeLocal, for a plain Module or TableObject it
    /// is None, and for Type | Virtual nothing is removed.
    /// </summary>
    public OutlineNodeTypes Concrete
    {
        get
        {
            ref readonly OutlineNodeTypes @this = ref this;
            if (initRank < 140) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return @this.Except(_Abstract);
        }
    }

    /// <summary>
    /// Subset test: true when every bit set in types is also set here, checked part by part on
    /// Lower, Middle and Upper. For this = TableObject | ScopeLocal, Contains(TableObject) is true,
    /// Contains(TableObject | PageObject) is false because the PageObject bit is missing, and
    /// Contains(None) is true because zero parts pass each test.
    /// </summary>
    internal bool Contains(OutlineNodeTypes types)
    {
        ref readonly BitVector192 reference = ref bits;
        BitVector192 other = types.bits;
        if ((reference.Lower & other.Lower) == other.Lower && (reference.Middle & other.Middle) == other.Middle)
        {
            return (reference.Upper & other.Upper) == other.Upper;
        }
        return false;
    }

    /// <summary>
    /// Union: the result holds every bit set in either operand, so Contains on it is true for each
    /// operand. The To factory methods and the unions above are built this way.
    /// </summary>
    public static OutlineNodeTypes operator |(OutlineNodeTypes a, OutlineNodeTypes b)
    {
        return new OutlineNodeTypes(a.bits.Or(b.bits));
    }

    /// <summary>
    /// Intersection of the two bit sets. Two different single-bit flags give None, so this suits
    /// masking a value down to one group, such as the scope bits.
    /// </summary>
    public static OutlineNodeTypes operator &(OutlineNodeTypes a, OutlineNodeTypes b)
    {
        return new OutlineNodeTypes(a.bits.And(b.bits));
    }

    public static OutlineNodeTypes operator !(OutlineNodeTypes a)
    {
        return new OutlineNodeTypes(a.bits.Not);
    }

    /// <summary>
    /// Returns this value with the bits of a removed. Concrete uses it to strip Abstract, and it
    /// leaves this value itself unchanged.
    /// </summary>
    public OutlineNodeTypes Except(OutlineNodeTypes a)
    {
        return new OutlineNodeTypes(bits.Except(a.bits));
    }

    /// <summary>
    /// Same test as Contains: HasFlag(TableObject | PageObject) needs both bits, and HasFlag(None)
    /// is true.
    /// </summary>
    public bool HasFlag(OutlineNodeTypes a)
    {
        return Contains(a);
    }

    /// <summary>
    /// Passes Some(true) for both options, so the label is spaced and pluralized. A PageField value
    /// therefore prints as Controls because of the plural override in ToPrettyString.
    /// </summary>
    public override string ToString()
    {
        return ToPrettyString(FSharpOption<bool>.Some(value: true), FSharpOption<bool>.Some(value: true));
    }

    /// <summary>
    /// Checks the four placement bits in a fixed order and returns the word for the first one
    /// present. It reads only this value, so the add and move arms of ToPrettyString get the
    /// placement that OfPositioning put in. With no placement bit it returns a marker string
    /// instead of throwing.
    /// </summary>
    public string PositioningText()
    {
        OutlineNodeTypes @this = this;
        if (@this.HasFlag(PositioningBefore))
        {
            return "Before";
        }
        if (@this.HasFlag(PositioningAfter))
        {
            return "After";
        }
        if (@this.HasFlag(PositioningFirst))
        {
            return "First";
        }
        if (@this.HasFlag(PositioningLast))
        {
            return "Last";
        }
        return "?MISSING_POSITIONING¿";
    }

    /// <summary>
    /// Both options are F# options, where null stands for None. Omitting them gives singular,
    /// unspaced output, so a call with no arguments on RequestPage cannot produce the spaced form
    /// Request Page.
    /// </summary>
    public string ToPrettyString(FSharpOption<bool> spaced = null, FSharpOption<bool> pluralized = null)
    {
        // p is true only for Some(true); None (null) and Some(false) both mean singular.
        bool p = (object)pluralized != null && pluralized.Value;
        // The switch value is Concrete unless that is empty, in which case it is the whole value,
        // so object and Module bits are gone from n for member kinds. The first nine
        // arms test this instead, and the namespace, using and extension flags are not in
        // Abstract, so they still win when object bits are present. Arms are tried top to bottom
        // and the first match wins. For example, PageChartPart and PageSystemPart are listed
        // before PagePart, and ReportModifyDataItem before ReportDataItemChange, so moving an arm
        // can change the label of a value that carries several kinds.
        string text = (Concrete.Equals(None) ? this : Concrete) switch
        {
            var n when this.HasFlag(NamespaceDeclaration) => "Namespace", 
            var n when this.HasFlag(UsingDirective) => "Using" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when this.HasFlag(ObjectExtension) => "Extension" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when this.HasFlag(ObjectCustomization) => "Customization" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when this.HasFlag(ImplementsInterface) => "Implements", 
            var n when this.HasFlag(ExtendsObject) => "Extends", 
            var n when this.HasFlag(CustomizesObject) => "Customizes", 
            var n when this.HasFlag(InterfaceImplementation) => "Implementation" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when this.HasFlag(Module) => "Module" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(CompilationUnit, n) => "Compilation Unit" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(TableObject, n) => "Table" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(TableExtensionObject, n) => "TableExtension" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageObject, n) => "Page" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageExtensionObject, n) => "PageExtension" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageCustomizationObject, n) => "PageCustomization" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(EnumObject, n) => "Enum" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(EnumExtensionObject, n) => "EnumExtension" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(CodeunitObject, n) => "Codeunit" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(InterfaceObject, n) => "Interface" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(QueryObject, n) => "Query" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportObject, n) => "Report" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportExtensionObject, n) => "ReportExtension" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(XmlPortObject, n) => "XmlPort" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ControlAddInObject, n) => "ControlAddIn" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(DotNetObject, n) => "DotNet", 
            var n when OutlineNodeTypesHelper.Matches(ProfileObject, n) => "Profile" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ProfileExtensionObject, n) => "ProfileExtension" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PermissionSetObject, n) => "PermissionSet" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PermissionSetExtensionObject, n) => "PermissionSetExtension" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(EntitlementObject, n) => "Entitlement" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(RequestPage, n) => "Request Page", 
            var n when OutlineNodeTypesHelper.Matches(ReportExtensionRequestPage, n) => "Request Page Extension", 
            var n when OutlineNodeTypesHelper.Matches(TextConstant, n) => "Text Constant" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(TableField, n) => "Field" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(SystemField, n) => "System Field" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(TableFieldModification, n) => "Field Modification" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(TableFieldGroup, n) => "Field Group" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(TableFieldGroupModification, n) => "Field Group Modification" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(TableKey, n) => "Key" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Procedure, n) => n switch
            {
                var m when OutlineNodeTypesHelper.Matches(ScopeGlobal, m) => "Procedure" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
                var m when OutlineNodeTypesHelper.Matches(ScopeLocal, m) => "Local Procedure" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
                var m when OutlineNodeTypesHelper.Matches(ScopeProtected, m) => "Protected Procedure" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
                var m when OutlineNodeTypesHelper.Matches(ScopeInternal, m) => "Internal Procedure" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
                _ => "Procedure" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            }, 
            var n when OutlineNodeTypesHelper.Matches(Parameter, n) => "Parameter" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Annotation, n) => "Annotation" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Property, n) => p ? "Properties" : "Property", 
            var n when OutlineNodeTypesHelper.Matches(TableRelation, n) => "Table Relation" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(EnumValue, n) => "Enum Value" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(OptionValue, n) => "Option Value" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(DotNetAssembly, n) => p ? "DotNet Assemblies" : "DotNet Assembly", 
            var n when OutlineNodeTypesHelper.Matches(DotNetType, n) => "DotNet Type" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageControlArea, n) => "Control Area" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageControlGroup, n) => "Control Group" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(CueGroup, n) => "Cue Group" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Fixed, n) => "Fixed" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Grid, n) => "Grid" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Group, n) => "Group" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Repeater, n) => "Repeater" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageLabel, n) => "Label" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageField, n) => "Field" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageChartPart, n) => "Chart Part" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageSystemPart, n) => "System Part" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PagePart, n) => "Page Part" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageUserControl, n) => "User Control" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageActionArea, n) => "Action Area" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageActionGroup, n) => "Action Group" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageAction, n) => "Action" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageActionRef, n) => "Action Reference" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageCustomAction, n) => "Custom Action" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageSystemAction, n) => "System Action" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageFileUploadAction, n) => "File Upload Action" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageActionSeparator, n) => "Action Separator" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageControlChange, n) => "Control Change" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(AddControls, n) => "Add Controls " + PositioningText(), 
            var n when OutlineNodeTypesHelper.Matches(ModifyControl, n) => "Modify Control", 
            var n when OutlineNodeTypesHelper.Matches(MoveControls, n) => "Move Controls " + PositioningText(), 
            var n when OutlineNodeTypesHelper.Matches(PageActionChange, n) => "Action Change" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(AddActions, n) => "Add Actions " + PositioningText(), 
            var n when OutlineNodeTypesHelper.Matches(ModifyAction, n) => "Modify Action", 
            var n when OutlineNodeTypesHelper.Matches(MoveActions, n) => "Move Actions " + PositioningText(), 
            var n when OutlineNodeTypesHelper.Matches(PageView, n) => "View" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(PageViewChange, n) => "View Change" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(AddViews, n) => "Add Views " + PositioningText(), 
            var n when OutlineNodeTypesHelper.Matches(ModifyView, n) => "Modify View", 
            var n when OutlineNodeTypesHelper.Matches(MoveViews, n) => "Move Views " + PositioningText(), 
            var n when OutlineNodeTypesHelper.Matches(AnalysisView, n) => "Analysis View" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(AnalysisViewChange, n) => "Analysis View Change" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(AddAnalysisViews, n) => "Add Analysis Views " + PositioningText(), 
            var n when OutlineNodeTypesHelper.Matches(ModifyAnalysisView, n) => "Modify Analysis View", 
            var n when OutlineNodeTypesHelper.Matches(MoveAnalysisViews, n) => "Move Analysis Views " + PositioningText(), 
            var n when OutlineNodeTypesHelper.Matches(ReportDataItem, n) => "Data Item" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportColumn, n) => "Column" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportLayout, n) => "Layout" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportLabel, n) => "Label" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportSection, n) => "Section" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportSectionControl, n) => "Section Control" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportModifyDataItem, n) => "Modify Data Item" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportDataItemChange, n) => "Data Item Change" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(ReportAddColumns, n) => "Add Columns", 
            var n when OutlineNodeTypesHelper.Matches(ReportAddDataItems, n) => "Add Data Items " + PositioningText(), 
            var n when OutlineNodeTypesHelper.Matches(XmlPortNode, n) => "Xml Node" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(XmlPortTableElement, n) => "Table Element" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(XmlPortFieldAttribute, n) => "Field Attribute" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(XmlPortTextAttribute, n) => "Text Attribute" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(XmlPortFieldElement, n) => "FieldElement" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(XmlPortTextElement, n) => "Text Element" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Variable, n) => "Variable" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Trigger, n) => "Trigger" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(TriggerEvent, n) => "Trigger Event" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(EventPublisher, n) => "Event Publisher" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(EventSubscriber, n) => "Event Subscriber" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Event, n) => "Event" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(QueryDataItem, n) => "Data Item" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(QueryColumn, n) => "Column" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(QueryFilter, n) => "Filter" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            var n when OutlineNodeTypesHelper.Matches(Type, n) => "Type" + OutlineNodeTypesSupport.Suffix<char>(p, 's'), 
            _ => "?UNRECOGNIZED_NODE_TYPE¿", 
        };
        // text2 is the switch label unless plural output is asked for a page control or page
        // action declaration, in which case the group words Controls or Actions replace it. The
        // override tests this whole value, controls first, so a value with both a control and an
        // action bit becomes Controls.
        string text2;
        if (p && IsPageControlDeclaration)
        {
            text2 = "Controls";
        }
        else if (p && IsPageActionDeclaration)
        {
            text2 = "Actions";
        }
        else
        {
            string text3 = text;
            text2 = text3;
        }
        // Several kinds share a label: Field for TableField and PageField, Label for PageLabel and
        // ReportLabel, and Data Item or Column for both report and query kinds. The text is for
        // display and cannot be mapped back to a single flag.
        string input = text2;
        // Unless spaced is Some(true), every space is removed, so Request Page becomes RequestPage
        // and Add Controls Before becomes AddControlsBefore. The space inside Add Controls plus
        // the placement word is removed the same way.
        if ((object)spaced != null && spaced.Value)
        {
            return input;
        }
        return input.Replace(" ", "");
    }

    /// <summary>
    /// The single-flag Is properties from here on are Contains tests on the whole value, not on
    /// Concrete. A value carrying several kinds answers true for each of them.
    /// </summary>
    public bool IsModule => Contains(Module);

    public bool IsTableObject => Contains(TableObject);

    public bool IsTableExtensionObject => Contains(TableExtensionObject);

    public bool IsPageObject => Contains(PageObject);

    public bool IsPageExtensionObject => Contains(PageExtensionObject);

    public bool IsPageCustomizationObject => Contains(PageCustomizationObject);

    public bool IsEnumObject => Contains(EnumObject);

    public bool IsEnumExtensionObject => Contains(EnumExtensionObject);

    public bool IsCodeunitObject => Contains(CodeunitObject);

    public bool IsInterfaceObject => Contains(InterfaceObject);

    public bool IsQueryObject => Contains(QueryObject);

    public bool IsReportObject => Contains(ReportObject);

    public bool IsReportExtensionObject => Contains(ReportExtensionObject);

    public bool IsXmlPortObject => Contains(XmlPortObject);

    public bool IsControlAddInObject => Contains(ControlAddInObject);

    public bool IsDotNetObject => Contains(DotNetObject);

    public bool IsProfileObject => Contains(ProfileObject);

    public bool IsProfileExtensionObject => Contains(ProfileExtensionObject);

    public bool IsPermissionSetObject => Contains(PermissionSetObject);

    public bool IsPermissionSetExtensionObject => Contains(PermissionSetExtensionObject);

    public bool IsEntitlementObject => Contains(EntitlementObject);

    /// <summary>
    /// The reverse direction from the other tests: true when every bit of this value lies among the
    /// twenty object kinds, not when this contains one of them. TableObject gives true; TableObject
    /// | Virtual gives false because Virtual is outside AnyObject; None gives true because an empty
    /// set lies inside any set. Module and Type are outside AnyObject, so a module value gives
    /// false.
    /// </summary>
    public bool IsObject
    {
        get
        {
            if (initRank < 25) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            return _AnyObject.Contains(this);
        }
    }

    public bool IsNamespaceDeclaration => Contains(NamespaceDeclaration);

    public bool IsUsingDirective => Contains(UsingDirective);

    public bool IsImplementsInterface => Contains(ImplementsInterface);

    public bool IsExtendsObject => Contains(ExtendsObject);

    public bool IsCustomizesObject => Contains(CustomizesObject);

    public bool IsInterfaceImplementation => Contains(InterfaceImplementation);

    /// <summary>
    /// Tests ObjectCustomization only. CustomizesObject and PageCustomizationObject are other bits
    /// with their own properties.
    /// </summary>
    public bool IsCustomization => Contains(ObjectCustomization);

    /// <summary>
    /// Tests ObjectExtension only, not ExtendsObject or any of the per-kind extension objects such
    /// as TableExtensionObject.
    /// </summary>
    public bool IsExtensionObject => Contains(ObjectExtension);

    public bool IsVirtual => Contains(Virtual);

    public bool IsKey => Contains(TableKey);

    /// <summary>
    /// Tests only the TableField bit. A value with just SystemField or PageField is not a field
    /// here, and the IsPrimarily properties inherit that rule.
    /// </summary>
    public bool IsField => Contains(TableField);

    public bool IsDisabled => Contains(Disabled);

    public bool IsObsoletePending => Contains(ObsoletePending);

    public bool IsObsoleteRemoved => Contains(ObsoleteRemoved);

    public bool IsFieldModification => Contains(TableFieldModification);

    public bool IsFieldGroup => Contains(TableFieldGroup);

    public bool IsFieldGroupModification => Contains(TableFieldGroupModification);

    public bool IsTrigger => Contains(Trigger);

    public bool IsTriggerEvent => Contains(TriggerEvent);

    public bool IsEventPublisher => Contains(EventPublisher);

    public bool IsEventSubscriber => Contains(EventSubscriber);

    public bool IsEnumValue => Contains(EnumValue);

    public bool IsOptionValue => Contains(OptionValue);

    public bool IsDotNetAssembly => Contains(DotNetAssembly);

    public bool IsDotNetType => Contains(DotNetType);

    public bool IsRequestPage => Contains(RequestPage);

    /// <summary>
    /// True when any one of the eight control flags in PageControlDeclaration is set. The flags are
    /// tested separately because Contains on the union would need all eight.
    /// </summary>
    public bool IsPageControlDeclaration
    {
        get
        {
            if (!IsPageControlGroup && !IsPageControlArea && !IsPageLabel && !IsPagePart && !IsPageField && !IsPageChartPart && !IsPageSystemPart)
            {
                return IsPageUserControl;
            }
            return true;
        }
    }

    public bool IsPageControlGroup => Contains(PageControlGroup);

    public bool IsPageControlArea => Contains(PageControlArea);

    public bool IsPageLabel => Contains(PageLabel);

    public bool IsPagePart => Contains(PagePart);

    public bool IsPageField => Contains(PageField);

    public bool IsPageChartPart => Contains(PageChartPart);

    public bool IsPageSystemPart => Contains(PageSystemPart);

    public bool IsPageControlChange => Contains(PageControlChange);

    public bool IsPageUserControl => Contains(PageUserControl);

    /// <summary>
    /// Same one-of-eight test for the action flags, for the same reason as
    /// IsPageControlDeclaration.
    /// </summary>
    public bool IsPageActionDeclaration
    {
        get
        {
            if (!IsPageActionArea && !IsPageActionGroup && !IsPageAction && !IsPageActionRef && !IsPageCustomAction && !IsPageSystemAction && !IsPageFileUploadAction)
            {
                return IsPageActionSeparator;
            }
            return true;
        }
    }

    public bool IsPageActionArea => Contains(PageActionArea);

    public bool IsPageActionGroup => Contains(PageActionGroup);

    public bool IsPageAction => Contains(PageAction);

    public bool IsPageActionRef => Contains(PageActionRef);

    public bool IsPageCustomAction => Contains(PageCustomAction);

    public bool IsPageSystemAction => Contains(PageSystemAction);

    public bool IsPageFileUploadAction => Contains(PageFileUploadAction);

    public bool IsPageActionSeparator => Contains(PageActionSeparator);

    public bool IsPageActionChange => Contains(PageActionChange);

    public bool IsReportDataItem => Contains(ReportDataItem);

    public bool IsReportColumn => Contains(ReportColumn);

    public bool IsReportLayout => Contains(ReportLayout);

    public bool IsReportLabel => Contains(ReportLabel);

    public bool IsReportDataItemChange => Contains(ReportDataItemChange);

    /// <summary>
    /// True for any of four report dataset change kinds. Unlike IsReportDataItemChange, it also
    /// accepts the modify-data-item, add-columns and add-data-items kinds, which get different
    /// labels in ToPrettyString.
    /// </summary>
    public bool IsReportDataSetChange
    {
        get
        {
            if (!Contains(ReportDataItemChange) && !Contains(ReportModifyDataItem) && !Contains(ReportAddColumns))
            {
                return Contains(ReportAddDataItems);
            }
            return true;
        }
    }

    public bool IsReportExtensionRequestPage => Contains(ReportExtensionRequestPage);

    public bool IsQueryDataItem => Contains(QueryDataItem);

    public bool IsQueryColumn => Contains(QueryColumn);

    public bool IsQueryFilter => Contains(QueryFilter);

    public bool IsXmlPortNode => Contains(XmlPortNode);

    public bool IsTextConstant => Contains(TextConstant);

    /// <summary>
    /// Groups three kinds from different objects: report data items, query data items and XmlPort
    /// nodes. The other five XmlPort element and attribute flags do not count.
    /// </summary>
    public bool IsDataItem
    {
        get
        {
            if (!IsReportDataItem && !IsQueryDataItem)
            {
                return IsXmlPortNode;
            }
            return true;
        }
    }

    public bool IsVariable => Contains(Variable);

    public bool IsProcedure => Contains(Procedure);

    public bool IsParameter => Contains(Parameter);

    public bool IsEvent => Contains(Event);

    public bool IsAnnotation => Contains(Annotation);

    public bool IsProperty => Contains(Property);

    public bool IsView => Contains(PageView);

    public bool IsViewChange => Contains(PageViewChange);

    public bool IsAnalysisView => Contains(AnalysisView);

    public bool IsAnalysisViewChange => Contains(AnalysisViewChange);

    /// <summary>
    /// True for any of nine flags. This set differs from the ExtensionConstruct union: it includes
    /// AddControls, which that union lacks, and leaves out ObjectExtension, ObjectCustomization,
    /// ReportModifyDataItem, ReportAddColumns, ReportAddDataItems and TriggerEvent, so the two
    /// cannot stand in for each other.
    /// </summary>
    public bool IsExtensionDeclaration
    {
        get
        {
            if (!Contains(TableFieldModification) && !Contains(TableFieldGroupModification) && !Contains(PageControlChange) && !Contains(AddControls) && !Contains(PageActionChange) && !Contains(PageViewChange) && !Contains(AnalysisViewChange) && !Contains(ReportDataItemChange))
            {
                return Contains(ReportExtensionRequestPage);
            }
            return true;
        }
    }

    public bool IsColumn
    {
        get
        {
            // The ref readonly local reads this value in place, and either column bit is enough
            // for true.
            ref readonly OutlineNodeTypes @this = ref this;
            return @this.Contains(ReportColumn) || @this.Contains(QueryColumn);
        }
    }

    /// <summary>
    /// The four IsPrimarily properties classify a TableField by status, with Disabled ranked first.
    /// Enabled means none of the three status bits is set; disabled needs only Disabled; each
    /// obsolete property needs its own bit and no Disabled. TableField | Disabled | ObsoletePending
    /// is primarily disabled only, while TableField | ObsoletePending | ObsoleteRemoved is both
    /// primarily pending and primarily removed.
    /// </summary>
    public bool IsPrimarilyEnabledField
    {
        get
        {
            if (!IsField)
            {
                return false;
            }
            if (!IsDisabled && !IsObsoletePending)
            {
                return !IsObsoleteRemoved;
            }
            return false;
        }
    }

    /// <summary>
    /// Obsolete bits do not matter here: any TableField carrying Disabled is primarily disabled.
    /// </summary>
    public bool IsPrimarilyDisabledField
    {
        get
        {
            if (IsField)
            {
                return IsDisabled;
            }
            return false;
        }
    }

    /// <summary>
    /// False whenever Disabled is also set, even though the pending bit is present.
    /// </summary>
    public bool IsPrimarilyObsoletePendingField
    {
        get
        {
            if (!IsField || !IsObsoletePending)
            {
                return false;
            }
            return !IsDisabled;
        }
    }

    /// <summary>
    /// Mirrors IsPrimarilyObsoleteRemovedField's sibling for pending: it does not exclude a value
    /// that also carries ObsoletePending.
    /// </summary>
    public bool IsPrimarilyObsoleteRemovedField
    {
        get
        {
            if (!IsField || !IsObsoleteRemoved)
            {
                return false;
            }
            return !IsDisabled;
        }
    }

    /// <summary>
    /// Maps a value to the group it is listed under. Any control declaration gives the control
    /// union; otherwise any action declaration gives the action union; otherwise the value itself
    /// is returned. The two unions drop other bits such as status or placement, while the fallback
    /// keeps them.
    /// </summary>
    public OutlineNodeTypes CollectionType
    {
        get
        {
            if (IsPageControlDeclaration)
            {
                return PageControlDeclaration;
            }
            if (IsPageActionDeclaration)
            {
                return PageActionDeclaration;
            }
            return this;
        }
    }

    /// <summary>
    /// Maps the union tag of a page group kind: tags 1 to 4 give Fixed, Grid, Group and Repeater,
    /// and tag 0 or any other tag falls to CueGroup.
    /// </summary>
    public static OutlineNodeTypes OfPageGroupKind(global::Vallavan.Syntax.PageGroupKind kind)
    {
        return kind.Tag switch
        {
            1 => Fixed, 
            2 => Grid, 
            3 => Group, 
            4 => Repeater, 
            _ => CueGroup, 
        };
    }

    /// <summary>
    /// Tag 1 gives ScopeInternal, 2 gives ScopeProtected and 3 gives ScopeGlobal; tag 0 or any
    /// other tag gives ScopeLocal.
    /// </summary>
    public static OutlineNodeTypes OfProcedureScope(global::Vallavan.Syntax.ProcedureScope scope)
    {
        return scope.Tag switch
        {
            1 => ScopeInternal, 
            2 => ScopeProtected, 
            3 => ScopeGlobal, 
            _ => ScopeLocal, 
        };
    }

    /// <summary>
    /// Tags 0 to 3 give After, Before, First and Last, and anything else also gives After. Tag 0
    /// maps to After and tag 1 to Before, the reverse of the order PositioningText checks them in.
    /// </summary>
    public static OutlineNodeTypes OfPositioning(global::Vallavan.Syntax.Positioning psng)
    {
        return psng.Tag switch
        {
            0 => PositioningAfter, 
            1 => PositioningBefore, 
            2 => PositioningFirst, 
            3 => PositioningLast, 
            _ => PositioningAfter, 
        };
    }

    /// <summary>
    /// Combines the add-controls kind with one placement bit so ToPrettyString can append the
    /// placement word. For tag 1 the value is AddControls | PositioningBefore and its spaced label
    /// is Add Controls Before.
    /// </summary>
    public static OutlineNodeTypes AddControlsTo(global::Vallavan.Syntax.Positioning psng)
    {
        return AddControls | OfPositioning(psng);
    }

    /// <summary>
    /// Same pattern as AddControlsTo. The result carries exactly two bits, the move kind and the
    /// placement.
    /// </summary>
    public static OutlineNodeTypes MoveControlsTo(global::Vallavan.Syntax.Positioning psng)
    {
        return MoveControls | OfPositioning(psng);
    }

    public static OutlineNodeTypes AddActionsTo(global::Vallavan.Syntax.Positioning psng)
    {
        return AddActions | OfPositioning(psng);
    }

    public static OutlineNodeTypes MoveActionsTo(global::Vallavan.Syntax.Positioning psng)
    {
        return MoveActions | OfPositioning(psng);
    }

    /// <summary>
    /// Same pattern for page views. IsViewChange stays false for the result, because AddViews and
    /// PageViewChange are different bits.
    /// </summary>
    public static OutlineNodeTypes AddViewsTo(global::Vallavan.Syntax.Positioning psng)
    {
        return AddViews | OfPositioning(psng);
    }

    public static OutlineNodeTypes MoveViewsTo(global::Vallavan.Syntax.Positioning psng)
    {
        return MoveViews | OfPositioning(psng);
    }

    public static OutlineNodeTypes AddAnalysisViewsTo(global::Vallavan.Syntax.Positioning psng)
    {
        return AddAnalysisViews | OfPositioning(psng);
    }

    public static OutlineNodeTypes MoveAnalysisViewsTo(global::Vallavan.Syntax.Positioning psng)
    {
        return MoveAnalysisViews | OfPositioning(psng);
    }

    /// <summary>
    /// Pairs ReportAddDataItems with a placement. Its arm in ToPrettyString is the only report arm
    /// that appends PositioningText; Add Columns has none.
    /// </summary>
    public static OutlineNodeTypes AddDataItemsTo(global::Vallavan.Syntax.Positioning psng)
    {
        return ReportAddDataItems | OfPositioning(psng);
    }

    public static global::System.Collections.Generic.IEnumerable<OutlineNodeTypes> DeclarationOrder
    {
        // Builds a new sequence object on each read, starting from 0 and None. The enumeration
        // logic lives in the support type.
        get
        {
            OutlineNodeTypes outlineNodeTypes = default(OutlineNodeTypes);
            return new OutlineNodeTypesSupport.DeclarationOrderSequence(0, outlineNodeTypes);
        }
    }

    /// <summary>
    /// Starts from an empty vector and sets only the given index, so the result holds exactly one
    /// bit.
    /// </summary>
    internal static OutlineNodeTypes createWithBit(int index)
    {
        BitVector192 none = BitVector192.None;
        return new OutlineNodeTypes(none.On(index));
    }

    /// <summary>
    /// Advances the shared counter before building the flag, so successive calls during static
    /// initialization yield indices 1, 2, 3 and so on. A call made after initialization keeps
    /// counting from 129 and returns a fresh index that matches no named flag.
    /// </summary>
    internal static OutlineNodeTypes nextBit()
    {
        if (initRank < 1) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
        if (initRank < 1) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
        ++highestBit;
        if (initRank < 1) { global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
        return createWithBit(highestBit);
    }

    /// <summary>
    /// Delegates to the vector's Equals without a comparer, so two values are equal when their bit
    /// vectors are.
    /// </summary>
    public bool Equals(OutlineNodeTypes obj)
    {
        return bits.Equals(obj.bits);
    }

    /// <summary>
    /// Returns false for null or for other types, unlike CompareTo(object), which throws for them.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is OutlineNodeTypes)
        {
            return Equals((OutlineNodeTypes)obj);
        }
        return false;
    }

    /// <summary>
    /// C# runs every static field initializer above before this body, so all flags and unions
    /// already exist when init is reset here. Declaring a static constructor also makes type
    /// initialization happen at the first static member access or explicit constructor call, not at
    /// an earlier point of the runtime's choosing.
    /// </summary>
    static OutlineNodeTypes()
    {
        OutlineNodeTypesSupport.init = 0;
    }
}
