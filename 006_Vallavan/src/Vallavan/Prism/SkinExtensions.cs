/*
 * Gives WPF elements their look from the current skin. Each ApplySkin overload maps one enum of
 * element kinds to a style key string, looks that Style up through LookupStyle and assigns it to
 * the element. The nested color classes turn a skin color's ResourceKey into a WPF brush or an
 * MSAGL color. The keys here must match the resource names in the skin exactly. The
 * switch-statement overloads throw for any value without a case, while the TextElement and
 * CodeKind mappings fall back to a built or default key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Vallavan.Prism
{
    public static class SkinExtensions
    {
        /// <summary>
        /// Every style lookup in this file goes through here. Whatever SkinResources.lookupAs
        /// returns for the key comes back unchanged, and each ApplySkin overload assigns it to
        /// Style as it is.
        /// </summary>
        internal static Style LookupStyle(string key)
        {
            return SkinResources.lookupAs<Style>(key);
        }

        /// <summary>
        /// Styles a code run by its spacing role. A single space and body text each have their own
        /// Run style, rather than a TextElement style.
        /// </summary>
        public static void ApplySkin(Run @this, Skin.Code.Run key)
        {
            switch (key)
            {
                // Each case sets the style and returns at once, so a valid key never reaches the
                // default branch.
                case Skin.Code.Run.SingleSpace: @this.Style = LookupStyle("CodeSingleSpaceRunStyle"); return;
                case Skin.Code.Run.Body: @this.Style = LookupStyle("CodeBodyRunStyle"); return;
                // Any value without a case throws ArgumentOutOfRangeException naming key. That
                // includes an integer cast to the enum and any new enum member, so each new member
                // needs its own case here and a matching style in the skin.
                default: throw new ArgumentOutOfRangeException(nameof(key));
            }
        }

        /// <summary>A run of code styled by what it is (Code&lt;Name&gt;TextElementStyle).</summary>
        public static void ApplySkin(Run @this, Skin.Code.TextElement key) =>
            @this.Style = LookupStyle(key switch
            {
                Skin.Code.TextElement.LocalVariable => "CodeLocalVariableIdentifierTextElementStyle",
                Skin.Code.TextElement.GlobalVariable => "CodeGlobalVariableIdentifierTextElementStyle",
                Skin.Code.TextElement.Parameter => "CodeParameterIdentifierTextElementStyle",
                Skin.Code.TextElement.ReturnValue => "CodeReturnVariableIdentifierTextElementStyle",
                Skin.Code.TextElement.DataType => "CodeDataTypeIdentifierTextElementStyle",
                Skin.Code.TextElement.MemberReference => "CodeMemberIdentifierTextElementStyle",
                Skin.Code.TextElement.ObjectName => "CodeObjectReferenceIdentifierTextElementStyle",
                Skin.Code.TextElement.Field => "CodeFieldIdentifierTextElementStyle",
                Skin.Code.TextElement.Unresolvable => "CodeUnresolvedIdentifierTextElementStyle",
                _ => "Code" + key + "TextElementStyle",
            });

        /// <summary>
        /// A run of code styled by its kind: the kinds that mean the same (the several spellings of
        /// operators, numbers, strings, booleans, keywords and fields) share one style.
        /// </summary>
        public static void ApplySkin(Run @this, Vallavan.Services.WorkspaceQuery.CodeKind kind) =>
            @this.Style = LookupStyle(StyleKeyOf(kind));

        /// <summary>The key of the skin's style for code of a kind.</summary>
        public static string StyleKeyOf(Vallavan.Services.WorkspaceQuery.CodeKind kind) =>
            kind switch
            {
                Vallavan.Services.WorkspaceQuery.CodeKind.Keyword or Vallavan.Services.WorkspaceQuery.CodeKind.CodeKeyword => "CodeKeywordTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.ControlKeyword => "CodeControlKeywordTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Symbol or Vallavan.Services.WorkspaceQuery.CodeKind.Punctuation or Vallavan.Services.WorkspaceQuery.CodeKind.Delimiter
                    or Vallavan.Services.WorkspaceQuery.CodeKind.Comma or Vallavan.Services.WorkspaceQuery.CodeKind.Dot => "CodePunctuationTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Operator or Vallavan.Services.WorkspaceQuery.CodeKind.OPERATOR or Vallavan.Services.WorkspaceQuery.CodeKind.CodeOperator => "CodeOperatorTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Bracket => "CodeBracketTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Comment => "CodeCommentTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.StringLiteral or Vallavan.Services.WorkspaceQuery.CodeKind.LiteralStr => "CodeTextLiteralTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Number or Vallavan.Services.WorkspaceQuery.CodeKind.NumberLiteral => "CodeNumericLiteralTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.DateTimeLiteral => "CodeDateTimeLiteralTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Boolean or Vallavan.Services.WorkspaceQuery.CodeKind.BooleanLiteral or Vallavan.Services.WorkspaceQuery.CodeKind.CONSTANT => "CodeBooleanLiteralTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Identifier => "CodeIdentifierTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Unresolved => "CodeUnresolvedIdentifierTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Namespace => "CodeNamespaceIdentifierTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.TypeName or Vallavan.Services.WorkspaceQuery.CodeKind.ObjectType => "CodeDataTypeIdentifierTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.ObjectReference => "CodeObjectReferenceIdentifierTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Member => "CodeMemberIdentifierTextElementStyle",
                Vallavan.Services.WorkspaceQuery.CodeKind.Field or Vallavan.Services.WorkspaceQuery.CodeKind.CodeField => "CodeFieldIdentifierTextElementStyle",
                _ => "CodeDefaultTextElementStyle",
            };

        /// <summary>
        /// Styles the parts of a declaration header. Most keys follow the pattern
        /// Header&lt;Name&gt;TextElementStyle, with Name the member's name.
        /// </summary>
        public static void ApplySkin(Run @this, Skin.Header.TextElement key)
        {
            switch (key)
            {
                // Identifier is the one exception to that pattern: it uses
                // HeaderIdentifierSharedStyle, so renaming styles in the skin must keep this key.
                case Skin.Header.TextElement.Identifier: @this.Style = LookupStyle("HeaderIdentifierSharedStyle"); return;
                case Skin.Header.TextElement.HintName: @this.Style = LookupStyle("HeaderHintNameTextElementStyle"); return;
                case Skin.Header.TextElement.Separator: @this.Style = LookupStyle("HeaderSeparatorTextElementStyle"); return;
                case Skin.Header.TextElement.Semicolon: @this.Style = LookupStyle("HeaderSemicolonTextElementStyle"); return;
                case Skin.Header.TextElement.Colon: @this.Style = LookupStyle("HeaderColonTextElementStyle"); return;
                case Skin.Header.TextElement.Comma: @this.Style = LookupStyle("HeaderCommaTextElementStyle"); return;
                case Skin.Header.TextElement.Title: @this.Style = LookupStyle("HeaderTitleTextElementStyle"); return;
                case Skin.Header.TextElement.Subtitle: @this.Style = LookupStyle("HeaderSubtitleTextElementStyle"); return;
                case Skin.Header.TextElement.Name: @this.Style = LookupStyle("HeaderNameTextElementStyle"); return;
                case Skin.Header.TextElement.Label: @this.Style = LookupStyle("HeaderLabelTextElementStyle"); return;
                // A header value with no case throws, as in the code-run overload.
                default: throw new ArgumentOutOfRangeException(nameof(key));
            }
        }

        /// <summary>
        /// Styles the parts of a rendered type description. Every key here is
        /// Type&lt;Name&gt;TextElementStyle, with Name the enum member's name; TypeName, for
        /// example, gives TypeTypeNameTextElementStyle, with the word repeated.
        /// </summary>
        public static void ApplySkin(Run @this, Skin.Type.TextElement key)
        {
            switch (key)
            {
                case Skin.Type.TextElement.ModuleLabel: @this.Style = LookupStyle("TypeModuleLabelTextElementStyle"); return;
                case Skin.Type.TextElement.Punctuation: @this.Style = LookupStyle("TypePunctuationTextElementStyle"); return;
                case Skin.Type.TextElement.OptionLiteral: @this.Style = LookupStyle("TypeOptionLiteralTextElementStyle"); return;
                case Skin.Type.TextElement.Attribute: @this.Style = LookupStyle("TypeAttributeTextElementStyle"); return;
                case Skin.Type.TextElement.TypeName: @this.Style = LookupStyle("TypeTypeNameTextElementStyle"); return;
                case Skin.Type.TextElement.Bracket: @this.Style = LookupStyle("TypeBracketTextElementStyle"); return;
                // Untranslated and translated text literals get separate styles, so the two can
                // look different.
                case Skin.Type.TextElement.UntranslatedTextLiteral: @this.Style = LookupStyle("TypeUntranslatedTextLiteralTextElementStyle"); return;
                case Skin.Type.TextElement.TranslatedTextLiteral: @this.Style = LookupStyle("TypeTranslatedTextLiteralTextElementStyle"); return;
                case Skin.Type.TextElement.LineBreak: @this.Style = LookupStyle("TypeLineBreakTextElementStyle"); return;
                // A type text value with no case throws ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException(nameof(key));
            }
        }

        /// <summary>
        /// The misc text keys follow the same pattern, Misc&lt;Name&gt;TextElementStyle, for each
        /// of the five members.
        /// </summary>
        public static void ApplySkin(Run @this, Skin.Misc.TextElement key)
        {
            switch (key)
            {
                case Skin.Misc.TextElement.PropertyIdentifier: @this.Style = LookupStyle("MiscPropertyIdentifierTextElementStyle"); return;
                case Skin.Misc.TextElement.ExtendedPropertyIdentifier: @this.Style = LookupStyle("MiscExtendedPropertyIdentifierTextElementStyle"); return;
                case Skin.Misc.TextElement.LabelPropertyIdentifier: @this.Style = LookupStyle("MiscLabelPropertyIdentifierTextElementStyle"); return;
                case Skin.Misc.TextElement.DeclarationHeaderSeparator: @this.Style = LookupStyle("MiscDeclarationHeaderSeparatorTextElementStyle"); return;
                case Skin.Misc.TextElement.DeclarationListSeparator: @this.Style = LookupStyle("MiscDeclarationListSeparatorTextElementStyle"); return;
                // Any other misc value throws, so a new member needs a case and a skin style.
                default: throw new ArgumentOutOfRangeException(nameof(key));
            }
        }

        /// <summary>
        /// A menu item overload with a single case: only the Developer kind has a style,
        /// MiscDeveloperMenuItemStyle, and any other value throws.
        /// </summary>
        public static void ApplySkin(MenuItem @this, Skin.Misc.MenuItem key)
        {
            switch (key)
            {
                case Skin.Misc.MenuItem.Developer: @this.Style = LookupStyle("MiscDeveloperMenuItemStyle"); return;
                default: throw new ArgumentOutOfRangeException(nameof(key));
            }
        }

        /// <summary>
        /// Only the Label border kind is handled. Its key ends in BorderStyle rather than
        /// TextElementStyle, and any other value throws.
        /// </summary>
        public static void ApplySkin(Border @this, Skin.Type.Border key)
        {
            switch (key)
            {
                case Skin.Type.Border.Label: @this.Style = LookupStyle("TypeLabelBorderStyle"); return;
                default: throw new ArgumentOutOfRangeException(nameof(key));
            }
        }

        /// <summary>
        /// Each of the four nested color classes has the same two methods for its own color type.
        /// AsWpfBrush returns the SolidColorBrush found under the color's ResourceKey, exactly as
        /// the lookup gives it. AsMsaglColor goes through SkinColors.lookupMsaglColor, which throws
        /// with the key when that lookup gives null and otherwise copies the brush's ARGB bytes.
        /// </summary>
        public static class TableGraphColorExtensions
        {
            public static SolidColorBrush AsWpfBrush(Skin.Graph.Table.Color color)
            {
                // The brush is returned without a null check, so the caller gets whatever the
                // lookup gives for the key.
                return SkinResources.lookupAs<SolidColorBrush>(color.ResourceKey);
            }

            public static Microsoft.Msagl.Drawing.Color AsMsaglColor(Skin.Graph.Table.Color color)
            {
                // An MSAGL color needs the brush to exist; a missing key ends in an exception
                // naming it.
                return SkinColors.lookupMsaglColor(color.ResourceKey);
            }
        }

        /// <summary>
        /// Module graph colors are resolved the same way as table graph colors.
        /// </summary>
        public static class ModuleGraphColorExtensions
        {
            public static SolidColorBrush AsWpfBrush(Skin.Graph.Module.Color color)
            {
                return SkinResources.lookupAs<SolidColorBrush>(color.ResourceKey);
            }

            public static Microsoft.Msagl.Drawing.Color AsMsaglColor(Skin.Graph.Module.Color color)
            {
                return SkinColors.lookupMsaglColor(color.ResourceKey);
            }
        }

        /// <summary>
        /// Procedural graph colors are resolved the same way as table graph colors.
        /// </summary>
        public static class ProceduralGraphColorExtensions
        {
            public static SolidColorBrush AsWpfBrush(Skin.Graph.Procedural.Color color)
            {
                return SkinResources.lookupAs<SolidColorBrush>(color.ResourceKey);
            }

            public static Microsoft.Msagl.Drawing.Color AsMsaglColor(Skin.Graph.Procedural.Color color)
            {
                return SkinColors.lookupMsaglColor(color.ResourceKey);
            }
        }

        /// <summary>
        /// The general graph color type takes the same two paths, to a WPF brush or an MSAGL color,
        /// by its ResourceKey.
        /// </summary>
        public static class GraphColorExtensions
        {
            public static SolidColorBrush AsWpfBrush(Skin.Graph.Color color)
            {
                return SkinResources.lookupAs<SolidColorBrush>(color.ResourceKey);
            }

            public static Microsoft.Msagl.Drawing.Color AsMsaglColor(Skin.Graph.Color color)
            {
                return SkinColors.lookupMsaglColor(color.ResourceKey);
            }
        }
    }
}
