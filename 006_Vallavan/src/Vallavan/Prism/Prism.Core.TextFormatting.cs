/*
 * Holds two small WPF text helpers. CodeLineText owns one formatted TextLine and releases it when
 * disposed, so a holder of many code lines can free their layout objects one at a time.
 * ElementTypography answers each typography feature by reading the matching Typography attached
 * property from an element at the moment of the read. When it was given no element, it reads that
 * property's registered default metadata instead. Neither class copies anything: each keeps the
 * reference it was built with.
 */
using System.Windows;
using System.Windows.Documents;

namespace Vallavan.Prism.ViewModel
{
    // The members of two classes of Prism.Core.Contracts.cs, which declares only their fields.

    /// <summary>A formatted code line; disposing it lets its TextLine go.</summary>
    internal sealed partial class CodeLineText
    {
        /// <summary>
        /// Takes the line as given and disposes it later through Dispose. A null line is accepted,
        /// and Dispose then does nothing.
        /// </summary>
        public CodeLineText(System.Windows.Media.TextFormatting.TextLine line)
        {
            this.line = line;
        }

        /// <summary>
        /// Implemented explicitly, so it runs only through an IDisposable reference, such as a
        /// using statement, and not as a public method of CodeLineText.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            // The null check turns a second Dispose, or a Dispose after construction with null,
            // into a no-op instead of touching a released line.
            this.line?.Dispose();
            // Dropping the reference lets the released TextLine be collected while this wrapper
            // stays reachable, and keeps a later Dispose from disposing it again.
            this.line = null;
        }
    }

    /// <summary>
    /// The typography an element's Typography attached properties give (its style's setters
    /// included); without an element, WPF's defaults.
    /// </summary>
    internal sealed partial class ElementTypography
    {
        /// <summary>
        /// A null element is allowed and switches every property below to defaults. The element is
        /// read afresh on each property get, so a value or style set on it after construction shows
        /// in later reads.
        /// </summary>
        public ElementTypography(DependencyObject element)
        {
            this.element = element;
        }

        /// <summary>
        /// Each property follows one pattern. With no element, the boxed DefaultValue of the
        /// attached property's default metadata is unboxed to the property's type. With an element,
        /// the Typography getter returns the value the dependency property system resolves, which
        /// covers a style setter as well as a local value. For example, an element whose style sets
        /// AnnotationAlternates to 2 reads 2 here, while no element reads the registered default.
        /// </summary>
        public override int AnnotationAlternates => this.element == null ? (int)Typography.AnnotationAlternatesProperty.DefaultMetadata.DefaultValue : Typography.GetAnnotationAlternates(this.element);
        /// <summary>
        /// Enum-valued features go through the same unboxing cast, which needs the stored default
        /// to be exactly that enum type.
        /// </summary>
        public override FontCapitals Capitals => this.element == null ? (FontCapitals)Typography.CapitalsProperty.DefaultMetadata.DefaultValue : Typography.GetCapitals(this.element);
        public override bool CapitalSpacing => this.element == null ? (bool)Typography.CapitalSpacingProperty.DefaultMetadata.DefaultValue : Typography.GetCapitalSpacing(this.element);
        public override bool CaseSensitiveForms => this.element == null ? (bool)Typography.CaseSensitiveFormsProperty.DefaultMetadata.DefaultValue : Typography.GetCaseSensitiveForms(this.element);
        public override bool ContextualAlternates => this.element == null ? (bool)Typography.ContextualAlternatesProperty.DefaultMetadata.DefaultValue : Typography.GetContextualAlternates(this.element);
        public override bool ContextualLigatures => this.element == null ? (bool)Typography.ContextualLigaturesProperty.DefaultMetadata.DefaultValue : Typography.GetContextualLigatures(this.element);
        /// <summary>
        /// Integer features such as ContextualSwashes pick an alternate by index. When there is no
        /// element, the default metadata supplies that index.
        /// </summary>
        public override int ContextualSwashes => this.element == null ? (int)Typography.ContextualSwashesProperty.DefaultMetadata.DefaultValue : Typography.GetContextualSwashes(this.element);
        public override bool DiscretionaryLigatures => this.element == null ? (bool)Typography.DiscretionaryLigaturesProperty.DefaultMetadata.DefaultValue : Typography.GetDiscretionaryLigatures(this.element);
        public override bool EastAsianExpertForms => this.element == null ? (bool)Typography.EastAsianExpertFormsProperty.DefaultMetadata.DefaultValue : Typography.GetEastAsianExpertForms(this.element);
        public override FontEastAsianLanguage EastAsianLanguage => this.element == null ? (FontEastAsianLanguage)Typography.EastAsianLanguageProperty.DefaultMetadata.DefaultValue : Typography.GetEastAsianLanguage(this.element);
        public override FontEastAsianWidths EastAsianWidths => this.element == null ? (FontEastAsianWidths)Typography.EastAsianWidthsProperty.DefaultMetadata.DefaultValue : Typography.GetEastAsianWidths(this.element);
        public override FontFraction Fraction => this.element == null ? (FontFraction)Typography.FractionProperty.DefaultMetadata.DefaultValue : Typography.GetFraction(this.element);
        public override bool HistoricalForms => this.element == null ? (bool)Typography.HistoricalFormsProperty.DefaultMetadata.DefaultValue : Typography.GetHistoricalForms(this.element);
        public override bool HistoricalLigatures => this.element == null ? (bool)Typography.HistoricalLigaturesProperty.DefaultMetadata.DefaultValue : Typography.GetHistoricalLigatures(this.element);
        public override bool Kerning => this.element == null ? (bool)Typography.KerningProperty.DefaultMetadata.DefaultValue : Typography.GetKerning(this.element);
        public override bool MathematicalGreek => this.element == null ? (bool)Typography.MathematicalGreekProperty.DefaultMetadata.DefaultValue : Typography.GetMathematicalGreek(this.element);
        public override FontNumeralAlignment NumeralAlignment => this.element == null ? (FontNumeralAlignment)Typography.NumeralAlignmentProperty.DefaultMetadata.DefaultValue : Typography.GetNumeralAlignment(this.element);
        public override FontNumeralStyle NumeralStyle => this.element == null ? (FontNumeralStyle)Typography.NumeralStyleProperty.DefaultMetadata.DefaultValue : Typography.GetNumeralStyle(this.element);
        public override bool SlashedZero => this.element == null ? (bool)Typography.SlashedZeroProperty.DefaultMetadata.DefaultValue : Typography.GetSlashedZero(this.element);
        public override bool StandardLigatures => this.element == null ? (bool)Typography.StandardLigaturesProperty.DefaultMetadata.DefaultValue : Typography.GetStandardLigatures(this.element);
        public override int StandardSwashes => this.element == null ? (int)Typography.StandardSwashesProperty.DefaultMetadata.DefaultValue : Typography.GetStandardSwashes(this.element);
        public override int StylisticAlternates => this.element == null ? (int)Typography.StylisticAlternatesProperty.DefaultMetadata.DefaultValue : Typography.GetStylisticAlternates(this.element);
        /// <summary>
        /// The twenty stylistic sets are separate attached properties, each read on its own.
        /// Turning one on at the element leaves the others at their own resolved values.
        /// </summary>
        public override bool StylisticSet1 => this.element == null ? (bool)Typography.StylisticSet1Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet1(this.element);
        public override bool StylisticSet2 => this.element == null ? (bool)Typography.StylisticSet2Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet2(this.element);
        public override bool StylisticSet3 => this.element == null ? (bool)Typography.StylisticSet3Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet3(this.element);
        public override bool StylisticSet4 => this.element == null ? (bool)Typography.StylisticSet4Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet4(this.element);
        public override bool StylisticSet5 => this.element == null ? (bool)Typography.StylisticSet5Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet5(this.element);
        public override bool StylisticSet6 => this.element == null ? (bool)Typography.StylisticSet6Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet6(this.element);
        public override bool StylisticSet7 => this.element == null ? (bool)Typography.StylisticSet7Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet7(this.element);
        public override bool StylisticSet8 => this.element == null ? (bool)Typography.StylisticSet8Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet8(this.element);
        public override bool StylisticSet9 => this.element == null ? (bool)Typography.StylisticSet9Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet9(this.element);
        public override bool StylisticSet10 => this.element == null ? (bool)Typography.StylisticSet10Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet10(this.element);
        public override bool StylisticSet11 => this.element == null ? (bool)Typography.StylisticSet11Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet11(this.element);
        public override bool StylisticSet12 => this.element == null ? (bool)Typography.StylisticSet12Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet12(this.element);
        public override bool StylisticSet13 => this.element == null ? (bool)Typography.StylisticSet13Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet13(this.element);
        public override bool StylisticSet14 => this.element == null ? (bool)Typography.StylisticSet14Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet14(this.element);
        public override bool StylisticSet15 => this.element == null ? (bool)Typography.StylisticSet15Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet15(this.element);
        public override bool StylisticSet16 => this.element == null ? (bool)Typography.StylisticSet16Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet16(this.element);
        public override bool StylisticSet17 => this.element == null ? (bool)Typography.StylisticSet17Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet17(this.element);
        public override bool StylisticSet18 => this.element == null ? (bool)Typography.StylisticSet18Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet18(this.element);
        public override bool StylisticSet19 => this.element == null ? (bool)Typography.StylisticSet19Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet19(this.element);
        public override bool StylisticSet20 => this.element == null ? (bool)Typography.StylisticSet20Property.DefaultMetadata.DefaultValue : Typography.GetStylisticSet20(this.element);
        /// <summary>
        /// Variants closes the list. Any added feature property needs the same null test, so that
        /// an instance without an element still answers with defaults.
        /// </summary>
        public override FontVariants Variants => this.element == null ? (FontVariants)Typography.VariantsProperty.DefaultMetadata.DefaultValue : Typography.GetVariants(this.element);
    }
}
