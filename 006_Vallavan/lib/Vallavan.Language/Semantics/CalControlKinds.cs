/*
 * Three closed sets of C/AL kinds, each held as an int tag behind a private constructor. None of
 * these classes creates an instance of itself. Equality and hashing go by the tag alone, so two
 * instances with the same tag are interchangeable. Each kind is tested through its Is properties.
 */
namespace Vallavan.Semantics
{
    // The kinds of C/AL form controls, report sections and section controls, as the node path
    // mappings test them. The AL language model reads no C/AL objects, so nothing makes one yet.

    /// <summary>The kind of a C/AL form control.</summary>
    [Serializable]
    public sealed class FormControlKind : IEquatable<FormControlKind>
    {
        /// <summary>
        /// The tag values are what Tag holds. Equals and GetHashCode compare and return them
        /// directly, so changing a value changes which instances count as equal.
        /// </summary>
        public static class Tags
        {
            /// <summary>
            /// Unknown has no Is property, so an instance tagged 12 answers false to all twelve Is
            /// tests.
            /// </summary>
            public const int Command = 0, Static = 1, Multiline = 2, Combobox = 3, RadioButton = 4, Checkbox = 5,
                ColorField = 6, Picture = 7, ActiveX = 8, FramedOleObjectField = 9, Image = 10, TabCaption = 11, Unknown = 12;
        }
        /// <summary>
        /// The constructor is private and takes any int. A tag outside 0 to 12 is kept as given and
        /// also answers false to every Is test.
        /// </summary>
        FormControlKind(int tag) => Tag = tag;
        public int Tag { get; }
        public bool IsCommand => Tag == Tags.Command;
        public bool IsStatic => Tag == Tags.Static;
        public bool IsMultiline => Tag == Tags.Multiline;
        public bool IsCombobox => Tag == Tags.Combobox;
        public bool IsRadioButton => Tag == Tags.RadioButton;
        public bool IsCheckbox => Tag == Tags.Checkbox;
        public bool IsColorField => Tag == Tags.ColorField;
        public bool IsPicture => Tag == Tags.Picture;
        public bool IsActiveX => Tag == Tags.ActiveX;
        public bool IsFramedOleObjectField => Tag == Tags.FramedOleObjectField;
        public bool IsImage => Tag == Tags.Image;
        public bool IsTabCaption => Tag == Tags.TabCaption;
        /// <summary>
        /// A null other gives false rather than throwing.
        /// </summary>
        public bool Equals(FormControlKind other) => other is not null && Tag == other.Tag;
        /// <summary>
        /// obj as FormControlKind turns a value of any other type into null, so Equals(object)
        /// returns false for it.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as FormControlKind);
        /// <summary>
        /// Returns the tag itself, so equal kinds always hash alike and each kind gets its own hash
        /// value.
        /// </summary>
        public override int GetHashCode() => Tag;
    }

    /// <summary>The kind of a control in a C/AL report section.</summary>
    [Serializable]
    public sealed class SectionControlKind : IEquatable<SectionControlKind>
    {
        public static class Tags
        {
            /// <summary>
            /// These values differ from FormControlKind's for the same names. For example, Combobox
            /// is 2 here but 3 there, so tags are not comparable across the two classes.
            /// </summary>
            public const int Command = 0, Static = 1, Combobox = 2, Checkbox = 3, RulerLine = 4, Image = 5, ActiveX = 6, Unknown = 7;
        }
        /// <summary>
        /// Private like the other constructors; SectionControlKind has no Is property for Unknown
        /// (7).
        /// </summary>
        SectionControlKind(int tag) => Tag = tag;
        public int Tag { get; }
        public bool IsCommand => Tag == Tags.Command;
        public bool IsStatic => Tag == Tags.Static;
        public bool IsCombobox => Tag == Tags.Combobox;
        public bool IsCheckbox => Tag == Tags.Checkbox;
        public bool IsRulerLine => Tag == Tags.RulerLine;
        public bool IsImage => Tag == Tags.Image;
        public bool IsActiveX => Tag == Tags.ActiveX;
        public bool Equals(SectionControlKind other) => other is not null && Tag == other.Tag;
        public override bool Equals(object obj) => Equals(obj as SectionControlKind);
        public override int GetHashCode() => Tag;
    }

    /// <summary>The type of a C/AL report section.</summary>
    [Serializable]
    public sealed class ReportSectionType : IEquatable<ReportSectionType>
    {
        public static class Tags
        {
            /// <summary>
            /// This set has no Unknown value; all nine tags have an Is property below.
            /// </summary>
            public const int ReportHeader = 0, ReportFooter = 1, Header = 2, Detail = 3, Footer = 4,
                DetailHeader = 5, DetailFooter = 6, PageHeader = 7, PageFooter = 8;
        }
        /// <summary>
        /// Like the two classes above, an instance is compared and hashed by this tag only.
        /// </summary>
        ReportSectionType(int tag) => Tag = tag;
        public int Tag { get; }
        public bool IsReportHeader => Tag == Tags.ReportHeader;
        public bool IsReportFooter => Tag == Tags.ReportFooter;
        public bool IsHeaderSection => Tag == Tags.Header;
        public bool IsDetailSection => Tag == Tags.Detail;
        public bool IsFooterSection => Tag == Tags.Footer;
        public bool IsDetailHeaderSection => Tag == Tags.DetailHeader;
        public bool IsDetailFooterSection => Tag == Tags.DetailFooter;
        public bool IsPageHeaderSection => Tag == Tags.PageHeader;
        public bool IsPageFooterSection => Tag == Tags.PageFooter;
        /// <summary>
        /// Equality is by tag, not by reference, so two separately made instances of the same
        /// section type are equal.
        /// </summary>
        public bool Equals(ReportSectionType other) => other is not null && Tag == other.Tag;
        public override bool Equals(object obj) => Equals(obj as ReportSectionType);
        public override int GetHashCode() => Tag;
    }
}
