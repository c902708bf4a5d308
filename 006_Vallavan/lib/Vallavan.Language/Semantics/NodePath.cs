/*
 * Represents a path step as one of 68 sealed nested classes under an abstract base, told apart by
 * an integer Tag as well as by type. Callers build steps through the static New* factories, which
 * hide the internal constructors and return the base type. Each nested class keeps one readonly
 * item and returns its own constant from Tags. Equals and GetHashCode switch on Tag and then
 * compare or hash that single item, so two steps are equal exactly when they are the same kind and
 * carry equal items. [Serializable] is not inherited, so the base and every nested class each
 * carry it.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Semantics
{
    /// <summary>A path from an object down to a declaration, property or piece of code in it: the
    /// top, then one step per level. Each step holds its parent path, the syntax node it stands for
    /// and the node's positions.</summary>
    [Serializable]
    public abstract partial class NodePath : IEquatable<NodePath>
    {
        /// <summary>
        /// Integer codes for the 68 step kinds, 0 through 67, one per nested class. Each nested
        /// class returns its own code from Tag, and the switches in Equals and GetHashCode cast on
        /// the strength of that code, so a code must stay unique and tied to exactly one class.
        /// These are public const values, so the compiler copies them into any assembly that reads
        /// them; renumbering means those callers must be rebuilt as well.
        /// </summary>
        public static class Tags
        {
            /// <summary>
            /// Zero is the only kind whose item is an ObjectMetadataStep rather than a
            /// Step&lt;T&gt; wrapper around a node.
            /// </summary>
            public const int TopStep = 0;
            /// <summary>
            /// ObjectStep is the kind that TryDeclarationReference tests for before anything else,
            /// answering with a reference to the object itself instead of a local declaration.
            /// </summary>
            public const int ObjectStep = 1;
            public const int RootPropertiesStep = 2;
            /// <summary>
            /// Tags 3, 5, 7, 12, 13, 15 and 16 (procedure, trigger, field, key, enum value,
            /// variable, parameter) are the kinds that TryLocalDeclarationReference turns into a
            /// declaration reference; every other tag reaches its default arm and gives null.
            /// </summary>
            public const int ProcedureStep = 3;
            public const int EventStep = 4;
            public const int TriggerStep = 5;
            public const int TriggerCodeStep = 6;
            public const int FieldStep = 7;
            public const int FieldNameStep = 8;
            public const int FieldModificationStep = 9;
            public const int FieldGroupStep = 10;
            public const int FieldGroupModificationStep = 11;
            public const int KeyStep = 12;
            public const int EnumValueStep = 13;
            public const int VariableDeclarationsStep = 14;
            public const int VariableStep = 15;
            public const int ParameterStep = 16;
            /// <summary>
            /// Tags 17 to 27 are eleven property kinds that share the Step&lt;Property&gt; item
            /// type with RootPropertiesStep at 2; only the tag tells those twelve apart.
            /// </summary>
            public const int PropertyStep = 17;
            public const int PropertyValueStep = 18;
            public const int ExpressionPropertyStep = 19;
            public const int LinkPropertyStep = 20;
            public const int PageFieldReferencePropertyStep = 21;
            public const int OrderByPropertyStep = 22;
            public const int ViewPropertyStep = 23;
            public const int FieldListPropertyStep = 24;
            public const int CalcFormulaPropertyStep = 25;
            public const int EnumLiteralPropertyStep = 26;
            public const int OptionLiteralPropertyStep = 27;
            /// <summary>
            /// Block and statement, at 28 and 29, carry a Step&lt;Statement&gt;, as TriggerCodeStep
            /// at 6 does.
            /// </summary>
            public const int BlockStep = 28;
            public const int StatementStep = 29;
            public const int ExpressionStep = 30;
            public const int CallStep = 31;
            /// <summary>
            /// Tags 32 to 34 are the three kinds whose item is a Step&lt;string&gt; rather than a
            /// syntax node.
            /// </summary>
            public const int RequestPageStep = 32;
            public const int RequestFormStep = 33;
            public const int ActionsContainerStep = 34;
            public const int PageControlAreaStep = 35;
            public const int PageControlStep = 36;
            public const int PageControlChangeStep = 37;
            public const int PageActionAreaStep = 38;
            public const int PageActionStep = 39;
            public const int PageActionRefStep = 40;
            public const int PageActionChangeStep = 41;
            public const int PageViewStep = 42;
            public const int PageViewChangeStep = 43;
            public const int AnalysisViewStep = 44;
            public const int AnalysisViewChangeStep = 45;
            public const int ReportDataItemStep = 46;
            public const int ReportColumnStep = 47;
            public const int ReportLabelStep = 48;
            public const int ReportLayoutStep = 49;
            public const int ReportAddColumnsStep = 50;
            public const int ReportAddDataItemsStep = 51;
            public const int ReportModifyElementStep = 52;
            public const int QueryDataItemStep = 53;
            public const int QueryColumnStep = 54;
            public const int QueryFilterStep = 55;
            public const int XmlPortElementStep = 56;
            public const int XmlPortTableElementStep = 57;
            public const int XmlPortTextElementStep = 58;
            public const int XmlPortTextAttributeStep = 59;
            public const int XmlPortFieldElementStep = 60;
            public const int XmlPortFieldAttributeStep = 61;
            public const int DotNetAssemblyStep = 62;
            public const int DotNetTypeStep = 63;
            public const int DataportDataItemStep = 64;
            public const int FormControlStep = 65;
            public const int SectionStep = 66;
            /// <summary>
            /// 67 is the highest code. A new kind needs the next free number here, a nested class
            /// that returns it, a factory, an Is property and a case in both Equals and
            /// GetHashCode; without those cases it compares and hashes by tag alone.
            /// </summary>
            public const int SectionControlStep = 67;
        }

        /// <summary>
        /// Each nested class overrides this with its own constant, so the value never changes for
        /// an instance. The Is properties below and both switch-based members read it.
        /// </summary>
        public abstract int Tag { get; }
        /// <summary>
        /// Each Is property compares Tag with one constant, which matches a type test on the sealed
        /// class. For example, a PropertyValueStep has Tag 18, so IsPropertyValueStep is true,
        /// while IsPropertyStep (17) is false even though both hold a Step&lt;Property&gt;.
        /// </summary>
        public bool IsTopStep => Tag == Tags.TopStep;
        /// <summary>
        /// TryDeclarationReference makes the same check with a type pattern in its first branch and
        /// builds an object reference from QualifiedObjectRef when this is true.
        /// </summary>
        public bool IsObjectStep => Tag == Tags.ObjectStep;
        public bool IsRootPropertiesStep => Tag == Tags.RootPropertiesStep;
        /// <summary>
        /// True for one of the kinds that TryLocalDeclarationReference can map to a declaration,
        /// though only when the node is the Procedure case.
        /// </summary>
        public bool IsProcedureStep => Tag == Tags.ProcedureStep;
        public bool IsEventStep => Tag == Tags.EventStep;
        public bool IsTriggerStep => Tag == Tags.TriggerStep;
        public bool IsTriggerCodeStep => Tag == Tags.TriggerCodeStep;
        /// <summary>
        /// True for a field step, whose tuple item TryLocalDeclarationReference turns into a field
        /// declaration reference.
        /// </summary>
        public bool IsFieldStep => Tag == Tags.FieldStep;
        public bool IsFieldNameStep => Tag == Tags.FieldNameStep;
        public bool IsFieldModificationStep => Tag == Tags.FieldModificationStep;
        public bool IsFieldGroupStep => Tag == Tags.FieldGroupStep;
        public bool IsFieldGroupModificationStep => Tag == Tags.FieldGroupModificationStep;
        public bool IsKeyStep => Tag == Tags.KeyStep;
        public bool IsEnumValueStep => Tag == Tags.EnumValueStep;
        public bool IsVariableDeclarationsStep => Tag == Tags.VariableDeclarationsStep;
        /// <summary>
        /// True for a variable step, the one kind whose declaration reference depends on its parent
        /// step: global under an ObjectStep, local elsewhere.
        /// </summary>
        public bool IsVariableStep => Tag == Tags.VariableStep;
        public bool IsParameterStep => Tag == Tags.ParameterStep;
        public bool IsPropertyStep => Tag == Tags.PropertyStep;
        public bool IsPropertyValueStep => Tag == Tags.PropertyValueStep;
        public bool IsExpressionPropertyStep => Tag == Tags.ExpressionPropertyStep;
        public bool IsLinkPropertyStep => Tag == Tags.LinkPropertyStep;
        public bool IsPageFieldReferencePropertyStep => Tag == Tags.PageFieldReferencePropertyStep;
        public bool IsOrderByPropertyStep => Tag == Tags.OrderByPropertyStep;
        public bool IsViewPropertyStep => Tag == Tags.ViewPropertyStep;
        public bool IsFieldListPropertyStep => Tag == Tags.FieldListPropertyStep;
        public bool IsCalcFormulaPropertyStep => Tag == Tags.CalcFormulaPropertyStep;
        public bool IsEnumLiteralPropertyStep => Tag == Tags.EnumLiteralPropertyStep;
        public bool IsOptionLiteralPropertyStep => Tag == Tags.OptionLiteralPropertyStep;
        public bool IsBlockStep => Tag == Tags.BlockStep;
        public bool IsStatementStep => Tag == Tags.StatementStep;
        public bool IsExpressionStep => Tag == Tags.ExpressionStep;
        public bool IsCallStep => Tag == Tags.CallStep;
        public bool IsRequestPageStep => Tag == Tags.RequestPageStep;
        public bool IsRequestFormStep => Tag == Tags.RequestFormStep;
        public bool IsActionsContainerStep => Tag == Tags.ActionsContainerStep;
        public bool IsPageControlAreaStep => Tag == Tags.PageControlAreaStep;
        public bool IsPageControlStep => Tag == Tags.PageControlStep;
        public bool IsPageControlChangeStep => Tag == Tags.PageControlChangeStep;
        public bool IsPageActionAreaStep => Tag == Tags.PageActionAreaStep;
        public bool IsPageActionStep => Tag == Tags.PageActionStep;
        public bool IsPageActionRefStep => Tag == Tags.PageActionRefStep;
        public bool IsPageActionChangeStep => Tag == Tags.PageActionChangeStep;
        public bool IsPageViewStep => Tag == Tags.PageViewStep;
        public bool IsPageViewChangeStep => Tag == Tags.PageViewChangeStep;
        public bool IsAnalysisViewStep => Tag == Tags.AnalysisViewStep;
        public bool IsAnalysisViewChangeStep => Tag == Tags.AnalysisViewChangeStep;
        public bool IsReportDataItemStep => Tag == Tags.ReportDataItemStep;
        public bool IsReportColumnStep => Tag == Tags.ReportColumnStep;
        public bool IsReportLabelStep => Tag == Tags.ReportLabelStep;
        public bool IsReportLayoutStep => Tag == Tags.ReportLayoutStep;
        public bool IsReportAddColumnsStep => Tag == Tags.ReportAddColumnsStep;
        public bool IsReportAddDataItemsStep => Tag == Tags.ReportAddDataItemsStep;
        public bool IsReportModifyElementStep => Tag == Tags.ReportModifyElementStep;
        public bool IsQueryDataItemStep => Tag == Tags.QueryDataItemStep;
        public bool IsQueryColumnStep => Tag == Tags.QueryColumnStep;
        public bool IsQueryFilterStep => Tag == Tags.QueryFilterStep;
        public bool IsXmlPortElementStep => Tag == Tags.XmlPortElementStep;
        public bool IsXmlPortTableElementStep => Tag == Tags.XmlPortTableElementStep;
        public bool IsXmlPortTextElementStep => Tag == Tags.XmlPortTextElementStep;
        public bool IsXmlPortTextAttributeStep => Tag == Tags.XmlPortTextAttributeStep;
        public bool IsXmlPortFieldElementStep => Tag == Tags.XmlPortFieldElementStep;
        public bool IsXmlPortFieldAttributeStep => Tag == Tags.XmlPortFieldAttributeStep;
        public bool IsDotNetAssemblyStep => Tag == Tags.DotNetAssemblyStep;
        public bool IsDotNetTypeStep => Tag == Tags.DotNetTypeStep;
        public bool IsDataportDataItemStep => Tag == Tags.DataportDataItemStep;
        public bool IsFormControlStep => Tag == Tags.FormControlStep;
        public bool IsSectionStep => Tag == Tags.SectionStep;
        public bool IsSectionControlStep => Tag == Tags.SectionControlStep;

        /// <summary>
        /// These factories are the only way to build a step from outside this assembly, because
        /// every nested constructor is internal. Each one returns the base NodePath, so callers
        /// reach Item again through Tag, the Is properties or pattern matching. None of them checks
        /// its argument for null.
        /// </summary>
        public static NodePath NewTopStep(global::Vallavan.Semantics.ObjectMetadataStep item) => new TopStep(item);
        /// <summary>
        /// An ObjectStep built here is the parent that the variable scope check in
        /// TryLocalDeclarationReference looks for when it decides a variable is global.
        /// </summary>
        public static NodePath NewObjectStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.AlObject> item) => new ObjectStep(item);
        public static NodePath NewRootPropertiesStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new RootPropertiesStep(item);
        public static NodePath NewProcedureStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ProcedureDeclaration> item) => new ProcedureStep(item);
        public static NodePath NewEventStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EventDeclaration> item) => new EventStep(item);
        /// <summary>
        /// TriggerHeader comes from the Semantics namespace, not from Syntax like most items;
        /// TryLocalDeclarationReference reads its Identifier to name the trigger.
        /// </summary>
        public static NodePath NewTriggerStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.TriggerHeader> item) => new TriggerStep(item);
        public static NodePath NewTriggerCodeStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> item) => new TriggerCodeStep(item);
        /// <summary>
        /// TryLocalDeclarationReference pairs the tuple's third and fourth parts, the identifier
        /// and the type definition, into a TypedIdentifier; it does not read the int and bool
        /// parts.
        /// </summary>
        public static NodePath NewFieldStep(global::Vallavan.Semantics.Step<Tuple<int, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.TypeDefinition>> item) => new FieldStep(item);
        public static NodePath NewFieldNameStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new FieldNameStep(item);
        public static NodePath NewFieldModificationStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new FieldModificationStep(item);
        public static NodePath NewFieldGroupStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.FieldGroup> item) => new FieldGroupStep(item);
        public static NodePath NewFieldGroupModificationStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new FieldGroupModificationStep(item);
        public static NodePath NewKeyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Key> item) => new KeyStep(item);
        public static NodePath NewEnumValueStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EnumValue> item) => new EnumValueStep(item);
        public static NodePath NewVariableDeclarationsStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclarations> item) => new VariableDeclarationsStep(item);
        public static NodePath NewVariableStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclaration> item) => new VariableStep(item);
        public static NodePath NewParameterStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ParameterDeclaration> item) => new ParameterStep(item);
        public static NodePath NewPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new PropertyStep(item);
        public static NodePath NewPropertyValueStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new PropertyValueStep(item);
        public static NodePath NewExpressionPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new ExpressionPropertyStep(item);
        public static NodePath NewLinkPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new LinkPropertyStep(item);
        public static NodePath NewPageFieldReferencePropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new PageFieldReferencePropertyStep(item);
        public static NodePath NewOrderByPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new OrderByPropertyStep(item);
        public static NodePath NewViewPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new ViewPropertyStep(item);
        public static NodePath NewFieldListPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new FieldListPropertyStep(item);
        public static NodePath NewCalcFormulaPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new CalcFormulaPropertyStep(item);
        public static NodePath NewEnumLiteralPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new EnumLiteralPropertyStep(item);
        public static NodePath NewOptionLiteralPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item) => new OptionLiteralPropertyStep(item);
        public static NodePath NewBlockStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> item) => new BlockStep(item);
        public static NodePath NewStatementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> item) => new StatementStep(item);
        public static NodePath NewExpressionStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Expression> item) => new ExpressionStep(item);
        public static NodePath NewCallStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.CallExpression> item) => new CallStep(item);
        /// <summary>
        /// Three factories take a Step&lt;string&gt;, so for these kinds the step's node is plain
        /// text rather than a syntax tree.
        /// </summary>
        public static NodePath NewRequestPageStep(global::Vallavan.Semantics.Step<string> item) => new RequestPageStep(item);
        public static NodePath NewRequestFormStep(global::Vallavan.Semantics.Step<string> item) => new RequestFormStep(item);
        public static NodePath NewActionsContainerStep(global::Vallavan.Semantics.Step<string> item) => new ActionsContainerStep(item);
        public static NodePath NewPageControlAreaStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new PageControlAreaStep(item);
        public static NodePath NewPageControlStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlNode> item) => new PageControlStep(item);
        /// <summary>
        /// Here and in eight other factories the item type has the same simple name as the nested
        /// class. It is therefore written as global::Vallavan.Semantics.X, because inside NodePath
        /// a bare X would bind to the nested class itself.
        /// </summary>
        public static NodePath NewPageControlChangeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlChangeStep> item) => new PageControlChangeStep(item);
        public static NodePath NewPageActionAreaStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new PageActionAreaStep(item);
        public static NodePath NewPageActionStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionStep> item) => new PageActionStep(item);
        public static NodePath NewPageActionRefStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionRefStep> item) => new PageActionRefStep(item);
        public static NodePath NewPageActionChangeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionChangeStep> item) => new PageActionChangeStep(item);
        public static NodePath NewPageViewStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new PageViewStep(item);
        public static NodePath NewPageViewChangeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageViewChangeStep> item) => new PageViewChangeStep(item);
        public static NodePath NewAnalysisViewStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new AnalysisViewStep(item);
        public static NodePath NewAnalysisViewChangeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.AnalysisViewChangeStep> item) => new AnalysisViewChangeStep(item);
        public static NodePath NewReportDataItemStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new ReportDataItemStep(item);
        public static NodePath NewReportColumnStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new ReportColumnStep(item);
        public static NodePath NewReportLabelStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new ReportLabelStep(item);
        public static NodePath NewReportLayoutStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new ReportLayoutStep(item);
        public static NodePath NewReportAddColumnsStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new ReportAddColumnsStep(item);
        public static NodePath NewReportAddDataItemsStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.ReportAddDataItemsStep> item) => new ReportAddDataItemsStep(item);
        public static NodePath NewReportModifyElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new ReportModifyElementStep(item);
        public static NodePath NewQueryDataItemStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new QueryDataItemStep(item);
        public static NodePath NewQueryColumnStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.QueryColumnStep> item) => new QueryColumnStep(item);
        public static NodePath NewQueryFilterStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new QueryFilterStep(item);
        public static NodePath NewXmlPortElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortElementStep(item);
        public static NodePath NewXmlPortTableElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortTableElementStep(item);
        public static NodePath NewXmlPortTextElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortTextElementStep(item);
        public static NodePath NewXmlPortTextAttributeStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortTextAttributeStep(item);
        public static NodePath NewXmlPortFieldElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortFieldElementStep(item);
        public static NodePath NewXmlPortFieldAttributeStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortFieldAttributeStep(item);
        public static NodePath NewDotNetAssemblyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new DotNetAssemblyStep(item);
        public static NodePath NewDotNetTypeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.DotNetTypeStep> item) => new DotNetTypeStep(item);
        public static NodePath NewDataportDataItemStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new DataportDataItemStep(item);
        public static NodePath NewFormControlStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new FormControlStep(item);
        public static NodePath NewSectionStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new SectionStep(item);
        public static NodePath NewSectionControlStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item) => new SectionControlStep(item);

        [Serializable]
        public sealed partial class TopStep : NodePath
        {
            /// <summary>
            /// The field is internal so that Equals and GetHashCode read it directly. Being
            /// readonly, it is set once by the constructor and never reassigned, which keeps the
            /// step's hash fixed for as long as the item's own hash stays fixed.
            /// </summary>
            internal readonly global::Vallavan.Semantics.ObjectMetadataStep _item;
            public global::Vallavan.Semantics.ObjectMetadataStep Item => _item;
            /// <summary>
            /// Internal, like every nested constructor: only this assembly creates steps, and
            /// outside code goes through NewTopStep.
            /// </summary>
            internal TopStep(global::Vallavan.Semantics.ObjectMetadataStep item)
            {
                this._item = item;
            }
            /// <summary>
            /// TryLocalDeclarationReference has no arm for the top of a path, so
            /// TryDeclarationReference returns None (null) for a path that ends here.
            /// </summary>
            public override int Tag => Tags.TopStep;
        }
        [Serializable]
        public sealed partial class ObjectStep : NodePath
        {
            /// <summary>
            /// Holds the object's syntax node. For this kind TryDeclarationReference answers from
            /// QualifiedObjectRef alone, returning an object reference, or None when that is null,
            /// and never consults the symbol index passed to it.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.AlObject> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.AlObject> Item => _item;
            internal ObjectStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.AlObject> item)
            {
                this._item = item;
            }
            /// <summary>
            /// Tag 1. TryLocalDeclarationReference tests this kind on a VariableStep's parent to
            /// choose a global scope.
            /// </summary>
            public override int Tag => Tags.ObjectStep;
        }
        [Serializable]
        public sealed partial class RootPropertiesStep : NodePath
        {
            /// <summary>
            /// Shares Step&lt;Property&gt; with the eleven property kinds tagged 17 to 27. An equal
            /// item under a different kind still compares unequal, because Equals returns false at
            /// the tag check before it looks at the items.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal RootPropertiesStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.RootPropertiesStep;
        }
        [Serializable]
        public sealed partial class ProcedureStep : NodePath
        {
            /// <summary>
            /// TryLocalDeclarationReference yields a procedure reference only when the node is the
            /// ProcedureDeclaration.Procedure case, taking that case's first item as the name. A
            /// node of any other case gives null, and TryDeclarationReference then returns None.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ProcedureDeclaration> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ProcedureDeclaration> Item => _item;
            internal ProcedureStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ProcedureDeclaration> item)
            {
                this._item = item;
            }
            /// <summary>
            /// Tag 3. For a path ending here, TryDeclarationReference qualifies the local procedure
            /// reference with the object's name when it can find one, producing an external
            /// reference.
            /// </summary>
            public override int Tag => Tags.ProcedureStep;
        }
        [Serializable]
        public sealed partial class EventStep : NodePath
        {
            /// <summary>
            /// No arm of TryLocalDeclarationReference matches this kind, so a path ending at an
            /// event yields None from TryDeclarationReference even though its node is a
            /// declaration.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EventDeclaration> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EventDeclaration> Item => _item;
            internal EventStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EventDeclaration> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.EventStep;
        }
        [Serializable]
        public sealed partial class TriggerStep : NodePath
        {
            /// <summary>
            /// TryLocalDeclarationReference builds a trigger reference straight from the header's
            /// Identifier, with no case test on the header, unlike the key, enum value, procedure
            /// and parameter arms.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.TriggerHeader> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.TriggerHeader> Item => _item;
            internal TriggerStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.TriggerHeader> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.TriggerStep;
        }
        [Serializable]
        public sealed partial class TriggerCodeStep : NodePath
        {
            /// <summary>
            /// One of three kinds over Step&lt;Statement&gt;, with BlockStep and StatementStep.
            /// Their tags 6, 28 and 29 are what separate them in Equals and in the hash.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> Item => _item;
            internal TriggerCodeStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.TriggerCodeStep;
        }
        [Serializable]
        public sealed partial class FieldStep : NodePath
        {
            /// <summary>
            /// The item is a four-part tuple, and TryLocalDeclarationReference reads only Item3 and
            /// Item4 from it. Changing the tuple's shape or the order of its parts means updating
            /// that arm too.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<Tuple<int, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.TypeDefinition>> _item;
            public global::Vallavan.Semantics.Step<Tuple<int, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.TypeDefinition>> Item => _item;
            internal FieldStep(global::Vallavan.Semantics.Step<Tuple<int, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.TypeDefinition>> item)
            {
                this._item = item;
            }
            /// <summary>
            /// Tag 7. A field step is one of the seven kinds for which TryDeclarationReference can
            /// return Some.
            /// </summary>
            public override int Tag => Tags.FieldStep;
        }
        [Serializable]
        public sealed partial class FieldNameStep : NodePath
        {
            /// <summary>
            /// The first of 26 kinds whose item is a Step&lt;Identifier&gt;. None of them has an
            /// arm in TryLocalDeclarationReference, so each produces None from
            /// TryDeclarationReference.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal FieldNameStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            /// <summary>
            /// Tag 8. An equal identifier step under FieldModificationStep (9) or
            /// FieldGroupModificationStep (11) compares unequal to this one.
            /// </summary>
            public override int Tag => Tags.FieldNameStep;
        }
        [Serializable]
        public sealed partial class FieldModificationStep : NodePath
        {
            /// <summary>
            /// GetHashCode adds the tag before the identifier item, so this kind and the other
            /// identifier kinds feed different inputs to the hash even for the same item.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal FieldModificationStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldModificationStep;
        }
        [Serializable]
        public sealed partial class FieldGroupStep : NodePath
        {
            /// <summary>
            /// The only kind holding a Step&lt;FieldGroup&gt;. It is not among the declaration
            /// kinds that TryLocalDeclarationReference recognises, so it gives None.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.FieldGroup> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.FieldGroup> Item => _item;
            internal FieldGroupStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.FieldGroup> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldGroupStep;
        }
        [Serializable]
        public sealed partial class FieldGroupModificationStep : NodePath
        {
            /// <summary>
            /// Another Step&lt;Identifier&gt; kind. Apart from its tag, 11, it has the same layout
            /// as the two field kinds that hold an identifier.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal FieldGroupModificationStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldGroupModificationStep;
        }
        [Serializable]
        public sealed partial class KeyStep : NodePath
        {
            /// <summary>
            /// TryLocalDeclarationReference answers only for the Key.KeyDefinition case and uses
            /// that case's second item; a key node of another case makes the path yield None.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Key> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Key> Item => _item;
            internal KeyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Key> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.KeyStep;
        }
        [Serializable]
        public sealed partial class EnumValueStep : NodePath
        {
            /// <summary>
            /// Only the EnumValue.EnumValueDefinition case maps to an enum value reference, built
            /// from its second item; any other case falls through to null.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EnumValue> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EnumValue> Item => _item;
            internal EnumValueStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EnumValue> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.EnumValueStep;
        }
        [Serializable]
        public sealed partial class VariableDeclarationsStep : NodePath
        {
            /// <summary>
            /// Holds the whole declarations node, which is separate from VariableStep at tag 15.
            /// The scope check for a VariableStep only asks whether its parent is an ObjectStep, so
            /// any other parent kind, this one included, yields a local scope.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclarations> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclarations> Item => _item;
            internal VariableDeclarationsStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclarations> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.VariableDeclarationsStep;
        }
        [Serializable]
        public sealed partial class VariableStep : NodePath
        {
            /// <summary>
            /// TryLocalDeclarationReference pairs the declaration's Identifier and TypeDefinition
            /// and picks the scope from Item.Parent: an ObjectStep parent gives
            /// VariableScope.NewGlobal(null), and any other parent gives VariableScope.Local. For
            /// example, a variable whose parent is a ProcedureStep is local.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclaration> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclaration> Item => _item;
            internal VariableStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclaration> item)
            {
                this._item = item;
            }
            /// <summary>
            /// Tag 15. Equality compares only the Step item, so whether Parent takes part depends
            /// on Step&lt;VariableDeclaration&gt;'s own equality.
            /// </summary>
            public override int Tag => Tags.VariableStep;
        }
        [Serializable]
        public sealed partial class ParameterStep : NodePath
        {
            /// <summary>
            /// Only the ParameterDeclaration.Parameter case maps to a reference. Its Item2 and
            /// Item3 form the TypedIdentifier, and Item1 is passed as a separate second argument.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ParameterDeclaration> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ParameterDeclaration> Item => _item;
            internal ParameterStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ParameterDeclaration> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ParameterStep;
        }
        [Serializable]
        public sealed partial class PropertyStep : NodePath
        {
            /// <summary>
            /// Tag 17. Like every property kind, it has no arm in TryLocalDeclarationReference, so
            /// a path ending here gives None.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal PropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PropertyStep;
        }
        [Serializable]
        public sealed partial class PropertyValueStep : NodePath
        {
            /// <summary>
            /// Differs from PropertyStep only by Tag 18 against 17. Equals between the two returns
            /// false at the tag check, and the Is properties separate them the same way.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal PropertyValueStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PropertyValueStep;
        }
        [Serializable]
        public sealed partial class ExpressionPropertyStep : NodePath
        {
            /// <summary>
            /// Tag 19. Its Equals case compares two such steps with
            /// EqualityComparer&lt;Step&lt;Property&gt;&gt;.Default, which uses
            /// Step&lt;Property&gt;'s IEquatable implementation if it has one and object.Equals
            /// otherwise.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal ExpressionPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ExpressionPropertyStep;
        }
        [Serializable]
        public sealed partial class LinkPropertyStep : NodePath
        {
            /// <summary>
            /// Tag 20, one of the twelve Step&lt;Property&gt; kinds. Building it with
            /// NewLinkPropertyStep rather than NewPropertyStep is all that sets its kind.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal LinkPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.LinkPropertyStep;
        }
        [Serializable]
        public sealed partial class PageFieldReferencePropertyStep : NodePath
        {
            /// <summary>
            /// Tag 21. The item type gives no clue to the kind here; code that needs to know must
            /// test Tag or the class, not the property node.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal PageFieldReferencePropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageFieldReferencePropertyStep;
        }
        [Serializable]
        public sealed partial class OrderByPropertyStep : NodePath
        {
            /// <summary>
            /// Tag 22. Hashing mixes 22 with the item's hash, so the same property under
            /// OrderByPropertyStep and ViewPropertyStep (23) lands in different hash inputs.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal OrderByPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.OrderByPropertyStep;
        }
        [Serializable]
        public sealed partial class ViewPropertyStep : NodePath
        {
            /// <summary>
            /// Tag 23, another Step&lt;Property&gt; kind with no declaration mapping.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal ViewPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ViewPropertyStep;
        }
        [Serializable]
        public sealed partial class FieldListPropertyStep : NodePath
        {
            /// <summary>
            /// Tag 24. Two FieldListPropertySteps over equal items are equal and hash alike, so
            /// either one can stand for the other as a dictionary key.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal FieldListPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FieldListPropertyStep;
        }
        [Serializable]
        public sealed partial class CalcFormulaPropertyStep : NodePath
        {
            /// <summary>
            /// Tag 25. As an example of the tag check, a CalcFormulaPropertyStep and a PropertyStep
            /// built from one shared item return false from Equals at the tag comparison (25
            /// against 17), before the item is read.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal CalcFormulaPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.CalcFormulaPropertyStep;
        }
        [Serializable]
        public sealed partial class EnumLiteralPropertyStep : NodePath
        {
            /// <summary>
            /// Tag 26, paired in layout with OptionLiteralPropertyStep at 27; only the tag tells
            /// them apart.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal EnumLiteralPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.EnumLiteralPropertyStep;
        }
        [Serializable]
        public sealed partial class OptionLiteralPropertyStep : NodePath
        {
            /// <summary>
            /// Tag 27, the last of the property kinds. A twelfth Step&lt;Property&gt; kind added
            /// later would need its own distinct tag in the same way.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> Item => _item;
            internal OptionLiteralPropertyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.OptionLiteralPropertyStep;
        }
        [Serializable]
        public sealed partial class BlockStep : NodePath
        {
            /// <summary>
            /// Tag 28, over Step&lt;Statement&gt; like TriggerCodeStep and StatementStep, and
            /// unknown to TryLocalDeclarationReference.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> Item => _item;
            internal BlockStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.BlockStep;
        }
        [Serializable]
        public sealed partial class StatementStep : NodePath
        {
            /// <summary>
            /// Tag 29. A StatementStep and a BlockStep built from the same statement step are
            /// unequal because their tags differ.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> Item => _item;
            internal StatementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.StatementStep;
        }
        [Serializable]
        public sealed partial class ExpressionStep : NodePath
        {
            /// <summary>
            /// The only kind whose item is a Step&lt;Expression&gt;. It falls to the default arm of
            /// TryLocalDeclarationReference, so a path ending inside an expression gives None.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Expression> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Expression> Item => _item;
            internal ExpressionStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Expression> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ExpressionStep;
        }
        [Serializable]
        public sealed partial class CallStep : NodePath
        {
            /// <summary>
            /// CallExpression comes from the Semantics namespace, not from Syntax; this is the only
            /// kind holding one.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.CallExpression> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.CallExpression> Item => _item;
            internal CallStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.CallExpression> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.CallStep;
        }
        [Serializable]
        public sealed partial class RequestPageStep : NodePath
        {
            /// <summary>
            /// The first of three kinds over Step&lt;string&gt;, with RequestFormStep and
            /// ActionsContainerStep; tags 32 to 34 separate them.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<string> _item;
            public global::Vallavan.Semantics.Step<string> Item => _item;
            internal RequestPageStep(global::Vallavan.Semantics.Step<string> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.RequestPageStep;
        }
        [Serializable]
        public sealed partial class RequestFormStep : NodePath
        {
            /// <summary>
            /// Tag 33. The layout matches RequestPageStep apart from the tag, and equality with it
            /// is always false.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<string> _item;
            public global::Vallavan.Semantics.Step<string> Item => _item;
            internal RequestFormStep(global::Vallavan.Semantics.Step<string> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.RequestFormStep;
        }
        [Serializable]
        public sealed partial class ActionsContainerStep : NodePath
        {
            /// <summary>
            /// Tag 34, the last Step&lt;string&gt; kind. It has no declaration mapping.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<string> _item;
            public global::Vallavan.Semantics.Step<string> Item => _item;
            internal ActionsContainerStep(global::Vallavan.Semantics.Step<string> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ActionsContainerStep;
        }
        [Serializable]
        public sealed partial class PageControlAreaStep : NodePath
        {
            /// <summary>
            /// A Step&lt;Identifier&gt; kind, tag 35. Like the other identifier kinds, it gives
            /// None from TryDeclarationReference.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal PageControlAreaStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageControlAreaStep;
        }
        [Serializable]
        public sealed partial class PageControlStep : NodePath
        {
            /// <summary>
            /// The only kind whose item is a Step&lt;PageControlNode&gt;, a type from the Semantics
            /// namespace.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlNode> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlNode> Item => _item;
            internal PageControlStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlNode> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageControlStep;
        }
        [Serializable]
        public sealed partial class PageControlChangeStep : NodePath
        {
            /// <summary>
            /// The item type is the Semantics-level PageControlChangeStep, which is written with
            /// global:: because the bare name would mean this nested class. The nested class wraps
            /// that type and does not extend it.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlChangeStep> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlChangeStep> Item => _item;
            internal PageControlChangeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlChangeStep> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageControlChangeStep;
        }
        [Serializable]
        public sealed partial class PageActionAreaStep : NodePath
        {
            /// <summary>
            /// Tag 38, an identifier kind with the same layout as PageControlAreaStep at 35.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal PageActionAreaStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageActionAreaStep;
        }
        [Serializable]
        public sealed partial class PageActionStep : NodePath
        {
            /// <summary>
            /// The item is global::Vallavan.Semantics.PageActionStep, a separate type from this
            /// nested class despite the shared name; equality compares instances of that item type.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionStep> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionStep> Item => _item;
            internal PageActionStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionStep> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageActionStep;
        }
        [Serializable]
        public sealed partial class PageActionRefStep : NodePath
        {
            /// <summary>
            /// Same naming pattern: the item is the namespace-level PageActionRefStep, wrapped in
            /// Step&lt;T&gt;. The tag is 40.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionRefStep> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionRefStep> Item => _item;
            internal PageActionRefStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionRefStep> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageActionRefStep;
        }
        [Serializable]
        public sealed partial class PageActionChangeStep : NodePath
        {
            /// <summary>
            /// The item is the namespace-level PageActionChangeStep; tag 41 separates this kind
            /// from the other page action kinds at 39 and 40.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionChangeStep> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionChangeStep> Item => _item;
            internal PageActionChangeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionChangeStep> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageActionChangeStep;
        }
        [Serializable]
        public sealed partial class PageViewStep : NodePath
        {
            /// <summary>
            /// Tag 42, an identifier kind. Its change counterpart at 43 holds a different item
            /// type.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal PageViewStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageViewStep;
        }
        [Serializable]
        public sealed partial class PageViewChangeStep : NodePath
        {
            /// <summary>
            /// The item is the namespace-level PageViewChangeStep, again qualified with global:: to
            /// step past this nested class's name.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageViewChangeStep> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageViewChangeStep> Item => _item;
            internal PageViewChangeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageViewChangeStep> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.PageViewChangeStep;
        }
        [Serializable]
        public sealed partial class AnalysisViewStep : NodePath
        {
            /// <summary>
            /// Tag 44, an identifier kind laid out like PageViewStep at 42.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal AnalysisViewStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.AnalysisViewStep;
        }
        [Serializable]
        public sealed partial class AnalysisViewChangeStep : NodePath
        {
            /// <summary>
            /// The item is the namespace-level AnalysisViewChangeStep. Tag 45 is the last of the
            /// page-related kinds.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.AnalysisViewChangeStep> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.AnalysisViewChangeStep> Item => _item;
            internal AnalysisViewChangeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.AnalysisViewChangeStep> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.AnalysisViewChangeStep;
        }
        [Serializable]
        public sealed partial class ReportDataItemStep : NodePath
        {
            /// <summary>
            /// Tag 46, the first of seven report kinds (46 to 52). Six of them hold a
            /// Step&lt;Identifier&gt;.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal ReportDataItemStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportDataItemStep;
        }
        [Serializable]
        public sealed partial class ReportColumnStep : NodePath
        {
            /// <summary>
            /// Tag 47. This identifier kind has no arm in TryLocalDeclarationReference.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal ReportColumnStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportColumnStep;
        }
        [Serializable]
        public sealed partial class ReportLabelStep : NodePath
        {
            /// <summary>
            /// Tag 48. Equality with ReportColumnStep is always false, even over an equal
            /// identifier.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal ReportLabelStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportLabelStep;
        }
        [Serializable]
        public sealed partial class ReportLayoutStep : NodePath
        {
            /// <summary>
            /// Tag 49, an identifier kind with no declaration mapping.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal ReportLayoutStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportLayoutStep;
        }
        [Serializable]
        public sealed partial class ReportAddColumnsStep : NodePath
        {
            /// <summary>
            /// Tag 50. Its tag alone separates it from ReportAddDataItemsStep at 51, which holds a
            /// different item type.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal ReportAddColumnsStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportAddColumnsStep;
        }
        [Serializable]
        public sealed partial class ReportAddDataItemsStep : NodePath
        {
            /// <summary>
            /// The only report kind whose item is not an identifier: it holds the namespace-level
            /// ReportAddDataItemsStep, written with global:: for the same reason as the page kinds.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.ReportAddDataItemsStep> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.ReportAddDataItemsStep> Item => _item;
            internal ReportAddDataItemsStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.ReportAddDataItemsStep> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportAddDataItemsStep;
        }
        [Serializable]
        public sealed partial class ReportModifyElementStep : NodePath
        {
            /// <summary>
            /// Tag 52, the last report kind, over Step&lt;Identifier&gt;.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal ReportModifyElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ReportModifyElementStep;
        }
        [Serializable]
        public sealed partial class QueryDataItemStep : NodePath
        {
            /// <summary>
            /// Tag 53, the first of three query kinds (53 to 55).
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal QueryDataItemStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.QueryDataItemStep;
        }
        [Serializable]
        public sealed partial class QueryColumnStep : NodePath
        {
            /// <summary>
            /// The item is the namespace-level QueryColumnStep. This is the only query kind whose
            /// item is not a Step&lt;Identifier&gt;.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.QueryColumnStep> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.QueryColumnStep> Item => _item;
            internal QueryColumnStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.QueryColumnStep> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.QueryColumnStep;
        }
        [Serializable]
        public sealed partial class QueryFilterStep : NodePath
        {
            /// <summary>
            /// Tag 55, an identifier kind; a path ending here gives None from
            /// TryDeclarationReference.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal QueryFilterStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.QueryFilterStep;
        }
        [Serializable]
        public sealed partial class XmlPortElementStep : NodePath
        {
            /// <summary>
            /// Tag 56, the first of six XmlPort kinds (56 to 61), all over Step&lt;Identifier&gt;.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal XmlPortElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortElementStep;
        }
        [Serializable]
        public sealed partial class XmlPortTableElementStep : NodePath
        {
            /// <summary>
            /// Tag 57. Its layout matches XmlPortElementStep, so only the tag separates the two in
            /// Equals and GetHashCode.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal XmlPortTableElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortTableElementStep;
        }
        [Serializable]
        public sealed partial class XmlPortTextElementStep : NodePath
        {
            /// <summary>
            /// Tag 58, an identifier kind with no declaration mapping.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal XmlPortTextElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortTextElementStep;
        }
        [Serializable]
        public sealed partial class XmlPortTextAttributeStep : NodePath
        {
            /// <summary>
            /// Tag 59. Equal identifiers under this kind and under XmlPortTextElementStep still
            /// give unequal steps.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal XmlPortTextAttributeStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortTextAttributeStep;
        }
        [Serializable]
        public sealed partial class XmlPortFieldElementStep : NodePath
        {
            /// <summary>
            /// Tag 60, an identifier kind laid out like the other XmlPort kinds.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal XmlPortFieldElementStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortFieldElementStep;
        }
        [Serializable]
        public sealed partial class XmlPortFieldAttributeStep : NodePath
        {
            /// <summary>
            /// Tag 61, the last XmlPort kind.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal XmlPortFieldAttributeStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.XmlPortFieldAttributeStep;
        }
        [Serializable]
        public sealed partial class DotNetAssemblyStep : NodePath
        {
            /// <summary>
            /// Tag 62, an identifier kind; the type step at 63 holds a richer item.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal DotNetAssemblyStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.DotNetAssemblyStep;
        }
        [Serializable]
        public sealed partial class DotNetTypeStep : NodePath
        {
            /// <summary>
            /// The item is the namespace-level DotNetTypeStep, the last of the nine kinds whose
            /// item type shares the nested class's simple name.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Semantics.DotNetTypeStep> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Semantics.DotNetTypeStep> Item => _item;
            internal DotNetTypeStep(global::Vallavan.Semantics.Step<global::Vallavan.Semantics.DotNetTypeStep> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.DotNetTypeStep;
        }
        [Serializable]
        public sealed partial class DataportDataItemStep : NodePath
        {
            /// <summary>
            /// Tag 64, an identifier kind with no declaration mapping.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal DataportDataItemStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.DataportDataItemStep;
        }
        [Serializable]
        public sealed partial class FormControlStep : NodePath
        {
            /// <summary>
            /// Tag 65, an identifier kind, unequal to the section kinds over the same identifier.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal FormControlStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.FormControlStep;
        }
        [Serializable]
        public sealed partial class SectionStep : NodePath
        {
            /// <summary>
            /// Tag 66, an identifier kind laid out like SectionControlStep.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal SectionStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.SectionStep;
        }
        [Serializable]
        public sealed partial class SectionControlStep : NodePath
        {
            /// <summary>
            /// Tag 67, the highest code in Tags and the last case in both switches below.
            /// </summary>
            internal readonly global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> _item;
            public global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> Item => _item;
            internal SectionControlStep(global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier> item)
            {
                this._item = item;
            }
            public override int Tag => Tags.SectionControlStep;
        }

        /// <summary>
        /// Structural equality: same kind and equal item. It works with GetHashCode, which hashes
        /// the same two things, so a NodePath can act as a set or dictionary key by value rather
        /// than by reference. For example, two PropertySteps built separately from equal items
        /// return true.
        /// </summary>
        public bool Equals(NodePath other)
        {
            // A shortcut for the same instance, which also makes a path equal to itself without
            // comparing its item.
            if (ReferenceEquals(this, other)) return true;
            // A null argument or a different kind is unequal. Checking Tag first is also what
            // makes the casts below valid, because both sides then share a tag and so a class.
            if (other is null || other.Tag != Tag) return false;
            // Each case casts both sides to the class for its tag and compares the single items
            // with the default comparer for that exact item type, which treats two null items as
            // equal.
            switch (Tag)
            {
                // The top step compares ObjectMetadataStep items; every other case compares
                // Step<T> wrappers.
                case Tags.TopStep: { var a = (TopStep)this; var b = (TopStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.ObjectMetadataStep>.Default.Equals(a._item, b._item); }
                case Tags.ObjectStep: { var a = (ObjectStep)this; var b = (ObjectStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.AlObject>>.Default.Equals(a._item, b._item); }
                case Tags.RootPropertiesStep: { var a = (RootPropertiesStep)this; var b = (RootPropertiesStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.ProcedureStep: { var a = (ProcedureStep)this; var b = (ProcedureStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ProcedureDeclaration>>.Default.Equals(a._item, b._item); }
                case Tags.EventStep: { var a = (EventStep)this; var b = (EventStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EventDeclaration>>.Default.Equals(a._item, b._item); }
                case Tags.TriggerStep: { var a = (TriggerStep)this; var b = (TriggerStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.TriggerHeader>>.Default.Equals(a._item, b._item); }
                case Tags.TriggerCodeStep: { var a = (TriggerCodeStep)this; var b = (TriggerCodeStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement>>.Default.Equals(a._item, b._item); }
                // The field case compares Step<Tuple<...>> values, so that Step type's own
                // equality decides whether two field steps match.
                case Tags.FieldStep: { var a = (FieldStep)this; var b = (FieldStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<Tuple<int, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.TypeDefinition>>>.Default.Equals(a._item, b._item); }
                case Tags.FieldNameStep: { var a = (FieldNameStep)this; var b = (FieldNameStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.FieldModificationStep: { var a = (FieldModificationStep)this; var b = (FieldModificationStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.FieldGroupStep: { var a = (FieldGroupStep)this; var b = (FieldGroupStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.FieldGroup>>.Default.Equals(a._item, b._item); }
                case Tags.FieldGroupModificationStep: { var a = (FieldGroupModificationStep)this; var b = (FieldGroupModificationStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.KeyStep: { var a = (KeyStep)this; var b = (KeyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Key>>.Default.Equals(a._item, b._item); }
                case Tags.EnumValueStep: { var a = (EnumValueStep)this; var b = (EnumValueStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.EnumValue>>.Default.Equals(a._item, b._item); }
                case Tags.VariableDeclarationsStep: { var a = (VariableDeclarationsStep)this; var b = (VariableDeclarationsStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclarations>>.Default.Equals(a._item, b._item); }
                case Tags.VariableStep: { var a = (VariableStep)this; var b = (VariableStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.VariableDeclaration>>.Default.Equals(a._item, b._item); }
                case Tags.ParameterStep: { var a = (ParameterStep)this; var b = (ParameterStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.ParameterDeclaration>>.Default.Equals(a._item, b._item); }
                // The twelve Step<Property> cases run the same comparer; they differ only in the
                // tag already checked above.
                case Tags.PropertyStep: { var a = (PropertyStep)this; var b = (PropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.PropertyValueStep: { var a = (PropertyValueStep)this; var b = (PropertyValueStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.ExpressionPropertyStep: { var a = (ExpressionPropertyStep)this; var b = (ExpressionPropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.LinkPropertyStep: { var a = (LinkPropertyStep)this; var b = (LinkPropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.PageFieldReferencePropertyStep: { var a = (PageFieldReferencePropertyStep)this; var b = (PageFieldReferencePropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.OrderByPropertyStep: { var a = (OrderByPropertyStep)this; var b = (OrderByPropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.ViewPropertyStep: { var a = (ViewPropertyStep)this; var b = (ViewPropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.FieldListPropertyStep: { var a = (FieldListPropertyStep)this; var b = (FieldListPropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.CalcFormulaPropertyStep: { var a = (CalcFormulaPropertyStep)this; var b = (CalcFormulaPropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.EnumLiteralPropertyStep: { var a = (EnumLiteralPropertyStep)this; var b = (EnumLiteralPropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.OptionLiteralPropertyStep: { var a = (OptionLiteralPropertyStep)this; var b = (OptionLiteralPropertyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Property>>.Default.Equals(a._item, b._item); }
                case Tags.BlockStep: { var a = (BlockStep)this; var b = (BlockStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement>>.Default.Equals(a._item, b._item); }
                case Tags.StatementStep: { var a = (StatementStep)this; var b = (StatementStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Statement>>.Default.Equals(a._item, b._item); }
                case Tags.ExpressionStep: { var a = (ExpressionStep)this; var b = (ExpressionStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Expression>>.Default.Equals(a._item, b._item); }
                case Tags.CallStep: { var a = (CallStep)this; var b = (CallStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.CallExpression>>.Default.Equals(a._item, b._item); }
                // The three string-step cases compare Step<string> values with that type's default
                // equality.
                case Tags.RequestPageStep: { var a = (RequestPageStep)this; var b = (RequestPageStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<string>>.Default.Equals(a._item, b._item); }
                case Tags.RequestFormStep: { var a = (RequestFormStep)this; var b = (RequestFormStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<string>>.Default.Equals(a._item, b._item); }
                case Tags.ActionsContainerStep: { var a = (ActionsContainerStep)this; var b = (ActionsContainerStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<string>>.Default.Equals(a._item, b._item); }
                case Tags.PageControlAreaStep: { var a = (PageControlAreaStep)this; var b = (PageControlAreaStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.PageControlStep: { var a = (PageControlStep)this; var b = (PageControlStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlNode>>.Default.Equals(a._item, b._item); }
                case Tags.PageControlChangeStep: { var a = (PageControlChangeStep)this; var b = (PageControlChangeStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageControlChangeStep>>.Default.Equals(a._item, b._item); }
                case Tags.PageActionAreaStep: { var a = (PageActionAreaStep)this; var b = (PageActionAreaStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.PageActionStep: { var a = (PageActionStep)this; var b = (PageActionStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionStep>>.Default.Equals(a._item, b._item); }
                case Tags.PageActionRefStep: { var a = (PageActionRefStep)this; var b = (PageActionRefStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionRefStep>>.Default.Equals(a._item, b._item); }
                case Tags.PageActionChangeStep: { var a = (PageActionChangeStep)this; var b = (PageActionChangeStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageActionChangeStep>>.Default.Equals(a._item, b._item); }
                case Tags.PageViewStep: { var a = (PageViewStep)this; var b = (PageViewStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.PageViewChangeStep: { var a = (PageViewChangeStep)this; var b = (PageViewChangeStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.PageViewChangeStep>>.Default.Equals(a._item, b._item); }
                case Tags.AnalysisViewStep: { var a = (AnalysisViewStep)this; var b = (AnalysisViewStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.AnalysisViewChangeStep: { var a = (AnalysisViewChangeStep)this; var b = (AnalysisViewChangeStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.AnalysisViewChangeStep>>.Default.Equals(a._item, b._item); }
                case Tags.ReportDataItemStep: { var a = (ReportDataItemStep)this; var b = (ReportDataItemStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.ReportColumnStep: { var a = (ReportColumnStep)this; var b = (ReportColumnStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.ReportLabelStep: { var a = (ReportLabelStep)this; var b = (ReportLabelStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.ReportLayoutStep: { var a = (ReportLayoutStep)this; var b = (ReportLayoutStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.ReportAddColumnsStep: { var a = (ReportAddColumnsStep)this; var b = (ReportAddColumnsStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.ReportAddDataItemsStep: { var a = (ReportAddDataItemsStep)this; var b = (ReportAddDataItemsStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.ReportAddDataItemsStep>>.Default.Equals(a._item, b._item); }
                case Tags.ReportModifyElementStep: { var a = (ReportModifyElementStep)this; var b = (ReportModifyElementStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.QueryDataItemStep: { var a = (QueryDataItemStep)this; var b = (QueryDataItemStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.QueryColumnStep: { var a = (QueryColumnStep)this; var b = (QueryColumnStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.QueryColumnStep>>.Default.Equals(a._item, b._item); }
                case Tags.QueryFilterStep: { var a = (QueryFilterStep)this; var b = (QueryFilterStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortElementStep: { var a = (XmlPortElementStep)this; var b = (XmlPortElementStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortTableElementStep: { var a = (XmlPortTableElementStep)this; var b = (XmlPortTableElementStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortTextElementStep: { var a = (XmlPortTextElementStep)this; var b = (XmlPortTextElementStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortTextAttributeStep: { var a = (XmlPortTextAttributeStep)this; var b = (XmlPortTextAttributeStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortFieldElementStep: { var a = (XmlPortFieldElementStep)this; var b = (XmlPortFieldElementStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.XmlPortFieldAttributeStep: { var a = (XmlPortFieldAttributeStep)this; var b = (XmlPortFieldAttributeStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.DotNetAssemblyStep: { var a = (DotNetAssemblyStep)this; var b = (DotNetAssemblyStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.DotNetTypeStep: { var a = (DotNetTypeStep)this; var b = (DotNetTypeStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Semantics.DotNetTypeStep>>.Default.Equals(a._item, b._item); }
                case Tags.DataportDataItemStep: { var a = (DataportDataItemStep)this; var b = (DataportDataItemStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.FormControlStep: { var a = (FormControlStep)this; var b = (FormControlStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.SectionStep: { var a = (SectionStep)this; var b = (SectionStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                case Tags.SectionControlStep: { var a = (SectionControlStep)this; var b = (SectionControlStep)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Semantics.Step<global::Vallavan.Syntax.Identifier>>.Default.Equals(a._item, b._item); }
                // Reached only for a tag outside 0 to 67. Two such instances with the same tag
                // compare equal without further checks, which matches GetHashCode hashing the tag
                // alone in that case.
                default: return true;
            }
        }
        /// <summary>
        /// Sends object-typed comparisons, such as those made by non-generic collections and
        /// object.Equals, to the typed overload. Any argument that is not a NodePath, null
        /// included, gives false.
        /// </summary>
        public override bool Equals(object obj) => obj is NodePath other && Equals(other);
        /// <summary>
        /// Consistent with Equals: the inputs are the tag and the same item that Equals compares,
        /// so equal paths hash alike as long as each item type's Equals and GetHashCode agree.
        /// </summary>
        public override int GetHashCode()
        {
            // System.HashCode is seeded randomly per process, so these values change between runs
            // and must not be stored or compared across processes.
            var h = new HashCode();
            // The tag goes in first, so kinds that share an item type, such as the twelve over
            // Step<Property>, get different inputs even for the same item.
            h.Add(Tag);
            // Each case adds the item through HashCode.Add, which uses the item's own GetHashCode
            // and adds zero for null. A tag without a case leaves only the tag hashed.
            switch (Tag)
            {
                case Tags.TopStep: { var x = (TopStep)this; h.Add(x._item); break; }
                case Tags.ObjectStep: { var x = (ObjectStep)this; h.Add(x._item); break; }
                case Tags.RootPropertiesStep: { var x = (RootPropertiesStep)this; h.Add(x._item); break; }
                case Tags.ProcedureStep: { var x = (ProcedureStep)this; h.Add(x._item); break; }
                case Tags.EventStep: { var x = (EventStep)this; h.Add(x._item); break; }
                case Tags.TriggerStep: { var x = (TriggerStep)this; h.Add(x._item); break; }
                case Tags.TriggerCodeStep: { var x = (TriggerCodeStep)this; h.Add(x._item); break; }
                case Tags.FieldStep: { var x = (FieldStep)this; h.Add(x._item); break; }
                case Tags.FieldNameStep: { var x = (FieldNameStep)this; h.Add(x._item); break; }
                case Tags.FieldModificationStep: { var x = (FieldModificationStep)this; h.Add(x._item); break; }
                case Tags.FieldGroupStep: { var x = (FieldGroupStep)this; h.Add(x._item); break; }
                case Tags.FieldGroupModificationStep: { var x = (FieldGroupModificationStep)this; h.Add(x._item); break; }
                case Tags.KeyStep: { var x = (KeyStep)this; h.Add(x._item); break; }
                case Tags.EnumValueStep: { var x = (EnumValueStep)this; h.Add(x._item); break; }
                case Tags.VariableDeclarationsStep: { var x = (VariableDeclarationsStep)this; h.Add(x._item); break; }
                case Tags.VariableStep: { var x = (VariableStep)this; h.Add(x._item); break; }
                case Tags.ParameterStep: { var x = (ParameterStep)this; h.Add(x._item); break; }
                case Tags.PropertyStep: { var x = (PropertyStep)this; h.Add(x._item); break; }
                case Tags.PropertyValueStep: { var x = (PropertyValueStep)this; h.Add(x._item); break; }
                case Tags.ExpressionPropertyStep: { var x = (ExpressionPropertyStep)this; h.Add(x._item); break; }
                case Tags.LinkPropertyStep: { var x = (LinkPropertyStep)this; h.Add(x._item); break; }
                case Tags.PageFieldReferencePropertyStep: { var x = (PageFieldReferencePropertyStep)this; h.Add(x._item); break; }
                case Tags.OrderByPropertyStep: { var x = (OrderByPropertyStep)this; h.Add(x._item); break; }
                case Tags.ViewPropertyStep: { var x = (ViewPropertyStep)this; h.Add(x._item); break; }
                case Tags.FieldListPropertyStep: { var x = (FieldListPropertyStep)this; h.Add(x._item); break; }
                case Tags.CalcFormulaPropertyStep: { var x = (CalcFormulaPropertyStep)this; h.Add(x._item); break; }
                case Tags.EnumLiteralPropertyStep: { var x = (EnumLiteralPropertyStep)this; h.Add(x._item); break; }
                case Tags.OptionLiteralPropertyStep: { var x = (OptionLiteralPropertyStep)this; h.Add(x._item); break; }
                case Tags.BlockStep: { var x = (BlockStep)this; h.Add(x._item); break; }
                case Tags.StatementStep: { var x = (StatementStep)this; h.Add(x._item); break; }
                case Tags.ExpressionStep: { var x = (ExpressionStep)this; h.Add(x._item); break; }
                case Tags.CallStep: { var x = (CallStep)this; h.Add(x._item); break; }
                case Tags.RequestPageStep: { var x = (RequestPageStep)this; h.Add(x._item); break; }
                case Tags.RequestFormStep: { var x = (RequestFormStep)this; h.Add(x._item); break; }
                case Tags.ActionsContainerStep: { var x = (ActionsContainerStep)this; h.Add(x._item); break; }
                case Tags.PageControlAreaStep: { var x = (PageControlAreaStep)this; h.Add(x._item); break; }
                case Tags.PageControlStep: { var x = (PageControlStep)this; h.Add(x._item); break; }
                case Tags.PageControlChangeStep: { var x = (PageControlChangeStep)this; h.Add(x._item); break; }
                case Tags.PageActionAreaStep: { var x = (PageActionAreaStep)this; h.Add(x._item); break; }
                case Tags.PageActionStep: { var x = (PageActionStep)this; h.Add(x._item); break; }
                case Tags.PageActionRefStep: { var x = (PageActionRefStep)this; h.Add(x._item); break; }
                case Tags.PageActionChangeStep: { var x = (PageActionChangeStep)this; h.Add(x._item); break; }
                case Tags.PageViewStep: { var x = (PageViewStep)this; h.Add(x._item); break; }
                case Tags.PageViewChangeStep: { var x = (PageViewChangeStep)this; h.Add(x._item); break; }
                case Tags.AnalysisViewStep: { var x = (AnalysisViewStep)this; h.Add(x._item); break; }
                case Tags.AnalysisViewChangeStep: { var x = (AnalysisViewChangeStep)this; h.Add(x._item); break; }
                case Tags.ReportDataItemStep: { var x = (ReportDataItemStep)this; h.Add(x._item); break; }
                case Tags.ReportColumnStep: { var x = (ReportColumnStep)this; h.Add(x._item); break; }
                case Tags.ReportLabelStep: { var x = (ReportLabelStep)this; h.Add(x._item); break; }
                case Tags.ReportLayoutStep: { var x = (ReportLayoutStep)this; h.Add(x._item); break; }
                case Tags.ReportAddColumnsStep: { var x = (ReportAddColumnsStep)this; h.Add(x._item); break; }
                case Tags.ReportAddDataItemsStep: { var x = (ReportAddDataItemsStep)this; h.Add(x._item); break; }
                case Tags.ReportModifyElementStep: { var x = (ReportModifyElementStep)this; h.Add(x._item); break; }
                case Tags.QueryDataItemStep: { var x = (QueryDataItemStep)this; h.Add(x._item); break; }
                case Tags.QueryColumnStep: { var x = (QueryColumnStep)this; h.Add(x._item); break; }
                case Tags.QueryFilterStep: { var x = (QueryFilterStep)this; h.Add(x._item); break; }
                case Tags.XmlPortElementStep: { var x = (XmlPortElementStep)this; h.Add(x._item); break; }
                case Tags.XmlPortTableElementStep: { var x = (XmlPortTableElementStep)this; h.Add(x._item); break; }
                case Tags.XmlPortTextElementStep: { var x = (XmlPortTextElementStep)this; h.Add(x._item); break; }
                case Tags.XmlPortTextAttributeStep: { var x = (XmlPortTextAttributeStep)this; h.Add(x._item); break; }
                case Tags.XmlPortFieldElementStep: { var x = (XmlPortFieldElementStep)this; h.Add(x._item); break; }
                case Tags.XmlPortFieldAttributeStep: { var x = (XmlPortFieldAttributeStep)this; h.Add(x._item); break; }
                case Tags.DotNetAssemblyStep: { var x = (DotNetAssemblyStep)this; h.Add(x._item); break; }
                case Tags.DotNetTypeStep: { var x = (DotNetTypeStep)this; h.Add(x._item); break; }
                case Tags.DataportDataItemStep: { var x = (DataportDataItemStep)this; h.Add(x._item); break; }
                case Tags.FormControlStep: { var x = (FormControlStep)this; h.Add(x._item); break; }
                case Tags.SectionStep: { var x = (SectionStep)this; h.Add(x._item); break; }
                case Tags.SectionControlStep: { var x = (SectionControlStep)this; h.Add(x._item); break; }
            }
            // Combines the tag and item values into the final int.
            return h.ToHashCode();
        }
        /// <summary>
        /// Null-aware value equality: two nulls are equal, a null against a path is not, and
        /// otherwise the typed Equals decides, which itself returns false for a null right side.
        /// </summary>
        public static bool operator ==(NodePath a, NodePath b) => a is null ? b is null : a.Equals(b);
        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(NodePath a, NodePath b) => !(a == b);
    }
}
