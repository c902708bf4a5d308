/*
 * Maps skin keys to WPF styles, brushes and MSAGL colors that are held as named resources. Each
 * Apply method switches on its key, picks a fixed resource name, fetches the style through
 * LookupStyle and assigns it to the target's Style; a key with no arm raises
 * MatchFailureException. The graph color methods instead build the resource name from a prefix and
 * the color value's string form. No fields are kept, so the methods can be called in any order.
 */
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

/// <summary>
/// The target is an ordinary first parameter, not a this-parameter, so callers make plain static
/// calls and the compiler picks the overload from the key's static type.
/// </summary>
public static class SkinTypeExtensions
{
  /// <summary>
  /// Wraps SkinResources.LookupAs&lt;Style&gt; as an F# function value. Because the property is
  /// expression-bodied, each read builds a new wrapper, so every Apply call creates one before
  /// invoking it. SkinResources decides what a missing name yields.
  /// </summary>
  internal static FSharpFunc<string, System.Windows.Style> LookupStyle =>
    FSharpFunc<string, System.Windows.Style>.FromConverter(key => SkinResources.LookupAs<System.Windows.Style>(key));

  /// <summary>
  /// The resource names are literals that are checked against the skin resources only at run time,
  /// so renaming a style resource means editing its arm here. The switch is evaluated before the
  /// assignment, so when an unlisted key throws, the run keeps its previous Style. Names follow
  /// Code plus the key name plus TextElementStyle, so Keyword gives CodeKeywordTextElementStyle.
  /// The exception is Error, which maps to CodeSyntaxErrorTextElementStyle.
  /// </summary>
  public static void ApplyStyle(System.Windows.Documents.Run @this, Skin.Code.TextElement key) =>
    @this.Style = key switch {
      Skin.Code.TextElement.Default => LookupStyle.Invoke("CodeDefaultTextElementStyle"),
      Skin.Code.TextElement.Comment => LookupStyle.Invoke("CodeCommentTextElementStyle"),
      Skin.Code.TextElement.Whitespace => LookupStyle.Invoke("CodeWhitespaceTextElementStyle"),
      Skin.Code.TextElement.Error => LookupStyle.Invoke("CodeSyntaxErrorTextElementStyle"),
      Skin.Code.TextElement.EnumLiteral => LookupStyle.Invoke("CodeEnumLiteralTextElementStyle"),
      Skin.Code.TextElement.Keyword => LookupStyle.Invoke("CodeKeywordTextElementStyle"),
      Skin.Code.TextElement.AssignOperator => LookupStyle.Invoke("CodeAssignOperatorTextElementStyle"),
      Skin.Code.TextElement.DotOperator => LookupStyle.Invoke("CodeDotOperatorTextElementStyle"),
      Skin.Code.TextElement.SymbolOperator => LookupStyle.Invoke("CodeSymbolOperatorTextElementStyle"),
      Skin.Code.TextElement.TextOperator => LookupStyle.Invoke("CodeTextOperatorTextElementStyle"),
      Skin.Code.TextElement.Bracket => LookupStyle.Invoke("CodeBracketTextElementStyle"),
      Skin.Code.TextElement.Semicolon => LookupStyle.Invoke("CodeSemicolonTextElementStyle"),
      Skin.Code.TextElement.Colon => LookupStyle.Invoke("CodeColonTextElementStyle"),
      Skin.Code.TextElement.Comma => LookupStyle.Invoke("CodeCommaTextElementStyle"),
      Skin.Code.TextElement.TextLiteral => LookupStyle.Invoke("CodeTextLiteralTextElementStyle"),
      Skin.Code.TextElement.NumericLiteral => LookupStyle.Invoke("CodeNumericLiteralTextElementStyle"),
      Skin.Code.TextElement.DateTimeLiteral => LookupStyle.Invoke("CodeDateTimeLiteralTextElementStyle"),
      Skin.Code.TextElement.BooleanLiteral => LookupStyle.Invoke("CodeBooleanLiteralTextElementStyle"),
      Skin.Code.TextElement.ThisIdentifier => LookupStyle.Invoke("CodeThisIdentifierTextElementStyle"),
      Skin.Code.TextElement.TemporaryRecordIdentifier => LookupStyle.Invoke("CodeTemporaryRecordIdentifierTextElementStyle"),
      Skin.Code.TextElement.ObjectReferenceIdentifier => LookupStyle.Invoke("CodeObjectReferenceIdentifierTextElementStyle"),
      Skin.Code.TextElement.TransferFieldsIdentifier => LookupStyle.Invoke("CodeTransferFieldsIdentifierTextElementStyle"),
      Skin.Code.TextElement.SetCurrentKeyIdentifier => LookupStyle.Invoke("CodeSetCurrentKeyIdentifierTextElementStyle"),
      Skin.Code.TextElement.NamespaceIdentifier => LookupStyle.Invoke("CodeNamespaceIdentifierTextElementStyle"),
      Skin.Code.TextElement.DataTypeIdentifier => LookupStyle.Invoke("CodeDataTypeIdentifierTextElementStyle"),
      Skin.Code.TextElement.BuiltInInstanceMethodIdentifier => LookupStyle.Invoke("CodeBuiltInInstanceMethodIdentifierTextElementStyle"),
      Skin.Code.TextElement.BuiltInStaticMethodIdentifier => LookupStyle.Invoke("CodeBuiltInStaticMethodIdentifierTextElementStyle"),
      Skin.Code.TextElement.RecordReadIdentifier => LookupStyle.Invoke("CodeRecordReadIdentifierTextElementStyle"),
      Skin.Code.TextElement.RecordInsertIdentifier => LookupStyle.Invoke("CodeRecordInsertIdentifierTextElementStyle"),
      Skin.Code.TextElement.RecordModifyIdentifier => LookupStyle.Invoke("CodeRecordModifyIdentifierTextElementStyle"),
      Skin.Code.TextElement.RecordDeleteIdentifier => LookupStyle.Invoke("CodeRecordDeleteIdentifierTextElementStyle"),
      Skin.Code.TextElement.CommitIdentifier => LookupStyle.Invoke("CodeCommitIdentifierTextElementStyle"),
      Skin.Code.TextElement.UnresolvedIdentifier => LookupStyle.Invoke("CodeUnresolvedIdentifierTextElementStyle"),
      Skin.Code.TextElement.GlobalVariableIdentifier => LookupStyle.Invoke("CodeGlobalVariableIdentifierTextElementStyle"),
      Skin.Code.TextElement.LocalVariableIdentifier => LookupStyle.Invoke("CodeLocalVariableIdentifierTextElementStyle"),
      Skin.Code.TextElement.ParameterIdentifier => LookupStyle.Invoke("CodeParameterIdentifierTextElementStyle"),
      Skin.Code.TextElement.ReturnVariableIdentifier => LookupStyle.Invoke("CodeReturnVariableIdentifierTextElementStyle"),
      Skin.Code.TextElement.SystemDefinedVariableIdentifier => LookupStyle.Invoke("CodeSystemDefinedVariableIdentifierTextElementStyle"),
      Skin.Code.TextElement.ProcedureIdentifier => LookupStyle.Invoke("CodeProcedureIdentifierTextElementStyle"),
      Skin.Code.TextElement.FieldIdentifier => LookupStyle.Invoke("CodeFieldIdentifierTextElementStyle"),
      Skin.Code.TextElement.MemberIdentifier => LookupStyle.Invoke("CodeMemberIdentifierTextElementStyle"),
      _ => throw new MatchFailureException () };

  /// <summary>
  /// Only SingleSpace is mapped, and its name ends in RunStyle rather than TextElementStyle.
  /// </summary>
  public static void ApplyStyle(System.Windows.Documents.Run @this, Skin.Code.Run key) =>
    @this.Style = key switch {
      Skin.Code.Run.SingleSpace => LookupStyle.Invoke("CodeSingleSpaceRunStyle"),
      _ => throw new MatchFailureException () };

  /// <summary>
  /// Identifier maps to HeaderIdentifierSharedStyle, which breaks the TextElementStyle naming that
  /// HintName follows, so a search by that pattern misses it.
  /// </summary>
  public static void ApplyStyle(System.Windows.Documents.Run @this, Skin.Header.TextElement key) =>
    @this.Style = key switch {
      Skin.Header.TextElement.Identifier => LookupStyle.Invoke("HeaderIdentifierSharedStyle"),
      Skin.Header.TextElement.HintName => LookupStyle.Invoke("HeaderHintNameTextElementStyle"),
      _ => throw new MatchFailureException () };

  /// <summary>
  /// Each name starts with a single Type prefix whether or not the key name already does. The
  /// exception is TypeNameTextElement, which maps to TypeTypeNameTextElementStyle, so the name
  /// cannot be derived from the key mechanically.
  /// </summary>
  public static void ApplyStyle(System.Windows.Documents.Run @this, Skin.Type.TextElement key) =>
    @this.Style = key switch {
      Skin.Type.TextElement.TypePunctuationTextElement => LookupStyle.Invoke("TypePunctuationTextElementStyle"),
      Skin.Type.TextElement.TypeOptionLiteralTextElement => LookupStyle.Invoke("TypeOptionLiteralTextElementStyle"),
      Skin.Type.TextElement.TypeNameTextElement => LookupStyle.Invoke("TypeTypeNameTextElementStyle"),
      Skin.Type.TextElement.BracketTextElement => LookupStyle.Invoke("TypeBracketTextElementStyle"),
      Skin.Type.TextElement.AttributeTextElement => LookupStyle.Invoke("TypeAttributeTextElementStyle"),
      Skin.Type.TextElement.ModuleLabelTextElement => LookupStyle.Invoke("TypeModuleLabelTextElementStyle"),
      Skin.Type.TextElement.UntranslatedTextLiteralTextElement => LookupStyle.Invoke("TypeUntranslatedTextLiteralTextElementStyle"),
      Skin.Type.TextElement.TranslatedTextLiteralTextElement => LookupStyle.Invoke("TypeTranslatedTextLiteralTextElementStyle"),
      _ => throw new MatchFailureException () };

  /// <summary>
  /// Names are Misc plus the key name plus TextElementStyle, so PropertyIdentifier gives
  /// MiscPropertyIdentifierTextElementStyle.
  /// </summary>
  public static void ApplyStyle(System.Windows.Documents.Run @this, Skin.Misc.TextElement key) =>
    @this.Style = key switch {
      Skin.Misc.TextElement.PropertyIdentifier => LookupStyle.Invoke("MiscPropertyIdentifierTextElementStyle"),
      Skin.Misc.TextElement.ExtendedPropertyIdentifier => LookupStyle.Invoke("MiscExtendedPropertyIdentifierTextElementStyle"),
      Skin.Misc.TextElement.LabelPropertyIdentifier => LookupStyle.Invoke("MiscLabelPropertyIdentifierTextElementStyle"),
      Skin.Misc.TextElement.DeclarationHeaderSeparator => LookupStyle.Invoke("MiscDeclarationHeaderSeparatorTextElementStyle"),
      Skin.Misc.TextElement.DeclarationListSeparator => LookupStyle.Invoke("MiscDeclarationListSeparatorTextElementStyle"),
      _ => throw new MatchFailureException () };

  /// <summary>
  /// This follows the same lookup path as ApplyStyle. Only Developer is mapped, so any new menu
  /// skin value needs an arm here or it throws.
  /// </summary>
  public static void ApplyMenuItemStyle(System.Windows.Controls. MenuItem @this, Skin.Misc.MenuItem key) =>
    @this.Style = key switch {
      Skin.Misc.MenuItem.Developer => LookupStyle.Invoke("MiscDeveloperMenuItemStyle"),
      _ => throw new MatchFailureException () };

  /// <summary>
  /// Only Label is mapped. WPF rejects the assignment if the fetched style's TargetType does not
  /// fit Border.
  /// </summary>
  public static void ApplyBorderStyle(System.Windows.Controls.Border @this, Skin.Type.Border key) =>
    @this.Style = key switch {
      Skin.Type.Border.Label => LookupStyle.Invoke("TypeLabelBorderStyle"),
      _ => throw new MatchFailureException () };

  /// <summary>
  /// The key is the prefix followed by the value's string form, so a value that formats as Edge
  /// reads resource GraphEdge, and renaming a color member silently changes the key. There is no
  /// switch here, so no value is rejected at this point.
  /// </summary>
  public static System.Windows.Media.SolidColorBrush LookupBrush(Skin.Graph.Color color) =>
    SkinResources.LookupAs<System.Windows.Media.SolidColorBrush>($"Graph{color}");

  /// <summary>
  /// This passes the same key string as LookupBrush, but to SkinColors instead of SkinResources.
  /// </summary>
  public static Microsoft.Msagl.Drawing.Color LookupMsaglColor(Skin.Graph.Color color) =>
    SkinColors.lookupMsaglColor($"Graph{color}");

  /// <summary>
  /// This works like the Graph overload, with the prefix ProceduralGraph.
  /// </summary>
  public static System.Windows.Media.SolidColorBrush LookupBrush(Skin.Graph.Procedural.Color color) =>
    SkinResources.LookupAs<System.Windows.Media.SolidColorBrush>($"ProceduralGraph{color}");

  /// <summary>
  /// This uses the same ProceduralGraph key as the brush overload above.
  /// </summary>
  public static Microsoft.Msagl.Drawing.Color LookupMsaglColor(Skin.Graph.Procedural.Color color) =>
    SkinColors.lookupMsaglColor($"ProceduralGraph{color}");

  /// <summary>
  /// This works like the Graph overload, with the prefix ModuleGraph.
  /// </summary>
  public static System.Windows.Media.SolidColorBrush LookupBrush(Skin.Graph.Module.Color color) =>
    SkinResources.LookupAs<System.Windows.Media.SolidColorBrush>($"ModuleGraph{color}");

  /// <summary>
  /// This uses the same ModuleGraph key as the brush overload above.
  /// </summary>
  public static Microsoft.Msagl.Drawing.Color LookupMsaglColor(Skin.Graph.Module.Color color) =>
    SkinColors.lookupMsaglColor($"ModuleGraph{color}");

  /// <summary>
  /// This works like the Graph overload, with the prefix TableGraph.
  /// </summary>
  public static System.Windows.Media.SolidColorBrush LookupBrush(Skin.Graph.Table.Color color) =>
    SkinResources.LookupAs<System.Windows.Media.SolidColorBrush>($"TableGraph{color}");

  /// <summary>
  /// This uses the same TableGraph key as the brush overload above.
  /// </summary>
  public static Microsoft.Msagl.Drawing.Color LookupMsaglColor(Skin.Graph.Table.Color color) =>
    SkinColors.lookupMsaglColor($"TableGraph{color}");
}
