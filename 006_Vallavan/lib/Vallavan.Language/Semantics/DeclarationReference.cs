/*
 * Defines DeclarationReference, a closed union of thirty cases written out by hand. Each case is a
 * sealed nested class with readonly fields, and the abstract Tag, taken from the nested Tags
 * class, says which case an instance is. Callers create cases through the New factories, test them
 * with the Is properties and read their fields through properties. Equals and GetHashCode switch
 * on Tag, cast both sides to that case's class and then compare or hash its fields, so references
 * behave as values in sets and dictionaries. ReturnKind, LinkView, SearchObjectFilter,
 * DeclarationTarget and ObjectUsageMetadata follow the same pattern, keeping their field-less
 * cases as shared instances.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Semantics
{
    /// <summary>What a name in source refers to: an object, a declaration in the object the reference
    /// is read in (the local references), the same in another object (an external reference), a
    /// namespace, a built-in function or a data type, or nothing that can be resolved.</summary>
    [Serializable]
    public abstract partial class DeclarationReference : IEquatable<DeclarationReference>
    {
        /// <summary>
        /// Values run from 0 to 29 in the order the cases are declared below. Equals checks that
        /// both tags match and then casts both sides to the class picked by the tag, so each value
        /// must belong to exactly one class. Adding a case means adding a new value, a class, a
        /// factory, an Is property, and an arm in both Equals and GetHashCode.
        /// </summary>
        public static class Tags
        {
            public const int UnresolvableReference = 0;
            public const int ObjectReference = 1;
            public const int ExternalReference = 2;
            public const int NamespaceReference = 3;
            public const int BuiltInFunctionDeclarationReference = 4;
            public const int DataTypeDeclarationReference = 5;
            public const int FieldDeclarationReference = 6;
            public const int SystemFieldDeclarationReference = 7;
            public const int FieldModificationDeclarationReference = 8;
            public const int FieldGroupModificationDeclarationReference = 9;
            public const int KeyDeclarationReference = 10;
            public const int EnumValueDeclarationReference = 11;
            public const int ProcedureDeclarationReference = 12;
            public const int TriggerDeclarationReference = 13;
            public const int ParameterDeclarationReference = 14;
            public const int VariableDeclarationReference = 15;
            public const int ReturnDeclarationReference = 16;
            public const int PageControlDeclarationReference = 17;
            public const int PageActionDeclarationReference = 18;
            public const int PageViewDeclarationReference = 19;
            public const int AnalysisViewDeclarationReference = 20;
            public const int ReportDataItemDeclarationReference = 21;
            public const int ReportColumnDeclarationReference = 22;
            public const int QueryDataItemDeclarationReference = 23;
            public const int QueryColumnDeclarationReference = 24;
            public const int QueryFilterDeclarationReference = 25;
            public const int XmlPortTableElementDeclarationReference = 26;
            public const int XmlPortTextElementDeclarationReference = 27;
            public const int XmlPortTextAttributeDeclarationReference = 28;
            public const int DotNetTypeDeclarationReference = 29;
        }

        /// <summary>
        /// Each nested class overrides this with its own constant. It is the only thing the Is
        /// properties, Equals and GetHashCode use to tell the cases apart.
        /// </summary>
        public abstract int Tag { get; }
        /// <summary>
        /// Each instance has exactly one Tag, so exactly one of these thirty properties is true for
        /// it.
        /// </summary>
        public bool IsUnresolvableReference => Tag == Tags.UnresolvableReference;
        public bool IsObjectReference => Tag == Tags.ObjectReference;
        public bool IsExternalReference => Tag == Tags.ExternalReference;
        public bool IsNamespaceReference => Tag == Tags.NamespaceReference;
        public bool IsBuiltInFunctionDeclarationReference => Tag == Tags.BuiltInFunctionDeclarationReference;
        public bool IsDataTypeDeclarationReference => Tag == Tags.DataTypeDeclarationReference;
        public bool IsFieldDeclarationReference => Tag == Tags.FieldDeclarationReference;
        public bool IsSystemFieldDeclarationReference => Tag == Tags.SystemFieldDeclarationReference;
        public bool IsFieldModificationDeclarationReference => Tag == Tags.FieldModificationDeclarationReference;
        public bool IsFieldGroupModificationDeclarationReference => Tag == Tags.FieldGroupModificationDeclarationReference;
        public bool IsKeyDeclarationReference => Tag == Tags.KeyDeclarationReference;
        public bool IsEnumValueDeclarationReference => Tag == Tags.EnumValueDeclarationReference;
        public bool IsProcedureDeclarationReference => Tag == Tags.ProcedureDeclarationReference;
        public bool IsTriggerDeclarationReference => Tag == Tags.TriggerDeclarationReference;
        public bool IsParameterDeclarationReference => Tag == Tags.ParameterDeclarationReference;
        public bool IsVariableDeclarationReference => Tag == Tags.VariableDeclarationReference;
        public bool IsReturnDeclarationReference => Tag == Tags.ReturnDeclarationReference;
        public bool IsPageControlDeclarationReference => Tag == Tags.PageControlDeclarationReference;
        public bool IsPageActionDeclarationReference => Tag == Tags.PageActionDeclarationReference;
        public bool IsPageViewDeclarationReference => Tag == Tags.PageViewDeclarationReference;
        public bool IsAnalysisViewDeclarationReference => Tag == Tags.AnalysisViewDeclarationReference;
        public bool IsReportDataItemDeclarationReference => Tag == Tags.ReportDataItemDeclarationReference;
        public bool IsReportColumnDeclarationReference => Tag == Tags.ReportColumnDeclarationReference;
        public bool IsQueryDataItemDeclarationReference => Tag == Tags.QueryDataItemDeclarationReference;
        public bool IsQueryColumnDeclarationReference => Tag == Tags.QueryColumnDeclarationReference;
        public bool IsQueryFilterDeclarationReference => Tag == Tags.QueryFilterDeclarationReference;
        public bool IsXmlPortTableElementDeclarationReference => Tag == Tags.XmlPortTableElementDeclarationReference;
        public bool IsXmlPortTextElementDeclarationReference => Tag == Tags.XmlPortTextElementDeclarationReference;
        public bool IsXmlPortTextAttributeDeclarationReference => Tag == Tags.XmlPortTextAttributeDeclarationReference;
        public bool IsDotNetTypeDeclarationReference => Tag == Tags.DotNetTypeDeclarationReference;

        /// <summary>
        /// The factories return the base type, and every case constructor is internal, so code
        /// outside this assembly can create cases only through these methods. No factory checks its
        /// arguments; a null string or null reference is stored as given.
        /// </summary>
        public static DeclarationReference NewUnresolvableReference(string item) => new UnresolvableReference(item);
        /// <summary>
        /// Wraps a whole object. A declaration inside another object is instead built with
        /// NewExternalReference below, which pairs the object with an inner reference.
        /// </summary>
        public static DeclarationReference NewObjectReference(global::Vallavan.Workspace.QualifiedObjectReference item) => new ObjectReference(item);
        /// <summary>
        /// item2 is itself a DeclarationReference, so references nest. For example,
        /// ResolveTableTrigger builds NewExternalReference(table,
        /// NewTriggerDeclarationReference(identifier)) for a trigger found in the table it looked
        /// up.
        /// </summary>
        public static DeclarationReference NewExternalReference(global::Vallavan.Workspace.QualifiedObjectReference item1, DeclarationReference item2) => new ExternalReference(item1, item2);
        /// <summary>
        /// Both the object type and the qualified name take part in equality. The same name read
        /// for two object types therefore gives two unequal references.
        /// </summary>
        public static DeclarationReference NewNamespaceReference(global::Vallavan.Syntax.ObjectType item1, global::Vallavan.Syntax.QualifiedName item2) => new NamespaceReference(item1, item2);
        /// <summary>
        /// item2 is an F# option, where null stands for None. The scope takes part in equality, so
        /// the same built-in function read with two different scopes gives unequal references.
        /// </summary>
        public static DeclarationReference NewBuiltInFunctionDeclarationReference(global::Vallavan.Syntax.BuiltInFunctionDefinition item1, FSharpOption<global::Vallavan.Semantics.ScopeModule.Scope> item2) => new BuiltInFunctionDeclarationReference(item1, item2);
        public static DeclarationReference NewDataTypeDeclarationReference(global::Vallavan.Syntax.TypeDefinition item) => new DataTypeDeclarationReference(item);
        public static DeclarationReference NewFieldDeclarationReference(global::Vallavan.Syntax.TypedIdentifier item) => new FieldDeclarationReference(item);
        public static DeclarationReference NewSystemFieldDeclarationReference(global::Vallavan.Syntax.SystemField item) => new SystemFieldDeclarationReference(item);
        public static DeclarationReference NewFieldModificationDeclarationReference(global::Vallavan.Syntax.Identifier item) => new FieldModificationDeclarationReference(item);
        public static DeclarationReference NewFieldGroupModificationDeclarationReference(global::Vallavan.Syntax.Identifier item) => new FieldGroupModificationDeclarationReference(item);
        public static DeclarationReference NewKeyDeclarationReference(global::Vallavan.Syntax.Identifier item) => new KeyDeclarationReference(item);
        public static DeclarationReference NewEnumValueDeclarationReference(global::Vallavan.Syntax.Identifier item) => new EnumValueDeclarationReference(item);
        /// <summary>
        /// Takes the whole declaration as one six-item tuple and keeps that tuple unchanged; Item1
        /// to Item6 on the case read its parts. Equality compares the tuple, so all six parts,
        /// positions included, must match. The same procedure read at different positions gives
        /// unequal references.
        /// </summary>
        public static DeclarationReference NewProcedureDeclarationReference(Tuple<FSharpList<global::Vallavan.Syntax.Annotation>, global::Vallavan.Syntax.ProcedureScope, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.ParameterDeclaration, FSharpOption<global::Vallavan.Syntax.ReturnType>, ImmutableArray<global::Vallavan.Syntax.Position>> item) => new ProcedureDeclarationReference(item);
        public static DeclarationReference NewTriggerDeclarationReference(global::Vallavan.Syntax.Identifier item) => new TriggerDeclarationReference(item);
        /// <summary>
        /// The evaluation in item2 takes part in equality along with the typed identifier. Two
        /// parameters with the same TypedIdentifier but different ParameterEvaluation values are
        /// therefore not equal.
        /// </summary>
        public static DeclarationReference NewParameterDeclarationReference(global::Vallavan.Syntax.TypedIdentifier item1, global::Vallavan.Syntax.ParameterEvaluation item2) => new ParameterDeclarationReference(item1, item2);
        /// <summary>
        /// Likewise the VariableScope is compared. The same TypedIdentifier read in two scopes
        /// gives two distinct references.
        /// </summary>
        public static DeclarationReference NewVariableDeclarationReference(global::Vallavan.Syntax.TypedIdentifier item1, global::Vallavan.Syntax.VariableScope item2) => new VariableDeclarationReference(item1, item2);
        /// <summary>
        /// item2 is ReturnKind.Procedure or ReturnKind.Trigger. Return values with the same
        /// TypedIdentifier but different kinds are unequal.
        /// </summary>
        public static DeclarationReference NewReturnDeclarationReference(global::Vallavan.Syntax.TypedIdentifier item1, ReturnKind item2) => new ReturnDeclarationReference(item1, item2);
        public static DeclarationReference NewPageControlDeclarationReference(global::Vallavan.Syntax.Identifier item) => new PageControlDeclarationReference(item);
        public static DeclarationReference NewPageActionDeclarationReference(global::Vallavan.Syntax.Identifier item) => new PageActionDeclarationReference(item);
        public static DeclarationReference NewPageViewDeclarationReference(global::Vallavan.Syntax.Identifier item) => new PageViewDeclarationReference(item);
        public static DeclarationReference NewAnalysisViewDeclarationReference(global::Vallavan.Syntax.Identifier item) => new AnalysisViewDeclarationReference(item);
        /// <summary>
        /// The report, query and XmlPort table element cases take a TypedIdentifier; the other
        /// named cases take a bare Identifier.
        /// </summary>
        public static DeclarationReference NewReportDataItemDeclarationReference(global::Vallavan.Syntax.TypedIdentifier typedIdentifier) => new ReportDataItemDeclarationReference(typedIdentifier);
        public static DeclarationReference NewReportColumnDeclarationReference(global::Vallavan.Syntax.Identifier item) => new ReportColumnDeclarationReference(item);
        public static DeclarationReference NewQueryDataItemDeclarationReference(global::Vallavan.Syntax.TypedIdentifier typedIdentifier) => new QueryDataItemDeclarationReference(typedIdentifier);
        /// <summary>
        /// All five arguments take part in equality and hashing. column and expression are F#
        /// options, with null standing for None, and objectSymbol is compared as a plain int.
        /// </summary>
        public static DeclarationReference NewQueryColumnDeclarationReference(global::Vallavan.Syntax.Identifier identifier, global::Vallavan.Syntax.Identifier element, int objectSymbol, FSharpOption<global::Vallavan.Syntax.Identifier> column, FSharpOption<global::Vallavan.Syntax.Expression> expression) => new QueryColumnDeclarationReference(identifier, element, objectSymbol, column, expression);
        public static DeclarationReference NewQueryFilterDeclarationReference(global::Vallavan.Syntax.Identifier item) => new QueryFilterDeclarationReference(item);
        public static DeclarationReference NewXmlPortTableElementDeclarationReference(global::Vallavan.Syntax.TypedIdentifier typedIdentifier) => new XmlPortTableElementDeclarationReference(typedIdentifier);
        public static DeclarationReference NewXmlPortTextElementDeclarationReference(global::Vallavan.Syntax.Identifier item) => new XmlPortTextElementDeclarationReference(item);
        public static DeclarationReference NewXmlPortTextAttributeDeclarationReference(global::Vallavan.Syntax.Identifier item) => new XmlPortTextAttributeDeclarationReference(item);
        /// <summary>
        /// item2 and item3 are optional; None equals None, and None never equals Some.
        /// </summary>
        public static DeclarationReference NewDotNetTypeDeclarationReference(global::Vallavan.Syntax.Identifier item1, FSharpOption<global::Vallavan.Syntax.Identifier> item2, FSharpOption<global::Vallavan.Syntax.Identifier> item3) => new DotNetTypeDeclarationReference(item1, item2, item3);

        [Serializable]
        public sealed partial class UnresolvableReference : DeclarationReference
        {
            /// <summary>
            /// Compared with the default string comparer, which is ordinal and case-sensitive, so
            /// "OnInsert" and "ONINSERT" give unequal references. A null text equals only another
            /// null text.
            /// </summary>
            internal readonly string _item;
            public string Item => _item;
            internal UnresolvableReference(string item)
            {
                this._item = item;
            }
            public override int Tag => Tags.UnresolvableReference;
        }
        [Serializable]
        public sealed partial class ObjectReference : DeclarationReference
        {
            /// <summary>
            /// The object reference is compared with its own Equals through
            /// EqualityComparer.Default.
            /// </summary>
            internal readonly global::Vallavan.Workspace.QualifiedObjectReference _item;
            public global::Vallavan.Workspace.QualifiedObjectReference Item => _item;
            internal ObjectReference(global::Vallavan.Workspace.QualifiedObjectReference item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ObjectReference;
        }
        [Serializable]
        public sealed partial class ExternalReference : DeclarationReference
        {
            /// <summary>
            /// _item1 names the object and _item2 the declaration in it. Both must match for two
            /// external references to be equal, and _item2's own Equals runs for the second part.
            /// </summary>
            internal readonly global::Vallavan.Workspace.QualifiedObjectReference _item1;
            internal readonly DeclarationReference _item2;
            public global::Vallavan.Workspace.QualifiedObjectReference Item1 => _item1;
            public DeclarationReference Item2 => _item2;
            internal ExternalReference(global::Vallavan.Workspace.QualifiedObjectReference item1, DeclarationReference item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ExternalReference;
        }
        [Serializable]
        public sealed partial class NamespaceReference : DeclarationReference
        {
            /// <summary>
            /// Compared with EqualityComparer&lt;ObjectType&gt;.Default, then the qualified name
            /// with its own Equals.
            /// </summary>
            internal readonly global::Vallavan.Syntax.ObjectType _item1;
            internal readonly global::Vallavan.Syntax.QualifiedName _item2;
            public global::Vallavan.Syntax.ObjectType Item1 => _item1;
            public global::Vallavan.Syntax.QualifiedName Item2 => _item2;
            internal NamespaceReference(global::Vallavan.Syntax.ObjectType item1, global::Vallavan.Syntax.QualifiedName item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.NamespaceReference;
        }
        [Serializable]
        public sealed partial class BuiltInFunctionDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Both fields are compared. With _item2 null, two references are equal when their
            /// definitions are equal.
            /// </summary>
            internal readonly global::Vallavan.Syntax.BuiltInFunctionDefinition _item1;
            internal readonly FSharpOption<global::Vallavan.Semantics.ScopeModule.Scope> _item2;
            /// <summary>The built-in function.</summary>
            public global::Vallavan.Syntax.BuiltInFunctionDefinition Item1 => _item1;
            /// <summary>The scope it is called on (a record variable's, say), none for a global function.</summary>
            public FSharpOption<global::Vallavan.Semantics.ScopeModule.Scope> Item2 => _item2;
            internal BuiltInFunctionDeclarationReference(global::Vallavan.Syntax.BuiltInFunctionDefinition item1, FSharpOption<global::Vallavan.Semantics.ScopeModule.Scope> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.BuiltInFunctionDeclarationReference;
        }
        [Serializable]
        public sealed partial class DataTypeDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Only this field takes part in equality and hashing. The Item2 namespace property
            /// declared on another part of this partial class is computed from it, so it cannot
            /// make two equal references differ.
            /// </summary>
            internal readonly global::Vallavan.Syntax.TypeDefinition _item;
            public global::Vallavan.Syntax.TypeDefinition Item => _item;
            internal DataTypeDeclarationReference(global::Vallavan.Syntax.TypeDefinition item)
            {
                this._item = item;
            }
            public override int Tag => Tags.DataTypeDeclarationReference;
        }
        [Serializable]
        public sealed partial class FieldDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Holds a TypedIdentifier, so field equality rests on TypedIdentifier's own Equals.
            /// </summary>
            internal readonly global::Vallavan.Syntax.TypedIdentifier _item;
            public global::Vallavan.Syntax.TypedIdentifier Item => _item;
            internal FieldDeclarationReference(global::Vallavan.Syntax.TypedIdentifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldDeclarationReference;
        }
        [Serializable]
        public sealed partial class SystemFieldDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Holds a SystemField value, which is compared with its own default equality.
            /// </summary>
            internal readonly global::Vallavan.Syntax.SystemField _item;
            public global::Vallavan.Syntax.SystemField Item => _item;
            internal SystemFieldDeclarationReference(global::Vallavan.Syntax.SystemField item)
            {
                this._item = item;
            }
            public override int Tag => Tags.SystemFieldDeclarationReference;
        }
        [Serializable]
        public sealed partial class FieldModificationDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// This case and the next several hold a bare Identifier of the same type. A key and a
            /// trigger with equal Identifiers are still unequal, because Equals checks Tag before
            /// it looks at the Identifier.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal FieldModificationDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldModificationDeclarationReference;
        }
        [Serializable]
        public sealed partial class FieldGroupModificationDeclarationReference : DeclarationReference
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal FieldGroupModificationDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldGroupModificationDeclarationReference;
        }
        [Serializable]
        public sealed partial class KeyDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// ResolveKey builds this case from the key's own Identifier and wraps it in an
            /// ExternalReference naming the table or table extension that declares the key.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal KeyDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.KeyDeclarationReference;
        }
        [Serializable]
        public sealed partial class EnumValueDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Compared by its Identifier alone; the enum the value belongs to is not part of this
            /// case.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal EnumValueDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.EnumValueDeclarationReference;
        }
        [Serializable]
        public sealed partial class ProcedureDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// The tuple is stored by reference. Item1 to Item6 read its parts on each call rather
            /// than copying them out.
            /// </summary>
            internal readonly Tuple<FSharpList<global::Vallavan.Syntax.Annotation>, global::Vallavan.Syntax.ProcedureScope, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.ParameterDeclaration, FSharpOption<global::Vallavan.Syntax.ReturnType>, ImmutableArray<global::Vallavan.Syntax.Position>> _item;
            public Tuple<FSharpList<global::Vallavan.Syntax.Annotation>, global::Vallavan.Syntax.ProcedureScope, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.ParameterDeclaration, FSharpOption<global::Vallavan.Syntax.ReturnType>, ImmutableArray<global::Vallavan.Syntax.Position>> Item => _item;
            /// <summary>
            /// These six properties are views into _item; Equals and GetHashCode use the tuple as a
            /// whole and never use them.
            /// </summary>
            public FSharpList<global::Vallavan.Syntax.Annotation> Item1 => _item.Item1;
            public global::Vallavan.Syntax.ProcedureScope Item2 => _item.Item2;
            public global::Vallavan.Syntax.Identifier Item3 => _item.Item3;
            public global::Vallavan.Syntax.ParameterDeclaration Item4 => _item.Item4;
            public FSharpOption<global::Vallavan.Syntax.ReturnType> Item5 => _item.Item5;
            public ImmutableArray<global::Vallavan.Syntax.Position> Item6 => _item.Item6;
            internal ProcedureDeclarationReference(Tuple<FSharpList<global::Vallavan.Syntax.Annotation>, global::Vallavan.Syntax.ProcedureScope, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.ParameterDeclaration, FSharpOption<global::Vallavan.Syntax.ReturnType>, ImmutableArray<global::Vallavan.Syntax.Position>> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ProcedureDeclarationReference;
        }
        [Serializable]
        public sealed partial class TriggerDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// ResolveTableTrigger fills this with the Identifier of the trigger it found, not with
            /// the searched name, so the case matches what the table declares.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal TriggerDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.TriggerDeclarationReference;
        }
        [Serializable]
        public sealed partial class ParameterDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Both the TypedIdentifier and the ParameterEvaluation take part in equality and
            /// hashing.
            /// </summary>
            internal readonly global::Vallavan.Syntax.TypedIdentifier _item1;
            internal readonly global::Vallavan.Syntax.ParameterEvaluation _item2;
            public global::Vallavan.Syntax.TypedIdentifier Item1 => _item1;
            public global::Vallavan.Syntax.ParameterEvaluation Item2 => _item2;
            internal ParameterDeclarationReference(global::Vallavan.Syntax.TypedIdentifier item1, global::Vallavan.Syntax.ParameterEvaluation item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ParameterDeclarationReference;
        }
        [Serializable]
        public sealed partial class VariableDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Like the parameter case, this one pairs the TypedIdentifier with a second value,
            /// here the VariableScope, and both are compared.
            /// </summary>
            internal readonly global::Vallavan.Syntax.TypedIdentifier _item1;
            internal readonly global::Vallavan.Syntax.VariableScope _item2;
            public global::Vallavan.Syntax.TypedIdentifier Item1 => _item1;
            public global::Vallavan.Syntax.VariableScope Item2 => _item2;
            internal VariableDeclarationReference(global::Vallavan.Syntax.TypedIdentifier item1, global::Vallavan.Syntax.VariableScope item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.VariableDeclarationReference;
        }
        [Serializable]
        public sealed partial class ReturnDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// _item2 is one of the two ReturnKind instances, compared by its tag.
            /// </summary>
            internal readonly global::Vallavan.Syntax.TypedIdentifier _item1;
            internal readonly ReturnKind _item2;
            public global::Vallavan.Syntax.TypedIdentifier Item1 => _item1;
            public ReturnKind Item2 => _item2;
            internal ReturnDeclarationReference(global::Vallavan.Syntax.TypedIdentifier item1, ReturnKind item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ReturnDeclarationReference;
        }
        [Serializable]
        public sealed partial class PageControlDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// NewPageControlDeclarationReference(PageControlNode) builds this case from the node's
            /// Control identifier.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageControlDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageControlDeclarationReference;
        }
        [Serializable]
        public sealed partial class PageActionDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Page actions, views and analysis views each wrap one Identifier and differ from each
            /// other only by Tag.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageActionDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageActionDeclarationReference;
        }
        [Serializable]
        public sealed partial class PageViewDeclarationReference : DeclarationReference
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal PageViewDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageViewDeclarationReference;
        }
        [Serializable]
        public sealed partial class AnalysisViewDeclarationReference : DeclarationReference
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal AnalysisViewDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.AnalysisViewDeclarationReference;
        }
        [Serializable]
        public sealed partial class ReportDataItemDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Exposed as typedIdentifier rather than Item. Equality and hashing use the whole
            /// TypedIdentifier.
            /// </summary>
            internal readonly global::Vallavan.Syntax.TypedIdentifier _typedIdentifier;
            public global::Vallavan.Syntax.TypedIdentifier typedIdentifier => _typedIdentifier;
            internal ReportDataItemDeclarationReference(global::Vallavan.Syntax.TypedIdentifier typedIdentifier)
            {
                this._typedIdentifier = typedIdentifier;
            }
            public override int Tag => Tags.ReportDataItemDeclarationReference;
        }
        [Serializable]
        public sealed partial class ReportColumnDeclarationReference : DeclarationReference
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal ReportColumnDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportColumnDeclarationReference;
        }
        [Serializable]
        public sealed partial class QueryDataItemDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Same shape as the report data item case, but its Tag differs, so the two are never
            /// equal.
            /// </summary>
            internal readonly global::Vallavan.Syntax.TypedIdentifier _typedIdentifier;
            public global::Vallavan.Syntax.TypedIdentifier typedIdentifier => _typedIdentifier;
            internal QueryDataItemDeclarationReference(global::Vallavan.Syntax.TypedIdentifier typedIdentifier)
            {
                this._typedIdentifier = typedIdentifier;
            }
            public override int Tag => Tags.QueryDataItemDeclarationReference;
        }
        [Serializable]
        public sealed partial class QueryColumnDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// The only case holding more than three values. Equals and GetHashCode both use all
            /// five, in this order.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _identifier;
            internal readonly global::Vallavan.Syntax.Identifier _element;
            /// <summary>
            /// A plain int, compared and hashed by value.
            /// </summary>
            internal readonly int _objectSymbol;
            /// <summary>
            /// Both options are null when absent. Two columns that differ only in whether column or
            /// expression is present are unequal.
            /// </summary>
            internal readonly FSharpOption<global::Vallavan.Syntax.Identifier> _column;
            internal readonly FSharpOption<global::Vallavan.Syntax.Expression> _expression;
            public global::Vallavan.Syntax.Identifier identifier => _identifier;
            public global::Vallavan.Syntax.Identifier element => _element;
            public int objectSymbol => _objectSymbol;
            public FSharpOption<global::Vallavan.Syntax.Identifier> column => _column;
            public FSharpOption<global::Vallavan.Syntax.Expression> expression => _expression;
            internal QueryColumnDeclarationReference(global::Vallavan.Syntax.Identifier identifier, global::Vallavan.Syntax.Identifier element, int objectSymbol, FSharpOption<global::Vallavan.Syntax.Identifier> column, FSharpOption<global::Vallavan.Syntax.Expression> expression)
            {
                this._identifier = identifier;
                this._element = element;
                this._objectSymbol = objectSymbol;
                this._column = column;
                this._expression = expression;
            }
            public override int Tag => Tags.QueryColumnDeclarationReference;
        }
        [Serializable]
        public sealed partial class QueryFilterDeclarationReference : DeclarationReference
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal QueryFilterDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.QueryFilterDeclarationReference;
        }
        [Serializable]
        public sealed partial class XmlPortTableElementDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Same shape as the report and query data item cases, told apart from them only by
            /// Tag.
            /// </summary>
            internal readonly global::Vallavan.Syntax.TypedIdentifier _typedIdentifier;
            public global::Vallavan.Syntax.TypedIdentifier typedIdentifier => _typedIdentifier;
            internal XmlPortTableElementDeclarationReference(global::Vallavan.Syntax.TypedIdentifier typedIdentifier)
            {
                this._typedIdentifier = typedIdentifier;
            }
            public override int Tag => Tags.XmlPortTableElementDeclarationReference;
        }
        [Serializable]
        public sealed partial class XmlPortTextElementDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// Text elements and text attributes each wrap one Identifier and differ only by Tag.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal XmlPortTextElementDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortTextElementDeclarationReference;
        }
        [Serializable]
        public sealed partial class XmlPortTextAttributeDeclarationReference : DeclarationReference
        {
            internal readonly global::Vallavan.Syntax.Identifier _item;
            public global::Vallavan.Syntax.Identifier Item => _item;
            internal XmlPortTextAttributeDeclarationReference(global::Vallavan.Syntax.Identifier item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortTextAttributeDeclarationReference;
        }
        [Serializable]
        public sealed partial class DotNetTypeDeclarationReference : DeclarationReference
        {
            /// <summary>
            /// _item1 is always present. _item2 and _item3 are optional and are compared in turn
            /// after _item1.
            /// </summary>
            internal readonly global::Vallavan.Syntax.Identifier _item1;
            internal readonly FSharpOption<global::Vallavan.Syntax.Identifier> _item2;
            internal readonly FSharpOption<global::Vallavan.Syntax.Identifier> _item3;
            public global::Vallavan.Syntax.Identifier Item1 => _item1;
            public FSharpOption<global::Vallavan.Syntax.Identifier> Item2 => _item2;
            public FSharpOption<global::Vallavan.Syntax.Identifier> Item3 => _item3;
            internal DotNetTypeDeclarationReference(global::Vallavan.Syntax.Identifier item1, FSharpOption<global::Vallavan.Syntax.Identifier> item2, FSharpOption<global::Vallavan.Syntax.Identifier> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.DotNetTypeDeclarationReference;
        }

        /// <summary>
        /// Compares two references of the same case field by field, each with
        /// EqualityComparer&lt;T&gt;.Default for that field's type.
        /// </summary>
        public bool Equals(DeclarationReference other)
        {
            // The same instance is equal to itself without any cast or field comparison.
            if (ReferenceEquals(this, other)) return true;
            // Tags are checked before the casts below, so each cast always finds both sides to be
            // the class that the tag names.
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Ordinal, case-sensitive string comparison; two null texts are equal.
                case Tags.UnresolvableReference: { var a = (UnresolvableReference)this; var b = (UnresolvableReference)other; return global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item, b._item); }
                case Tags.ObjectReference: { var a = (ObjectReference)this; var b = (ObjectReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Workspace.QualifiedObjectReference>.Default.Equals(a._item, b._item); }
                // _item2 is compared with DeclarationReference's own Equals, which recurses into
                // the inner case. For example, two external triggers are equal only when both the
                // object and the trigger Identifier match.
                case Tags.ExternalReference: { var a = (ExternalReference)this; var b = (ExternalReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Workspace.QualifiedObjectReference>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<DeclarationReference>.Default.Equals(a._item2, b._item2); }
                case Tags.NamespaceReference: { var a = (NamespaceReference)this; var b = (NamespaceReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.ObjectType>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.QualifiedName>.Default.Equals(a._item2, b._item2); }
                // Two null options, meaning None, compare equal; a null option and a Some option
                // do not.
                case Tags.BuiltInFunctionDeclarationReference: { var a = (BuiltInFunctionDeclarationReference)this; var b = (BuiltInFunctionDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.BuiltInFunctionDefinition>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpOption<global::Vallavan.Semantics.ScopeModule.Scope>>.Default.Equals(a._item2, b._item2); }
                case Tags.DataTypeDeclarationReference: { var a = (DataTypeDeclarationReference)this; var b = (DataTypeDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.TypeDefinition>.Default.Equals(a._item, b._item); }
                case Tags.FieldDeclarationReference: { var a = (FieldDeclarationReference)this; var b = (FieldDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.TypedIdentifier>.Default.Equals(a._item, b._item); }
                case Tags.SystemFieldDeclarationReference: { var a = (SystemFieldDeclarationReference)this; var b = (SystemFieldDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.SystemField>.Default.Equals(a._item, b._item); }
                case Tags.FieldModificationDeclarationReference: { var a = (FieldModificationDeclarationReference)this; var b = (FieldModificationDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.FieldGroupModificationDeclarationReference: { var a = (FieldGroupModificationDeclarationReference)this; var b = (FieldGroupModificationDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.KeyDeclarationReference: { var a = (KeyDeclarationReference)this; var b = (KeyDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.EnumValueDeclarationReference: { var a = (EnumValueDeclarationReference)this; var b = (EnumValueDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                // Tuple equality compares the six items in order, each with its own Equals, and is
                // false at the first part that differs.
                case Tags.ProcedureDeclarationReference: { var a = (ProcedureDeclarationReference)this; var b = (ProcedureDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<Tuple<FSharpList<global::Vallavan.Syntax.Annotation>, global::Vallavan.Syntax.ProcedureScope, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.ParameterDeclaration, FSharpOption<global::Vallavan.Syntax.ReturnType>, ImmutableArray<global::Vallavan.Syntax.Position>>>.Default.Equals(a._item, b._item); }
                case Tags.TriggerDeclarationReference: { var a = (TriggerDeclarationReference)this; var b = (TriggerDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.ParameterDeclarationReference: { var a = (ParameterDeclarationReference)this; var b = (ParameterDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.TypedIdentifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.ParameterEvaluation>.Default.Equals(a._item2, b._item2); }
                case Tags.VariableDeclarationReference: { var a = (VariableDeclarationReference)this; var b = (VariableDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.TypedIdentifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.VariableScope>.Default.Equals(a._item2, b._item2); }
                case Tags.ReturnDeclarationReference: { var a = (ReturnDeclarationReference)this; var b = (ReturnDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.TypedIdentifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ReturnKind>.Default.Equals(a._item2, b._item2); }
                case Tags.PageControlDeclarationReference: { var a = (PageControlDeclarationReference)this; var b = (PageControlDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.PageActionDeclarationReference: { var a = (PageActionDeclarationReference)this; var b = (PageActionDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.PageViewDeclarationReference: { var a = (PageViewDeclarationReference)this; var b = (PageViewDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.AnalysisViewDeclarationReference: { var a = (AnalysisViewDeclarationReference)this; var b = (AnalysisViewDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.ReportDataItemDeclarationReference: { var a = (ReportDataItemDeclarationReference)this; var b = (ReportDataItemDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.TypedIdentifier>.Default.Equals(a._typedIdentifier, b._typedIdentifier); }
                case Tags.ReportColumnDeclarationReference: { var a = (ReportColumnDeclarationReference)this; var b = (ReportColumnDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.QueryDataItemDeclarationReference: { var a = (QueryDataItemDeclarationReference)this; var b = (QueryDataItemDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.TypedIdentifier>.Default.Equals(a._typedIdentifier, b._typedIdentifier); }
                // The && chain stops at the first field that differs, starting with the
                // identifier.
                case Tags.QueryColumnDeclarationReference: { var a = (QueryColumnDeclarationReference)this; var b = (QueryColumnDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._identifier, b._identifier) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._element, b._element) && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._objectSymbol, b._objectSymbol) && global::System.Collections.Generic.EqualityComparer<FSharpOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._column, b._column) && global::System.Collections.Generic.EqualityComparer<FSharpOption<global::Vallavan.Syntax.Expression>>.Default.Equals(a._expression, b._expression); }
                case Tags.QueryFilterDeclarationReference: { var a = (QueryFilterDeclarationReference)this; var b = (QueryFilterDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortTableElementDeclarationReference: { var a = (XmlPortTableElementDeclarationReference)this; var b = (XmlPortTableElementDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.TypedIdentifier>.Default.Equals(a._typedIdentifier, b._typedIdentifier); }
                case Tags.XmlPortTextElementDeclarationReference: { var a = (XmlPortTextElementDeclarationReference)this; var b = (XmlPortTextElementDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortTextAttributeDeclarationReference: { var a = (XmlPortTextAttributeDeclarationReference)this; var b = (XmlPortTextAttributeDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item, b._item); }
                // _item1 is compared first, then the two optional identifiers, each of which must
                // be None on both sides or equal on both.
                case Tags.DotNetTypeDeclarationReference: { var a = (DotNetTypeDeclarationReference)this; var b = (DotNetTypeDeclarationReference)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<FSharpOption<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item3, b._item3); }
                // Every tag from 0 to 29 has an arm above, so this arm is reached only by a tag
                // that has none.
                default: return true;
            }
        }
        /// <summary>
        /// A value that is not a DeclarationReference, or is null, gives false.
        /// </summary>
        public override bool Equals(object obj) => obj is DeclarationReference other && Equals(other);
        /// <summary>
        /// Hashes the same fields that Equals compares, so equal references always produce equal
        /// hashes.
        /// </summary>
        public override int GetHashCode()
        {
            // System.HashCode is seeded once per process, so the values are only meaningful within
            // one run.
            var h = new HashCode();
            // Adding Tag first keeps cases with equal payloads, such as a key and a trigger with
            // the same Identifier, from hashing alike on their payload alone.
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.UnresolvableReference: { var x = (UnresolvableReference)this; h.Add(x._item); break; }
                case Tags.ObjectReference: { var x = (ObjectReference)this; h.Add(x._item); break; }
                // _item2's GetHashCode runs recursively, so a nested reference's hash includes its
                // inner case's tag and fields.
                case Tags.ExternalReference: { var x = (ExternalReference)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.NamespaceReference: { var x = (NamespaceReference)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.BuiltInFunctionDeclarationReference: { var x = (BuiltInFunctionDeclarationReference)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.DataTypeDeclarationReference: { var x = (DataTypeDeclarationReference)this; h.Add(x._item); break; }
                case Tags.FieldDeclarationReference: { var x = (FieldDeclarationReference)this; h.Add(x._item); break; }
                case Tags.SystemFieldDeclarationReference: { var x = (SystemFieldDeclarationReference)this; h.Add(x._item); break; }
                case Tags.FieldModificationDeclarationReference: { var x = (FieldModificationDeclarationReference)this; h.Add(x._item); break; }
                case Tags.FieldGroupModificationDeclarationReference: { var x = (FieldGroupModificationDeclarationReference)this; h.Add(x._item); break; }
                case Tags.KeyDeclarationReference: { var x = (KeyDeclarationReference)this; h.Add(x._item); break; }
                case Tags.EnumValueDeclarationReference: { var x = (EnumValueDeclarationReference)this; h.Add(x._item); break; }
                // Hashes the tuple as a whole, which combines the hashes of all six parts.
                case Tags.ProcedureDeclarationReference: { var x = (ProcedureDeclarationReference)this; h.Add(x._item); break; }
                case Tags.TriggerDeclarationReference: { var x = (TriggerDeclarationReference)this; h.Add(x._item); break; }
                case Tags.ParameterDeclarationReference: { var x = (ParameterDeclarationReference)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.VariableDeclarationReference: { var x = (VariableDeclarationReference)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.ReturnDeclarationReference: { var x = (ReturnDeclarationReference)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.PageControlDeclarationReference: { var x = (PageControlDeclarationReference)this; h.Add(x._item); break; }
                case Tags.PageActionDeclarationReference: { var x = (PageActionDeclarationReference)this; h.Add(x._item); break; }
                case Tags.PageViewDeclarationReference: { var x = (PageViewDeclarationReference)this; h.Add(x._item); break; }
                case Tags.AnalysisViewDeclarationReference: { var x = (AnalysisViewDeclarationReference)this; h.Add(x._item); break; }
                case Tags.ReportDataItemDeclarationReference: { var x = (ReportDataItemDeclarationReference)this; h.Add(x._typedIdentifier); break; }
                case Tags.ReportColumnDeclarationReference: { var x = (ReportColumnDeclarationReference)this; h.Add(x._item); break; }
                case Tags.QueryDataItemDeclarationReference: { var x = (QueryDataItemDeclarationReference)this; h.Add(x._typedIdentifier); break; }
                // The five fields are added in the same order that Equals compares them.
                case Tags.QueryColumnDeclarationReference: { var x = (QueryColumnDeclarationReference)this; h.Add(x._identifier); h.Add(x._element); h.Add(x._objectSymbol); h.Add(x._column); h.Add(x._expression); break; }
                case Tags.QueryFilterDeclarationReference: { var x = (QueryFilterDeclarationReference)this; h.Add(x._item); break; }
                case Tags.XmlPortTableElementDeclarationReference: { var x = (XmlPortTableElementDeclarationReference)this; h.Add(x._typedIdentifier); break; }
                case Tags.XmlPortTextElementDeclarationReference: { var x = (XmlPortTextElementDeclarationReference)this; h.Add(x._item); break; }
                case Tags.XmlPortTextAttributeDeclarationReference: { var x = (XmlPortTextAttributeDeclarationReference)this; h.Add(x._item); break; }
                case Tags.DotNetTypeDeclarationReference: { var x = (DotNetTypeDeclarationReference)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// A null on the left is equal only to a null on the right; otherwise this calls the left
        /// side's Equals, which returns false for a null right side.
        /// </summary>
        public static bool operator ==(DeclarationReference a, DeclarationReference b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(DeclarationReference a, DeclarationReference b) => !(a == b);
    }

    /// <summary>What kind of declaration a procedure's return value belongs to.</summary>
    [Serializable]
    public abstract partial class ReturnKind : IEquatable<ReturnKind>
    {
        /// <summary>
        /// Two cases with no fields. Each case exists as one shared instance, reached through
        /// Procedure and Trigger.
        /// </summary>
        public static class Tags
        {
            public const int Procedure = 0;
            public const int Trigger = 1;
        }

        public abstract int Tag { get; }
        public bool IsProcedure => Tag == Tags.Procedure;
        public bool IsTrigger => Tag == Tags.Trigger;

        /// <summary>
        /// These are the instances callers use. Since equality goes by Tag rather than by
        /// reference, a second instance, such as one made by deserialization, still equals them.
        /// </summary>
        public static ReturnKind Procedure { get; } = new _Procedure();
        public static ReturnKind Trigger { get; } = new _Trigger();

        /// <summary>
        /// The case classes are internal, so outside this assembly the two static properties are
        /// the only source of ReturnKind values.
        /// </summary>
        [Serializable]
        internal sealed class _Procedure : ReturnKind { public override int Tag => Tags.Procedure; }
        [Serializable]
        internal sealed class _Trigger : ReturnKind { public override int Tag => Tags.Trigger; }

        /// <summary>
        /// The tags match after the check above, and no case has fields, so the default arm returns
        /// true.
        /// </summary>
        public bool Equals(ReturnKind other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ReturnKind other && Equals(other);
        /// <summary>
        /// With no fields to add, the hash depends only on Tag.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ReturnKind a, ReturnKind b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ReturnKind a, ReturnKind b) => !(a == b);
    }

    /// <summary>Which part of an object a link is shown in.</summary>
    [Serializable]
    public abstract partial class LinkView : IEquatable<LinkView>
    {
        /// <summary>
        /// Three field-less cases, each held as one shared instance.
        /// </summary>
        public static class Tags
        {
            public const int Current = 0;
            public const int Source = 1;
            public const int ExtendedObject = 2;
        }

        public abstract int Tag { get; }
        public bool IsCurrent => Tag == Tags.Current;
        public bool IsSource => Tag == Tags.Source;
        public bool IsExtendedObject => Tag == Tags.ExtendedObject;

        /// <summary>
        /// Callers compare these with == or Equals; both go by Tag, so the result does not depend
        /// on which instance is held.
        /// </summary>
        public static LinkView Current { get; } = new _Current();
        public static LinkView Source { get; } = new _Source();
        public static LinkView ExtendedObject { get; } = new _ExtendedObject();

        [Serializable]
        internal sealed class _Current : LinkView { public override int Tag => Tags.Current; }
        [Serializable]
        internal sealed class _Source : LinkView { public override int Tag => Tags.Source; }
        [Serializable]
        internal sealed class _ExtendedObject : LinkView { public override int Tag => Tags.ExtendedObject; }

        /// <summary>
        /// Equal tags mean equal values, since no case carries data.
        /// </summary>
        public bool Equals(LinkView other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is LinkView other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
            }
            return h.ToHashCode();
        }
        public static bool operator ==(LinkView a, LinkView b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(LinkView a, LinkView b) => !(a == b);
    }

    /// <summary>Which objects a declaration search looks in.</summary>
    [Serializable]
    public abstract partial class SearchObjectFilter : IEquatable<SearchObjectFilter>
    {
        /// <summary>
        /// All and None carry nothing; only Single holds an int.
        /// </summary>
        public static class Tags
        {
            public const int All = 0;
            public const int None = 1;
            public const int Single = 2;
        }

        public abstract int Tag { get; }
        public bool IsAll => Tag == Tags.All;
        public bool IsNone => Tag == Tags.None;
        public bool IsSingle => Tag == Tags.Single;

        /// <summary>
        /// All and None are shared instances, while NewSingle makes a new object on each call.
        /// </summary>
        public static SearchObjectFilter All { get; } = new _All();
        public static SearchObjectFilter None { get; } = new _None();
        /// <summary>
        /// Calls with the same int give distinct instances that still compare equal.
        /// </summary>
        public static SearchObjectFilter NewSingle(int item) => new Single(item);

        [Serializable]
        internal sealed class _All : SearchObjectFilter { public override int Tag => Tags.All; }
        [Serializable]
        internal sealed class _None : SearchObjectFilter { public override int Tag => Tags.None; }
        [Serializable]
        public sealed partial class Single : SearchObjectFilter
        {
            /// <summary>
            /// The int is compared and hashed by value.
            /// </summary>
            internal readonly int _item;
            public int Item => _item;
            internal Single(int item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Single;
        }

        public bool Equals(SearchObjectFilter other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Single is the only case with data, so it is the only arm that compares more than
                // the tag.
                case Tags.Single: { var a = (Single)this; var b = (Single)other; return global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is SearchObjectFilter other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                // Only Single adds a field to the hash; All and None hash on their tag alone.
                case Tags.Single: { var x = (Single)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(SearchObjectFilter a, SearchObjectFilter b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(SearchObjectFilter a, SearchObjectFilter b) => !(a == b);
    }

    /// <summary>What a usage search looks for: one declaration, or built-in functions.</summary>
    [Serializable]
    public abstract partial class DeclarationTarget : IEquatable<DeclarationTarget>
    {
        /// <summary>
        /// Single wraps a DeclarationReference; BuiltInFunctions wraps a list of function names and
        /// may also carry an object.
        /// </summary>
        public static class Tags
        {
            public const int Single = 0;
            public const int BuiltInFunctions = 1;
        }

        public abstract int Tag { get; }
        public bool IsSingle => Tag == Tags.Single;
        public bool IsBuiltInFunctions => Tag == Tags.BuiltInFunctions;

        /// <summary>
        /// Equality of Single goes through DeclarationReference's own Equals, so two Single targets
        /// are equal when their references are equal.
        /// </summary>
        public static DeclarationTarget NewSingle(DeclarationReference item) => new Single(item);
        /// <summary>
        /// Leaves Object null.
        /// </summary>
        public static DeclarationTarget NewBuiltInFunctions(FSharpList<string> item) => new BuiltInFunctions(item);
        /// <summary>Built-in functions called in the given object.</summary>
        public static DeclarationTarget NewBuiltInFunctions(FSharpList<string> item, global::Vallavan.Workspace.QualifiedObjectReference @object) => new BuiltInFunctions(item) { Object = @object };

        [Serializable]
        public sealed partial class Single : DeclarationTarget
        {
            internal readonly DeclarationReference _item;
            public DeclarationReference Item => _item;
            internal Single(DeclarationReference item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Single;
        }
        [Serializable]
        public sealed partial class BuiltInFunctions : DeclarationTarget
        {
            /// <summary>
            /// An F# list of names, compared with F#'s structural list equality, so element order
            /// matters. For example, ["Insert"; "Modify"] differs from ["Modify"; "Insert"].
            /// </summary>
            internal readonly FSharpList<string> _item;
            public FSharpList<string> Item => _item;
            /// <summary>The object the functions are called in (none when not given).</summary>
            public global::Vallavan.Workspace.QualifiedObjectReference Object { get; internal init; }
            /// <summary>
            /// Object is set only through the init accessor, used by the two-argument factory
            /// above, so the field stays fixed once the target is built.
            /// </summary>
            internal BuiltInFunctions(FSharpList<string> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.BuiltInFunctions;
        }

        public bool Equals(DeclarationTarget other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.Single: { var a = (Single)this; var b = (Single)other; return global::System.Collections.Generic.EqualityComparer<DeclarationReference>.Default.Equals(a._item, b._item); }
                // The two-argument Equals here is object.Equals. It is true when both Objects are
                // null, false when only one is, and otherwise calls the first Object's Equals.
                case Tags.BuiltInFunctions: { var a = (BuiltInFunctions)this; var b = (BuiltInFunctions)other; return global::System.Collections.Generic.EqualityComparer<FSharpList<string>>.Default.Equals(a._item, b._item) && Equals(a.Object, b.Object); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is DeclarationTarget other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Single: { var x = (Single)this; h.Add(x._item); break; }
                // Object is not hashed. Targets that are equal still hash alike, while targets
                // differing only in Object share a hash.
                case Tags.BuiltInFunctions: { var x = (BuiltInFunctions)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(DeclarationTarget a, DeclarationTarget b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(DeclarationTarget a, DeclarationTarget b) => !(a == b);
    }

    /// <summary>How an object is used by another: by a declaration of it, or in code.</summary>
    [Serializable]
    public abstract partial class ObjectUsageMetadata : IEquatable<ObjectUsageMetadata>
    {
        /// <summary>
        /// Declared carries nothing; InCode carries a CodeUsageFlags value.
        /// </summary>
        public static class Tags
        {
            public const int Declared = 0;
            public const int InCode = 1;
        }

        public abstract int Tag { get; }
        public bool IsDeclared => Tag == Tags.Declared;
        public bool IsInCode => Tag == Tags.InCode;

        /// <summary>
        /// One shared instance for Declared, while NewInCode makes a new instance on each call.
        /// </summary>
        public static ObjectUsageMetadata Declared { get; } = new _Declared();
        public static ObjectUsageMetadata NewInCode(CodeUsageFlags item) => new InCode(item);

        [Serializable]
        internal sealed class _Declared : ObjectUsageMetadata { public override int Tag => Tags.Declared; }
        [Serializable]
        public sealed partial class InCode : ObjectUsageMetadata
        {
            /// <summary>
            /// The flags value is compared as a whole, so InCode(A | B) is not equal to InCode(A).
            /// CodeUsageFlagsModule.enumerate splits the value into its single flags.
            /// </summary>
            internal readonly CodeUsageFlags _item;
            public CodeUsageFlags Item => _item;
            internal InCode(CodeUsageFlags item)
            {
                this._item = item;
            }
            public override int Tag => Tags.InCode;
        }

        public bool Equals(ObjectUsageMetadata other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Compares the whole flags value; a partial overlap between the flags is not
                // enough.
                case Tags.InCode: { var a = (InCode)this; var b = (InCode)other; return global::System.Collections.Generic.EqualityComparer<CodeUsageFlags>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ObjectUsageMetadata other && Equals(other);
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                // The whole flags value is hashed, matching the comparison in Equals.
                case Tags.InCode: { var x = (InCode)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ObjectUsageMetadata a, ObjectUsageMetadata b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ObjectUsageMetadata a, ObjectUsageMetadata b) => !(a == b);
    }
}
