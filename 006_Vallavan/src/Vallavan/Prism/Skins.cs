/*
 * Names the styleable text fragments of three rendering groups (type text, headers, and
 * miscellaneous ids and links) and applies the matching WPF Style to a Run. Each group has its own
 * byte-backed enum. For each enum, an overload of the Style extension method builds a resource key
 * from the group name, the member name and the suffix TextElementStyle, looks it up, and assigns
 * the result to the Run. A new enum member without its own case falls through to that overload's
 * default branch.
 */
namespace Vallavan.Prism
{
    using System;
    using System.Windows;
    using System.Windows.Documents;

    public static class Skin
    {
        public static class Type
        {
            /// <summary>
            /// Backed by byte, so a value cast from any byte from 0 to 255 is accepted even if it
            /// names no member.
            /// </summary>
            [Serializable]
            public enum TextElement : byte
            {
                TypeName,
                Bracket,
                Comma,
                ObjectNameQuote,
                LabelQuote,
                ObjectId,
                Punctuation,
                OptionLiteral,
                OptionSeparator,
            }
        }

        /// <summary>
        /// Same pattern as Type, for header punctuation and hint names.
        /// </summary>
        public static class Header
        {
            [Serializable]
            public enum TextElement : byte
            {
                Separator, Semicolon, Colon, Comma, HintName
            }
        }

        /// <summary>
        /// Misc holds declaration-id and outline-link fragments rather than punctuation.
        /// </summary>
        public static class Misc
        {
            [Serializable]
            public enum TextElement : byte
            {
                DeclarationId, OutlineLink, UsageGroupDeclarationId
            }
        }
    }

    public static class SkinStylerExtensions
    {
        /// <summary>
        /// The chosen Style is assigned to the Run, replacing any style it had.
        /// </summary>
        public static void Style(this Run @this, Skin.Type.TextElement key)
        {
            var src = @this;
            switch (key)
            {
                case Skin.Type.TextElement.TypeName:
                    src.Style = SkinResources.lookupAs<Style>("TypeTypeNameTextElementStyle"); break;
                case Skin.Type.TextElement.Bracket:
                    src.Style = SkinResources.lookupAs<Style>("TypeBracketTextElementStyle"); break;
                case Skin.Type.TextElement.Comma:
                    src.Style = SkinResources.lookupAs<Style>("TypeCommaTextElementStyle"); break;
                case Skin.Type.TextElement.ObjectNameQuote:
                    src.Style = SkinResources.lookupAs<Style>("TypeObjectNameQuoteTextElementStyle"); break;
                case Skin.Type.TextElement.LabelQuote:
                    src.Style = SkinResources.lookupAs<Style>("TypeLabelQuoteTextElementStyle"); break;
                case Skin.Type.TextElement.ObjectId:
                    src.Style = SkinResources.lookupAs<Style>("TypeObjectIdTextElementStyle"); break;
                case Skin.Type.TextElement.Punctuation:
                    src.Style = SkinResources.lookupAs<Style>("TypePunctuationTextElementStyle"); break;
                case Skin.Type.TextElement.OptionLiteral:
                    src.Style = SkinResources.lookupAs<Style>("TypeOptionLiteralTextElementStyle"); break;
                case Skin.Type.TextElement.OptionSeparator:
                    src.Style = SkinResources.lookupAs<Style>("TypeOptionSeparatorTextElementStyle"); break;

                // Catches numeric values outside the declared members, such as
                // (Skin.Type.TextElement)200, and gives them the TypeName style.
                default: src.Style = SkinResources.lookupAs<Style>("TypeTypeNameTextElementStyle"); break;
            }
        }

        /// <summary>
        /// Header keys follow Header plus the member name plus TextElementStyle; for example,
        /// Semicolon maps to HeaderSemicolonTextElementStyle.
        /// </summary>
        public static void Style(this Run @this, Skin.Header.TextElement key)
        {
            var src = @this;
            switch (key)
            {
                case Skin.Header.TextElement.Separator:
                    src.Style = SkinResources.lookupAs<Style>("HeaderSeparatorTextElementStyle"); break;
                case Skin.Header.TextElement.Semicolon:
                    src.Style = SkinResources.lookupAs<Style>("HeaderSemicolonTextElementStyle"); break;
                case Skin.Header.TextElement.Colon:
                    src.Style = SkinResources.lookupAs<Style>("HeaderColonTextElementStyle"); break;
                case Skin.Header.TextElement.Comma:
                    src.Style = SkinResources.lookupAs<Style>("HeaderCommaTextElementStyle"); break;
                case Skin.Header.TextElement.HintName:
                    src.Style = SkinResources.lookupAs<Style>("HeaderHintNameTextElementStyle"); break;

                // Header values outside the declared members fall back to the Separator style.
                default: src.Style = SkinResources.lookupAs<Style>("HeaderSeparatorTextElementStyle"); break;
            }
        }

        /// <summary>
        /// Keys for this group carry the Misc prefix; for example, OutlineLink maps to
        /// MiscOutlineLinkTextElementStyle.
        /// </summary>
        public static void Style(this Run @this, Skin.Misc.TextElement key)
        {
            var src = @this;
            switch (key)
            {
                case Skin.Misc.TextElement.DeclarationId:
                    src.Style = SkinResources.lookupAs<Style>("MiscDeclarationIdTextElementStyle"); break;
                case Skin.Misc.TextElement.OutlineLink:
                    src.Style = SkinResources.lookupAs<Style>("MiscOutlineLinkTextElementStyle"); break;
                case Skin.Misc.TextElement.UsageGroupDeclarationId:
                    src.Style = SkinResources.lookupAs<Style>("MiscUsageGroupDeclarationIdTextElementStyle"); break;

                // Values outside the declared members fall back to the DeclarationId style.
                default: src.Style = SkinResources.lookupAs<Style>("MiscDeclarationIdTextElementStyle"); break;
            }
        }
    }
}
