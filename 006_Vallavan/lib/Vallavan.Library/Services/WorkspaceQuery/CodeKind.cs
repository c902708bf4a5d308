namespace Vallavan.Services.WorkspaceQuery;

/// <summary>
/// The kind of a piece of AL code, which picks the style it is drawn in. The code views, the
/// formatters and the palette's previews each name the kinds they write; several names stand for
/// the same look in different views (Operator and CodeOperator, Number and NumberLiteral...).
/// </summary>
public enum CodeKind
{
    Default,
    Normal,
    Keyword,
    CodeKeyword,
    ControlKeyword,
    Symbol,
    Identifier,
    Punctuation,
    Operator,
    OPERATOR,
    CodeOperator,
    Bracket,
    Comma,
    Dot,
    Delimiter,
    Comment,
    StringLiteral,
    LiteralStr,
    Number,
    NumberLiteral,
    DateTimeLiteral,
    Boolean,
    BooleanLiteral,
    CONSTANT,
    Value,
    Placeholder,
    Namespace,
    IndentStructure,
    TypeName,
    ObjectType,
    ObjectReference,
    Member,
    Field,
    CodeField,
    Unresolved,
}
