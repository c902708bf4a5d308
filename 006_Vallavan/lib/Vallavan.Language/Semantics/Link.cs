/*
 * Models a link as a closed family of sealed subclasses of Link, each carrying one integer Tag and
 * its own payload: an identifier, an optional second identifier, usage flags, an object reference,
 * a LinkInfo, a system field or a text position. Callers build links only through the static New*
 * factories and the shared VoidLink instance, because every constructor is internal. The Is*
 * predicates, Equals and GetHashCode all switch on Tag and then cast to the matching subclass.
 * Link.Functions builds on this: Localize, ObjectReference, Key, Kind and Name read these
 * subclasses and their Item/Item1 properties by type, name or reflection.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Semantics
{
    /// <summary>A link to a declaration or place: within an object (the local links, named by the
    /// declaration's identifier), to a whole object, or to a local link in a given object (an
    /// external reference).</summary>
    [Serializable]
    public abstract partial class Link : IEquatable<Link>
    {
        /// <summary>
        /// One constant per subclass, numbered 0 to 49 without gaps or repeats. Each subclass's Tag
        /// override must return its own constant, because Equals casts `other` to the subclass
        /// chosen by Tag; two subclasses sharing a value would make that cast throw. Adding a case
        /// takes a constant here, a sealed subclass, a factory, an Is* predicate, an Equals branch
        /// and a GetHashCode branch.
        /// </summary>
        public static class Tags
        {
            /// <summary>
            /// The payload-free case; Equals has no branch for it and reaches its default, so every
            /// void link equals every other void link.
            /// </summary>
            public const int VoidLink = 0;
            /// <summary>
            /// Links that name a whole object; IsAbsolute in Link.Functions is true for this tag
            /// and for ExternalReferenceLink.
            /// </summary>
            public const int ExternalObjectLink = 1;
            /// <summary>
            /// Links that pair an object with a local link; Localize unwraps exactly this tag.
            /// </summary>
            public const int ExternalReferenceLink = 2;
            public const int ProcedureLink = 3;
            public const int TriggerLink = 4;
            public const int PropertyLink = 5;
            public const int ConditionLink = 6;
            public const int TableRelationLink = 7;
            public const int PageControlLink = 8;
            public const int ReportColumnLink = 9;
            public const int DotNetTypeLink = 10;
            public const int SystemFieldLink = 11;
            /// <summary>
            /// Its payload is a plain int rather than an identifier, so Key reads it directly
            /// instead of going through TryKeyIdentifier.
            /// </summary>
            public const int CodeLineLink = 12;
            public const int DocumentationTriggerLink = 13;
            public const int FieldLink = 14;
            public const int KeyLink = 15;
            public const int FieldGroupLink = 16;
            public const int FieldModificationLink = 17;
            public const int FieldGroupModificationLink = 18;
            public const int EventLink = 19;
            public const int ParameterLink = 20;
            public const int VariableLink = 21;
            public const int AnnotationLink = 22;
            public const int OptionValueLink = 23;
            public const int EnumValueLink = 24;
            public const int PageControlAreaLink = 25;
            public const int PageControlChangeLink = 26;
            public const int PageActionLink = 27;
            public const int PageActionAreaLink = 28;
            public const int PageActionChangeLink = 29;
            public const int PageViewLink = 30;
            public const int PageViewChangeLink = 31;
            public const int AnalysisViewLink = 32;
            public const int AnalysisViewChangeLink = 33;
            public const int ReportDataItemLink = 34;
            public const int ReportLabelLink = 35;
            public const int ReportLayoutLink = 36;
            public const int ReportAddColumnsLink = 37;
            public const int ReportAddDataItemsLink = 38;
            public const int ReportModifyDataSetLink = 39;
            public const int RequestPageLink = 40;
            public const int QueryDataItemLink = 41;
            public const int QueryColumnLink = 42;
            public const int QueryFilterLink = 43;
            public const int XmlPortTableElementLink = 44;
            public const int XmlPortTextElementLink = 45;
            public const int XmlPortTextAttributeLink = 46;
            public const int XmlPortFieldElementLink = 47;
            public const int XmlPortFieldAttributeLink = 48;
            public const int DotNetAssemblyLink = 49;
        }

        /// <summary>
        /// Each sealed subclass overrides this with its own constant from Tags; nothing else in
        /// Link tells the cases apart, so Tag is what all the predicates and the equality switch
        /// dispatch on.
        /// </summary>
        public abstract int Tag { get; }
        /// <summary>
        /// Every Is* predicate is a single comparison against Tags; for example a FieldLink has Tag
        /// 14, so only IsFieldLink is true for it and all others are false.
        /// </summary>
        public bool IsVoidLink => Tag == Tags.VoidLink;
        /// <summary>
        /// Used by IsAbsolute, IsLocal and Format in Link.Functions; a whole-object link formats as
        /// just its object, with no kind or name.
        /// </summary>
        public bool IsExternalObjectLink => Tag == Tags.ExternalObjectLink;
        /// <summary>
        /// True only for the wrapper case; ObjectReference then reads the object from the wrapped
        /// LinkInfo rather than from Item1.
        /// </summary>
        public bool IsExternalReferenceLink => Tag == Tags.ExternalReferenceLink;
        public bool IsProcedureLink => Tag == Tags.ProcedureLink;
        public bool IsTriggerLink => Tag == Tags.TriggerLink;
        public bool IsPropertyLink => Tag == Tags.PropertyLink;
        public bool IsConditionLink => Tag == Tags.ConditionLink;
        public bool IsTableRelationLink => Tag == Tags.TableRelationLink;
        public bool IsPageControlLink => Tag == Tags.PageControlLink;
        public bool IsReportColumnLink => Tag == Tags.ReportColumnLink;
        public bool IsDotNetTypeLink => Tag == Tags.DotNetTypeLink;
        public bool IsSystemFieldLink => Tag == Tags.SystemFieldLink;
        /// <summary>
        /// Tested on the localized link by ParticipatesInHistory, so a code-line link is left out
        /// of history whether it stands alone or sits inside an external reference.
        /// </summary>
        public bool IsCodeLineLink => Tag == Tags.CodeLineLink;
        public bool IsDocumentationTriggerLink => Tag == Tags.DocumentationTriggerLink;
        public bool IsFieldLink => Tag == Tags.FieldLink;
        public bool IsKeyLink => Tag == Tags.KeyLink;
        public bool IsFieldGroupLink => Tag == Tags.FieldGroupLink;
        public bool IsFieldModificationLink => Tag == Tags.FieldModificationLink;
        public bool IsFieldGroupModificationLink => Tag == Tags.FieldGroupModificationLink;
        public bool IsEventLink => Tag == Tags.EventLink;
        public bool IsParameterLink => Tag == Tags.ParameterLink;
        public bool IsVariableLink => Tag == Tags.VariableLink;
        public bool IsAnnotationLink => Tag == Tags.AnnotationLink;
        public bool IsOptionValueLink => Tag == Tags.OptionValueLink;
        public bool IsEnumValueLink => Tag == Tags.EnumValueLink;
        public bool IsPageControlAreaLink => Tag == Tags.PageControlAreaLink;
        public bool IsPageControlChangeLink => Tag == Tags.PageControlChangeLink;
        public bool IsPageActionLink => Tag == Tags.PageActionLink;
        public bool IsPageActionAreaLink => Tag == Tags.PageActionAreaLink;
        public bool IsPageActionChangeLink => Tag == Tags.PageActionChangeLink;
        public bool IsPageViewLink => Tag == Tags.PageViewLink;
        public bool IsPageViewChangeLink => Tag == Tags.PageViewChangeLink;
        public bool IsAnalysisViewLink => Tag == Tags.AnalysisViewLink;
        public bool IsAnalysisViewChangeLink => Tag == Tags.AnalysisViewChangeLink;
        public bool IsReportDataItemLink => Tag == Tags.ReportDataItemLink;
        public bool IsReportLabelLink => Tag == Tags.ReportLabelLink;
        public bool IsReportLayoutLink => Tag == Tags.ReportLayoutLink;
        public bool IsReportAddColumnsLink => Tag == Tags.ReportAddColumnsLink;
        public bool IsReportAddDataItemsLink => Tag == Tags.ReportAddDataItemsLink;
        public bool IsReportModifyDataSetLink => Tag == Tags.ReportModifyDataSetLink;
        public bool IsRequestPageLink => Tag == Tags.RequestPageLink;
        public bool IsQueryDataItemLink => Tag == Tags.QueryDataItemLink;
        public bool IsQueryColumnLink => Tag == Tags.QueryColumnLink;
        public bool IsQueryFilterLink => Tag == Tags.QueryFilterLink;
        public bool IsXmlPortTableElementLink => Tag == Tags.XmlPortTableElementLink;
        public bool IsXmlPortTextElementLink => Tag == Tags.XmlPortTextElementLink;
        public bool IsXmlPortTextAttributeLink => Tag == Tags.XmlPortTextAttributeLink;
        public bool IsXmlPortFieldElementLink => Tag == Tags.XmlPortFieldElementLink;
        public bool IsXmlPortFieldAttributeLink => Tag == Tags.XmlPortFieldAttributeLink;
        public bool IsDotNetAssemblyLink => Tag == Tags.DotNetAssemblyLink;

        /// <summary>
        /// One shared instance created when the type is initialized; Globalize and WithView return
        /// it unchanged, and ReferenceEquals in Equals short-circuits when both sides are this
        /// instance.
        /// </summary>
        public static Link VoidLink { get; } = new _VoidLink();
        /// <summary>
        /// The second argument is optional usage metadata; the overload in Link.Functions passes
        /// ValueNone. Equals compares the metadata too, so two links to the same object differ when
        /// only one carries metadata, while IsEquivalentTo can still treat them as the same place.
        /// </summary>
        public static Link NewExternalObjectLink(global::Vallavan.Workspace.QualifiedObjectReference item1, FSharpValueOption<ObjectUsageMetadata> item2) => new ExternalObjectLink(item1, item2);
        /// <summary>
        /// Wraps a LinkInfo whole; Link.Functions builds one with LinkInfo.Create and rewrites it
        /// through `with` in WithView, WithCodeLineLink and Globalize, so this factory is the
        /// single way an external reference is made.
        /// </summary>
        public static Link NewExternalReferenceLink(LinkInfo item) => new ExternalReferenceLink(item);
        /// <summary>
        /// Item1 is the identifier TryKeyIdentifier finds by reflection, because it looks for a
        /// property named Item1 before Item; the optional second identifier and the usage flags
        /// still take part in equality and hashing.
        /// </summary>
        public static Link NewProcedureLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2, CodeUsageFlags item3) => new ProcedureLink(item1, item2, item3);
        public static Link NewTriggerLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2, CodeUsageFlags item3) => new TriggerLink(item1, item2, item3);
        /// <summary>
        /// PropertyLink, ConditionLink, TableRelationLink, PageControlLink, ReportColumnLink and
        /// DotNetTypeLink share this two-identifier shape without flags; IsProperty in
        /// Link.Functions is true only for the PropertyLink case.
        /// </summary>
        public static Link NewPropertyLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2) => new PropertyLink(item1, item2);
        public static Link NewConditionLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2) => new ConditionLink(item1, item2);
        public static Link NewTableRelationLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2) => new TableRelationLink(item1, item2);
        public static Link NewPageControlLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2) => new PageControlLink(item1, item2);
        public static Link NewReportColumnLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2) => new ReportColumnLink(item1, item2);
        public static Link NewDotNetTypeLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2) => new DotNetTypeLink(item1, item2);
        /// <summary>
        /// The payload is a SystemField, not an Identifier, so TryKeyIdentifier and Key yield none
        /// and Name falls back to the kind, "SystemField".
        /// </summary>
        public static Link NewSystemFieldLink(global::Vallavan.Syntax.SystemField item) => new SystemFieldLink(item);
        /// <summary>
        /// The int is the start index of a line in the object's text; Key returns it as is and
        /// LocalKey turns a missing key into -1.
        /// </summary>
        public static Link NewCodeLineLink(int item) => new CodeLineLink(item);
        /// <summary>
        /// Like a code-line link its payload is a text index that Key returns directly, but it does
        /// participate in history.
        /// </summary>
        public static Link NewDocumentationTriggerLink(int item) => new DocumentationTriggerLink(item);
        /// <summary>
        /// The single-identifier factories from here on all feed TryKeyIdentifier through the Item
        /// property, so Key becomes the identifier's Position.StartIndex and Name its Name.
        /// </summary>
        public static Link NewFieldLink(global::Vallavan.Syntax.Identifier item) => new FieldLink(item);
        public static Link NewKeyLink(global::Vallavan.Syntax.Identifier item) => new KeyLink(item);
        public static Link NewFieldGroupLink(global::Vallavan.Syntax.Identifier item) => new FieldGroupLink(item);
        public static Link NewFieldModificationLink(global::Vallavan.Syntax.Identifier item) => new FieldModificationLink(item);
        public static Link NewFieldGroupModificationLink(global::Vallavan.Syntax.Identifier item) => new FieldGroupModificationLink(item);
        public static Link NewEventLink(global::Vallavan.Syntax.Identifier item) => new EventLink(item);
        public static Link NewParameterLink(global::Vallavan.Syntax.Identifier item) => new ParameterLink(item);
        public static Link NewVariableLink(global::Vallavan.Syntax.Identifier item) => new VariableLink(item);
        public static Link NewAnnotationLink(global::Vallavan.Syntax.Identifier item) => new AnnotationLink(item);
        public static Link NewOptionValueLink(global::Vallavan.Syntax.Identifier item) => new OptionValueLink(item);
        public static Link NewEnumValueLink(global::Vallavan.Syntax.Identifier item) => new EnumValueLink(item);
        public static Link NewPageControlAreaLink(global::Vallavan.Syntax.Identifier item) => new PageControlAreaLink(item);
        public static Link NewPageControlChangeLink(global::Vallavan.Syntax.Identifier item) => new PageControlChangeLink(item);
        public static Link NewPageActionLink(global::Vallavan.Syntax.Identifier item) => new PageActionLink(item);
        public static Link NewPageActionAreaLink(global::Vallavan.Syntax.Identifier item) => new PageActionAreaLink(item);
        public static Link NewPageActionChangeLink(global::Vallavan.Syntax.Identifier item) => new PageActionChangeLink(item);
        public static Link NewPageViewLink(global::Vallavan.Syntax.Identifier item) => new PageViewLink(item);
        public static Link NewPageViewChangeLink(global::Vallavan.Syntax.Identifier item) => new PageViewChangeLink(item);
        public static Link NewAnalysisViewLink(global::Vallavan.Syntax.Identifier item) => new AnalysisViewLink(item);
        public static Link NewAnalysisViewChangeLink(global::Vallavan.Syntax.Identifier item) => new AnalysisViewChangeLink(item);
        public static Link NewReportDataItemLink(global::Vallavan.Syntax.Identifier item) => new ReportDataItemLink(item);
        public static Link NewReportLabelLink(global::Vallavan.Syntax.Identifier item) => new ReportLabelLink(item);
        public static Link NewReportLayoutLink(global::Vallavan.Syntax.Identifier item) => new ReportLayoutLink(item);
        public static Link NewReportAddColumnsLink(global::Vallavan.Syntax.Identifier item) => new ReportAddColumnsLink(item);
        public static Link NewReportAddDataItemsLink(global::Vallavan.Syntax.Identifier item) => new ReportAddDataItemsLink(item);
        public static Link NewReportModifyDataSetLink(global::Vallavan.Syntax.Identifier item) => new ReportModifyDataSetLink(item);
        public static Link NewRequestPageLink(global::Vallavan.Syntax.Identifier item) => new RequestPageLink(item);
        public static Link NewQueryDataItemLink(global::Vallavan.Syntax.Identifier item) => new QueryDataItemLink(item);
        public static Link NewQueryColumnLink(global::Vallavan.Syntax.Identifier item) => new QueryColumnLink(item);
        public static Link NewQueryFilterLink(global::Vallavan.Syntax.Identifier item) => new QueryFilterLink(item);
        public static Link NewXmlPortTableElementLink(global::Vallavan.Syntax.Identifier item) => new XmlPortTableElementLink(item);
        public static Link NewXmlPortTextElementLink(global::Vallavan.Syntax.Identifier item) => new XmlPortTextElementLink(item);
        public static Link NewXmlPortTextAttributeLink(global::Vallavan.Syntax.Identifier item) => new XmlPortTextAttributeLink(item);
        public static Link NewXmlPortFieldElementLink(global::Vallavan.Syntax.Identifier item) => new XmlPortFieldElementLink(item);
        public static Link NewXmlPortFieldAttributeLink(global::Vallavan.Syntax.Identifier item) => new XmlPortFieldAttributeLink(item);
        public static Link NewDotNetAssemblyLink(global::Vallavan.Syntax.Identifier item) => new DotNetAssemblyLink(item);

        /// <summary>
        /// Its name starts with an underscore; Kind strips that and the trailing "Link", so a void
        /// link reports the kind "Void", though Format prints it as an empty string.
        /// </summary>
        [Serializable]
        internal sealed class _VoidLink : Link { public override int Tag => Tags.VoidLink; }
        [Serializable]
        public sealed partial class ExternalObjectLink : Link
        {
            /// <summary>
            /// Fields are read directly by Equals and GetHashCode; the public properties below only
            /// expose them. Both are readonly, so a link never changes after construction and is
            /// safe as a dictionary key.
            /// </summary>
            internal readonly global::Vallavan.Workspace.QualifiedObjectReference _item1;
            internal readonly FSharpValueOption<ObjectUsageMetadata> _item2;
            /// <summary>
            /// ObjectReference in Link.Functions reads this property for whole-object links;
            /// TryKeyIdentifier also finds it by the name Item1 but discards it because it is not
            /// an Identifier, so the kind "ExternalObject" stands in for the name.
            /// </summary>
            public global::Vallavan.Workspace.QualifiedObjectReference Item1 => _item1;
            public FSharpValueOption<ObjectUsageMetadata> Item2 => _item2;
            /// <summary>
            /// Internal, so code outside the assembly must use NewExternalObjectLink; no argument
            /// is checked, and a null object reference is stored as given.
            /// </summary>
            internal ExternalObjectLink(global::Vallavan.Workspace.QualifiedObjectReference item1, FSharpValueOption<ObjectUsageMetadata> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            /// <summary>
            /// Returns 1; Format leaves the local part empty for this tag, so with withObject it
            /// prints only the formatted object.
            /// </summary>
            public override int Tag => Tags.ExternalObjectLink;
        }
        [Serializable]
        public sealed partial class ExternalReferenceLink : Link
        {
            /// <summary>
            /// The wrapped LinkInfo carries the object, the local link, the resolution, the view,
            /// the line number and a ShowInBaseObject flag, judging by how Link.Functions reads and
            /// rebuilds it.
            /// </summary>
            internal readonly LinkInfo _item;
            public LinkInfo Item => _item;
            /// <summary>
            /// Stores the LinkInfo as passed; the with-expressions in Link.Functions always create
            /// a new LinkInfo and a new wrapper rather than changing this one.
            /// </summary>
            internal ExternalReferenceLink(LinkInfo item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ExternalReferenceLink;
        }
        [Serializable]
        public sealed partial class ProcedureLink : Link
        {
            /// <summary>
            /// The first identifier drives Key and Name; the second is an optional value and the
            /// flags distinguish otherwise identical procedure links in equality.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly FSharpValueOption<global::Vallavan.Syntax.Identifier> _item2;
            /// <summary>
            /// Part of equality and hashing: two procedure links with the same identifiers but
            /// different usage flags are unequal and usually hash differently.
            /// </summary>
            internal readonly CodeUsageFlags _item3;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public FSharpValueOption<global::Vallavan.Syntax.Identifier> Item2 => _item2;
            public CodeUsageFlags Item3 => _item3;
            /// <summary>
            /// Takes all three parts positionally; the order matches Item1, Item2 and Item3 and the
            /// order Equals compares them in.
            /// </summary>
            internal ProcedureLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2, CodeUsageFlags item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.ProcedureLink;
        }
        [Serializable]
        public sealed partial class TriggerLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly FSharpValueOption<global::Vallavan.Syntax.Identifier> _item2;
            internal readonly CodeUsageFlags _item3;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public FSharpValueOption<global::Vallavan.Syntax.Identifier> Item2 => _item2;
            public CodeUsageFlags Item3 => _item3;
            internal TriggerLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2, CodeUsageFlags item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.TriggerLink;
        }
        [Serializable]
        public sealed partial class PropertyLink : Link
        {
            /// <summary>
            /// Same shape as the procedure case without flags; Kind comes out as "Property" from
            /// the type name.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly FSharpValueOption<global::Vallavan.Syntax.Identifier> _item2;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public FSharpValueOption<global::Vallavan.Syntax.Identifier> Item2 => _item2;
            internal PropertyLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PropertyLink;
        }
        [Serializable]
        public sealed partial class ConditionLink : Link
        {
            /// <summary>
            /// Kind here is "Condition"; both identifiers count for equality even though only Item1
            /// supplies Key.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly FSharpValueOption<global::Vallavan.Syntax.Identifier> _item2;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public FSharpValueOption<global::Vallavan.Syntax.Identifier> Item2 => _item2;
            internal ConditionLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ConditionLink;
        }
        [Serializable]
        public sealed partial class TableRelationLink : Link
        {
            /// <summary>
            /// Kind is "TableRelation"; Format with an identifier named Amount would give
            /// "TableRelation Amount".
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly FSharpValueOption<global::Vallavan.Syntax.Identifier> _item2;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public FSharpValueOption<global::Vallavan.Syntax.Identifier> Item2 => _item2;
            internal TableRelationLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.TableRelationLink;
        }
        [Serializable]
        public sealed partial class PageControlLink : Link
        {
            /// <summary>
            /// Kind is "PageControl"; the area and change variants further down are separate
            /// single-identifier cases with their own tags, so they never equal this one.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly FSharpValueOption<global::Vallavan.Syntax.Identifier> _item2;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public FSharpValueOption<global::Vallavan.Syntax.Identifier> Item2 => _item2;
            internal PageControlLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PageControlLink;
        }
        [Serializable]
        public sealed partial class ReportColumnLink : Link
        {
            /// <summary>
            /// Kind is "ReportColumn"; Item1 gives the text position used as Key.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly FSharpValueOption<global::Vallavan.Syntax.Identifier> _item2;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public FSharpValueOption<global::Vallavan.Syntax.Identifier> Item2 => _item2;
            internal ReportColumnLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ReportColumnLink;
        }
        [Serializable]
        public sealed partial class DotNetTypeLink : Link
        {
            /// <summary>
            /// Kind is "DotNetType", distinct from the single-identifier DotNetAssemblyLink at tag
            /// 49.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly FSharpValueOption<global::Vallavan.Syntax.Identifier> _item2;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public FSharpValueOption<global::Vallavan.Syntax.Identifier> Item2 => _item2;
            internal DotNetTypeLink(global::Vallavan.Syntax.Identifier item1, FSharpValueOption<global::Vallavan.Syntax.Identifier> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.DotNetTypeLink;
        }
        [Serializable]
        public sealed partial class SystemFieldLink : Link
        {
            /// <summary>
            /// Kind is "SystemField"; equality delegates to whatever equality SystemField defines.
            /// </summary>
            internal readonly global::Vallavan.Syntax.SystemField _item;
            public global::Vallavan.Syntax.SystemField Item => _item;
            internal SystemFieldLink(global::Vallavan.Syntax.SystemField item)
            {
                this._item = item;
            }
            public override int Tag => Tags.SystemFieldLink;
        }
        [Serializable]
        public sealed partial class CodeLineLink : Link
        {
            /// <summary>
            /// Kind is "CodeLine"; WithCodeLineLink creates these, either standalone or as the
            /// local part of an external reference.
            /// </summary>
            internal readonly int _item;
            public int Item => _item;
            internal CodeLineLink(int item)
            {
                this._item = item;
            }
            public override int Tag => Tags.CodeLineLink;
        }
        [Serializable]
        public sealed partial class DocumentationTriggerLink : Link
        {
            /// <summary>
            /// Kind is "DocumentationTrigger"; Item is an int, so the reflection in
            /// TryKeyIdentifier finds it but rejects it as not an Identifier.
            /// </summary>
            internal readonly int _item;
            public int Item => _item;
            internal DocumentationTriggerLink(int item)
            {
                this._item = item;
            }
            public override int Tag => Tags.DocumentationTriggerLink;
        }
        [Serializable]
        public sealed partial class FieldLink : Link
        {
            /// <summary>
            /// Kind is "Field"; Format without an object gives "Field" followed by the identifier's
            /// name, for example "Field Amount".
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal FieldLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldLink;
        }
        [Serializable]
        public sealed partial class KeyLink : Link
        {
            /// <summary>
            /// Kind is "Key"; IsKey in Link.Functions is true only for this tag, not for any other
            /// identifier-carrying case.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal KeyLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.KeyLink;
        }
        [Serializable]
        public sealed partial class FieldGroupLink : Link
        {
            /// <summary>
            /// Kind is "FieldGroup"; a field group and a field group modification with the same
            /// identifier are unequal because their tags are 16 and 18.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal FieldGroupLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldGroupLink;
        }
        [Serializable]
        public sealed partial class FieldModificationLink : Link
        {
            /// <summary>
            /// Kind is "FieldModification", tag 17, separate from the plain field case at tag 14.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal FieldModificationLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldModificationLink;
        }
        [Serializable]
        public sealed partial class FieldGroupModificationLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal FieldGroupModificationLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldGroupModificationLink;
        }
        [Serializable]
        public sealed partial class EventLink : Link
        {
            /// <summary>
            /// Kind is "Event"; equality compares only the identifier, with no flags as in the
            /// procedure and trigger cases.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal EventLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.EventLink;
        }
        [Serializable]
        public sealed partial class ParameterLink : Link
        {
            /// <summary>
            /// Kind is "Parameter", tag 20; Key is the parameter identifier's start index.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal ParameterLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ParameterLink;
        }
        [Serializable]
        public sealed partial class VariableLink : Link
        {
            /// <summary>
            /// Kind is "Variable", tag 21; a variable and a parameter with an equal identifier are
            /// still unequal links.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal VariableLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.VariableLink;
        }
        [Serializable]
        public sealed partial class AnnotationLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal AnnotationLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.AnnotationLink;
        }
        [Serializable]
        public sealed partial class OptionValueLink : Link
        {
            /// <summary>
            /// Kind is "OptionValue", tag 23.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal OptionValueLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.OptionValueLink;
        }
        [Serializable]
        public sealed partial class EnumValueLink : Link
        {
            /// <summary>
            /// Kind is "EnumValue", tag 24; it differs from OptionValueLink only by tag, which is
            /// enough to keep the two apart in equality and hashing.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal EnumValueLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.EnumValueLink;
        }
        [Serializable]
        public sealed partial class PageControlAreaLink : Link
        {
            /// <summary>
            /// Kind is "PageControlArea", tag 25.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageControlAreaLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageControlAreaLink;
        }
        [Serializable]
        public sealed partial class PageControlChangeLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageControlChangeLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageControlChangeLink;
        }
        [Serializable]
        public sealed partial class PageActionLink : Link
        {
            /// <summary>
            /// Kind is "PageAction", tag 27; the area and change variants at 28 and 29 follow the
            /// same pattern.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageActionLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageActionLink;
        }
        [Serializable]
        public sealed partial class PageActionAreaLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageActionAreaLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageActionAreaLink;
        }
        [Serializable]
        public sealed partial class PageActionChangeLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageActionChangeLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageActionChangeLink;
        }
        [Serializable]
        public sealed partial class PageViewLink : Link
        {
            /// <summary>
            /// Kind is "PageView", tag 30.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageViewLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageViewLink;
        }
        [Serializable]
        public sealed partial class PageViewChangeLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageViewChangeLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageViewChangeLink;
        }
        [Serializable]
        public sealed partial class AnalysisViewLink : Link
        {
            /// <summary>
            /// Kind is "AnalysisView", tag 32.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal AnalysisViewLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.AnalysisViewLink;
        }
        [Serializable]
        public sealed partial class AnalysisViewChangeLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal AnalysisViewChangeLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.AnalysisViewChangeLink;
        }
        [Serializable]
        public sealed partial class ReportDataItemLink : Link
        {
            /// <summary>
            /// Kind is "ReportDataItem", tag 34.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal ReportDataItemLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportDataItemLink;
        }
        [Serializable]
        public sealed partial class ReportLabelLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal ReportLabelLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportLabelLink;
        }
        [Serializable]
        public sealed partial class ReportLayoutLink : Link
        {
            /// <summary>
            /// Kind is "ReportLayout", tag 36.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal ReportLayoutLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportLayoutLink;
        }
        [Serializable]
        public sealed partial class ReportAddColumnsLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal ReportAddColumnsLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportAddColumnsLink;
        }
        [Serializable]
        public sealed partial class ReportAddDataItemsLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal ReportAddDataItemsLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportAddDataItemsLink;
        }
        [Serializable]
        public sealed partial class ReportModifyDataSetLink : Link
        {
            /// <summary>
            /// Kind is "ReportModifyDataSet", tag 39.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal ReportModifyDataSetLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportModifyDataSetLink;
        }
        [Serializable]
        public sealed partial class RequestPageLink : Link
        {
            /// <summary>
            /// Kind is "RequestPage", tag 40.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal RequestPageLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.RequestPageLink;
        }
        [Serializable]
        public sealed partial class QueryDataItemLink : Link
        {
            /// <summary>
            /// Kind is "QueryDataItem", tag 41; column and filter follow at 42 and 43.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal QueryDataItemLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.QueryDataItemLink;
        }
        [Serializable]
        public sealed partial class QueryColumnLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal QueryColumnLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.QueryColumnLink;
        }
        [Serializable]
        public sealed partial class QueryFilterLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal QueryFilterLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.QueryFilterLink;
        }
        [Serializable]
        public sealed partial class XmlPortTableElementLink : Link
        {
            /// <summary>
            /// Kind is "XmlPortTableElement", tag 44.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal XmlPortTableElementLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortTableElementLink;
        }
        [Serializable]
        public sealed partial class XmlPortTextElementLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal XmlPortTextElementLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortTextElementLink;
        }
        [Serializable]
        public sealed partial class XmlPortTextAttributeLink : Link
        {
            /// <summary>
            /// Kind is "XmlPortTextAttribute", tag 46.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal XmlPortTextAttributeLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortTextAttributeLink;
        }
        [Serializable]
        public sealed partial class XmlPortFieldElementLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal XmlPortFieldElementLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortFieldElementLink;
        }
        [Serializable]
        public sealed partial class XmlPortFieldAttributeLink : Link
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal XmlPortFieldAttributeLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortFieldAttributeLink;
        }
        [Serializable]
        public sealed partial class DotNetAssemblyLink : Link
        {
            /// <summary>
            /// Kind is "DotNetAssembly", tag 49, the highest constant in Tags.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal DotNetAssemblyLink(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.DotNetAssemblyLink;
        }

        /// <summary>
        /// Structural equality: same instance, else same Tag and equal payload fields compared one
        /// by one with EqualityComparer&lt;T&gt;.Default, which also copes with null fields. For
        /// example two FieldLinks holding equal identifiers are equal, while a FieldLink and a
        /// KeyLink holding the same identifier are not, because their tags differ. IsEquivalentTo
        /// in Link.Functions calls this first and only then compares objects through the symbol
        /// index.
        /// </summary>
        public bool Equals(Link other)
        {
            // Covers the shared VoidLink and any link compared with itself without looking at the
            // payload.
            if (ReferenceEquals(this, other)) return true;
            // Rejects null and different kinds; once tags match, the casts below cannot fail as
            // long as each tag belongs to exactly one subclass.
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Both the object reference and the optional metadata must match; a link with
                // metadata never equals the same object without it.
                case Tags.ExternalObjectLink: { var a = (ExternalObjectLink)this; var b = (ExternalObjectLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Workspace.QualifiedObjectReference>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<ObjectUsageMetadata>>.Default.Equals(a._item2, b._item2); }
                // Delegates to LinkInfo's own equality, so view, line number and the local link
                // all count as far as LinkInfo compares them.
                case Tags.ExternalReferenceLink: { var a = (ExternalReferenceLink)this; var b = (ExternalReferenceLink)other; return global::System.Collections.Generic.EqualityComparer<LinkInfo>.Default.Equals(a._item, b._item); }
                // Procedure and trigger links compare three parts, flags included; the flags are
                // the only difference between two otherwise identical usages.
                case Tags.ProcedureLink: { var a = (ProcedureLink)this; var b = (ProcedureLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<CodeUsageFlags>.Default.Equals(a._item3, b._item3); }
                case Tags.TriggerLink: { var a = (TriggerLink)this; var b = (TriggerLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<CodeUsageFlags>.Default.Equals(a._item3, b._item3); }
                case Tags.PropertyLink: { var a = (PropertyLink)this; var b = (PropertyLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item2, b._item2); }
                case Tags.ConditionLink: { var a = (ConditionLink)this; var b = (ConditionLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item2, b._item2); }
                case Tags.TableRelationLink: { var a = (TableRelationLink)this; var b = (TableRelationLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item2, b._item2); }
                case Tags.PageControlLink: { var a = (PageControlLink)this; var b = (PageControlLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item2, b._item2); }
                case Tags.ReportColumnLink: { var a = (ReportColumnLink)this; var b = (ReportColumnLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item2, b._item2); }
                case Tags.DotNetTypeLink: { var a = (DotNetTypeLink)this; var b = (DotNetTypeLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpValueOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item2, b._item2); }
                // Compares the SystemField values with their default comparer.
                case Tags.SystemFieldLink: { var a = (SystemFieldLink)this; var b = (SystemFieldLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.SystemField>.Default.Equals(a._item, b._item); }
                // Compares the text indices as plain ints: code-line links at 120 and 120 are
                // equal, at 120 and 121 are not.
                case Tags.CodeLineLink: { var a = (CodeLineLink)this; var b = (CodeLineLink)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._item, b._item); }
                case Tags.DocumentationTriggerLink: { var a = (DocumentationTriggerLink)this; var b = (DocumentationTriggerLink)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._item, b._item); }
                case Tags.FieldLink: { var a = (FieldLink)this; var b = (FieldLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.KeyLink: { var a = (KeyLink)this; var b = (KeyLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.FieldGroupLink: { var a = (FieldGroupLink)this; var b = (FieldGroupLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.FieldModificationLink: { var a = (FieldModificationLink)this; var b = (FieldModificationLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.FieldGroupModificationLink: { var a = (FieldGroupModificationLink)this; var b = (FieldGroupModificationLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.EventLink: { var a = (EventLink)this; var b = (EventLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.ParameterLink: { var a = (ParameterLink)this; var b = (ParameterLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.VariableLink: { var a = (VariableLink)this; var b = (VariableLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.AnnotationLink: { var a = (AnnotationLink)this; var b = (AnnotationLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.OptionValueLink: { var a = (OptionValueLink)this; var b = (OptionValueLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.EnumValueLink: { var a = (EnumValueLink)this; var b = (EnumValueLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.PageControlAreaLink: { var a = (PageControlAreaLink)this; var b = (PageControlAreaLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.PageControlChangeLink: { var a = (PageControlChangeLink)this; var b = (PageControlChangeLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.PageActionLink: { var a = (PageActionLink)this; var b = (PageActionLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.PageActionAreaLink: { var a = (PageActionAreaLink)this; var b = (PageActionAreaLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.PageActionChangeLink: { var a = (PageActionChangeLink)this; var b = (PageActionChangeLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.PageViewLink: { var a = (PageViewLink)this; var b = (PageViewLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.PageViewChangeLink: { var a = (PageViewChangeLink)this; var b = (PageViewChangeLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.AnalysisViewLink: { var a = (AnalysisViewLink)this; var b = (AnalysisViewLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.AnalysisViewChangeLink: { var a = (AnalysisViewChangeLink)this; var b = (AnalysisViewChangeLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.ReportDataItemLink: { var a = (ReportDataItemLink)this; var b = (ReportDataItemLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.ReportLabelLink: { var a = (ReportLabelLink)this; var b = (ReportLabelLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.ReportLayoutLink: { var a = (ReportLayoutLink)this; var b = (ReportLayoutLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.ReportAddColumnsLink: { var a = (ReportAddColumnsLink)this; var b = (ReportAddColumnsLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.ReportAddDataItemsLink: { var a = (ReportAddDataItemsLink)this; var b = (ReportAddDataItemsLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.ReportModifyDataSetLink: { var a = (ReportModifyDataSetLink)this; var b = (ReportModifyDataSetLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.RequestPageLink: { var a = (RequestPageLink)this; var b = (RequestPageLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.QueryDataItemLink: { var a = (QueryDataItemLink)this; var b = (QueryDataItemLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.QueryColumnLink: { var a = (QueryColumnLink)this; var b = (QueryColumnLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.QueryFilterLink: { var a = (QueryFilterLink)this; var b = (QueryFilterLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortTableElementLink: { var a = (XmlPortTableElementLink)this; var b = (XmlPortTableElementLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortTextElementLink: { var a = (XmlPortTextElementLink)this; var b = (XmlPortTextElementLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortTextAttributeLink: { var a = (XmlPortTextAttributeLink)this; var b = (XmlPortTextAttributeLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortFieldElementLink: { var a = (XmlPortFieldElementLink)this; var b = (XmlPortFieldElementLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortFieldAttributeLink: { var a = (XmlPortFieldAttributeLink)this; var b = (XmlPortFieldAttributeLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.DotNetAssemblyLink: { var a = (DotNetAssemblyLink)this; var b = (DotNetAssemblyLink)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                // Only tag 0, the void link, has no branch and lands here; two void links are
                // therefore equal even when they are different instances, for example one produced
                // by deserialization. A new tag added without a branch would also land here and
                // make all links of that kind equal.
                default: return true;
            }
        }
        /// <summary>
        /// Returns false for null and for any object that is not a Link, then uses the typed
        /// overload.
        /// </summary>
        public override bool Equals(object obj) => obj is Link other && Equals(other);
        /// <summary>
        /// Mixes the Tag with exactly the fields Equals compares for that tag, so equal links
        /// always get equal hashes. System.HashCode is seeded per process, so these values change
        /// between runs and must not be stored.
        /// </summary>
        public override int GetHashCode()
        {
            // Add accepts null values, hashing them as zero, so links with null payload fields
            // still hash.
            var h = new HashCode();
            // Adding the tag first makes a FieldLink and a KeyLink with the same identifier hash
            // differently in most cases, though equality does not rely on it.
            h.Add(Tag);
            switch (Tag)
            {
                // Hashes the object and the metadata, matching the two fields Equals compares for
                // this tag.
                case Tags.ExternalObjectLink: { var x = (ExternalObjectLink)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.ExternalReferenceLink: { var x = (ExternalReferenceLink)this; h.Add(x._item); break; }
                case Tags.ProcedureLink: { var x = (ProcedureLink)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.TriggerLink: { var x = (TriggerLink)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.PropertyLink: { var x = (PropertyLink)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.ConditionLink: { var x = (ConditionLink)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.TableRelationLink: { var x = (TableRelationLink)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.PageControlLink: { var x = (PageControlLink)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.ReportColumnLink: { var x = (ReportColumnLink)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.DotNetTypeLink: { var x = (DotNetTypeLink)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.SystemFieldLink: { var x = (SystemFieldLink)this; h.Add(x._item); break; }
                case Tags.CodeLineLink: { var x = (CodeLineLink)this; h.Add(x._item); break; }
                case Tags.DocumentationTriggerLink: { var x = (DocumentationTriggerLink)this; h.Add(x._item); break; }
                case Tags.FieldLink: { var x = (FieldLink)this; h.Add(x._item); break; }
                case Tags.KeyLink: { var x = (KeyLink)this; h.Add(x._item); break; }
                case Tags.FieldGroupLink: { var x = (FieldGroupLink)this; h.Add(x._item); break; }
                case Tags.FieldModificationLink: { var x = (FieldModificationLink)this; h.Add(x._item); break; }
                case Tags.FieldGroupModificationLink: { var x = (FieldGroupModificationLink)this; h.Add(x._item); break; }
                case Tags.EventLink: { var x = (EventLink)this; h.Add(x._item); break; }
                case Tags.ParameterLink: { var x = (ParameterLink)this; h.Add(x._item); break; }
                case Tags.VariableLink: { var x = (VariableLink)this; h.Add(x._item); break; }
                case Tags.AnnotationLink: { var x = (AnnotationLink)this; h.Add(x._item); break; }
                case Tags.OptionValueLink: { var x = (OptionValueLink)this; h.Add(x._item); break; }
                case Tags.EnumValueLink: { var x = (EnumValueLink)this; h.Add(x._item); break; }
                case Tags.PageControlAreaLink: { var x = (PageControlAreaLink)this; h.Add(x._item); break; }
                case Tags.PageControlChangeLink: { var x = (PageControlChangeLink)this; h.Add(x._item); break; }
                case Tags.PageActionLink: { var x = (PageActionLink)this; h.Add(x._item); break; }
                case Tags.PageActionAreaLink: { var x = (PageActionAreaLink)this; h.Add(x._item); break; }
                case Tags.PageActionChangeLink: { var x = (PageActionChangeLink)this; h.Add(x._item); break; }
                case Tags.PageViewLink: { var x = (PageViewLink)this; h.Add(x._item); break; }
                case Tags.PageViewChangeLink: { var x = (PageViewChangeLink)this; h.Add(x._item); break; }
                case Tags.AnalysisViewLink: { var x = (AnalysisViewLink)this; h.Add(x._item); break; }
                case Tags.AnalysisViewChangeLink: { var x = (AnalysisViewChangeLink)this; h.Add(x._item); break; }
                case Tags.ReportDataItemLink: { var x = (ReportDataItemLink)this; h.Add(x._item); break; }
                case Tags.ReportLabelLink: { var x = (ReportLabelLink)this; h.Add(x._item); break; }
                case Tags.ReportLayoutLink: { var x = (ReportLayoutLink)this; h.Add(x._item); break; }
                case Tags.ReportAddColumnsLink: { var x = (ReportAddColumnsLink)this; h.Add(x._item); break; }
                case Tags.ReportAddDataItemsLink: { var x = (ReportAddDataItemsLink)this; h.Add(x._item); break; }
                case Tags.ReportModifyDataSetLink: { var x = (ReportModifyDataSetLink)this; h.Add(x._item); break; }
                case Tags.RequestPageLink: { var x = (RequestPageLink)this; h.Add(x._item); break; }
                case Tags.QueryDataItemLink: { var x = (QueryDataItemLink)this; h.Add(x._item); break; }
                case Tags.QueryColumnLink: { var x = (QueryColumnLink)this; h.Add(x._item); break; }
                case Tags.QueryFilterLink: { var x = (QueryFilterLink)this; h.Add(x._item); break; }
                case Tags.XmlPortTableElementLink: { var x = (XmlPortTableElementLink)this; h.Add(x._item); break; }
                case Tags.XmlPortTextElementLink: { var x = (XmlPortTextElementLink)this; h.Add(x._item); break; }
                case Tags.XmlPortTextAttributeLink: { var x = (XmlPortTextAttributeLink)this; h.Add(x._item); break; }
                case Tags.XmlPortFieldElementLink: { var x = (XmlPortFieldElementLink)this; h.Add(x._item); break; }
                case Tags.XmlPortFieldAttributeLink: { var x = (XmlPortFieldAttributeLink)this; h.Add(x._item); break; }
                // Void links add nothing after the tag, so they all share one hash, consistent
                // with the default branch of Equals.
                case Tags.DotNetAssemblyLink: { var x = (DotNetAssemblyLink)this; h.Add(x._item); break; }
            }
            // Folds the added values into one int.
            return h.ToHashCode();
        }
        /// <summary>
        /// Both null gives true, exactly one null gives false; otherwise the left operand's Equals
        /// decides, which already treats a null right operand as unequal.
        /// </summary>
        public static bool operator ==(Link a, Link b) => a is null ? b is null : a.Equals(b);
        /// <summary>
        /// Defined as the negation of ==, so the two operators can never disagree.
        /// </summary>
        public static bool operator !=(Link a, Link b) => !(a == b);
    }
}
