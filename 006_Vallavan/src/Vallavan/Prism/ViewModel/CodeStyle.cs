/*
 * Holds the brush and font weight used to color each kind of token in displayed code, one field
 * pair per token kind, each exposed through a read-only property. Header and type styles are
 * delegated to two nested style objects. A shared instance is reached through DefaultInstance.
 * InlineCollectionCodeStyleFormatter binds a WPF inline collection to one CodeStyle, so callers
 * can append styled literals and plain spaces without passing the style on every call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Semantics;
using Vallavan.Basis;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Every field is internal and every property has only a getter, so outside the assembly a
/// CodeStyle is read-only. Only code inside the assembly can fill in or change its values.
/// </summary>
[Serializable]
public sealed class CodeStyle
{
    /// <summary>
    /// The null! initializer only silences nullability warnings. The field really is null until
    /// something assigns it, and DefaultInstance returns null before then.
    /// </summary>
    internal static CodeStyle defaultInstance = null!;
    /// <summary>
    /// Brush fields start null for the same reason as defaultInstance. A token kind whose brush is
    /// never assigned therefore yields null, not this default brush, because no getter falls back
    /// to it.
    /// </summary>
    internal SolidColorBrush defaultForeground = null!;
    internal FontWeight defaultFontWeight;
    internal SolidColorBrush commentForeground = null!;
    internal FontWeight commentFontWeight;
    /// <summary>
    /// Declaration ids, outline links and usage-group declaration ids carry a brush but no weight
    /// field. No weight can be read for them from this class.
    /// </summary>
    internal SolidColorBrush declarationIdForeground = null!;
    internal SolidColorBrush outlineLinkForeground = null!;
    internal SolidColorBrush usageGroupDeclarationIdForeground = null!;
    internal SolidColorBrush propertyForeground = null!;
    internal FontWeight propertyFontWeight;
    internal SolidColorBrush keywordForeground = null!;
    internal FontWeight keywordFontWeight;
    /// <summary>
    /// Operators are split four ways: assignment, dot, symbol and text. Each has its own brush and
    /// weight, so one kind, for example dots, can be styled differently from assignment without
    /// touching the others.
    /// </summary>
    internal SolidColorBrush assignOperatorForeground = null!;
    internal FontWeight assignOperatorFontWeight;
    internal SolidColorBrush dotOperatorForeground = null!;
    internal FontWeight dotOperatorFontWeight;
    internal SolidColorBrush symbolOperatorForeground = null!;
    internal FontWeight symbolOperatorFontWeight;
    internal SolidColorBrush textOperatorForeground = null!;
    internal FontWeight textOperatorFontWeight;
    /// <summary>
    /// Brackets have two independent pairs, ordinary and discrete. Nothing here chooses between
    /// them; the caller reads whichever pair it needs.
    /// </summary>
    internal SolidColorBrush bracketForeground = null!;
    internal FontWeight bracketFontWeight;
    internal SolidColorBrush discreteBracketForeground = null!;
    internal FontWeight discreteBracketFontWeight;
    /// <summary>
    /// Semicolon, colon and comma each get a separate pair rather than sharing one punctuation
    /// style.
    /// </summary>
    internal SolidColorBrush semicolonForeground = null!;
    internal FontWeight semicolonFontWeight;
    internal SolidColorBrush colonForeground = null!;
    internal FontWeight colonFontWeight;
    internal SolidColorBrush commaForeground = null!;
    internal FontWeight commaFontWeight;
    /// <summary>
    /// Literals are styled by kind: text, numeric, date-time and boolean each have their own pair.
    /// </summary>
    internal SolidColorBrush textLiteralForeground = null!;
    internal FontWeight textLiteralFontWeight;
    internal SolidColorBrush numericLiteralForeground = null!;
    internal FontWeight numericLiteralFontWeight;
    internal SolidColorBrush dateTimeLiteralForeground = null!;
    internal FontWeight dateTimeLiteralFontWeight;
    internal SolidColorBrush booleanLiteralForeground = null!;
    internal FontWeight booleanLiteralFontWeight;
    internal SolidColorBrush identifierForeground = null!;
    internal FontWeight identifierFontWeight;
    internal SolidColorBrush temporaryRecordForeground = null!;
    internal FontWeight temporaryRecordFontWeight;
    internal SolidColorBrush objectReferenceForeground = null!;
    internal FontWeight objectReferenceFontWeight;
    internal SolidColorBrush transferFieldsForeground = null!;
    internal FontWeight transferFieldsFontWeight;
    internal SolidColorBrush setCurrentKeyForeground = null!;
    internal FontWeight setCurrentKeyFontWeight;
    internal SolidColorBrush namespaceNameForeground = null!;
    internal FontWeight namespaceNameFontWeight;
    /// <summary>
    /// Namespace names are the only token kind that also carries a FontStyle. It is the one setting
    /// in the class beyond brush and weight.
    /// </summary>
    internal FontStyle namespaceNameFontStyle;
    internal SolidColorBrush dataTypeForeground = null!;
    internal FontWeight dataTypeFontWeight;
    /// <summary>
    /// Built-in methods are split by instance versus static, so the two can be told apart visually.
    /// </summary>
    internal SolidColorBrush builtInInstanceMethodForeground = null!;
    internal FontWeight builtInInstanceMethodFontWeight;
    internal SolidColorBrush builtInStaticMethodForeground = null!;
    internal FontWeight builtInStaticMethodFontWeight;
    internal SolidColorBrush recordBuiltInFunctionForeground = null!;
    internal FontWeight recordBuiltInFunctionFontWeight;
    /// <summary>
    /// Create, read, update, delete, commit and clear record operations each have a separate brush
    /// and weight. Any one of them can be recolored alone.
    /// </summary>
    internal SolidColorBrush createRecordForeground = null!;
    internal FontWeight createRecordFontWeight;
    internal SolidColorBrush readRecordForeground = null!;
    internal FontWeight readRecordFontWeight;
    internal SolidColorBrush updateRecordForeground = null!;
    internal FontWeight updateRecordFontWeight;
    internal SolidColorBrush deleteRecordForeground = null!;
    internal FontWeight deleteRecordFontWeight;
    internal SolidColorBrush commitForeground = null!;
    internal FontWeight commitFontWeight;
    internal SolidColorBrush clearRecordForeground = null!;
    internal FontWeight clearRecordFontWeight;
    /// <summary>
    /// Header and type styles live in nested objects rather than flat fields. The Headers and Types
    /// properties return these same objects.
    /// </summary>
    internal HeaderCodeStyle headerStyles = null!;
    internal TypeCodeStyle typeStyles = null!;

    /// <summary>
    /// Returns the shared static field directly. All readers see the same object, or null if it was
    /// never assigned.
    /// </summary>
    public static CodeStyle DefaultInstance { get { return defaultInstance; } }

    /// <summary>
    /// Each property below is a plain getter that returns its field unchanged. No lookup, fallback
    /// or copy happens, so a null brush reaches the caller as null.
    /// </summary>
    public SolidColorBrush DefaultForeground { get { return defaultForeground; } }
    public FontWeight DefaultFontWeight { get { return defaultFontWeight; } }

    public SolidColorBrush CommentForeground { get { return commentForeground; } }
    public FontWeight CommentFontWeight { get { return commentFontWeight; } }

    /// <summary>
    /// Only a brush is exposed for this kind, matching the missing weight field.
    /// </summary>
    public SolidColorBrush DeclarationIdForeground { get { return declarationIdForeground; } }

    public SolidColorBrush OutlineLinkForeground { get { return outlineLinkForeground; } }

    public SolidColorBrush UsageGroupDeclarationIdForeground { get { return usageGroupDeclarationIdForeground; } }

    public SolidColorBrush PropertyForeground { get { return propertyForeground; } }
    public FontWeight PropertyFontWeight { get { return propertyFontWeight; } }

    public SolidColorBrush KeywordForeground { get { return keywordForeground; } }
    public FontWeight KeywordFontWeight { get { return keywordFontWeight; } }

    public SolidColorBrush AssignOperatorForeground { get { return assignOperatorForeground; } }
    public FontWeight AssignOperatorFontWeight { get { return assignOperatorFontWeight; } }

    public SolidColorBrush DotOperatorForeground { get { return dotOperatorForeground; } }
    public FontWeight DotOperatorFontWeight { get { return dotOperatorFontWeight; } }

    public SolidColorBrush SymbolOperatorForeground { get { return symbolOperatorForeground; } }
    public FontWeight SymbolOperatorFontWeight { get { return symbolOperatorFontWeight; } }

    public SolidColorBrush TextOperatorForeground { get { return textOperatorForeground; } }
    public FontWeight TextOperatorFontWeight { get { return textOperatorFontWeight; } }

    public SolidColorBrush BracketForeground { get { return bracketForeground; } }
    public FontWeight BracketFontWeight { get { return bracketFontWeight; } }

    public SolidColorBrush DiscreteBracketForeground { get { return discreteBracketForeground; } }
    public FontWeight DiscreteBracketFontWeight { get { return discreteBracketFontWeight; } }

    public SolidColorBrush SemicolonForeground { get { return semicolonForeground; } }
    public FontWeight SemicolonFontWeight { get { return semicolonFontWeight; } }

    public SolidColorBrush ColonForeground { get { return colonForeground; } }
    public FontWeight ColonFontWeight { get { return colonFontWeight; } }

    public SolidColorBrush CommaForeground { get { return commaForeground; } }
    public FontWeight CommaFontWeight { get { return commaFontWeight; } }

    public SolidColorBrush TextLiteralForeground { get { return textLiteralForeground; } }
    public FontWeight TextLiteralFontWeight { get { return textLiteralFontWeight; } }

    public SolidColorBrush NumericLiteralForeground { get { return numericLiteralForeground; } }
    public FontWeight NumericLiteralFontWeight { get { return numericLiteralFontWeight; } }

    public SolidColorBrush DateTimeLiteralForeground { get { return dateTimeLiteralForeground; } }
    public FontWeight DateTimeLiteralFontWeight { get { return dateTimeLiteralFontWeight; } }

    public SolidColorBrush BooleanLiteralForeground { get { return booleanLiteralForeground; } }
    public FontWeight BooleanLiteralFontWeight { get { return booleanLiteralFontWeight; } }

    public SolidColorBrush IdentifierForeground { get { return identifierForeground; } }
    public FontWeight IdentifierFontWeight { get { return identifierFontWeight; } }

    public SolidColorBrush TemporaryRecordForeground { get { return temporaryRecordForeground; } }
    public FontWeight TemporaryRecordFontWeight { get { return temporaryRecordFontWeight; } }

    public SolidColorBrush ObjectReferenceForeground { get { return objectReferenceForeground; } }
    public FontWeight ObjectReferenceFontWeight { get { return objectReferenceFontWeight; } }

    public SolidColorBrush TransferFieldsForeground { get { return transferFieldsForeground; } }
    public FontWeight TransferFieldsFontWeight { get { return transferFieldsFontWeight; } }

    public SolidColorBrush SetCurrentKeyForeground { get { return setCurrentKeyForeground; } }
    public FontWeight SetCurrentKeyFontWeight { get { return setCurrentKeyFontWeight; } }

    public SolidColorBrush NamespaceNameForeground { get { return namespaceNameForeground; } }
    public FontWeight NamespaceNameFontWeight { get { return namespaceNameFontWeight; } }
    /// <summary>
    /// The only FontStyle property. No other token kind exposes one, so italic or oblique text
    /// comes only from here.
    /// </summary>
    public FontStyle NamespaceNameFontStyle { get { return namespaceNameFontStyle; } }

    public SolidColorBrush DataTypeForeground { get { return dataTypeForeground; } }
    public FontWeight DataTypeFontWeight { get { return dataTypeFontWeight; } }

    public SolidColorBrush BuiltInInstanceMethodForeground { get { return builtInInstanceMethodForeground; } }
    public FontWeight BuiltInInstanceMethodFontWeight { get { return builtInInstanceMethodFontWeight; } }

    public SolidColorBrush BuiltInStaticMethodForeground { get { return builtInStaticMethodForeground; } }
    public FontWeight BuiltInStaticMethodFontWeight { get { return builtInStaticMethodFontWeight; } }

    public SolidColorBrush RecordBuiltInFunctionForeground { get { return recordBuiltInFunctionForeground; } }
    public FontWeight RecordBuiltInFunctionFontWeight { get { return recordBuiltInFunctionFontWeight; } }

    public SolidColorBrush CreateRecordForeground { get { return createRecordForeground; } }
    public FontWeight CreateRecordFontWeight { get { return createRecordFontWeight; } }

    public SolidColorBrush ReadRecordForeground { get { return readRecordForeground; } }
    public FontWeight ReadRecordFontWeight { get { return readRecordFontWeight; } }

    public SolidColorBrush UpdateRecordForeground { get { return updateRecordForeground; } }
    public FontWeight UpdateRecordFontWeight { get { return updateRecordFontWeight; } }

    public SolidColorBrush DeleteRecordForeground { get { return deleteRecordForeground; } }
    public FontWeight DeleteRecordFontWeight { get { return deleteRecordFontWeight; } }

    public SolidColorBrush CommitForeground { get { return commitForeground; } }
    public FontWeight CommitFontWeight { get { return commitFontWeight; } }

    public SolidColorBrush ClearRecordForeground { get { return clearRecordForeground; } }
    public FontWeight ClearRecordFontWeight { get { return clearRecordFontWeight; } }

    /// <summary>
    /// Returns the nested objects as stored, not copies. Changes made to them through internal
    /// fields are seen by every holder of this CodeStyle.
    /// </summary>
    public HeaderCodeStyle Headers { get { return headerStyles; } }
    public TypeCodeStyle Types { get { return typeStyles; } }
}

/// <summary>
/// Because this is a struct, copies share the same InlineCollection and CodeStyle references. Text
/// appended through any copy lands in the same collection. A default value of this struct holds
/// null for both.
/// </summary>
[Serializable]
public struct InlineCollectionCodeStyleFormatter
{
    internal InlineCollection inlines;
    internal CodeStyle style;

    /// <summary>
    /// Both arguments are stored without checks. A null collection only fails later, when something
    /// is appended.
    /// </summary>
    public InlineCollectionCodeStyleFormatter(InlineCollection inlines, CodeStyle style)
    {
        this.inlines = inlines;
        this.style = style;
    }

    /// <summary>
    /// InlineCollection has no three-argument Add of its own, so this call binds to an extension
    /// method from the imported namespaces. That method receives the key, the literal and the
    /// stored style, so callers never pass the style themselves.
    /// </summary>
    public void Add(StyleKey key, string literal)
    {
        inlines.Add(key, literal, style);
    }

    /// <summary>
    /// Appends a bare Run holding one space. It takes no CodeStyle entry, so the space inherits the
    /// containing element's formatting. On a default-constructed formatter inlines is null, and
    /// this call throws NullReferenceException.
    /// </summary>
    public void AddSpace()
    {
        inlines.Add(new Run(" "));
    }
}
