using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    public enum UnaryOperator { Not, Minus, Plus, MinusMinus, PlusPlus }

    /// <summary>Binary operators. Div_1 is the integer division keyword (div), Xor_1 the xor
    /// keyword; Dot, DotX and Lookup join a record or object and its member; XPlus, XMinus and
    /// XMul are the compound assignment forms.</summary>
    public enum BinaryOperator
    {
        Plus, Minus, Mul, Div, Div_1, Mod, And, Or, Xor_1,
        Eq, Neq, Less, LessEq, Greater, GreaterEq, In,
        Dot, DotX, Lookup, XPlus, XMinus, XMul,
    }

    public enum AssignOperator { Assign, AddAssign, SubtractAssign, MultiplyAssign, DivideAssign }
    public enum ForDirection { To, DownTo }
    public enum SortDirection { Ascending, Descending }
    public enum FieldClass { Normal, FlowField, FlowFilter }
    public enum ObsoleteState { No, Pending, Removed, Moved, PendingMove }

    /// <summary>A name = text pair (a TextConst's language values, multi-language captions).</summary>
    [Serializable]
    public sealed record IdentifierEqualsString(Identifier Identifier, string String);

    /// <summary>A field = field pair (a link property's entries).</summary>
    [Serializable]
    public sealed record QualifiedNameEqualsQualifiedName(QualifiedName Item1, QualifiedName Item2);

    /// <summary>The attributes of a label: Comment, Locked and MaxLength.</summary>
    [Serializable]
    public sealed record LabelAttributes(FSharpOption<string> Comment, bool Locked, FSharpOption<int> MaxLength)
    {
        public LabelAttributes(FSharpOption<string> comment) : this(comment, false, null) { }
        public LabelAttributes(int maxLength) : this(null, false, FSharpOption<int>.Some(maxLength)) { }
    }

    /// <summary>An attribute on a procedure ([IntegrationEvent(false, false)]).</summary>
    [Serializable]
    public sealed class Annotation : IEquatable<Annotation>
    {
        public Identifier Identifier { get; }
        public FSharpList<Expression> Arguments { get; }
        public ImmutableArray<Position> Positions { get; }
        public Annotation(Identifier identifier, FSharpList<Expression> arguments, ImmutableArray<Position> positions)
        {
            Identifier = identifier;
            Arguments = arguments ?? FSharpList<Expression>.Empty;
            Positions = positions.IsDefault ? ImmutableArray<Position>.Empty : positions;
        }

        static readonly string[] publisherNames = { "IntegrationEvent", "BusinessEvent", "InternalEvent", "ExternalBusinessEvent" };
        /// <summary>True for the attributes that declare an event publisher.</summary>
        public bool IsEventPublisher => publisherNames.Any(n => string.Equals(n, Identifier.Name, StringComparison.OrdinalIgnoreCase));
        public bool IsEventSubscriber => string.Equals(Identifier.Name, "EventSubscriber", StringComparison.OrdinalIgnoreCase);

        public bool Equals(Annotation other) => other is not null && Identifier.Equals(other.Identifier) && Arguments.Equals(other.Arguments);
        public override bool Equals(object obj) => Equals(obj as Annotation);
        public override int GetHashCode() => HashCode.Combine(Identifier, Arguments);
        public override string ToString() => "[" + Identifier.Name + "]";
    }

    /// <summary>One value of an option type, with its ordinal.</summary>
    [Serializable]
    public sealed record OptionValue(Identifier Identifier, int Ordinal);

    /// <summary>One declared variable: its name, type, and whether it is protected.</summary>
    [Serializable]
    public sealed class VariableDeclaration : IEquatable<VariableDeclaration>
    {
        public Identifier Identifier { get; }
        public TypeDefinition TypeDefinition { get; }
        public FSharpList<Annotation> Annotations { get; }
        public VariableAccessModifier AccessModifier { get; }
        public ImmutableArray<Position> Positions { get; }
        public VariableDeclaration(Identifier identifier, TypeDefinition typeDefinition, FSharpList<Annotation> annotations, VariableAccessModifier accessModifier, ImmutableArray<Position> positions)
        {
            Identifier = identifier;
            TypeDefinition = typeDefinition;
            Annotations = annotations ?? FSharpList<Annotation>.Empty;
            AccessModifier = accessModifier;
            Positions = positions.IsDefault ? ImmutableArray<Position>.Empty : positions;
        }
        public TypedIdentifier TypedIdentifier => new TypedIdentifier(Identifier, TypeDefinition);
        public bool Equals(VariableDeclaration other) => other is not null && Identifier.Equals(other.Identifier) && Equals(TypeDefinition, other.TypeDefinition);
        public override bool Equals(object obj) => Equals(obj as VariableDeclaration);
        public override int GetHashCode() => HashCode.Combine(Identifier, TypeDefinition);
    }

    public enum VariableAccessModifier { Default, Protected }

    /// <summary>A filter condition: a field, and what it is compared with.</summary>
    [Serializable]
    public sealed record Condition(Identifier Field, ConditionExpression Value);

    /// <summary>What wraps a field in a condition: filter(field(X)), upperlimit(field(X)) or both.</summary>
    [Serializable]
    public sealed record FieldFilterExpressionExtra(bool Filter, bool UpperLimit);

    /// <summary>One branch of a TableRelation: the if-conditions (empty for the unconditional
    /// branch), the related Table[.Field], and its where-filters.</summary>
    [Serializable]
    public sealed record TableRelation(FSharpList<Condition> Conditions, QualifiedName RelatedTableField, FSharpList<Condition> Filters)
    {
        public Identifier Table => RelatedTableField.Identifiers[0];
        public FSharpOption<Identifier> TryField =>
            RelatedTableField.Identifiers.Length >= 2 ? FSharpOption<Identifier>.Some(RelatedTableField.Identifiers[1]) : null;
    }

    /// <summary>A FlowField's formula: method, sign, the Table.Field it reads and its filters.</summary>
    [Serializable]
    public sealed record CalcFormula(CalcMethod Function, bool Negated, QualifiedName Destination, FSharpList<Condition> Filters)
    {
        public Identifier Table => Destination.Identifiers[0];
        public FSharpOption<Identifier> TryField =>
            Destination.Identifiers.Length >= 2 ? FSharpOption<Identifier>.Some(Destination.Identifiers[1]) : null;
    }

    /// <summary>A table's fields section.</summary>
    [Serializable]
    public sealed record Fields(Field Item1, ImmutableArray<Position> Item2);
    /// <summary>A table's keys section.</summary>
    [Serializable]
    public sealed record Keys(Key Item1, ImmutableArray<Position> Item2);
    /// <summary>A table's field groups section.</summary>
    [Serializable]
    public sealed record FieldGroups(FieldGroup Item1, ImmutableArray<Position> Item2);
}

namespace Vallavan.Syntax
{
    /// <summary>A view (SORTING(fields) ORDER(direction) WHERE(filters)).</summary>
    [Serializable]
    public sealed record ViewExpression(FSharpList<Identifier> SortFields, FSharpOption<SortDirection> Order, FSharpList<Condition> Filters);

    /// <summary>One entry of an OrderBy property: a direction and its fields.</summary>
    [Serializable]
    public sealed record OrderByExpression(SortDirection Direction, FSharpList<Identifier> Fields);

    /// <summary>One permission entry: the object it covers and the rights given (some of R, I, M, D, X).</summary>
    [Serializable]
    public sealed record PermissionInfo(ObjectType ObjectType, Identifier Object, string Rights);
}

namespace Vallavan.Syntax
{
    /// <summary>A codeunit's Subtype property.</summary>
    [Serializable]
    public sealed class CodeunitSubtype : IEquatable<CodeunitSubtype>
    {
        static readonly string[] names = { "Normal", "Install", "Upgrade", "Test", "TestRunner" };
        readonly int tag;
        CodeunitSubtype(int tag) { this.tag = tag; }
        public static CodeunitSubtype Normal { get; } = new(0);
        public static CodeunitSubtype Install { get; } = new(1);
        public static CodeunitSubtype Upgrade { get; } = new(2);
        public static CodeunitSubtype Test { get; } = new(3);
        public static CodeunitSubtype TestRunner { get; } = new(4);
        public int Tag => tag;
        public bool IsNormal => tag == 0;
        public bool IsInstall => tag == 1;
        public bool IsUpgrade => tag == 2;
        public bool IsTest => tag == 3;
        public bool IsTestRunner => tag == 4;
        public static CodeunitSubtype TryParse(string text)
        {
            int i = Array.FindIndex(names, n => string.Equals(n, text?.Trim(), StringComparison.OrdinalIgnoreCase));
            return i < 0 ? null : new CodeunitSubtype(i);
        }
        public bool Equals(CodeunitSubtype other) => other is not null && other.tag == tag;
        public override bool Equals(object obj) => Equals(obj as CodeunitSubtype);
        public override int GetHashCode() => tag;
        public override string ToString() => names[tag];
    }

    /// <summary>How an object reference is shown.</summary>
    public enum ObjectReferenceFormat
    {
        Default,
        Short,
        Full,
        Normal,
        Normalized,
        QualifiedName,
        Reference,
        SimpleNameOrId,
        TableRef_alwaysShowTable_thin,
        general,
        /// <summary>The object's type and name; with the object id (WithObjectId) it is Full.</summary>
        Verbose,
    }

    /// <summary>How a qualified name is shown.</summary>
    public enum QualifiedNameFormat
    {
        AsWritten,
        Unqualified,
        Qualified,
        Full,
        Resolved,
        Localized,
        NamespaceAndQualifiedName,
        QualifiedName,
        Source,
    }
}

namespace Vallavan.Syntax
{
    /// <summary>A field every table has without declaring it (SystemId, SystemCreatedAt...): its
    /// number, name and type.</summary>
    [Serializable]
    public sealed record SystemField(int Id, Identifier Name, TypeDefinition Type)
    {
        /// <summary>The system fields of every table.</summary>
        public static IReadOnlyList<SystemField> All { get; } = new[]
        {
            new SystemField(2000000000, Identifier.Of("SystemId"), TypeDefinition.TypeGuid),
            new SystemField(2000000001, Identifier.Of("SystemCreatedAt"), TypeDefinition.TypeDateTime),
            new SystemField(2000000002, Identifier.Of("SystemCreatedBy"), TypeDefinition.TypeGuid),
            new SystemField(2000000003, Identifier.Of("SystemModifiedAt"), TypeDefinition.TypeDateTime),
            new SystemField(2000000004, Identifier.Of("SystemModifiedBy"), TypeDefinition.TypeGuid),
            new SystemField(2000000005, Identifier.Of("SystemRowVersion"), TypeDefinition.TypeBigInteger),
        };
    }
}
