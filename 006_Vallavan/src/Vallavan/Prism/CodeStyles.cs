/*
 * Turns a code kind into the resource key of its skin style: StyleName maps the kind to a shared
 * style name, and Key wraps that name in a fixed prefix and suffix.
 */
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism;

/// <summary>
/// The skin's style key for each kind of code text ("Code…TextElementStyle" in the skins); kinds
/// that are spelled more than one way share one style.
/// </summary>
public static class CodeStyles
{
  /// <summary>
  /// For example, CodeKind.OPERATOR and CodeKind.Operator both give "CodeOperatorTextElementStyle".
  /// </summary>
  public static string Key(CodeKind kind) => "Code" + StyleName(kind) + "TextElementStyle";

  /// <summary>
  /// A kind with no arm of its own falls to "Default", so its key is "CodeDefaultTextElementStyle";
  /// a kind gets a distinct style only once it has an arm here.
  /// </summary>
  private static string StyleName(CodeKind kind) => kind switch
  {
    CodeKind.Keyword or CodeKind.CodeKeyword or CodeKind.ObjectType => "Keyword",
    CodeKind.ControlKeyword => "ControlKeyword",
    CodeKind.Identifier => "Identifier",
    CodeKind.Operator or CodeKind.OPERATOR or CodeKind.CodeOperator => "Operator",
    CodeKind.Bracket => "Bracket",
    CodeKind.Symbol or CodeKind.Punctuation or CodeKind.Comma or CodeKind.Dot or CodeKind.Delimiter => "Punctuation",
    CodeKind.Comment => "Comment",
    CodeKind.StringLiteral or CodeKind.LiteralStr => "TextLiteral",
    CodeKind.Number or CodeKind.NumberLiteral => "NumericLiteral",
    CodeKind.DateTimeLiteral => "DateTimeLiteral",
    CodeKind.Boolean or CodeKind.BooleanLiteral => "BooleanLiteral",
    CodeKind.CONSTANT or CodeKind.Value => "OptionValue",
    CodeKind.Namespace => "NamespaceIdentifier",
    CodeKind.TypeName => "DataTypeIdentifier",
    CodeKind.ObjectReference => "ObjectReferenceIdentifier",
    CodeKind.Member => "MemberIdentifier",
    CodeKind.Field or CodeKind.CodeField => "FieldIdentifier",
    CodeKind.Unresolved => "UnresolvedIdentifier",
    _ => "Default",
  };
}
