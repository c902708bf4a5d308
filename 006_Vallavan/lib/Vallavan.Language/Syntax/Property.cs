/*
 * Defines an AL property list as a closed set of cases told apart by an integer Tag: an empty
 * list, a Properties node joining two sub-lists, and twenty-two single-property kinds. Each case
 * holds one immutable tuple: its name first (second for triggers), then its value if the kind has
 * one, then its positions. Outside the assembly the New* factories are the only way to build a
 * case, because the case constructors are internal. Equals and GetHashCode switch on Tag and then
 * compare the stored tuples. Adding a case takes a tag, an Is* test, a factory, a class, and an
 * entry in both switches.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax
{
    /// <summary>A property list, as a tree (none, two lists joined) or one property. Each property
    /// holds its name, its value in the form the property takes, and its positions.</summary>
    [Serializable]
    public abstract partial class Property : IEquatable<Property>
    {
        /// <summary>
        /// Each number is what the matching case's Tag returns. Equals, GetHashCode and the Is*
        /// tests all branch on these numbers, so each must stay unique and match its class. They
        /// run from 0 to 23 without gaps, in declaration order.
        /// </summary>
        public static class Tags
        {
            /// <summary>
            /// Only the shared empty list carries tag 0. It is the one case with no tuple, and
            /// neither the Equals switch nor the GetHashCode switch has a branch for it.
            /// </summary>
            public const int NoProperties = 0;
            /// <summary>
            /// Tag 1 marks the inner node of the tree, not a property. SimpleProperties walks
            /// through it, and name() returns null for it.
            /// </summary>
            public const int Properties = 1;
            /// <summary>
            /// A property written by its name alone, with no value.
            /// </summary>
            public const int KeyOnlyProperty = 2;
            /// <summary>
            /// StringProperty and EnumLiteralProperty store the same tuple shape, so only their
            /// tags tell them apart in Equals and GetHashCode.
            /// </summary>
            public const int StringProperty = 3;
            public const int EnumLiteralProperty = 4;
            /// <summary>
            /// The value is a list of strings; ValueText joins them with commas and no spaces.
            /// </summary>
            public const int OptionStringProperty = 5;
            /// <summary>
            /// The label's text plus optional attributes; ValueText gives the text alone.
            /// </summary>
            public const int LabelProperty = 6;
            /// <summary>
            /// Its list entries are optional identifiers, so an entry may hold no name.
            /// </summary>
            public const int OptionValuesProperty = 7;
            public const int MultiLanguageProperty = 8;
            public const int LinkProperty = 9;
            public const int IntProperty = 10;
            public const int BooleanProperty = 11;
            public const int ObjectReferenceProperty = 12;
            public const int ObjectReferenceListProperty = 13;
            public const int PermissionProperty = 14;
            /// <summary>
            /// The one single kind that holds a separate Position besides its positions list.
            /// </summary>
            public const int ExpressionProperty = 15;
            public const int TableRelationProperty = 16;
            public const int ViewProperty = 17;
            public const int OrderByProperty = 18;
            public const int ConditionsProperty = 19;
            public const int CalcFormulaProperty = 20;
            public const int FieldListProperty = 21;
            public const int SourceFieldProperty = 22;
            /// <summary>
            /// The last tag, and the only kind whose name is not its tuple's first item.
            /// </summary>
            public const int TriggerProperty = 23;
        }

        /// <summary>
        /// Each case's class fixes this value. It decides every Is* test and which branch Equals
        /// and GetHashCode take.
        /// </summary>
        public abstract int Tag { get; }
        /// <summary>
        /// The Is* tests compare tags only. They agree with type tests such as p is StringProperty
        /// as long as each class returns its own tag.
        /// </summary>
        public bool IsNoProperties => Tag == Tags.NoProperties;
        public bool IsProperties => Tag == Tags.Properties;
        public bool IsKeyOnlyProperty => Tag == Tags.KeyOnlyProperty;
        public bool IsStringProperty => Tag == Tags.StringProperty;
        public bool IsEnumLiteralProperty => Tag == Tags.EnumLiteralProperty;
        public bool IsOptionStringProperty => Tag == Tags.OptionStringProperty;
        public bool IsLabelProperty => Tag == Tags.LabelProperty;
        public bool IsOptionValuesProperty => Tag == Tags.OptionValuesProperty;
        public bool IsMultiLanguageProperty => Tag == Tags.MultiLanguageProperty;
        public bool IsLinkProperty => Tag == Tags.LinkProperty;
        public bool IsIntProperty => Tag == Tags.IntProperty;
        public bool IsBooleanProperty => Tag == Tags.BooleanProperty;
        public bool IsObjectReferenceProperty => Tag == Tags.ObjectReferenceProperty;
        public bool IsObjectReferenceListProperty => Tag == Tags.ObjectReferenceListProperty;
        public bool IsPermissionProperty => Tag == Tags.PermissionProperty;
        public bool IsExpressionProperty => Tag == Tags.ExpressionProperty;
        public bool IsTableRelationProperty => Tag == Tags.TableRelationProperty;
        public bool IsViewProperty => Tag == Tags.ViewProperty;
        public bool IsOrderByProperty => Tag == Tags.OrderByProperty;
        public bool IsConditionsProperty => Tag == Tags.ConditionsProperty;
        public bool IsCalcFormulaProperty => Tag == Tags.CalcFormulaProperty;
        public bool IsFieldListProperty => Tag == Tags.FieldListProperty;
        public bool IsSourceFieldProperty => Tag == Tags.SourceFieldProperty;
        public bool IsTriggerProperty => Tag == Tags.TriggerProperty;

        /// <summary>
        /// One shared instance stands for the empty list. Its class is internal, so code outside
        /// the assembly can reach it only here. SimpleProperties skips it wherever it appears in a
        /// tree.
        /// </summary>
        public static Property NoProperties { get; } = new _NoProperties();
        /// <summary>
        /// Joins two lists into one node, and the first argument's properties come first when the
        /// tree is flattened. An empty side is written as NoProperties, which SimpleProperties
        /// skips.
        /// </summary>
        public static Property NewProperties(Tuple<Property, Property, ImmutableArray<Position>> item) => new Properties(item);
        /// <summary>
        /// Each factory wraps its tuple, unchanged, in the case of the same name and returns it
        /// typed as Property.
        /// </summary>
        public static Property NewKeyOnlyProperty(Tuple<Identifier, ImmutableArray<Position>> item) => new KeyOnlyProperty(item);
        public static Property NewStringProperty(Tuple<Identifier, string, ImmutableArray<Position>> item) => new StringProperty(item);
        public static Property NewEnumLiteralProperty(Tuple<Identifier, string, ImmutableArray<Position>> item) => new EnumLiteralProperty(item);
        public static Property NewOptionStringProperty(Tuple<Identifier, FSharpList<string>, ImmutableArray<Position>> item) => new OptionStringProperty(item);
        /// <summary>
        /// The attributes option is None (null) for a label without attributes.
        /// </summary>
        public static Property NewLabelProperty(Tuple<Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>> item) => new LabelProperty(item);
        public static Property NewOptionValuesProperty(Tuple<Identifier, FSharpList<FSharpOption<Identifier>>, ImmutableArray<Position>> item) => new OptionValuesProperty(item);
        public static Property NewMultiLanguageProperty(Tuple<Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>> item) => new MultiLanguageProperty(item);
        public static Property NewLinkProperty(Tuple<Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>> item) => new LinkProperty(item);
        public static Property NewIntProperty(Tuple<Identifier, int, ImmutableArray<Position>> item) => new IntProperty(item);
        public static Property NewBooleanProperty(Tuple<Identifier, bool, ImmutableArray<Position>> item) => new BooleanProperty(item);
        public static Property NewObjectReferenceProperty(Tuple<Identifier, ObjectReference, ImmutableArray<Position>> item) => new ObjectReferenceProperty(item);
        public static Property NewObjectReferenceListProperty(Tuple<Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>> item) => new ObjectReferenceListProperty(item);
        public static Property NewPermissionProperty(Tuple<Identifier, Permission, ImmutableArray<Position>> item) => new PermissionProperty(item);
        public static Property NewExpressionProperty(Tuple<Identifier, Expression, Position, ImmutableArray<Position>> item) => new ExpressionProperty(item);
        public static Property NewTableRelationProperty(Tuple<Identifier, FSharpList<TableRelation>, ImmutableArray<Position>> item) => new TableRelationProperty(item);
        public static Property NewViewProperty(Tuple<Identifier, ViewExpression, ImmutableArray<Position>> item) => new ViewProperty(item);
        public static Property NewOrderByProperty(Tuple<Identifier, FSharpList<OrderByExpression>, ImmutableArray<Position>> item) => new OrderByProperty(item);
        public static Property NewConditionsProperty(Tuple<Identifier, FSharpList<Condition>, ImmutableArray<Position>> item) => new ConditionsProperty(item);
        public static Property NewCalcFormulaProperty(Tuple<Identifier, CalcFormula, ImmutableArray<Position>> item) => new CalcFormulaProperty(item);
        public static Property NewFieldListProperty(Tuple<Identifier, FSharpList<Identifier>, ImmutableArray<Position>> item) => new FieldListProperty(item);
        public static Property NewSourceFieldProperty(Tuple<Identifier, Identifier, ImmutableArray<Position>> item) => new SourceFieldProperty(item);
        /// <summary>
        /// The trigger tuple holds annotations, name, parameters, an optional return type, an
        /// optional body and positions. The body option holds the optional variable section, the
        /// statement and the body's positions; None means the trigger has no body.
        /// </summary>
        public static Property NewTriggerProperty(Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>>, ImmutableArray<Position>> item) => new TriggerProperty(item);

        /// <summary>
        /// Holds no data, so Equals reaches its default branch for two different instances and
        /// GetHashCode hashes the tag alone.
        /// </summary>
        [Serializable]
        internal sealed class _NoProperties : Property { public override int Tag => Tags.NoProperties; }
        [Serializable]
        public sealed partial class Properties : Property
        {
            /// <summary>
            /// The whole case is kept in one readonly tuple. It is internal so that the equality
            /// and hashing switches below can read it directly. System.Tuple is immutable, so a
            /// case never changes once it is built.
            /// </summary>
            internal readonly Tuple<Property, Property, ImmutableArray<Position>> _item;
            /// <summary>
            /// Hands out the stored tuple itself, so callers that take the whole tuple share the
            /// same object.
            /// </summary>
            public Tuple<Property, Property, ImmutableArray<Position>> Item => _item;
            /// <summary>
            /// The sub-list read first in source order.
            /// </summary>
            public Property Item1 => _item.Item1;
            /// <summary>
            /// The sub-list read second; SimpleProperties pushes it before Item1 so that it pops
            /// after Item1.
            /// </summary>
            public Property Item2 => _item.Item2;
            /// <summary>
            /// The positions of the joined list as a whole.
            /// </summary>
            public ImmutableArray<Position> Item3 => _item.Item3;
            /// <summary>
            /// Stores the tuple as given; outside the assembly, NewProperties is the way to build
            /// this case.
            /// </summary>
            internal Properties(Tuple<Property, Property, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Properties;
        }
        [Serializable]
        public sealed partial class KeyOnlyProperty : Property
        {
            /// <summary>
            /// Holds just a name and positions. name() returns Item1, and ValueText gives "" for
            /// this kind.
            /// </summary>
            internal readonly Tuple<Identifier, ImmutableArray<Position>> _item;
            public Tuple<Identifier, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public ImmutableArray<Position> Item2 => _item.Item2;
            internal KeyOnlyProperty(Tuple<Identifier, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.KeyOnlyProperty;
        }
        [Serializable]
        public sealed partial class StringProperty : Property
        {
            /// <summary>
            /// A name and a string value; ValueText returns Item2 unchanged.
            /// </summary>
            internal readonly Tuple<Identifier, string, ImmutableArray<Position>> _item;
            public Tuple<Identifier, string, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public string Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal StringProperty(Tuple<Identifier, string, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.StringProperty;
        }
        [Serializable]
        public sealed partial class EnumLiteralProperty : Property
        {
            /// <summary>
            /// Has the same tuple shape as StringProperty. A value of one kind never equals one of
            /// the other kind, because Equals checks Tag first.
            /// </summary>
            internal readonly Tuple<Identifier, string, ImmutableArray<Position>> _item;
            public Tuple<Identifier, string, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public string Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal EnumLiteralProperty(Tuple<Identifier, string, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.EnumLiteralProperty;
        }
        [Serializable]
        public sealed partial class OptionStringProperty : Property
        {
            /// <summary>
            /// ValueText joins these strings with "," in list order, and an empty list gives "".
            /// </summary>
            internal readonly Tuple<Identifier, FSharpList<string>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, FSharpList<string>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public FSharpList<string> Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal OptionStringProperty(Tuple<Identifier, FSharpList<string>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.OptionStringProperty;
        }
        [Serializable]
        public sealed partial class LabelProperty : Property
        {
            /// <summary>
            /// ValueText returns only Item2, the text; the attributes in Item3 are left out.
            /// </summary>
            internal readonly Tuple<Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public string Item2 => _item.Item2;
            /// <summary>
            /// None when the label has no attributes.
            /// </summary>
            public FSharpOption<LabelAttributes> Item3 => _item.Item3;
            public ImmutableArray<Position> Item4 => _item.Item4;
            internal LabelProperty(Tuple<Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.LabelProperty;
        }
        [Serializable]
        public sealed partial class OptionValuesProperty : Property
        {
            /// <summary>
            /// Each entry is optional, so any entry of the list may be None.
            /// </summary>
            internal readonly Tuple<Identifier, FSharpList<FSharpOption<Identifier>>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, FSharpList<FSharpOption<Identifier>>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public FSharpList<FSharpOption<Identifier>> Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal OptionValuesProperty(Tuple<Identifier, FSharpList<FSharpOption<Identifier>>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.OptionValuesProperty;
        }
        [Serializable]
        public sealed partial class MultiLanguageProperty : Property
        {
            /// <summary>
            /// Holds a list of name = string pairs; ValueText has no branch for this kind and gives
            /// "".
            /// </summary>
            internal readonly Tuple<Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public FSharpList<IdentifierEqualsString> Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal MultiLanguageProperty(Tuple<Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.MultiLanguageProperty;
        }
        [Serializable]
        public sealed partial class LinkProperty : Property
        {
            /// <summary>
            /// Holds a list of pairs of qualified names; ValueText gives "" for it.
            /// </summary>
            internal readonly Tuple<Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public FSharpList<QualifiedNameEqualsQualifiedName> Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal LinkProperty(Tuple<Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.LinkProperty;
        }
        [Serializable]
        public sealed partial class IntProperty : Property
        {
            /// <summary>
            /// ValueText prints Item2 with the invariant culture, so 1000 is always "1000" and
            /// minus five is "-5", whatever the machine's culture.
            /// </summary>
            internal readonly Tuple<Identifier, int, ImmutableArray<Position>> _item;
            public Tuple<Identifier, int, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public int Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal IntProperty(Tuple<Identifier, int, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.IntProperty;
        }
        [Serializable]
        public sealed partial class BooleanProperty : Property
        {
            /// <summary>
            /// ValueText writes the value as "true" or "false", in lower case.
            /// </summary>
            internal readonly Tuple<Identifier, bool, ImmutableArray<Position>> _item;
            public Tuple<Identifier, bool, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public bool Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal BooleanProperty(Tuple<Identifier, bool, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.BooleanProperty;
        }
        [Serializable]
        public sealed partial class ObjectReferenceProperty : Property
        {
            /// <summary>
            /// ValueText writes Item2's Reference.Format.
            /// </summary>
            internal readonly Tuple<Identifier, ObjectReference, ImmutableArray<Position>> _item;
            public Tuple<Identifier, ObjectReference, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public ObjectReference Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal ObjectReferenceProperty(Tuple<Identifier, ObjectReference, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ObjectReferenceProperty;
        }
        [Serializable]
        public sealed partial class ObjectReferenceListProperty : Property
        {
            /// <summary>
            /// Holds a list of references; ValueText has no branch for it and gives "".
            /// </summary>
            internal readonly Tuple<Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public FSharpList<ObjectReference> Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal ObjectReferenceListProperty(Tuple<Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ObjectReferenceListProperty;
        }
        [Serializable]
        public sealed partial class PermissionProperty : Property
        {
            /// <summary>
            /// name() reads Item1, but ValueText has no branch for permissions, so it returns "".
            /// </summary>
            internal readonly Tuple<Identifier, Permission, ImmutableArray<Position>> _item;
            public Tuple<Identifier, Permission, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public Permission Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal PermissionProperty(Tuple<Identifier, Permission, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PermissionProperty;
        }
        [Serializable]
        public sealed partial class ExpressionProperty : Property
        {
            /// <summary>
            /// The one single kind with two kinds of place: Item3 is a single Position and Item4 is
            /// the positions list.
            /// </summary>
            internal readonly Tuple<Identifier, Expression, Position, ImmutableArray<Position>> _item;
            public Tuple<Identifier, Expression, Position, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public Expression Item2 => _item.Item2;
            /// <summary>
            /// A single Position, kept apart from the list in Item4.
            /// </summary>
            public Position Item3 => _item.Item3;
            public ImmutableArray<Position> Item4 => _item.Item4;
            internal ExpressionProperty(Tuple<Identifier, Expression, Position, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ExpressionProperty;
        }
        [Serializable]
        public sealed partial class TableRelationProperty : Property
        {
            /// <summary>
            /// Holds a list of table relations; ValueText gives "" for this kind.
            /// </summary>
            internal readonly Tuple<Identifier, FSharpList<TableRelation>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, FSharpList<TableRelation>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public FSharpList<TableRelation> Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal TableRelationProperty(Tuple<Identifier, FSharpList<TableRelation>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.TableRelationProperty;
        }
        [Serializable]
        public sealed partial class ViewProperty : Property
        {
            /// <summary>
            /// Holds a view expression; ValueText gives "" for this kind.
            /// </summary>
            internal readonly Tuple<Identifier, ViewExpression, ImmutableArray<Position>> _item;
            public Tuple<Identifier, ViewExpression, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public ViewExpression Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal ViewProperty(Tuple<Identifier, ViewExpression, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ViewProperty;
        }
        [Serializable]
        public sealed partial class OrderByProperty : Property
        {
            /// <summary>
            /// Holds a list of order-by expressions; ValueText gives "" for this kind.
            /// </summary>
            internal readonly Tuple<Identifier, FSharpList<OrderByExpression>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, FSharpList<OrderByExpression>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public FSharpList<OrderByExpression> Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal OrderByProperty(Tuple<Identifier, FSharpList<OrderByExpression>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.OrderByProperty;
        }
        [Serializable]
        public sealed partial class ConditionsProperty : Property
        {
            /// <summary>
            /// Holds a list of conditions; ValueText gives "" for this kind.
            /// </summary>
            internal readonly Tuple<Identifier, FSharpList<Condition>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, FSharpList<Condition>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public FSharpList<Condition> Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal ConditionsProperty(Tuple<Identifier, FSharpList<Condition>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ConditionsProperty;
        }
        [Serializable]
        public sealed partial class CalcFormulaProperty : Property
        {
            /// <summary>
            /// Holds a calculation formula; ValueText gives "" for this kind.
            /// </summary>
            internal readonly Tuple<Identifier, CalcFormula, ImmutableArray<Position>> _item;
            public Tuple<Identifier, CalcFormula, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public CalcFormula Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal CalcFormulaProperty(Tuple<Identifier, CalcFormula, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.CalcFormulaProperty;
        }
        [Serializable]
        public sealed partial class FieldListProperty : Property
        {
            /// <summary>
            /// ValueText joins the fields' names as written with ",". Fields A and "B C" give A,"B
            /// C", with the quotes kept.
            /// </summary>
            internal readonly Tuple<Identifier, FSharpList<Identifier>, ImmutableArray<Position>> _item;
            public Tuple<Identifier, FSharpList<Identifier>, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            public FSharpList<Identifier> Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal FieldListProperty(Tuple<Identifier, FSharpList<Identifier>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldListProperty;
        }
        [Serializable]
        public sealed partial class SourceFieldProperty : Property
        {
            /// <summary>
            /// ValueText gives Item2's name as written.
            /// </summary>
            internal readonly Tuple<Identifier, Identifier, ImmutableArray<Position>> _item;
            public Tuple<Identifier, Identifier, ImmutableArray<Position>> Item => _item;
            public Identifier Item1 => _item.Item1;
            /// <summary>
            /// The source field's name; the property's own name is Item1.
            /// </summary>
            public Identifier Item2 => _item.Item2;
            public ImmutableArray<Position> Item3 => _item.Item3;
            internal SourceFieldProperty(Tuple<Identifier, Identifier, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.SourceFieldProperty;
        }
        [Serializable]
        public sealed partial class TriggerProperty : Property
        {
            /// <summary>
            /// Holds six items where the other kinds hold three or four. Its name is Item2, which
            /// is why name() reads that item for this kind.
            /// </summary>
            internal readonly Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>>, ImmutableArray<Position>> _item;
            public Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>>, ImmutableArray<Position>> Item => _item;
            /// <summary>
            /// The annotations come first, before the name.
            /// </summary>
            public FSharpList<Annotation> Item1 => _item.Item1;
            /// <summary>
            /// The trigger's name; name() reads this item.
            /// </summary>
            public Identifier Item2 => _item.Item2;
            public ParameterDeclaration Item3 => _item.Item3;
            public FSharpOption<ReturnType> Item4 => _item.Item4;
            /// <summary>
            /// None when the trigger has no body. Otherwise it holds the optional variable section,
            /// the body statement and the body's positions.
            /// </summary>
            public FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> Item5 => _item.Item5;
            public ImmutableArray<Position> Item6 => _item.Item6;
            internal TriggerProperty(Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>>, ImmutableArray<Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.TriggerProperty;
        }

        /// <summary>
        /// Two properties are equal when they are the same case and hold equal tuples. Tuple
        /// equality compares item by item, so names compare as Identifier does: by name ignoring
        /// case, and by position. Nested Properties come back into this method.
        /// </summary>
        public bool Equals(Property other)
        {
            // The same instance returns at once, so the shared NoProperties equals itself without
            // reaching the switch.
            if (ReferenceEquals(this, other)) return true;
            // Different tags mean different cases, even where the tuple shapes match, and this
            // check is what makes the casts below valid.
            if (other is null || other.Tag != Tag) return false;
            // Each branch casts both sides to the case the tag names and compares their stored
            // tuples.
            switch (Tag)
            {
                // Compares both sub-lists and the positions. Two lists holding the same properties
                // but split differently, as (A,(B,C)) and ((A,B),C), are therefore not equal.
                case Tags.Properties: { var a = (Properties)this; var b = (Properties)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Property, Property, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                // Every branch from here on does the same for its own case's tuple type.
                case Tags.KeyOnlyProperty: { var a = (KeyOnlyProperty)this; var b = (KeyOnlyProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.StringProperty: { var a = (StringProperty)this; var b = (StringProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, string, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.EnumLiteralProperty: { var a = (EnumLiteralProperty)this; var b = (EnumLiteralProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, string, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.OptionStringProperty: { var a = (OptionStringProperty)this; var b = (OptionStringProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, FSharpList<string>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.LabelProperty: { var a = (LabelProperty)this; var b = (LabelProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.OptionValuesProperty: { var a = (OptionValuesProperty)this; var b = (OptionValuesProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, FSharpList<FSharpOption<Identifier>>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.MultiLanguageProperty: { var a = (MultiLanguageProperty)this; var b = (MultiLanguageProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.LinkProperty: { var a = (LinkProperty)this; var b = (LinkProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.IntProperty: { var a = (IntProperty)this; var b = (IntProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, int, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.BooleanProperty: { var a = (BooleanProperty)this; var b = (BooleanProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, bool, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.ObjectReferenceProperty: { var a = (ObjectReferenceProperty)this; var b = (ObjectReferenceProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, ObjectReference, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.ObjectReferenceListProperty: { var a = (ObjectReferenceListProperty)this; var b = (ObjectReferenceListProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.PermissionProperty: { var a = (PermissionProperty)this; var b = (PermissionProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, Permission, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                // The separate Position is part of the tuple, so it takes part in the comparison
                // too.
                case Tags.ExpressionProperty: { var a = (ExpressionProperty)this; var b = (ExpressionProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, Expression, Position, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.TableRelationProperty: { var a = (TableRelationProperty)this; var b = (TableRelationProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, FSharpList<TableRelation>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.ViewProperty: { var a = (ViewProperty)this; var b = (ViewProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, ViewExpression, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.OrderByProperty: { var a = (OrderByProperty)this; var b = (OrderByProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, FSharpList<OrderByExpression>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.ConditionsProperty: { var a = (ConditionsProperty)this; var b = (ConditionsProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, FSharpList<Condition>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.CalcFormulaProperty: { var a = (CalcFormulaProperty)this; var b = (CalcFormulaProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, CalcFormula, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.FieldListProperty: { var a = (FieldListProperty)this; var b = (FieldListProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, FSharpList<Identifier>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                case Tags.SourceFieldProperty: { var a = (SourceFieldProperty)this; var b = (SourceFieldProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<Identifier, Identifier, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                // The annotations, parameters, return type and body all take part, through the
                // tuple.
                case Tags.TriggerProperty: { var a = (TriggerProperty)this; var b = (TriggerProperty)other; return global::System.Collections.Generic.EqualityComparer<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>>, ImmutableArray<Position>>>.Default.Equals(a._item, b._item); }
                // Only tag 0 reaches this branch, so two empty lists are equal whichever instances
                // they are. A case added without its own branch would also land here and equal
                // every other value of its kind.
                default: return true;
            }
        }
        /// <summary>
        /// Any object that is not a Property, null included, compares unequal.
        /// </summary>
        public override bool Equals(object obj) => obj is Property other && Equals(other);
        /// <summary>
        /// Hashes the tag and then the case's tuple, which agrees with Equals: equal cases share a
        /// tag and hold equal tuples, so they hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            // Adding the tag first keeps a StringProperty and an EnumLiteralProperty that hold
            // equal tuples from hashing alike.
            h.Add(Tag);
            // Tag 0 has no branch, so every empty list hashes from the tag alone.
            switch (Tag)
            {
                // The tuple's own hash covers both sub-lists, going down into their GetHashCode.
                case Tags.Properties: { var x = (Properties)this; h.Add(x._item); break; }
                case Tags.KeyOnlyProperty: { var x = (KeyOnlyProperty)this; h.Add(x._item); break; }
                case Tags.StringProperty: { var x = (StringProperty)this; h.Add(x._item); break; }
                case Tags.EnumLiteralProperty: { var x = (EnumLiteralProperty)this; h.Add(x._item); break; }
                case Tags.OptionStringProperty: { var x = (OptionStringProperty)this; h.Add(x._item); break; }
                case Tags.LabelProperty: { var x = (LabelProperty)this; h.Add(x._item); break; }
                case Tags.OptionValuesProperty: { var x = (OptionValuesProperty)this; h.Add(x._item); break; }
                case Tags.MultiLanguageProperty: { var x = (MultiLanguageProperty)this; h.Add(x._item); break; }
                case Tags.LinkProperty: { var x = (LinkProperty)this; h.Add(x._item); break; }
                case Tags.IntProperty: { var x = (IntProperty)this; h.Add(x._item); break; }
                case Tags.BooleanProperty: { var x = (BooleanProperty)this; h.Add(x._item); break; }
                case Tags.ObjectReferenceProperty: { var x = (ObjectReferenceProperty)this; h.Add(x._item); break; }
                case Tags.ObjectReferenceListProperty: { var x = (ObjectReferenceListProperty)this; h.Add(x._item); break; }
                case Tags.PermissionProperty: { var x = (PermissionProperty)this; h.Add(x._item); break; }
                case Tags.ExpressionProperty: { var x = (ExpressionProperty)this; h.Add(x._item); break; }
                case Tags.TableRelationProperty: { var x = (TableRelationProperty)this; h.Add(x._item); break; }
                case Tags.ViewProperty: { var x = (ViewProperty)this; h.Add(x._item); break; }
                case Tags.OrderByProperty: { var x = (OrderByProperty)this; h.Add(x._item); break; }
                case Tags.ConditionsProperty: { var x = (ConditionsProperty)this; h.Add(x._item); break; }
                case Tags.CalcFormulaProperty: { var x = (CalcFormulaProperty)this; h.Add(x._item); break; }
                case Tags.FieldListProperty: { var x = (FieldListProperty)this; h.Add(x._item); break; }
                case Tags.SourceFieldProperty: { var x = (SourceFieldProperty)this; h.Add(x._item); break; }
                // A new case needs a branch here as well as in Equals. Without one it would hash
                // by tag only: still consistent with Equals, but every instance of that case would
                // collide.
                case Tags.TriggerProperty: { var x = (TriggerProperty)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// null equals only null; otherwise Equals decides, so == compares values, not references.
        /// </summary>
        public static bool operator ==(Property a, Property b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Property a, Property b) => !(a == b);
    }
}
