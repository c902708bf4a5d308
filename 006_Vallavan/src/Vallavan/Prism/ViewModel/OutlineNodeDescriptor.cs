/*
 * Defines two outline value types: a descriptor that pairs an OutlineNodeKind with a 16-bit
 * OutlineNodeAttrs flag set, and a four-case OutlineTypeGroup. The descriptor forwards most of its
 * questions to its kind or tests a bit in its attrs. It is rebuilt through the With* methods and
 * the static factories rather than changed in place. Equality, hashing and ordering on the
 * descriptor look at the kind first and then the attrs, so two descriptors match only when both
 * parts match. OutlineTypeGroup shares one instance per case, and its equality, hash and order all
 * come from the integer tag.
 */
namespace Vallavan.Prism.ViewModel
{
    #nullable enable
    /// <summary>
    /// An immutable pair of a node kind and its attribute flags. Both fields are readonly and set
    /// only by the constructors, so the With* members and CollectionType return new descriptors and
    /// leave the receiver as it was. Equality, hashing and ordering are all structural over the two
    /// fields. Sorting a list of descriptors therefore groups them by kind first and breaks ties by
    /// the numeric value of the attrs.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.StructAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute((global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType | global::Microsoft.FSharp.Core.SourceConstructFlags.SumType))]
    public readonly struct OutlineNodeDescriptor : global::System.IEquatable<global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// The kind is the primary key for ordering and the first part checked for equality. Every
        /// Is* property that is not about attributes reads this field alone.
        /// </summary>
        internal readonly global::Vallavan.Prism.ViewModel.OutlineNodeKind kind;
        /// <summary>
        /// The attrs are a flag set that the code casts to ushort, so it is treated as 16 unsigned
        /// bits when ordering and clearing. It is the secondary key after kind in CompareTo and
        /// Equals.
        /// </summary>
        internal readonly global::Vallavan.Prism.ViewModel.OutlineNodeAttrs attrs;
        /// <summary>
        /// Orders by kind first, using the kind's own structural CompareTo with the F# generic
        /// comparer. Only when the kinds tie are the attrs compared, as unsigned 16-bit numbers. A
        /// kind difference decides the result on its own, so a descriptor with a smaller kind sorts
        /// first even if its attrs are larger.
        /// </summary>
        public int CompareTo(global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor obj)
        {
            int num;
            global::System.Collections.IComparer genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            global::Vallavan.Prism.ViewModel.OutlineNodeKind x = this.kind;
            global::Vallavan.Prism.ViewModel.OutlineNodeKind obj2 = obj.kind;
            // The sign of num carries the kind comparison. Any non-zero value returns at once
            // without looking at attrs.
            num = x.CompareTo(obj2, genericComparer);
            if (num < 0)
            {
                return num;
            }
            else
            {
                if (num > 0)
                {
                    return num;
                }
                else
                {
                    // This comparer is fetched again but not passed to the attrs comparison, which
                    // uses plain integer comparison.
                    genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                    global::Vallavan.Prism.ViewModel.OutlineNodeAttrs x2 = this.attrs;
                    global::Vallavan.Prism.ViewModel.OutlineNodeAttrs obj3 = obj.attrs;
                    // This turns two unsigned 16-bit values into -1, 0 or 1 without subtracting.
                    // For example, attrs 5 against 3 gives 1 - 0 = 1, 3 against 5 gives 0 - 1 =
                    // -1, and equal values give 0.
                    return (((uint)(ushort)x2 > (uint)(ushort)obj3) ? 1 : 0) - (((uint)(ushort)x2 < (uint)(ushort)obj3) ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Unboxes obj to a descriptor before comparing. A boxed value of another type throws
        /// InvalidCastException and a null obj throws NullReferenceException, unlike
        /// Equals(object), which returns false in both cases.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor)obj);
        }

        /// <summary>
        /// The comparer supplied by the caller is used only for the kind part. The attrs tie-break
        /// below ignores comp and compares the raw 16-bit values, as the typed overload does.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor x = (global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor)obj;
            int num;
            global::Vallavan.Prism.ViewModel.OutlineNodeKind obj2 = this.kind;
            global::Vallavan.Prism.ViewModel.OutlineNodeKind obj3 = x.kind;
            // A non-zero result from the kind comparison is returned unchanged. Its magnitude
            // depends on OutlineNodeKind and may be other than 1.
            num = obj2.CompareTo(obj3, comp);
            if (num < 0)
            {
                return num;
            }
            else
            {
                if (num > 0)
                {
                    return num;
                }
                else
                {
                    global::Vallavan.Prism.ViewModel.OutlineNodeAttrs attrs = this.attrs;
                    global::Vallavan.Prism.ViewModel.OutlineNodeAttrs attrs2 = x.attrs;
                    // This is the same branch-free -1/0/1 sign computation as in the typed
                    // CompareTo, so both overloads order attrs the same way.
                    return (((uint)(ushort)attrs > (uint)(ushort)attrs2) ? 1 : 0) - (((uint)(ushort)attrs < (uint)(ushort)attrs2) ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Mixes attrs first and the kind's hash second, each step adding a fixed constant, the new
        /// part and a shifted copy of the running value. Because equal descriptors have equal kinds
        /// and attrs, they get equal hashes, which keeps dictionaries and sets keyed on descriptors
        /// consistent with Equals.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            int num = 0;
            // With num starting at 0 the shift terms vanish, so num becomes the constant plus the
            // attrs value. For attrs 2 that is -1640531527 + 2 = -1640531525.
            num = -1640531527 + ((ushort)this.attrs + ((num << 6) + (num >> 2)));
            int num4 = -1640531527;
            global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
            // The final value adds the constant, the kind's hash taken with the same comparer, and
            // (num << 6) + (num >> 2) of the attrs-mixed num. Arithmetic wraps silently on
            // overflow in the default unchecked context.
            return num4 + (outlineNodeKind.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        }

        /// <summary>
        /// Delegates to the comparer overload with the F# generic equality comparer. The plain hash
        /// then agrees with the structural equality used by F# collections and by Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality: the kinds must match under the supplied comparer, and then the
        /// attrs must be bit-for-bit equal. The attrs test ignores comp because a flag value has no
        /// inner structure to compare.
        /// </summary>
        public bool Equals(global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor obj, global::System.Collections.IEqualityComparer comp)
        {
            global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
            global::Vallavan.Prism.ViewModel.OutlineNodeKind obj2 = obj.kind;
            if (outlineNodeKind.Equals(obj2, comp))
            {
                return this.attrs == (obj.attrs);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false for null and for any object that is not a boxed descriptor. This lets
        /// mixed-type structural comparisons proceed without throwing.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            if (obj is global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor _arg)
            {
                return this.Equals(_arg, comp);
            }
            else
            {
                return false;
            }
        }

        // Full constructor
        public OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind kind, global::Vallavan.Prism.ViewModel.OutlineNodeAttrs attrs)
        {
            // No validation is done, so any kind can be combined with any attribute bits,
            // including combinations the Is* helpers never expect.
            this.kind = kind;
            this.attrs = attrs;
        }

        // Short constructor
        public OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind kind) : this(kind, default(global::Vallavan.Prism.ViewModel.OutlineNodeAttrs))
        {
        }

        /// <summary>
        /// Kind and Attrs expose the two fields read-only. A changed descriptor must be produced
        /// with WithKind, WithAttr, WithoutAttr or a constructor.
        /// </summary>
        public global::Vallavan.Prism.ViewModel.OutlineNodeKind Kind
        {
            get
            {
                return this.kind;
            }
        }
        public global::Vallavan.Prism.ViewModel.OutlineNodeAttrs Attrs
        {
            get
            {
                return this.attrs;
            }
        }
        /// <summary>
        /// HasFlag is true when every bit of Virtual is also set in attrs. Other flags set
        /// alongside it do not change the answer, so a node can be virtual and disabled at once.
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                return this.attrs.HasFlag(global::Vallavan.Prism.ViewModel.OutlineNodeAttrs.Virtual);
            }
        }
        /// <summary>
        /// ExtensionImport is tested the same way as the other attribute flags, independently of
        /// the kind. Any kind can carry it if the constructor or WithAttr added it.
        /// </summary>
        public bool IsExtensionImport
        {
            get
            {
                return this.attrs.HasFlag(global::Vallavan.Prism.ViewModel.OutlineNodeAttrs.ExtensionImport);
            }
        }
        /// <summary>
        /// IsDisabled reads only the Disabled bit. The combined answers that also depend on the
        /// kind come from the IsPrimarily* properties further down.
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                return this.attrs.HasFlag(global::Vallavan.Prism.ViewModel.OutlineNodeAttrs.Disabled);
            }
        }
        /// <summary>
        /// ObsoletePending and ObsoleteRemoved are separate bits tested independently. Nothing in
        /// this type stops both from being set at once, in which case both properties return true.
        /// </summary>
        public bool IsObsoletePending
        {
            get
            {
                return this.attrs.HasFlag(global::Vallavan.Prism.ViewModel.OutlineNodeAttrs.ObsoletePending);
            }
        }
        public bool IsObsoleteRemoved
        {
            get
            {
                return this.attrs.HasFlag(global::Vallavan.Prism.ViewModel.OutlineNodeAttrs.ObsoleteRemoved);
            }
        }
        /// <summary>
        /// From here on, each Is* property copies the kind and asks it the matching question. Attrs
        /// play no part, so, for example, a disabled or virtual module still reports IsModule as
        /// true.
        /// </summary>
        public bool IsModule
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsModule;
            }
        }
        /// <summary>
        /// Table, page, enum and the other object-type predicates forward to OutlineNodeKind
        /// unchanged. Whether a kind can answer true to more than one of them is decided there, not
        /// here.
        /// </summary>
        public bool IsTableObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsTableObject;
            }
        }
        public bool IsTableExtensionObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsTableExtensionObject;
            }
        }
        public bool IsPageObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageObject;
            }
        }
        public bool IsPageExtensionObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageExtensionObject;
            }
        }
        public bool IsPageCustomizationObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageCustomizationObject;
            }
        }
        public bool IsEnumObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsEnumObject;
            }
        }
        public bool IsEnumExtensionObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsEnumExtensionObject;
            }
        }
        public bool IsCodeunitObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsCodeunitObject;
            }
        }
        public bool IsInterfaceObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsInterfaceObject;
            }
        }
        public bool IsQueryObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsQueryObject;
            }
        }
        public bool IsReportObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsReportObject;
            }
        }
        public bool IsReportExtensionObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsReportExtensionObject;
            }
        }
        public bool IsXmlPortObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsXmlPortObject;
            }
        }
        public bool IsControlAddInObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsControlAddInObject;
            }
        }
        public bool IsDotNetObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsDotNetObject;
            }
        }
        public bool IsProfileObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsProfileObject;
            }
        }
        public bool IsProfileExtensionObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsProfileExtensionObject;
            }
        }
        public bool IsPermissionSetObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPermissionSetObject;
            }
        }
        public bool IsPermissionSetExtensionObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPermissionSetExtensionObject;
            }
        }
        public bool IsEntitlementObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsEntitlementObject;
            }
        }
        /// <summary>
        /// IsObject is also answered by the kind alone. Which kinds count as objects is defined
        /// inside OutlineNodeKind rather than by combining the specific object predicates in this
        /// struct.
        /// </summary>
        public bool IsObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsObject;
            }
        }
        /// <summary>
        /// The namespace, using, implements, extends and customizes predicates describe structural
        /// relations and are forwarded the same way as the object predicates.
        /// </summary>
        public bool IsNamespaceDeclaration
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsNamespaceDeclaration;
            }
        }
        public bool IsUsingDirective
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsUsingDirective;
            }
        }
        public bool IsImplementsInterface
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsImplementsInterface;
            }
        }
        public bool IsExtendsObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsExtendsObject;
            }
        }
        public bool IsCustomizesObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsCustomizesObject;
            }
        }
        public bool IsInterfaceImplementation
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsInterfaceImplementation;
            }
        }
        public bool IsInterfaceExtendedBy
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsInterfaceExtendedBy;
            }
        }
        public bool IsCustomization
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsCustomization;
            }
        }
        public bool IsExtensionObject
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsExtensionObject;
            }
        }
        /// <summary>
        /// The member-level predicates for keys, fields, triggers, events, enum and option values
        /// forward to the kind. Callers that also need the enabled, disabled or obsolete state
        /// should use the IsPrimarily* properties, which take attrs into account.
        /// </summary>
        public bool IsKey
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsKey;
            }
        }
        public bool IsField
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsField;
            }
        }
        public bool IsFieldModification
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsFieldModification;
            }
        }
        public bool IsFieldGroup
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsFieldGroup;
            }
        }
        public bool IsFieldGroupModification
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsFieldGroupModification;
            }
        }
        public bool IsTrigger
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsTrigger;
            }
        }
        public bool IsTriggerEvent
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsTriggerEvent;
            }
        }
        public bool IsEventPublisher
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsEventPublisher;
            }
        }
        public bool IsEventSubscriber
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsEventSubscriber;
            }
        }
        public bool IsEnumValue
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsEnumValue;
            }
        }
        public bool IsOptionValue
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsOptionValue;
            }
        }
        public bool IsDotNetAssembly
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsDotNetAssembly;
            }
        }
        public bool IsDotNetType
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsDotNetType;
            }
        }
        public bool IsRequestPage
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsRequestPage;
            }
        }
        /// <summary>
        /// The page control and page action predicates each map one-to-one onto a predicate of the
        /// kind. No grouping across them happens in this struct.
        /// </summary>
        public bool IsPageControlDeclaration
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageControlDeclaration;
            }
        }
        public bool IsPageControlGroup
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageControlGroup;
            }
        }
        public bool IsPageControlArea
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageControlArea;
            }
        }
        public bool IsPageLabel
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageLabel;
            }
        }
        public bool IsPagePart
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPagePart;
            }
        }
        public bool IsPageField
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageField;
            }
        }
        public bool IsPageChartPart
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageChartPart;
            }
        }
        public bool IsPageSystemPart
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageSystemPart;
            }
        }
        public bool IsPageControlChange
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageControlChange;
            }
        }
        public bool IsPageUserControl
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageUserControl;
            }
        }
        public bool IsPageActionDeclaration
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageActionDeclaration;
            }
        }
        public bool IsPageActionArea
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageActionArea;
            }
        }
        public bool IsPageActionGroup
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageActionGroup;
            }
        }
        public bool IsPageAction
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageAction;
            }
        }
        public bool IsPageActionRef
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageActionRef;
            }
        }
        public bool IsPageCustomAction
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageCustomAction;
            }
        }
        public bool IsPageSystemAction
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageSystemAction;
            }
        }
        public bool IsPageFileUploadAction
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageFileUploadAction;
            }
        }
        public bool IsPageActionSeparator
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageActionSeparator;
            }
        }
        public bool IsPageActionChange
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsPageActionChange;
            }
        }
        /// <summary>
        /// The report, query and xmlport member predicates also forward directly. IsColumn and
        /// ReportDataSetChange below are the only places here that combine two of them.
        /// </summary>
        public bool IsReportDataItem
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsReportDataItem;
            }
        }
        public bool IsReportColumn
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsReportColumn;
            }
        }
        public bool IsReportLayout
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsReportLayout;
            }
        }
        public bool IsReportLabel
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsReportLabel;
            }
        }
        public bool IsReportDataItemChange
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsReportDataItemChange;
            }
        }
        public bool IsReportExtensionRequestPage
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsReportExtensionRequestPage;
            }
        }
        public bool IsQueryDataItem
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsQueryDataItem;
            }
        }
        public bool IsQueryColumn
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsQueryColumn;
            }
        }
        public bool IsQueryFilter
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsQueryFilter;
            }
        }
        public bool IsXmlPortNode
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsXmlPortNode;
            }
        }
        public bool IsTextConstant
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsTextConstant;
            }
        }
        public bool IsDataItem
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsDataItem;
            }
        }
        /// <summary>
        /// IsVariable, IsUsedGlobalVariable, IsProcedure and IsParameter depend only on the kind.
        /// Procedure scope reaches a descriptor through its attrs, built by OfProcedureScope, not
        /// through these properties.
        /// </summary>
        public bool IsVariable
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsVariable;
            }
        }
        public bool IsUsedGlobalVariable
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsUsedGlobalVariable;
            }
        }
        public bool IsProcedure
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsProcedure;
            }
        }
        public bool IsParameter
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsParameter;
            }
        }
        public bool IsEvent
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsEvent;
            }
        }
        public bool IsAnnotation
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsAnnotation;
            }
        }
        public bool IsProperty
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsProperty;
            }
        }
        public bool IsView
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsView;
            }
        }
        public bool IsViewChange
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsViewChange;
            }
        }
        public bool IsAnalysisView
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsAnalysisView;
            }
        }
        public bool IsAnalysisViewChange
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsAnalysisViewChange;
            }
        }
        public bool IsExtensionDeclaration
        {
            get
            {
                global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
                return outlineNodeKind.IsExtensionDeclaration;
            }
        }
        /// <summary>
        /// True for either a report column or a query column. The report check runs first and
        /// short-circuits, so a kind reporting both still yields true once.
        /// </summary>
        public bool IsColumn
        {
            get
            {
                ref readonly global::Vallavan.Prism.ViewModel.OutlineNodeKind _this = ref this.kind;
                if (_this.IsReportColumn)
                {
                    return true;
                }
                else
                {
                    return _this.IsQueryColumn;
                }
            }
        }
        /// <summary>
        /// These four pass both kind and attrs to the kind. Unlike the plain Is* kind predicates,
        /// their results can change when an attribute flag is added or removed with WithAttr or
        /// WithoutAttr.
        /// </summary>
        public bool IsPrimarilyEnabledField
        {
            get
            {
                return this.kind.IsPrimarilyEnabledField(this.attrs);
            }
        }
        public bool IsPrimarilyDisabledField
        {
            get
            {
                return this.kind.IsPrimarilyDisabledField(this.attrs);
            }
        }
        public bool IsPrimarilyObsoletePendingField
        {
            get
            {
                return this.kind.IsPrimarilyObsoletePendingField(this.attrs);
            }
        }
        public bool IsPrimarilyObsoleteRemovedField
        {
            get
            {
                return this.kind.IsPrimarilyObsoleteRemovedField(this.attrs);
            }
        }
        /// <summary>
        /// ORs the bits of k into the current kind's value rather than replacing it, so the result
        /// keeps every bit that either kind had. When the current kind already has bits set that k
        /// lacks, those bits remain, and the attrs are carried over unchanged.
        /// </summary>
        public global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor WithKind(global::Vallavan.Prism.ViewModel.OutlineNodeKind k)
        {
            global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(new global::Vallavan.Prism.ViewModel.OutlineNodeKind(outlineNodeKind.value | k.value), this.attrs);
        }

        /// <summary>
        /// Adds the given flags with a bitwise OR and keeps the kind. Adding a flag that is already
        /// set returns an equal descriptor.
        /// </summary>
        public global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor WithAttr(global::Vallavan.Prism.ViewModel.OutlineNodeAttrs attr)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(this.kind, this.attrs | attr);
        }

        /// <summary>
        /// Clears the given bits by ANDing the 16-bit attrs with their complement. For example,
        /// attrs with Virtual and Disabled set, stripped of Disabled, keep only Virtual; stripping
        /// a flag that is not set leaves the attrs unchanged.
        /// </summary>
        public global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor WithoutAttr(global::Vallavan.Prism.ViewModel.OutlineNodeAttrs attr)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(this.kind, (global::Vallavan.Prism.ViewModel.OutlineNodeAttrs)(ushort)((ushort)(this.attrs) & ~(ushort)attr));
        }

        /// <summary>
        /// Swaps the kind for the kind's own CollectionType while keeping the attrs. Flags such as
        /// Disabled or a positioning therefore carry over to the collection descriptor.
        /// </summary>
        public global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor CollectionType
        {
            get
            {
                return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(this.kind.CollectionType, this.attrs);
            }
        }

        /// <summary>
        /// The text comes entirely from the attrs through OutlineNodeAttrsModule. The kind has no
        /// influence, so descriptors with the same positioning bits produce the same text.
        /// </summary>
        public string PositioningText()
        {
            return global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.PositioningText(this.attrs);
        }

        /// <summary>
        /// Both options default to false when the caller passes None, which F# represents as null,
        /// so calling with nulls gives the compact singular form. The kind and attrs are then
        /// formatted together by OutlineNodeKind.ToPrettyStringWithAttrs.
        /// </summary>
        public string ToPrettyString([global::Microsoft.FSharp.Core.OptionalArgument()] global::Microsoft.FSharp.Core.FSharpOption<bool>? spaced, [global::Microsoft.FSharp.Core.OptionalArgument()] global::Microsoft.FSharp.Core.FSharpOption<bool>? pluralized)
        {
            bool spaced_ = global::Microsoft.FSharp.Core.Operators.DefaultArg<bool>(spaced, false);
            bool pluralized_ = global::Microsoft.FSharp.Core.Operators.DefaultArg<bool>(pluralized, false);
            return global::Vallavan.Prism.ViewModel.OutlineNodeKind.ToPrettyStringWithAttrs(this.kind, this.attrs, spaced_, pluralized_);
        }

        /// <summary>
        /// ToString always asks for the spaced and pluralized form. Its output can therefore differ
        /// from ToPrettyString called with its defaults.
        /// </summary>
        public override string ToString()
        {
            return this.ToPrettyString(new global::Microsoft.FSharp.Core.FSharpOption<bool>(true), new global::Microsoft.FSharp.Core.FSharpOption<bool>(true));
        }

        /// <summary>
        /// True for a report data item change or a report extension request page. The data item
        /// check runs first and short-circuits.
        /// </summary>
        public bool ReportDataSetChange
        {
            get
            {
                ref readonly global::Vallavan.Prism.ViewModel.OutlineNodeKind _this = ref this.kind;
                if (_this.IsReportDataItemChange)
                {
                    return true;
                }
                else
                {
                    return _this.IsReportExtensionRequestPage;
                }
            }
        }

        /// <summary>
        /// Builds a descriptor with every attribute bit clear. It equals the one-argument
        /// constructor, which fills attrs with the default value, also zero.
        /// </summary>
        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor Of(global::Vallavan.Prism.ViewModel.OutlineNodeKind kind)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(kind, (global::Vallavan.Prism.ViewModel.OutlineNodeAttrs)(ushort)0);
        }

        /// <summary>
        /// Returns only an attrs value, not a descriptor. Callers combine it with a kind through
        /// the two-argument constructor or WithAttr.
        /// </summary>
        public static global::Vallavan.Prism.ViewModel.OutlineNodeAttrs OfProcedureScope(global::Vallavan.Syntax.ProcedureScope scope)
        {
            return global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfProcedureScope(scope);
        }

        /// <summary>
        /// Like OfProcedureScope, this returns bare attrs, which all of the positioned factory
        /// methods below reuse.
        /// </summary>
        public static global::Vallavan.Prism.ViewModel.OutlineNodeAttrs OfPositioning(global::Vallavan.Syntax.Positioning psng)
        {
            return global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng);
        }

        /// <summary>
        /// Each Add/Move factory pairs one fixed kind with the attrs derived from the positioning.
        /// Two calls with equal positionings therefore give equal descriptors.
        /// </summary>
        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor AddControlsTo(global::Vallavan.Syntax.Positioning psng)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.AddControls, global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng));
        }

        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor MoveControlsTo(global::Vallavan.Syntax.Positioning psng)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.MoveControls, global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng));
        }

        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor AddActionsTo(global::Vallavan.Syntax.Positioning psng)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.AddActions, global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng));
        }

        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor MoveActionsTo(global::Vallavan.Syntax.Positioning psng)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.MoveActions, global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng));
        }

        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor AddViewsTo(global::Vallavan.Syntax.Positioning psng)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.AddViews, global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng));
        }

        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor MoveViewsTo(global::Vallavan.Syntax.Positioning psng)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.MoveViews, global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng));
        }

        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor AddAnalysisViewsTo(global::Vallavan.Syntax.Positioning psng)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.AddAnalysisViews, global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng));
        }

        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor MoveAnalysisViewsTo(global::Vallavan.Syntax.Positioning psng)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.MoveAnalysisViews, global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng));
        }

        /// <summary>
        /// The public name omits the Report prefix, but the kind used is ReportAddDataItems.
        /// </summary>
        public static global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor AddDataItemsTo(global::Vallavan.Syntax.Positioning psng)
        {
            return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.ReportAddDataItems, global::Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(psng));
        }

        /// <summary>
        /// The typed equality uses the kind's default Equals rather than a supplied comparer, then
        /// compares the attrs bit for bit. It gives the same answer as the comparer overload when
        /// the kind compares equal both ways.
        /// </summary>
        public bool Equals(global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor obj)
        {
            global::Vallavan.Prism.ViewModel.OutlineNodeKind outlineNodeKind = this.kind;
            if (outlineNodeKind.Equals(obj.kind))
            {
                return this.attrs == (obj.attrs);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unboxes and defers to the typed Equals when obj holds a descriptor. Null or any other
        /// type yields false instead of throwing, unlike CompareTo(object).
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor _arg)
            {
                return this.Equals(_arg);
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A four-case group with one shared instance per case, created in the static fields. Equality,
    /// hashing and ordering depend only on the tag, so a separately constructed instance with the
    /// same tag still equals its shared case. The order is Code &lt; Data &lt; Layout &lt;
    /// Metadata, following tags 0 to 3.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute((global::Microsoft.FSharp.Core.SourceConstructFlags.SumType))]
    public sealed class OutlineTypeGroup : global::System.IEquatable<global::Vallavan.Prism.ViewModel.OutlineTypeGroup>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Vallavan.Prism.ViewModel.OutlineTypeGroup>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// The tag is the whole identity of a value: 0 is Code, 1 is Data, 2 is Layout and 3 is
        /// Metadata, as set by the static fields below.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Each case lives in one static readonly instance, so the case properties always hand back
        /// the same reference. Equality checks between those shared values end at the
        /// ReferenceEquals shortcut.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Vallavan.Prism.ViewModel.OutlineTypeGroup _unique_Code = new global::Vallavan.Prism.ViewModel.OutlineTypeGroup(0);

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Vallavan.Prism.ViewModel.OutlineTypeGroup _unique_Data = new global::Vallavan.Prism.ViewModel.OutlineTypeGroup(1);

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Vallavan.Prism.ViewModel.OutlineTypeGroup _unique_Layout = new global::Vallavan.Prism.ViewModel.OutlineTypeGroup(2);

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Vallavan.Prism.ViewModel.OutlineTypeGroup _unique_Metadata = new global::Vallavan.Prism.ViewModel.OutlineTypeGroup(3);

        /// <summary>
        /// The constructor is internal, so outside code reaches values only through the case
        /// properties. DynamicDependency asks the trimmer to keep this type's fields, nested types
        /// and properties, which reflection-based formatting such as ToString reads.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(((((( global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields) | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes) | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes) | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties) | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties), typeof(global::Vallavan.Prism.ViewModel.OutlineTypeGroup))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal OutlineTypeGroup(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Returns the shared tag-0 instance rather than allocating, so repeated reads give the
        /// same reference.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static global::Vallavan.Prism.ViewModel.OutlineTypeGroup Code
        {
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute((global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase), 0)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get
            {
                return global::Vallavan.Prism.ViewModel.OutlineTypeGroup._unique_Code;
            }
        }

        /// <summary>
        /// The Is* checks compare the tag rather than the reference. They stay correct for any
        /// instance with the right tag, not only the shared one.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsCode
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get
            {
                return (this.Tag == 0);
            }
        }
        /// <summary>
        /// Data is the shared tag-1 instance, returned without allocation like the other cases.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static global::Vallavan.Prism.ViewModel.OutlineTypeGroup Data
        {
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute((global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase), 1)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get
            {
                return global::Vallavan.Prism.ViewModel.OutlineTypeGroup._unique_Data;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsData
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get
            {
                return (this.Tag == 1);
            }
        }

        /// <summary>
        /// Layout is the shared tag-2 instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static global::Vallavan.Prism.ViewModel.OutlineTypeGroup Layout
        {
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute((global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase), 2)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get
            {
                return global::Vallavan.Prism.ViewModel.OutlineTypeGroup._unique_Layout;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsLayout
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get
            {
                return (this.Tag == 2);
            }
        }
        /// <summary>
        /// Metadata is the shared tag-3 instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static global::Vallavan.Prism.ViewModel.OutlineTypeGroup Metadata
        {
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute((global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase), 3)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get
            {
                return global::Vallavan.Prism.ViewModel.OutlineTypeGroup._unique_Metadata;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsMetadata
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get
            {
                return (this.Tag == 3);
            }
        }
        /// <summary>
        /// Tag exposes the raw 0 to 3 value. Both CompareTo overloads subtract tags, so the numeric
        /// order here is the sort order.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get
            {
                return this._tag;
            }
        }
        /// <summary>
        /// The DebuggerDisplay attribute on the class calls this method, and its nq specifier drops
        /// the quotes around the returned string. The text is produced by F#'s structured %A
        /// formatting.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.SpecialName]
        internal object __DebugDisplay()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.OutlineTypeGroup, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.OutlineTypeGroup, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Uses F# structured %A formatting on the value, so the printed text names the case rather
        /// than the tag number.
        /// </summary>
        public override string ToString()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.OutlineTypeGroup, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.OutlineTypeGroup, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.ViewModel.OutlineTypeGroup>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Returns the tag difference, so the result is not limited to -1, 0 or 1. For example,
        /// Code against Layout gives 0 - 2 = -2, and Metadata against Data gives 3 - 1 = 2; with
        /// tags 0 to 3 the subtraction cannot overflow.
        /// </summary>
        public int CompareTo(global::Vallavan.Prism.ViewModel.OutlineTypeGroup obj)
        {
            // Shared case instances match here and return 0 without reading tags.
            if (object.ReferenceEquals(this, obj))
            {
                return 0;
            }
            else
            {
                if (this is null)
                {
                    return -1;
                }
                else
                {
                    // A null other value sorts before any group, so a non-null receiver compares
                    // as greater and returns 1.
                    if (obj is null)
                    {
                        return 1;
                    }
                    else
                    {
                        int thisTag = this._tag;
                        int otherTag = obj._tag;
                        if (thisTag == otherTag)
                        {
                            return 0;
                        }
                        else
                        {
                            return thisTag - otherTag;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null obj casts to a null group and yields 1. An object of another type throws
        /// InvalidCastException from the cast.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((global::Vallavan.Prism.ViewModel.OutlineTypeGroup)obj);
        }

        /// <summary>
        /// The supplied comparer is not consulted, because a tag is a plain integer and needs no
        /// nested comparison. The result is the same as the typed overload.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            global::Vallavan.Prism.ViewModel.OutlineTypeGroup y = (global::Vallavan.Prism.ViewModel.OutlineTypeGroup)obj;
            if (object.ReferenceEquals(this, obj))
            {
                return 0;
            }
            else
            {
                if (this is null)
                {
                    return -1;
                }
                else
                {
                    if (obj is null)
                    {
                        return 1;
                    }
                    else
                    {
                        int thisTag = this._tag;
                        int otherTag = y._tag;
                        if (thisTag == otherTag)
                        {
                            return 0;
                        }
                        else
                        {
                            return thisTag - otherTag;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The hash is the tag itself, 0 to 3 for the four cases. This keeps it consistent with the
        /// tag-based Equals.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if (this is null)
            {
                return 0;
            }
            else
            {
                return this._tag;
            }
        }

          /// <summary>
          /// Delegates to the comparer overload, which ignores the comparer, so every path gives
          /// the same tag-valued hash.
          /// </summary>
          public sealed override int GetHashCode()
        {
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Reference equality answers the common case of two shared instances. Otherwise a null
        /// argument is unequal, and two non-null groups are equal exactly when their tags match.
        /// </summary>
        public bool Equals(global::Vallavan.Prism.ViewModel.OutlineTypeGroup obj, global::System.Collections.IEqualityComparer comp)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            else
            {
                if (this is null)
                {
                    return false;
                }
                else
                {
                    if (obj is null)
                    {
                        return false;
                    }
                    else
                    {
                        return (this._tag == obj._tag);
                    }
                }
            }
        }

        /// <summary>
        /// The type pattern does not match null, so both null and objects of other types fall to
        /// the default branch and return false.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            switch (obj)
            {
                case global::Vallavan.Prism.ViewModel.OutlineTypeGroup obj_nonnull:
                    return this.Equals(obj_nonnull, comp);
                default:
                    return false;
            }
        }

        /// <summary>
        /// This typed overload has the same logic as the comparer overload: reference check, null
        /// check, then tag comparison. IEquatable users and structural users therefore agree.
        /// </summary>
        public bool Equals(global::Vallavan.Prism.ViewModel.OutlineTypeGroup obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            else
            {
                if (this is null)
                {
                    return false;
                }
                else
                {
                    if (obj is null)
                    {
                        return false;
                    }
                    else
                    {
                        return (this._tag == obj._tag);
                    }
                }
            }
        }

        /// <summary>
        /// Routes boxed groups to the typed Equals and returns false for null or any other type.
        /// This keeps object.Equals and GetHashCode consistent for use as dictionary keys.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            switch (obj)
            {
                case global::Vallavan.Prism.ViewModel.OutlineTypeGroup obj_nonnull:
                    return this.Equals(obj_nonnull);
                default:
                    return false;
            }
        }

    }
}
