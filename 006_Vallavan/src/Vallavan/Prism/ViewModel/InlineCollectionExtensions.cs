/*
 * Turns a StyleKey and a CodeStyle into WPF text formatting. Add builds a Run from the literal,
 * styles it through the Run overload of ApplyStyle and appends it to the inline collection, while
 * the TextBlock overload applies the same key-to-property table to a whole TextBlock. Each key
 * reads its brush and, for most keys, a font weight from CodeStyle itself, from its typeStyles
 * group for Type_ keys or from its headerStyles group for Header_ keys. A key with no case throws
 * MatchFailureException, and both overloads must list the same keys to behave alike.
 */
using Microsoft.FSharp.Core;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.ViewModel
{
  /// <summary>
  /// Keeps no state of its own: each call's effect depends only on the key, the CodeStyle passed in
  /// and the target's existing properties.
  /// </summary>
  public static class InlineCollectionExtensions
  {   
    /// <summary>
    /// Sets only the properties listed for the key and leaves all others as they were, so a reused
    /// Run keeps any FontStyle or FontFamily an earlier key gave it.
    /// </summary>
    /// <summary>Adds the text as a run in the look the style gives the key.</summary>
    public static void Add(this InlineCollection @this, StyleKey key, string literal, CodeStyle style)
    {
      // A new Run starts with no local Foreground, FontWeight, FontStyle or FontFamily, so any
      // property the key leaves unset keeps inheriting from the element that holds the collection;
      // for example DeclarationId sets only Foreground, and the run's weight then follows its
      // parent.
      var run = new Run(literal);
      // Styling happens before the append, so when the key has no case the exception leaves the
      // collection unchanged instead of holding an unstyled run.
      ApplyStyle(run, key, style);
      // Appends at the end of the collection, so repeated calls place the text pieces in call
      // order; an empty literal still adds a Run.
      @this.Add(run);
    }

    /// <summary>
    /// Maps one key to property assignments on the Run; each case assigns its properties and
    /// returns at once, so no later case ever runs, and how many properties a key sets (one to
    /// three) decides what the Run keeps from earlier styling.
    /// </summary>
    public static void ApplyStyle(Run @this, StyleKey key, CodeStyle style)
    {
      // Keys fall in three groups by source: plain keys read fields on CodeStyle itself, Type_
      // keys read style.typeStyles and Header_ keys read style.headerStyles, so the same mark can
      // look different in each place, e.g. Comma, Type_Comma and Header_Comma use three separate
      // brush and weight pairs.
      switch (key)
      {
        //--- ARBITRARY STRINGS ---
        case StyleKey.Comment: @this.Foreground = style.commentForeground; @this.FontWeight = style.commentFontWeight; return;
        // Only Foreground is set here and in the next two cases, so a reused Run keeps whatever
        // FontWeight it had, and a new one inherits its weight.
        case StyleKey.DeclarationId: @this.Foreground = style.declarationIdForeground; return;
        case StyleKey.OutlineLink: @this.Foreground = style.outlineLinkForeground; return;
        case StyleKey.UsageGroupDeclarationId: @this.Foreground = style.usageGroupDeclarationIdForeground; return;
        case StyleKey.Property: @this.Foreground = style.propertyForeground; @this.FontWeight = style.propertyFontWeight; return;

        //--- LANGUAGE SYMBOLS ---
        case StyleKey.Keyword: @this.Foreground = style.keywordForeground; @this.FontWeight = style.keywordFontWeight; return;
        // Each operator kind reads its own brush and weight fields, so assignment, dot, symbol and
        // text operators are styled independently of one another.
        case StyleKey.AssignOperator: @this.Foreground = style.assignOperatorForeground; @this.FontWeight = style.assignOperatorFontWeight; return;
        case StyleKey.DotOperator: @this.Foreground = style.dotOperatorForeground; @this.FontWeight = style.dotOperatorFontWeight; return;
        case StyleKey.SymbolOperator: @this.Foreground = style.symbolOperatorForeground; @this.FontWeight = style.symbolOperatorFontWeight; return;
        case StyleKey.TextOperator: @this.Foreground = style.textOperatorForeground; @this.FontWeight = style.textOperatorFontWeight; return;
        // Bracket and DiscreteBracket read separate fields, and Type_Bracket below reads a third
        // pair from typeStyles.
        case StyleKey.Bracket: @this.Foreground = style.bracketForeground; @this.FontWeight = style.bracketFontWeight; return;
        case StyleKey.DiscreteBracket: @this.Foreground = style.discreteBracketForeground; @this.FontWeight = style.discreteBracketFontWeight; return;
        case StyleKey.Semicolon: @this.Foreground = style.semicolonForeground; @this.FontWeight = style.semicolonFontWeight; return;
        case StyleKey.Colon: @this.Foreground = style.colonForeground; @this.FontWeight = style.colonFontWeight; return;
        case StyleKey.Comma: @this.Foreground = style.commaForeground; @this.FontWeight = style.commaFontWeight; return;

        // Plain TextLiteral sets only brush and weight, while the two Type_ text literal keys that
        // follow also set FontStyle, so a Run styled as a translated or untranslated literal and
        // later restyled as TextLiteral keeps that FontStyle.
        case StyleKey.TextLiteral: @this.Foreground = style.textLiteralForeground; @this.FontWeight = style.textLiteralFontWeight; return;
        case StyleKey.Type_UntranslatedTextLiteral: @this.Foreground = style.typeStyles.untranslatedTextLiteralForeground; @this.FontWeight = style.typeStyles.untranslatedTextLiteralFontWeight; @this.FontStyle = style.typeStyles.untranslatedTextLiteralFontStyle; return;
        case StyleKey.Type_TranslatedTextLiteral: @this.Foreground = style.typeStyles.translatedTextLiteralForeground; @this.FontWeight = style.typeStyles.translatedTextLiteralFontWeight; @this.FontStyle = style.typeStyles.translatedTextLiteralFontStyle; return;
        case StyleKey.NumericLiteral: @this.Foreground = style.numericLiteralForeground; @this.FontWeight = style.numericLiteralFontWeight; return;
        case StyleKey.DateTimeLiteral: @this.Foreground = style.dateTimeLiteralForeground; @this.FontWeight = style.dateTimeLiteralFontWeight; return;
        case StyleKey.BooleanLiteral: @this.Foreground = style.booleanLiteralForeground; @this.FontWeight = style.booleanLiteralFontWeight; return;
        case StyleKey.Identifier: @this.Foreground = style.identifierForeground; @this.FontWeight = style.identifierFontWeight; return;
        // Type_Attribute sits among the plain keys but still reads from typeStyles, as its prefix
        // marks.
        case StyleKey.Type_Attribute: @this.Foreground = style.typeStyles.attributeForeground; @this.FontWeight = style.typeStyles.attributeFontWeight; return;
        case StyleKey.TemporaryRecord: @this.Foreground = style.temporaryRecordForeground; @this.FontWeight = style.temporaryRecordFontWeight; return;
        case StyleKey.ObjectReference: @this.Foreground = style.objectReferenceForeground; @this.FontWeight = style.objectReferenceFontWeight; return;
        case StyleKey.TransferFields: @this.Foreground = style.transferFieldsForeground; @this.FontWeight = style.transferFieldsFontWeight; return;
        case StyleKey.SetCurrentKey: @this.Foreground = style.setCurrentKeyForeground; @this.FontWeight = style.setCurrentKeyFontWeight; return;
        // NamespaceName is the only key without a Type_ prefix that also sets FontStyle, reading
        // namespaceNameFontStyle from CodeStyle itself.
        case StyleKey.NamespaceName: @this.Foreground = style.namespaceNameForeground; @this.FontWeight = style.namespaceNameFontWeight; @this.FontStyle = style.namespaceNameFontStyle; return;
        case StyleKey.DataType: @this.Foreground = style.dataTypeForeground; @this.FontWeight = style.dataTypeFontWeight; return;
        case StyleKey.BuiltInInstanceMethod: @this.Foreground = style.builtInInstanceMethodForeground; @this.FontWeight = style.builtInInstanceMethodFontWeight; return;
        case StyleKey.BuiltInStaticMethod: @this.Foreground = style.builtInStaticMethodForeground; @this.FontWeight = style.builtInStaticMethodFontWeight; return;
        case StyleKey.RecordBuiltInFunction: @this.Foreground = style.recordBuiltInFunctionForeground; @this.FontWeight = style.recordBuiltInFunctionFontWeight; return;
        // The create, read, update, delete, commit and clear keys each read their own fields, so
        // changing one of these fields affects only runs styled with that key.
        case StyleKey.CreateRecord: @this.Foreground = style.createRecordForeground; @this.FontWeight = style.createRecordFontWeight; return;
        case StyleKey.ReadRecord: @this.Foreground = style.readRecordForeground; @this.FontWeight = style.readRecordFontWeight; return;
        case StyleKey.UpdateRecord: @this.Foreground = style.updateRecordForeground; @this.FontWeight = style.updateRecordFontWeight; return;
        case StyleKey.DeleteRecord: @this.Foreground = style.deleteRecordForeground; @this.FontWeight = style.deleteRecordFontWeight; return;
        case StyleKey.Commit: @this.Foreground = style.commitForeground; @this.FontWeight = style.commitFontWeight; return;
        case StyleKey.ClearRecord: @this.Foreground = style.clearRecordForeground; @this.FontWeight = style.clearRecordFontWeight; return;
        // From here on every key reads a grouped style object, typeStyles through Type_ObjectId
        // and then headerStyles; a null typeStyles or headerStyles makes these cases throw
        // NullReferenceException.
        case StyleKey.Type_Bracket: @this.Foreground = style.typeStyles.bracketForeground; @this.FontWeight = style.typeStyles.bracketFontWeight; return;
        case StyleKey.Type_Comma: @this.Foreground = style.typeStyles.commaForeground; @this.FontWeight = style.typeStyles.commaFontWeight; return;
        case StyleKey.Type_TypeName: @this.Foreground = style.typeStyles.typeNameForeground; @this.FontWeight = style.typeStyles.typeNameFontWeight; return;
        case StyleKey.Type_ObjectNameQuote: @this.Foreground = style.typeStyles.objectNameQuoteForeground; @this.FontWeight = style.typeStyles.objectNameQuoteFontWeight; return;
        case StyleKey.Type_LabelQuote: @this.Foreground = style.typeStyles.labelQuoteForeground; @this.FontWeight = style.typeStyles.labelQuoteFontWeight; return;
        // The only case that sets FontFamily, so after this key a reused Run keeps
        // modulePropertyFontFamily through any later key; e.g. Type_ModuleProperty then Keyword
        // leaves keyword colours in the module property's font family.
        case StyleKey.Type_ModuleProperty: @this.Foreground = style.typeStyles.modulePropertyForeground; @this.FontWeight = style.typeStyles.modulePropertyFontWeight; @this.FontFamily = style.typeStyles.modulePropertyFontFamily; return;
        case StyleKey.Type_ObjectId: @this.Foreground = style.typeStyles.objectIdForeground; @this.FontWeight = style.typeStyles.objectIdFontWeight; return;
        // Header_ keys read HeaderCodeStyle through style.headerStyles, whose five brush and
        // weight pairs match these five cases one to one.
        case StyleKey.Header_Separator: @this.Foreground = style.headerStyles.separatorForeground; @this.FontWeight = style.headerStyles.separatorFontWeight; return;
        case StyleKey.Header_Semicolon: @this.Foreground = style.headerStyles.semicolonForeground; @this.FontWeight = style.headerStyles.semicolonFontWeight; return;
        case StyleKey.Header_Colon: @this.Foreground = style.headerStyles.colonForeground; @this.FontWeight = style.headerStyles.colonFontWeight; return;
        case StyleKey.Header_Comma: @this.Foreground = style.headerStyles.commaForeground; @this.FontWeight = style.headerStyles.commaFontWeight; return;
        case StyleKey.Header_HintName: @this.Foreground = style.headerStyles.hintNameForeground; @this.FontWeight = style.headerStyles.hintNameFontWeight; return;

        // Reached for any key value without a case above, such as an integer cast to StyleKey that
        // names no member; nothing is assigned before the throw, so the Run is left unchanged.
        default: throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\CodeStyleFormatter.fs", 13, 18);
      }
    }

    /// <summary>
    /// Same key table as the Run overload but applied to a TextBlock, so the properties set here
    /// cover all its text, and inlines inside it keep inheriting them unless they set their own; a
    /// key added to only one overload makes the other throw.
    /// </summary>
    public static void ApplyStyle(TextBlock @this, StyleKey key, CodeStyle style)
    {
      // Keeps the Run overload's case order and field sources exactly, so a key styled through
      // either target gets the same brush, weight, style and family values.
      switch (key)
      {
        //--- ARBITRARY STRINGS ---
        case StyleKey.Comment: @this.Foreground = style.commentForeground; @this.FontWeight = style.commentFontWeight; return;
        // As on a Run, these three keys set only Foreground, so the TextBlock keeps any FontWeight
        // an earlier call or its own parent gave it.
        case StyleKey.DeclarationId: @this.Foreground = style.declarationIdForeground; return;
        case StyleKey.OutlineLink: @this.Foreground = style.outlineLinkForeground; return;
        case StyleKey.UsageGroupDeclarationId: @this.Foreground = style.usageGroupDeclarationIdForeground; return;
        case StyleKey.Property: @this.Foreground = style.propertyForeground; @this.FontWeight = style.propertyFontWeight; return;

        //--- LANGUAGE SYMBOLS ---
        case StyleKey.Keyword: @this.Foreground = style.keywordForeground; @this.FontWeight = style.keywordFontWeight; return;
        case StyleKey.AssignOperator: @this.Foreground = style.assignOperatorForeground; @this.FontWeight = style.assignOperatorFontWeight; return;
        case StyleKey.DotOperator: @this.Foreground = style.dotOperatorForeground; @this.FontWeight = style.dotOperatorFontWeight; return;
        case StyleKey.SymbolOperator: @this.Foreground = style.symbolOperatorForeground; @this.FontWeight = style.symbolOperatorFontWeight; return;
        case StyleKey.TextOperator: @this.Foreground = style.textOperatorForeground; @this.FontWeight = style.textOperatorFontWeight; return;
        case StyleKey.Bracket: @this.Foreground = style.bracketForeground; @this.FontWeight = style.bracketFontWeight; return;
        case StyleKey.DiscreteBracket: @this.Foreground = style.discreteBracketForeground; @this.FontWeight = style.discreteBracketFontWeight; return;
        case StyleKey.Semicolon: @this.Foreground = style.semicolonForeground; @this.FontWeight = style.semicolonFontWeight; return;
        case StyleKey.Colon: @this.Foreground = style.colonForeground; @this.FontWeight = style.colonFontWeight; return;
        case StyleKey.Comma: @this.Foreground = style.commaForeground; @this.FontWeight = style.commaFontWeight; return;

        case StyleKey.TextLiteral: @this.Foreground = style.textLiteralForeground; @this.FontWeight = style.textLiteralFontWeight; return;
        // These two keys and NamespaceName set FontStyle on the TextBlock, which stays after a
        // later key that sets only brush and weight.
        case StyleKey.Type_UntranslatedTextLiteral: @this.Foreground = style.typeStyles.untranslatedTextLiteralForeground; @this.FontWeight = style.typeStyles.untranslatedTextLiteralFontWeight; @this.FontStyle = style.typeStyles.untranslatedTextLiteralFontStyle; return;
        case StyleKey.Type_TranslatedTextLiteral: @this.Foreground = style.typeStyles.translatedTextLiteralForeground; @this.FontWeight = style.typeStyles.translatedTextLiteralFontWeight; @this.FontStyle = style.typeStyles.translatedTextLiteralFontStyle; return;
        case StyleKey.NumericLiteral: @this.Foreground = style.numericLiteralForeground; @this.FontWeight = style.numericLiteralFontWeight; return;
        case StyleKey.DateTimeLiteral: @this.Foreground = style.dateTimeLiteralForeground; @this.FontWeight = style.dateTimeLiteralFontWeight; return;
        case StyleKey.BooleanLiteral: @this.Foreground = style.booleanLiteralForeground; @this.FontWeight = style.booleanLiteralFontWeight; return;
        case StyleKey.Identifier: @this.Foreground = style.identifierForeground; @this.FontWeight = style.identifierFontWeight; return;
        case StyleKey.Type_Attribute: @this.Foreground = style.typeStyles.attributeForeground; @this.FontWeight = style.typeStyles.attributeFontWeight; return;
        case StyleKey.TemporaryRecord: @this.Foreground = style.temporaryRecordForeground; @this.FontWeight = style.temporaryRecordFontWeight; return;
        case StyleKey.ObjectReference: @this.Foreground = style.objectReferenceForeground; @this.FontWeight = style.objectReferenceFontWeight; return;
        case StyleKey.TransferFields: @this.Foreground = style.transferFieldsForeground; @this.FontWeight = style.transferFieldsFontWeight; return;
        case StyleKey.SetCurrentKey: @this.Foreground = style.setCurrentKeyForeground; @this.FontWeight = style.setCurrentKeyFontWeight; return;
        case StyleKey.NamespaceName: @this.Foreground = style.namespaceNameForeground; @this.FontWeight = style.namespaceNameFontWeight; @this.FontStyle = style.namespaceNameFontStyle; return;
        case StyleKey.DataType: @this.Foreground = style.dataTypeForeground; @this.FontWeight = style.dataTypeFontWeight; return;
        case StyleKey.BuiltInInstanceMethod: @this.Foreground = style.builtInInstanceMethodForeground; @this.FontWeight = style.builtInInstanceMethodFontWeight; return;
        case StyleKey.BuiltInStaticMethod: @this.Foreground = style.builtInStaticMethodForeground; @this.FontWeight = style.builtInStaticMethodFontWeight; return;
        case StyleKey.RecordBuiltInFunction: @this.Foreground = style.recordBuiltInFunctionForeground; @this.FontWeight = style.recordBuiltInFunctionFontWeight; return;
        case StyleKey.CreateRecord: @this.Foreground = style.createRecordForeground; @this.FontWeight = style.createRecordFontWeight; return;
        case StyleKey.ReadRecord: @this.Foreground = style.readRecordForeground; @this.FontWeight = style.readRecordFontWeight; return;
        case StyleKey.UpdateRecord: @this.Foreground = style.updateRecordForeground; @this.FontWeight = style.updateRecordFontWeight; return;
        case StyleKey.DeleteRecord: @this.Foreground = style.deleteRecordForeground; @this.FontWeight = style.deleteRecordFontWeight; return;
        case StyleKey.Commit: @this.Foreground = style.commitForeground; @this.FontWeight = style.commitFontWeight; return;
        case StyleKey.ClearRecord: @this.Foreground = style.clearRecordForeground; @this.FontWeight = style.clearRecordFontWeight; return;
        case StyleKey.Type_Bracket: @this.Foreground = style.typeStyles.bracketForeground; @this.FontWeight = style.typeStyles.bracketFontWeight; return;
        case StyleKey.Type_Comma: @this.Foreground = style.typeStyles.commaForeground; @this.FontWeight = style.typeStyles.commaFontWeight; return;
        case StyleKey.Type_TypeName: @this.Foreground = style.typeStyles.typeNameForeground; @this.FontWeight = style.typeStyles.typeNameFontWeight; return;
        case StyleKey.Type_ObjectNameQuote: @this.Foreground = style.typeStyles.objectNameQuoteForeground; @this.FontWeight = style.typeStyles.objectNameQuoteFontWeight; return;
        case StyleKey.Type_LabelQuote: @this.Foreground = style.typeStyles.labelQuoteForeground; @this.FontWeight = style.typeStyles.labelQuoteFontWeight; return;
        // FontFamily changes only here; other keys never reset it, so a TextBlock restyled after
        // this key keeps modulePropertyFontFamily.
        case StyleKey.Type_ModuleProperty: @this.Foreground = style.typeStyles.modulePropertyForeground; @this.FontWeight = style.typeStyles.modulePropertyFontWeight; @this.FontFamily = style.typeStyles.modulePropertyFontFamily; return;
        case StyleKey.Type_ObjectId: @this.Foreground = style.typeStyles.objectIdForeground; @this.FontWeight = style.typeStyles.objectIdFontWeight; return;
        case StyleKey.Header_Separator: @this.Foreground = style.headerStyles.separatorForeground; @this.FontWeight = style.headerStyles.separatorFontWeight; return;
        case StyleKey.Header_Semicolon: @this.Foreground = style.headerStyles.semicolonForeground; @this.FontWeight = style.headerStyles.semicolonFontWeight; return;
        case StyleKey.Header_Colon: @this.Foreground = style.headerStyles.colonForeground; @this.FontWeight = style.headerStyles.colonFontWeight; return;
        case StyleKey.Header_Comma: @this.Foreground = style.headerStyles.commaForeground; @this.FontWeight = style.headerStyles.commaFontWeight; return;
        case StyleKey.Header_HintName: @this.Foreground = style.headerStyles.hintNameForeground; @this.FontWeight = style.headerStyles.hintNameFontWeight; return;

        // The throw's arguments differ from the Run overload's, so the exception shows which
        // overload met the key; the TextBlock is left as it was.
        default: throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\CodeStyleFormatter.fs", 175, 18);
      }
    }

  }
}
