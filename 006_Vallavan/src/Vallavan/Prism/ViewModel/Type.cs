/*
 * Defines the keys that name each styling category for code text, and a holder for the brushes,
 * font weights, families and styles used to draw type text. StyleKey is a plain byte enum with no
 * behaviour. TypeCodeStyle is a sealed bag of internal fields with no methods, so code elsewhere
 * in the assembly must fill and read it.
 */
using System;
using System.Windows;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
	using System.Windows.Media;
	using System.Windows.Media.TextFormatting;

	/// <summary>
	/// The enum is backed by a byte, so every value must fit in 0–255. Values sit in bands with
	/// gaps (0–4, 10–39, 50–62, 70–74), so a key can be added inside a band without renumbering.
	/// Because the type is serializable and enums are stored by number, changing an existing value
	/// changes what stored values mean.
	/// </summary>
	[Serializable]
	public enum StyleKey : byte
    {
    	Comment = 0,
        DeclarationId = 1,
        OutlineLink = 2,
        UsageGroupDeclarationId = 3,
        Property = 4,

        Keyword = 10,
        AssignOperator = 11,
        DotOperator = 12,
        SymbolOperator = 13,
        TextOperator = 14,
        Bracket = 15,
        DiscreteBracket = 16,
        Semicolon = 17,
        Colon = 18,
        Comma = 19,
        TextLiteral = 20,
        NumericLiteral = 21,
        DateTimeLiteral = 22,
        BooleanLiteral = 23,
        Identifier = 24,
        TemporaryRecord = 25,
        ObjectReference = 26,
        TransferFields = 27,
        SetCurrentKey = 28,
        NamespaceName = 29,
        DataType = 30,
        BuiltInInstanceMethod = 31,
        BuiltInStaticMethod = 32,
        RecordBuiltInFunction = 33,
        CreateRecord = 34,
        ReadRecord = 35,
        UpdateRecord = 36,
        DeleteRecord = 37,
        Commit = 38,
        ClearRecord = 39,

        Type_Bracket = 50,
        Type_Comma = 51,
        Type_TypeName = 52,
        /// <summary>
        /// Type_TypeName is 52 and this is 54, so no key carries 53.
        /// </summary>
        Type_ObjectNameQuote = 54,
        Type_LabelQuote = 55,
        Type_ModuleProperty = 56,
        Type_ObjectId = 57,
        Type_Attribute = 60,
        Type_UntranslatedTextLiteral = 61,
        Type_TranslatedTextLiteral = 62,
        
        /// <summary>
        /// Header keys start a separate band at 70, apart from the general and Type bands.
        /// </summary>
        Header_Separator = 70,
        Header_Semicolon = 71,
        Header_Colon = 72,
        Header_Comma = 73,
        Header_HintName = 74,
    }

    /// <summary>
    /// The F# Sealed attribute sits beside the C# sealed modifier, so both languages see the class
    /// as closed to inheritance.
    /// </summary>
    [Serializable]
    [Sealed]
    public sealed class TypeCodeStyle
    {
        internal SolidColorBrush bracketForeground;
        internal FontWeight bracketFontWeight;
        internal SolidColorBrush commaForeground;
        internal FontWeight commaFontWeight;
        internal SolidColorBrush typeNameForeground;
        internal FontWeight typeNameFontWeight;
        internal SolidColorBrush namespaceNameForeground;
        internal FontWeight namespaceNameFontWeight;
        internal SolidColorBrush objectNameQuoteForeground;
        internal FontWeight objectNameQuoteFontWeight;
        internal SolidColorBrush labelQuoteForeground;
        internal FontWeight labelQuoteFontWeight;
        internal SolidColorBrush modulePropertyForeground;
        internal FontWeight modulePropertyFontWeight;
        /// <summary>
        /// Module properties alone also carry a font family besides colour and weight.
        /// </summary>
        internal FontFamily modulePropertyFontFamily;
        internal SolidColorBrush objectIdForeground;
        internal FontWeight objectIdFontWeight;
        internal SolidColorBrush attributeForeground;
        internal FontWeight attributeFontWeight;
        internal SolidColorBrush untranslatedTextLiteralForeground;
        internal FontWeight untranslatedTextLiteralFontWeight;
        /// <summary>
        /// Both text literal kinds also carry a FontStyle, so they can differ by slant as well as
        /// colour and weight.
        /// </summary>
        internal FontStyle untranslatedTextLiteralFontStyle;
        internal SolidColorBrush translatedTextLiteralForeground;
        internal FontWeight translatedTextLiteralFontWeight;
        internal FontStyle translatedTextLiteralFontStyle;
    }
}
